// Stand-in for the Interop.QBXMLRP2 COM interop assembly (QuickBooks qbXML request processor), which can't be had here.
// Written from the project's own call sites in 003_UnifyAccounting (QBCommon*.cs, QBPOS.cs): called members only.
#pragma warning disable
namespace Interop.QBXMLRP2
{
    // values matter: parsed from int CompanyFileMode and from "0"/"1" via Enum.Parse
    public enum QBFileMode
    {
        qbFileOpenSingleUser = 0,
        qbFileOpenMultiUser = 1,
        qbFileOpenDoNotCare = 2,
    }

    // values matter: parsed from int ENConnectionType via Enum.Parse; no member used by name
    public enum QBXMLRPConnectionType
    {
        unknown = 0,
        localQBD = 1,
        remoteQBD = 2,
        localQBDLaunchUI = 3,
        remoteQBOE = 4,
    }

    // A plain class with a public ctor (the real one is a COM coclass). Nothing can reach QuickBooks here, so opening
    // fails with a COMException, as the real SDK does when QuickBooks can't be started; ending or closing what was
    // never opened does nothing.
    public class RequestProcessor2
    {
        private const string NotAvailable = "Could not start QuickBooks: the QuickBooks SDK is not installed on this machine.";

        public string BeginSession(string qbFileName, QBFileMode reqFileMode) { throw new System.Runtime.InteropServices.COMException(NotAvailable); }
        public void CloseConnection() { }
        public void EndSession(string ticket) { }
        public void OpenConnection2(string appID, string appName, QBXMLRPConnectionType connPref) { throw new System.Runtime.InteropServices.COMException(NotAvailable); }
        public string ProcessRequest(string ticket, string inputRequest) { throw new System.Runtime.InteropServices.COMException(NotAvailable); }
    }

}
