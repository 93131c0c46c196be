/*
 * Data holders for building a request that adds a sales receipt. SalesReceiptAddRq owns one
 * SalesReceiptAdd, which owns header references, a billing and a shipping address, a card
 * transaction block, and lists of item lines and item-group lines. Further classes describe
 * shipping details, receipt items and several kinds of tender. No class has behaviour beyond get
 * and set. Most backing fields are set to empty strings or fresh objects where declared, so a new
 * graph can be walked without null checks, except for a few string fields left unassigned or
 * anything a caller sets to null.
 */
using System;
using System.Web;

namespace UnifyDTO.Request 
{  
    /// <summary>
    /// Card details for one transaction. Every field starts as an empty string, so an unset value
    /// reads as "" rather than null. Values are stored exactly as given, with no format or range
    /// check on the number, month or year.
    /// </summary>
    public class CreditCardTxnInputInfo
    {
        private string _CreditCardNumber = "";
        private string _ExpirationMonth = "";
        /// <summary>
        /// Month and year are separate strings, so "7" and "07" are both kept as written; any
        /// combining or comparison into a date happens elsewhere.
        /// </summary>
        private string _ExpirationYear = "";
        private string _NameOnCard = "";
        private string _CreditCardAddress = "";
        private string _CreditCardPostalCode = "";
        private string _CommercialCardCode = "";
        /// <summary>
        /// TransactionMode and CreditCardTxnType are free-form strings; this class does not
        /// restrict them to any set of values.
        /// </summary>
        private string _TransactionMode = "";
        private string _CreditCardTxnType = "";

        public string CreditCardNumber
        {
            get { return _CreditCardNumber; }
            set { _CreditCardNumber = value; }
        }
        public string ExpirationMonth
        {
            get { return _ExpirationMonth; }
            set { _ExpirationMonth = value; }
        }
        public string ExpirationYear
        {
            get { return _ExpirationYear; }
            set { _ExpirationYear = value; }
        }
        public string NameOnCard
        {
            get { return _NameOnCard; }
            set { _NameOnCard = value; }
        }
        public string CreditCardAddress
        {
            get { return _CreditCardAddress; }
            set { _CreditCardAddress = value; }
        }
        public string CreditCardPostalCode
        {
            get { return _CreditCardPostalCode; }
            set { _CreditCardPostalCode = value; }
        }
        public string CommercialCardCode
        {
            get { return _CommercialCardCode; }
            set { _CommercialCardCode = value; }
        }
        public string TransactionMode
        {
            get { return _TransactionMode; }
            set { _TransactionMode = value; }
        }
        public string CreditCardTxnType
        {
            get { return _CreditCardTxnType; }
            set { _CreditCardTxnType = value; }
        }
    }
    /// <summary>
    /// Outcome fields for a card transaction, all string-typed and initialized to "". Because none
    /// start null, a caller can only tell "never populated" by checking for an empty string.
    /// </summary>
    public class CreditCardTxnResultInfo
    {
        private string _ResultCode = "";
        private string _ResultMessage = "";
        private string _CreditCardTransID = "";
        private string _MerchantAccountNumber = "";
        private string _AuthorizationCode = "";
        /// <summary>
        /// The street and postal-code verification results and the security-code match are kept as
        /// raw strings, with no mapping to an enum or bool.
        /// </summary>
        private string _AVSStreet = "";
        private string _AVSZip = "";
        private string _CardSecurityCodeMatch = "";
        private string _ReconBatchID = "";
        private string _PaymentGroupingCode = "";
        private string _PaymentStatus = "";
        /// <summary>
        /// The authorization time and stamp are both raw strings; nothing here parses them into a
        /// date type, so their format is whatever the producer wrote.
        /// </summary>
        private string _TxnAuthorizationTime = "";
        private string _TxnAuthorizationStamp = "";
        private string _ClientTransID = "";

