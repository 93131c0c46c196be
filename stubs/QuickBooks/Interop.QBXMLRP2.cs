// Stand-in for the Interop.QBXMLRP2 COM interop assembly (QuickBooks qbXML request processor), which can't be had here.
// Written from the project's own call sites in UnifyAccounting (QBCommon*.cs, QBPOS.cs): called members only.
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
}
