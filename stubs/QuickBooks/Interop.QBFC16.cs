// Stand-in for the Interop.QBFC16 COM interop assembly (QuickBooks Desktop SDK, QBFC 16), which can't be had here.
// Written from the project's own call sites in UnifyAccounting (QBCommon*.cs): called members only.
// Goes with UnifyAccounting/src/Interop/QBFC16/Interop.QBFC16.dll.cs, whose 24 interfaces are not declared again.
#pragma warning disable
namespace Interop.QBFC16
{
    // member NAMES matter: GetValue().ToString() is stripped of "at" and upper-cased (QBCommon.PostData.cs)
    public enum ENAccountType
    {
        atAccountsPayable,
        atAccountsReceivable,
        atBank,
        atCostOfGoodsSold,
        atCreditCard,
        atEquity,
        atExpense,
        atFixedAsset,
        atIncome,
        atLongTermLiability,
        atNonPosting,
        atOtherAsset,
        atOtherCurrentAsset,
        atOtherCurrentLiability,
        atOtherExpense,
        atOtherIncome,
    }

    public enum ENActiveStatus
    {
        asActiveOnly,
        asAll,
    }

    public enum ENAssignToObject
    {
        atoItem,
    }

    // values matter: parsed from an int (AccountingSoftwareDTO.ENConnectionType, default 1) via Enum.Parse; no member used by name
    public enum ENConnectionType
    {
        ctUnknown = 0,
        ctLocalQBD = 1,
        ctRemoteQBD = 2,
        ctLocalQBDLaunchUI = 3,
        ctRemoteQBOE = 4,
    }

    // no member used by name; the value is only stringified (UtilityFunctions.ToStr) into CompanyDetails -- give it the real QBFC member names if that text matters
    public enum ENFirstMonthFiscalYear
    {
    }

    // no member used by name; the value is only stringified (UtilityFunctions.ToStr) into CompanyDetails -- give it the real QBFC member names if that text matters
    public enum ENFirstMonthIncomeTaxYear
    {
    }

    public enum ENListDataExtType
    {
        ldetCustomer,
    }

    public enum ENORDiscountRate
    {
        ordrDiscountRatePercent,
    }

    public enum ENORItemAssemblyORInventory
    {
        oriaoriItemInventoryAssemblyRef,
        oriaoriItemInventoryRef,
    }

    public enum ENORItemRet
    {
        orirItemDiscountRet,
        orirItemGroupRet,
        orirItemInventoryAssemblyRet,
        orirItemInventoryRet,
        orirItemNonInventoryRet,
        orirItemOtherChargeRet,
        orirItemPaymentRet,
        orirItemSalesTaxGroupRet,
        orirItemSalesTaxRet,
        orirItemServiceRet,
        orirItemSubtotalRet,
    }

    public enum ENORPrice
    {
        orpPricePercent,
    }

    public enum ENORSalesPurchase
    {
        orspSalesAndPurchase,
        orspSalesOrPurchase,
    }

    public enum ENORTermsRet
    {
        ortrDateDrivenTermsRet,
        ortrStandardTermsRet,
    }

    // values matter: parsed from int CompanyFileMode via Enum.Parse; omSingleUser/omMultiUser used by name
    public enum ENOpenMode
    {
        omSingleUser = 0,
        omMultiUser = 1,
        omDontCare = 2,
    }

    public enum ENPaySalesTax
    {
        pstAnnually,
        pstMonthly,
        pstQuarterly,
    }

    public enum ENResponseType
    {
        rtHostQueryRs = 1008,
        rtCompanyQueryRs = 1077,
        rtAccountQueryRs = 1082,
        rtPreferencesQueryRs = 1106,
        rtVendorQueryRs = 1110,
    }

    public enum ENRqOnError
    {
        roeContinue,
    }

    public enum ENTxnDelType
    {
        tdtDeposit,
        tdtJournalEntry,
        tdtReceivePayment,
        tdtSalesOrder,
    }

    public enum ENTxnDisplayModType
    {
        tdmtBill,
        tdmtCheck,
        tdmtCreditCardCredit,
        tdmtCreditMemo,
        tdmtInvoice,
        tdmtReceivePayment,
        tdmtSalesOrder,
        tdmtSalesReceipt,
    }

    public enum ENTxnVoidType
    {
        tvtBill,
        tvtBillPaymentCheck,
        tvtBillPaymentCreditCard,
        tvtCheck,
        tvtCreditMemo,
        tvtInvoice,
        tvtSalesReceipt,
    }

    public enum ENiterator
    {
        itContinue,
        itStart,
    }

    public interface IAccountAdd : IQBBase
    {
        IQBENAccountTypeType AccountType { get; }
        IQBStringType Name { get; }
    }

    public interface IAccountListFilter : IQBBase
    {
        IORNameFilter ORNameFilter { get; }  // xml: none (OR wrapper; its set/present child decides)
    }

    public interface IAccountQuery : IQBBase
    {
        IORAccountListQuery ORAccountListQuery { get; }  // xml: none (OR wrapper; its set/present child decides)
    }

    public interface IAccountRet : IQBBase
    {
        IQBENAccountTypeType AccountType { get; }
        IQBBaseRef CurrencyRef { get; }
        IQBStringType FullName { get; }
        IQBIDType ListID { get; }
    }

    public interface IAccountRetList : IQBBase
    {
        int Count { get; }
        IAccountRet GetAt(int index);
    }

    public interface IAddress : IQBBase
    {
        IQBStringType Addr1 { get; }
        IQBStringType Addr2 { get; }
        IQBStringType Addr3 { get; }
        IQBStringType Addr4 { get; }
        IQBStringType Addr5 { get; }
        IQBStringType City { get; }
        IQBStringType Country { get; }
        IQBStringType Note { get; }
        IQBStringType PostalCode { get; }
        IQBStringType State { get; }
    }

    public interface IAppliedToTxnAdd : IQBBase
    {
        IQBAmountType PaymentAmount { get; }
        IQBIDType TxnID { get; }
    }

    public interface IAppliedToTxnAddList : IQBBase
    {
        IAppliedToTxnAdd Append();
    }

    public interface IApplyCheckToTxnAdd : IQBBase
    {
        IQBIDType TxnID { get; }
    }

    public interface IApplyCheckToTxnAddList : IQBBase
    {
        IApplyCheckToTxnAdd Append();
    }

    public interface IAttributes : IQBBase
    {
        ENRqOnError OnError { get; set; }  // xml: QBXMLMsgsRq/@onError; roeContinue <-> "continueOnError"
    }

    public interface IAuthPreferences
    {
        void PutAuthFlags(int authFlags);
    }

    public interface IBSTRList : IQBBase
    {
        void Add(string value);
        int Count { get; }
        string GetAt(int index);
    }

    public interface IBillPaymentCheckAdd : IQBBase
    {
        IQBBaseRef APAccountRef { get; }
        IAppliedToTxnAddList AppliedToTxnAddList { get; }  // xml: AppliedToTxnAdd* (repeated)
        IQBBaseRef BankAccountRef { get; }
        IORCheckPrint ORCheckPrint { get; }  // xml: none (OR wrapper; its set/present child decides)
        IQBBaseRef PayeeEntityRef { get; }
        IQBDateType TxnDate { get; }
    }

    public interface IBillPaymentCheckRet : IQBBase
    {
        IQBStringType RefNumber { get; }
        IQBIDType TxnID { get; }
    }

    public interface IBillPaymentCreditCardAdd : IQBBase
    {
        IQBBaseRef APAccountRef { get; }
        IAppliedToTxnAddList AppliedToTxnAddList { get; }  // xml: AppliedToTxnAdd* (repeated)
        IQBBaseRef CreditCardAccountRef { get; }
        IQBBaseRef PayeeEntityRef { get; }
        IQBDateType TxnDate { get; }
    }

    public interface IBillPaymentCreditCardRet : IQBBase
    {
        IQBStringType RefNumber { get; }
        IQBIDType TxnID { get; }
    }

    public interface IBuildAssemblyAdd : IQBBase
    {
        IQBBaseRef InventorySiteLocationRef { get; }
        IQBBaseRef InventorySiteRef { get; }
        IQBBaseRef ItemInventoryAssemblyRef { get; }
        IQBQuanType QuantityToBuild { get; }
        IQBDateType TxnDate { get; }
    }

