/*
 * Applies a downloaded patch to an installed extension, and the form's Load handler does all of
 * the work. It waits for a signal file in the temp folder, kills any running UnifyExtension
 * processes, and copies the patch tree from the temp folder over the install folder. Destination
 * files that are locked are skipped and collected in a shared list that CopyFolder fills as it
 * recurses. That list, led by the quoted base directory, is then passed as one comma-joined
 * argument string to UnifyFileCopier.exe. The process exits at the end of Load whatever the
 * outcome.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;
using UnifyUtility;
using System.IO;
using UnifyUtility.Logging;
using System.Security.Principal;

namespace UnifyUpgrade
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Holds every command-line argument joined with commas; only the part before the first
        /// comma is used afterwards.
        /// </summary>
        private string _allArguments = string.Empty;
        private string BaseDirectory = "";
        /// <summary>
        /// Paths of locked files, relative to the patch root, added by CopyFolder across all
        /// recursion levels and read once after the copy.
        /// </summary>
        private List<string> m_listOfLockedFiles = new List<string>();
        public static ILogger m_Logger = LogManager.GetLogger(CommonUtility.LoggerNameAutoUpdater);

        /// <summary>
        /// Initialize the form instance for automatic downloader application.
        /// </summary>
        public Form1(string[] arguments)
        {
            // Joining and re-splitting on commas means a first argument that itself contains a
            // comma is cut at that comma. For example, arguments ["\"C:\App\"", "x"] join to
            // "\"C:\App\",x", split to "\"C:\App\"" and are stripped of quotes to C:\App. With no
            // arguments, Join gives "" and BaseDirectory ends up empty.
            this._allArguments = string.Join(",", arguments);
            string[] argslist = this._allArguments.Split(new char[]{','});
            this.BaseDirectory = argslist[0];
            this.BaseDirectory = this.BaseDirectory.Replace("\"", "");
            this.InitializeComponent();
        }

        /// <summary>
        /// Handles the load event of the Form1 form.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">
        /// The <see cref="System.EventArgs"/> instance containing the event data.
        /// </param>
        private void Form1_Load(object sender, EventArgs e)
        {
            var notifyIcon1 = new NotifyIcon();
            var apppath = BaseDirectory + "\\UnifyExtension.exe";
            try
            {
                CommonUtility.DelayTask(5000);
                m_Logger.Info("BaseDirectory " + BaseDirectory + "\r\n");
                notifyIcon1.Visible = true;
                m_Logger.Info("Step2\r\n");
                if (System.IO.File.Exists(AppDomain.CurrentDomain.BaseDirectory + @"Images\ralnoza.ico"))
                {
                    notifyIcon1.Icon = new System.Drawing.Icon(AppDomain.CurrentDomain.BaseDirectory + @"Images\ralnoza.ico");
                }
                else if (System.IO.File.Exists(AppDomain.CurrentDomain.BaseDirectory + @"UnifyExtensionPatch\Images\ralnoza.ico"))
                {
                    notifyIcon1.Icon = new System.Drawing.Icon(AppDomain.CurrentDomain.BaseDirectory + @"UnifyExtensionPatch\Images\ralnoza.ico");
                }

                // The patch is read from a fixed nested folder under the user's temp path, the
                // same tree that UnifyFileCopier.exe is looked for in below.
                string source = System.IO.Path.GetTempPath() + @"UnifyExtensionPatch\UnifyExtensionPatch";
                m_Logger.Info("Source :" + source);
                string destination = "";
                // If the extension executable is not directly in BaseDirectory, the patch goes
                // into BaseDirectory's parent instead.
                if (System.IO.File.Exists(BaseDirectory + "\\UnifyExtension.exe"))
                {
                    destination = BaseDirectory;
                }
                else
                {
                    destination = Directory.GetParent(BaseDirectory).ToString();
                }
                m_Logger.Info("Destination " + destination);
                try
                {
                    // Polls for the kill signal at most 50000 times, with DelayTask(100) before
                    // each new read. After the limit it stops waiting and goes on to kill and copy
                    // anyway.
                    int Count = 0;
                    var result = GetMessageFromMain();
                    while (result != "UDE_AutoUpdate_UnifyExtensionKilled")
                    {
                        if (Count >= 50000)
                        {
                            break;
                        }
                        else
                        {
                            CommonUtility.DelayTask(100);
                            Count++;
                            result = GetMessageFromMain();
                        }
                    }
                        // Every process with this name is killed and waited for. Each failure is
                        // logged, and the loop carries on with the remaining processes.
                        Process[] expProcess = Process.GetProcessesByName("UnifyExtension");
                        foreach (Process proc in expProcess)
                        {
                            using (var ctx = System.Security.Principal.WindowsIdentity.GetCurrent().Impersonate())
                            {
                                try
                                {
                                    proc.Kill();
                                    proc.WaitForExit();
                                    ctx.Undo();
                                }
                                catch (System.ComponentModel.Win32Exception ex)
                                {
                                    string exp = "The process is terminating or could not be terminated.";
                                    exp += "||" + ex.Message;
                                    m_Logger.Error(exp);

                                }
                                catch (InvalidOperationException ex)
                                {
                                    string exp = "The process has already exited.";
                                    exp += "||" + ex.Message;
                                    m_Logger.Error(exp);
                                }
                                catch (Exception ex)
                                {
                                    m_Logger.Exception(ex, true);
                                }
                            }

                        }
                    CommonUtility.DelayTask(2000);
                    m_Logger.Info("Start copying file from patch to installer.");
                    notifyIcon1.ShowBalloonTip(30000, "Ralnoza Extension", "Start copying file from patch to installer.", ToolTipIcon.Info);
                    m_Logger.Debug("Source Destination of files is {0}", source);
                    m_Logger.Debug("Destination to copy {0}", destination);

                    // SkipFIles is true here, so the config and remme files already in place are
                    // kept and not overwritten.
                    CopyFolder(source, destination, true);
                    m_Logger.Info("Patch applied successfully.");
                    notifyIcon1.ShowBalloonTip(30000, "Ralnoza Extension", "Patch applied successfully.", ToolTipIcon.Info);
                    notifyIcon1.ShowBalloonTip(30000, "Ralnoza Extension", "After your new Ralnoza extension update has downloaded, please test connection with QuickBooks to approve the certification.", ToolTipIcon.Info);
                }
                catch (Exception ex)
                {
                    // A failure part-way through copying is only reported, so the copier below is
                    // still started with whatever locked files were recorded before the failure.
                    notifyIcon1.ShowBalloonTip(30000, "Ralnoza Extension", "Error while coping file from patch. Error:" + ex.Message, ToolTipIcon.Info);
                    m_Logger.Exception(ex, true);
                }

                m_Logger.Info("exepath " + apppath);
                // Builds the copier's argument: the quoted base directory first, then each locked
                // path. For example, C:\App with locked bin\a.dll gives "\"C:\App\",bin\a.dll".
                List<string> listofFilesParams = new List<string>();
                var BaseDirectoryParam = BaseDirectory;
                BaseDirectoryParam = "\"" + BaseDirectoryParam + "\"";

                listofFilesParams.Add(BaseDirectoryParam);

                foreach (string lockedFile in m_listOfLockedFiles)
                {
                    listofFilesParams.Add(lockedFile);
                }
                string lockedFiles = string.Join(",", listofFilesParams.ToArray());
                m_Logger.Info("These comma separated files will be copied later {0} " + lockedFiles);

                // The copier in the temp patch tree is preferred. The one in BaseDirectory is used
                // only if that is missing, and if neither exists nothing is started.
                string appTempPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "UnifyExtensionPatch");
                appTempPath = System.IO.Path.Combine(appTempPath, "UnifyExtensionPatch");
                appTempPath = System.IO.Path.Combine(appTempPath, "UnifyFileCopier.exe");
                if (System.IO.File.Exists(appTempPath))
                {
                    var args = $"{string.Empty}" + lockedFiles;
                    Process.Start(appTempPath, args);
                }
                else
                {
                    appTempPath = BaseDirectory + "\\UnifyFileCopier.exe";
                    if (System.IO.File.Exists(appTempPath))
                    {
                        var args = $"{string.Empty}" + lockedFiles;
                        Process.Start(appTempPath, args);
                    }
                }
            }
            catch (Exception ex)
            {
                m_Logger.Exception(ex, true);
                MessageBox.Show("Error " + ex.Message);
            }
            // Close alone would leave the process running; Exit ends it right after Load, so the
            // form is never used interactively.
            this.Close();
            System.Environment.Exit(0);
        }

        /// <summary>
        /// Gets the message from main.
        /// </summary>
        private string GetMessageFromMain()
        {
            // Returns an empty string when the file is absent or can't be read. Reading then
            // deleting makes each message consumed once; if only the delete fails, the text
            // already read is still returned.
            string res = string.Empty;
            string filePath = string.Empty;
            try
            {
                // GetTempPath normally ends with a separator, so this path has a doubled
                // separator, which Windows path parsing accepts.
                filePath = System.IO.Path.GetTempPath() + "\\Ralnoza_Auto_Update.tmp";
            }
            catch (System.Security.SecurityException)
            {
            }

            if (File.Exists(filePath))
            {
                try
                {
                    res = System.IO.File.ReadAllText(@filePath);
                    File.Delete(filePath);
                }
                catch (ArgumentException)
                {
                }
                catch (PathTooLongException)
                {
                }
                catch (DirectoryNotFoundException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
                catch (NotSupportedException)
                {
                }
                catch (System.Security.SecurityException)
                {
                }
                catch (FileNotFoundException)
                {
                }
                catch (IOException)
                {
                }
            }
            return res;
        }

        /// <summary>
        /// Clears the folder.
        /// </summary>
        /// <param name="FolderName">Name of the folder.</param>
        void ClearFolder(string FolderName)
        {
            // Recursively deletes all files and subfolders of FolderName but leaves FolderName
            // itself in place.
            DirectoryInfo dir = new DirectoryInfo(FolderName);

            foreach (FileInfo fi in dir.GetFiles())
            {
               // The read-only flag is cleared first because FileInfo.Delete fails on read-only
               // files.
               fi.IsReadOnly=false;
                fi.Delete();
            }

            foreach (DirectoryInfo di in dir.GetDirectories())
            {
                ClearFolder(di.FullName);
                // The subfolder is emptied by the recursive call first, since DirectoryInfo.Delete
                // without recursion needs an empty directory.
                di.Delete();
            }
        }

        /// <summary>
        /// Copies the folder.
        /// </summary>
        /// <param name="sourceFolder">The source folder.</param>
        /// <param name="destFolder">The dest folder.</param>
        /// <param name="patchFolder">The folder's path inside the patch, which the copier is given with each locked file.</param>
        public void CopyFolder(string sourceFolder, string destFolder,bool SkipFIles, string patchFolder = "")
        {
            try {
                // Creates each destination level as the recursion reaches it, so the destination
                // tree mirrors the source tree.
                if (!Directory.Exists(destFolder))
                    Directory.CreateDirectory(destFolder);
                string[] files = Directory.GetFiles(sourceFolder);
                foreach (string file in files) {
                    // With SkipFIles true, a file is skipped when its full lowercased path
                    // contains any of these three names, so a matching folder name also excludes
                    // every file inside it. With SkipFIles false, all three tests pass.
                    if (!file.ToLower().Contains("apiconfig.xml") || !SkipFIles) {
                        if (!file.ToLower().Contains("apiconfig_bk.xml") || !SkipFIles) {
                            if (!file.ToLower().Contains("remme.txt") || !SkipFIles) {
                                string name = Path.GetFileName(file);
                                // The two updater executables are never copied; this exact,
                                // case-sensitive name match applies whatever SkipFIles is.
                                if (!name.Equals("UnifyUpgrade.exe") && !name.Equals("UnifyFileCopier.exe")) {
                                    string dest = Path.Combine(destFolder, name);
                                    // A locked destination is not overwritten. Its patch-relative
                                    // path is queued for the copier instead; at the top level,
                                    // patchFolder is empty and Path.Combine yields just the file
                                    // name.
                                    bool isLocked = CommonUtility.IsFileLocked(new FileInfo(dest));
                                    if (isLocked) {
                                        m_listOfLockedFiles.Add(Path.Combine(patchFolder, name));
                                        m_Logger.Debug("File {0} is locked", dest);
                                    } else {
                                        // Unlocked destinations are overwritten unconditionally,
                                        // with no version or date check.
                                        File.Copy(file, dest, true);
                                    }
                                }
                            }
                        }
                    }
                }
                string[] folders = Directory.GetDirectories(sourceFolder);

                foreach (string folder in folders)
                {
                    string name = Path.GetFileName(folder);
                    string dest = Path.Combine(destFolder, name);
                    // patchFolder grows by one folder name per level, so locked files deeper in
                    // the tree are recorded as paths such as bin\a.dll.
                    CopyFolder(folder, dest, SkipFIles, Path.Combine(patchFolder, name));
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and rethrown at each recursion level, so one failure is
                // logged once per level as it unwinds to Form1_Load.
                m_Logger.Exception(ex, true);
                throw;
            }
        }

        /// <summary>
        /// Logs the error message.
        /// </summary>
        /// <param name="ccsEx">The CCS ex.</param>
        /// <param name="msg">The MSG.</param>
        protected void LogErrorMessage(Exception ccsEx, string msg)
        {
            // Writes only the exception through the shared logger; msg is not included in the log
            // entry.
            m_Logger.Exception(ccsEx, true);
        }

        /// <summary>
        /// Logs the error message.
        /// </summary>
        /// <param name="ccsEx">The CCS ex.</param>
        protected void LogErrorMessage(Exception ccsEx)
        {
            // Same logging as the two-argument overload, through the same static logger.
            m_Logger.Exception(ccsEx, true);
        }

        /// <summary>
        /// Writes the debug message in the log file.
        /// </summary>
        /// <param name="msg">Debug message written in file</param>
        public void Debug(string msg)
        {
            // Thin wrapper that forwards to the static logger, so it writes to the same
            // destination as all other logging in this class.
            m_Logger.Debug(msg);
        }

        /// <summary>
        /// Writes the informational message in the log file.
        /// </summary>
        /// <param name="msg">Informational message written in file</param>
        public void Info(string msg)
        {
            // Thin wrapper that forwards to the static logger at Info level.
            m_Logger.Info(msg);
        }

        /// <summary>
        /// Writes the error message in the log file.
        /// </summary>
        /// <param name="msg">Error message written in file</param>
        public void Fatal(string msg)
        {
            // Despite the method's name, the message is written at Error level.
            m_Logger.Error(msg);
        }
    }
}
