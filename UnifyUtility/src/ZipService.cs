using System;
using ICSharpCode.SharpZipLib.Zip;
using UnifyUtility.Exceptions;

namespace UnifyUtility.ZipService
{
    public static class ZipService
    {
        /// <summary>
        /// Extracts the whole archive into the folder, keeping its folders and overwriting files.
        /// </summary>
        public static void ExtractToDirectory(string zipPath, string outputFolder)
        {
            try
            {
                // FastZip takes an empty file for an empty archive; ZipFile refuses what is no archive.
                new ZipFile(zipPath).Close();
                new FastZip().ExtractZip(zipPath, outputFolder, FastZip.Overwrite.Always, null, null, null, true);
            }
            catch (Exception ex)
            {
                throw new ZipUnzipException("Could not extract " + zipPath + " to " + outputFolder, ex);
            }
        }
    }
}
