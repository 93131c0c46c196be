using System;
using System.Threading.Tasks;
using RollbarDotNet;
using Rollbar = RollbarDotNet.Rollbar;

namespace UnifyUtility.Logging
{
  public class RollbarLogListener : LogListener
  {
    #region Init

    /// <summary>
    /// Shared by all instances; once one instance has initialized with a user name, later instances
    /// skip Init.
    /// </summary>
    private static volatile bool _initialized = false;
    private static volatile bool _available = false;
    private string _rollbarTokenId = String.Empty;
    private string _InstanceId = String.Empty;
    public static string LoggingType = String.Empty;

    public RollbarLogListener(string rollBarTokenId, bool isListeningForUde = true)
    {
      if (isListeningForUde)
      {
        _InstanceId = ApplicationEnvironment.Instance.InstanceId;
      }
      else
      {
        _InstanceId = ApplicationEnvironment.Instance.InstanceId;
      } 

      _rollbarTokenId = rollBarTokenId;

      Init();
    }

    /// <summary>
    /// Initialize the Rollbar Logger
    /// </summary>
    private void Init()
    {
      try
      {

        if (_initialized)
        {
          return;
        }

        // Without an active user name the instance id is reported as the person, and the listener
        // stays uninitialized, so Init runs again for each message until a user name appears.
        if (string.IsNullOrWhiteSpace(ApplicationEnvironment.Instance.ActiveUsername)) //use the default/generic identifier
        {
          if (!string.IsNullOrWhiteSpace(_InstanceId))
          {
            Rollbar.PersonData(() => new Person(_InstanceId)
            {
              UserName = _InstanceId,
              Email = _InstanceId
            });
          }
          else
          {
            // Without an instance id Init stops here, and the catch below hides it; Rollbar.Init
            // is never called on this path.
            throw new InvalidOperationException();
          }
          _available = false;
        }
        else
        {
          if (!string.IsNullOrWhiteSpace(_InstanceId))
          {
            Rollbar.PersonData(() => new Person(_InstanceId)
            {
              UserName = ApplicationEnvironment.Instance.ActiveUsername,
              Email = ApplicationEnvironment.Instance.ActiveUserEmail
            });
          }
          else
          {
            throw new InvalidOperationException();
          }
          _available = true;
        }

        string environment = GetEnvironment();
        bool enabled = true;


        Rollbar.Init(new RollbarConfig
        {
          AccessToken = _rollbarTokenId,
          Enabled = enabled,
          Environment = environment
        });

        // _initialized is set only when a real user name was available; that keeps AppendMessage
        // calling Init again.
        if (_available)
        {
          _initialized = true;
        }
        else
        {
          _initialized = false;
        }
      }
      catch
      {
        //no need to track, as this is by design to avoid exceptions thrown if rollbar fails
      }
    }

    #endregion

    protected override void AppendMessage(LogEventArgs message)
    {
      // User details are refreshed on every message, before the initialization check, so a later
      // Init can pick them up.
      if (!String.IsNullOrWhiteSpace(CommonUtility.Email))
      {
        ApplicationEnvironment.Instance.ActiveUserEmail = CommonUtility.Email; //load the email from the web registry                
      }

      if (!String.IsNullOrWhiteSpace(CommonUtility.ClientID))
      {
        ApplicationEnvironment.Instance.ActiveUsername = CommonUtility.Decrypt(CommonUtility.ClientID);//load the user name from the web registry
      }

      if (!_initialized)//note this could be an issue if we do not have a client id or email.
      {
        this.Init();
      }

      Task.Factory.StartNew(() =>
      {

        // Reporting runs on a worker task, so the caller does not wait for the network call and
        // the listener lock does not cover it.
        var errorLevel = GetErrorLevel(message.Kind);
        var trackTimeErrors = false;

        if (LoggingType == null)
        {
          LoggingType = "";//we just do this to avoid a null reference exception below if the logging type is not intiatilized yet
        }

        // A level is sent only if its name appears in LoggingType, ignoring case, for example
        // "ERROR,CRITICAL". With LoggingType empty the default branch decides.
        switch (String.IsNullOrWhiteSpace(LoggingType) ? (ErrorLevel?)null : errorLevel)
        {
          case ErrorLevel.Critical:
            if (LoggingType.ToUpper().Contains("CRITICAL"))
            {
              trackTimeErrors = true;
            }

            break;
          case ErrorLevel.Error:
            if (LoggingType.ToUpper().Contains("ERROR"))
            {
              trackTimeErrors = true;
            }

            break;
          case ErrorLevel.Warning:
            if (LoggingType.ToUpper().Contains("WARNING"))
            {
              trackTimeErrors = true;
            }

            break;
          case ErrorLevel.Debug:
            if (LoggingType.ToUpper().Contains("DEBUG"))
            {
              trackTimeErrors = true;
            }
            break;
          case ErrorLevel.Info:
            if (LoggingType.ToUpper().Contains("INFO"))
            {
              trackTimeErrors = true;
            }
            break;
          // Without a LoggingType, critical, error and warning messages are reported.
          default:
            if (String.IsNullOrWhiteSpace(LoggingType))
            {
              if (errorLevel == ErrorLevel.Critical || errorLevel == ErrorLevel.Error || errorLevel == ErrorLevel.Warning)
              {
                trackTimeErrors = true;
              }
            }

            break;
        }//end main switch

        if (trackTimeErrors)
        {//if we did not decide to track this error we shoudl exit the subroutine

          if (message.Exception != null)
          {
            // When an exception is attached it is reported instead of the message text, so
            // failedTask and the inner exception text are not sent.
            Rollbar.Report(message.Exception, errorLevel);
          }
          else
          {
            Rollbar.Report(message.Message, errorLevel);
          }
        }
      });
    }

    private static ErrorLevel GetErrorLevel(LogKind logKind)
    {
      switch (logKind)
      {
        case LogKind.Debug:
          return ErrorLevel.Debug;
        case LogKind.Info:
          return ErrorLevel.Info;
        case LogKind.Warning:
          return ErrorLevel.Warning;
        case LogKind.Error:
          return ErrorLevel.Error;
        case LogKind.Fatal:
          return ErrorLevel.Critical;
        // Kinds without a mapping are reported as Error.
        default:
          return ErrorLevel.Error;
      }
    }

    private static string GetEnvironment()
    {
      // Without a URL the environment defaults to production; only a URL containing
      // "queueservertest" is labeled qa.
      if (string.IsNullOrWhiteSpace(CommonUtility.URL))
      {
        return "production";
      }

      if (CommonUtility.URL.Contains("queueservertest"))
      {
        return "qa";
      }
      else
      {
        return "production";
      }

    }


  }
}
