using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnifyAutoUpdateLib;
using UnifyController;
using UnifyDAO;
using UnifyUtility;
using Xunit;

namespace UnifyTests
{
    public class UpgradeStateTests
    {
        [Fact]
        public void UpgradeRecordMovesOneStateAPollAndReportsToTheService()
        {
            using (var server = new QueueServer())
            {
                Directory.CreateDirectory(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "DB"));
                var store = new ExtensionRequestDAO();
                foreach (var row in store.getAllRequests()) store.Delete(row.Id);
                CommonUtility.URL = server.Url;
                CommonUtility.ClientID = "ZGVtbw==";
                CommonUtility.Appversion = "1.3.0.0";
                var balloons = new List<string>();
                var controller = new ExtensionController { deleShowBallonIcon = s => balloons.Add(CommonUtility.Ballonmsg) };
                string job = "{\"RequestID\":\"up-1\",\"MethodName\":\"DownloadCustomer\",\"AppVersion\":\"9.9.0.0\",\"AppURL\":\"http://127.0.0.1/files/UnifyExtensionPatch.zip\"}";
                var states = new List<string>();
                for (int poll = 0; poll < 5; poll++)
                {
                    server.Queue("ZGVtbw==", "001", job);
                    balloons.Clear();
                    Assert.Null(controller.GetReqest("ZGVtbw==", 1));
                    states.Add(store.getPendingRequest("Upgrade").Status + ":" + balloons.Last());
                }
                Assert.Equal(new[] { "pending:UpgradeRequest", "Error:UpgradeRequest", "Error1:DownloadInstaller", "SentMail:Request successfully downloaded", "SentMail:Request successfully downloaded" }, states);
                Assert.Equal("9.9.0.0", ExtensionController.upgradeRequest.UnifyVersion);
                string error = Assert.Single(server.Results("ZGVtbw=="), f => f.Contains("_UpgradeRequest_"));
                Assert.Contains("\"ResponseMessage\":\"Error\"", File.ReadAllText(error));

                store.Update(new UnifyDTO.PendingRequest { Id = store.getPendingRequest("Upgrade").Id, RequestID = "Upgrade", Response = "9.9.0.0", Status = "Error1" });
                CommonUtility.Appversion = "9.9.0.0";
                server.Queue("ZGVtbw==", "001", job);
                controller.GetReqest("ZGVtbw==", 1);
                Assert.Null(store.getPendingRequest("Upgrade"));
                Assert.Contains(server.Results("ZGVtbw=="), f => f.Contains("_UpgradeRequest_") && File.ReadAllText(f).Contains("\"ResponseMessage\":\"Success\""));
            }
        }

        [Fact]
        public void PullsGoOnAfterAnUpgradeThatDidNotEndTheProgram()
        {
            using (var server = new QueueServer())
            {
                CommonUtility.URL = server.Url;
                CommonUtility.ClientID = "ZGVtbw==";
                var balloons = new List<string>();
                var controller = new ExtensionController { deleShowBallonIcon = s => balloons.Add(CommonUtility.Ballonmsg) };
                AutoUpdater.IsAutoUpdating = true;
                try
                {
                    controller.GetReqest("ZGVtbw==", 1);
                    controller.GetReqest("ZGVtbw==", 1);
                }
                finally
                {
                    AutoUpdater.IsAutoUpdating = false;
                }
                Assert.Equal(2, balloons.Count(b => b == "Request successfully downloaded"));
            }
        }
    }
}
