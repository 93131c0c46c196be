using System.Linq;

namespace UnifyDTO.Request
{
    /// <summary>
    /// Read-only block of the vendor address as returned in the reply. Only Addr1 to Addr5 are
    /// mapped, so any other elements inside the block are skipped by XmlSerializer on reading.
    /// </summary>
    [System.Xml.Serialization.XmlRoot(ElementName = "VendorAddressBlock")]
    public class VendorAddressBlock
    {

        /// <summary>
        /// Street address.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "Addr1")]
        public string Addr1 { get; set; }

        /// <summary>
        /// Continued address. For example, the name of a building 
        /// within a campus.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "Addr2")]
        public string Addr2 { get; set; }

        /// <summary>
        /// Continued address. For example, descriptive comments.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "Addr3")]
        public string Addr3 { get; set; }

        /// <summary>
        /// Continued address. For example, descriptive comments.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "Addr4")]
        public string Addr4 { get; set; }

        /// <summary>
        /// The City where the vendor resides.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "Addr5")]
        public string Addr5 { get; set; }
    }

    /// <summary>
    /// Same shape as VendorAddressBlock but for the ship-to address. Only the five address lines
    /// are mapped.
    /// </summary>
    [System.Xml.Serialization.XmlRoot(ElementName = "ShipAddressBlock")]
    public class ShipAddressBlock
    {

        /// <summary>
        /// Street address.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "Addr1")]
        public string Addr1 { get; set; }

        /// <summary>
        /// Continued address. For example, the name of a building 
        /// within a campus.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "Addr2")]
        public string Addr2 { get; set; }

        /// <summary>
        /// Continued address. For example, descriptive comments.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "Addr3")]
        public string Addr3 { get; set; }

        /// <summary>
        /// Continued address. For example, descriptive comments.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "Addr4")]
        public string Addr4 { get; set; }

        /// <summary>
        /// The City where the vendor resides.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "Addr5")]
        public string Addr5 { get; set; }
    }

    /// <summary>
    /// Currency of the returned order, filled only from the reply. The add request has no matching
    /// property.
    /// </summary>
    [System.Xml.Serialization.XmlRoot(ElementName = "CurrencyRef")]
    public class CurrencyRef
    {

        /// <summary>
        /// QuickBooks object to which you are making the request.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "ListID")]
        public string ListID { get; set; }

        /// <summary>
        /// QuickBooks object to which you are making the request.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "FullName")]
        public string FullName { get; set; }
    }

    /// <summary>
    /// One transaction linked to the returned order. Amount and TxnDate stay as raw strings, so
    /// callers must parse them themselves.
    /// </summary>
    [System.Xml.Serialization.XmlRoot(ElementName = "LinkedTxn")]
    public class LinkedTxn
    {

        /// <summary>
        /// The TxnID from an object that is linked to a transaction.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "TxnID")]
        public string TxnID { get; set; }

        /// <summary>
        /// The type of transaction.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "TxnType")]
        public string TxnType { get; set; }

        /// <summary>
        /// The date the transaction occurred. The current system date when 
        /// the invoice is created.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "TxnDate")]
        public string TxnDate { get; set; }

        /// <summary>
        /// User-defined number by which the transaction is identified; 
        /// must be unique for each transaction of a given type.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "RefNumber")]
        public string RefNumber { get; set; }

        /// <summary>
        /// The kind of transaction from the perspective of the object 
        /// being returned.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "LinkType")]
        public string LinkType { get; set; }

        /// <summary>
        /// The money amount of the linked transaction, without 
        /// formatting (i.e., no currency symbol). QuickBooks formats this 
        /// amount according to the application user's specifications.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "Amount")]
        public string Amount { get; set; }
    }

    /// <summary>
    /// This element is available in QuickBooks 2007 and newer company 
    /// files updated for US-QBPremium.
    /// </summary>
    [System.Xml.Serialization.XmlRoot(ElementName = "OverrideUOMSetRef")]
    public class OverrideUOMSetRef
    {

        /// <summary>
        /// QuickBooks object to which you are making the request.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "ListID")]
        public string ListID { get; set; }

        /// <summary>
        /// QuickBooks object to which you are making the request.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "FullName")]
        public string FullName { get; set; }
    }

