/*
 * Builds error results for file and directory failures. Each static factory takes a path or detail
 * text, wraps it in fixed wording with a StringBuilder, and returns a new WorkflowState. That
 * state holds a result category, a second hex value that differs between every factory here, and
 * the finished message. Nothing is shared or cached between calls, so a caller such as
 * DirectoryOperations can Append the returned state to its own result without affecting any other
 * call. Filesystem holds the file and directory failures, and DirectorySystem holds two directory
 * failures under the DirectoryNotFound category.
 */
using System;
using System.Linq;
using System.Text;
using System.Diagnostics.CodeAnalysis;
using UnifyUtility.Errors;

#pragma warning disable 1591

namespace UnifyUtility
{
    /// <summary>
    /// Contains all possible filesystem errors.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1040:AvoidEmptyInterfaces")]
    public struct Filesystem
    {
        /// <summary>
        /// DirectoryOperations.GetLastUpdatedFile returns this with the searched directory, not a
        /// file, when no file matches the extension. For example, a directory C:\s gives "The file
        /// 'C:\s' cannot be found."
        /// </summary>
        public static IWorkflowState FileDoesNotExist(string arg0)
        {
            var sb = new StringBuilder();
            sb.Append("The file '");
            // The path goes in as a format argument, not as the format string, so braces in it are
            // copied literally. A null path leaves nothing between the quotes. Every factory below
            // inserts its arguments the same way.
            sb.AppendFormat("{0}", arg0);
            sb.Append("' cannot be found.");
            // Most factories below reuse the SourceFileDoesNotExist category, so the second value,
            // not the first, is what tells these errors apart.
            return new WorkflowState((int)RuntimeResultEnum.SourceFileDoesNotExist, 0xF01064, sb.ToString());
        }

        public static IWorkflowState FileCreationFailed(string arg0)
        {
            var sb = new StringBuilder();
            sb.Append("The file '");
            sb.AppendFormat("{0}", arg0);
            sb.Append("' cannot be created.");
            // File creation, already-exists and path-too-long failures share the
            // ExecutableStepFailed category.
            return new WorkflowState((int)RuntimeResultEnum.ExecutableStepFailed, 0xF01065, sb.ToString());
        }

        public static IWorkflowState CannotWriteFileDoesAlreadyExist(string arg0)
        {
            var sb = new StringBuilder();
            sb.Append("Cannot create the file '");
            sb.AppendFormat("{0}", arg0);
            sb.Append("'. File does already exist.");
            return new WorkflowState((int)RuntimeResultEnum.ExecutableStepFailed, 0xF01066, sb.ToString());
        }

        public static IWorkflowState CannotWriteFileAccessDenied(string arg0)
        {
            var sb = new StringBuilder();
            sb.Append("Cannot create the file '");
            sb.AppendFormat("{0}", arg0);
            sb.Append("', access denied.");
            // The create, read and delete access-denied factories share the
            // FilesystemFilesystemPermissionDenied category and differ only in their verb and
            // second value.
            return new WorkflowState((int)RuntimeResultEnum.FilesystemFilesystemPermissionDenied, 0xF01067, sb.ToString());
        }

        public static IWorkflowState CannotReadFileAccessDenied(string arg0)
        {
            var sb = new StringBuilder();
            sb.Append("Cannot read the file '");
            sb.AppendFormat("{0}", arg0);
            sb.Append("', access denied.");
            return new WorkflowState((int)RuntimeResultEnum.FilesystemFilesystemPermissionDenied, 0xF01068, sb.ToString());
        }

        public static IWorkflowState CannotDeleteFileAccessDenied(string arg0)
        {
            var sb = new StringBuilder();
            sb.Append("Cannot delete the file '");
            sb.AppendFormat("{0}", arg0);
            sb.Append("', access denied.");
            return new WorkflowState((int)RuntimeResultEnum.FilesystemFilesystemPermissionDenied, 0xF01069, sb.ToString());
        }

        public static IWorkflowState PathTooLong(string arg0)
        {
            var sb = new StringBuilder();
            sb.Append("The file system path '");
            sb.AppendFormat("{0}", arg0);
            sb.Append("' is too long.");
            return new WorkflowState((int)RuntimeResultEnum.ExecutableStepFailed, 0xF0106A, sb.ToString());
        }