        public string ResultCode
        {
            get { return _ResultCode; }
            set { _ResultCode = value; }
        }
        public string ResultMessage
        {
            get { return _ResultMessage; }
            set { _ResultMessage = value; }
        }
        public string CreditCardTransID
        {
            get { return _CreditCardTransID; }
            set { _CreditCardTransID = value; }
        }
        public string MerchantAccountNumber
        {
            get { return _MerchantAccountNumber; }
            set { _MerchantAccountNumber = value; }
        }
        public string AuthorizationCode
        {
            get { return _AuthorizationCode; }
            set { _AuthorizationCode = value; }
        }
        public string AVSStreet
        {
            get { return _AVSStreet; }
            set { _AVSStreet = value; }
        }
        public string AVSZip
        {
            get { return _AVSZip; }
            set { _AVSZip = value; }
        }
        public string CardSecurityCodeMatch
        {
            get { return _CardSecurityCodeMatch; }
            set { _CardSecurityCodeMatch = value; }
        }
        public string ReconBatchID
        {
            get { return _ReconBatchID; }
            set { _ReconBatchID = value; }
        }
        public string PaymentGroupingCode
        {
            get { return _PaymentGroupingCode; }
            set { _PaymentGroupingCode = value; }
        }
        public string PaymentStatus
        {
            get { return _PaymentStatus; }
            set { _PaymentStatus = value; }
        }
        public string TxnAuthorizationTime
        {
            get { return _TxnAuthorizationTime; }
            set { _TxnAuthorizationTime = value; }
        }
        public string TxnAuthorizationStamp
        {
            get { return _TxnAuthorizationStamp; }
            set { _TxnAuthorizationStamp = value; }
        }
        public string ClientTransID
        {
            get { return _ClientTransID; }
            set { _ClientTransID = value; }
        }
    }
    /// <summary>
    /// Pairs the input and result halves of one card transaction. Both are created eagerly, so
    /// info.CreditCardTxnInputInfo.NameOnCard can be read on a fresh instance and returns ""
    /// without a null check.
    /// </summary>
    public class CreditCardTxnInfo
    {
        private CreditCardTxnInputInfo _CreditCardTxnInputInfo = new CreditCardTxnInputInfo();
        private CreditCardTxnResultInfo _CreditCardTxnResultInfo = new CreditCardTxnResultInfo();

        public CreditCardTxnInputInfo CreditCardTxnInputInfo
        {
            get { return _CreditCardTxnInputInfo; }
            // The setter accepts any reference, including null. Null replaces the eagerly created
            // instance, and chained access through this property would then throw a
            // NullReferenceException.
            set { _CreditCardTxnInputInfo = value; }
        }
        public CreditCardTxnResultInfo CreditCardTxnResultInfo
        {
            get { return _CreditCardTxnResultInfo; }
            set { _CreditCardTxnResultInfo = value; }
        }
    }
    /// <summary>
    /// One item-group line of a receipt. It holds a reference to the group item, a quantity, a
    /// unit, an inventory site and site location, and its own list of data extensions.
    /// </summary>
    public class SalesReceiptLineGroupAdds
    {
        private UnifyDTO.Common.ObjectRef _ItemGroupRef = new UnifyDTO.Common.ObjectRef();
        /// <summary>
        /// Quantity here is a double defaulting to 0, while the single-item line class keeps
        /// Quantity as a string. Moving a value between the two needs explicit parsing or
        /// formatting.
        /// </summary>
        private double _Quantity; 
        private string _UnitOfMeasure = "";
        /// <summary>
        /// Site and site-location references are separate objects created per instance, so two
        /// group lines never share one unless a caller assigns the same object to both.
        /// </summary>
        private UnifyDTO.Common.ObjectRef _InventorySiteRef = new UnifyDTO.Common.ObjectRef();
        private UnifyDTO.Common.ObjectRef _InventorySiteLocationRef = new UnifyDTO.Common.ObjectRef();
        /// <summary>
        /// Starts as an empty list rather than null, so callers can call DataExt.Add directly.
        /// </summary>
        private System.Collections.Generic.List<DataExts> _DataExt = new System.Collections.Generic.List<DataExts>();