    /// <summary>
    /// Class can be used to associated with BillingRate/Invoice/SalesOrderHeader-SalesByRep.
    /// </summary>
    [System.Xml.Serialization.XmlRoot(ElementName = "DataExtRet")]
    public class DataExtRet
    {

        /// <summary>
        /// GUID of the owner defined by the user or solution.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "OwnerID")]
        public string OwnerID { get; set; }

        /// <summary>
        /// Up to 31 case-sensitive, permissible, ASCII characters to identify 
        /// the data being provided. The name of this field must be unique for 
        /// the DataExtName property.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "DataExtName")]
        public string DataExtName { get; set; }

        /// <summary>
        /// The type of non-null, non-empty string or numeric data.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "DataExtType")]
        public string DataExtType { get; set; }
        /// <summary>
        /// The value of the non-null, non-empty string or numeric data.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "DataExtValue")]
        public string DataExtValue { get; set; }
    }

    /// <summary>
    /// One returned purchase-order line. Every value is kept as the raw text of its element, so
    /// booleans such as IsBilled stay "true" or "false" strings. A missing element leaves its
    /// property null.
    /// </summary>
    [System.Xml.Serialization.XmlRoot(ElementName = "PurchaseOrderLineRet")]
    public class PurchaseOrderLineRet
    {
        /// <summary>
        /// The line item's unique identifier in Intuit's D-B.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "TxnLineID")]
        public string TxnLineID { get; set; }

        /// <summary>
        /// Reuses the request-side ItemRef type, so changes to ItemRef affect both sending and
        /// reading.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "ItemRef")]
        public ItemRef ItemRef { get; set; }

        [System.Xml.Serialization.XmlElement(ElementName = "ManufacturerPartNumber")]
        public string ManufacturerPartNumber { get; set; }

        [System.Xml.Serialization.XmlElement(ElementName = "Desc")]
        public string Desc { get; set; }

        /// <summary>
        /// Kept as text so a decimal quantity is read without any culture-dependent parsing.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "Quantity")]
        public string Quantity { get; set; }

        [System.Xml.Serialization.XmlElement(ElementName = "UnitOfMeasure")]
        public string UnitOfMeasure { get; set; }

        /// <summary>
        /// Only present in the reply; the add line has no way to send it.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "OverrideUOMSetRef")]
        public OverrideUOMSetRef OverrideUOMSetRef { get; set; }

        [System.Xml.Serialization.XmlElement(ElementName = "Rate")]
        public string Rate { get; set; }

        [System.Xml.Serialization.XmlElement(ElementName = "ClassRef")]
        public ClassRef ClassRef { get; set; }

        /// <summary>
        /// Raw text of the amount; compare numerically only after parsing it yourself.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "Amount")]
        public string Amount { get; set; }

        [System.Xml.Serialization.XmlElement(ElementName = "InventorySiteLocationRef")]
        public InventorySiteLocationRef InventorySiteLocationRef { get; set; }

        [System.Xml.Serialization.XmlElement(ElementName = "CustomerRef")]
        public CustomerRef CustomerRef { get; set; }

        [System.Xml.Serialization.XmlElement(ElementName = "ServiceDate")]
        public string ServiceDate { get; set; }

        /// <summary>
        /// Quantity received so far on this line, as text. It is null if the element is absent.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "ReceivedQuantity")]
        public string ReceivedQuantity { get; set; }

        /// <summary>
        /// Quantity not yet billed, as text. It is null if the element is absent.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "UnbilledQuantity")]
        public string UnbilledQuantity { get; set; }

        /// <summary>
        /// Boolean kept as the string "true" or "false", not a bool.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "IsBilled")]
        public string IsBilled { get; set; }

        /// <summary>
        /// Boolean kept as the string "true" or "false"; a null value means the element was absent.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "IsManuallyClosed")]
        public string IsManuallyClosed { get; set; }

        [System.Xml.Serialization.XmlElement(ElementName = "Other1")]
        public string Other1 { get; set; }

        [System.Xml.Serialization.XmlElement(ElementName = "Other2")]
        public string Other2 { get; set; }

