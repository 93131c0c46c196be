/*
 * Runs a self-upgrade of the running program. Start hands the download URL to a BackgroundWorker,
 * which takes a named semaphore, downloads a patch zip into the temp folder, extracts it there and
 * copies the install folder to a backup folder next to it. The completion handler then reads the
 * shared status string: on success it starts the extracted upgrade helper and ends every process
 * of the same name; on failure it fetches and launches a full installer instead. Each download
 * runs through one shared WebClient whose completion sets a named event that the caller blocks on,
 * and short messages reach the main executable through a temp file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using System.Windows.Forms;
using UnifyAutoUpdateLib.Properties;
using UnifyDTO;
using UnifyUtility;
using UnifyUtility.Errors;
using UnifyUtility.Logging;
using UnifyUtility.NamedEvents;

namespace UnifyAutoUpdateLib
{
    /// <summary>
    /// Keeps all run state in static fields, which Start fills before the worker and the completion
    /// handler read them; InstallerprogressMsg is the only channel from the worker back to the
    /// completion handler.
    /// </summary>
    public static class AutoUpdater
    {
        /// <summary>
        /// Update request object, have all upgrade related information.
        /// </summary>
        private static UpgradeRequest _updateRequest;

        /// <summary>
        /// App icon object and it is used for Notify.
        /// </summary>
        private static NotifyIcon _appIcon;

        /// <summary>
        /// Boolean Flag to check the winform application or console
        /// </summary>
        internal static bool _isWinformsApplication;

        /// <summary>
        /// Logger.
        /// </summary>
        public static ILogger m_Logger = LogManager.GetLogger(CommonUtility.LoggerNameSystem);

        /// <summary>
        /// Culture used during the upgrade.
        /// </summary>
        public static CultureInfo _currentCulture;

        /// <summary>
        /// Proxy configuration use to call the WEB URL.
        /// </summary>
        public static WebProxy _proxy;

        /// <summary>
        /// Set flag to allow upgrade error to be displayed to user.
        /// </summary>
        public static bool _reportErrors = false;

        /// <summary>
        /// Asynchronous web request for downloading patch file.
        /// </summary>
        private static WebClient _webClient = null;

        /// <summary>
        /// Temporary file used to pass messages to the main executable.
        /// </summary>
        public static string TempMainnotificationMessagePath
        {
            // Rebuilt from Path.GetTempPath on every read, so writer and main executable meet at
            // the same file only when both resolve the same temp folder.
            get { return string.Format(@"{0}\Ralnoza_Auto_Update.tmp", Path.GetTempPath()); }
        }

        /// <summary>
        /// Get or set status message.
        /// </summary>
        public static string InstallerprogressMsg { get; private set; }

        /// <summary>
        /// Lock object.
        /// </summary>
        private static object m_Lock = new object();

        /// <summary>
        /// Enables or disables file system redirection for the calling thread.
        /// </summary>
        [DllImport("Kernel32.dll")]
        private static extern bool Wow64EnableWow64FsRedirection(bool Wow64FsEnableRedirection);

        /// <summary>
        /// Gets or sets a value indicating whether this instance is running extension upgrade
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is running extension upgrade; otherwise, <c>false</c>.
        /// </value>
        public static bool IsAutoUpdating { get; set; }

        /// <summary>
        /// Writes a message for the main executable to the temporary notification file.
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public static bool SendMessageToMain(string message)
        {
            // The file is overwritten rather than appended, so the main executable only sees the
            // latest message, e.g. the start notice is replaced by the killed notice that Exit
            // sends.
            try
            {
                using (StreamWriter streamWriter = new StreamWriter(TempMainnotificationMessagePath, false))
                {
                    streamWriter.Write(message);
                }

                // Reached only after the using block has flushed and closed the writer.
                return true;
            }
            catch (UnauthorizedAccessException ue)
            {
                // Every catch, the general one included, logs the exception with its inner
                // exceptions at debug level and falls through to return false; the callers in this
                // file ignore the result.
                m_Logger.ExceptionDebug(ue, true);
            }
            catch (ArgumentException ae)
            {
                m_Logger.ExceptionDebug(ae, true);
            }
            catch (DirectoryNotFoundException de)
            {
                m_Logger.ExceptionDebug(de, true);
            }
            catch (IOException ie)
            {
                m_Logger.ExceptionDebug(ie, true);
            }
            catch (SecurityException se)
            {
                m_Logger.ExceptionDebug(se, true);
            }
            catch (ObjectDisposedException ode)
            {
                m_Logger.ExceptionDebug(ode, true);
            }
            catch (NotSupportedException nse)
            {
                m_Logger.ExceptionDebug(nse, true);
            }
            catch (Exception ex)
            {
                m_Logger.ExceptionDebug(ex, true);
            }

            return false;
        }

        /// <summary>
        /// Starts the auto upgrade on a background thread.
        /// </summary>
        /// <param name="req"></param>
        /// <param name="appIcon"></param>
        public static void Start(UpgradeRequest req, NotifyIcon appIcon, Assembly myAssembly = null)
        {
            // A null request is ignored without touching any state or sending a message.
            if (req == null)
                return;

            // Set current status as complete.
            InstallerprogressMsg = "Upgrade Successful";

            // Assign other request specific information.
            _updateRequest = req;
            // The request and icon are replaced even while a run is in progress, so that run's
            // completion handler uses the newest ones for the installer fallback.
            _appIcon = appIcon;

            // Send message to Main EXE process to stop the running non-UI EXE process.
            SendMessageToMain("UDE_AutoUpdate_Start");

            // IsAutoUpdating is set here and cleared only in Exit, so while it stays true further
            // calls only refresh the request and icon and resend the start message; no second
            // worker starts.
            if (!IsAutoUpdating)
            {
                IsAutoUpdating = true;
                // The culture is captured once, on the first run in which it is still unset.
                if (_currentCulture == null)
                    _currentCulture = CultureInfo.CurrentCulture;

                // Application.MessageLoop is true only when the calling thread runs a Windows
                // Forms message loop; Exit uses this flag to choose Application.Exit or
                // Environment.Exit, so the answer depends on which thread calls Start.
                _isWinformsApplication = (Application.MessageLoop);

                // Start background thread to download Upgrades related objects and perform version upgrade.
                BackgroundWorker worker = new BackgroundWorker();
                worker.DoWork += BackgroundWorkerDoWork;
                worker.RunWorkerCompleted += BackgroundWorkerOnRunWorkerCompleted;

                // Set input parameters for upgrade.
                List<object> inputParam = new List<object>();
                // The list order is the contract with BackgroundWorkerDoWork: index 0 holds the
                // assembly (the entry assembly when none is given), index 1 the patch URL.
                inputParam.Add(myAssembly ?? Assembly.GetEntryAssembly());
                inputParam.Add(req.DownloadURL);
                // RunWorkerAsync captures the calling thread's synchronization context, so on a
                // forms UI thread the completion handler runs back on that UI thread while the
                // work itself runs on a pool thread.
                worker.RunWorkerAsync(inputParam);
            }
        }

        /// <summary>
        /// Perform activity once background thread complete the suggested operation.
        /// Event is raised once background thread complete the operation.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="runWorkerCompletedEventArgs"></param>
        private static void BackgroundWorkerOnRunWorkerCompleted(object sender,
            RunWorkerCompletedEventArgs runWorkerCompletedEventArgs)
        {
            // Success is signalled only by the exact sentinel text that Start and the worker set;
            // any other value is the error text stored by the worker's catch, and
            // RunWorkerCompletedEventArgs is not consulted.
            if (InstallerprogressMsg != "Upgrade Successful")
            {
                string sMsg = string.Empty;
                sMsg += @"Error while performing auto upgrade. Error :";
                sMsg += InstallerprogressMsg;

                sMsg += ".We will download latest installer from portal. Please follow process of installer.";

                // _appIcon is used without a null check, here and throughout the worker, so
                // callers of Start must supply an icon.
                _appIcon.ShowBalloonTip(30000, @"Ralnoza Extension", sMsg, ToolTipIcon.Error);
                Debug("Error while performing auto upgrade. Error :" + InstallerprogressMsg + ". Please download latest installer from portal.");


                // Off the UI thread: the download's completion is raised on the thread that
                // started it, which must not be the one waiting for it.
                ThreadPool.QueueUserWorkItem(state =>
                {
                    // DownloadPatchFile takes the same lock inside; Monitor locks are reentrant on
                    // one thread, so this nesting does not block itself.
                    lock (m_Lock)
                    {
                        DownloadInstaller(_updateRequest);
                    }
                });
            }
            else
            {
                // The helper is looked for in the folder the patch zip extracts to, the temp
                // folder plus UnifyExtensionPatch.
                string sTmpPath = Path.Combine(Path.GetTempPath(), "UnifyExtensionPatch");

                m_Logger.Debug("Reached at the end of execution " + sTmpPath + "," + AppDomain.CurrentDomain.BaseDirectory);
                
                List<string> param = new List<string>();

                string sDestPath = AppDomain.CurrentDomain.BaseDirectory;

                // The install path is wrapped in quotes because it may contain spaces.
                sDestPath = "\"" + sDestPath + "\"";
                param.Add(sDestPath);
                
                //Take name and id
                string sAppName = string.Empty;
                // The second argument falls back to the instance id when no user name is set, so
                // for such an instance the id appears twice.
                if (string.IsNullOrWhiteSpace(ApplicationEnvironment.Instance.ActiveUsername))
                {
                    sAppName = ApplicationEnvironment.Instance.InstanceId;
                }
                else
                {                   
                    sAppName = ApplicationEnvironment.Instance.ActiveUsername;
                }
                
                param.Add(sAppName);
                param.Add(ApplicationEnvironment.Instance.ActiveUserEmail);
                param.Add(ApplicationEnvironment.Instance.InstanceId);
                // Fields are joined with commas into one string, e.g. base directory C:\App\ with
                // user name u1, email e1 and instance id i1 gives "C:\App\",u1,e1,i1.
                string sArgumanets = string.Join(",",param.ToArray());
                // The one-element array only carries that joined string to Process.Start.
                string[] sNewCmadArgs = { string.Empty };
                sNewCmadArgs[0] = sArgumanets;
                string sExe = Path.Combine(sTmpPath, "UnifyUpgrade.exe");
                // Polls for the extracted helper up to 5000 times, 200 apart, about 1000 seconds
                // if the delay is in milliseconds; the loop ends either way and the start is
                // attempted even if the file never appeared.
                for (int i = 0; i < 5000; i++)
                {
                    if (File.Exists(sExe))
                    {
                        break;
                    }
                    
                    CommonUtility.DelayTask(200);
                }
                // Start Helper exe file.
                Process.Start(sExe, sNewCmadArgs[0]);
                UnifyUtility.Logging.LogManager.GetLogger().Debug("Exiting : UnifyExtension.exe");
                // Runs right after the helper has been started, without waiting for it.
                Exit();
            }
        }

        /// <summary>
        /// Fallback after a failed upgrade: shows a blocking message box on the calling thread,
        /// then downloads and extracts the full installer and launches it; in this file it is
        /// called from the pool thread queued by the completion handler.
        /// </summary>
        public static void DownloadInstaller(UpgradeRequest req)
        {
            if (req == null)
                return;

            try
            {

                MessageBox.Show(@"Error while performing auto upgrade. So, we will download latest installer from ralnoza portal. Please follow process of installer.", "Ralnoza Extension", MessageBoxButtons.OK, MessageBoxIcon.Information);
                Debug("Error while performing auto upgrade. So, we will download latest installer from ralnoza portal. Please follow process of installer.");

                // The installer URL comes from the patch URL by replacing each UnifyExtensionPatch
                // with _extensionInstallerFileName, e.g. .../UnifyExtensionPatch.zip becomes .../
                // plus that name plus .zip; a URL without that text is downloaded unchanged.
                DownloadLatesInstaller(req.DownloadURL.Replace("UnifyExtensionPatch", _extensionInstallerFileName), _appIcon);

                // The exe is expected directly in the temp folder, where DownloadLatesInstaller
                // extracts the zip; if the archive did not place it there, nothing is started.
                string _exeToLaunch = Path.GetTempPath();
                _exeToLaunch += _extensionInstallerExeFileName;
                if (File.Exists(_exeToLaunch))
                {
                    Process.Start(_exeToLaunch);
                }
            }
            catch (Exception ex)
            {
                // Release the workflow semaphore.
                ApplicationEnvironment.ReleaseWorkflowSemaphore();
                // Errors are logged with inner exceptions and not rethrown, so the pool thread
                // ends without surfacing them.
                LogException(ex, true);
            }
        }

        /// <summary>
        /// DownloadLatest installer file from portal.
        /// </summary>
        /// <param name="URL"></param>
        /// <param name="appIcon"></param>
        private static void DownloadLatesInstaller(string URL, NotifyIcon appIcon)
        {
            EventWaitHandle downloadCompletedEvent = null;
            try
            {
                // Opens or creates the named manual-reset event that
                // ObjWebClient_DownloadFileCompleted sets; if it cannot be obtained the method
                // does nothing.
                downloadCompletedEvent = NamedEvents.OpenOrCreateDownloadCompletedEvent(false, EventResetMode.ManualReset);
                if (downloadCompletedEvent != null)
                {
                    // Special logic called for self upgrade.
                    string sCurrentDir = AppDomain.CurrentDomain.BaseDirectory;
                    m_Logger.Info("Download BaseDirectory " + sCurrentDir);
                    string sDestPath = "";
                    // Temp paths are built by plain concatenation, which relies on
                    // Path.GetTempPath ending with a separator.
                    string sPayloadZipFilePath = System.IO.Path.GetTempPath() + _extensionInstallerZipFileName;
                    {

                        // A zip left from an earlier run is waited on while locked, up to 5000
                        // checks 100 apart (about 500 seconds), and deleted even if still locked,
                        // in which case File.Delete throws and the catch ends the method.
                        if (File.Exists(sPayloadZipFilePath))
                        {
                            int i = 0;
                            var isLocked = CommonUtility.IsFileLocked(new FileInfo(sPayloadZipFilePath));

                            while (isLocked && i < 5000)
                            {
                                CommonUtility.DelayTask(100);
                                i++;
                                isLocked = CommonUtility.IsFileLocked(new FileInfo(sPayloadZipFilePath));
                            }

                            isLocked = CommonUtility.IsFileLocked(new FileInfo(sPayloadZipFilePath));
                            if (isLocked)
                            {
                                LogManager.GetLogger().Debug("Inside DownloadLatesInstaller: The Zip File is still locked");
                            }
                            File.Delete(sPayloadZipFilePath);
                        }

                        appIcon.ShowBalloonTip(30000, @"Ralnoza Extension", "Start downloading Installer from Portal", ToolTipIcon.Info);
                        m_Logger.Info("download folder " + sPayloadZipFilePath);
                        //Download upgrade patch file, optimized for resource used.
                        DownloadPatchFile(URL, sPayloadZipFilePath);

                        // Blocks with no timeout until the event is set; the completion handler
                        // sets it whatever the download's outcome, so passing this line does not
                        // prove the file arrived.
                        downloadCompletedEvent.WaitOne();
                        appIcon.ShowBalloonTip(30000, @"Ralnoza Extension", "Installer downloaded Successfully from Portal", ToolTipIcon.Info);
                        m_Logger.Info("Installer downloaded ");

                        // An installer exe left in the temp folder is removed before extraction,
                        // so the one launched later comes from this archive.
                        string _pathToFile = System.IO.Path.GetTempPath() + _extensionInstallerExeFileName;
                        if (File.Exists(_pathToFile))
                        {
                            DeleteFiles(_pathToFile);
                        }

                        // With base directory C:\Programs\App\ the inner GetParent returns
                        // C:\Programs\App and the outer one C:\Programs, so the backup folder is
                        // C:\Programs\UnifyExtension-Backup, a sibling of the install folder.
                        if (Directory.Exists(Directory.GetParent(Directory.GetParent(sCurrentDir).ToString()) + @"\UnifyExtension-Backup"))
                        {


                            DeleteDirectory(Directory.GetParent(Directory.GetParent(sCurrentDir).ToString()) + @"\UnifyExtension-Backup", true);
                        }

                        appIcon.ShowBalloonTip(30000, @"Ralnoza Extension", "Start extracting Installer.", ToolTipIcon.Info);
                        // Unzip file to destination path.
                        UnZipFiles(sPayloadZipFilePath, System.IO.Path.GetTempPath(), true);
                        appIcon.ShowBalloonTip(30000, @"Ralnoza Extension", "Installer extract successfully.", ToolTipIcon.Info);
                        m_Logger.Info("UnZipping Files ");

                        appIcon.ShowBalloonTip(30000, @"Ralnoza Extension", "Removing temp files.", ToolTipIcon.Info);
                        // GetParent of a base directory ending in a separator is that folder
                        // itself, so msiexec.exe is removed from the install folder before the
                        // backup copy is taken.
                        DeleteFiles(Directory.GetParent(sCurrentDir).ToString() + "/msiexec.exe");
                        m_Logger.Info("Deleting Files ");


                        // Both path variables are reused: sDestPath now holds the install folder,
                        // the copy source, and sPayloadZipFilePath the backup folder, the copy
                        // target.
                        sDestPath = Directory.GetParent(sCurrentDir).ToString();
                        m_Logger.Info("Backing up the exising version Source " + sDestPath);

                        sPayloadZipFilePath = Directory.GetParent(Directory.GetParent(sCurrentDir).ToString()) + @"\UnifyExtension-Backup";
                        m_Logger.Info("Backing to the exising version to the  destination directory " + sPayloadZipFilePath);


                        appIcon.ShowBalloonTip(30000, @"Ralnoza Extension", "Copying files.", ToolTipIcon.Info);

                        // Copies every file, apiconfig.xml included, because SkipFIles is false.
                        CopyFolder(sDestPath, sPayloadZipFilePath, false);

                        appIcon.ShowBalloonTip(30000, @"Ralnoza Extension", "Files copied successfully.", ToolTipIcon.Info);
                        m_Logger.Info("Installer download Successfully.");


                    }
                }
            }
            catch (Exception ex)
            {
                // Release the workflow semaphore.
                ApplicationEnvironment.ReleaseWorkflowSemaphore();
                LogException(ex, true);
            }
        }

        /// <summary>
        ///  Perform activity to download upgrades from server and than apply upgrades in desired directory.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void BackgroundWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            // This marks the run as cancelled in RunWorkerCompletedEventArgs, which the completion
            // handler never reads.
            e.Cancel = true;

            List<object> inputParam = e.Argument as List<object>;
            // When the argument is not the two-item list from Start, nothing runs and the status
            // stays at the sentinel, which the completion handler treats as success.
            if (inputParam != null && inputParam.Count >= 2)
            {
                EventWaitHandle downloadCompletedEvent = null;
                Assembly myAssembly = (Assembly)inputParam[0];
                string sPatchURL = (string)inputParam[1];

                m_Logger.Info("Start Downloading Patch from URL " + sPatchURL);

                // Set current status as complete.
                InstallerprogressMsg = "Upgrade Successful";

                // The body runs only when this process holds no upgrade semaphore; if one is
                // already set, nothing is downloaded and the status stays at the sentinel, so the
                // completion handler goes on to launch the helper.
                bool createdNewUpgradeMutex = false;
                if (ApplicationEnvironment.AutoUpdateSemaphore == null)
                {
                    // Loops until this call is the one that creates the named semaphore: when the
                    // name already exists (createdNew false, e.g. another process still has it
                    // open) the handle is closed and the attempt repeats after a 100 delay, with
                    // no limit on attempts; creation exceptions are logged and retried the same
                    // way.
                    while (!createdNewUpgradeMutex)
                    {
                        try
                        {
                            // Use Semaphore(not mutex) so that we can share an existing handle
                            ApplicationEnvironment.AutoUpdateSemaphore = new Semaphore(1, 1, ApplicationEnvironment.s_singleWorkflowMutexName,
                                out createdNewUpgradeMutex);
                            if (!createdNewUpgradeMutex)
                            {
                                ApplicationEnvironment.AutoUpdateSemaphore.Close();
                                ApplicationEnvironment.AutoUpdateSemaphore = null;
                            }

                        }
                        catch (Exception ex)
                        {
                            LogManager.GetLogger().Exception(ex, true);
                        }

                        CommonUtility.DelayTask(100);
                     }
                    try
                    {
                        // Set up the event to signal when the download is completed
                        downloadCompletedEvent = NamedEvents.OpenOrCreateDownloadCompletedEvent(false, EventResetMode.ManualReset);
                        // Without the event nothing else happens and the status stays at the
                        // sentinel.
                        if (downloadCompletedEvent != null)
                        {

                            // Special logic called for self upgrade.
                            string sCurrentDir = AppDomain.CurrentDomain.BaseDirectory;
                            // The patch always goes to the same temp file name, so a leftover one
                            // is deleted first.
                            string sDestPath = System.IO.Path.GetTempPath() + @"UnifyExtensionPatch.zip";
                            m_Logger.Info("Upgrade BaseDirectory " + sCurrentDir);
                            if (File.Exists(sDestPath))
                            {
                                File.Delete(sDestPath);

                            }
                            if (Directory.Exists(sDestPath + "UnifyExtensionPatch"))
                            {
                                DeleteDirectory(sDestPath + "UnifyExtensionPatch", true);

                            }

                            // The extraction folder is cleared so the helper found later comes
                            // from this download; a failed delete is only logged through its
                            // returned state and the run continues.
                            if (Directory.Exists(Path.Combine(Path.GetTempPath(), "UnifyExtensionPatch")))
                            {
                                var state = DirectoryOperations.DeleteDirectory(Path.Combine(Path.GetTempPath(), "UnifyExtensionPatch"), true);
                                if (!state.IsOk)
                                {
                                    LogManager.GetLogger().Error(state);
                                }
                            }

                            // The backup folder from a previous run is removed before a fresh copy
                            // is made.
                            if (Directory.Exists(Directory.GetParent(Directory.GetParent(sCurrentDir).ToString()) + @"\UnifyExtension-Backup"))
                            {


                                DeleteDirectory(Directory.GetParent(Directory.GetParent(sCurrentDir).ToString()) + @"\UnifyExtension-Backup", true);
                            }

                            // Download upgrading patch.
                            _appIcon.ShowBalloonTip(30000, @"Ralnoza Extension", "Start downloading patch from Portal", ToolTipIcon.Info);
                            m_Logger.Info("Upgrade download folder " + sDestPath);

                            // Starts the download and returns at once; the WaitOne after it blocks
                            // this worker thread until the completion handler sets the event.
                            DownloadPatchFile(sPatchURL, sDestPath);
                            downloadCompletedEvent.WaitOne();
                            _appIcon.ShowBalloonTip(30000, @"Ralnoza Extension", "Patch downloaded Successfully from Portal", ToolTipIcon.Info);
                            m_Logger.Info("Upgrade downloaded ");

                            // Wait for 2 seconds to make sure all the file operation completed which are open for file operation.

                            UnifyUtility.CommonUtility.DelayTask(2000);

                            _appIcon.ShowBalloonTip(30000, @"Ralnoza Extension", "Start extracting patch.", ToolTipIcon.Info);
                            // Unzip file to destination path.
                            UnZipFiles(sDestPath, System.IO.Path.GetTempPath(), true);
                            _appIcon.ShowBalloonTip(30000, @"Ralnoza Extension", "Patch extract successfully.", ToolTipIcon.Info);
                            m_Logger.Info("UnZipping Files ");

                            _appIcon.ShowBalloonTip(30000, @"Ralnoza Extension", "Removing temp files.", ToolTipIcon.Info);
                            DeleteFiles(Directory.GetParent(sCurrentDir).ToString() + "/msiexec.exe");
                            m_Logger.Info("Deleting Files ");


                            // The install folder itself is the source of the backup copy.
                            string sTargetDir = Directory.GetParent(sCurrentDir).ToString();
                            m_Logger.Info("Backing up the exising version Source " + sTargetDir);

                            sDestPath = Directory.GetParent(Directory.GetParent(sCurrentDir).ToString()) + @"\UnifyExtension-Backup";
                            m_Logger.Info("Backing to the exising version to the  destination directory " + sDestPath);


                            _appIcon.ShowBalloonTip(30000, @"Ralnoza Extension", "Copying files.", ToolTipIcon.Info);

                            // The backup is the last step; after it the worker returns and
                            // RunWorkerCompleted starts the helper.
                            CopyFolder(sTargetDir, sDestPath, false);

                            _appIcon.ShowBalloonTip(30000, @"Ralnoza Extension", "Files copied successfully.", ToolTipIcon.Info);
                            m_Logger.Info("Upgraded Successfully and now restarting");
                        }
                    }
                    catch (Exception ex)
                    {
                        // Release the workflow semaphore.
                        ApplicationEnvironment.ReleaseWorkflowSemaphore();
                        // The stored error prefers the inner exception's message when it is
                        // non-empty, e.g. a WebException wrapping an IOException reports the
                        // IOException text; otherwise the outer message is used, and any value
                        // other than the sentinel sends the completion handler to the installer
                        // fallback.
                        InstallerprogressMsg = ex.InnerException != null ? (UtilityFunctions.ToStr(ex.InnerException.Message) != "" ? UtilityFunctions.ToStr(ex.InnerException.Message) : ex.Message) : ex.Message;
                        LogException(ex, true);
                    }
                }
            }
        }

        /// <summary>
        /// Recursively copies a folder's files and then its subfolders, overwriting existing files
        /// and creating missing target folders; any failure is logged and rethrown, leaving
        /// whatever part was already copied.
        /// </summary>
        private static void CopyFolder(string sourceFolder, string destFolder, bool SkipFIles)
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
                    // A file whose lower-cased full path contains apiconfig.xml is skipped only
                    // when SkipFIles is true; because the match is on the full path, a folder with
                    // that text in its name also causes its files to be skipped.
                    if (!file.ToLower().Contains("apiconfig.xml") || SkipFIles == false)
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
        /// Starts an asynchronous download into strFileName and returns without waiting; the caller
        /// waits on the named event that ObjWebClient_DownloadFileCompleted sets.
        /// </summary>
        private static void DownloadPatchFile(string strURL, string strFileName)
        {
            try
            {
                // This assignment applies to the whole process, so every later ServicePointManager
                // connection uses these protocols too.
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Ssl3
                                       | System.Net.SecurityProtocolType.Tls
                                       | System.Net.SecurityProtocolType.Tls11
                                       | System.Net.SecurityProtocolType.Tls12;
 
                lock (m_Lock)
                {
                    // Any previous client is unhooked and disposed first, so its completion can no
                    // longer set the event on behalf of this new download.
                    if (_webClient != null)
                    {
                        _webClient.DownloadFileCompleted -= ObjWebClient_DownloadFileCompleted;
                        _webClient.Dispose();
                        _webClient = null;
                    }
                    _webClient = new WebClient();
                    _webClient.DownloadFileCompleted += ObjWebClient_DownloadFileCompleted;
                    // A relative or malformed URL throws here; like other failures it is logged
                    // and rethrown to the caller's catch.
                    Uri URL = new Uri(strURL, UriKind.Absolute);
                    _webClient.DownloadFileAsync(URL, strFileName);
                }
            }
            catch (Exception ex)
            {
                LogException(ex, true);
                throw ex;
            }
        }

        /// <summary>
        /// Sets the event without reading e, so the waiter resumes the same way after success,
        /// error or cancellation.
        /// </summary>
        private static void ObjWebClient_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {

            try
            {
                EventWaitHandle downloadCompletedEvent = NamedEvents.OpenOrWaitDownloadCompletedEvent();
                if (downloadCompletedEvent != null)
                {
                    downloadCompletedEvent.Set();
                }
            }
            finally
            {
                // The finally releases the shared client even if setting the event throws; this
                // cleanup runs outside m_Lock.
                if (_webClient != null)
                {
                    _webClient.DownloadFileCompleted -= ObjWebClient_DownloadFileCompleted;
                    _webClient.Dispose();
                    _webClient = null;
                }
            }
        }

        /// <summary>
        /// Unzip file as per operation desired to proceed.
        /// </summary>
        /// <param name="zipPathAndFile"></param>
        /// <param name="outputFolder"></param>
        /// <param name="deleteZipFile"></param>
        private static void UnZipFiles(string zipPathAndFile, string outputFolder, bool deleteZipFile)
        {
            // Waits in two phases while the zip is locked: up to 5000 checks 100 apart (about 500
            // seconds), then, with the counter continuing from 5000, up to 1000000 in total, about
            // 27.6 more hours; extraction runs afterwards whether or not the lock cleared.
            try
            {
                int i = 0;
                var isLocked = UnifyUtility.CommonUtility.IsFileLocked(new FileInfo(zipPathAndFile));
                while (isLocked && (i < 5000))
                {
                    UnifyUtility.CommonUtility.DelayTask(100);
                    i++;
                    isLocked = UnifyUtility.CommonUtility.IsFileLocked(new FileInfo(zipPathAndFile));
                }
                isLocked = UnifyUtility.CommonUtility.IsFileLocked(new FileInfo(zipPathAndFile));
                if (isLocked)
                {
                    LogManager.GetLogger().Debug("Inside UnzipFiles: The Zip File is still locked");
                    LogManager.GetLogger().Debug("Inside UnzipFiles: Waiting the file to be unlocked");
                    while (isLocked && (i < 1000000))
                    {
                        UnifyUtility.CommonUtility.DelayTask(100);
                        i++;
                        isLocked = UnifyUtility.CommonUtility.IsFileLocked(new FileInfo(zipPathAndFile));
                    }
                }
                isLocked = UnifyUtility.CommonUtility.IsFileLocked(new FileInfo(zipPathAndFile));
                if (isLocked)
                {
                    LogManager.GetLogger().Debug("Inside UnzipFiles: File is still locked after second attempt");
                }

                // How files already present in outputFolder are handled is decided by ZipService.
                UnifyUtility.ZipService.ZipService.ExtractToDirectory(zipPathAndFile, outputFolder);

                if (deleteZipFile)
                {
                    // This wait reuses the lock state read before extraction, so it loops only if
                    // the file was locked then; the recheck below catches a lock taken during
                    // extraction.
                    i = 0;
                    while (isLocked && (i < 5000))
                    {
                        UnifyUtility.CommonUtility.DelayTask(100);
                        i++;
                        isLocked = UnifyUtility.CommonUtility.IsFileLocked(new FileInfo(zipPathAndFile));
                    }
                    isLocked = UnifyUtility.CommonUtility.IsFileLocked(new FileInfo(zipPathAndFile));
                    if (isLocked)
                    {
                        LogManager.GetLogger().Debug("Inside UnzipFiles: The Zip File is still locked");
                        LogManager.GetLogger().Debug("Inside UnzipFiles: Waiting the file to be unlocked");
                        while (isLocked && (i < 1000000))
                        {
                            UnifyUtility.CommonUtility.DelayTask(100);
                            i++;
                            isLocked = UnifyUtility.CommonUtility.IsFileLocked(new FileInfo(zipPathAndFile));
                        }
                    }
                    if (isLocked)
                    {
                        LogManager.GetLogger().Debug("Inside UnzipFiles after ExtractToDirectory: The Zip File is still locked after second attempt");
                    }
                    // Deletes even if still locked, in which case File.Delete throws and the catch
                    // logs and rethrows.
                    File.Delete(zipPathAndFile);
                }
            }
            catch (Exception ex)
            {
                LogException(ex, true);
                throw ex;
            }
        }

        /// <summary>
        ///  Delete existing installation.
        /// </summary>
        /// <param name="targetFile"></param>
        public static void DeleteFiles(string targetFile)
        {
            // A missing file is not an error; any other failure is logged and rethrown.
            try
            {
                m_Logger.Info("Target Files = " + targetFile);
                if (System.IO.File.Exists(targetFile))
                {
                    System.IO.File.Delete(targetFile);
                }
            }
            catch (Exception ex)
            {
                LogException(ex, true);
                throw ex;
            }
        }

        /// <summary>
        /// Delete the directory as desired
        /// </summary>
        /// <param name="path"></param>
        /// <param name="recursive"></param>
        private static void DeleteDirectory(string path, bool recursive)
        {
            // Depth-first: subfolders are emptied and removed before this folder's own files and
            // the folder itself.
            if (recursive)
            {
                var subfolders = Directory.GetDirectories(path);
                foreach (var s in subfolders)
                {
                    DeleteDirectory(s, recursive);
                }
            }

            var files = Directory.GetFiles(path);
            foreach (var f in files)
            {
                try
                {
                    FileAttributes attr = File.GetAttributes(f);

                    // XOR clears ReadOnly only because the check guarantees the bit is set; other
                    // attributes stay as they were.
                    if ((attr & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                        File.SetAttributes(f, attr ^ FileAttributes.ReadOnly);

                    File.Delete(f);
                }
                catch(IOException ex)
                {
                    // A file that fails with an IOException is logged and left behind, so the
                    // Directory.Delete below then throws because the folder is not empty; other
                    // exception types end the whole call.
                    LogManager.GetLogger().Exception(ex, true);
                }
            }

            Directory.Delete(path);
        }

        /// <summary>
        /// Each file is waited on for up to 5000 lock checks; a file still locked after that is
        /// logged and left in place, the others have their attributes reset to Normal so read-only
        /// or hidden files can be deleted.
        /// </summary>
        private static void ClearFolder(string FolderName)
        {
            DirectoryInfo dir = new DirectoryInfo(FolderName);

            foreach (FileInfo fi in dir.GetFiles())
            {
                int i = 0;
                var isLocked = UnifyUtility.CommonUtility.IsFileLocked(fi);
                while (isLocked && (i < 5000))
                {
                    UnifyUtility.CommonUtility.DelayTask(100);
                    i++;
                    isLocked = UnifyUtility.CommonUtility.IsFileLocked(fi);
                }

                isLocked = UnifyUtility.CommonUtility.IsFileLocked(fi);
                if (isLocked)
                {
                    string msg = string.Format("Inside ClearFolder(): File '{0}' is Locked,even after trying several times", fi.FullName);
                    LogManager.GetLogger().Debug(msg);
                }
                else
                {
                    File.SetAttributes(fi.FullName, FileAttributes.Normal);
                    fi.IsReadOnly = false;
                    if (File.Exists(fi.FullName))
                        fi.Delete();
                }
            }

            foreach (DirectoryInfo di in dir.GetDirectories())
            {
                DeleteDirectory(di.FullName, true);
                di.Delete();
            }
        }


        /// <summary>
        /// Kill all process having name same as application and close the process running.
        /// </summary>
        private static void Exit()
        {
            // The list includes the current process, and each match repeats the icon dispose,
            // semaphore release, killed message and 1000 delay before being killed if still
            // running.
            foreach (Process process in Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName))
            {
                _appIcon?.Dispose();
                UnifyUtility.ApplicationEnvironment.ReleaseWorkflowSemaphore();
                IsAutoUpdating = false;
                SendMessageToMain("UDE_AutoUpdate_UnifyExtensionKilled");
                UnifyUtility.CommonUtility.DelayTask(1000);

                if (!process.HasExited)
                {
                    try
                    {
                        process.Kill();
                    }
                    catch (Win32Exception win32Exception)
                    {
                        // The process is terminating or could not be terminated.
                        string sAppendString = "The process is terminating or could not be terminated.";
                        sAppendString += "||" + win32Exception.Message;
                        m_Logger.Error(sAppendString);
                    }
                    catch (InvalidOperationException invalidOperationException)
                    {
                        // The process has already exited.
                        string sAppendString = "The process has already exited.";
                        sAppendString += "||" + invalidOperationException.Message;
                        m_Logger.Error(sAppendString);
                    }
                    catch (Exception ex)
                    {
                        m_Logger.Exception(ex, true);
                    }
                }
            }

            // Forms applications are closed through Application.Exit, others end with exit code 0.
            if (_isWinformsApplication)
            {
                MethodInvoker methodInvoker = Application.Exit;
                methodInvoker.Invoke();
            }
            else
            {
                Environment.Exit(0);
            }
        }

        /// <summary>
        /// Logs the workflow state as an error.
        /// </summary>
        /// <param name="state"></param>
        private static void LogErrorMessage(IWorkflowState state)
        {
            m_Logger.Error(state);
        }

        /// <summary>
        /// These helpers forward unchanged to m_Logger; the format overloads pass format and args
        /// straight through.
        /// </summary>
        private static void LogErrorMessage(string format, params object[] args)
        {
            m_Logger.Error(format, args);
        }

        private static void LogException(Exception ex, bool logInnerException)
        {
            m_Logger.Exception(ex, logInnerException);
        }

        private static void LogDebugException(Exception ex, bool logInnerException)
        {
            m_Logger.ExceptionDebug(ex, logInnerException);
        }

        private static void Debug(string format, params object[] args)
        {
            m_Logger.Debug(format, args);
        }

        private static void Debug(IWorkflowState state)
        {
            m_Logger.Debug(state);
        }

        private static void Info(string format, params object[] args)
        {
            m_Logger.Info(format, args);
        }

        public static void Info(IWorkflowState state)
        {
            m_Logger.Info(state);
        }

        public delegate void CheckForUpdateEventHandler(UpdateInfoEventArgs args);
        /// <summary>
        /// Base name of the full installer; the two fields below append .exe and .zip, and they
        /// rely on static initializers running in text order, which puts this one first.
        /// </summary>
        private static readonly string _extensionInstallerFileName = "RalnozaExtensionInstaller";
        private static readonly string _extensionInstallerExeFileName = _extensionInstallerFileName + ".exe";
        private static readonly string _extensionInstallerZipFileName = _extensionInstallerFileName + ".zip";

        /// <summary>
        /// Renames the desktop shortcut, then rebuilds the shell icon cache by running ie4uinit.exe
        /// -show and waiting for it to exit; every error is logged at Info level and swallowed.
        /// </summary>
        public static void RefreshIconCacheAndRenameShortcut()
        {
            try
            {
                RenameExtensionShortcut();
                m_Logger.Info("Start: RefreshIconCache");
                // Turning off WOW64 file-system redirection for this thread lets a 32-bit process
                // reach the 64-bit System32 copy of ie4uinit.exe instead of the SysWOW64 one; the
                // finally turns it back on for the same thread.
                Wow64EnableWow64FsRedirection(false);
                Process p = new Process()
                {
                    StartInfo = {
                        FileName = "ie4uinit.exe",
                        Arguments = "-show",
                        Verb = "runas",
                        RedirectStandardOutput = true,
                        UseShellExecute = false,
                        CreateNoWindow = true
                    }
                };
                p.Start();
                p.WaitForExit();

                m_Logger.Info("End: RefreshIconCache");
            }
            catch (Exception ex)
            {
                m_Logger.Info("Error RefreshIconCache: " + ex.Message);
            }
            finally
            {
                Wow64EnableWow64FsRedirection(true);
            }
        }

        /// <summary>
        /// Moves the old v1.3 shortcut on the all-users desktop to its new name when present; a
        /// failure, such as the new name already existing, is logged and ignored.
        /// </summary>
        private static void RenameExtensionShortcut()
        {
            try
            {
                m_Logger.Info("RenameExtensionShortcut");
                var sFolders = Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory);
                var _commonDesktop = sFolders + "\\Unify Extension v1.3.lnk";
                m_Logger.Info(_commonDesktop);
                if (File.Exists(_commonDesktop))
                {
                    m_Logger.Info("RenameExtensionShortcut File Exist");
                    System.IO.File.Move(sFolders + "\\Unify Extension v1.3.lnk", sFolders + "\\Ralnoza Extension v1.3.lnk");
                }
            }
            catch(Exception ex)
            {
                m_Logger.Info("Error RenameExtensionShortcut: " + ex.Message);
            }
        }

    }
}
