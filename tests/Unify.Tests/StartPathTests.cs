using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using UnifyExtension;
using UnifyUtility;
using UnifyUtility.Logging;
using Xunit;

namespace UnifyTests
{
    public class StartPathTests
    {
        [Fact]
        public void SettingsSignInAndOnePollThatShowsTheJobsBalloons()
        {
            using (var server = new QueueServer())
            using (var balloons = new LogMemoryBuffer(100))
            {
                string home = AppDomain.CurrentDomain.BaseDirectory;
                XDocument settings = XDocument.Load(Path.Combine(ChildProcess.BinFolder, Program.SettingsFileName));
                settings.Root.Element("URL").Value = server.Url;
                settings.Save(Path.Combine(home, Program.SettingsFileName));
                CommonUtility.ClientID = null;
                CommonUtility.ENConnectionType = 0;

                Program.Prepare(home);

                Assert.Equal(server.Url, CommonUtility.URL);
                Assert.Equal(1, CommonUtility.ENConnectionType);
                Assert.True(CommonUtility.IsShowNotification);
                Assert.True(Directory.Exists(Path.Combine(home, "DB")));

                LogManager.GetLogger().AddListener(balloons);
                server.Queue("ZGVtbw==", "001", "{\"RequestID\":\"disc-1\",\"MethodName\":\"DisconnectQuickBooks\",\"AppVersion\":\"" + CommonUtility.Appversion + "\"}");
                using (var form = new MainForm())
                {
                    form.Show();
                    var refused = form.SignIn("demo", "wrong");
                    Assert.False(refused.Status);
                    Assert.Equal("Invalid username or password.", refused.Message);

                    Assert.True(form.SignIn("demo", "demo123").Status);
                    for (int i = 0; i < 100 && !balloons.Items.Any(b => b.Message == "Balloon: DisconnectQuickBooks"); i++) Thread.Sleep(100);
                }
                string result = Assert.Single(server.Results("ZGVtbw=="));
                Assert.Contains("\"MethodName\":\"DisconnectQuickBooks\"", File.ReadAllText(result));
                var shown = balloons.Items.Select(b => b.Message).Where(m => m.StartsWith("Balloon: ")).ToList();
                Assert.StartsWith("Balloon: Start getting Request from", shown[0]);
                Assert.Equal("Balloon: Request successfully downloaded", shown[1]);
                Assert.Equal("Balloon: DisconnectQuickBooks", shown.Last());
                LogManager.GetLogger().RemoveListener(balloons);
            }
        }
    }
}
