// Stand-in for the QBPOSFC3Lib COM interop assembly (QuickBooks Point of Sale SDK, QBPOSFC 3), which can't be had here.
// Written from the project's own call sites in UnifyAccounting/src/QBPOS.cs: called members only. Goes with
// UnifyAccounting/src/QBPOSFC3Lib/*.cs, whose interfaces (IMsgSetRequest, IResponse, IQB…Type, …) are not declared again.
namespace QBPOSFC3Lib
{
    // A plain class with a public ctor (the real one is a COM coclass). A session opens the POS store the session string
    // names (QBPOSStore.cs); a request set is built and read through QBPOSMsgSet.cs. Ending or closing what was never
    // opened does nothing.
    public class QBPOSSessionManager
    {
        private string m_Store;  // the store file of the open session

        public void OpenConnection(string AppID, string AppName) { }

        public void BeginSession(string connectionString)
        {
            m_Store = QBPOSStore.Open(connectionString);
        }

        public void EndSession()
        {
            m_Store = null;
        }

        public void CloseConnection() { }

        public IMsgSetRequest CreateMsgSetRequest(short qbposXMLMajorVersion, short qbposXMLMinorVersion)
        {
            return QBPOSMsgSet.NewRequest(qbposXMLMajorVersion, qbposXMLMinorVersion);
        }

        public IMsgSetResponse DoRequests(IMsgSetRequest request)
        {
            return QBPOSMsgSet.Read(QBPOSStore.Process(m_Store, QBPOSMsgSet.Render(request)));
        }
    }

    public enum ENRqOnError
    {
        roeContinue,
    }

    public enum ENiterator
    {
        itStart,
        itContinue,
    }

    // member NAMES matter: ItemType.GetValue().ToString().ToUpper() is compared with "ITINVENTORY", "ITGROUP", … (QBPOS.cs)
    public enum ENItemType
    {
        itInventory,
        itGroup,
        itAssembly,
        itNonInventory,
        itService,
        itSpecialOrder,  // a type the store holds that the item download drops
    }

    // no member of IQBBase or IBasicPropertyType is called
    public interface IQBBase
    {
    }

    public interface IBasicPropertyType
    {
    }

    public interface IAttributesRqSet
    {
        ENRqOnError OnError { get; set; }
    }

    public interface IBSTRList : IQBBase
    {
        void Add(string value);
        int Count { get; }
        string GetAt(int index);
    }

    public interface ICustomerQuery : IQBBase
    {
        IQBENiteratorType iterator { get; }
        IQBUUIDType iteratorID { get; }
        IQBIntType MaxReturned { get; }
    }

    public interface IItemInventoryQuery : IQBBase
    {
        IQBENiteratorType iterator { get; }
        IQBUUIDType iteratorID { get; }
        IQBIntType MaxReturned { get; }
        IBSTRList OwnerIDList { get; }
        IORALUFilters ORALUFilters { get; }
    }

    public interface IALUFilter : IQBBase
    {
        IQBStringType ALU { get; }
    }

    public interface ICompanyQuery : IQBBase
    {
        IBSTRList OwnerIDList { get; }
    }

    public interface IVendorQuery : IQBBase
    {
    }

    public interface IDepartmentQuery : IQBBase
    {
    }

    public interface ICustomerRetList : IQBBase
    {
        int Count { get; }
        ICustomerRet GetAt(int index);
    }

    public interface ICustomerRet : IQBBase
    {
        IQBIDType ListID { get; }
        IQBStringType FullName { get; }
        IQBStringType FirstName { get; }
        IQBStringType LastName { get; }
        IQBStringType CompanyName { get; }
        IQBStringType CustomerType { get; }
        IQBStringType EMail { get; }
        IQBDateTimeType TimeModified { get; }
    }