        public UnifyDTO.Common.ObjectRef ItemGroupRef
        {
            get { return _ItemGroupRef; }
            set { _ItemGroupRef = value; }
        }
        public double Quantity
        {
            get { return _Quantity; }
            set { _Quantity = value; }
        }
        public string UnitOfMeasure
        {
            get { return _UnitOfMeasure; }
            set { _UnitOfMeasure = value; }
        }
        public UnifyDTO.Common.ObjectRef InventorySiteRef
        {
            get { return _InventorySiteRef; }
            set { _InventorySiteRef = value; }
        }
        public UnifyDTO.Common.ObjectRef InventorySiteLocationRef
        {
            get { return _InventorySiteLocationRef; }
            set { _InventorySiteLocationRef = value; }
        }
        public System.Collections.Generic.List<DataExts> DataExt
        {
            get { return _DataExt; }
            set { _DataExt = value; }
        }
        /// <summary>
        /// Auto-property defaulting to 0. Nothing in this class assigns or checks it, so distinct
        /// sequence values exist only if callers set them.
        /// </summary>
        public int LineItemSequence { get; set; }
    }
    /// <summary>
    /// One item line of a receipt, carrying the item, description, quantity, rate, amount, pricing
    /// and tax references, inventory placement, serial or lot number, two free-text fields and data
    /// extensions.
    /// </summary>
    public class SalesReceiptLineAdds
    {
        private UnifyDTO.Common.ObjectRef _ItemRef = new UnifyDTO.Common.ObjectRef();
        private string _Desc = "";
        /// <summary>
        /// _Quantity and _Rate are the only string fields in this class with no initializer, so
        /// they read null on a new line while every other string field reads "".
        /// </summary>
        private string _Quantity;
        private string _UnitOfMeasure = "";
        private string _Rate;
        private UnifyDTO.Common.ObjectRef _PriceLevelRef = new UnifyDTO.Common.ObjectRef();
        private UnifyDTO.Common.ObjectRef _ClassRef = new UnifyDTO.Common.ObjectRef();
        /// <summary>
        /// Amount is a string like Quantity and Rate. No relation such as amount = quantity × rate
        /// is computed or enforced here, so callers decide which of the three to fill.
        /// </summary>
        private string _Amount = "";
        private string _OptionForPriceRuleConflict = ""; 
        private UnifyDTO.Common.ObjectRef _InventorySiteRef = new UnifyDTO.Common.ObjectRef();
        private UnifyDTO.Common.ObjectRef _InventorySiteLocationRef = new UnifyDTO.Common.ObjectRef();
        /// <summary>
        /// Serial and lot number are independent strings; nothing here stops both from being filled
        /// on the same line.
        /// </summary>
        private string _SerialNumber = "";
        private string _LotNumber = "";
        /// <summary>
        /// The tax-code and override-account references, like the other reference fields, each
        /// start as a fresh empty object for every line.
        /// </summary>
        private UnifyDTO.Common.ObjectRef _SalesTaxCodeRef = new UnifyDTO.Common.ObjectRef();
        private UnifyDTO.Common.ObjectRef _OverrideItemAccountRef = new UnifyDTO.Common.ObjectRef();
        private string _Other1 = "";
        private string _Other2 = "";
        private System.Collections.Generic.List<DataExts> _DataExt = new System.Collections.Generic.List<DataExts>();
        /// <summary>
        /// Spelled defMacro here and in SalesReceiptAdd, but DefMacro in SalesOrderAdd. Name-based
        /// serialization or mapping therefore sees two different member names.
        /// </summary>
        private string _defMacro = "";
 
