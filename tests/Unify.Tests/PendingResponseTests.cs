using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnifyController;
using UnifyDAO;
using UnifyDTO.Response;
using UnifyUtility;
using Xunit;

namespace UnifyTests
{
    public class PendingResponseTests
    {
        private static readonly ExtensionRequestDAO Store = new ExtensionRequestDAO();

        [Fact]
        public void ResultTheServiceCouldNotTakeIsReplayedOnceWhenItsJobComesAgain()
        {
            var controller = NewController();
            var stored = FailedPost(controller, "inv-1", "TXN-1");
            Assert.Equal("Pending", stored.Status);

            using (var server = new QueueServer())
            {
                CommonUtility.URL = server.Url;
                server.Queue("ZGVtbw==", "001", "{\"RequestID\":\"inv-1\",\"MethodName\":\"CreateInvoice\",\"AppVersion\":\"" + CommonUtility.Appversion + "\",\"RequestData\":\"not a request\"}");
                controller.GetReqest("ZGVtbw==", 1);

                string result = Assert.Single(server.Results("ZGVtbw=="));
                Assert.Contains("TXN-1", File.ReadAllText(result));
                Assert.Null(Store.getPendingRequest("inv-1"));

                controller.GetReqest("ZGVtbw==", 1);
                Assert.Single(server.Results("ZGVtbw=="));
            }
        }

        [Fact]
        public void DisconnectedMessageFromTheServiceClearsTheStore()
        {
            var controller = NewController();
            FailedPost(controller, "inv-2", "TXN-2");
            FailedPost(controller, "inv-3", "TXN-3");
            string disconnected = (string)typeof(ExtensionController).GetField("strDisconeecMsg", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(controller);

            using (var server = new QueueServer("\"DisconnectedMessage=" + disconnected + "\""))
            {
                CommonUtility.URL = server.Url;
                server.Queue("ZGVtbw==", "001", "{\"RequestID\":\"disc-2\",\"MethodName\":\"DisconnectQuickBooks\",\"AppVersion\":\"" + CommonUtility.Appversion + "\"}");
                server.Queue("ZGVtbw==", "002", "{\"RequestID\":\"inv-2\",\"MethodName\":\"CreateInvoice\",\"AppVersion\":\"" + CommonUtility.Appversion + "\"}");
                controller.GetReqest("ZGVtbw==", 1);

                Assert.Empty(Store.getAllRequests());
                Assert.Single(server.Results("ZGVtbw=="), f => f.Contains("_DisconnectQuickBooks_"));
                Assert.DoesNotContain(server.Results("ZGVtbw=="), f => f.Contains("_CreateInvoice_"));
            }
        }

        private static ExtensionController NewController()
        {
            Directory.CreateDirectory(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "DB"));
            foreach (var row in Store.getAllRequests()) Store.Delete(row.Id);
            CommonUtility.ClientID = "ZGVtbw==";
            CommonUtility.Appversion = "1.3.0.0";
            return new ExtensionController { deleShowBallonIcon = s => { } };
        }

        /// <summary>
        /// Posts a transaction result while the service can't be reached.
        /// </summary>
        private static UnifyDTO.PendingRequest FailedPost(ExtensionController controller, string requestID, string txnID)
        {
            CommonUtility.URL = "http://127.0.0.1:1/api/{0}";
            var result = new List<QBDOrderTransactionResponse> { new QBDOrderTransactionResponse { QBDTransactioID = txnID } };
            Assert.True(controller.PostTrsactionResonse(result, 1, "CreateInvoice", new ExtensionResponse { RequestID = requestID }).Status);
            return Store.getPendingRequest(requestID);
        }
    }
}
