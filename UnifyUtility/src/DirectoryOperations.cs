using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security;
using System.Threading;
using UnifyUtility.Errors;
using UnifyUtility.Logging;

namespace UnifyUtility
{
    /// <summary>
    /// Every method here reports failure through an IWorkflowState instead of throwing, except that
    /// IsDirectoryInUse swallows errors and CopyDirectory can still throw from
    /// destination.Create.
    /// </summary>
    public static class DirectoryOperations
    {
        /// <summary>
        /// Creates a directory from a specified path.
        /// </summary>
        /// <param name="directoryPath">The directory path.</param>
        public static IWorkflowState CreateDirectory(string directoryPath)
        {
            IWorkflowState workflowState = WorkflowState.Ok();

            // A null or empty path is reported as a not-found directory without touching the file
            // system.
            if (string.IsNullOrEmpty(directoryPath))
            {
                workflowState.Append(DirectorySystem.DirectoryNotFound(directoryPath));
                return workflowState;
            }

            try
            {
                // Creating an existing directory is a no-op, so an existing folder yields an Ok
                // state.
                if (!Directory.Exists(directoryPath))
                {
                    Directory.CreateDirectory(directoryPath);
                }
            }
            catch (IOException ioException)
            {
                // Each handled exception is logged and turned into the same
                // DirectoryCreationFailed result, so callers cannot tell the causes apart from the
                // state alone.
                LogManager.GetLogger().Debug("Directory creation operation failed for path : " + directoryPath);
                LogManager.GetLogger().Exception(ioException);
                workflowState.Append(Filesystem.DirectoryCreationFailed(directoryPath));
            }
            catch (UnauthorizedAccessException accessException)
            {
                LogManager.GetLogger().Debug("Directory creation operation failed for path : " + directoryPath);
                LogManager.GetLogger().Exception(accessException);
                workflowState.Append(Filesystem.DirectoryCreationFailed(directoryPath));
            }
            catch (ArgumentException argumentException)
            {
                LogManager.GetLogger().Debug("Directory creation operation failed for path : " + directoryPath);
                LogManager.GetLogger().Exception(argumentException);
                workflowState.Append(Filesystem.DirectoryCreationFailed(directoryPath));
            }
            catch (NotSupportedException notSupportedException)
            {
                LogManager.GetLogger().Debug("Directory creation operation failed for path : " + directoryPath);
                LogManager.GetLogger().Exception(notSupportedException);
                workflowState.Append(Filesystem.DirectoryCreationFailed(directoryPath));
            }

            return workflowState;
        }

        /// <summary>
        /// Copies a complete directory including files and the entire tree structure.
        /// </summary>
        /// <param name="sourceDirName">Name of the source dir.</param>
        /// <param name="destDirName">Name of the dest dir.</param>
        /// <param name="copySubDirs">if set to <c>true</c> [copy sub dirs].</param>
        public static IWorkflowState Copy(string sourceDirName, string destDirName, bool copySubDirs)
        {
            IWorkflowState workflowState = WorkflowState.Ok();

            try
            {
                // A null source path throws inside the try and ends in the general catch below.
                var directoryInfo = new DirectoryInfo(sourceDirName);

                if (!directoryInfo.Exists)
                {
                    // This throw is caught by the catch-all below, so a missing source is logged
                    // and reported in the returned state.
                    throw new DirectoryNotFoundException("Source directory does not exist or could not be found: " +
                                                         sourceDirName);
                }

                // Subdirectories are listed before the destination is created, so a destination
                // nested inside the source is not copied into itself on this level.
                var subDirectories = directoryInfo.GetDirectories();
                if (!Directory.Exists(destDirName))
                {
                    Directory.CreateDirectory(destDirName);
                }

                var files = directoryInfo.GetFiles();
                foreach (var file in files)
                {
                    var temppath = Path.Combine(destDirName, file.Name);
                    // Existing files in the destination are always overwritten.
                    file.CopyTo(temppath, true);
                }

                if (copySubDirs)
                {
                    foreach (var subdir in subDirectories)
                    {
                        var templocation = Path.Combine(destDirName, subdir.Name);
                        // Child results, including their errors, are merged into this state.
                        workflowState.Append(Copy(subdir.FullName, templocation, copySubDirs));
                    }
                }
            }
            catch (Exception ex)
            {
                // Every exception, including missing source and access errors, ends here, is
                // logged and is added to the returned state as an error.
                LogManager.GetLogger().Exception(ex);
                workflowState.Append(Filesystem.FileOperationFailed(sourceDirName));
                LogManager.GetLogger().Debug(
                    string.Format(CultureInfo.InvariantCulture,
                        "Copy directory operation failed for source location {0} to destination {1}.", sourceDirName,
                        destDirName));
            }

            return workflowState;
        }