    public interface ICheckAdd : IQBBase
    {
        IQBBaseRef AccountRef { get; }
        IApplyCheckToTxnAddList ApplyCheckToTxnAddList { get; }  // xml: ApplyCheckToTxnAdd* (repeated)
        IExpenseLineAddList ExpenseLineAddList { get; }  // xml: ExpenseLineAdd* (repeated)
        IQBBoolType IsToBePrinted { get; }
        IQBStringType Memo { get; }
        IQBBaseRef PayeeEntityRef { get; }
        IQBStringType RefNumber { get; }
        IQBDateType TxnDate { get; }
    }

    public interface ICheckRet : IQBBase
    {
        IQBStringType RefNumber { get; }
        IQBIDType TxnID { get; }
    }

    public interface IClassQuery : IQBBase
    {
    }

    public interface IClassRet : IQBBase
    {
        IQBStringType FullName { get; }
        IQBIDType ListID { get; }
    }

    public interface IClassRetList : IQBBase
    {
        int Count { get; }
        IClassRet GetAt(int index);
    }

    public interface ICompanyQuery : IQBBase
    {
        IBSTRList OwnerIDList { get; }  // xml: OwnerID* (repeated)
    }

    public interface ICompanyRet : IQBBase
    {
        IAddress Address { get; }
        IAddress CompanyAddressForCustomer { get; }
        IQBStringType CompanyName { get; }
        IQBStringType CompanyWebSite { get; }
        IQBStringType Email { get; }
        IQBENFirstMonthFiscalYearType FirstMonthFiscalYear { get; }
        IQBENFirstMonthIncomeTaxYearType FirstMonthIncomeTaxYear { get; }
        IQBBoolType IsSampleCompany { get; }
        IQBStringType LegalCompanyName { get; }
        IQBStringType Phone { get; }
        ISubscribedServices SubscribedServices { get; }
    }

    public interface ICreditMemoAdd : IQBBase
    {
        IQBBaseRef ARAccountRef { get; }
        IAddress BillAddress { get; }
        IQBBaseRef ClassRef { get; }
        IQBBaseRef CustomerMsgRef { get; }
        IQBBaseRef CustomerRef { get; }
        IQBBaseRef CustomerSalesTaxCodeRef { get; }
        IQBStringType FOB { get; }
        IQBBoolType IsPending { get; }
        IQBBoolType IsToBeEmailed { get; }
        IQBBoolType IsToBePrinted { get; }
        IQBBaseRef ItemSalesTaxRef { get; }
        IQBStringType Memo { get; }
        IORCreditMemoLineAddList ORCreditMemoLineAddList { get; }  // xml: none; each Append() adds the chosen alternative element
        IQBStringType Other { get; }
        IQBStringType PONumber { get; }
        IQBStringType RefNumber { get; }
        IQBBaseRef SalesRepRef { get; }
        IAddress ShipAddress { get; }
        IQBDateType ShipDate { get; }
        IQBBaseRef ShipMethodRef { get; }
        IQBBaseRef TemplateRef { get; }
        IQBBaseRef TermsRef { get; }
        IQBDateType TxnDate { get; }
    }

    public interface ICreditMemoLineAdd : IQBBase
    {
        IQBAmountType Amount { get; }
        IQBBaseRef ClassRef { get; }
        IQBStringType Desc { get; }
        IQBBaseRef InventorySiteLocationRef { get; }
        IQBBaseRef InventorySiteRef { get; }
        IQBBaseRef ItemRef { get; }
        IORRatePriceLevel ORRatePriceLevel { get; }  // xml: none (OR wrapper; its set/present child decides)
        IORSerialLotNumber ORSerialLotNumber { get; }  // xml: none (OR wrapper; its set/present child decides)
        IQBStringType Other1 { get; }
        IQBStringType Other2 { get; }
        IQBBaseRef OverrideItemAccountRef { get; }
        IQBQuanType Quantity { get; }
        IQBBaseRef SalesTaxCodeRef { get; }
        IQBStringType UnitOfMeasure { get; }
    }

    public interface ICreditMemoLineGroupAdd : IQBBase
    {
        IQBBaseRef InventorySiteLocationRef { get; }
        IQBBaseRef InventorySiteRef { get; }
        IQBBaseRef ItemGroupRef { get; }
        IQBQuanType Quantity { get; }
        IQBStringType UnitOfMeasure { get; }
    }

    public interface ICreditMemoRet : IQBBase
    {
        IQBBaseRef ARAccountRef { get; }
        IQBBaseRef CustomerRef { get; }
        IQBStringType RefNumber { get; }
        IQBAmountType SalesTaxTotal { get; }
        IQBAmountType Subtotal { get; }
        IQBAmountType TotalAmount { get; }
        IQBIDType TxnID { get; }
    }

    public interface ICurrencyQuery : IQBBase
    {
        IORListQuery ORListQuery { get; }  // xml: none (OR wrapper; its set/present child decides)
    }

    public interface ICurrencyRet : IQBBase
    {
        IQBStringType CurrencyCode { get; }
        IQBIDType ListID { get; }
        IQBStringType Name { get; }
    }

    public interface ICurrencyRetList : IQBBase
    {
        int Count { get; }
        ICurrencyRet GetAt(int index);
    }

    public interface ICustomerAdd : IQBBase
    {
        IAddress BillAddress { get; }
        IQBStringType CompanyName { get; }
        IQBBaseRef CurrencyRef { get; }
        IQBStringType Email { get; }
        IQBStringType FirstName { get; }
        IQBStringType LastName { get; }
        IQBStringType Name { get; }
        IQBStringType Phone { get; }
        IQBBaseRef SalesTaxCodeRef { get; }
        IAddress ShipAddress { get; }
        IQBBaseRef TermsRef { get; }
    }

    public interface ICustomerListFilter : IQBBase
    {
        IQBENActiveStatusType ActiveStatus { get; }
        IQBDateTimeType FromModifiedDate { get; }
        IQBIntType MaxReturned { get; }
        IQBDateTimeType ToModifiedDate { get; }
    }

    public interface ICustomerMod : IQBBase
    {
        IAddress BillAddress { get; }
        IQBStringType CompanyName { get; }
        IQBStringType EditSequence { get; }
        IQBStringType Email { get; }
        IQBStringType FirstName { get; }
        IQBStringType LastName { get; }
        IQBIDType ListID { get; }
        IQBStringType Phone { get; }
        IAddress ShipAddress { get; }
    }

    public interface ICustomerMsgQuery : IQBBase
    {
    }

    public interface ICustomerMsgRet : IQBBase
    {
        IQBIDType ListID { get; }
        IQBStringType Name { get; }
    }

    public interface ICustomerMsgRetList : IQBBase
    {
        int Count { get; }
        ICustomerMsgRet GetAt(int index);
    }

    public interface ICustomerQuery : IQBBase
    {
        IBSTRList IncludeRetElementList { get; }  // xml: IncludeRetElement* (repeated)
        IORCustomerListQuery ORCustomerListQuery { get; }  // xml: none (OR wrapper; its set/present child decides)
        IQBENiteratorType iterator { get; }  // xml: <...QueryRq iterator="Start|Continue">
        IQBUUIDType iteratorID { get; }  // xml: <...QueryRq iteratorID="...">; SetValue(string from IResponse.iteratorID)
    }

    public interface ICustomerRet : IQBBase
    {
        IQBStringType CompanyName { get; }
        IQBBaseRef CurrencyRef { get; }
        IQBStringType EditSequence { get; }
        IQBStringType Email { get; }
        IQBStringType FirstName { get; }
        IQBStringType FullName { get; }
        IQBBoolType IsActive { get; }
        IQBStringType LastName { get; }
        IQBIDType ListID { get; }
        IQBStringType Name { get; }
        IQBBaseRef SalesRepRef { get; }
        IQBBaseRef TermsRef { get; }
        IQBDateTimeType TimeModified { get; }
    }

    public interface ICustomerRetList : IQBBase
    {
        int Count { get; }
        ICustomerRet GetAt(int index);
    }

    public interface ICustomerTypeQuery : IQBBase
    {
    }

    public interface ICustomerTypeRet : IQBBase
    {
        IQBStringType FullName { get; }
        IQBIDType ListID { get; }
    }

