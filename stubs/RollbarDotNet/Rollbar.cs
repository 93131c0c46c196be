// Stand-in for the remote error-reporting service's client library, which can't be had here.
// Written from the calls in UnifyUtility/src/Logging/RollbarLogListener.cs: it keeps each
// report it is given by appending it, with the configured environment and person, to a local
// file (rollbar-reports.log in the temp folder, or the file named by ROLLBAR_REPORT_FILE).
using System;
using System.IO;

namespace RollbarDotNet
{
    public enum ErrorLevel
    {
        Critical,
        Error,
        Warning,
        Info,
        Debug
    }

    public class Person
    {
        public Person(string id)
        {
            Id = id;
        }

        public string Id { get; private set; }
        public string UserName { get; set; }
        public string Email { get; set; }
    }

    public class RollbarConfig
    {
        public string AccessToken { get; set; }
        public bool Enabled { get; set; }
        public string Environment { get; set; }
    }

    public static class Rollbar
    {
        private static readonly object s_Lock = new object();
        private static RollbarConfig s_Config;
        private static Func<Person> s_Person;

        public static string ReportFile
        {
            get { return System.Environment.GetEnvironmentVariable("ROLLBAR_REPORT_FILE") ?? Path.Combine(Path.GetTempPath(), "rollbar-reports.log"); }
        }

        public static void Init(RollbarConfig config)
        {
            s_Config = config;
        }

        public static void PersonData(Func<Person> person)
        {
            s_Person = person;
        }

        public static Guid? Report(Exception exception, ErrorLevel level)
        {
            return Report(exception.GetType().FullName + ": " + exception.Message, level);
        }

        public static Guid? Report(string message, ErrorLevel level)
        {
            if (s_Config == null || !s_Config.Enabled) return null;
            Guid id = Guid.NewGuid();
            Person person = s_Person == null ? null : s_Person();
            string line = string.Join("\t", DateTime.UtcNow.ToString("o"), id, s_Config.Environment, level,
                person == null ? "" : person.UserName, (message ?? "").Replace(System.Environment.NewLine, " "));
            lock (s_Lock)
            {
                File.AppendAllText(ReportFile, line + System.Environment.NewLine);
            }
            return id;
        }
    }
}
