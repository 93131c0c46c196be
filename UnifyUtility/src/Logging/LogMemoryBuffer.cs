using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace UnifyUtility.Logging
{
    /// <summary>
    /// Provides a RAM backed log for the recent N log entries.
    /// </summary>
    [Obfuscation(Exclude = true)]
    public sealed class LogMemoryBuffer : LogListener, IMemoryLog, INotifyPropertyChanged
    {
        private List<LogEventArgs> m_Items;
        private int m_maxSize;
        private Dictionary<LogKind, int> m_MessageCounts = new Dictionary<LogKind, int>();

        /// <summary>
        /// Creates and initializes a new instance of the <see cref="LogMemoryBuffer"/> class.
        /// </summary>
        /// <param name="maxEntries">The maximum number of log entries to hold in RAM.</param>
        public LogMemoryBuffer(int maxEntries)
            : this()
        {
            // Any value of 10 or less becomes 10, so 0 or -5 both give a limit of 10.
            if (maxEntries <= 10)
            {
                m_maxSize = 10;
            }
            else
            {
                m_maxSize = maxEntries;
            }
        }

        /// <summary>
        /// Creates and initializes a new instance of the <see cref="LogMemoryBuffer"/> class.
        /// </summary>
        /// <param name="maxEntries">The maximum number of log entries to hold in RAM.</param>
        /// <param name="messageSource">The message source to use to initially populate the memory buffer.  If this param is <c>null</c> then no messages will be populated.</param>
        public LogMemoryBuffer(int maxEntries, IMemoryLog messageSource)
            : this(maxEntries)
        {
            if (messageSource == null)
            {
                return;
            }

            // Populate the buffer with all messages from the source up to the max buffer capacity since log entries are apepnded soft, the oldest entry is at the beginning.
            foreach (LogEventArgs entry in messageSource.GetMessages(LogFilter.Everything, false))
            {
                this.AppendMessage(entry);
            }
        }

        /// <summary>
        /// Shared setup for the public constructors; the limit is set by the caller.
        /// </summary>
        private LogMemoryBuffer()
        {
            m_Items = new List<LogEventArgs>();
            // Every kind is seeded at zero so the indexer can count with ++ and --; a message of
            // any kind not listed here would make the count update throw KeyNotFoundException.
            m_MessageCounts.Add(LogKind.Fatal, 0);
            m_MessageCounts.Add(LogKind.Error, 0);
            m_MessageCounts.Add(LogKind.Warning, 0);
            m_MessageCounts.Add(LogKind.Info, 0);
            m_MessageCounts.Add(LogKind.Debug, 0);
        }

        /// <inheritdoc />
        protected override void Dispose(bool disposeManagedResources)
        {
            if (disposeManagedResources)
            {
                // Clearing raises a notification for each count and a Reset to current
                // subscribers.
                this.Clear();
            }

            base.Dispose(disposeManagedResources);
        }

        /// <inheritdoc />
        protected override void AppendMessage(LogEventArgs message)
        {
            // Null messages are neither stored nor counted.
            if (message == null)
            {
                return;
            }

            // m_Items is the lock for both the list and the counts; events are raised while it is
            // held, so handlers run inside the lock.
            lock (m_Items)
            {
                LogKind kind;
                if (m_Items.Count < m_maxSize)
                {
                    // In this case, no objects are removed from the list instance, so just append the object and fire the update, no removed items exist since the list is not full yet.
                    m_Items.Add(message);
                    if (this.LogUpdated != null)
                    {
                        this.LogUpdated.Invoke(this, new LogUpdatedEventArgs(message));
                    }
                }
                else
                {
                    // In this case, we need to remove the first item in the list prior to appending the new last item so the list never exceeds the full size.
                    kind = m_Items[0].Kind;
                    // The evicted entry's count drops before the new message is counted; if both
                    // have the same kind, the count ends unchanged but two notifications for that
                    // property are raised.
                    m_MessageCounts[kind]--;

                    // Remove the oldest item in the list first, but track what it was so it can be fired in the update event.
                    LogEventArgs removed = m_Items[0];
                    m_Items.RemoveAt(0);

                    // Soft the new item at the end of the list.
                    m_Items.Add(message);

                    if (this.LogUpdated != null)
                    {
                        this.LogUpdated.Invoke(this, new LogUpdatedEventArgs(message, removed));
                    }

                    FireNotifyPropertyChanged(kind.ToString());
                }

                kind = message.Kind;
                m_MessageCounts[kind]++;             
                FireNotifyPropertyChanged(kind.ToString());
            }
        }

        /// <summary>
        /// Gets the collection of all items currently in the log.
        /// </summary>
        public IReadOnlyList<LogEventArgs> Items
        {
            get
            {
                return m_Items;
            }
        }

        /// <summary>
        /// Gets the number of messages flagged <see cref="LogKind.Fatal"/> in the log.
        /// </summary>
        public int Fatal
        {
            get
            {
                lock (m_Items)
                {
                    return m_MessageCounts[LogKind.Fatal];
                }
            }
        }

        /// <summary>
        /// Gets the number of messages flagged <see cref="LogKind.Error"/> in the log.
        /// </summary>
        public int Error
        {
            get
            {
                lock (m_Items)
                {
                    return m_MessageCounts[LogKind.Error];
                }
            }
        }

        /// <summary>
        /// Gets the number of messages flagged <see cref="LogKind.Warning"/> in the log.
        /// </summary>
        public int Warning
        {
            get
            {
                lock (m_Items)
                {
                    return m_MessageCounts[LogKind.Warning];
                }
            }
        }

        /// <summary>
        /// Gets the number of messages flagged <see cref="LogKind.Info"/> in the log.
        /// </summary>
        public int Info
        {
            get
            {
                lock (m_Items)
                {
                    return m_MessageCounts[LogKind.Info];
                }
            }
        }

        /// <summary>
        /// Gets the number of messages flagged <see cref="LogKind.Debug"/> in the log.
        /// </summary>
        public int Debug
        {
            get
            {
                lock (m_Items)
                {
                    return m_MessageCounts[LogKind.Debug];
                }
            }
        }

        /// <summary>
        /// Clears all log contents and retains <see cref="Capacity"/>.
        /// </summary>
        public void Clear()
        {
            lock (m_Items)
            {
                m_Items.Clear();
                // The keys are copied first because assigning through the indexer while
                // enumerating Keys would invalidate the enumerator.
                foreach (LogKind k in m_MessageCounts.Keys.ToArray())
                {
                    m_MessageCounts[k] = 0;
                    this.FireNotifyPropertyChanged(k.ToString());
                }

                if (LogUpdated != null)
                {
                    LogUpdated.Invoke(this, LogUpdatedEventArgs.Reset());
                }
            }
        }

        /// <inheritdoc />
        public IList<LogEventArgs> GetMessages(LogFilter filter, bool clearMessages)
        {
            if (filter == null)
            {
                throw new ArgumentNullException("filter");
            }

            lock (m_Items)
            {
                // ToList copies the matches inside the lock, so the result does not change with
                // later appends or evictions.
                List<LogEventArgs> result = m_Items.Where((i) => { return filter.IsMatch(i); }).ToList();
                if (clearMessages)
                {
                    this.Clear();
                    if (LogUpdated != null)
                    {
                        LogUpdated.Invoke(this, LogUpdatedEventArgs.Reset());
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Gets or sets the maximum number of entries to retain in the log history buffer.
        /// </summary>
        public int Capacity
        {
            get
            {
                lock (m_Items)
                {
                    return m_maxSize;
                }
            }
            set
            {
                lock (m_Items)
                {
                    // The limit is clamped to 100..20000 here, unlike the constructor's floor of
                    // 10: setting 50 gives 100, and setting 50000 gives 20000.
                    m_maxSize = Math.Min(Math.Max(value, 100), 20000);
                    // Read before trimming, so a single Reset is raised only when the new limit
                    // actually dropped entries, not once per removed entry.
                    bool didChange = m_Items.Count > m_maxSize;
                    // Oldest entries sit at the front, so shrinking removes from index 0 and keeps
                    // the newest ones, adjusting each count as it goes.
                    while (m_Items.Count > m_maxSize)
                    {
                        LogKind removedKind = m_Items[0].Kind;
                        m_MessageCounts[removedKind]--;
                        m_Items.RemoveAt(0);
                        FireNotifyPropertyChanged(removedKind.ToString());
                    }

                    if (didChange && this.LogUpdated != null)
                    {
                        this.LogUpdated.Invoke(this, LogUpdatedEventArgs.Reset());
                    }
                }
            }
        }

        /// <summary>
        /// Occurs when the memory log has updated and one or more log messages were added to the log.
        /// </summary>
        public event EventHandler<LogUpdatedEventArgs> LogUpdated;

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private void FireNotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }           
        }
    }
}
