using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Interop.QBFC16;
using Interop.QBXMLRP2;
using UnifyController;
using UnifyDTO;
using UnifyUtility;

namespace UnifyTests
{
    /// <summary>
    /// A QuickBooks Desktop setting for one test: the queue-service replacement, a fresh copy of the sample company in
    /// a folder of its own, and the program's QuickBooks settings pointing at it.
    /// </summary>
    internal sealed class DesktopFixture : IDisposable
    {
        public const string Client = "ZGVtbw==";

        public DesktopFixture()
        {
            Server = new QueueServer();
            CompanyFile = Path.Combine(ChildProcess.NewFolder("company"), "Company.xml");
            File.Copy(Path.Combine(ChildProcess.BinFolder, "..", "stubs", "QuickBooks", "SampleCompany.xml"), CompanyFile);
            Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DB"));
            CommonUtility.URL = Server.Url;
            CommonUtility.ClientID = Client;
            CommonUtility.BaseVersion = "1";
            CommonUtility.CompanyFileName = CompanyFile;
            CommonUtility.CompanyFileMode = "2";
            CommonUtility.ENConnectionType = 1;
            CommonUtility.AuthFlag = "false";
        }

        public QueueServer Server { get; private set; }
        public string CompanyFile { get; private set; }

        /// <summary>
        /// The company file's records as they are now.
        /// </summary>
        public XElement Company
        {
            get { return XDocument.Load(CompanyFile).Root; }
        }

        /// <summary>
        /// Queues one job (RequestID and AppVersion filled in) and lets the program poll and carry it out.
        /// </summary>
        public MessageDTO Run(ExtensionResponse job)
        {
            job.RequestID = job.RequestID ?? Guid.NewGuid().ToString();
            job.AppVersion = CommonUtility.Appversion ?? "";
            Server.Queue(Client, job.RequestID, CommonUtility.covertObjectToJson(job));
            return new ExtensionController { deleShowBallonIcon = s => { } }.GetReqest(Client, 1);
        }

        /// <summary>
        /// What the program posted back for a method, in batch order.
        /// </summary>
        public List<ExtensionResponse> Results(string method)
        {
            return Server.Results(Client).Select(f => CommonUtility.convertJsonToObject<ExtensionResponse>(File.ReadAllText(f)))
                .Where(r => r.MethodName == method).OrderBy(r => r.BatchNumber).ToList();
        }

        /// <summary>
        /// A QBFC session on the company, as QBCommon opens one.
        /// </summary>
        public QBSessionManager OpenSession()
        {
            var session = new QBSessionManager();
            session.OpenConnection2("", "tests", ENConnectionType.ctLocalQBD);
            session.BeginSession(CompanyFile, ENOpenMode.omDontCare);
            return session;
        }

        /// <summary>
        /// Sends qbXML requests (…Rq elements) to the company through QBXMLRP2 and gives back the qbXML response.
        /// </summary>
        public XElement Request(string requests)
        {
            var processor = new RequestProcessor2();
            processor.OpenConnection2("", "tests", QBXMLRPConnectionType.localQBD);
            string ticket = processor.BeginSession(CompanyFile, QBFileMode.qbFileOpenDoNotCare);
            try
            {
                return XElement.Parse(processor.ProcessRequest(ticket, "<?xml version=\"1.0\"?><?qbxml version=\"13.0\"?><QBXML><QBXMLMsgsRq onError=\"stopOnError\">" + requests + "</QBXMLMsgsRq></QBXML>"));
            }
            finally
            {
                processor.EndSession(ticket);
                processor.CloseConnection();
            }
        }

        public void Dispose()
        {
            Server.Dispose();
        }
    }
}
