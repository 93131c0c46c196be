using System;

namespace UnifyUtility.Logging
{
    /// <summary>
    /// One log entry: which logger wrote it, its kind, time, text and the exception it tells of.
    /// </summary>
    public class LogEventArgs : EventArgs
    {
        public LogEventArgs(string origin, Exception exception, LogKind kind, DateTime timestamp, string message)
        {
            Origin = origin;
            Exception = exception;
            Kind = kind;
            Timestamp = timestamp;
            Message = message;
        }

        public string Origin { get; private set; }
        public Exception Exception { get; private set; }
        public LogKind Kind { get; private set; }
        public DateTime Timestamp { get; private set; }
        public string Message { get; private set; }
    }
}
