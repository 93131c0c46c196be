// A local replacement for the remote queue service, written from the client's calls
// (ExtensionService/src/Unify.cs and the job handling in UnifyController). It signs users
// in from its users file, hands out the job files queued in its jobs folder and stores the posted
// results in its results folder. See README.md beside this folder's csproj for the layout.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using UnifyDTO;
using UnifyUtility;

namespace QueueService
{
    /// <summary>
    /// One entry of data/users.json.
    /// </summary>
    public class QueueUser
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public string ClientID { get; set; }
        public string ClientSecret { get; set; }
    }

    public static class Program
    {
        static string dataFolder;
        static int jobsPerPoll = 10;
        static int retrySeconds = 60;
        static string disconnectedMessage;

        /// <summary>
        /// Job file -> when it was last handed out. A job stays queued until its result arrives,
        /// but is offered again only after retrySeconds, so a poll that asks for more at once
        /// does not get the same jobs back.
        /// </summary>
        static readonly Dictionary<string, DateTime> handedOut = new Dictionary<string, DateTime>();

        /// <summary>
        /// Results of these jobs come back under a new RequestID or none, so nothing can mark
        /// them done: they are done once handed out.
        /// </summary>
        static readonly string[] oneShotMethods = { "ConnectToQuickBook", "UpgradeRequest" };

        public static void Main(string[] args)
        {
            // Arguments: an optional settings file, then key=value pairs that override it.
            Dictionary<string, string> settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string settingsFile = args.FirstOrDefault(a => !a.Contains("=")) ?? "QueueService.settings";
            string baseFolder = Directory.GetCurrentDirectory();
            if (File.Exists(settingsFile))
            {
                baseFolder = Path.GetDirectoryName(Path.GetFullPath(settingsFile));
                ReadSettings(File.ReadAllLines(settingsFile), settings);
            }
            ReadSettings(args.Where(a => a.Contains("=")), settings);

            string port = Setting(settings, "Port", "8085");
            dataFolder = Path.Combine(baseFolder, Setting(settings, "DataFolder", "data"));
            jobsPerPoll = int.Parse(Setting(settings, "JobsPerPoll", "10"));
            retrySeconds = int.Parse(Setting(settings, "RetrySeconds", "60"));
            disconnectedMessage = Setting(settings, "DisconnectedMessage", "User is disconnected from QuickBooks.");
            foreach (string sub in new[] { "jobs", "results", "done", "files", "disconnected" })
            {
                Directory.CreateDirectory(Path.Combine(dataFolder, sub));
            }

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("Queue service on http://127.0.0.1:{0}/api/{{0}}, data in {1}", port, dataFolder);
            while (true)
            {
                Handle(listener.GetContext());
            }
        }

        static void ReadSettings(IEnumerable<string> lines, Dictionary<string, string> settings)
        {
            foreach (string line in lines)
            {
                int eq = line.IndexOf('=');
                if (eq > 0 && !line.TrimStart().StartsWith("#"))
                {
                    settings[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                }
            }
        }

        static string Setting(Dictionary<string, string> settings, string key, string fallback)
        {
            string value;
            return settings.TryGetValue(key, out value) && value != "" ? value : fallback;
        }

        static void Handle(HttpListenerContext ctx)
        {
            HttpListenerRequest req = ctx.Request;
            string path = req.Url.AbsolutePath;
            int code = 200;
            string note = "";
            byte[] reply;
            string contentType = "application/json; charset=utf-8";
            try
            {
                string body = new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd();
                string clientID = req.QueryString["clientID"];
                if (req.HttpMethod == "GET" && path.StartsWith("/files/", StringComparison.OrdinalIgnoreCase))
                {
                    string file = Path.Combine(dataFolder, "files", Path.GetFileName(Uri.UnescapeDataString(path.Substring(7))));
                    if (File.Exists(file))
                    {
                        reply = File.ReadAllBytes(file);
                        contentType = "application/octet-stream";
                        note = reply.Length + " bytes";
                    }
                    else
                    {
                        code = 404;
                        reply = Encoding.UTF8.GetBytes("Not found");
                    }
                }
                else if (req.HttpMethod == "POST" && path.Equals("/api/user", StringComparison.OrdinalIgnoreCase))
                {
                    reply = Json(SignIn(body, out note));
                }
                else if (req.HttpMethod == "GET" && path.Equals("/api/ExtensionData", StringComparison.OrdinalIgnoreCase))
                {
                    reply = req.QueryString["ParentRequestID"] != null
                        ? Json(Children(clientID, req.QueryString["ParentRequestID"], req.QueryString["requestBatchIDConsolidation"], out note))
                        : Json(Poll(clientID, out note));
                }
                else if (req.HttpMethod == "POST" && path.Equals("/api/ExtensionData", StringComparison.OrdinalIgnoreCase))
                {
                    reply = Json(StoreResult(clientID, body, out note));
                }
                else
                {
                    code = 404;
                    reply = Encoding.UTF8.GetBytes("Not found");
                }
            }
            catch (Exception ex)
            {
                code = 500;
                note = ex.Message;
                reply = Encoding.UTF8.GetBytes(ex.Message);
            }
            ctx.Response.StatusCode = code;
            ctx.Response.ContentType = contentType;
            ctx.Response.ContentLength64 = reply.Length;
            ctx.Response.OutputStream.Write(reply, 0, reply.Length);
            ctx.Response.Close();
            Console.WriteLine("{0:HH:mm:ss} {1} {2} -> {3} {4}", DateTime.Now, req.HttpMethod, req.Url.PathAndQuery, code, note);
        }

        static byte[] Json(object value)
        {
            return Encoding.UTF8.GetBytes(CommonUtility.covertObjectToJson(value));
        }

        static List<QueueUser> LoadUsers()
        {
            string file = Path.Combine(dataFolder, "users.json");
            return (File.Exists(file) ? CommonUtility.convertJsonToObject<List<QueueUser>>(File.ReadAllText(file)) : null) ?? new List<QueueUser>();
        }

        static AuthenticateResponse SignIn(string body, out string note)
        {
            AuthenticateRequest auth = CommonUtility.convertJsonToObject<AuthenticateRequest>(body);
            QueueUser user = auth == null ? null : LoadUsers().FirstOrDefault(u =>
                string.Equals(u.UserName, auth.Username, StringComparison.OrdinalIgnoreCase) && u.Password == auth.Password);
            AuthenticateResponse res = new AuthenticateResponse();
            res.ResponseTime = DateTime.Now.ToString("s");
            if (user == null)
            {
                res.Status = 1;
                res.ResponseMessage = "Invalid username or password.";
                note = "refused " + (auth == null ? "(unreadable body)" : auth.Username);
            }
            else
            {
                res.ClientID = user.ClientID;
                res.ClientSecret = user.ClientSecret;
                res.ResponseMessage = "Signed in successfully.";
                File.Delete(Path.Combine(dataFolder, "disconnected", SafeName(user.ClientID)));
                note = "signed in " + user.UserName;
            }
            return res;
        }

        /// <summary>
        /// Names may come from client data, so characters a file name cannot hold become '_'.
        /// </summary>
        static string SafeName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return "none";
            }
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                name = name.Replace(c, '_');
            }
            return name;
        }

        /// <summary>
        /// The client's queued jobs (file -> job), in file name order.
        /// </summary>
        static List<KeyValuePair<string, ExtensionResponse>> Queued(string clientID)
        {
            List<KeyValuePair<string, ExtensionResponse>> jobs = new List<KeyValuePair<string, ExtensionResponse>>();
            string folder = Path.Combine(dataFolder, "jobs", SafeName(clientID));
            if (clientID == null || !Directory.Exists(folder))
            {
                return jobs;
            }
            foreach (string file in Directory.GetFiles(folder, "*.json").OrderBy(f => f, StringComparer.Ordinal))
            {
                ExtensionResponse job = CommonUtility.convertJsonToObject<ExtensionResponse>(File.ReadAllText(file));
                if (job == null)
                {
                    Console.WriteLine("Skipped unreadable job file " + file);
                    continue;
                }
                jobs.Add(new KeyValuePair<string, ExtensionResponse>(file, job));
            }
            return jobs;
        }

        /// <summary>
        /// Job files hold RequestData as plain text; one with IsCompress_New true is sent compressed.
        /// </summary>
        static ExtensionResponse Outgoing(ExtensionResponse job)
        {
            if (job.IsCompress_New && !string.IsNullOrEmpty(job.RequestData))
            {
                job.RequestData = CommonUtility.Compress(job.RequestData);
            }
            return job;
        }

        static void MoveToDone(string clientID, string file)
        {
            string folder = Path.Combine(dataFolder, "done", SafeName(clientID));
            Directory.CreateDirectory(folder);
            string target = Path.Combine(folder, Path.GetFileName(file));
            File.Delete(target);
            File.Move(file, target);
            handedOut.Remove(file);
        }

        static List<ExtensionResponse> Poll(string clientID, out string note)
        {
            List<KeyValuePair<string, ExtensionResponse>> jobs = Queued(clientID);
            // Of a consolidation's batches only the lowest RequestBatchID goes out in a poll; the
            // client fetches the others with the consolidation GET.
            List<KeyValuePair<string, ExtensionResponse>> due = jobs.Where(j => string.IsNullOrEmpty(j.Value.ParentRequestID)
                    || !jobs.Any(o => o.Value.ParentRequestID == j.Value.ParentRequestID && o.Value.RequestBatchID < j.Value.RequestBatchID))
                .Where(j => !handedOut.TryGetValue(j.Key, out DateTime since) || (DateTime.Now - since).TotalSeconds >= retrySeconds)
                .ToList();
            List<KeyValuePair<string, ExtensionResponse>> sent = due.Take(jobsPerPoll).ToList();
            foreach (KeyValuePair<string, ExtensionResponse> job in sent)
            {
                if (string.IsNullOrEmpty(job.Value.RequestID) || oneShotMethods.Contains(job.Value.MethodName))
                {
                    MoveToDone(clientID, job.Key);
                }
                else
                {
                    handedOut[job.Key] = DateTime.Now;
                }
            }
            List<ExtensionResponse> reply = sent.Select(j => Outgoing(j.Value)).ToList();
            if (reply.Count > 0)
            {
                reply[0].RemainingRequestCount = due.Count - reply.Count;
            }
            note = reply.Count + " job(s), " + (due.Count - reply.Count) + " remaining";
            return reply;
        }

        static List<ExtensionResponse> Children(string clientID, string parentRequestID, string listedBatchIDs, out string note)
        {
            string[] listed = (listedBatchIDs ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).ToArray();
            List<ExtensionResponse> reply = Queued(clientID)
                .Where(j => j.Value.ParentRequestID == parentRequestID && !listed.Contains(j.Value.RequestBatchID.ToString()))
                .Select(j => Outgoing(j.Value))
                .ToList();
            note = reply.Count + " child batch(es)";
            return reply;
        }

        static UnifyResponse StoreResult(string clientID, string body, out string note)
        {
            UnifyResponse res = new UnifyResponse();
            ExtensionResponse result = CommonUtility.convertJsonToObject<ExtensionResponse>(body);
            res.RequestID = result == null ? null : result.RequestID;
            if (clientID == null || !LoadUsers().Any(u => u.ClientID == clientID))
            {
                res.Message = "Unknown clientID.";
            }
            else if (result == null)
            {
                res.Message = "The body is not a readable ExtensionResponse.";
            }
            else if (File.Exists(Path.Combine(dataFolder, "disconnected", SafeName(clientID))))
            {
                res.Message = disconnectedMessage;
            }
            else
            {
                try
                {
                    if (result.IsCompress_New && !string.IsNullOrEmpty(result.RequestData))
                    {
                        result.RequestData = CommonUtility.Decompress(result.RequestData);
                    }
                }
                catch (Exception)
                {
                    res.Message = "RequestData could not be decompressed.";
                }
            }
            if (res.Message != null)
            {
                note = res.Message;
                return res;
            }

            string folder = Path.Combine(dataFolder, "results", SafeName(clientID));
            Directory.CreateDirectory(folder);
            string name = DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + "_" + SafeName(result.MethodName) + "_"
                + SafeName(result.RequestID) + "_" + result.BatchNumber + ".json";
            File.WriteAllText(Path.Combine(folder, name), CommonUtility.covertObjectToJson(result));
            res.Status = true;
            res.Message = "Result stored.";
            note = "stored " + name;
            // The client has disconnected from QuickBooks: its later results are refused until it
            // signs in again.
            if (result.MethodName == "DisconnectQuickBooks")
            {
                File.WriteAllText(Path.Combine(dataFolder, "disconnected", SafeName(clientID)), result.RequestID ?? "");
            }

            // The job is done when its own result arrives: same RequestID and MethodName (a
            // transaction also posts the customers and items it created under its RequestID).
            // A finished consolidation takes its child batches along.
            List<KeyValuePair<string, ExtensionResponse>> jobs = Queued(clientID);
            foreach (KeyValuePair<string, ExtensionResponse> job in jobs.Where(j => !string.IsNullOrEmpty(result.RequestID)
                && j.Value.RequestID == result.RequestID && j.Value.MethodName == result.MethodName).ToList())
            {
                foreach (KeyValuePair<string, ExtensionResponse> done in jobs.Where(j => j.Key == job.Key
                    || (!string.IsNullOrEmpty(job.Value.ParentRequestID) && j.Value.ParentRequestID == job.Value.ParentRequestID)))
                {
                    if (File.Exists(done.Key))
                    {
                        MoveToDone(clientID, done.Key);
                        note += ", done " + Path.GetFileName(done.Key);
                    }
                }
            }
            return res;
        }
    }
}