        public UnifyDTO.Common.ObjectRef ItemRef
        {
            get { return _ItemRef; }
            set { _ItemRef = value; }
        }
        public string Desc
        {
            get { return _Desc; }
            set { _Desc = value; }
        }
        public string Quantity
        {
            get { return _Quantity; }
            set { _Quantity = value; }
        }
        public string UnitOfMeasure
        {
            get { return _UnitOfMeasure; }
            set { _UnitOfMeasure = value; }
        }
        public string Rate
        {
            get { return _Rate; }
            set { _Rate = value; }
        }
        public UnifyDTO.Common.ObjectRef PriceLevelRef
        {
            get { return _PriceLevelRef; }
            set { _PriceLevelRef = value; }
        }
        public UnifyDTO.Common.ObjectRef ClassRef
        {
            get { return _ClassRef; }
            set { _ClassRef = value; }
        }
        public string Amount
        {
            get { return _Amount; }
            set { _Amount = value; }
        }
        public string OptionForPriceRuleConflict
        {
            get { return _OptionForPriceRuleConflict; }
            set { _OptionForPriceRuleConflict = value; }
        }
        public UnifyDTO.Common.ObjectRef InventorySiteRef
        {
            get { return _InventorySiteRef; }
            set { _InventorySiteRef = value; }
        }
        public UnifyDTO.Common.ObjectRef InventorySiteLocationRef
        {
            get { return _InventorySiteLocationRef; }
            set { _InventorySiteLocationRef = value; }
        }
        public string SerialNumber
        {
            get { return _SerialNumber; }
            set { _SerialNumber = value; }
        }
        public string LotNumber
        {
            get { return _LotNumber; }
            set { _LotNumber = value; }
        }
        public UnifyDTO.Common.ObjectRef SalesTaxCodeRef
        {
            get { return _SalesTaxCodeRef; }
            set { _SalesTaxCodeRef = value; }
        }
        public UnifyDTO.Common.ObjectRef OverrideItemAccountRef
        {
            get { return _OverrideItemAccountRef; }
            set { _OverrideItemAccountRef = value; }
        }
        public string Other1
        {
            get { return _Other1; }
            set { _Other1 = value; }
        }
        public string Other2
        {
            get { return _Other2; }
            set { _Other2 = value; }
        }
        public System.Collections.Generic.List<DataExts> DataExt
        {
            get { return _DataExt; }
            set { _DataExt = value; }
        }
        public string defMacro
        {
            get { return _defMacro; }
            set { _defMacro = value; }
        }
        /// <summary>
        /// Auto-property defaulting to 0, as in the group-line class. It is the only member here
        /// without a backing field.
        /// </summary>
        public int LineItemSequence { get; set; }
    }