        /// <summary>
        /// Deletes a directory from specified path.
        /// </summary>
        /// <param name="directoryPath">The directory path.</param>
        /// <param name="isRecursive">if set to <c>true</c> [is recursive].</param>
        public static IWorkflowState DeleteDirectory(string directoryPath, bool isRecursive)
        {
            LogManager.GetLogger().Debug("Trying to delete directory path {0}", directoryPath);
            IWorkflowState workflowState = WorkflowState.Ok();

            if (string.IsNullOrEmpty(directoryPath))
            {
                workflowState.Append(DirectorySystem.DirectoryNotFound(directoryPath));
                return workflowState;
            }

            try
            {
                // A path that does not exist skips deletion and falls through to the final
                // existence check, which then returns Ok.
                if (Directory.Exists(directoryPath))
                {
                    try
                    {
                        // Children are deleted first so that a non-recursive Directory.Delete can
                        // succeed once the tree is empty below this folder.
                        var subDirevtories = Directory.GetDirectories(directoryPath);
                        foreach (var directory in subDirevtories)
                        {
                            IWorkflowState subDirectoriesWorkflowState = DeleteDirectory(directory, isRecursive);
                            // Only failing child states are kept; Ok children add nothing.
                            if (!subDirectoriesWorkflowState.IsOk)
                            {
                                workflowState.Append(subDirectoriesWorkflowState);
                            }
                        }

                        Directory.Delete(directoryPath, isRecursive);
                    }
                    catch (IOException ioException)
                    {
                        // After an IO or access error the delete is tried once more. An exception
                        // from this second attempt leaves the inner catch and is logged by the
                        // outer catch.
                        Directory.Delete(directoryPath, isRecursive);
                        LogManager.GetLogger().Exception(ioException);
                    }
                    catch (UnauthorizedAccessException accessException)
                    {
                        Directory.Delete(directoryPath, isRecursive);
                        LogManager.GetLogger().Exception(accessException);
                    }
                    catch (ArgumentException argumentException)
                    {
                        // An invalid path argument is only logged; no retry is made.
                        LogManager.GetLogger().Exception(argumentException);
                    }
                }
            }
            catch (Exception e)
            {
                LogManager.GetLogger().Exception(e);
            }

            // Success is decided by whether the directory is gone, not by which exceptions
            // occurred, so a folder removed despite logged errors counts as Ok.
            if (Directory.Exists(directoryPath))
            {
                workflowState.Append(Filesystem.DirectoryDeletionFailed(directoryPath));
                return workflowState;

            }


            // A fresh Ok state is returned, dropping any child errors gathered above, since the
            // folder itself is gone.
            return WorkflowState.Ok();
        }

        /// <summary>
        /// Determines whether study is currently being used by some other application or not(including QuickBooksDE/UDE itself).
        /// </summary>
        /// <param name="sourceDirectory">The source directory.</param>
        /// <param name="extension">The extension.</param>
        /// <param name="totalRetry">The total retry.</param>
        /// <returns>
        ///   <c>true</c> if [is directory in use] [the specified source directory]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsDirectoryInUse(string sourceDirectory, string extension = "", int totalRetry = 150)
        {
            // Returns true when no file could be opened exclusively within the retries, or when
            // the folder is missing, empty or unreadable; a missing folder counts as locked.
            var sourceDirectoryInfo = new DirectoryInfo(sourceDirectory);
            FileStream fileStream = null;
            bool isLocked = true;
            int retryNo = 0;

            if (sourceDirectoryInfo.Exists)
            {
                try
                {
                    // The loop runs up to totalRetry + 1 times, sleeping 100 ms each, so the
                    // default 150 waits about 15 seconds before giving up.
                    for (; retryNo <= totalRetry && isLocked; retryNo++)
                    {
                        // An empty extension matches every file; "*" is prepended, so ".qbw"
                        // becomes "*.qbw".
                        var files = sourceDirectoryInfo.GetFiles("*" + extension);
                        foreach (var fileInfo in files)
                        {
                            try
                            {
                                // FileShare.None fails with IOException if another process holds
                                // the file open.
                                fileStream = fileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.None);
                                // A single file opening exclusively is enough to end the loop and
                                // report the folder as not locked.
                                isLocked = false;
                            }
                            catch (IOException)
                            {
                            }
                            finally
                            {
                                if (fileStream != null)
                                    fileStream.Close();
                            }
                        }

                        // The sleep also runs after the pass that cleared the lock, adding 100 ms
                        // before returning.
                        Thread.Sleep(100);
                    }
                }
                catch (UnauthorizedAccessException)
                {
                }
                catch (IOException)
                {
                }
                catch (SecurityException)
                {
                }
            }