        /// <summary>
        /// DirectoryOperations.CopyDirectory appends this in two cases. It passes the full source
        /// path when the source is missing, and the destination parent's full path when that parent
        /// is missing.
        /// </summary>
        public static IWorkflowState DirectoryDoesNotExist(string arg0)
        {
            var sb = new StringBuilder();
            sb.Append("The directory '");
            sb.AppendFormat("{0}", arg0);
            sb.Append("' does not exist.");
            return new WorkflowState((int)RuntimeResultEnum.SourceFileDoesNotExist, 0xF0106B, sb.ToString());
        }

        /// <summary>
        /// DirectoryOperations.Copy and CopyDirectory pass the source path here. The message
        /// therefore names the source even when the failure came from writing into the destination.
        /// </summary>
        public static IWorkflowState FileOperationFailed(string arg0)
        {
            var sb = new StringBuilder();
            sb.Append("An error occured while performing an operation for the study '");
            sb.AppendFormat("{0}", arg0);
            sb.Append("'.");
            return new WorkflowState((int)RuntimeResultEnum.SourceFileDoesNotExist, 0xF0106C, sb.ToString());
        }

        /// <summary>
        /// Occurs when there was IOException
        /// </summary>
        public static IWorkflowState IOException(string arg0, string arg1)
        {
            // Only this two-argument form exists for IO errors. The message ends with arg1 exactly
            // as given after the call-stack label.
            var sb = new StringBuilder();
            sb.Append("File IO exception occurred. '");
            sb.AppendFormat("{0}", arg0);
            sb.Append("' Call stack: ");
            sb.AppendFormat("{0}", arg1);
            return new WorkflowState((int)RuntimeResultEnum.SourceFileDoesNotExist, 0xF0106D, sb.ToString());
        }

        /// <summary>
        /// Occurs when application do not having sufficient permisiion to access some directory or file
        /// </summary>
        public static IWorkflowState UnauthorizedAccessException(string arg0)
        {
            var sb = new StringBuilder();
            // The one-argument forms close the quote and end with a period. For example, arg0 C:\d
            // gives "Unauthorized file access exception occurred. 'C:\d'."
            sb.Append("Unauthorized file access exception occurred. '");
            sb.AppendFormat("{0}", arg0);
            sb.Append("'.");
            return new WorkflowState((int)RuntimeResultEnum.SourceFileDoesNotExist, 0xF0106E, sb.ToString());
        }

        /// <summary>
        /// Occurs when application do not having sufficient permisiion to access some directory or file
        /// </summary>
        public static IWorkflowState UnauthorizedAccessException(string arg0, string arg1)
        {
            // Each two-argument overload adds the call-stack label plus arg1 and takes a different
            // second value from its one-argument partner. This lets the two forms of the same
            // exception be told apart without reading the text.
            var sb = new StringBuilder();
            sb.Append("Unauthorized file access exception occurred. '");
            sb.AppendFormat("{0}", arg0);
            sb.Append("' Call stack: ");
            sb.AppendFormat("{0}", arg1);
            return new WorkflowState((int)RuntimeResultEnum.SourceFileDoesNotExist, 0xF0106F, sb.ToString());
        }

        public static IWorkflowState NotSupportedException(string arg0)
        {
            var sb = new StringBuilder();
            sb.Append("Unsupported file access exception occurred. '");
            sb.AppendFormat("{0}", arg0);
            sb.Append("'.");
            return new WorkflowState((int)RuntimeResultEnum.SourceFileDoesNotExist, 0xF01070, sb.ToString());
        }

        /// <summary>
        /// Same pattern as the access overloads: arg1 follows the call-stack label and the second
        /// value differs from the one-argument form.
        /// </summary>
        public static IWorkflowState NotSupportedException(string arg0, string arg1)
        {
            var sb = new StringBuilder();
            sb.Append("Unsupported file access exception occurred. '");
            sb.AppendFormat("{0}", arg0);
            sb.Append("' Call stack: ");
            sb.AppendFormat("{0}", arg1);
            return new WorkflowState((int)RuntimeResultEnum.SourceFileDoesNotExist, 0xF01071, sb.ToString());
        }