        /// <summary>
        /// Holds a single DataExtRet; mapped as one element rather than a list.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "DataExtRet")]
        public DataExtRet DataExtRet { get; set; }
    }

    /// <summary>
    /// One returned group line. It nests a single PurchaseOrderLineRet for the lines inside the
    /// group.
    /// </summary>
    [System.Xml.Serialization.XmlRoot(ElementName = "PurchaseOrderLineGroupRet")]
    public class PurchaseOrderLineGroupRet
    {

        /// <summary>
        /// Identifier of the group line itself, separate from the TxnLineID of the nested line.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "TxnLineID")]
        public string TxnLineID { get; set; }

        [System.Xml.Serialization.XmlElement(ElementName = "ItemGroupRef")]
        public ItemGroupRef ItemGroupRef { get; set; }

        [System.Xml.Serialization.XmlElement(ElementName = "Desc")]
        public string Desc { get; set; }

        [System.Xml.Serialization.XmlElement(ElementName = "Quantity")]
        public string Quantity { get; set; }

        [System.Xml.Serialization.XmlElement(ElementName = "UnitOfMeasure")]
        public string UnitOfMeasure { get; set; }

        [System.Xml.Serialization.XmlElement(ElementName = "OverrideUOMSetRef")]
        public OverrideUOMSetRef OverrideUOMSetRef { get; set; }

