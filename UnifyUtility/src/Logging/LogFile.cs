/*
 * Writes log messages to a text file on a dedicated writer thread. AppendMessage, called by the
 * listener base under its lock, puts each message on a shared queue and signals the thread.
 * storeToFileLoop then swaps the queue out and appends every entry, formatted by FormatEntry, to
 * the file, retrying on IO errors. An auto-reset event acts as a mutex around the queue, and
 * Dispose stops the thread and waits for it before releasing the events. LogFilter decides which
 * messages a listener accepts, by origin regex and by kind, with an optional OR alternative.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.IO;
using System.Threading;
using System.Text;
using System.Windows.Forms;
using UnifyUtility.Errors;

namespace UnifyUtility.Logging
{
  [Obfuscation(Exclude = true)]
  public class LogFile : LogListener
  {
    /// <summary>
    /// Prefix for continuation lines of multi-line messages: 23 spaces match the width of
    /// yyyy.MM.dd-HH:mm:ss.fff, 7 the kind column and 20 the padded origin, so later lines start
    /// under the message column.
    /// </summary>
    private static string s_LinefeedIndent = Environment.NewLine + space(23) + "\t" + space(7) + "\t" + space(20) + "\t";
    private string m_LogFile;

    /// <summary>
    /// Set only by Dispose; the writer loop checks it both before waiting and after each wake-up.
    /// </summary>
    private bool m_IsClosed;

    private List<LogEventArgs> m_Queue = new List<LogEventArgs>();

    // Only used to hot wake-up the logger thread
    private EventWaitHandle m_LogEvent = new EventWaitHandle(false, EventResetMode.AutoReset);
    /// <summary>
    /// Signalled by the writer thread as it exits, so Dispose can wait until no write is in
    /// progress.
    /// </summary>
    private EventWaitHandle m_ShutdownEvent = new EventWaitHandle(false, EventResetMode.AutoReset);
    /// <summary>
    /// Starts signalled and resets itself, so it works as a mutex around m_Queue: each WaitOne
    /// takes it and the matching Set releases it.
    /// </summary>
    private EventWaitHandle m_QueueFreeEvent = new EventWaitHandle(true, EventResetMode.AutoReset);

    public LogFile(String fileName)
    {
      if (!String.IsNullOrEmpty(fileName)) m_LogFile = fileName;
      else throw new ArgumentOutOfRangeException("fileName", "A valid filename must be given.");

      // A new Thread is a foreground thread by default, so it keeps the process alive until
      // Dispose lets the loop end.
      Thread logger = new Thread(storeToFileLoop) { Name = "Log File Writer (" + fileName + ")" };
      logger.Start();
    }

    protected override void AppendMessage(LogEventArgs message)
    {
      if (m_LogFile != null)
      {
        // Taking the queue event here and in storeToFile keeps an add and the swap from running at
        // the same time.
        m_QueueFreeEvent.WaitOne();
        m_Queue.Add(message);
        m_QueueFreeEvent.Set();
        // Several Sets before the writer runs collapse into one wake-up, which is enough because
        // storeToFile drains the whole queue.
        m_LogEvent.Set();
      }
    }

    private void storeToFileLoop()
    {
      while (!m_IsClosed)
      {
        m_LogEvent.WaitOne();
        // Dispose sets m_IsClosed before signalling, so the wake-up it causes leaves without
        // writing.
        if (m_IsClosed) break;
        storeToFile();
      }
      m_ShutdownEvent.Set();
    }

    private void storeToFile()
    {
      List<LogEventArgs> queue = new List<LogEventArgs>();
      // Copies and clears the shared queue under the event, then writes outside it so callers are
      // not blocked by file IO.
      m_QueueFreeEvent.WaitOne();
      if (m_Queue.Count > 0) { queue.AddRange(m_Queue); m_Queue.Clear(); }
      m_QueueFreeEvent.Set();

      while (queue.Count > 0)
      {
        LogEventArgs message = queue[0];
        queue.RemoveAt(0);
        bool ok = false;
        int retry = 0;
        // Each entry gets up to 10 attempts, 100 ms apart, on IOException; after the tenth failure
        // it is dropped and the next entry is tried.
        while (!ok && retry < 10)
        {
          try
          {
            using (StreamWriter writer = new StreamWriter(m_LogFile, true))
            {
              writer.WriteLine(FormatEntry(message));
              writer.Flush();
            }
            ok = true;
          }
          catch (IOException)
          {
            retry++;
            Thread.Sleep(100);
          }
          // UDE-3001: UDE/products/Logs/ is sometimes not available anymore.
          // It"s better to tell users what"s going wrong by reporting that error instead of logging the error to nothing which is also not available.
          catch (UnauthorizedAccessException)
          {
            Uri udeDirectory = new Uri(Assembly.GetCallingAssembly().CodeBase, UriKind.RelativeOrAbsolute);
            Uri udeDirectoryUri = new Uri(Path.GetDirectoryName(udeDirectory.LocalPath));
            MessageBox.Show(string.Format(CultureInfo.InvariantCulture, "Please check if you have valid read/write on {0}.", udeDirectoryUri.LocalPath), "UDE", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            Process.GetCurrentProcess().Kill();
          }
        }
      }
    }

    /// <summary>
    /// Returns count spaces; zero or a negative count gives an empty string.
    /// </summary>
    private static string space(int count)
    {
      StringBuilder blank = new StringBuilder();
      while (count > 0)
      {
        count--;
        blank.Append(" ");
      }
      return blank.ToString();
    }

    protected virtual string FormatEntry(LogEventArgs message)
    {
      if (message == null) return String.Empty;

      string msg = message.Message.Replace(Environment.NewLine, s_LinefeedIndent);
      DateTime t = message.Timestamp;
      // D4, D2 and D3 pad with zeros, so month 3 and millisecond 7 become 03 and 007; {8,-20}
      // left-aligns the origin in 20 characters without cutting longer ones.
      string entry = string.Format(CultureInfo.InvariantCulture, "{0:D4}.{1:D2}.{2:D2}-{3:D2}:{4:D2}:{5:D2}.{6:D3}\t{7}\t{8,-20}\t{9}", t.Year, t.Month, t.Day, t.Hour, t.Minute, t.Second, t.Millisecond, message.Kind.ToString(), message.Origin, msg); 
     
      return entry;
    }

    protected override void Dispose(bool disposeManagedResources)
    {
      if (disposeManagedResources)
      {
        // Order matters: flag first, pending entries dropped, writer woken so it sees the flag,
        // then a wait for its exit before the events are disposed.
        m_IsClosed = true;

        m_Queue.Clear();
        m_LogEvent.Set();
        m_ShutdownEvent.WaitOne();

        m_QueueFreeEvent.Dispose();
        m_LogEvent.Dispose();
        m_ShutdownEvent.Dispose();
      }

      base.Dispose(disposeManagedResources);
    }
  }
  #region Log Filter

  [Obfuscation(Exclude = true)]
  public sealed class LogFilter
  {
    public LogFilter(string originPattern, HashSet<LogKind> kinds) { m_originalPattern = originPattern; m_kinds = kinds; OR = null; }

    /// <summary>
    /// A null or empty pattern and a null kind set each match everything; a message failing either
    /// test is handed to the OR filter, so chained filters act as a logical or.
    /// </summary>
    public bool IsMatch(LogEventArgs message)
    {
      if (message == null) return false;

      bool matchOrigin = true;
      if (!String.IsNullOrEmpty(m_originalPattern))
        matchOrigin = System.Text.RegularExpressions.Regex.IsMatch(message.Origin, m_originalPattern);

      if (matchOrigin && m_kinds != null)
      {
        matchOrigin = matchOrigin && m_kinds.Contains(message.Kind);
      }

      if (matchOrigin) return true;

      return this.OR != null && this.OR.IsMatch(message);
    }

    public LogFilter OR { get; set; }

    public static LogFilter Everything
    {
      get { return new LogFilter(null, null); }
    }

    public static LogFilter EverythingNoDebug
    {
      get { return new LogFilter(null, CategoriesNoDebug); }
    }

    public static HashSet<LogKind> CategoriesAll
    {
      get
      {
        // Debug is part of this set, so CategoriesAll includes Debug messages.
        return new HashSet<LogKind> { LogKind.Fatal, LogKind.Error, LogKind.Warning, LogKind.Info, LogKind.Debug };
      }
    }

    public static HashSet<LogKind> OnlyInfo
    {
      get
      {
        return new HashSet<LogKind> { LogKind.Info };
      }
    }

    /// <summary>
    /// Each of these properties builds a new set, so removing Debug here or changing a returned set
    /// does not affect other callers.
    /// </summary>
    public static HashSet<LogKind> CategoriesNoDebug
    {
      get
      {
        HashSet<LogKind> kinds = CategoriesAll;
        kinds.Remove(LogKind.Debug);
        return kinds;
      }
    }

    private string m_originalPattern;
    private HashSet<LogKind> m_kinds;
  }

  #endregion
}
