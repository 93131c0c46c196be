/*
 * Runs as a hidden helper that replaces files of an installed application and then restarts it.
 * The constructor joins the command-line arguments into one comma-separated string, and the Load
 * handler splits it back: the first entry is the install folder and the rest are file names taken
 * from a patch folder under the user's temp directory. Load first ends every running UnifyUpgrade
 * process and waits, then copies the patch files over the installed ones. It launches
 * UnifyExtension.exe, tries a second time if none is running, and finally removes the temp patch
 * folder and ends its own process, so the form never stays open.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace UnifyFileCopier
{
    public partial class FileCopierForm : Form
    {
        /// <summary>
        /// Holds the arguments joined with commas; an argument that itself contains a comma comes
        /// back as several entries after the split in Load.
        /// </summary>
        private string _allArguments = string.Empty;
        public FileCopierForm(string[] arguments)
        {
            // Set before InitializeComponent so the form stays hidden; all the work runs from the
            // Load handler.
            Visible = false;
            // With no arguments this is empty, and the later split yields one empty entry, so the
            // install folder becomes an empty string and UnifyExtension.exe is looked up relative
            // to the working directory.
            _allArguments = string.Join(",", arguments);
            InitializeComponent();

        }

        public static void DelayTask(int milliseconds)
        {
            // Blocks the calling thread, which during Load is the UI thread, for the given time.
            Task.Delay(milliseconds).Wait();
        }
        public static void DeleteDirectory(string directoryPath, bool isRecursive)
        {

            if (string.IsNullOrEmpty(directoryPath))
            {
                return;
            }
            try
            {
                if (Directory.Exists(directoryPath))
                {
                    //delete subdirectory and files
                    try
                    {
                        string[] subfolders = Directory.GetDirectories(directoryPath);
                        foreach (string directorypath in subfolders)
                            DeleteDirectory(directorypath, isRecursive);

                        // Delete this directory and its contents.
                        Directory.Delete(directoryPath, isRecursive);
                    }
                    catch (IOException)
                    {
                        // Retries the delete once; if this second attempt throws, the outer catch
                        // swallows it, so the method never reports a failure to its caller.
                        Directory.Delete(directoryPath, isRecursive);
                    }
                    catch (UnauthorizedAccessException)
                    {
                        Directory.Delete(directoryPath, isRecursive);
                    }
                    catch (ArgumentException)
                    {
                    }
                }
            }
            catch (Exception)
            {

            }

        }


        private void Form1_Load(object sender, EventArgs e)
        {
            // Ends every UnifyUpgrade process before any file is copied; failures are only written
            // to the console and do not stop the update.
            foreach (var process in Process.GetProcessesByName("UnifyUpgrade"))
            {
                try
                {
                    process.Kill();
                }
                catch (Win32Exception exception)
                {
                    Console.WriteLine("The process is terminating or could not be terminated." + "||" + exception.Message);
                }
                catch (InvalidOperationException exception)
                {
                    Console.WriteLine("The process has already exited." + "||" + exception.Message);
                }
                catch (Exception excepion) {
                    Console.WriteLine(excepion.Message);
                }
            }


            // Gives the ended processes time to exit and release the files that will be
            // overwritten.
            DelayTask(2000);

            try
            {
                // Example: the arguments "C:\App" and lib.dll give two entries, and the quotes
                // around the first are stripped below.
                var arguments = _allArguments.Split(new char[] {','});
                if (arguments.Length > 0)
                {
                    var sourcePath = arguments[0];

                    sourcePath = sourcePath.Replace("\"", "");
                    // Files are copied only when at least one file name follows the folder; with
                    // just a folder, the application is only restarted.
                    if (arguments.Length > 1)
                    {
                        {
                            for (int i = 1; i < arguments.Length; i++)
                            {
                                // Each name is looked up in a doubly nested UnifyExtensionPatch
                                // folder under temp and copied with overwrite into the install
                                // folder; names with no such file are skipped.
                                var temppath =  Path.GetTempPath();
                                temppath = Path.Combine(temppath, "UnifyExtensionPatch");
                                temppath = Path.Combine(temppath, "UnifyExtensionPatch");
                                temppath = Path.Combine(temppath, arguments[i]);

                                if (File.Exists(temppath))
                                {
                                 
                                    var destinationPath = Path.Combine(sourcePath, arguments[i]);

                                    File.Copy(temppath, destinationPath, true);
                                }
                            }
                        }
                        //upgrade uniy upgrade
                        {
                            // The updater executable sits one level higher, directly in the temp
                            // UnifyExtensionPatch folder, and overwrites the copy in the install
                            // folder.
                            var programPath = Path.Combine(Path.GetTempPath(), "UnifyExtensionPatch");
                            programPath = Path.Combine(programPath, "UnifyUpgrade.exe");
                            if (File.Exists(programPath))
                            {
                                //upgrade it
                                var destinationPath = Path.Combine(sourcePath, "UnifyUpgrade.exe");
                                File.Copy(programPath, destinationPath, true);
                            }
                        }
                    }
                    DelayTask(2000);
                    {
                        var programPath = Path.Combine(sourcePath, "UnifyExtension.exe");
                        if (File.Exists(programPath))
                        {
                            try
                            {
                                Process.Start(programPath);
                            }
                            catch (Exception)
                            {
                                MessageBox.Show("Unable to auto start UnifyExtension, Please start it manually");
                            }
                        }
                        else
                        {
                            MessageBox.Show("UnifyExtension.exe not found.");
                        }
                    }

                    DelayTask(2000);

                    {
                        var programPath = Path.Combine(sourcePath, "UnifyExtension.exe");
                        // The second launch runs only if no UnifyExtension process exists after
                        // the wait; an exception here is not caught locally and falls to the outer
                        // handler.
                        if (Process.GetProcessesByName("UnifyExtension").Length == 0 && File.Exists(programPath))
                        {
                            Process.Start(programPath);
                        }
                    }

                    {
                        // Reports failure only when no process is running after both launch
                        // attempts.
                        if (Process.GetProcessesByName("UnifyExtension").Length == 0)
                        {
                            MessageBox.Show("Unable to auto start UnifyExtension");
                        }
                    }
                    }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            finally
            {
                // UnifyExtensionPatch
              var folder = Path.Combine(Path.GetTempPath(), "UnifyExtensionPatch");
                // The whole temp patch folder is deleted whether or not the copies succeeded.
                if (Directory.Exists(folder))
                {
                    FileCopierForm.DeleteDirectory(folder, true);
                }
                var process =  Process.GetCurrentProcess();
                if (process != null)
                {
                    // Ending its own process here means the hidden form is never shown and the
                    // application exits without a normal shutdown.
                    process.Kill();
                }
            }
        }
    }
}
