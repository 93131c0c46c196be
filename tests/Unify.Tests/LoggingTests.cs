using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using UnifyUtility.Logging;
using Xunit;

namespace UnifyTests
{
    public class LoggingTests
    {
        [Fact]
        public void ChildLoggerMessagesReachTheRootListenerThroughItsFilter()
        {
            var root = new LogMemoryBuffer(20);
            var errorsOfChild = new LogMemoryBuffer(20) { Filter = new LogFilter("^Tests\\.Child", new HashSet<LogKind> { LogKind.Error }) };
            LogManager.GetLogger().AddListener(root);
            LogManager.GetLogger().AddListener(errorsOfChild);
            try
            {
                var child = LogManager.GetLogger("Tests.Child");
                var other = LogManager.GetLogger("Tests.Other");
                child.Info("info {0}", 1);
                child.Error("broken");
                other.Error("elsewhere");
                child.Info("");

                Assert.Equal(new[] { "info 1", "broken", "elsewhere" }, root.Items.Where(i => i.Origin.StartsWith("Tests.")).Select(i => i.Message));
                Assert.Equal("broken", Assert.Single(errorsOfChild.Items).Message);

                child.Enable = false;
                child.Error("muted");
                Assert.DoesNotContain(root.Items, i => i.Message == "muted");
            }
            finally
            {
                root.Dispose();
                errorsOfChild.Dispose();
            }
        }

        [Fact]
        public void FilterOrChainMatchesEitherFilter()
        {
            var filter = new LogFilter("^A$", LogFilter.OnlyInfo) { OR = new LogFilter(null, new HashSet<LogKind> { LogKind.Fatal }) };
            Assert.True(filter.IsMatch(Entry("A", LogKind.Info, "x")));
            Assert.True(filter.IsMatch(Entry("B", LogKind.Fatal, "x")));
            Assert.False(filter.IsMatch(Entry("A", LogKind.Debug, "x")));
            Assert.False(filter.IsMatch(null));
        }

        [Fact]
        public void MemoryBufferKeepsTheNewestEntriesAndCountsThem()
        {
            var buffer = new LogMemoryBuffer(3);
            var removed = new List<LogEventArgs>();
            buffer.LogUpdated += (s, e) => { if (e.Removed != null) removed.Add(e.Removed); };
            var logger = LogManager.GetLogger("Tests.Buffer");
            logger.AddListener(buffer);
            for (int i = 0; i < 12; i++) logger.Warning("w" + i);
            logger.Exception(new InvalidOperationException("boom"));

            Assert.Equal(10, buffer.Capacity);
            Assert.Equal(new[] { "w3", "w4", "w5", "w6", "w7", "w8", "w9", "w10", "w11" }, buffer.Items.Take(9).Select(i => i.Message));
            Assert.Equal(9, buffer.Warning);
            Assert.Equal(1, buffer.Fatal);
            Assert.IsType<InvalidOperationException>(buffer.Items.Last().Exception);
            Assert.Equal(new[] { "w0", "w1", "w2" }, removed.Select(r => r.Message));

            Assert.Single(buffer.GetMessages(new LogFilter(null, new HashSet<LogKind> { LogKind.Fatal }), true));
            Assert.Empty(buffer.Items);
            buffer.Dispose();
        }

        [Fact]
        public void LogFileWritesEachEntryWithContinuationLinesIndented()
        {
            string path = Path.Combine(Path.GetTempPath(), "unify-logfile-" + Guid.NewGuid().ToString("N") + ".log");
            var file = new LogFile(path);
            var logger = LogManager.GetLogger("Tests.File");
            logger.AddListener(file);
            logger.Info("first line" + Environment.NewLine + "second line");
            for (int i = 0; i < 50 && !(File.Exists(path) && File.ReadAllText(path).Contains("second line")); i++) Thread.Sleep(100);
            file.Dispose();

            string[] lines = File.ReadAllLines(path);
            Assert.Equal(2, lines.Length);
            Assert.Matches(@"^\d{4}\.\d{2}\.\d{2}-\d{2}:\d{2}:\d{2}\.\d{3}\tInfo\tTests\.File {10}\tfirst line$", lines[0]);
            Assert.EndsWith("\tsecond line", lines[1]);
            Assert.StartsWith(new string(' ', 23) + "\t", lines[1]);
            File.Delete(path);
        }

        [Fact]
        public void WithoutALoggingTypeTheErrorServiceGetsErrorsButNotInfo()
        {
            string reports = Path.Combine(Path.GetTempPath(), "unify-rollbar-" + Guid.NewGuid().ToString("N") + ".log");
            Environment.SetEnvironmentVariable("ROLLBAR_REPORT_FILE", reports);
            RollbarLogListener.LoggingType = "";
            var listener = new RollbarLogListener("token");
            var logger = LogManager.GetLogger("Tests.Rollbar");
            logger.AddListener(listener);
            try
            {
                logger.Info("quiet");
                logger.Error("broken");
                for (int i = 0; i < 50 && !(File.Exists(reports) && File.ReadAllText(reports).Contains("broken")); i++) Thread.Sleep(100);

                Assert.True(File.Exists(reports), "nothing was reported");
                string sent = File.ReadAllText(reports);
                Assert.Contains("\tError\t", sent);
                Assert.DoesNotContain("quiet", sent);
            }
            finally
            {
                listener.Dispose();
                Environment.SetEnvironmentVariable("ROLLBAR_REPORT_FILE", null);
            }
        }

        private static LogEventArgs Entry(string origin, LogKind kind, string message)
        {
            return new LogEventArgs(origin, null, kind, DateTime.Now, message);
        }
    }
}
