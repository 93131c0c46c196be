using System;
using System.Collections.Generic;
using System.Linq;

namespace UnifyDTO.Request
{
    /// <summary>
    /// Request body for a purchase-order add. It carries no serialization attributes, so
    /// XmlSerializer names each element after its property and writes them in declaration order.
    /// Reordering or renaming properties changes the XML sent. A property left null is left out of
    /// the output entirely, which lets the receiving side apply its own default for that field.
    /// </summary>
    public class PurchaseOrderAdd
    {
        /// <summary>
        /// The QuickBooks vendor listed on the purchase order. You can create 
        /// the vendor at the same time, using a <VendorAdd> aggregate (non-SPL feature).
        /// </summary>
        public VendorRef VendorRef { get; set; }

        /// <summary>
        /// A class you can assign to a sales order (if you are using the 
        /// class-tracking feature in QuickBooks for that customer and item). 
        /// You can assign class at either the txn (transaction) level, where 
        /// the value of this tag is surfaced in XML as <SalesOrderAdd><ClassRef> or at the txn line 
        /// level where the value of this tag is surfaced in XML as 
        /// <SalesOrderLineAdd><ClassRef> or both.
        /// </summary>
        public ClassRef ClassRef { get; set; }

        /// <summary>
        /// The inventory site for this sales order. The SETTING column indicates whether 
        /// you need to have advanced features, multi-site inventory tracking, enabled for this field 
        /// to be present and honored on the object in QuickBooks.
        /// </summary>
        public InventorySiteRef InventorySiteRef { get; set; }

        /// <summary>
        /// Reference to the ship-to entity on the sales order.
        /// </summary>
        public ShipToEntityRef ShipToEntityRef { get; set; }

        /// <summary>
        /// Reference to the TitleName (for example, Invoice) of the 
        /// template for this sales order.
        /// </summary>
        public TemplateRef TemplateRef { get; set; }

        /// <summary>
        /// The date of the sales order that appears on printed versions and 
        /// QuickBooks windows. By default, this date is the current (system) date.
        /// SPL: SHOULD NOT be updateable if a sales order has been released.
        /// </summary>
        public string TxnDate { get; set; }

        /// <summary>
        /// The reference number on the sales order.
        /// </summary>
        public string RefNumber { get; set; }

        /// <summary>
        /// First address of vendor, typically the street address.
        /// </summary>
        public VendorAddress VendorAddress { get; set; }
        /// <summary>
        /// Address on the sales order.
        /// </summary>
        public POShipAddress ShipAddress { get; set; }
        /// <summary>
        /// Reference to the terms associated with this sales order.
        /// </summary>
        public TermsRef TermsRef { get; set; }
        /// <summary>
        /// The due date of the sales order.
        /// </summary>
        public string DueDate { get; set; }
        /// <summary>
        /// The date that you expect to receive the goods.
        /// </summary>
        public string ExpectedDate { get; set; }

        /// <summary>
        /// The method of shipment.
        /// </summary>
        public ShipMethodRef ShipMethodRef { get; set; }

        /// <summary>
        /// The free on board (FOB) destination point for the sales order.
        /// </summary>
        public string FOB { get; set; }
        /// <summary>
        /// Printed version of a memo for the purchase order.
        /// </summary>
        public string Memo { get; set; }
        /// <summary>
        /// A memo on the purchase order that is displayed only in QuickBooks—not printed. 
        /// The maximum length of this string is 4095 characters.
        /// </summary>
        public string VendorMsg { get; set; }

        /// <summary>
        /// Boolean that specifies whether or not to print the PurchaseOrder. 
        /// If this field is missing on an add, then printing is implied to be the user preference. 
        /// An incoming value of true or 1 means 'to be printed'; false or 0 means 'not to be printed'. 
        /// All other incoming values are wrong and result in an error. Markup in XML response always 
        /// yields "true" or "false".
        /// SPL: Updateable but it will have no effect once the sales order has been marked released.
        /// SPL: This tag MUST always be returned.
        /// </summary>
        public string IsToBePrinted { get; set; }
        /// <summary>
        /// Boolean that specifies whether the PurchaseOrder is to be emailed. If this field is missing on an add, then emailing is implied to be false. 
        /// An incoming value of true or 1 means 'to be printed'; false or 0 means 'not to be printed'. 
        /// All other incoming values are wrong and result in an error. 
        /// Markup in XML response always yields "true" or "false".
        /// SPL: Updateable but it will have no effect once the sales order has been marked released.
        ///  SPL: Not updateable but it will have no effect once the sales order has been marked released.
        /// </summary>
        public string IsToBeEmailed { get; set; }
        /// <summary>
        /// Other field that you can set the ST_PONumForJournal to give you the PO number when putting transaction in the journal. 
        /// This is functionality that services organizations take advantage of. 
        /// So you can put whatever you want in this Other 1 field, and you can set to an SLTM item and then when 
        /// you take that to an invoice, the Other 1 will get put in the journal
        /// </summary>
        public string Other1 { get; set; }
        /// <summary>
        /// Another text field that you can use for anything you need.
        /// </summary>
        public string Other2 { get; set; }

