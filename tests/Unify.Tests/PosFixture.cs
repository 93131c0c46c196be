using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnifyController;
using UnifyDTO;
using UnifyUtility;

namespace UnifyTests
{
    /// <summary>
    /// A QuickBooks Point of Sale setting for one test: the queue-service replacement, a fresh copy of the sample store
    /// in a folder of its own, and the program's POS settings pointing at it.
    /// </summary>
    internal sealed class PosFixture : IDisposable
    {
        public const string Client = "ZGVtbw==";

        public PosFixture(string storeNo = "1")
        {
            Server = new QueueServer();
            StoreFile = Path.Combine(ChildProcess.NewFolder("pos"), "Store.xml");
            File.Copy(Path.Combine(ChildProcess.BinFolder, "..", "stubs", "QuickBooks", "SamplePOSStore.xml"), StoreFile);
            Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DB"));
            CommonUtility.URL = Server.Url;
            CommonUtility.ClientID = Client;
            CommonUtility.BaseVersion = "6";
            CommonUtility.ServerName = "localhost";
            CommonUtility.CompanyFileName = StoreFile;
            CommonUtility.CompanyFileMode = "2";
            CommonUtility.ENConnectionType = 1;
            CommonUtility.AuthFlag = "false";
            CommonUtility.VersionPOS = 12;
            CommonUtility.POSStoreNo = storeNo;
        }

        public QueueServer Server { get; private set; }
        public string StoreFile { get; private set; }
        public List<string> Balloons { get; } = new List<string>();

        /// <summary>
        /// The store's records as they are now.
        /// </summary>
        public XElement Store
        {
            get { return XDocument.Load(StoreFile).Root; }
        }

        public XElement Item(string alu)
        {
            return Store.Elements("ItemInventoryRet").Single(i => (string)i.Element("ALU") == alu);
        }

        /// <summary>
        /// Queues the jobs (RequestID, if not set, and AppVersion filled in) and lets the program poll once and carry them out.
        /// </summary>
        public MessageDTO Run(params ExtensionResponse[] jobs)
        {
            foreach (ExtensionResponse job in jobs)
            {
                job.RequestID = job.RequestID ?? Guid.NewGuid().ToString();
                job.AppVersion = CommonUtility.Appversion ?? "";
                Server.Queue(Client, job.RequestID, CommonUtility.covertObjectToJson(job));
            }
            return new ExtensionController { deleShowBallonIcon = s => Balloons.Add(CommonUtility.Ballonmsg) }.GetReqest(Client, 1);
        }

        /// <summary>
        /// What the program posted back for a method, read as T, in the order posted.
        /// </summary>
        public List<T> Results<T>(string method)
        {
            return Server.Results(Client).OrderBy(f => f).Select(f => CommonUtility.convertJsonToObject<ExtensionResponse>(File.ReadAllText(f)))
                .Where(r => r.MethodName == method).Select(r => CommonUtility.convertJsonToObject<T>(r.RequestData)).ToList();
        }

        public void Dispose()
        {
            Server.Dispose();
        }
    }
}
