/*
 * Named logger that turns calls into LogEventArgs and passes them to its own listeners and then up
 * the parent chain. Loggers form a tree by dotted names: AddChild moves existing descendants under
 * a newly inserted logger, and Unchain hands the children to the grandparent when a logger is
 * disposed. Listeners are linked both ways, with each listener holding its loggers in Sources, and
 * both sides are edited while locking the listener before m_Lock. m_Lock guards the child and
 * listener lists and stays held while a message is delivered.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnifyUtility.Errors;

namespace UnifyUtility.Logging
{
  [Obfuscation(Exclude = true)]
  public sealed class Logger : ILogger, IDisposable
  {
    private bool m_Disposed;
    /// <summary>
    /// Direct children only; deeper descendants hang under them.
    /// </summary>
    private List<Logger> m_Children = new List<Logger>();
    private object m_Lock = new object();
    private List<LogListener> m_Listeners = new List<LogListener>();

    public Logger(string name)
    {
      Name = name;
      Enable = true;
    }

    private Logger() { }

    #region Dispose/Finalize

    public void Dispose()
    {
      if (!m_Disposed)
      {
        Dispose(true);
        m_Disposed = true;
        GC.SuppressFinalize(this);
      }
    }

    /// <summary>
    /// Only the managed branch does work: it removes the name from LogManager, gives the children
    /// to the parent and unlinks this logger from each listener's Sources; the finalizer path
    /// releases nothing.
    /// </summary>
    private void Dispose(bool disposeManagedResources)
    {
      if (disposeManagedResources)
      {
        LogManager.ForgetLogger(Name);
        this.Unchain();
        foreach (LogListener listener in m_Listeners)
        {
          lock (listener)
          {
            listener.Sources.Remove(this);
          }
        }
        m_Listeners.Clear();
      }
    }

    ~Logger()
    {
      WhoAmI();
      Dispose(false);
    }

    private void WhoAmI()
    {
      for (Type t = this.GetType(); t != null; t = t.BaseType) { }
    }

    #endregion

    #region Parent / Child stuff

    internal Logger Parent
    {
      get;
      set;
    }

    internal IReadOnlyList<Logger> Children
    {
      get
      {
        return m_Children;
      }
    }

    internal void AddChild(Logger child)
    {
      if (child == null) throw new ArgumentNullException("child");
      // A child must be detached first, which is why Unchain clears Parent before re-adding each
      // child.
      if (child.Parent != null) throw new ArgumentException("Parent logger may not be valid when adding a child logger to an logger instance");

      lock (m_Lock)
      {
        child.Parent = this;
        string firstNameOfChild = child.Name + ".";
        // Iterates over a copy because matching children are removed inside the loop. Example:
        // adding A.B under A while A.B.C is a child of A moves A.B.C under A.B, and A keeps only
        // A.B.
        foreach (Logger childOfTarget in new List<Logger>(Children))
        {
          if (childOfTarget.Name.StartsWith(firstNameOfChild, StringComparison.Ordinal))
          {
            childOfTarget.Parent = child;
            child.m_Children.Add(childOfTarget);
            m_Children.Remove(childOfTarget);
          }
        }
        m_Children.Add(child);
      }
    }

    internal void RemoveChild(Logger child)
    {
      lock (m_Lock)
      {
        m_Children.Remove(child);
      }
    }

    private void Unchain()
    {
      lock (m_Lock)
      {
        // Each child goes to the grandparent through AddChild, which may regroup the grandparent's
        // other children; with no parent, the children are left without one.
        foreach (Logger child in this.Children)
        {
          child.Parent = null;
          if (this.Parent != null) this.Parent.AddChild(child);
        }
        if (this.Parent != null)
        {
          this.Parent.RemoveChild(this);
          this.Parent = null;
        }
        m_Children.Clear();
      }
    }
    #endregion

    #region Logging

    private void Log(LogKind kind, Exception exception, string format, params object[] args)
    {
      if (!Enable) return;

      DateTime t = DateTime.Now;
      LogEventArgs message;

      // Without arguments the text is used as it is, so braces in a plain message are not parsed;
      // with arguments it is formatted in the current culture, and a bad format string throws from
      // here.
      if (args == null || args.Length == 0)
      {
        message = new LogEventArgs(Name, exception, kind, t, format);
      }
      else
      {
        string msg = String.Format(CultureInfo.CurrentCulture, format, args);
        message = new LogEventArgs(Name, exception, kind, t, msg);
      }
      NotifyListeners(message);
    }

    #endregion

    #region ILogger Member

    public string Name
    {
      get;
      private set;
    }

    /// <summary>
    /// Set true by the public constructor; false makes Log return before any message is built.
    /// </summary>
    public bool Enable
    {
      get;
      set;
    }

    public void AddListener(LogListener listener)
    {
      if (listener == null) return;
      // Locks the listener before m_Lock, the same order as RemoveListener and Dispose, and adds
      // each side of the link at most once.
      lock (listener)
      {
        lock (m_Lock)
        {
          if (!m_Listeners.Contains(listener))
          {
            m_Listeners.Add(listener);
            if (!listener.Sources.Contains(this))
              listener.Sources.Add(this);
          }
        }
      }
    }

    public void RemoveListener(LogListener listener)
    {
      if (listener == null) return;
      lock (listener)
        lock (m_Lock)
        {
          if (m_Listeners.Contains(listener))
          {
            m_Listeners.Remove(listener);
            listener.Sources.Remove(this);
          }
        }
    }

    public bool HasListeners
    {
      get
      {
        lock (m_Lock)
          return m_Listeners.Count > 0;
      }
    }

    public void NotifyListeners(LogEventArgs msg)
    {
      // Null messages and messages with empty text reach no listener, not even the parents'.
      if (msg == null) return;
      if (String.IsNullOrEmpty(msg.Message)) return;

      lock (m_Lock)
      {
        // This logger's Enable gates only its own listeners; the message still goes to the parent,
        // whose own Enable applies there.
        if (this.Enable)
        {
          foreach (LogListener listener in m_Listeners)
          {
            if (listener != null)
              listener.AppendToLog(msg);
          }
        }

        // The call to the parent runs while this logger's m_Lock is held, so one message takes the
        // locks from the source logger up to the root in that order.
        if (Parent != null)
          Parent.NotifyListeners(msg);
      }

    }

    #region public stuff
    public void Debug(IWorkflowState ex)
    {
      if (ex == null) return;
      if (ex.IsOk) return;

      // C# lock is reentrant, so Log can take m_Lock again through NotifyListeners on the same
      // thread; each ErrorEntry becomes one message of the form "UniqueId : Message".
      lock (m_Lock)
      {
        foreach (ErrorEntry error in ex.ErrorMessages)
        {
          Log(LogKind.Debug, null, string.Format(CultureInfo.InvariantCulture, "{0} : {1}", error.UniqueId, error.Message));
        }
      }
    }

    public void Debug(string format, params object[] args)
    {
      Log(LogKind.Debug, null, format, args);
    }

    public void Info(IWorkflowState ex)
    {
      if (ex == null) return;
      if (ex.IsOk) return;

      lock (m_Lock)
      {
        foreach (ErrorEntry error in ex.ErrorMessages)
        {
          Log(LogKind.Info, null, string.Format(CultureInfo.InvariantCulture, "{0} : {1}", error.UniqueId, error.Message));
        }
      }
    }

    public void Info(string format, params object[] args)
    {
      Log(LogKind.Info, null, format, args);
    }

    public void Warning(IWorkflowState ex)
    {
      if (ex == null) return;
      if (ex.IsOk) return;

      lock (m_Lock)
      {

        foreach (ErrorEntry error in ex.ErrorMessages)
        {
          Log(LogKind.Warning, null, string.Format(CultureInfo.InvariantCulture, "{0} : {1}", error.UniqueId, error.Message));
        }
      }
    }

    public void Warning(string format, params object[] args)
    {
      Log(LogKind.Warning, null, format, args);
    }

    public void Error(IWorkflowState ex)
    {
      if (ex == null) return;
      if (ex.IsOk) return;

      lock (m_Lock)
      {
        foreach (ErrorEntry error in ex.ErrorMessages)
        {
          Log(LogKind.Error, null, string.Format(CultureInfo.InvariantCulture, "{0} : {1}", error.UniqueId, error.Message));
        }
      }
    }

    public void Error(string format, params object[] args)
    {
      Log(LogKind.Error, null, format, args);
    }

    public void Exception(String failedTask, Exception ex, bool includeInnerExceptions)
    {
      if (ex == null) return;
      StringBuilder call = new StringBuilder();
      if (!String.IsNullOrEmpty(failedTask)) call.AppendLine(failedTask);

      // ex walks the inner chain down to null, so ex2 keeps the outer exception to attach to the
      // entry. With one inner exception the text is task, message, stack, "Inner Exception:",
      // inner message and inner stack, and Trim removes the final newline.
      Exception ex2 = ex;
      while (ex != null)
      {
        call.AppendLine(ex.Message);
        call.AppendLine(ex.StackTrace);
        if (!includeInnerExceptions) break;
        if (ex.InnerException != null) call.AppendLine("Inner Exception:");
        ex = ex.InnerException;
      }

      Log(LogKind.Fatal, ex2, call.ToString().Trim());
    }

    /// <summary>
    /// includeInnerExceptions defaults to true here, and the empty task adds no first line.
    /// </summary>
    public void Exception(Exception ex, bool includeInnerExceptions = true)
    {
      Exception(String.Empty, ex, includeInnerExceptions);
    }

    public void ExceptionDebug(String failedTask, Exception ex, bool includeInnerExceptions)
    {
      if (ex == null) return;
      StringBuilder call = new StringBuilder();
      if (!String.IsNullOrEmpty(failedTask)) call.AppendLine(failedTask);

      Exception ex2 = ex;
      while (ex != null)
      {
        call.AppendLine(ex.Message);
        call.AppendLine(ex.StackTrace);
        if (!includeInnerExceptions) break;
        if (ex.InnerException != null) call.AppendLine("Inner Exception:");
        ex = ex.InnerException;
      }

      // Same text as Exception, but logged as Debug, so filters that leave out Debug hide it.
      Log(LogKind.Debug, ex2, call.ToString().Trim());
    }

    public void ExceptionDebug(Exception ex, bool includeInnerExceptions)
    {
      ExceptionDebug(String.Empty, ex, includeInnerExceptions);
    }
    #endregion
    #endregion
  }
}
