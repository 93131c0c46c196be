using System;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Microsoft.VisualBasic.FileIO;
using Newtonsoft.Json;
using UnifyUtility.Logging;

namespace UnifyUtility
{
    /// <summary>
    /// The program's settings and the helpers every part shares. The settings are static and are
    /// loaded by the main program before anything else runs; the web call is an instance method.
    /// Its static initialisation must not use LogManager, which reads the logger names from here.
    /// </summary>
    public class CommonUtility
    {
        public const string LoggerNameSystem = "System";
        public const string LoggerNameTodaysLog = "TodaysLog";
        public const string LoggerNameAutoUpdater = "AutoUpdater";

        /// <summary>
        /// Queue-service address with a {0} placeholder for the endpoint name.
        /// </summary>
        public static string URL;
        public static string ClientID;
        public static string AppKey;
        public static string MachineID = "";
        public static string Email;
        public static string Ballonmsg;
        public static string Appversion;

        public static string BaseVersion;
        public static string CompanyFileName;
        public static string CompanyFileMode;
        public static int ENConnectionType;
        public static string AuthFlag;
        public static string ServerName;
        public static string POSStoreNo;
        public static int VersionPOS;
        public static string SecurityProtocol;
        public static bool IsShowNotification;
        public static string RemoveLogTime;
        public static bool IsStoreEnable;

        public static string Loggerpath = "";
        public static double QBXMLVerion;
        public static bool DoNotUseOtherField;
        public static bool IsDownloadCustomerOnlyFromToday;
        public static bool IsDownloadItemsFromScratch;
        public static bool IsSetBuildAssemblyDateAs;
        public static string SearchAndDeleteTransaction = "";
        public static string SearchTransactionBy = "";

        public static string covertObjectToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        /// <summary>
        /// Gives default(T) for empty or unreadable text; callers test for null.
        /// </summary>
        public static T convertJsonToObject<T>(string json)
        {
            if (string.IsNullOrWhiteSpace(json)) return default(T);
            try
            {
                return JsonConvert.DeserializeObject<T>(json);
            }
            catch (JsonException)
            {
                return default(T);
            }
        }

        /// <summary>
        /// GZip of the UTF-8 text, as Base64, so that it can travel inside a JSON string.
        /// </summary>
        public static string Compress(string text)
        {
            byte[] data = Encoding.UTF8.GetBytes(text ?? "");
            using (MemoryStream output = new MemoryStream())
            {
                using (GZipStream zip = new GZipStream(output, CompressionMode.Compress))
                {
                    zip.Write(data, 0, data.Length);
                }
                return Convert.ToBase64String(output.ToArray());
            }
        }

        public static string Decompress(string text)
        {
            if (string.IsNullOrEmpty(text)) return text;
            using (GZipStream zip = new GZipStream(new MemoryStream(Convert.FromBase64String(text)), CompressionMode.Decompress))
            using (StreamReader reader = new StreamReader(zip, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// The service issues the client id as the Base64 form of the user name; text that is not
        /// Base64 is given back as it is.
        /// </summary>
        public static string Decrypt(string text)
        {
            if (string.IsNullOrEmpty(text)) return text;
            try
            {
                return Encoding.UTF8.GetString(Convert.FromBase64String(text));
            }
            catch (FormatException)
            {
                return text;
            }
        }

        /// <summary>
        /// A stable id of this machine, kept in MachineID.
        /// </summary>
        public static string GetUniqueMachineID()
        {
            using (SHA256 sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "|" + Environment.OSVersion.Platform));
                MachineID = BitConverter.ToString(hash, 0, 16).Replace("-", "");
            }
            return MachineID;
        }

        public static string CyrillicToLatinEnglish(string text)
        {
            return UnifyDTO.UtilityFunctions.CyrillicToLatinEnglish(text);
        }

        /// <summary>
        /// True when the service offers a newer version than the one running.
        /// </summary>
        public static bool isUpgradeAvailable(string appVersion)
        {
            Version offered, running;
            if (string.IsNullOrWhiteSpace(appVersion) || !Version.TryParse(appVersion.Trim(), out offered)) return false;
            string current = string.IsNullOrWhiteSpace(Appversion) ? System.Reflection.Assembly.GetEntryAssembly()?.GetName().Version?.ToString() : Appversion;
            return Version.TryParse(current ?? "", out running) && offered > running;
        }

        /// <summary>
        /// True when the QuickBooks SDK runtime (QBFC) can't be loaded by this program.
        /// </summary>
        public static bool RequiersInstallation_MergeModule()
        {
            return Type.GetType("Interop.QBFC16.QBSessionManager, UnifyAccounting") == null;
        }

        /// <summary>
        /// The SDK runtime ships inside UnifyAccounting here; there is no installer to run.
        /// </summary>
        public static void ReInstall_MergeModule()
        {
            LogManager.GetLogger().Warning("The QuickBooks SDK runtime is missing and can't be installed by this program.");
        }

        public static void DelayTask(int milliseconds)
        {
            Thread.Sleep(milliseconds);
        }

        /// <summary>
        /// True when the file exists and can't be opened for exclusive use.
        /// </summary>
        public static bool IsFileLocked(FileInfo file)
        {
            if (!file.Exists) return false;
            try
            {
                using (file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
                return false;
            }
            catch (IOException)
            {
                return true;
            }
            catch (UnauthorizedAccessException)
            {
                return true;
            }
        }

        public static DataTable ReadCsvFile(string path)
        {
            DataTable table = new DataTable();
            using (TextFieldParser parser = new TextFieldParser(path))
            {
                parser.SetDelimiters(",");
                parser.HasFieldsEnclosedInQuotes = true;
                if (parser.EndOfData) return table;
                foreach (string column in parser.ReadFields())
                    table.Columns.Add(column);
                while (!parser.EndOfData)
                    table.Rows.Add(parser.ReadFields());
            }
            return table;
        }

        public static string ConvertJasonToXml(string json, string rootName)
        {
            return JsonConvert.DeserializeXmlNode(json, rootName).OuterXml;
        }

        /// <summary>
        /// Sends the request and gives back the reply text; a GET carries no body.
        /// </summary>
        public string postToWebExtension(string url, string body, bool shouldCompress, string method)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = method;
            request.ContentType = "application/json";
            if (!string.Equals(method, "GET", StringComparison.OrdinalIgnoreCase))
            {
                byte[] data = Encoding.UTF8.GetBytes(body ?? "");
                request.ContentLength = data.Length;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
            }
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
