using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnifyUtility.Logging
{
  [Obfuscation(Exclude = true)]
  public abstract class LogListener : IDisposable
  {
    private bool m_Disposed;

    private LogFilter m_Filter;

    protected LogListener() { }

    protected abstract void AppendMessage(LogEventArgs message);

    #region IDisposable Member

    public void Dispose()
    {
      // Locks the listener like AppendToLog, so Dispose waits for a message that is being written
      // and the other way round.
      lock (this)
      {
        if (!m_Disposed)
        {
          Dispose(true);
          m_Disposed = true;
          GC.SuppressFinalize(this);
        }
      }
    }

    protected virtual void Dispose(bool disposeManagedResources)
    {
      if (disposeManagedResources)
      {
        // A copy is iterated because RemoveListener removes entries from Sources.
        foreach (Logger log in new List<Logger>(Sources))
        {
          if (log != null) log.RemoveListener(this);
        }
        Sources.Clear();
      }
    }

    ~LogListener()
    {
      WhoAmI();
      Dispose(false);
    }

    private void WhoAmI()
    {
      for (Type t = this.GetType(); t != null; t = t.BaseType) { }
    }
    #endregion

    internal void AppendToLog(LogEventArgs message)
    {
      // Exceptions from filters or subclasses are swallowed so that logging never reaches the
      // caller.
      try
      {
        lock (this)
        {
          // With no filter set, every message passes.
          if (Filter == null || Filter.IsMatch(message))
            AppendMessage(message);
        }
      }
      catch
      {
        // exception during logging is evil, because it should never break the system ;-)
      }
    }

    /// <summary>
    /// a filter to match only some messages. Best is to use LogKinds for filtering debug/error messages and a
    /// regex pattern for filtering out logging origins.
    /// </summary>
    public LogFilter Filter
    {
      get
      {
        lock (this)
          return m_Filter;
      }
      set
      {
        lock (this)
          m_Filter = value;
      }
    }

    /// <summary>
    /// Loggers that have this listener attached; it is changed only while the listener is locked.
    /// </summary>
    internal IList<Logger> Sources
    {
      get { return m_Sources; }
    }

    private List<Logger> m_Sources = new List<Logger>();
  }
}