        /// <summary>
        /// The exchange rate. This attribute is not returned for departmental transfers, 
        /// inventory adjustments, or mobile PDA items. SPL: Not updateable if a target txn exists.
        /// </summary>
        public string ExchangeRate { get; set; }

        /// <summary>
        /// A globally unique identifier. You can specify your own GUID when adding this txn. 
        /// You must provide a “globally unique” string argument to this element, or QB assigns a GUID.
        /// QuickBooks assigns a GUID to each object in the company file, but this GUID is not portable, 
        /// and it changes if the object is sent or transferred to a different company file. However, 
        /// if you specify your own GUID for an object, this GUID remains fixed even if the object is 
        /// sent or transferred to another company file. A list of current ExternalGUIDs for a list 
        /// can be obtained from query response. Note that incoming GUID strings from your application must 
        /// be between 1 and 50 characters long, inclusive, and be unique identifer in the canonical representaiton. 
        /// Any invalid string argument will result in an error. XML responses will always return the GUID string in lower-case. 
        /// Note that for envelopes you use CorrelationID instead of GUID.
        /// </summary>
        public string ExternalGUID { get; set; }
        /// <summary>
        /// A list of line items on a sales order.
        /// </summary>
        public PurchaseOrderLineAddList PurchaseOrderLineAddList { get; set; }
        /// <summary>
        /// The GUID for this message.
        /// </summary>
        public string DefMacro { get; set; }
    } 

    /// <summary>
    /// Holds the purchase order's lines. Line entries and group entries are kept in two separate
    /// lists, so the XML cannot interleave single lines with groups. All single lines are written
    /// first, then all groups.
    /// </summary>
    public class PurchaseOrderLineAddList
    {
        /// <summary>
        /// Without an XmlElement attribute, XmlSerializer writes this list as a wrapper element
        /// named after the property. Each entry inside it is named after its type,
        /// PurchaseOrderLineAdds. A null list writes nothing, while an empty list writes an empty
        /// wrapper element.
        /// </summary>
        public List<PurchaseOrderLineAdds> PurchaseOrderLineAdd { get; set; }
        /// <summary>
        /// Follows the same list rule as the line entries: a wrapper named after the property, with
        /// each entry named PurchaseOrderLineGroupAdds. Groups are always written after every
        /// single line, whatever order the caller added them in.
        /// </summary>
        public List<PurchaseOrderLineGroupAdds> PurchaseOrderLineGroupAdd { get; set; }
    }

    /// <summary>
    /// This element is available in QuickBooks 2004 (US) and newer company 
    /// files created for the U.S. special edition. If this tag is missing, 
    /// QuickBooks encodes the list entity with the preconfigured encoding 
    /// type for that entity; if the list entity has never been opened in 
    /// the user interface, then QuickBooks uses the out-of-box preconfigured 
    /// setting.
    /// </summary>
    public class VendorRef
    {
        /// <summary>
        /// QuickBooks object to which you are making the request.
        /// </summary>
        public string ListID { get; set; }
        /// <summary>
        /// QuickBooks object to which you are making the request.
        /// </summary>
        public string FullName { get; set; }
    }

    /// <summary>
    /// This element is available in QuickBooks 2004 (US) and newer company 
    /// files created for the U.S. special edition. If this tag is missing, 
    /// QuickBooks encodes the list entity with the preconfigured encoding 
    /// type for that entity; if the list entity has never been opened in 
    /// the user interface, then QuickBooks uses the out-of-box preconfigured 
    /// setting.
    /// </summary>
    public class ClassRef
    {
        /// <summary>
        /// QuickBooks object to which you are making the request.
        /// </summary>
        public string ListID { get; set; }
        /// <summary>
        /// QuickBooks object to which you are making the request.
        /// </summary>
        public string FullName { get; set; }
    }