    public interface ICustomerTypeRetList : IQBBase
    {
        int Count { get; }
        ICustomerTypeRet GetAt(int index);
    }

    public interface IDataExt : IQBBase
    {
        IQBStringType DataExtName { get; }
        IQBStringType DataExtValue { get; }
        IQBGUIDType OwnerID { get; }
    }

    public interface IDataExtDefQuery : IQBBase
    {
        IORDataExtDefQuery ORDataExtDefQuery { get; }  // xml: none (OR wrapper; its set/present child decides)
    }

    public interface IDataExtDefRet : IQBBase
    {
        IQBStringType DataExtName { get; }
        IQBGUIDType OwnerID { get; }
    }

    public interface IDataExtDefRetList : IQBBase
    {
        int Count { get; }
        IDataExtDefRet GetAt(int index);
    }

    public interface IDataExtList : IQBBase
    {
        IDataExt Append();
    }

    public interface IDataExtMod : IQBBase
    {
        IQBStringType DataExtName { get; }
        IQBStringType DataExtValue { get; }
        IORListTxn ORListTxn { get; }  // xml: none (OR wrapper; its set/present child decides)
        IQBGUIDType OwnerID { get; }
    }

    public interface IDateDrivenTermsRet : IQBBase
    {
        IQBIDType ListID { get; }
        IQBStringType Name { get; }
    }

    public interface IENAssignToObjectList : IQBBase
    {
        void Add(ENAssignToObject val);
    }

    public interface IEntityFilter : IQBBase
    {
        IOREntityFilter OREntityFilter { get; }  // xml: none (OR wrapper; its set/present child decides)
    }

    public interface IExpenseLineAdd : IQBBase
    {
        IQBBaseRef AccountRef { get; }
        IQBAmountType Amount { get; }
    }

    public interface IExpenseLineAddList : IQBBase
    {
        IExpenseLineAdd Append();
    }

    public interface IHostQuery : IQBBase
    {
    }

    public interface IHostRet : IQBBase
    {
        IQBStringType Country { get; }
        IQBStringType ProductName { get; }
        IBSTRList SupportedQBXMLVersionList { get; }  // xml: SupportedQBXMLVersion* (repeated)
    }

    public interface IInventoryAdjustmentAdd : IQBBase
    {
        IQBBaseRef AccountRef { get; }
        IInventoryAdjustmentLineAddList InventoryAdjustmentLineAddList { get; }  // xml: InventoryAdjustmentLineAdd* (repeated)
        IQBBaseRef InventorySiteRef { get; }
    }

    public interface IInventoryAdjustmentLineAdd : IQBBase
    {
        IQBBaseRef ItemRef { get; }
        IORTypeAdjustment ORTypeAdjustment { get; }  // xml: none (OR wrapper; its set/present child decides)
    }

    public interface IInventoryAdjustmentLineAddList : IQBBase
    {
        IInventoryAdjustmentLineAdd Append();
    }

    public interface IInventorySiteQuery : IQBBase
    {
    }

    public interface IInventorySiteRet : IQBBase
    {
        IQBIDType ListID { get; }
        IQBStringType Name { get; }
        IQBBaseRef ParentSiteRef { get; }
    }

    public interface IInventorySiteRetList : IQBBase
    {
        int Count { get; }
        IInventorySiteRet GetAt(int index);
    }

    public interface IInvoiceAdd : IQBBase
    {
        IQBBaseRef ARAccountRef { get; }
        IAddress BillAddress { get; }
        IQBBaseRef ClassRef { get; }
        IQBBaseRef CustomerMsgRef { get; }
        IQBBaseRef CustomerRef { get; }
        IQBBaseRef CustomerSalesTaxCodeRef { get; }
        IQBStringType FOB { get; }
        IQBBoolType IsFinanceCharge { get; }
        IQBBoolType IsPending { get; }
        IQBBoolType IsToBeEmailed { get; }
        IQBBoolType IsToBePrinted { get; }
        IQBBaseRef ItemSalesTaxRef { get; }
        IQBStringType Memo { get; }
        IORInvoiceLineAddList ORInvoiceLineAddList { get; }  // xml: none; each Append() adds the chosen alternative element
        IQBStringType Other { get; }
        IQBStringType PONumber { get; }
        IQBStringType RefNumber { get; }
        IQBBaseRef SalesRepRef { get; }
        IAddress ShipAddress { get; }
        IQBDateType ShipDate { get; }
        IQBBaseRef ShipMethodRef { get; }
        IQBBaseRef TemplateRef { get; }
        IQBBaseRef TermsRef { get; }
        IQBDateType TxnDate { get; }
    }

    public interface IInvoiceFilter : IQBBase
    {
        IEntityFilter EntityFilter { get; }
        IORDateRangeFilter ORDateRangeFilter { get; }  // xml: none (OR wrapper; its set/present child decides)
    }

    public interface IInvoiceLineAdd : IQBBase
    {
        IQBAmountType Amount { get; }
        IQBBaseRef ClassRef { get; }
        IDataExtList DataExtList { get; }  // xml: DataExt* (repeated)
        IQBStringType Desc { get; }
        IQBBaseRef InventorySiteLocationRef { get; }
        IQBBaseRef InventorySiteRef { get; }
        IQBBaseRef ItemRef { get; }
        IORRatePriceLevel ORRatePriceLevel { get; }  // xml: none (OR wrapper; its set/present child decides)
        IORSerialLotNumber ORSerialLotNumber { get; }  // xml: none (OR wrapper; its set/present child decides)
        IQBStringType Other1 { get; }
        IQBStringType Other2 { get; }
        IQBBaseRef OverrideItemAccountRef { get; }
        IQBQuanType Quantity { get; }
        IQBBaseRef SalesTaxCodeRef { get; }
        IQBStringType UnitOfMeasure { get; }
    }

    public interface IInvoiceLineGroupAdd : IQBBase
    {
        IDataExtList DataExtList { get; }  // xml: DataExt* (repeated)
        IQBBaseRef InventorySiteLocationRef { get; }
        IQBBaseRef InventorySiteRef { get; }
        IQBBaseRef ItemGroupRef { get; }
        IQBQuanType Quantity { get; }
        IQBStringType UnitOfMeasure { get; }
    }

    public interface IInvoiceQuery : IQBBase
    {
        IORInvoiceQuery ORInvoiceQuery { get; }  // xml: none (OR wrapper; its set/present child decides)
    }

    public interface IInvoiceRet : IQBBase
    {
        IQBBaseRef ARAccountRef { get; }
        IQBBaseRef CustomerRef { get; }
        IQBStringType Memo { get; }
        IQBStringType Other { get; }
        IQBStringType RefNumber { get; }
        IQBAmountType SalesTaxTotal { get; }
        IQBAmountType Subtotal { get; }
        IQBDateType TxnDate { get; }
        IQBIDType TxnID { get; }
    }

    public interface IInvoiceRetList : IQBBase
    {
        int Count { get; }
        IInvoiceRet GetAt(int index);
    }

    public interface IItemDiscountRet : IQBBase
    {
        IQBStringType FullName { get; }
        IQBIDType ListID { get; }
        IQBStringType Name { get; }
        IORDiscountRate ORDiscountRate { get; }  // xml: none (OR wrapper; its set/present child decides)
        IQBDateTimeType TimeModified { get; }
    }

    public interface IItemFilter : IQBBase
    {
        IORItemFilter ORItemFilter { get; }  // xml: none (OR wrapper; its set/present child decides)
    }

    public interface IItemGroupLine : IQBBase
    {
        IQBBaseRef ItemRef { get; }
        IQBQuanType Quantity { get; }
    }

    public interface IItemGroupLineList : IQBBase
    {
        int Count { get; }
        IItemGroupLine GetAt(int index);
    }

    public interface IItemGroupQuery : IQBBase
    {
        IORListQuery ORListQuery { get; }  // xml: none (OR wrapper; its set/present child decides)
    }

    public interface IItemGroupRet : IQBBase
    {
        IQBStringType EditSequence { get; }
        IQBStringType ItemDesc { get; }
        IItemGroupLineList ItemGroupLineList { get; }  // xml: ItemGroupLine* (repeated)
        IQBIDType ListID { get; }
        IQBStringType Name { get; }
        IQBDateTimeType TimeModified { get; }
    }

