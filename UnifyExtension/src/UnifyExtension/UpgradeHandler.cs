namespace UnifyExtension
{
    using System;
    using System.Drawing;
    using System.Timers;
    using UnifyUtility;
    using ICSharpCode.SharpZipLib.Zip;
    using System.IO;
    using System.Windows.Forms;
    using UnifyDTO;
    using Microsoft.Win32;
    using System.Threading.Tasks;
    using System.Net;

    public class UpgradeHandler : AbstractForm
    {
        /// <summary>
        /// Performs Upgrade from the portal
        /// </summary>
        /// <param name="URL"></param>
        /// <returns></returns>
        public string performUpgrade(string URL, NotifyIcon appIcon)
        {
            string strRet = "Upgrade Successful";
            try
            {
                string strTargetFolder = "";
                string strExtractedFolder = "";
                string strSrcFolder = AppDomain.CurrentDomain.BaseDirectory;
                m_Logger.Info("Upgrade BaseDirectory " + strSrcFolder);
                strExtractedFolder = Path.GetTempPath() + "UnifyExtensionPatch.zip";
                if (File.Exists(strExtractedFolder))
                {
                    File.Delete(strExtractedFolder);
                }
                if (Directory.Exists(strExtractedFolder + "UnifyExtensionPatch"))
                {
                    ClearFolder(strExtractedFolder + "UnifyExtensionPatch");
                }
                if (Directory.Exists(Directory.GetParent(Directory.GetParent(strSrcFolder).ToString()) + "\\UnifyExtension-Backup"))
                {
                    ClearFolder(Directory.GetParent(Directory.GetParent(strSrcFolder).ToString()) + "\\UnifyExtension-Backup");
                }
                // Download Patch
                appIcon.ShowBalloonTip(30*1000, "Ralnoza Extension", "Start downloading patch from Portal", System.Windows.Forms.ToolTipIcon.Info);
                m_Logger.Info("Upgrade download folder " + strExtractedFolder);
                DownloadPatchFile(URL, strExtractedFolder);
                appIcon.ShowBalloonTip(30 * 1000, "Ralnoza Extension", "Patch downloaded Successfully from Portal", System.Windows.Forms.ToolTipIcon.Info);
                m_Logger.Info("Upgrade downloaded ");
                // extract Patch
                CommonUtility.DelayTask(2000); // Delay before antivirus react to zip and extract
                appIcon.ShowBalloonTip(30 * 1000, "Ralnoza Extension", "Start extracting patch.", System.Windows.Forms.ToolTipIcon.Info);
                UnZipFiles(strExtractedFolder, Path.GetTempPath(), true);
                appIcon.ShowBalloonTip(30 * 1000, "Ralnoza Extension", "Patch extract successfully.", System.Windows.Forms.ToolTipIcon.Info);
                m_Logger.Info("UnZipping Files ");
                // remove patch folder
                appIcon.ShowBalloonTip(30 * 1000, "Ralnoza Extension", "Removing temp files.", System.Windows.Forms.ToolTipIcon.Info);
                DeleteFiles(Directory.GetParent(strSrcFolder).ToString() + "/msiexec.exe");
                m_Logger.Info("Deleting Files ");
                // backup existing folder
                strTargetFolder = Directory.GetParent(strSrcFolder).ToString();
                m_Logger.Info("Backing up the exising version Source " + strTargetFolder);
                strExtractedFolder = Directory.GetParent(Directory.GetParent(strSrcFolder).ToString()) + "\\UnifyExtension-Backup";
                m_Logger.Info("Backing to the exising version to the  destination directory " + strExtractedFolder);
                appIcon.ShowBalloonTip(30 * 1000, "Ralnoza Extension", "Copying files.", System.Windows.Forms.ToolTipIcon.Info);
                CopyFolder(strTargetFolder, strExtractedFolder, false);
                appIcon.ShowBalloonTip(30 * 1000, "Ralnoza Extension", "Files copied successfully.", System.Windows.Forms.ToolTipIcon.Info);
                m_Logger.Info("Upgraded Successfully and now restarting");
            }
            catch (Exception ex)
            {
                strRet = ex.InnerException != null ? (UtilityFunctions.ToStr(ex.InnerException.Message) != "" ? UtilityFunctions.ToStr(ex.InnerException.Message) : ex.Message) : ex.Message;
                LogException(ex, true);
            }
            return strRet;
        }
        /// <summary>
        /// Download the new version of installers from the portal.
        /// </summary>
        /// <param name="URL"></param>
        /// <param name="appIcon"></param>
        public void DownloadLatesInstaller(string URL, NotifyIcon appIcon)
        {
            try
            {
                string strTargetFolder = "";
                string strExtractedFolder = "";
                string strSrcFolder = AppDomain.CurrentDomain.BaseDirectory;
                m_Logger.Info("Download BaseDirectory " + strSrcFolder);
                strExtractedFolder = Path.GetTempPath() + "RalnozaExtensionInstaller.zip";
                if (File.Exists(strExtractedFolder))
                {
                    File.Delete(strExtractedFolder);
                }
                
                // Download Patch
                appIcon.ShowBalloonTip(30 * 1000, "Ralnoza Extension", "Start downloading Installer from Portal", System.Windows.Forms.ToolTipIcon.Info);
                m_Logger.Info("download folder " + strExtractedFolder);
                DownloadPatchFile(URL, strExtractedFolder);
                appIcon.ShowBalloonTip(30 * 1000, "Ralnoza Extension", "Installer downloaded Successfully from Portal", System.Windows.Forms.ToolTipIcon.Info);
                m_Logger.Info("Installer downloaded ");
                if (File.Exists(strExtractedFolder + @"RalnozaExtensionInstaller.exe"))
                {
                    ClearFolder(strExtractedFolder + @"RalnozaExtensionInstaller.exe");
                }
                if (Directory.Exists(Directory.GetParent(Directory.GetParent(strSrcFolder).ToString()) + "\\UnifyExtension-Backup"))
                {
                    ClearFolder(Directory.GetParent(Directory.GetParent(strSrcFolder).ToString()) + "\\UnifyExtension-Backup");
                }
                // extract Patch
                appIcon.ShowBalloonTip(30 * 1000, "Ralnoza Extension", "Start extracting Installer.", System.Windows.Forms.ToolTipIcon.Info);
                UnZipFiles(strExtractedFolder, Path.GetTempPath(), true);
                appIcon.ShowBalloonTip(30 * 1000, "Ralnoza Extension", "Installer extract successfully.", System.Windows.Forms.ToolTipIcon.Info);
                m_Logger.Info("UnZipping Files ");
                // remove patch folder
                appIcon.ShowBalloonTip(30 * 1000, "Ralnoza Extension", "Removing temp files.", System.Windows.Forms.ToolTipIcon.Info);
                DeleteFiles(Directory.GetParent(strSrcFolder).ToString() + "/msiexec.exe");
                m_Logger.Info("Deleting Files ");
                // backup existing folder
                strTargetFolder = Directory.GetParent(strSrcFolder).ToString();
                m_Logger.Info("Backing up the exising version Source " + strTargetFolder);
                strExtractedFolder = Directory.GetParent(Directory.GetParent(strSrcFolder).ToString()) + "\\UnifyExtension-Backup";
                m_Logger.Info("Backing to the exising version to the  destination directory " + strExtractedFolder);
                appIcon.ShowBalloonTip(30 * 1000, "Ralnoza Extension", "Copying files.", System.Windows.Forms.ToolTipIcon.Info);
                CopyFolder(strTargetFolder, strExtractedFolder, false);
                appIcon.ShowBalloonTip(30 * 1000, "Ralnoza Extension", "Files copied successfully.", System.Windows.Forms.ToolTipIcon.Info);
                m_Logger.Info("Installer download Successfully.");
            }
            catch (Exception ex)
            {
               
                LogException(ex, true);
            }
        }

        /// <summary>
        /// Download patch from the portal
        /// </summary>
        /// <param name="strURL"></param>
        /// <param name="strFileName"></param>
        public void DownloadPatchFile(string strURL, string strFileName)
        {
            WebClient objWebClient = null;
            try
            {
                Task.Factory.StartNew(() =>
                    {
                        objWebClient = new WebClient();
                        objWebClient.DownloadFile(strURL, strFileName); // Kick off Process, pass it an argument.
                    });
            }
            catch (Exception ex)
            {
                LogException(ex, true);
                throw ex;
            }
            finally
            {
                if (objWebClient != null)
                {
                    objWebClient.Dispose();
                }
            }
        }

        /// <summary>
        /// Copy the file from one folder to anther
        /// </summary>
        /// <param name="sourceFolder"></param>
        /// <param name="destFolder"></param>
        /// <param name="SkipFIles"></param>
        public void CopyFolder(string sourceFolder, string destFolder, bool SkipFIles)
        {
            try
            {
                if (!Directory.Exists(destFolder))
                {
                    Directory.CreateDirectory(destFolder);
                }
                string[] files = Directory.GetFiles(sourceFolder);
                foreach (string file in files)
                {
                    if ((!file.ToLower().Contains("apiconfig.xml")) || (!SkipFIles))
                    {
                        string name = Path.GetFileName(file);
                        string dest = Path.Combine(destFolder, name);
                        File.Copy(file, dest, true);
                    }
                }
                string[] folders = Directory.GetDirectories(sourceFolder);
                foreach (string folder in folders)
                {
                    string name = Path.GetFileName(folder);
                    string dest = Path.Combine(destFolder, name);
                    CopyFolder(folder, dest, SkipFIles);
                }
            }
            catch (Exception ex)
            {
                LogException(ex, true);
                throw ex;
            }
        }

        /// <summary>
        /// Unzip the extracted file
        /// </summary>
        /// <param name="zipPathAndFile"></param>
        /// <param name="outputFolder"></param>
        /// <param name="deleteZipFile"></param>
        public void UnZipFiles(string zipPathAndFile, string outputFolder, bool deleteZipFile)
        {
            try
            {
                // wait till utill the file exist
                for (int i = 0; i < 10; i++)
                {
                    if (System.IO.File.Exists(zipPathAndFile))
                        break;
                    CommonUtility.DelayTask(1000);
                }
                if (System.IO.File.Exists(zipPathAndFile))
                {
                    FileStream fs = System.IO.File.Open(zipPathAndFile, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
                    ZipFile zipFile = new ZipFile(fs);
                    foreach (ZipEntry zipEntry in zipFile)
                    {
                        string directoryName = outputFolder;
                        string fileName = Path.GetFileName(zipEntry.Name);
                        // create directory 
                        if (directoryName != "")
                        {
                            System.IO.Directory.CreateDirectory(directoryName);
                        }
                        if (fileName != "" && zipEntry.Name.IndexOf(".ini") < 0)
                        {
                            string strNewFile = (directoryName + @"\" + zipEntry.Name).Replace(@"\ ", @"\");
                            strNewFile = Path.GetFullPath(strNewFile);
                            string strBaseDir = Path.GetFullPath(directoryName + @"\");
                            if (!strBaseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
                            {
                                strBaseDir += Path.DirectorySeparatorChar;
                            }
                            if (!strNewFile.StartsWith(strBaseDir, StringComparison.OrdinalIgnoreCase))
                            {
                                throw new InvalidDataException("Zip entry is outside the target folder: " + zipEntry.Name);
                            }
                            string strNewFileDir = Path.GetDirectoryName(strNewFile);
                            if (!System.IO.Directory.Exists(strNewFileDir))
                            {
                                System.IO.Directory.CreateDirectory(strNewFileDir);
                            }

                            FileStream streamWriter = System.IO.File.Create(strNewFile);
                            int size = 2048;
                            byte[] data = new byte[2048];
                            var stream = zipFile.GetInputStream(zipEntry);
                            while (true)
                            {
                                size = stream.Read(data, 0, data.Length);
                                if (size > 0)
                                {
                                   streamWriter.Write(data, 0, size);
                                }
                                else
                                {
                                   break;
                                }
                            }
                            stream.Close();
                            streamWriter.Close();
                           
                        }
                    }
                    fs.Flush();
                    fs.Close();
                    fs.Dispose();
                    zipFile.Close();
                    // delete the zip file
                    if (deleteZipFile)
                    {
                        System.IO.File.Delete(zipPathAndFile);
                    }
                }
                else
                {
                    m_Logger.Debug("UnifyExtensionPatch.zip file does not exist into the temp folder");
                }
            }
            catch (Exception ex)
            {
                LogException(ex, true);
                throw ex;
            }
        }


      /// <summary>
        /// Remove the file from the existing target folder
      /// </summary>
      /// <param name="targetFile"></param>
        public void DeleteFiles(string targetFile)
        {
            try
            {
                m_Logger.Info("Target Files = " + targetFile);
                if (File.Exists(targetFile))
                {
                    File.Delete(targetFile);
                }
            }
            catch (Exception ex)
            {
                LogException(ex, true);
                throw ex;
            }
        }

        /// <summary>
        /// Clear the target folder
        /// </summary>
        /// <param name="FolderName"></param>
        private void ClearFolder(string FolderName)
        {
            DirectoryInfo dir = new DirectoryInfo(FolderName);

            foreach (FileInfo fi in dir.GetFiles())
            {
                fi.IsReadOnly = false;
                fi.Delete();
            }
            foreach (DirectoryInfo di in dir.GetDirectories())
            {
                ClearFolder(di.FullName);
                di.Delete();
            }
        }

        void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UpgradeHandler));
            this.SuspendLayout();
            this.ClientSize = new System.Drawing.Size(284, 261);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "UpgradeHandler";
            this.ResumeLayout(false);
        }
    }
}
