// Stand-in for the Interop.QBPOSXMLRPLIB COM interop assembly (QuickBooks POS qbposXML request processor), which can't
// be had here. Written from the project's own call sites in UnifyAccounting/src/QBPOS.cs: called members only.
using System.Collections.Generic;
using QBPOSFC3Lib;

namespace Interop.QBPOSXMLRPLIB
{
    // A plain class with a public ctor (the real one is a COM coclass). A session opens the POS store the session string
    // names; each request document is answered from it (QBPOSStore.cs). Ending or closing what was never opened does
    // nothing.
    public class RequestProcessor
    {
        private readonly Dictionary<string, string> m_Sessions = new Dictionary<string, string>();  // ticket → store file

        public void OpenConnection(string appID, string appName) { }

        public string BeginSession(string connectionString)
        {
            string ticket = System.Guid.NewGuid().ToString("B");
            m_Sessions[ticket] = QBPOSStore.Open(connectionString);
            return ticket;
        }

        public string ProcessRequest(string ticket, string inputRequest)
        {
            string store;
            m_Sessions.TryGetValue(ticket ?? "", out store);
            return QBPOSStore.Process(store, inputRequest);
        }

        public void EndSession(string ticket)
        {
            m_Sessions.Remove(ticket ?? "");
        }

        public void CloseConnection() { }
    }
}