        public static IWorkflowState DirectoryDoesAlreadyExist(string arg0)
        {
            var sb = new StringBuilder();
            sb.Append("The directory '");
            sb.AppendFormat("{0}", arg0);
            sb.Append("' does already exist.");
            return new WorkflowState((int)RuntimeResultEnum.SourceFileDoesNotExist, 0xF01072, sb.ToString());
        }

        public static IWorkflowState ObjectDisposedException(string arg0)
        {
            var sb = new StringBuilder();
            sb.Append("Object prematurely disposed exception occurred. '");
            sb.AppendFormat("{0}", arg0);
            sb.Append("'.");
            return new WorkflowState((int)RuntimeResultEnum.SourceFileDoesNotExist, 0xF01073, sb.ToString());
        }

        public static IWorkflowState ObjectDisposedException(string arg0, string arg1)
        {
            var sb = new StringBuilder();
            sb.Append("Object prematurely disposed exception occurred. '");
            sb.AppendFormat("{0}", arg0);
            sb.Append("' Call stack: ");
            sb.AppendFormat("{0}", arg1);
            return new WorkflowState((int)RuntimeResultEnum.SourceFileDoesNotExist, 0xF01074, sb.ToString());
        }

        /// <summary>
        /// The security pair follows the same one-argument and two-argument layout as the access,
        /// unsupported and disposed pairs above.
        /// </summary>
        public static IWorkflowState SecurityException(string arg0)
        {
            var sb = new StringBuilder();
            sb.Append("Insufficient Security permissions exception occurred. '");
            sb.AppendFormat("{0}", arg0);
            sb.Append("'.");
            return new WorkflowState((int)RuntimeResultEnum.SourceFileDoesNotExist, 0xF01075, sb.ToString());
        }

        public static IWorkflowState SecurityException(string arg0, string arg1)
        {
            var sb = new StringBuilder();
            sb.Append("Insufficient Security permissions exception occurred. '");
            sb.AppendFormat("{0}", arg0);
            sb.Append("' Call stack: ");
            sb.AppendFormat("{0}", arg1);
            return new WorkflowState((int)RuntimeResultEnum.SourceFileDoesNotExist, 0xF01076, sb.ToString());
        }

        /// <param name="arg0">File Name</param>
        /// <param name="arg1">File Size</param>
        public static IWorkflowState FileSizeExceeded(string arg0, string arg1)
        {
            var sb = new StringBuilder();
            sb.Append("The file - '");
            sb.AppendFormat("{0}", arg0);
            sb.Append("'  has exceeded the limit of : ");
            // arg1 is taken as text, so the caller formats the size. This code adds no conversion
            // or rounding.
            sb.AppendFormat("{0}", arg1);
            sb.Append("' MB.");

            return new WorkflowState((int)RuntimeResultEnum.SourceFileDoesNotExist, 0xF01077, sb.ToString());
        }

        /// <summary>
        /// Occurs when there was failure in directory creation
        /// </summary>
        public static IWorkflowState DirectoryCreationFailed(string arg0)
        {
            // DirectoryOperations.CreateDirectory appends this for each of the four exception
            // types it catches. The message does not say which one occurred, because the exception
            // itself goes only to the log.
            var sb = new StringBuilder();
            sb.Append("Failed to create the directory : '");
            sb.AppendFormat("{0}", arg0);
            sb.Append("' .");
            return new WorkflowState((int)RuntimeResultEnum.SourceFileDoesNotExist, 0xF01078, sb.ToString());
        }

        /// <summary>
        /// Occurs when there was failure in directory deletion
        /// </summary>
        public static IWorkflowState DirectoryDeletionFailed(string arg0)
        {
            // DirectoryOperations.DeleteDirectory appends this only after its own attempts, when
            // the directory still exists. It therefore reports the end state rather than a
            // particular exception.
            var sb = new StringBuilder();
            sb.Append("Failed to delete the directory : '");
            sb.AppendFormat("{0}", arg0);
            sb.Append("' .");
            return new WorkflowState((int)RuntimeResultEnum.SourceFileDoesNotExist, 0xF01079, sb.ToString());
        }