        /// <summary>
        /// Boolean kept as the string "true" or "false".
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "IsPrintItemsInGroup")]
        public string IsPrintItemsInGroup { get; set; }

        /// <summary>
        /// Group total as raw text; it is not recomputed from the nested line.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "TotalAmount")]
        public string TotalAmount { get; set; }

        /// <summary>
        /// Mapped as one element, so only one nested line object is exposed on this group.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "PurchaseOrderLineRet")]
        public PurchaseOrderLineRet PurchaseOrderLineRet { get; set; }

        /// <summary>
        /// Mapped as one element rather than a list.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "DataExtRet")]
        public DataExtRet DataExtRet { get; set; }
    }

    /// <summary>
    /// The order as returned after an add. All fields are read as text. The single-valued
    /// LinkedTxn, PurchaseOrderLineRet and PurchaseOrderLineGroupRet properties each hold one
    /// element, not a list.
    /// </summary>
    [System.Xml.Serialization.XmlRoot(ElementName = "PurchaseOrderRet")]
    public class PurchaseOrderRet
    {
        /// <summary>
        /// QuickBooks internal unique identifier for the invoice.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "TxnID")]
        public string TxnID { get; set; }

        /// <summary>
        /// Time the invoicd was entered. This allows you to date stamp a purchase 
        /// order to see, if two purchase orders were entered on the same day, 
        /// which one came first. This time stamp is assigned by QuickBooks when 
        /// the purchase order is entered into the QuickBooks system.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "TimeCreated")]
        public string TimeCreated { get; set; }

        /// <summary>
        /// The date and time the invoice data was last updated.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "TimeModified")]
        public string TimeModified { get; set; }

        /// <summary>
        /// QuickBooks uses this field for optimistic locking and to improve the 
        /// efficiency of queries.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "EditSequence")]
        public string EditSequence { get; set; }

        /// <summary>
        /// Auto generated number that increments on every object of the type and 
        /// cannot be changed.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "TxnNumber")]
        public string TxnNumber { get; set; }

        /// <summary>
        /// QuickBooks object to which you are making the request.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "VendorRef")]
        public VendorRef VendorRef { get; set; }

        /// <summary>
        /// Reuses the request-side ClassRef type.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "ClassRef")]
        public ClassRef ClassRef { get; set; }

        /// <summary>
        /// Reuses the request-side InventorySiteRef type.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "InventorySiteRef")]
        public InventorySiteRef InventorySiteRef { get; set; }

        /// <summary>
        /// Reuses the request-side ShipToEntityRef type.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "ShipToEntityRef")]
        public ShipToEntityRef ShipToEntityRef { get; set; }

        /// <summary>
        /// Reuses the request-side TemplateRef type.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "TemplateRef")]
        public TemplateRef TemplateRef { get; set; }

        /// <summary>
        /// Date kept as returned text; it is not converted to DateTime.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "TxnDate")]
        public string TxnDate { get; set; }

        [System.Xml.Serialization.XmlElement(ElementName = "RefNumber")]
        public string RefNumber { get; set; }

        /// <summary>
        /// Reuses the request-side VendorAddress type, which has no XmlElement attributes, so its
        /// property names must match the XML exactly.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "VendorAddress")]
        public VendorAddress VendorAddress { get; set; }

        /// <summary>
        /// Block form of the vendor address, holding only five address lines.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "VendorAddressBlock")]
        public VendorAddressBlock VendorAddressBlock { get; set; }

        /// <summary>
        /// Reuses the request-side POShipAddress type under the element name ShipAddress.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "ShipAddress")]
        public POShipAddress ShipAddress { get; set; }

        /// <summary>
        /// Block form of the ship-to address, holding only five address lines.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "ShipAddressBlock")]
        public ShipAddressBlock ShipAddressBlock { get; set; }

        [System.Xml.Serialization.XmlElement(ElementName = "TermsRef")]
        public TermsRef TermsRef { get; set; }

        [System.Xml.Serialization.XmlElement(ElementName = "DueDate")]
        public string DueDate { get; set; }

        [System.Xml.Serialization.XmlElement(ElementName = "ExpectedDate")]
        public string ExpectedDate { get; set; }

        [System.Xml.Serialization.XmlElement(ElementName = "ShipMethodRef")]
        public ShipMethodRef ShipMethodRef { get; set; }

        [System.Xml.Serialization.XmlElement(ElementName = "FOB")]
        public string FOB { get; set; }

        /// <summary>
        /// Order total as raw text.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "TotalAmount")]
        public string TotalAmount { get; set; }

        [System.Xml.Serialization.XmlElement(ElementName = "CurrencyRef")]
        public CurrencyRef CurrencyRef { get; set; }

        /// <summary>
        /// Rate as raw text; TotalAmountInHomeCurrency is given separately, not derived here.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "ExchangeRate")]
        public string ExchangeRate { get; set; }

        /// <summary>
        /// Home-currency total as raw text; nothing here computes it from TotalAmount and
        /// ExchangeRate.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "TotalAmountInHomeCurrency")]
        public string TotalAmountInHomeCurrency { get; set; }

        /// <summary>
        /// Boolean kept as the string "true" or "false".
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "IsManuallyClosed")]
        public string IsManuallyClosed { get; set; }

        /// <summary>
        /// Boolean kept as the string "true" or "false".
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "IsFullyReceived")]
        public string IsFullyReceived { get; set; }

        [System.Xml.Serialization.XmlElement(ElementName = "Memo")]
        public string Memo { get; set; }

        [System.Xml.Serialization.XmlElement(ElementName = "VendorMsg")]
        public string VendorMsg { get; set; }

        /// <summary>
        /// Boolean kept as the string "true" or "false".
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "IsToBePrinted")]
        public string IsToBePrinted { get; set; }

        /// <summary>
        /// Boolean kept as the string "true" or "false".
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "IsToBeEmailed")]
        public string IsToBeEmailed { get; set; }

        [System.Xml.Serialization.XmlElement(ElementName = "Other1")]
        public string Other1 { get; set; }

        [System.Xml.Serialization.XmlElement(ElementName = "Other2")]
        public string Other2 { get; set; }

        /// <summary>
        /// GUID as returned text; keep in mind the request comment says replies give it in lower
        /// case.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "ExternalGUID")]
        public string ExternalGUID { get; set; }

        /// <summary>
        /// Holds a single linked transaction.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "LinkedTxn")]
        public LinkedTxn LinkedTxn { get; set; }

        /// <summary>
        /// Holds a single line element.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "PurchaseOrderLineRet")]
        public PurchaseOrderLineRet PurchaseOrderLineRet { get; set; }

        /// <summary>
        /// Holds a single group element.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "PurchaseOrderLineGroupRet")]
        public PurchaseOrderLineGroupRet PurchaseOrderLineGroupRet { get; set; }


        /// <summary>
        /// Holds a single data extension.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "DataExtRet")]
        public DataExtRet DataExtRet { get; set; }
    }
}
