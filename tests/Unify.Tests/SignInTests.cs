using System.Collections.Generic;
using System.Linq;
using ExtensionService;
using UnifyUtility;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace UnifyTests
{
    public class SignInTests
    {
        [Fact]
        public void SignInStoresTheClientOrShowsTheServiceRefusal()
        {
            using (var server = new QueueServer())
            {
                CommonUtility.URL = server.Url;
                CommonUtility.ClientID = null;

                var refused = new Unify().CheckConnection("demo", "wrong", 0);
                Assert.False(refused.Status);
                Assert.Equal("Invalid username or password.", refused.Message);
                Assert.Null(CommonUtility.ClientID);

                var accepted = new Unify().CheckConnection("demo", "demo123", 0);
                Assert.True(accepted.Status);
                Assert.Equal("ZGVtbw==", CommonUtility.ClientID);
                Assert.Equal("demo-secret", CommonUtility.AppKey);
                Assert.Equal("demo", CommonUtility.Decrypt(CommonUtility.ClientID));
            }
        }

        [Fact]
        public void CompressedJobArrivesWithItsRequestDataExpanded()
        {
            using (var server = new QueueServer())
            {
                CommonUtility.URL = server.Url;
                CommonUtility.ClientID = "ZGVtbw==";
                string data = "{\"TransactionToCreate\":[{\"OrderPostDetail\":\"äöü \\\"quoted\\\"\"}]}";
                server.Queue("ZGVtbw==", "job1", CommonUtility.covertObjectToJson(new ExtensionResponse { RequestID = "r1", MethodName = "CreateInvoice", IsCompress_New = true, RequestData = data }));

                var jobs = CommonUtility.convertJsonToObject<List<ExtensionResponse>>(new Unify().GetRequest("ZGVtbw==", false));

                var job = Assert.Single(jobs);
                Assert.Equal("r1", job.RequestID);
                Assert.Equal(data, job.RequestData);
                Assert.Equal(data, CommonUtility.Decompress(CommonUtility.Compress(data)));
            }
        }

        [Fact]
        public void JsonHelpersGiveNullForAMalformedReply()
        {
            Assert.Null(CommonUtility.convertJsonToObject<UnifyResponse>("<html>Bad gateway</html>"));
            Assert.Null(CommonUtility.convertJsonToObject<List<ExtensionResponse>>("[{\"RequestID\":"));
            Assert.Null(CommonUtility.convertJsonToObject<UnifyResponse>(""));
            Assert.Null(CommonUtility.Decompress(null));
        }
    }
}