    /// <summary>
    /// This element is available in QuickBooks 2004 (US) and newer company 
    /// files created for the U.S. special edition. If this tag is missing, 
    /// QuickBooks encodes the list entity with the preconfigured encoding 
    /// type for that entity; if the list entity has never been opened in 
    /// the user interface, then QuickBooks uses the out-of-box preconfigured 
    /// setting.
    /// </summary>
    public class InventorySiteRef
    {
        /// <summary>
        /// QuickBooks object to which you are making the request.
        /// </summary>
        public string ListID { get; set; }
        /// <summary>
        /// QuickBooks object to which you are making the request.
        /// </summary>
        public string FullName { get; set; }
    }

    /// <summary>
    /// This element is available in QuickBooks 2004 (US) and newer company 
    /// files created for the U.S. special edition. If this tag is missing, 
    /// QuickBooks encodes the list entity with the preconfigured encoding 
    /// type for that entity; if the list entity has never been opened in 
    /// the user interface, then QuickBooks uses the out-of-box preconfigured 
    /// setting.
    /// </summary>
    public class ShipToEntityRef
    {
        /// <summary>
        /// QuickBooks object to which you are making the request.
        /// </summary>
        public string ListID { get; set; }
        /// <summary>
        /// QuickBooks object to which you are making the request.
        /// </summary>
        public string FullName { get; set; }
    }

    /// <summary>
    /// This element is available in QuickBooks 2004 (US) and newer company 
    /// files created for the U.S. special edition. If this tag is missing, 
    /// QuickBooks encodes the list entity with the preconfigured encoding 
    /// type for that entity; if the list entity has never been opened in 
    /// the user interface, then QuickBooks uses the out-of-box preconfigured 
    /// setting.
    /// </summary>
    public class TemplateRef
    {
        /// <summary>
        /// QuickBooks object to which you are making the request.
        /// </summary>
        public string ListID { get; set; }
        /// <summary>
        /// QuickBooks object to which you are making the request.
        /// </summary>
        public string FullName { get; set; }
    }

    /// <summary>
    /// The values for this aggregate should be in 7-bit ASCII format. Some 
    /// special characters, like 'ntilde' were valid in previous versions 
    /// of QuickBooks. This is no longer the case. Non-printable or 
    /// non-ASCII characters may cause QuickBooks errors. The 7-bit ASCII 
    /// encoding corresponds to characters in the decimal range of 32 
    /// through 126.
    /// </summary>
    public class VendorAddress
    {
        /// <summary>
        /// Street address.
        /// </summary>
        public string Addr1 { get; set; }

        /// <summary>
        /// Continued address. For example, the name of a building 
        /// within a campus.
        /// </summary>
        public string Addr2 { get; set; }

        /// <summary>
        /// Continued address. For example, descriptive comments.
        /// </summary>
        public string Addr3 { get; set; }

        /// <summary>
        /// Continued address. For example, descriptive comments.
        /// </summary>
        public string Addr4 { get; set; }

        /// <summary>
        /// The City where the vendor resides.
        /// </summary>
        public string Addr5 { get; set; }

        /// <summary>
        /// The City where the vendor resides.
        /// </summary>
        public string City { get; set; }

        /// <summary>
        /// The State, Province, or Territory where the vendor resides.
        /// </summary>
        public string State { get; set; }

        /// <summary>
        /// The Zip Code of the city where the vendor resides.
        /// </summary>
        public string PostalCode { get; set; }

        /// <summary>
        /// The Country where the vendor resides.
        /// </summary>
        public string Country { get; set; }

        /// <summary>
        /// This data is only for your use; the application is not affected by 
        /// it. This data can be cleared on mod.
        /// </summary>
        public string Note { get; set; }
    }

    /// <summary>
    /// Ship-to address for a purchase order. Each XmlElement name here equals its property name, so
    /// renaming a property in C# leaves the XML unchanged. Its PurchaseOrderAdd property is named
    /// ShipAddress, so it is written as ShipAddress, not POShipAddress. The same type is reused
    /// when reading the reply, so any field added here must match both directions.
    /// </summary>
    public class POShipAddress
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

        /// <summary>
        /// The City where the vendor resides.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "City")]
        public string City { get; set; }

        /// <summary>
        /// The State, Province, or Territory where the vendor resides.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "State")]
        public string State { get; set; }

        /// <summary>
        /// The Zip Code of the city where the vendor resides.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "PostalCode")]
        public string PostalCode { get; set; }

        /// <summary>
        /// The Country where the vendor resides.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "Country")]
        public string Country { get; set; }