    /// <summary>
    /// Header of a receipt to add. It eagerly creates every reference object, both addresses, the
    /// card transaction block and both line lists, so a fresh instance can be filled field by field
    /// without allocating any child first.
    /// </summary>
    public class SalesReceiptAdd
    {
        private UnifyDTO.Common.ObjectRef _CustomerRef = new UnifyDTO.Common.ObjectRef();
        private UnifyDTO.Common.ObjectRef _ClassRef = new UnifyDTO.Common.ObjectRef();
        private UnifyDTO.Common.ObjectRef _TemplateRef = new UnifyDTO.Common.ObjectRef();
        private string _TxnDate = "";
        private string _RefNumber = "";
        /// <summary>
        /// The billing address uses the common address type, while the shipping address below uses
        /// the ShipAddress type from this namespace, so the two addresses are different types.
        /// </summary>
        private UnifyDTO.Common.QBDAddressDTO _BillAddress= new UnifyDTO.Common.QBDAddressDTO();
        private ShipAddress _ShipAddress = new ShipAddress();
        /// <summary>
        /// IsPending is a string rather than a bool. Like _ShipDate, it has no initializer, so both
        /// read null on a fresh instance, unlike TxnDate, which reads "".
        /// </summary>
        private string _IsPending;
        private string _CheckNumber = "";
        /// <summary>
        /// PaymentMethodRef and DepositToAccountRef are independent reference objects; nothing here
        /// links a payment method to the account chosen.
        /// </summary>
        private UnifyDTO.Common.ObjectRef _PaymentMethodRef = new UnifyDTO.Common.ObjectRef();
        private UnifyDTO.Common.ObjectRef _SalesRepRef = new UnifyDTO.Common.ObjectRef();
        private string _ShipDate;
        private UnifyDTO.Common.ObjectRef _ShipMethodRef = new UnifyDTO.Common.ObjectRef();
        private UnifyDTO.Common.ObjectRef _CustomerMsgRef = new UnifyDTO.Common.ObjectRef();
        private string _FOB = "";
        private UnifyDTO.Common.ObjectRef _ItemSalesTaxRef = new UnifyDTO.Common.ObjectRef();
        private string _Memo = "";
        /// <summary>
        /// IsToBePrinted and IsToBeEmailed are plain bools defaulting to false, so "not set" and
        /// "false" cannot be told apart.
        /// </summary>
        private bool _IsToBePrinted;
        private bool _IsToBeEmailed;
        private UnifyDTO.Common.ObjectRef _CustomerSalesTaxCodeRef = new UnifyDTO.Common.ObjectRef();
        private UnifyDTO.Common.ObjectRef _DepositToAccountRef = new UnifyDTO.Common.ObjectRef();
        /// <summary>
        /// The card block is created with both halves already present, so every receipt carries an
        /// empty card block unless a caller replaces or fills it.
        /// </summary>
        private CreditCardTxnInfo _CreditCardTxnInfo = new CreditCardTxnInfo();
        private string _Other = "";
        private string _ExternalGUID = "";
        /// <summary>
        /// Item lines and group lines live in two separate lists, both starting empty. Nothing here
        /// merges or orders them, and both line classes carry a LineItemSequence that a caller can
        /// set for that purpose.
        /// </summary>
        private System.Collections.Generic.List<SalesReceiptLineAdds> _SalesReceiptLineAdd = new System.Collections.Generic.List<SalesReceiptLineAdds>();
        private System.Collections.Generic.List<SalesReceiptLineGroupAdds> _SalesReceiptLineGroupAdd = new System.Collections.Generic.List<SalesReceiptLineGroupAdds>();
        private string _defMacro = "";

