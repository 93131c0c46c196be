using System;
using UnifyUtility;
using UnifyUtility.Logging;
using System.IO;

namespace UnifyUpgrade
{
    class Logger : IDisposable
    {
        private static ILogger m_Logger;

        public static ILogger AutoUpdateLogger
        {
            get
            {
                if (m_Logger == null)
                {
                    m_Logger = LogManager.GetLogger(CommonUtility.LoggerNameAutoUpdater);
                }
                return Logger.m_Logger;
            }
        }

        private static LogMemoryBuffer m_localListener;

        private static IMemoryLog MessageLog
        {
            get;
            set;
        }

        /// <summary>
        /// Attaches to the process logs the events
        /// </summary>
        /// <param name="logger"></param>
        internal static void AttachUiToLogger(ILogger logger)
        {
            if (logger == null)
            {
                throw new ArgumentNullException("logger");
            }
            m_localListener = new LogMemoryBuffer(30);
            logger.AddListener(m_localListener);
            MessageLog = m_localListener;
            if (MessageLog != null)
            {
                MessageLog.LogUpdated += new EventHandler<LogUpdatedEventArgs>(MessageLog_LogUpdated);
            }
        }

        /// <summary>
        /// Handles the messages during logger events
        /// </summary>
        /// <param name="sender">Informs which object raise the event</param>
        /// <param name="e">Event data provides required information</param>
        private static void MessageLog_LogUpdated(object sender, LogUpdatedEventArgs e)
        {
            System.Console.WriteLine(string.Format("{0}\t{1}\t{2}", DateTime.Now.ToShortTimeString(), e.Added.Kind, e.Added.Message));

            // Call write temp log method to log the events 
            WriteTempLog(e.Added);
        }

        /// <summary>
        /// Writes events in the log
        /// </summary>
        /// <param name="logEvent">Log event</param>
        private static void WriteTempLog(LogEventArgs logEvent, int attempt = 0)
        {
            // Wrie logs in a log file
            try
            {
                if (Directory.Exists(Path.GetDirectoryName(ApplicationEnvironment.TempLogFilePath)))
                {
                    using (StreamWriter m_Logger = File.AppendText(ApplicationEnvironment.TempLogFilePath))
                    {
                        m_Logger.WriteLine(string.Format("{0} {1}\t{2}\t{3}", DateTime.Now.ToShortDateString(), DateTime.Now.ToShortTimeString(), logEvent.Kind, logEvent.Message));
                        m_Logger.Flush();
                        m_Logger.Close();
                    }
                }
            }
            catch (Exception)
            {
                if (attempt < 3)
                {
                    WriteTempLog(logEvent, attempt + 1);
                }
            }
        }

        #region Dispose
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    // This is where you would clean up any managed objects that you might have
                    if (MessageLog != null)
                    {
                        MessageLog.LogUpdated -= new EventHandler<LogUpdatedEventArgs>(MessageLog_LogUpdated);
                    }
                    if (m_localListener != null)
                    {
                        m_localListener.Dispose();
                    }
                }
            }
            this.disposedValue = true;
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose above
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion Dispose
    }
}