    public interface IItemGroupRetList : IQBBase
    {
        int Count { get; }
        IItemGroupRet GetAt(int index);
    }

    public interface IItemInventoryAdd : IQBBase
    {
        IQBBaseRef AssetAccountRef { get; }
        IQBBaseRef COGSAccountRef { get; }
        IQBBaseRef IncomeAccountRef { get; }
        IQBStringType Name { get; }
        IQBPriceType PurchaseCost { get; }
        IQBStringType PurchaseDesc { get; }
        IQBQuanType QuantityOnHand { get; }
        IQBStringType SalesDesc { get; }
        IQBPriceType SalesPrice { get; }
        IQBBaseRef SalesTaxCodeRef { get; }
    }

    public interface IItemInventoryAssemblyMod : IQBBase
    {
        IQBBaseRef COGSAccountRef { get; }
        IQBStringType EditSequence { get; }
        IQBIDType ListID { get; }
        IQBPriceType SalesPrice { get; }
    }

    public interface IItemInventoryAssemblyRet : IQBBase
    {
        IQBBaseRef AssetAccountRef { get; }
        IQBBaseRef COGSAccountRef { get; }
        IQBStringType EditSequence { get; }
        IQBStringType FullName { get; }
        IQBBaseRef IncomeAccountRef { get; }
        IQBIDType ListID { get; }
        IQBStringType ManufacturerPartNumber { get; }
        IQBStringType Name { get; }
        IQBBaseRef ParentRef { get; }
        IQBBaseRef PrefVendorRef { get; }
        IQBPriceType PurchaseCost { get; }
        IQBQuanType QuantityOnHand { get; }
        IQBQuanType QuantityOnOrder { get; }
        IQBQuanType QuantityOnSalesOrder { get; }
        IQBStringType SalesDesc { get; }
        IQBPriceType SalesPrice { get; }
        IQBBaseRef SalesTaxCodeRef { get; }
        IQBDateTimeType TimeModified { get; }
    }

    public interface IItemInventoryMod : IQBBase
    {
        IQBBaseRef COGSAccountRef { get; }
        IQBStringType EditSequence { get; }
        IQBIDType ListID { get; }
        IQBPriceType SalesPrice { get; }
    }

    public interface IItemInventoryRet : IQBBase
    {
        IQBBaseRef AssetAccountRef { get; }
        IQBBaseRef COGSAccountRef { get; }
        IQBStringType EditSequence { get; }
        IQBStringType FullName { get; }
        IQBBaseRef IncomeAccountRef { get; }
        IQBIDType ListID { get; }
        IQBStringType ManufacturerPartNumber { get; }
        IQBStringType Name { get; }
        IQBBaseRef ParentRef { get; }
        IQBBaseRef PrefVendorRef { get; }
        IQBPriceType PurchaseCost { get; }
        IQBStringType PurchaseDesc { get; }
        IQBQuanType QuantityOnHand { get; }
        IQBQuanType QuantityOnOrder { get; }
        IQBQuanType QuantityOnSalesOrder { get; }
        IQBStringType SalesDesc { get; }
        IQBPriceType SalesPrice { get; }
        IQBBaseRef SalesTaxCodeRef { get; }
        IQBDateTimeType TimeModified { get; }
    }

    public interface IItemNonInventoryAdd : IQBBase
    {
        IQBStringType Name { get; }
        IORSalesPurchase ORSalesPurchase { get; }  // xml: none (OR wrapper; its set/present child decides)
        IQBBaseRef SalesTaxCodeRef { get; }
    }

    public interface IItemNonInventoryMod : IQBBase
    {
        IQBStringType EditSequence { get; }
        IQBIDType ListID { get; }
        IORSalesPurchaseMod ORSalesPurchaseMod { get; }  // xml: none (OR wrapper; its set/present child decides)
    }

    public interface IItemNonInventoryRet : IQBBase
    {
        IQBStringType EditSequence { get; }
        IQBStringType FullName { get; }
        IQBIDType ListID { get; }
        IQBStringType ManufacturerPartNumber { get; }
        IQBStringType Name { get; }
        IORSalesPurchase ORSalesPurchase { get; }  // xml: none (OR wrapper; its set/present child decides)
        IQBBaseRef ParentRef { get; }
        IQBBaseRef SalesTaxCodeRef { get; }
        IQBDateTimeType TimeModified { get; }
    }

    public interface IItemOtherChargeAdd : IQBBase
    {
        IQBStringType Name { get; }
        IORSalesPurchase ORSalesPurchase { get; }  // xml: none (OR wrapper; its set/present child decides)
        IQBBaseRef SalesTaxCodeRef { get; }
    }

    public interface IItemOtherChargeMod : IQBBase
    {
        IQBStringType EditSequence { get; }
        IQBIDType ListID { get; }
        IORSalesPurchaseMod ORSalesPurchaseMod { get; }  // xml: none (OR wrapper; its set/present child decides)
    }

    public interface IItemOtherChargeRet : IQBBase
    {
        IQBStringType EditSequence { get; }
        IQBStringType FullName { get; }
        IQBIDType ListID { get; }
        IQBStringType Name { get; }
        IORSalesPurchase ORSalesPurchase { get; }  // xml: none (OR wrapper; its set/present child decides)
        IQBBaseRef ParentRef { get; }
        IQBBaseRef SalesTaxCodeRef { get; }
        IQBDateTimeType TimeModified { get; }
    }

    public interface IItemPaymentRet : IQBBase
    {
        IQBIDType ListID { get; }
        IQBStringType Name { get; }
        IQBDateTimeType TimeModified { get; }
    }

    public interface IItemQuery : IQBBase
    {
        IORListQuery ORListQuery { get; }  // xml: none (OR wrapper; its set/present child decides)
        IBSTRList OwnerIDList { get; }  // xml: OwnerID* (repeated)
        IQBENiteratorType iterator { get; }  // xml: <...QueryRq iterator="Start|Continue">
        IQBUUIDType iteratorID { get; }  // xml: <...QueryRq iteratorID="...">; SetValue(string from IResponse.iteratorID)
    }

    public interface IItemSalesTaxAdd : IQBBase
    {
        IQBStringType Name { get; }
        IQBBaseRef TaxVendorRef { get; }
    }

    public interface IItemSalesTaxGroupRet : IQBBase
    {
        IQBIDType ListID { get; }
        IQBStringType Name { get; }
        IQBDateTimeType TimeModified { get; }
    }

    public interface IItemSalesTaxQuery : IQBBase
    {
        IORListQueryWithOwnerIDAndClass ORListQueryWithOwnerIDAndClass { get; }  // xml: none (OR wrapper; its set/present child decides)
    }

    public interface IItemSalesTaxRet : IQBBase
    {
        IQBStringType EditSequence { get; }
        IQBStringType ItemDesc { get; }
        IQBIDType ListID { get; }
        IQBStringType Name { get; }
        IQBDateTimeType TimeModified { get; }
    }

    public interface IItemSalesTaxRetList : IQBBase
    {
        int Count { get; }
        IItemSalesTaxRet GetAt(int index);
    }

    public interface IItemServiceAdd : IQBBase
    {
        IQBStringType Name { get; }
        IORSalesPurchase ORSalesPurchase { get; }  // xml: none (OR wrapper; its set/present child decides)
        IQBBaseRef SalesTaxCodeRef { get; }
    }

    public interface IItemServiceMod : IQBBase
    {
        IQBStringType EditSequence { get; }
        IQBIDType ListID { get; }
        IORSalesPurchaseMod ORSalesPurchaseMod { get; }  // xml: none (OR wrapper; its set/present child decides)
    }

    public interface IItemServiceRet : IQBBase
    {
        IQBStringType EditSequence { get; }
        IQBStringType FullName { get; }
        IQBIDType ListID { get; }
        IQBStringType Name { get; }
        IORSalesPurchase ORSalesPurchase { get; }  // xml: none (OR wrapper; its set/present child decides)
        IQBBaseRef ParentRef { get; }
        IQBBaseRef SalesTaxCodeRef { get; }
        IQBDateTimeType TimeModified { get; }
    }

    public interface IItemSiteFilter : IQBBase
    {
        IItemFilter ItemFilter { get; }  // xml: check qbXML ItemSitesQueryRq schema (element vs QBFC grouping)
    }

