using System;
using UnifyUtility.Errors;

namespace UnifyUtility.Logging
{
    /// <summary>
    /// Top-level class exposes all current logging mechanisms in the core site.  This way all top-level
    /// loggers can be altered in a single place.
    /// 
    /// Performance Considerations:  Do not make any remote server logging global.  It should be attached
    /// to either a global log facility, or possibly at the site level.
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// Do not set default.  Some serviced objects require a logger ahead of time.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Switches this logger on or off.
        /// </summary>
        bool Enable { get; set; }

        void Debug(IWorkflowState ex);
        void Debug(string format, params object[] args);

        void Info(IWorkflowState ex);
        void Info(string format, params object[] args);

        void Warning(IWorkflowState ex);
        void Warning(string format, params object[] args);

        void Error(IWorkflowState ex);
        void Error(string format, params object[] args);

        /// <summary>
        /// The flag decides whether inner exceptions are logged too.
        /// </summary>
        void Exception(Exception ex, bool includeInnerExceptions = true);
        void Exception(string failedTask, Exception ex, bool includeInnerExceptions);

        /// <summary>
        /// Same as Exception, but for debug-level output.
        /// </summary>
        void ExceptionDebug(Exception ex, bool includeInnerExceptions);
        void ExceptionDebug(string failedTask, Exception ex, bool includeInnerExceptions);
        
        /// <summary>
        /// Listeners receive each log event through NotifyListeners.
        /// </summary>
        void AddListener(LogListener listener);
        void RemoveListener(LogListener listener);
        bool HasListeners { get; }
        void NotifyListeners(LogEventArgs msg);
    }
}