        public UnifyDTO.Common.ObjectRef CustomerRef
        {
            get { return _CustomerRef; }
            set { _CustomerRef = value; }
        }
        public UnifyDTO.Common.ObjectRef ClassRef
        {
            get { return _ClassRef; }
            set { _ClassRef = value; }
        }
        public UnifyDTO.Common.ObjectRef TemplateRef
        {
            get { return _TemplateRef; }
            set { _TemplateRef = value; }
        }
        public string TxnDate
        {
            get { return _TxnDate; }
            set { _TxnDate = value; }
        }
        public string RefNumber
        {
            get { return _RefNumber; }
            set { _RefNumber = value; }
        }
        public UnifyDTO.Common.QBDAddressDTO BillAddress
        {
            get { return _BillAddress; }
            set { _BillAddress = value; }
        }
        public ShipAddress ShipAddress
        {
            get { return _ShipAddress; }
            set { _ShipAddress = value; }
        }
        public string IsPending
        {
            get { return _IsPending; }
            set {_IsPending = value; }
        }
        public string CheckNumber
        {
            get { return _CheckNumber; }
            set { _CheckNumber = value; }
        }
        public UnifyDTO.Common.ObjectRef PaymentMethodRef
        {
            get { return _PaymentMethodRef; }
            set { _PaymentMethodRef = value; }
        }
        public UnifyDTO.Common.ObjectRef SalesRepRef
        {
            get { return _SalesRepRef; }
            set { _SalesRepRef = value; }
        }
        public string ShipDate
        {
            get { return _ShipDate; }
            set { _ShipDate = value; }
        }
        public UnifyDTO.Common.ObjectRef ShipMethodRef
        {
            get { return _ShipMethodRef; }
            set { _ShipMethodRef = value; }
        }
        public UnifyDTO.Common.ObjectRef CustomerMsgRef
        {
            get { return _CustomerMsgRef; }
            set { _CustomerMsgRef = value; }
        }
        public string FOB
        {
            get { return _FOB; }
            set { _FOB = value; }
        }
        public UnifyDTO.Common.ObjectRef ItemSalesTaxRef
        {
            get { return _ItemSalesTaxRef; }
            set { _ItemSalesTaxRef = value; }
        }
        public string Memo
        {
            get { return _Memo; }
            set { _Memo = value; }
        }
        public bool IsToBePrinted
        {
            get { return _IsToBePrinted; }
            set { _IsToBePrinted = value; }
        }
        public bool IsToBeEmailed
        {
            get { return _IsToBeEmailed; }
            set { _IsToBeEmailed = value; }
        }
        public UnifyDTO.Common.ObjectRef CustomerSalesTaxCodeRef
        {
            get { return _CustomerSalesTaxCodeRef; }
            set { _CustomerSalesTaxCodeRef = value; }
        }
        public UnifyDTO.Common.ObjectRef DepositToAccountRef
        {
            get { return _DepositToAccountRef; }
            set { _DepositToAccountRef = value; }
        }
        public CreditCardTxnInfo CreditCardTxnInfo
        {
            get { return _CreditCardTxnInfo; }
            set { _CreditCardTxnInfo = value; }
        }
        public string Other
        {
            get { return _Other; }
            set { _Other = value; }
        }
        public string ExternalGUID
        {
            get { return _ExternalGUID; }
            set { _ExternalGUID = value; }
        }
        public System.Collections.Generic.List<SalesReceiptLineAdds> SalesReceiptLineAdd
        {
            get { return _SalesReceiptLineAdd; }
            set { _SalesReceiptLineAdd = value; }
        }
        public System.Collections.Generic.List<SalesReceiptLineGroupAdds> SalesReceiptLineGroupAdd
        {
            get { return _SalesReceiptLineGroupAdd; }
            set { _SalesReceiptLineGroupAdd = value; }
        }
        public string defMacro
        {
            get { return _defMacro; }
            set { _defMacro = value; }
        }
    }
    /// <summary>
    /// Creates its SalesReceiptAdd at construction. For example, new
    /// SalesReceiptAddRq().SalesReceiptAdd.SalesReceiptLineAdd.Add(line) works with no setup,
    /// because the receipt and its list already exist.
    /// </summary>
    public class SalesReceiptAddRq
    {
        private SalesReceiptAdd _SalesReceiptAdd = new SalesReceiptAdd();

        public SalesReceiptAdd SalesReceiptAdd
        {
            get { return _SalesReceiptAdd; }
            // Assigning null here removes the eagerly created receipt, and chained access after
            // that would throw.
            set { _SalesReceiptAdd = value; }
        }
    }
    /// <summary>
    /// Shipping contact and address details as flat strings, all starting as "". It has no link to
    /// the receipt classes in this namespace.
    /// </summary>
    public class ShippingInformation
    {
        private string _AddressName = "";
        private string _City = "";
        private string _CompanyName = "";
        private string _Country = "";
        private string _FullName = "";
        private string _Phone = "";
        /// <summary>
        /// Phone numbers are kept in four fixed fields, Phone through Phone4, rather than a list,
        /// so at most four can be held.
        /// </summary>
        private string _Phone2 = "";
        private string _Phone3 = "";
        private string _Phone4 = "";
        private string _PostalCode = "";
        /// <summary>
        /// ShipBy and Shipping are free-form strings; neither is tied to the ship-method reference
        /// used by the receipt header.
        /// </summary>
        private string _ShipBy = "";
        private string _Shipping = "";
        private string _State = "";
        private string _Street = "";
        private string _Street2 = "";

