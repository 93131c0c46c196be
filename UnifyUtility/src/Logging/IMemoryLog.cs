using System;
using System.Collections.Generic;
using System.Reflection;
using System.ComponentModel;

namespace UnifyUtility.Logging
{
    /// <summary>
    /// These are the kinds of rules that can be applied to given
    /// log events.
    /// </summary>
    [Obfuscation(Exclude = true)]
    public enum LogKind
    {
        /// <summary>
        /// Ordered from least to most severe.
        /// </summary>
        Debug,
        Info,
        Warning,
        Error,
        Fatal
    }

    // We use this interface to bind logs into WPF interfaces.
    [Obfuscation(Exclude = true)]
    public interface IMemoryLog : INotifyPropertyChanged
    {
        /// <summary>
        /// Clears out the all log events, start from scratch.
        /// </summary>
        void Clear();

        /// <summary>
        /// Returns a list of log events, filtering based on specified rules,
        /// can also be used to clear the whole log list.
        /// </summary>
        IList<LogEventArgs> GetMessages(LogFilter filter, bool clearMessages);

        // Event is fires every time a new item is added to the log.
        event EventHandler<LogUpdatedEventArgs> LogUpdated;

        /// <summary>
        /// Max queue size.  As more items get added, the old items are thrown
        /// away.  This is used in GUI's to put a cap on memory resources.
        /// </summary>
        int Capacity { get; set; }

        // List all items
        IReadOnlyList<LogEventArgs> Items { get; }

        // Counters
        int Fatal { get; }
        /// <summary>
        /// Counters per kind of event held in the log.
        /// </summary>
        int Error { get; }
        int Warning { get; }
        int Info { get; }
        /// <summary>
        /// Each counter matches one LogKind value, so adding a kind means adding a counter.
        /// </summary>
        int Debug { get; }
    }
}