    public interface IItemSitesFilter : IQBBase
    {
        IORItemSitesFilter ORItemSitesFilter { get; }  // xml: none (OR wrapper; its set/present child decides)
    }

    public interface IItemSitesQuery : IQBBase
    {
        IORItemSitesQuery ORItemSitesQuery { get; }  // xml: none (OR wrapper; its set/present child decides)
    }

    public interface IItemSitesRet : IQBBase
    {
        IQBBaseRef InventorySiteLocationRef { get; }
        IQBBaseRef InventorySiteRef { get; }
        IORItemAssemblyORInventory ORItemAssemblyORInventory { get; }  // xml: none (OR wrapper; its set/present child decides)
        IQBQuanType QuantityOnHand { get; }
    }

    public interface IItemSitesRetList : IQBBase
    {
        int Count { get; }
        IItemSitesRet GetAt(int index);
    }

    public interface IItemSubtotalRet : IQBBase
    {
        IQBIDType ListID { get; }
        IQBStringType Name { get; }
        IQBDateTimeType TimeModified { get; }
    }

    public interface IJournalCreditLine : IQBBase
    {
        IQBBaseRef AccountRef { get; }
        IQBAmountType Amount { get; }
        IQBBaseRef ClassRef { get; }
        IQBBaseRef EntityRef { get; }
        IQBStringType Memo { get; }
        IQBIDType TxnLineID { get; }
    }

    public interface IJournalDebitLine : IQBBase
    {
        IQBBaseRef AccountRef { get; }
        IQBAmountType Amount { get; }
        IQBBaseRef ClassRef { get; }
        IQBBaseRef EntityRef { get; }
        IQBStringType Memo { get; }
        IQBIDType TxnLineID { get; }
    }

    public interface IJournalEntryAdd : IQBBase
    {
        IQBBoolType IsAdjustment { get; }
        IORJournalLineList ORJournalLineList { get; }  // xml: none; each Append() adds the chosen alternative element
        IQBStringType RefNumber { get; }
        IQBDateType TxnDate { get; }
    }

    public interface IJournalEntryRet : IQBBase
    {
        IQBIDType TxnID { get; }
        IQBIntType TxnNumber { get; }
    }

    public interface IListDataExt : IQBBase
    {
        IQBENListDataExtTypeType ListDataExtType { get; }
        IQBBaseRef ListObjRef { get; }
    }

    public interface IListFilter : IQBBase
    {
        IQBENActiveStatusType ActiveStatus { get; }
        IQBDateTimeType FromModifiedDate { get; }
        IQBIntType MaxReturned { get; }
    }

    // Append<X>Rq() <-> <X>Rq element; Add/Mod payloads sit in an inner <X> element (e.g. <CustomerAddRq><CustomerAdd>), queries and TxnDel/TxnVoid/TxnDisplayMod have none
    public interface IMsgSetRequest
    {
        IAccountAdd AppendAccountAddRq();
        IAccountQuery AppendAccountQueryRq();
        IBillPaymentCheckAdd AppendBillPaymentCheckAddRq();
        IBillPaymentCreditCardAdd AppendBillPaymentCreditCardAddRq();
        IBuildAssemblyAdd AppendBuildAssemblyAddRq();
        ICheckAdd AppendCheckAddRq();
        IClassQuery AppendClassQueryRq();
        ICompanyQuery AppendCompanyQueryRq();
        ICreditMemoAdd AppendCreditMemoAddRq();
        ICurrencyQuery AppendCurrencyQueryRq();
        ICustomerAdd AppendCustomerAddRq();
        ICustomerMod AppendCustomerModRq();
        ICustomerMsgQuery AppendCustomerMsgQueryRq();
        ICustomerQuery AppendCustomerQueryRq();
        ICustomerTypeQuery AppendCustomerTypeQueryRq();
        IDataExtDefQuery AppendDataExtDefQueryRq();
        IDataExtMod AppendDataExtModRq();
        IHostQuery AppendHostQueryRq();
        IInventoryAdjustmentAdd AppendInventoryAdjustmentAddRq();
        IInventorySiteQuery AppendInventorySiteQueryRq();
        IInvoiceAdd AppendInvoiceAddRq();
        IInvoiceQuery AppendInvoiceQueryRq();
        IItemGroupQuery AppendItemGroupQueryRq();
        IItemInventoryAdd AppendItemInventoryAddRq();
        IItemInventoryAssemblyMod AppendItemInventoryAssemblyModRq();
        IItemInventoryMod AppendItemInventoryModRq();
        IItemNonInventoryAdd AppendItemNonInventoryAddRq();
        IItemNonInventoryMod AppendItemNonInventoryModRq();
        IItemOtherChargeAdd AppendItemOtherChargeAddRq();
        IItemOtherChargeMod AppendItemOtherChargeModRq();
        IItemQuery AppendItemQueryRq();
        IItemSalesTaxAdd AppendItemSalesTaxAddRq();
        IItemSalesTaxQuery AppendItemSalesTaxQueryRq();
        IItemServiceAdd AppendItemServiceAddRq();
        IItemServiceMod AppendItemServiceModRq();
        IItemSitesQuery AppendItemSitesQueryRq();
        IJournalEntryAdd AppendJournalEntryAddRq();
        IPaymentMethodAdd AppendPaymentMethodAddRq();
        IPaymentMethodQuery AppendPaymentMethodQueryRq();
        IPreferencesQuery AppendPreferencesQueryRq();
        IPriceLevelQuery AppendPriceLevelQueryRq();
        IPurchaseOrderAdd AppendPurchaseOrderAddRq();
        IReceivePaymentAdd AppendReceivePaymentAddRq();
        ISalesOrderAdd AppendSalesOrderAddRq();
        ISalesOrderQuery AppendSalesOrderQueryRq();
        ISalesReceiptAdd AppendSalesReceiptAddRq();
        ISalesReceiptQuery AppendSalesReceiptQueryRq();
        ISalesRepQuery AppendSalesRepQueryRq();
        ISalesTaxCodeQuery AppendSalesTaxCodeQueryRq();
        IShipMethodAdd AppendShipMethodAddRq();
        IShipMethodQuery AppendShipMethodQueryRq();
        ITemplateQuery AppendTemplateQueryRq();
        ITermsQuery AppendTermsQueryRq();
        ITxnDel AppendTxnDelRq();
        ITxnDisplayMod AppendTxnDisplayModRq();
        ITxnVoid AppendTxnVoidRq();
        IVendorAdd AppendVendorAddRq();
        IVendorQuery AppendVendorQueryRq();
        IAttributes Attributes { get; }
        void ClearRequests();  // always followed by a fresh CreateMsgSetRequest(...) in the code
        IRequestList RequestList { get; }  // only .Count is read (number of appended requests)
    }

    public interface IMsgSetResponse
    {
        IResponseList ResponseList { get; }  // xml: Response* (repeated)
    }

    public interface IMultiCurrencyPreferences : IQBBase
    {
        IQBBaseRef HomeCurrencyRef { get; }
        IQBBoolType IsMultiCurrencyOn { get; }
    }

    public interface INameFilter : IQBBase
    {
        IQBStringType Name { get; }
    }

    public interface IORAccountListQuery : IQBBase
    {
        IAccountListFilter AccountListFilter { get; }  // xml: none (QBFC-only grouping; children sit in the parent element)
        IBSTRList FullNameList { get; }  // xml: FullName* (repeated)
    }

    public interface IORApplyPayment : IQBBase
    {
        IAppliedToTxnAddList AppliedToTxnAddList { get; }  // xml: AppliedToTxnAdd* (repeated)
        IQBBoolType IsAutoApply { get; }
    }

    public interface IORCheckPrint : IQBBase
    {
        IQBBoolType IsToBePrinted { get; }
    }

    public interface IORCreditMemoLineAdd : IQBBase
    {
        ICreditMemoLineAdd CreditMemoLineAdd { get; }
        ICreditMemoLineGroupAdd CreditMemoLineGroupAdd { get; }
    }

    public interface IORCreditMemoLineAddList : IQBBase
    {
        IORCreditMemoLineAdd Append();
    }

