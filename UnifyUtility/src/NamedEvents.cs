using System.Threading;

namespace UnifyUtility.NamedEvents
{
    /// <summary>
    /// The named event that tells the upgrade workflow its download has completed.
    /// </summary>
    public static class NamedEvents
    {
        private const string DownloadCompletedEventName = "UnifyExtension.DownloadCompleted";

        /// <summary>
        /// Creates the event, or opens it and resets it when it is left over from a former download.
        /// </summary>
        public static EventWaitHandle OpenOrCreateDownloadCompletedEvent(bool initialState, EventResetMode mode)
        {
            bool createdNew;
            EventWaitHandle handle = new EventWaitHandle(initialState, mode, DownloadCompletedEventName, out createdNew);
            if (!createdNew && !initialState) handle.Reset();
            return handle;
        }

        /// <summary>
        /// Opens the event, waiting up to ten seconds for it to be created; null if it never is.
        /// </summary>
        public static EventWaitHandle OpenOrWaitDownloadCompletedEvent()
        {
            for (int attempt = 0; attempt < 100; attempt++)
            {
                EventWaitHandle handle;
                if (EventWaitHandle.TryOpenExisting(DownloadCompletedEventName, out handle)) return handle;
                Thread.Sleep(100);
            }
            return null;
        }
    }
}