        /// <summary>
        /// This data is only for your use; the application is not affected by 
        /// it. This data can be cleared on mod.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "Note")]
        public string Note { get; set; }
    }

    /// <summary>
    /// XmlRoot only applies when this type is serialized as the document root. When nested inside a
    /// purchase order, the element name comes from the owning property instead.
    /// </summary>
    [System.Xml.Serialization.XmlRoot(ElementName = "TermsRef")]
    public class TermsRef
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
    /// Same rule as TermsRef: the root name takes effect only when this type is serialized on its
    /// own.
    /// </summary>
    [System.Xml.Serialization.XmlRoot(ElementName = "ShipMethodRef")]
    public class ShipMethodRef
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
    /// This element is available in QuickBooks 2004 (US) and newer company 
    /// files created for the U.S. special edition. If this tag is missing, 
    /// QuickBooks encodes the list entity with the preconfigured encoding 
    /// type for that entity; if the list entity has never been opened in 
    /// the user interface, then QuickBooks uses the out-of-box preconfigured 
    /// setting.
    /// </summary>
    public class ItemRef
    {
        /// <summary>
        /// QuickBooks object to which you are making the request.
        /// </summary>
        public string ListID { get; set; }
        /// <summary>
        /// QuickBooks object to which you are making the request.
        /// </summary>
        public string FullName { get; set; }
    }

    /// <summary>
    /// Reference to the merchant’s inventory site.
    /// </summary>
    [System.Xml.Serialization.XmlRoot(ElementName = "InventorySiteLocationRef")]
    public class InventorySiteLocationRef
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
    /// This element is available in QuickBooks 2004 (US) and newer company 
    /// files created for the U.S. special edition. If this tag is missing, 
    /// QuickBooks encodes the list entity with the preconfigured encoding 
    /// type for that entity; if the list entity has never been opened in 
    /// the user interface, then QuickBooks uses the out-of-box preconfigured 
    /// setting.
    /// </summary>
    [System.Xml.Serialization.XmlRoot(ElementName = "CustomerRef")]
    public class CustomerRef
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
    /// This element is available in QuickBooks 2004 (US) and newer company 
    /// files created for the U.S. special edition. If this tag is missing, 
    /// QuickBooks encodes the list entity with the preconfigured encoding 
    /// type for that entity; if the list entity has never been opened in 
    /// the user interface, then QuickBooks uses the out-of-box preconfigured 
    /// setting.
    /// </summary>
    [System.Xml.Serialization.XmlRoot(ElementName = "OverrideItemAccountRef")]
    public class OverrideItemAccountRef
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
    /// Class can be used to associated with PurchaseOrder/PurchaseOrderLine.
    /// </summary>
    [System.Xml.Serialization.XmlRoot(ElementName = "DataExt")]
    public class DataExts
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
        /// The value of the non-null, non-empty string or numeric data.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "DataExtValue")]
        public string DataExtValue { get; set; }
    }

    /// <summary>
    /// One item line of a purchase order. Quantity, Rate and Amount are plain strings, so no number
    /// parsing or checking happens here. Whatever text is set is sent as is, and an empty string
    /// still produces an empty element, unlike null. A null DataExt leaves the element out, and
    /// only one DataExt can be attached per line.
    /// </summary>
    public class PurchaseOrderLineAdds
    {
        /// <summary>
        /// An inventory, non-inventory, service, assembly, fixed asset or other item 
        /// that is used on the line items of the purchase order. You are only 
        /// required to pass in the ListID or FullName part to identify the item. 
        /// You can specify both, and they should match. If they do not match, 
        /// the name is ignored. You can also create a new item and reference it 
        /// at the same time by using an <ItemAdd> aggregate (non-SPL feature).
        /// SPL: All items can be entered except fixed assets (FA) and another assembly; 
        /// you cannot use a line group reference here at the same time as the 
        /// <PurchaseOrderLineGroupAdd> aggregate.
        /// </summary>
        public ItemRef ItemRef { get; set; }
        /// <summary>
        /// The part number of the inventory part.
        /// </summary>
        public string ManufacturerPartNumber { get; set; }
        /// <summary>
        /// The description displayed on the sales order.
        /// </summary>
        public string Desc { get; set; }
        /// <summary>
        /// The quantity of the item on this sales order that is predefined 
        /// when displayed within a Window.
        /// </summary>
        public string Quantity { get; set; }
        /// <summary>
        /// How you sell, provide, or consume the item. In QuickBooks, 'each' is the 
        /// default unit of measure.
        /// </summary>
        public string UnitOfMeasure { get; set; }
        /// <summary>
        /// The price assigned to the inventory, non-inventory, service 
        /// or other item of this sales order line item.
        /// </summary>
        public string Rate { get; set; }
        /// <summary>
        /// A class you can assign to a purchase order, sales credit, expense, 
        /// check, credit card credit, credit card charge, bill, bill credit 
        /// and journal object (if you are using 
        /// the class tracking feature in QuickBooks and are assigning the customer 
        /// to a class as well).  
        /// You can assign class at either the txn (transaction) level, where 
        /// the value of this tag is surfaced in XML as BillAdd.ClassRef or 
        /// at the txn line level where the value of this tag is surfaced in 
        /// XML as BillLineAdd.ClassRef or both.
        /// </summary>
        public ClassRef ClassRef { get; set; }
        /// <summary>
        /// This amount is used for a TitleName or TitleName part 
        /// transaction line with a user-entered decimal total line amount. 
        /// If the amount of this field conflicts with
        /// the value of Rate*Quantity then this field takes precedence. 
        /// The amount is only set when the quantity is not zero. Otherwise, 
        /// if the quantity is zero, the Amount calculates to zero, and 
        /// zero is returned for Amount. Mod ignores any incoming value for 
        /// Amount if the quantity is zero.
        /// </summary>
        public string Amount { get; set; }
        /// <summary>
        /// The reference to the site where the inventory asset is located.
        /// </summary>
        public InventorySiteLocationRef InventorySiteLocationRef { get; set; }
        /// <summary>
        /// Reference to a customer or job that you have assigned to the inventory 
        /// item on the TitleName. You are only required to pass in the ListID 
        /// or FullName part to identify the customer.
        /// </summary>
        public CustomerRef CustomerRef { get; set; }
        /// <summary>
        /// The inventory item's service date. 
        /// </summary>
        public string ServiceDate { get; set; }
        /// <summary>
        /// Account associated with the inventory part item. You must specify 
        /// both the ListID and Name. Use this override if the inventory part 
        /// is associated with an account that is not CostOfGoodsSold. 
        /// If you do not specify this override, the inventory part uses the 
        /// account assigned to the item list.
        /// </summary>
        public OverrideItemAccountRef OverrideItemAccountRef { get; set; }
        /// <summary>
        /// Other field that you can set the ST_JOBNUM to give you the job number when 
        /// putting transaction in the journal. This is functionality that releated 
        /// organizations take advantage of.
        /// </summary>
        public string Other1 { get; set; }
        /// <summary>
        /// Another text field that you can use for anything you need.
        /// </summary>
        public string Other2 { get; set; }
        /// <summary>
        /// Class can be used to associated with PurchaseOrder/PurchaseOrderLine.
        /// </summary>
        public DataExts DataExt { get; set; }
        /// <summary>
        /// The GUID for this message.
        /// </summary>
        public string DefMacro { get; set; }
    }

    /// <summary>
    /// This element is available in QuickBooks 2004 (US) and newer company 
    /// files created for the U.S. special edition. If this tag is missing, 
    /// QuickBooks encodes the list entity with the preconfigured encoding 
    /// type for that entity; if the list entity has never been opened in 
    /// the user interface, then QuickBooks uses the out-of-box preconfigured 
    /// setting.
    /// </summary>
    public class ItemGroupRef
    {

        /// <summary>
        /// QuickBooks object to which you are making the request.
        /// </summary>
        public string ListID { get; set; }

        /// <summary>
        /// QuickBooks object to which you are making the request.
        /// </summary>
        public string FullName { get; set; }
    }

    /// <summary>
    /// One item-group line of a purchase order. It has no Rate or Amount; only the group reference,
    /// quantity, unit and site are sent. A single DataExt is allowed here, while the sales-order
    /// group takes a list.
    /// </summary>
    public class PurchaseOrderLineGroupAdds
    {
        /// <summary>
        /// The inventory group on the sales order line item.
        /// SPL: You cannot use a line item reference at the same time as 
        /// this aggregate.
        /// </summary>
        public ItemGroupRef ItemGroupRef { get; set; }
        /// <summary>
        /// The quantity of the item on this sales order line item that is predefined 
        /// when displayed within a Window.
        /// </summary>
        public string Quantity { get; set; }
        /// <summary>
        /// How you sell, provide, or consume the item.In QuickBooks, 'each' is the 
        /// default unit of measure.
        /// </summary>
        public string UnitOfMeasure { get; set; }
        /// <summary>
        /// The site where the inventory group is located.
        /// </summary>
        public InventorySiteLocationRef InventorySiteLocationRef { get; set; }
        /// <summary>
        /// Class can be used to associated with PurchaseOrder/PurchaseOrderLine.
        /// </summary>
        public DataExts DataExt { get; set; }
    }
}