    public interface IORCustomerListQuery : IQBBase
    {
        ICustomerListFilter CustomerListFilter { get; }  // xml: none (QBFC-only grouping; children sit in the parent element)
        IBSTRList FullNameList { get; }  // xml: FullName* (repeated)
        IBSTRList ListIDList { get; }  // xml: ListID* (repeated)
    }

    public interface IORDataExtDefQuery : IQBBase
    {
        IENAssignToObjectList AssignToObjectList { get; }  // list interface name assumed; xml: AssignToObject* ; only Add(ENAssignToObject.atoItem)
    }

    public interface IORDateRangeFilter : IQBBase
    {
        ITxnDateRangeFilter TxnDateRangeFilter { get; }
    }

    public interface IORDiscountRate : IQBBase
    {
        IQBPriceType DiscountRate { get; }  // PRICETYPE in qbXML ItemDiscountRet (read via UtilityFunctions.ToDouble only)
        IQBPercentType DiscountRatePercent { get; }
        ENORDiscountRate ortype { get; }
    }

    public interface IOREntityFilter : IQBBase
    {
        IBSTRList FullNameList { get; }  // xml: FullName* (repeated)
        IBSTRList ListIDList { get; }  // xml: ListID* (repeated)
    }

    public interface IORInvoiceLineAdd : IQBBase
    {
        IInvoiceLineAdd InvoiceLineAdd { get; }
        IInvoiceLineGroupAdd InvoiceLineGroupAdd { get; }
    }

    public interface IORInvoiceLineAddList : IQBBase
    {
        IORInvoiceLineAdd Append();
    }

    public interface IORInvoiceQuery : IQBBase
    {
        IInvoiceFilter InvoiceFilter { get; }  // xml: none (QBFC-only grouping; children sit in the parent element)
        IBSTRList RefNumberList { get; }  // xml: RefNumber* (repeated)
    }

    public interface IORItemAssemblyORInventory : IQBBase
    {
        IQBBaseRef ItemInventoryAssemblyRef { get; }
        IQBBaseRef ItemInventoryRef { get; }
        ENORItemAssemblyORInventory ortype { get; }
    }

    public interface IORItemFilter : IQBBase
    {
        IBSTRList ListIDList { get; }  // xml: ListID* (repeated)
    }

    public interface IORItemRet : IQBBase
    {
        IItemDiscountRet ItemDiscountRet { get; }
        IItemGroupRet ItemGroupRet { get; }
        IItemInventoryAssemblyRet ItemInventoryAssemblyRet { get; }
        IItemInventoryRet ItemInventoryRet { get; }
        IItemNonInventoryRet ItemNonInventoryRet { get; }
        IItemOtherChargeRet ItemOtherChargeRet { get; }
        IItemPaymentRet ItemPaymentRet { get; }
        IItemSalesTaxGroupRet ItemSalesTaxGroupRet { get; }
        IItemSalesTaxRet ItemSalesTaxRet { get; }
        IItemServiceRet ItemServiceRet { get; }
        IItemSubtotalRet ItemSubtotalRet { get; }
        ENORItemRet ortype { get; }
    }

    public interface IORItemRetList : IQBBase
    {
        int Count { get; }
        IORItemRet GetAt(int index);
    }

    public interface IORItemSitesFilter : IQBBase
    {
        IItemSiteFilter ItemSiteFilter { get; }  // xml: check qbXML ItemSitesQueryRq schema (element vs QBFC grouping)
    }

    public interface IORItemSitesQuery : IQBBase
    {
        IItemSitesFilter ItemSitesFilter { get; }  // xml: check qbXML ItemSitesQueryRq schema (element vs QBFC grouping)
    }

    public interface IORJournalLine : IQBBase
    {
        IJournalCreditLine JournalCreditLine { get; }
        IJournalDebitLine JournalDebitLine { get; }
    }

    public interface IORJournalLineList : IQBBase
    {
        IORJournalLine Append();
    }

    public interface IORListQuery : IQBBase
    {
        IBSTRList FullNameList { get; }  // xml: FullName* (repeated)
        IListFilter ListFilter { get; }  // xml: none (QBFC-only grouping; children sit in the parent element)
        IBSTRList ListIDList { get; }  // xml: ListID* (repeated)
    }

    public interface IORListQueryWithOwnerIDAndClass : IQBBase
    {
        IBSTRList FullNameList { get; }  // xml: FullName* (repeated)
    }

    public interface IORListTxn : IQBBase
    {
        IListDataExt ListDataExt { get; }  // xml: none (QBFC-only grouping; children sit in the parent element)
    }

    public interface IORNameFilter : IQBBase
    {
        INameFilter NameFilter { get; }
    }

    public interface IORPaymentMethodListQuery : IQBBase
    {
        IBSTRList FullNameList { get; }  // xml: FullName* (repeated)
    }

    public interface IORPrice : IQBBase
    {
        IQBPriceType Price { get; }
        IQBPercentType PricePercent { get; }
        ENORPrice ortype { get; }
    }

    public interface IORPurchaseOrderLineAdd : IQBBase
    {
        IPurchaseOrderLineAdd PurchaseOrderLineAdd { get; }
        IPurchaseOrderLineGroupAdd PurchaseOrderLineGroupAdd { get; }
    }

    public interface IORPurchaseOrderLineAddList : IQBBase
    {
        IORPurchaseOrderLineAdd Append();
    }

    public interface IORQuantityAdjustment : IQBBase
    {
        IQBQuanType QuantityDifference { get; }
    }

    public interface IORRatePriceLevel : IQBBase
    {
        IQBBaseRef PriceLevelRef { get; }
    }

    public interface IORSalesOrderLineAdd : IQBBase
    {
        ISalesOrderLineAdd SalesOrderLineAdd { get; }
        ISalesOrderLineGroupAdd SalesOrderLineGroupAdd { get; }
    }

    public interface IORSalesOrderLineAddList : IQBBase
    {
        IORSalesOrderLineAdd Append();
    }

    public interface IORSalesPurchase : IQBBase
    {
        ISalesAndPurchase SalesAndPurchase { get; }
        ISalesOrPurchase SalesOrPurchase { get; }
        ENORSalesPurchase ortype { get; }
    }

    public interface IORSalesPurchaseMod : IQBBase
    {
        ISalesAndPurchaseMod SalesAndPurchaseMod { get; }
        ISalesOrPurchaseMod SalesOrPurchaseMod { get; }
    }

    public interface IORSalesReceiptLineAdd : IQBBase
    {
        ISalesReceiptLineAdd SalesReceiptLineAdd { get; }
        ISalesReceiptLineGroupAdd SalesReceiptLineGroupAdd { get; }
    }

    public interface IORSalesReceiptLineAddList : IQBBase
    {
        IORSalesReceiptLineAdd Append();
    }

    public interface IORSerialLotNumber : IQBBase
    {
        IQBStringType LotNumber { get; }
        IQBStringType SerialNumber { get; }
    }

    public interface IORTermsRet : IQBBase
    {
        IDateDrivenTermsRet DateDrivenTermsRet { get; }
        IStandardTermsRet StandardTermsRet { get; }
        ENORTermsRet ortype { get; }
    }

    public interface IORTermsRetList : IQBBase
    {
        int Count { get; }
        IORTermsRet GetAt(int index);
    }

    public interface IORTxnDateRangeFilter : IQBBase
    {
        ITxnDateFilter TxnDateFilter { get; }  // xml: none (QBFC-only grouping; children sit in the parent element)
    }

    public interface IORTxnNoAccountQuery : IQBBase
    {
        IBSTRList RefNumberList { get; }  // xml: RefNumber* (repeated)
        ITxnFilterNoAccount TxnFilterNoAccount { get; }  // xml: none (QBFC-only grouping; children sit in the parent element)
    }

    public interface IORTxnQuery : IQBBase
    {
        IBSTRList RefNumberList { get; }  // xml: RefNumber* (repeated)
        ITxnFilter TxnFilter { get; }  // xml: none (QBFC-only grouping; children sit in the parent element)
    }

    public interface IORTypeAdjustment : IQBBase
    {
        IQuantityAdjustment QuantityAdjustment { get; }
    }

    public interface IORVendorListQuery : IQBBase
    {
        IBSTRList FullNameList { get; }  // xml: FullName* (repeated)
    }

    public interface IPaymentMethodAdd : IQBBase
    {
        IQBStringType Name { get; }
    }

