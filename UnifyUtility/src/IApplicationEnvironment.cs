/*
 * Exposes what an application run shares across components: three separate in-memory logs for
 * general, deployment and auto-update messages, the log file locations, and the directories the
 * application uses.
 */
using System.Reflection;
using UnifyUtility.Logging;

namespace UnifyUtility
{
    [Obfuscation(Feature = "renaming", Exclude = true)]
    public interface IApplicationEnvironment
    {
        IMemoryLog MessageLog { get; }

        IMemoryLog DeploymentMessageLog { get; }

        IMemoryLog AutoUpdateMessageLog { get; }

        string LogFileDirectory { get; }

        string LogFileName { get; }

        string DeploymentLogFileName { get; }

        string ApplicationDirectory { get; }

        string BinDirectory { get; }

        string ImagesDirectory { get; }

        string DatabaseDirectory { get; }

        string XmlDirectory { get; }
    }
}
