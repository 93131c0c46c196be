using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnifyUtility.Logging
{
  public class LogManagerEventArgs : EventArgs
  {
    public LogManagerEventArgs(string name ) { Name = name; }

    public string Name { get; private set; }
  }

  [Obfuscation(Exclude = true)]
  public sealed class LogManager
  {
    private LogManager()
    {
    }

    private static Dictionary<string, Logger> s_Loggers = new Dictionary<string, Logger>();
    /// <summary>
    /// The root logger is never stored in s_Loggers, so it is not looked up by name there.
    /// </summary>
    private static Logger s_Root = new Logger(CommonUtility.LoggerNameSystem);

    /// <summary>
    /// This returns the logger with the given name. If no logger with the given
    /// name exists, a new logger is created and returned.
    /// </summary>
    public static ILogger GetLogger(string name)
    {
      // The root name is compared ignoring case; other logger names are case-sensitive dictionary
      // keys.
      if (s_Root != null && string.Equals(name, s_Root.Name, StringComparison.OrdinalIgnoreCase))
        return s_Root;

      lock (s_Loggers)
      {
        Logger result;
        bool hadToCreate = false;

        // Try to get the requested logger from our store of existing loggers
        if (!s_Loggers.TryGetValue(name, out result))
        {
          // Requested logger not found. Create a new one and place
          // it in the proper position in our lists for future use.
          result = new Logger(name);
          // The parent is linked before the new logger is stored, so UpdateParent cannot find the
          // new logger itself.
          UpdateParent(result);
          s_Loggers.Add(name, result);

          // Switch the flag if the addition was successful, so that
          // the event will be fired.
          hadToCreate = true;
        }

        // Notify the listeners of the OnAddLogger event about the new logger.
        if (hadToCreate)
        {
          try
          {
            // The handler runs while s_Loggers is locked; a handler that throws has its exception
            // logged to the root logger.
            if (OnAddLogger != null)
              OnAddLogger(null, new LogManagerEventArgs(name));
          }
          catch (Exception ex)
          {
            // Exception during logging is evil, because it should never
            // break the system ;-)

            if (s_Root != null)
              s_Root.Exception(ex, true);
          }
        }

        return result;
      }
    }

    /// <summary>
    /// Get a list of the names of all instantiated loggers. The root logger is included.
    /// </summary>
    public static IList<string> LoggerNames
    {
      get
      {
        lock (s_Loggers)
        {
          var result = s_Loggers.Values.Select(l => l.Name).OrderBy(a => a).ToList();
          // The root name always comes first, ahead of the others sorted by the default string
          // order.
          if (s_Root != null) result.Insert(0, s_Root.Name);
          return result;
        }
      }
    }

    /// <summary>
    /// This returns the root logger.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "There is no object to return")]
    public static ILogger GetLogger()
    {
      return s_Root;
    }

    private static void UpdateParent(Logger log)
    {
      // by convention the logger-hierarchy is by point-annotated names.
      // lookup direct parent and try to update it.
      string name = log.Name;

      Logger parent = null;
      // Walks the prefixes from longest to shortest: for "a.b.c" it tries "a.b" and then "a", and
      // the nearest existing ancestor becomes the parent.
      int pos = name.LastIndexOf('.', name.Length - 1);
      while (pos >= 0)
      {
        string nameOfParent = name.Substring(0, pos);
        if (s_Loggers.TryGetValue(nameOfParent, out parent))
        {
          parent.AddChild(log);
          break;
        }
        // A name that begins with a dot would lead to LastIndexOf(-1), which throws.
        if (pos == 0) break;
        pos = name.LastIndexOf('.', pos - 1);
      }

      if (parent == null && s_Root != null)
      {
        s_Root.AddChild(log);
      }
    }

    public static void DisposeLogger(string name)
    {
      lock (s_Loggers)
      {
        Logger theDeadOne;
        if (s_Loggers.TryGetValue(name, out theDeadOne))
        {
          // Logger.Dispose calls ForgetLogger, which removes the entry again under the same
          // re-entrant lock.
          theDeadOne.Dispose();
        }
        else if (s_Root != null && string.Equals(name, s_Root.Name))
        {
          s_Root.Dispose();
          // After this the root is null, and every s_Root check makes GetLogger() return null and
          // new loggers get no parent.
          s_Root = null;
        }
      }
    }

    /// <summary>
    /// This is a callback function called by loggers after they have been disposed so that the 
    /// now-unused logger references can be removed from the logger manager.
    /// </summary>
    /// <param name="name"></param>
    internal static void ForgetLogger(string name)
    {
      lock (s_Loggers)
      {
        if (s_Loggers.ContainsKey(name))
        {
          s_Loggers.Remove(name);

          try
          {
            if (OnRemoveLogger != null)
              OnRemoveLogger(null, new LogManagerEventArgs(name));
          }
          catch (Exception ex)
          {
            // Exception during logging is evil, because it should never break the system ;-)
            if (s_Root != null)
              s_Root.Exception(ex, true);
          }
        }
      }
    }

    /// <summary>
    /// An event that fires when the LogManager adds a new logger to its store 
    /// of existing loggers. The name of the added logger is sent in the event arguments.
    /// </summary>
    public static event EventHandler<LogManagerEventArgs> OnAddLogger;

    public static event EventHandler<LogManagerEventArgs> OnRemoveLogger;

    /// <summary>
    /// This static call just purges all existing loggers.
    /// </summary>
    public static void Shutdown()
    {
      lock (s_Loggers)
      {
        // LoggerNames returns a copy, so disposing loggers while the loop runs does not change the
        // sequence being enumerated.
        foreach (string key in LoggerNames)
        {
          LogManager.DisposeLogger(key);
        }

        s_Loggers.Clear();
      }
    }
  }
}