    public interface IPaymentMethodQuery : IQBBase
    {
        IORPaymentMethodListQuery ORPaymentMethodListQuery { get; }  // xml: none (OR wrapper; its set/present child decides)
    }

    public interface IPaymentMethodRet : IQBBase
    {
        IQBIDType ListID { get; }
        IQBStringType Name { get; }
    }

    public interface IPaymentMethodRetList : IQBBase
    {
        int Count { get; }
        IPaymentMethodRet GetAt(int index);
    }

    public interface IPreferencesQuery : IQBBase
    {
    }

    public interface IPreferencesRet : IQBBase
    {
        IMultiCurrencyPreferences MultiCurrencyPreferences { get; }
        IPurchasesAndVendorsPreferences PurchasesAndVendorsPreferences { get; }
        ISalesTaxPreferences SalesTaxPreferences { get; }
    }

    public interface IPriceLevelQuery : IQBBase
    {
    }

    public interface IPriceLevelRet : IQBBase
    {
        IQBIDType ListID { get; }
        IQBStringType Name { get; }
    }

    public interface IPriceLevelRetList : IQBBase
    {
        int Count { get; }
        IPriceLevelRet GetAt(int index);
    }

    public interface IPurchaseOrderAdd : IQBBase
    {
        IQBBaseRef ClassRef { get; }
        IQBStringType FOB { get; }
        IQBBoolType IsToBeEmailed { get; }
        IQBBoolType IsToBePrinted { get; }
        IQBStringType Memo { get; }
        IORPurchaseOrderLineAddList ORPurchaseOrderLineAddList { get; }  // xml: none; each Append() adds the chosen alternative element
        IQBStringType Other1 { get; }
        IQBStringType Other2 { get; }
        IQBStringType RefNumber { get; }
        IAddress ShipAddress { get; }
        IQBBaseRef ShipMethodRef { get; }
        IQBBaseRef TemplateRef { get; }
        IQBBaseRef TermsRef { get; }
        IQBDateType TxnDate { get; }
        IAddress VendorAddress { get; }
        IQBBaseRef VendorRef { get; }
    }

    public interface IPurchaseOrderLineAdd : IQBBase
    {
        IQBAmountType Amount { get; }
        IQBBaseRef ClassRef { get; }
        IQBBaseRef CustomerRef { get; }
        IQBStringType Desc { get; }
        IQBBaseRef InventorySiteLocationRef { get; }
        IQBBaseRef ItemRef { get; }
        IQBStringType ManufacturerPartNumber { get; }
        IQBStringType Other1 { get; }
        IQBStringType Other2 { get; }
        IQBBaseRef OverrideItemAccountRef { get; }
        IQBQuanType Quantity { get; }
        IQBPriceType Rate { get; }
        IQBStringType UnitOfMeasure { get; }
    }

    public interface IPurchaseOrderLineGroupAdd : IQBBase
    {
        IQBBaseRef InventorySiteLocationRef { get; }
        IQBBaseRef ItemGroupRef { get; }
        IQBQuanType Quantity { get; }
        IQBStringType UnitOfMeasure { get; }
    }

    public interface IPurchaseOrderRet : IQBBase
    {
        IQBStringType RefNumber { get; }
        IQBIDType TxnID { get; }
    }

    public interface IPurchasesAndVendorsPreferences : IQBBase
    {
        IQBBoolType IsUsingInventory { get; }
    }

    public interface IQBAmountType : IQBBase
    {
        double GetValue();
        void SetValue(double val);
    }

    // no member of IQBBase is called
    public interface IQBBase
    {
    }

    public interface IQBBaseRef : IQBBase
    {
        IQBStringType FullName { get; }
        IQBIDType ListID { get; }
    }

    public interface IQBBoolType : IQBBase
    {
        bool GetValue();
        void SetValue(bool val);
    }

    public interface IQBDateTimeType : IQBBase
    {
        System.DateTime GetValue();
        void SetValue(System.DateTime val, bool asDateOnly);  // always called with (DateTime, true); true = date-only
    }

    public interface IQBDateType : IQBBase
    {
        System.DateTime GetValue();
        void SetValue(System.DateTime val);
    }

    public interface IQBENAccountTypeType : IQBBase
    {
        string GetAsString();
        ENAccountType GetValue();
        void SetValue(ENAccountType val);
    }

    public interface IQBENActiveStatusType : IQBBase
    {
        void SetValue(ENActiveStatus val);
    }

    public interface IQBENFirstMonthFiscalYearType : IQBBase
    {
        ENFirstMonthFiscalYear GetValue();
    }

    public interface IQBENFirstMonthIncomeTaxYearType : IQBBase
    {
        ENFirstMonthIncomeTaxYear GetValue();
    }

    public interface IQBENListDataExtTypeType : IQBBase
    {
        void SetValue(ENListDataExtType val);
    }

    public interface IQBENPaySalesTaxType : IQBBase
    {
        ENPaySalesTax GetValue();
    }

    public interface IQBENResponseTypeType : IQBBase
    {
        short GetValue();  // numeric: the code compares it with (short)ENResponseType.x
    }

    public interface IQBENServiceStatusType : IQBBase
    {
        string GetAsString();
    }

    public interface IQBENTemplateTypeType : IQBBase
    {
        string GetAsString();
    }

    public interface IQBENTxnDelTypeType : IQBBase
    {
        void SetValue(ENTxnDelType val);
    }

    public interface IQBENTxnDisplayModTypeType : IQBBase
    {
        void SetValue(ENTxnDisplayModType val);
    }

    public interface IQBENTxnVoidTypeType : IQBBase
    {
        void SetValue(ENTxnVoidType val);
    }

    public interface IQBENiteratorType : IQBBase
    {
        void SetValue(ENiterator val);
    }

    public interface IQBGUIDType : IQBBase
    {
        string GetValue();
        void SetValue(string val);
    }

    public interface IQBIDType : IQBBase
    {
        string GetValue();
        void SetValue(string val);
    }

    public interface IQBIntType : IQBBase
    {
        int GetValue();
        void SetValue(int val);
    }

    public interface IQBPercentType : IQBBase
    {
        double GetValue();
    }

    public interface IQBPriceType : IQBBase
    {
        double GetValue();
        void SetValue(double val);
    }

    public interface IQBQuanType : IQBBase
    {
        double GetValue();
        void SetValue(double val);
    }

    public interface IQBStringType : IQBBase
    {
        string GetValue();
        void SetValue(string val);
    }

    public interface IQBUUIDType : IQBBase
    {
        void SetValue(string val);
    }

    public interface IQuantityAdjustment : IQBBase
    {
        IQBBaseRef InventorySiteLocationRef { get; }
        IORQuantityAdjustment ORQuantityAdjustment { get; }  // xml: none (OR wrapper; its set/present child decides)
    }

    public interface IReceivePaymentAdd : IQBBase
    {
        IQBBaseRef ARAccountRef { get; }
        IQBBaseRef CustomerRef { get; }
        IQBBaseRef DepositToAccountRef { get; }
        IQBStringType Memo { get; }
        IORApplyPayment ORApplyPayment { get; }  // xml: none (OR wrapper; its set/present child decides)
        IQBBaseRef PaymentMethodRef { get; }
        IQBStringType RefNumber { get; }
        IQBAmountType TotalAmount { get; }
        IQBDateType TxnDate { get; }
    }

    public interface IReceivePaymentRet : IQBBase
    {
        IQBStringType RefNumber { get; }
        IQBIDType TxnID { get; }
    }

    public interface IRequestList : IQBBase
    {
        int Count { get; }
    }

    public interface IResponse
    {
        IQBBase Detail { get; }  // Ret list/Ret/null; runtime object must implement the interface the code casts to (XQueryRs -> IXRetList, XAddRs/XModRs -> IXRet; ItemQuery -> IORItemRetList, TermsQuery -> IORTermsRetList)
        int StatusCode { get; }  // xml: Rs/@statusCode
        string StatusMessage { get; }  // xml: Rs/@statusMessage
        IQBENResponseTypeType Type { get; }  // not an element: derived from the Rs element name (e.g. AccountQueryRs -> 1082)
        string iteratorID { get; }  // xml: Rs/@iteratorID
        int iteratorRemainingCount { get; }  // xml: Rs/@iteratorRemainingCount
    }

