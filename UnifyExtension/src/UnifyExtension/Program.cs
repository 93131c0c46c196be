using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using UnifyUtility;
using UnifyUtility.Logging;

namespace UnifyExtension
{
    public static class Program
    {
        public const string SettingsFileName = "apiconfig.xml";

        [STAThread]
        static void Main()
        {
            string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            XElement settings = Prepare(baseDirectory);
            LogFile logFile = new LogFile(Path.Combine(baseDirectory, "ErrorLog", "UnifyExtension.log"));
            LogManager.GetLogger().AddListener(logFile);
            LogManager.GetLogger().AddListener(new RollbarLogListener((string)settings.Element("RollbarToken") ?? ""));
            try
            {
                Application.EnableVisualStyles();
                Application.Run(new MainForm());
            }
            finally
            {
                ApplicationEnvironment.ReleaseWorkflowSemaphore();
                logFile.Dispose();
            }
        }

        /// <summary>
        /// Reads the settings file, one element a setting, into the CommonUtility field of the same
        /// name (elements that name no field are left to their readers), and makes the folders the
        /// program writes to.
        /// </summary>
        public static XElement Prepare(string baseDirectory)
        {
            Directory.CreateDirectory(Path.Combine(baseDirectory, "DB"));
            Directory.CreateDirectory(Path.Combine(baseDirectory, "ErrorLog"));
            CommonUtility.Appversion = typeof(Program).Assembly.GetName().Version.ToString();
            XElement settings = XDocument.Load(Path.Combine(baseDirectory, SettingsFileName)).Root;
            foreach (XElement setting in settings.Elements())
            {
                FieldInfo field = typeof(CommonUtility).GetField(setting.Name.LocalName, BindingFlags.Public | BindingFlags.Static);
                if (field != null && !field.IsLiteral)
                    field.SetValue(null, Convert.ChangeType(setting.Value.Trim(), field.FieldType, CultureInfo.InvariantCulture));
            }
            return settings;
        }

        /// <summary>
        /// Keeps the client id the service gave at sign-in, so that the next start polls at once.
        /// </summary>
        public static void SaveClientID(string baseDirectory)
        {
            string path = Path.Combine(baseDirectory, SettingsFileName);
            XDocument document = XDocument.Load(path);
            document.Root.SetElementValue("ClientID", CommonUtility.ClientID);
            document.Save(path);
        }
    }
}