        public string AddressName
        {
            get { return _AddressName; }
            set { _AddressName = value; }
        }
        public string City
        {
            get { return _City; }
            set { _City = value; }
        }
        public string CompanyName
        {
            get { return _CompanyName; }
            set { _CompanyName = value; }
        }
        public string Country
        {
            get { return _Country; }
            set { _Country = value; }
        }
        public string FullName
        {
            get { return _FullName; }
            set { _FullName = value; }
        }
        public string Phone
        {
            get { return _Phone; }
            set { _Phone = value; }
        }
        public string Phone2
        {
            get { return _Phone2; }
            set { _Phone2 = value; }
        }
        public string Phone3
        {
            get { return _Phone3; }
            set { _Phone3 = value; }
        }
        public string Phone4
        {
            get { return _Phone4; }
            set { _Phone4 = value; }
        }
        public string PostalCode
        {
            get { return _PostalCode; }
            set { _PostalCode = value; }
        }
        public string ShipBy
        {
            get { return _ShipBy; }
            set { _ShipBy = value; }
        }
        public string Shipping
        {
            get { return _Shipping; }
            set { _Shipping = value; }
        }
        public string State
        {
            get { return _State; }
            set { _State = value; }
        }
        public string Street
        {
            get { return _Street; }
            set { _Street = value; }
        }
        public string Street2
        {
            get { return _Street2; }
            set { _Street2 = value; }
        }
    }
    /// <summary>
    /// Item line with list ID, lookup codes, descriptions, pricing, discount, tax and unit fields,
    /// all strings initialized to "". Numeric values are neither parsed nor cross-checked, so
    /// ExtendedPrice is not derived from Price and Qty here.
    /// </summary>
    public class SalesReceiptItemAdd
    {
        private string _ListID = "";
        private string _Attribute = "";
        private string _ALU = "";
        private string _Associate = "";
        private string _Commission = "";
        private string _Desc1 = "";
        private string _Desc2 = "";
        /// <summary>
        /// Discount, DiscountPercent and DiscountType are independent strings; nothing here decides
        /// which one applies when more than one is set.
        /// </summary>
        private string _Discount = "";
        private string _DiscountPercent = "";
        private string _DiscountType = "";
        private string _ExtendedPrice = "";
        private string _Price = "";
        private string _Qty = "";
        private string _SerialNumber = "";
        private string _Size = "";
        private string _TaxCode = "";
        private string _UnitOfMeasure = "";
        private string _UPC = "";

        public string ListID
        {
            get { return _ListID; }
            set { _ListID = value; }
        }
        public string Attribute
        {
            get { return _Attribute; }
            set { _Attribute = value; }
        }
        public string ALU
        {
            get { return _ALU; }
            set { _ALU = value; }
        }
        public string Associate
        {
            get { return _Associate; }
            set { _Associate = value; }
        }
        public string Commission
        {
            get { return _Commission; }
            set { _Commission = value; }
        }
        public string Desc1
        {
            get { return _Desc1; }
            set { _Desc1 = value; }
        }
        public string Desc2
        {
            get { return _Desc2; }
            set { _Desc2 = value; }
        }
        public string Discount
        {
            get { return _Discount; }
            set { _Discount = value; }
        }
        public string DiscountPercent
        {
            get { return _DiscountPercent; }
            set { _DiscountPercent = value; }
        }
        public string DiscountType
        {
            get { return _DiscountType; }
            set { _DiscountType = value; }
        }
        public string ExtendedPrice
        {
            get { return _ExtendedPrice; }
            set { _ExtendedPrice = value; }
        }
        public string Price
        {
            get { return _Price; }
            set { _Price = value; }
        }
        public string Qty
        {
            get { return _Qty; }
            set { _Qty = value; }
        }
        public string SerialNumber
        {
            get { return _SerialNumber; }
            set { _SerialNumber = value; }
        }
        public string Size
        {
            get { return _Size; }
            set { _Size = value; }
        }
        public string TaxCode
        {
            get { return _TaxCode; }
            set { _TaxCode = value; }
        }
        public string UnitOfMeasure
        {
            get { return _UnitOfMeasure; }
            set { _UnitOfMeasure = value; }
        }
        public string UPC
        {
            get { return _UPC; }
            set { _UPC = value; }
        }
    }
    /// <summary>
    /// The tender classes that follow each record one kind of tender, with its amount as a string
    /// defaulting to "". Depending on the kind, they add a tip, a check number, a card name,
    /// cashback or a certificate number.
    /// </summary>
    public class TenderAccountAdd
    {
        private string _TenderAmount = "";
        private string _TipAmount = "";

