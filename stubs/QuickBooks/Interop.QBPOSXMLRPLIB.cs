// Stand-in for the Interop.QBPOSXMLRPLIB COM interop assembly (QuickBooks POS qbposXML request processor), which can't
// be had here. Written from the project's own call sites in 003_UnifyAccounting/src/QBPOS.cs: called members only.
namespace Interop.QBPOSXMLRPLIB
{
    // A plain class with a public ctor (the real one is a COM coclass). Nothing can reach QuickBooks POS here, so opening
    // fails with a COMException, as the real SDK does when QuickBooks POS can't be started; ending or closing what was
    // never opened does nothing.
    public class RequestProcessor
    {
        private const string NotAvailable = "Could not start QuickBooks POS: the QuickBooks POS SDK is not installed on this machine.";

        public void OpenConnection(string appID, string appName) { throw new System.Runtime.InteropServices.COMException(NotAvailable); }
        public string BeginSession(string connectionString) { throw new System.Runtime.InteropServices.COMException(NotAvailable); }
        public string ProcessRequest(string ticket, string inputRequest) { throw new System.Runtime.InteropServices.COMException(NotAvailable); }
        public void EndSession(string ticket) { }
        public void CloseConnection() { }
    }
}
