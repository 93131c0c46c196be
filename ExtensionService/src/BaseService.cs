/*
 * Base class for the service classes: each instance gets its own CommonUtility, and all instances
 * log through one static logger named by CommonUtility.LoggerNameSystem, reached through small
 * Debug, Info and Fatal wrappers.
 */
using System;
using UnifyUtility;
using UnifyUtility.Logging;

namespace ExtensionService
{
    #region ----BaseService----

    public class BaseService
    {
        public CommonUtility utility;

        public BaseService()
        {
            string FunctionName = GetType().Name;

            utility = new CommonUtility();
        }

        protected void LogErrorMessage(Exception ccsEx, string msg)
        {
            BaseService.m_Logger.Exception(ccsEx, true);
        }

        public void Debug(string msg)
        {
            m_Logger.Debug(msg);
        }

        public void Info(string msg)
        {
            m_Logger.Info(msg);
        }

        public void Fatal(string msg)
        {
            // Fatal writes at the logger's Error level.
            m_Logger.Error(msg);
        }

        public static ILogger m_Logger = LogManager.GetLogger(CommonUtility.LoggerNameSystem);

    }
    #endregion
}