    public interface IResponseList
    {
        int Count { get; }
        IResponse GetAt(int index);
    }

    public interface ISalesAndPurchase : IQBBase
    {
        IQBBaseRef ExpenseAccountRef { get; }
        IQBBaseRef IncomeAccountRef { get; }
        IQBBaseRef PrefVendorRef { get; }
        IQBPriceType PurchaseCost { get; }
        IQBStringType PurchaseDesc { get; }
        IQBStringType SalesDesc { get; }
        IQBPriceType SalesPrice { get; }
    }

    public interface ISalesAndPurchaseMod : IQBBase
    {
        IQBPriceType SalesPrice { get; }
    }

    public interface ISalesOrPurchase : IQBBase
    {
        IQBBaseRef AccountRef { get; }
        IQBStringType Desc { get; }
        IORPrice ORPrice { get; }  // xml: none (OR wrapper; its set/present child decides)
    }

    public interface ISalesOrPurchaseMod : IQBBase
    {
        IORPrice ORPrice { get; }  // xml: none (OR wrapper; its set/present child decides)
    }

    public interface ISalesOrderAdd : IQBBase
    {
        IAddress BillAddress { get; }
        IQBBaseRef ClassRef { get; }
        IQBBaseRef CustomerMsgRef { get; }
        IQBBaseRef CustomerRef { get; }
        IQBBaseRef CustomerSalesTaxCodeRef { get; }
        IQBGUIDType ExternalGUID { get; }
        IQBStringType FOB { get; }
        IQBBoolType IsToBeEmailed { get; }
        IQBBoolType IsToBePrinted { get; }
        IQBBaseRef ItemSalesTaxRef { get; }
        IQBStringType Memo { get; }
        IORSalesOrderLineAddList ORSalesOrderLineAddList { get; }  // xml: none; each Append() adds the chosen alternative element
        IQBStringType Other { get; }
        IQBStringType PONumber { get; }
        IQBStringType RefNumber { get; }
        IQBBaseRef SalesRepRef { get; }
        IAddress ShipAddress { get; }
        IQBDateType ShipDate { get; }
        IQBBaseRef ShipMethodRef { get; }
        IQBBaseRef TemplateRef { get; }
        IQBBaseRef TermsRef { get; }
        IQBDateType TxnDate { get; }
    }

    public interface ISalesOrderLineAdd : IQBBase
    {
        IQBAmountType Amount { get; }
        IQBBaseRef ClassRef { get; }
        IDataExtList DataExtList { get; }  // xml: DataExt* (repeated)
        IQBStringType Desc { get; }
        IQBBaseRef InventorySiteLocationRef { get; }
        IQBBaseRef InventorySiteRef { get; }
        IQBBaseRef ItemRef { get; }
        IORRatePriceLevel ORRatePriceLevel { get; }  // xml: none (OR wrapper; its set/present child decides)
        IORSerialLotNumber ORSerialLotNumber { get; }  // xml: none (OR wrapper; its set/present child decides)
        IQBStringType Other1 { get; }
        IQBStringType Other2 { get; }
        IQBQuanType Quantity { get; }
        IQBBaseRef SalesTaxCodeRef { get; }
        IQBStringType UnitOfMeasure { get; }
    }

    public interface ISalesOrderLineGroupAdd : IQBBase
    {
        IDataExtList DataExtList { get; }  // xml: DataExt* (repeated)
        IQBBaseRef InventorySiteLocationRef { get; }
        IQBBaseRef InventorySiteRef { get; }
        IQBBaseRef ItemGroupRef { get; }
        IQBQuanType Quantity { get; }
        IQBStringType UnitOfMeasure { get; }
    }

    public interface ISalesOrderQuery : IQBBase
    {
        IORTxnNoAccountQuery ORTxnNoAccountQuery { get; }  // xml: none (OR wrapper; its set/present child decides)
    }

    public interface ISalesOrderRet : IQBBase
    {
        IQBBaseRef CustomerRef { get; }
        IQBStringType Memo { get; }
        IQBStringType Other { get; }
        IQBStringType RefNumber { get; }
        IQBAmountType SalesTaxTotal { get; }
        IQBAmountType Subtotal { get; }
        IQBIDType TxnID { get; }
    }

    public interface ISalesOrderRetList : IQBBase
    {
        int Count { get; }
        ISalesOrderRet GetAt(int index);
    }

    public interface ISalesReceiptAdd : IQBBase
    {
        IAddress BillAddress { get; }
        IQBBaseRef ClassRef { get; }
        IQBBaseRef CustomerMsgRef { get; }
        IQBBaseRef CustomerRef { get; }
        IQBBaseRef CustomerSalesTaxCodeRef { get; }
        IQBBaseRef DepositToAccountRef { get; }
        IQBGUIDType ExternalGUID { get; }
        IQBStringType FOB { get; }
        IQBBoolType IsPending { get; }
        IQBBoolType IsToBeEmailed { get; }
        IQBBoolType IsToBePrinted { get; }
        IQBBaseRef ItemSalesTaxRef { get; }
        IQBStringType Memo { get; }
        IORSalesReceiptLineAddList ORSalesReceiptLineAddList { get; }  // xml: none; each Append() adds the chosen alternative element
        IQBStringType Other { get; }
        IQBBaseRef PaymentMethodRef { get; }
        IQBStringType RefNumber { get; }
        IQBBaseRef SalesRepRef { get; }
        IAddress ShipAddress { get; }
        IQBDateType ShipDate { get; }
        IQBBaseRef ShipMethodRef { get; }
        IQBBaseRef TemplateRef { get; }
        IQBDateType TxnDate { get; }
    }

    public interface ISalesReceiptLineAdd : IQBBase
    {
        IQBAmountType Amount { get; }
        IQBBaseRef ClassRef { get; }
        IDataExtList DataExtList { get; }  // xml: DataExt* (repeated)
        IQBStringType Desc { get; }
        IQBBaseRef InventorySiteLocationRef { get; }
        IQBBaseRef InventorySiteRef { get; }
        IQBBaseRef ItemRef { get; }
        IORRatePriceLevel ORRatePriceLevel { get; }  // xml: none (OR wrapper; its set/present child decides)
        IORSerialLotNumber ORSerialLotNumber { get; }  // xml: none (OR wrapper; its set/present child decides)
        IQBStringType Other1 { get; }
        IQBStringType Other2 { get; }
        IQBBaseRef OverrideItemAccountRef { get; }
        IQBQuanType Quantity { get; }
        IQBBaseRef SalesTaxCodeRef { get; }
        IQBStringType UnitOfMeasure { get; }
    }

    public interface ISalesReceiptLineGroupAdd : IQBBase
    {
        IDataExtList DataExtList { get; }  // xml: DataExt* (repeated)
        IQBBaseRef InventorySiteLocationRef { get; }
        IQBBaseRef InventorySiteRef { get; }
        IQBBaseRef ItemGroupRef { get; }
        IQBQuanType Quantity { get; }
        IQBStringType UnitOfMeasure { get; }
    }

    public interface ISalesReceiptRet : IQBBase
    {
        IQBBaseRef CustomerRef { get; }
        IQBStringType Memo { get; }
        IQBStringType Other { get; }
        IQBStringType RefNumber { get; }
        IQBAmountType SalesTaxTotal { get; }
        IQBAmountType Subtotal { get; }
        IQBIDType TxnID { get; }
    }

    public interface ISalesRepQuery : IQBBase
    {
    }

    public interface ISalesTaxCodeQuery : IQBBase
    {
    }

    public interface ITemplateQuery : IQBBase
    {
    }

    public interface ITermsQuery : IQBBase
    {
    }

    public interface IVendorAdd : IQBBase
    {
        IQBStringType CompanyName { get; }
        IQBStringType Name { get; }
    }

    public interface IVendorQuery : IQBBase
    {
        IORVendorListQuery ORVendorListQuery { get; }  // xml: none (OR wrapper; its set/present child decides)
    }

    public interface IVendorRet : IQBBase
    {
        IQBStringType CompanyName { get; }
        IQBIDType ListID { get; }
        IQBStringType Name { get; }
    }

    public interface IVendorRetList : IQBBase
    {
        int Count { get; }
        IVendorRet GetAt(int index);
    }
}