            // An access or security exception, or an IO error while listing files, stops retrying
            // at once and leaves isLocked at its current value, normally true.
            return isLocked;
        }

        /// <summary>
        /// Copy entire directory from source path to destination path.
        /// Copies all the directories and files.
        /// </summary>
        /// <param name="sourcePath">The source path.</param>
        /// <param name="destinationPath">The destination path.</param>
        /// <param name="overwrite">if set to <c>true</c> files are over written.</param>
        public static IWorkflowState CopyDirectory(string sourcePath, string destinationPath, bool overwrite = true)
        {
            IWorkflowState workflowState = WorkflowState.Ok();

            var source = new DirectoryInfo(sourcePath);
            var destination = new DirectoryInfo(destinationPath);

            //// Copy directory source to destination.
            if (source.Exists)
            {
                // Only one missing level is tolerated: the destination may be created, but its
                // parent must already exist.
                if (!destination.Parent.Exists)
                {
                    workflowState.Append(Filesystem.DirectoryDoesNotExist(destination.Parent.FullName));
                    return workflowState;
                }

                if (!destination.Exists)
                {
                    // This call sits outside the try block, so a failure creating the destination
                    // propagates to the caller.
                    destination.Create();
                }

                try
                {
                    foreach (var info in source.GetFiles())
                    {
                        if (overwrite)
                        {
                            // With overwrite off, files already in the destination are skipped
                            // rather than raising an error.
                            info.CopyTo(Path.Combine(destination.FullName, info.Name), overwrite);
                        }
                        else if (!File.Exists(Path.Combine(destination.FullName, info.Name)))
                        {
                            info.CopyTo(Path.Combine(destination.FullName, info.Name), overwrite);
                        }
                    }

                    foreach (DirectoryInfo directory in source.GetDirectories())
                    {
                        // The result of each nested copy is merged, so failures in subfolders
                        // reach the returned state.
                        workflowState.Append(CopyDirectory(directory.FullName, Path.Combine(destination.FullName, directory.Name), overwrite));
                    }
                }
                catch (UnauthorizedAccessException ex)
                {
                    LogManager.GetLogger()
                        .Debug(
                            string.Format(CultureInfo.InvariantCulture,
                                "Copy directory operation failed for source location {0} to destination {1}.",
                                sourcePath, destinationPath));
                    LogManager.GetLogger().Exception(ex);
                    workflowState.Append(Filesystem.FileOperationFailed(sourcePath));
                    // A failure stops the copy partway; files already copied stay in the
                    // destination.
                    return workflowState;
                }
                catch (IOException ex)
                {
                    LogManager.GetLogger()
                        .Debug(
                            string.Format(CultureInfo.InvariantCulture,
                                "Copy directory operation failed for source location {0} to destination {1}.",
                                sourcePath, destinationPath));
                    LogManager.GetLogger().Exception(ex);
                    workflowState.Append(Filesystem.FileOperationFailed(sourcePath));
                    return workflowState;
                }
            }
            else
            {
                // A missing source is reported as an error, unlike Copy, which only logs it.
                workflowState.Append(Filesystem.DirectoryDoesNotExist(source.FullName));
                return workflowState;
            }

            return workflowState;
        }

        /// <summary>
        /// Gets the last updated file.
        /// </summary>
        /// <param name="studyDirectory">Study directory.</param>
        /// <param name="extension">Extension.</param>
        /// <param name="filePath">File path.</param>
        public static IWorkflowState GetLastUpdatedFile(string studyDirectory, string extension, out string filePath)
        {
            IWorkflowState workflowState = WorkflowState.Ok();
            // filePath is always assigned, and stays empty on every error path.
            filePath = string.Empty;

            if (!Directory.Exists(studyDirectory))
            {
                workflowState.Append(DirectorySystem.DirectoryNotFound(studyDirectory));
                return workflowState;
            }

            if (Directory.Exists(studyDirectory))
            {
                // The search includes subfolders, so the newest match may lie below
                // studyDirectory.
                var files = new DirectoryInfo(studyDirectory).GetFiles("*" + extension, SearchOption.AllDirectories);
                if (files.Count() > 0)
                {
                    // Ordering uses local LastWriteTime; on equal times the first file in
                    // enumeration order wins.
                    var file = files.OrderByDescending(c => c.LastWriteTime).FirstOrDefault();
                    filePath = file.FullName;
                }
                else
                {
                    // A directory with no matching files gives FileDoesNotExist naming the
                    // directory, not a file.
                    workflowState.Append(Filesystem.FileDoesNotExist(studyDirectory));
                    return workflowState;
                }
            }

            return workflowState;
        }
    }
}