    public interface IItemInventoryRet : IQBBase
    {
        IQBIDType ListID { get; }
        IQBDateTimeType TimeModified { get; }
        IQBENItemTypeType ItemType { get; }
        IQBIntType ItemNumber { get; }
        IQBStringType ALU { get; }
        IQBStringType UPC { get; }
        IQBStringType Desc1 { get; }
        IQBStringType Desc2 { get; }
        IQBStringType Attribute { get; }
        IQBStringType Size { get; }
        IQBStringType COGSAccount { get; }
        IQBStringType IncomeAccount { get; }
        IQBStringType TaxCode { get; }
        IQBStringType Manufacturer { get; }
        IQBStringType VendorCode { get; }
        IQBIDType VendorListID { get; }
        IQBFloatType Weight { get; }
        IQBAmountType Cost { get; }
        IQBAmountType MSRP { get; }
        IQBAmountType Price1 { get; }
        IQBAmountType Price2 { get; }
        IQBAmountType Price3 { get; }
        IQBAmountType Price4 { get; }
        IQBAmountType Price5 { get; }
        IQBQuanType QuantityOnHand { get; }
        IQBQuanType QuantityOnCustomerOrder { get; }
        IQBQuanType OnHandStore01 { get; }
        IQBQuanType OnHandStore02 { get; }
        IQBQuanType OnHandStore03 { get; }
        IQBQuanType OnHandStore04 { get; }
        IQBQuanType OnHandStore05 { get; }
        IQBQuanType OnHandStore06 { get; }
        IQBQuanType OnHandStore07 { get; }
        IQBQuanType OnHandStore08 { get; }
        IQBQuanType OnHandStore09 { get; }
        IQBQuanType OnHandStore10 { get; }
        IQBQuanType OnHandStore11 { get; }
        IQBQuanType OnHandStore12 { get; }
        IQBQuanType OnHandStore13 { get; }
        IQBQuanType OnHandStore14 { get; }
        IQBQuanType OnHandStore15 { get; }
        IQBQuanType OnHandStore16 { get; }
        IQBQuanType OnHandStore17 { get; }
        IQBQuanType OnHandStore18 { get; }
        IQBQuanType OnHandStore19 { get; }
        IQBQuanType OnHandStore20 { get; }
        IDataExtRetList DataExtRetList { get; }
    }

    public interface IDataExtRetList : IQBBase
    {
        int Count { get; }
        IDataExtRet GetAt(int index);
    }

    public interface IDataExtRet : IQBBase
    {
        IQBGUIDType OwnerID { get; }
        IQBStringType DataExtName { get; }
    }

    public interface ICompanyRet : IQBBase
    {
        ITaxRecordList TaxRecordList { get; }
        IBSTRList ShippingProviderList { get; }
        IPriceLevel1 PriceLevel1 { get; }
        IPriceLevel2 PriceLevel2 { get; }
        IPriceLevel3 PriceLevel3 { get; }
        IPriceLevel4 PriceLevel4 { get; }
        IPriceLevel5 PriceLevel5 { get; }
    }

    public interface IDepartmentRetList : IQBBase
    {
        int Count { get; }
        IDepartmentRet GetAt(int index);
    }

    public interface IDepartmentRet : IQBBase
    {
        IQBIDType ListID { get; }
        IQBStringType DepartmentCode { get; }
        IQBStringType DepartmentName { get; }
    }

    public interface ICustomerAdd : IQBBase
    {
        IQBStringType FirstName { get; }
        IQBStringType LastName { get; }
        IQBStringType Phone { get; }
        IBillAddress BillAddress { get; }
        IShipAddressList ShipAddressList { get; }
    }

    public interface IBillAddress : IQBBase
    {
        IQBStringType Street { get; }
        IQBStringType City { get; }
        IQBStringType State { get; }
        IQBStringType PostalCode { get; }
        IQBStringType Country { get; }
    }

    public interface IItemInventoryAdd : IQBBase
    {
        IQBENItemTypeType ItemType { get; }
        IQBStringType ALU { get; }
        IQBStringType UPC { get; }
        IQBStringType Desc1 { get; }
        IQBStringType Attribute { get; }
        IQBStringType Size { get; }
        IQBStringType COGSAccount { get; }
        IQBStringType IncomeAccount { get; }
        IQBStringType TaxCode { get; }
        IQBAmountType Price1 { get; }
        IQBQuanType OnHandStore01 { get; }
    }

    public interface IItemInventoryMod : IQBBase
    {
        IQBIDType ListID { get; }
        IQBAmountType Price1 { get; }
        IQBAmountType Price2 { get; }
        IQBAmountType Price3 { get; }
        IQBAmountType Price4 { get; }
        IQBAmountType Price5 { get; }
        IQBQuanType OnHandStore01 { get; }
        IQBQuanType OnHandStore02 { get; }
        IQBQuanType OnHandStore03 { get; }
        IQBQuanType OnHandStore04 { get; }
        IQBQuanType OnHandStore05 { get; }
        IQBQuanType OnHandStore06 { get; }
        IQBQuanType OnHandStore07 { get; }
        IQBQuanType OnHandStore08 { get; }
        IQBQuanType OnHandStore09 { get; }
        IQBQuanType OnHandStore10 { get; }
        IQBQuanType OnHandStore11 { get; }
        IQBQuanType OnHandStore12 { get; }
        IQBQuanType OnHandStore13 { get; }
        IQBQuanType OnHandStore14 { get; }
        IQBQuanType OnHandStore15 { get; }
        IQBQuanType OnHandStore16 { get; }
        IQBQuanType OnHandStore17 { get; }
        IQBQuanType OnHandStore18 { get; }
        IQBQuanType OnHandStore19 { get; }
        IQBQuanType OnHandStore20 { get; }
    }
}
