using System;
using System.IO;
using System.Threading;

namespace UnifyUtility
{
    /// <summary>
    /// Who runs this program instance, and the process-wide handles of the upgrade workflow.
    /// </summary>
    public sealed class ApplicationEnvironment
    {
        public static readonly ApplicationEnvironment Instance = new ApplicationEnvironment();

        public const string s_singleWorkflowMutexName = "UnifyExtension.SingleWorkflow";

        /// <summary>
        /// Held while an upgrade runs; a second workflow that opens it finds it taken.
        /// </summary>
        public static Semaphore AutoUpdateSemaphore { get; set; }

        public static string TempLogFilePath
        {
            get { return Path.Combine(Path.GetTempPath(), "UnifyExtension_AutoUpdate.log"); }
        }

        private ApplicationEnvironment()
        {
            InstanceId = Guid.NewGuid().ToString("N");
        }

        public string InstanceId { get; private set; }
        public string ActiveUsername { get; set; }
        public string ActiveUserEmail { get; set; }

        public static void ReleaseWorkflowSemaphore()
        {
            if (AutoUpdateSemaphore == null) return;
            AutoUpdateSemaphore.Close();
            AutoUpdateSemaphore = null;
        }
    }
}
