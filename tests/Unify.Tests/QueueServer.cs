using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace UnifyTests
{
    /// <summary>
    /// The queue-service replacement, started on a free port with a data folder of its own.
    /// </summary>
    internal sealed class QueueServer : IDisposable
    {
        private readonly Process m_Process;

        public QueueServer(params string[] settings)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            DataFolder = ChildProcess.NewFolder("queue");
            string sample = Path.Combine(ChildProcess.BinFolder, "..", "stubs", "QueueService");
            File.WriteAllBytes(Path.Combine(DataFolder, "users.json"), File.ReadAllBytes(Path.Combine(sample, "data", "users.json")));
            m_Process = ChildProcess.Start(Path.Combine("QueueService", "QueueService.exe"),
                "\"" + Path.Combine(sample, "QueueService.settings") + "\" Port=" + Port + " DataFolder=\"" + DataFolder + "\" RetrySeconds=0 " + string.Join(" ", settings), DataFolder);
            for (int i = 0; i < 100; i++)
            {
                try { using (new TcpClient("127.0.0.1", Port)) return; }
                catch (SocketException) { Thread.Sleep(100); }
            }
            throw new InvalidOperationException("The queue service did not start.");
        }

        public int Port { get; private set; }
        public string DataFolder { get; private set; }
        public string Url { get { return "http://127.0.0.1:" + Port + "/api/{0}"; } }

        /// <summary>
        /// Queues one job (an ExtensionResponse as JSON) for the client.
        /// </summary>
        public void Queue(string clientId, string name, string job)
        {
            string folder = Path.Combine(DataFolder, "jobs", clientId);
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, name + ".json"), job);
        }

        public string[] Results(string clientId)
        {
            string folder = Path.Combine(DataFolder, "results", clientId);
            return Directory.Exists(folder) ? Directory.GetFiles(folder) : new string[0];
        }

        public void Dispose()
        {
            if (!m_Process.HasExited) m_Process.Kill();
            m_Process.Dispose();
        }
    }
}
