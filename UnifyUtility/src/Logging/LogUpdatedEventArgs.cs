using System;

namespace UnifyUtility.Logging
{
  public class LogUpdatedEventArgs : EventArgs
  {
    /// <summary>
    /// Both are null when the instance was created through Reset.
    /// </summary>
    public LogEventArgs Added { get; private set; }

    public LogEventArgs Removed { get; private set; }

    /// <summary>
    /// Removed remains null; use the two-argument constructor when an entry has been dropped from
    /// the log.
    /// </summary>
    public LogUpdatedEventArgs(LogEventArgs added) { Added = added; }
    public LogUpdatedEventArgs(LogEventArgs added, LogEventArgs removed) { Added = added; Removed = removed; }

    /// <summary>
    /// true if the log has been deleted
    /// attributes Removed and Added will be null, if IsReset is true
    /// </summary>
    public bool IsReset { get; private set; }

    /// <summary>
    /// Private so the only way to get a reset event is through Reset.
    /// </summary>
    private LogUpdatedEventArgs() { }

    /// <summary>
    /// creates a LogUpdatedEventArgs object for reseting the log.
    /// </summary>
    public static LogUpdatedEventArgs Reset() { return new LogUpdatedEventArgs() { IsReset = true }; }
  }

}
