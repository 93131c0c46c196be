namespace UnifyUtility.Errors
{
    /// <summary>
    /// Result codes of a workflow step, carried by WorkflowState.
    /// </summary>
    public enum RuntimeResultEnum
    {
        SourceFileDoesNotExist = 1,
        DirectoryNotFound = 2,
        ExecutableStepFailed = 3,
        FilesystemFilesystemPermissionDenied = 4,
    }
}
