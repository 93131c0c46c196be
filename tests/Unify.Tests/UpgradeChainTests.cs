using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace UnifyTests
{
    public class UpgradeChainTests
    {
        [Fact]
        public void NewerVersionDownloadsThePatchAppliesItAndStartsTheProgramAgain()
        {
            string temp = ChildProcess.NewFolder("chain");
            string install = Path.Combine(temp, "install");
            string patch = Path.Combine(temp, "patch", "UnifyExtensionPatch");
            Directory.CreateDirectory(Path.Combine(patch, "UnifyExtensionPatch"));
            Directory.CreateDirectory(install);
            foreach (string file in Directory.GetFiles(ChildProcess.BinFolder))
            {
                File.Copy(file, Path.Combine(install, Path.GetFileName(file)));
                File.Copy(file, Path.Combine(patch, Path.GetFileName(file)));
                File.Copy(file, Path.Combine(patch, "UnifyExtensionPatch", Path.GetFileName(file)));
            }
            File.WriteAllText(Path.Combine(patch, "UnifyExtensionPatch", "patch-note.txt"), "9.9");
            File.WriteAllText(Path.Combine(patch, "UnifyExtensionPatch", "apiconfig.xml"), "<apiconfig />");

            using (var server = new QueueServer())
            {
                Directory.CreateDirectory(Path.Combine(server.DataFolder, "files"));
                new FastZip().CreateZip(Path.Combine(server.DataFolder, "files", "UnifyExtensionPatch.zip"), Path.Combine(temp, "patch"), true, null);
                XDocument settings = XDocument.Load(Path.Combine(install, "apiconfig.xml"));
                settings.Root.SetElementValue("URL", server.Url);
                settings.Root.SetElementValue("ClientID", "ZGVtbw==");
                settings.Save(Path.Combine(install, "apiconfig.xml"));
                server.Queue("ZGVtbw==", "001", "{\"RequestID\":\"up-1\",\"MethodName\":\"DownloadCustomer\",\"AppVersion\":\"9.9.0.0\",\"AppURL\":\"http://127.0.0.1:" + server.Port + "/files/UnifyExtensionPatch.zip\"}");

                string log = Path.Combine(install, "ErrorLog", "UnifyExtension.log");
                try
                {
                    var program = ChildProcess.Start(Path.Combine(install, "UnifyExtension.exe"), "", temp);
                    Assert.True(program.WaitForExit(60000), "the program did not end for the upgrade");
                    for (int i = 0; i < 600 && !(File.Exists(log) && Regex.Matches(File.ReadAllText(log), "Balloon: Start getting Request").Count >= 2); i++) Thread.Sleep(100);

                    Assert.Equal("9.9", File.ReadAllText(Path.Combine(install, "patch-note.txt")));
                    Assert.Equal(server.Url, XDocument.Load(Path.Combine(install, "apiconfig.xml")).Root.Element("URL").Value);
                    Assert.True(File.Exists(Path.Combine(temp, "UnifyExtension-Backup", "UnifyExtension.exe")), "no backup of the install folder");
                    Assert.True(Regex.Matches(File.ReadAllText(log), "Balloon: Start getting Request").Count >= 2, "the program was not started again");
                    Assert.Contains("Balloon: UpgradeRequest", File.ReadAllText(log));
                    Directory.Delete(temp, true);
                }
                finally
                {
                    Process.Start("pkill", "-f \"" + temp + "\"").WaitForExit();
                }
            }
        }
    }
}