        /// <summary>
        /// Occurs when there was failure in zip extraction
        /// </summary>
        public static IWorkflowState ZipExtractionFailed(string arg0)
        {
            var sb = new StringBuilder();
            sb.Append("Failed to extract the study : '");
            sb.AppendFormat("{0}", arg0);
            sb.Append("' .");
            // The argument is placed into wording about a study; this factory applies no path
            // handling.
            return new WorkflowState((int)RuntimeResultEnum.SourceFileDoesNotExist, 0xF0107A, sb.ToString());
        }

        /// <summary>
        /// Occurs when the file is being used
        /// </summary>
        public static IWorkflowState FileInUse(string arg0)
        {
            var sb = new StringBuilder();
            sb.Append("The file : '");
            sb.AppendFormat("{0}", arg0);
            sb.Append("' is being used.");
            // Separate from the directory-level in-use errors, this one names a single file.
            return new WorkflowState((int)RuntimeResultEnum.SourceFileDoesNotExist, 0xF0107B, sb.ToString());
        }

        /// <summary>
        /// Occurs whenever there is any serialization exception
        /// </summary>
        public static IWorkflowState FileDeserializationException(string arg0)
        {
            var sb = new StringBuilder();
            sb.Append("Failed to deserialize the file : '");
            sb.AppendFormat("{0}", arg0);
            sb.Append("' . A serialization exception occured.");
            return new WorkflowState((int)RuntimeResultEnum.SourceFileDoesNotExist, 0xF0107C, sb.ToString());
        }

        /// <summary>
        /// Occurs whenever there is any exception while parsing xml file
        /// </summary>
        public static IWorkflowState XmlParseException(string arg0, string arg1)
        {
            // arg1 carries the exception detail as text and is inserted after the file name.
            var sb = new StringBuilder();
            sb.Append("An exception occured while parsing the file : '");
            sb.AppendFormat("{0}", arg0);
            sb.Append("' . The exception detail is : ");
            sb.AppendFormat("{0}", arg1);
            sb.Append("' . ");
            return new WorkflowState((int)RuntimeResultEnum.SourceFileDoesNotExist, 0xF0107D, sb.ToString());
        }

        /// <summary>
        /// Occurs when the directory is being used by any other process
        /// </summary>
        public static IWorkflowState DirectoryInUse(string arg0)
        {
            // DirectorySystem has its own DirectoryInUse with different wording and category. The
            // struct name the caller writes decides which of the two is built.
            var sb = new StringBuilder();
            sb.Append("The directory : '");
            sb.AppendFormat("{0}", arg0);
            sb.Append("' is being used.");
            return new WorkflowState((int)RuntimeResultEnum.SourceFileDoesNotExist, 0xF0107E, sb.ToString());
        }
    }
}

namespace UnifyUtility
{
    /// <summary>
    /// Contains all directory system errors.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1040:AvoidEmptyInterfaces")]
    public struct DirectorySystem
    {
        /// <summary>
        /// DirectoryOperations.CreateDirectory and DeleteDirectory return this for a null or empty
        /// path, so the quotes are then empty: "The directory '' could not be found."
        /// GetLastUpdatedFile returns it when the directory does not exist.
        /// </summary>
        public static IWorkflowState DirectoryNotFound(string arg0)
        {
            var sb = new StringBuilder();
            sb.Append("The directory '");
            sb.AppendFormat("{0}", arg0);
            sb.Append("' could not be found.");
            return new WorkflowState((int)RuntimeResultEnum.DirectoryNotFound, 0xF01320, sb.ToString());
        }

        /// <summary>
        /// Occurs when directory is in use
        /// </summary>
        public static IWorkflowState DirectoryInUse(string arg0)
        {
            // Unlike the Filesystem version, this message speaks of the study files in the
            // directory and uses the DirectoryNotFound category.
            var sb = new StringBuilder();
            sb.Append("The study files in the directory '");
            sb.AppendFormat("{0}", arg0);
            sb.Append("' is being in use.");
            return new WorkflowState((int)RuntimeResultEnum.DirectoryNotFound, 0xF01321, sb.ToString());
        }
    }
}
#pragma warning restore 1591