        public string TenderAmount
        {
            get { return _TenderAmount; }
            set { _TenderAmount = value; }
        }
        public string TipAmount
        {
            get { return _TipAmount; }
            set { _TipAmount = value; }
        }
    }
    /// <summary>
    /// The simplest tender, carrying only an amount.
    /// </summary>
    public class TenderCashAdd
    {
        private string _TenderAmount = "";

        public string TenderAmount
        {
            get { return _TenderAmount; }
            set { _TenderAmount = value; }
        }
    }
    /// <summary>
    /// The check number sits beside the amount; no format is enforced on either.
    /// </summary>
    public class TenderCheckAdd
    {
        private string _CheckNumber = "";
        private string _TenderAmount = "";

        public string CheckNumber
        {
            get { return _CheckNumber; }
            set { _CheckNumber = value; }
        }
        public string TenderAmount
        {
            get { return _TenderAmount; }
            set { _TenderAmount = value; }
        }
    }
    /// <summary>
    /// The card name, amount and tip are separate strings; no total of amount plus tip is computed.
    /// </summary>
    public class TenderCreditCardAdd
    {
        private string _CardName = "";
        private string _TenderAmount = "";
        private string _TipAmount = "";

        public string CardName
        {
            get { return _CardName; }
            set { _CardName = value; }
        }
        public string TenderAmount
        {
            get { return _TenderAmount; }
            set { _TenderAmount = value; }
        }
        public string TipAmount
        {
            get { return _TipAmount; }
            set { _TipAmount = value; }
        }
    }
    /// <summary>
    /// Cashback is kept apart from TenderAmount, and no combined figure is derived here.
    /// </summary>
    public class TenderDebitCardAdd
    {
        private string _Cashback = "";
        private string _TenderAmount = "";

        public string Cashback
        {
            get { return _Cashback; }
            set { _Cashback = value; }
        }
        public string TenderAmount
        {
            get { return _TenderAmount; }
            set { _TenderAmount = value; }
        }
    }
    /// <summary>
    /// Amount-only, with the same shape as the cash tender but a separate type.
    /// </summary>
    public class TenderDepositAdd
    {
        private string _TenderAmount = "";

        public string TenderAmount
        {
            get { return _TenderAmount; }
            set { _TenderAmount = value; }
        }
    }
    /// <summary>
    /// Gift certificate tender keeps the certificate number beside the amount. The gift card class
    /// below has a tip instead and no number field.
    /// </summary>
    public class TenderGiftAdd
    {
        private string _GiftCertificateNumber = "";
        private string _TenderAmount = "";

        public string GiftCertificateNumber
        {
            get { return _GiftCertificateNumber; }
            set { _GiftCertificateNumber = value; }
        }
        public string TenderAmount
        {
            get { return _TenderAmount; }
            set { _TenderAmount = value; }
        }
    }
    /// <summary>
    /// Same two fields as TenderAccountAdd, amount and tip. The tender classes share no base type,
    /// so code handling several of them must treat each type on its own.
    /// </summary>
    public class TenderGiftCardAdd
    {
        private string _TenderAmount = "";
        private string _TipAmount = "";

        public string TenderAmount
        {
            get { return _TenderAmount; }
            set { _TenderAmount = value; }
        }
        public string TipAmount
        {
            get { return _TipAmount; }
            set { _TipAmount = value; }
        }
    }
}
