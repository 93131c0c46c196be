using System;
using System.Diagnostics;
using System.IO;

namespace UnifyTests
{
    /// <summary>
    /// Runs one of the program's executables under Mono, with its own temp folder.
    /// </summary>
    internal static class ChildProcess
    {
        public static readonly string BinFolder = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "bin"));

        public static string NewFolder(string name)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "work", name + "-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// Started processes stay referenced, so their output pipes stay open for the programs
        /// they start in turn.
        /// </summary>
        private static readonly System.Collections.Generic.List<Process> s_Started = new System.Collections.Generic.List<Process>();

        public static Process Start(string exe, string arguments, string tempFolder)
        {
            var info = new ProcessStartInfo("mono", "\"" + Path.Combine(BinFolder, exe) + "\" " + arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            info.EnvironmentVariables["TMPDIR"] = tempFolder;
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            var process = Process.Start(info);
            process.OutputDataReceived += (s, e) => { };
            process.ErrorDataReceived += (s, e) => { };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            s_Started.Add(process);
            return process;
        }

        public static void WriteScript(string path, string body)
        {
            File.WriteAllText(path, "#!/bin/sh\n" + body + "\n");
            Process.Start("chmod", "+x \"" + path + "\"").WaitForExit();
        }
    }
}
