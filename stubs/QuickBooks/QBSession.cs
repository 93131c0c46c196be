// Stand-in for QuickBooks Desktop's two SDK entry points, written from the project's calls (UnifyAccounting
// QBCommon*.cs): QBFC16's QBSessionManager and QBXMLRP2's RequestProcessor2. A session opens the company file that
// CompanyFileName names (stubs/QuickBooks/QBCompanyFile.cs); both hand their requests as qbXML to the same processor.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Interop.QBFC16
{
    public class QBSessionManager
    {
        private string m_File;  // the company file of the open session

        public void OpenConnection(string AppID, string AppName) { }

        public void OpenConnection2(string AppID, string AppName, ENConnectionType connType) { }

        public void BeginSession(string qbFile, ENOpenMode openMode)
        {
            m_File = QBCompanyFile.Open(qbFile, (int)openMode);
        }

        public IMsgSetRequest CreateMsgSetRequest(string Country, short qbXMLMajorVersion, short qbXMLMinorVersion)
        {
            return QBNode.NewRequest(qbXMLMajorVersion, qbXMLMinorVersion);
        }

        public IMsgSetResponse DoRequests(IMsgSetRequest request)
        {
            return QBNode.Read(QBCompanyFile.Process(m_File, QBNode.Render(request)));
        }

        public void EndSession()
        {
            m_File = null;
        }

        public void CloseConnection() { }

        public IAuthPreferences QBAuthPreferences
        {
            get { return (IAuthPreferences)QBNode.Wrap(typeof(IAuthPreferences), null, true); }
        }

        public object QBXMLVersionsForSession
        {
            get { return XDocument.Load(m_File).Root.Element("HostRet").Elements("SupportedQBXMLVersion").Select(v => v.Value).ToArray(); }
        }
    }
}

namespace Interop.QBXMLRP2
{
    public class RequestProcessor2
    {
        private readonly Dictionary<string, string> m_Sessions = new Dictionary<string, string>();  // ticket → company file

        public void OpenConnection2(string appID, string appName, QBXMLRPConnectionType connPref) { }

        public string BeginSession(string qbFileName, QBFileMode reqFileMode)
        {
            string ticket = System.Guid.NewGuid().ToString("B");
            m_Sessions[ticket] = Interop.QBFC16.QBCompanyFile.Open(qbFileName, (int)reqFileMode);
            return ticket;
        }

        public string ProcessRequest(string ticket, string inputRequest)
        {
            string file;
            m_Sessions.TryGetValue(ticket ?? "", out file);
            if (QBPOSFC3Lib.QBPOSStore.Holds(file))
            {
                return QBPOSFC3Lib.QBPOSStore.Process(file, inputRequest);  // a POS store (QBPOS.cs posts sales receipts this way)
            }
            return Interop.QBFC16.QBCompanyFile.Process(file, inputRequest);
        }

        public void EndSession(string ticket)
        {
            m_Sessions.Remove(ticket ?? "");
        }

        public void CloseConnection() { }
    }
}
