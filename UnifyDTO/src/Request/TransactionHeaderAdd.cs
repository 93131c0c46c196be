using System;
using System.Collections.Generic;
using System.Linq;

namespace UnifyDTO.Request
{
    /// <summary>
    /// Sales-rep reference. Either ListID or FullName identifies the rep, and a null value leaves
    /// that element out.
    /// </summary>
    public class SalesRepRef
    {
        /// <summary>
        /// This element is available in QuickBooks 2004 (US) and newer company 
        /// files created for the U.S. special edition. If this tag is missing, 
        /// QuickBooks encodes the list entity with the preconfigured encoding 
        /// type for that entity; if the list entity has never been opened in 
        /// the user interface, then QuickBooks uses the out-of-box preconfigured 
        /// setting.
        /// </summary>
        public string ListID { get; set; }

        /// <summary>
        /// This element is available in QuickBooks 2004 (US) and newer company 
        /// files created for the U.S. special edition. If this tag is missing, 
        /// QuickBooks encodes the list entity with the preconfigured encoding 
        /// type for that entity; if the list entity has never been opened in 
        /// the user interface, then QuickBooks uses the out-of-box preconfigured 
        /// setting.
        /// </summary>
        public string FullName { get; set; }
    }

    /// <summary>
    /// Sales-tax item reference; same ListID/FullName pair as the other references.
    /// </summary>
    public class ItemSalesTaxRef
    {

        /// <summary>
        /// This element is available in QuickBooks 2004 (US) and newer company 
        /// files created for the U.S. special edition. If this tag is missing, 
        /// QuickBooks encodes the list entity with the preconfigured encoding 
        /// type for that entity; if the list entity has never been opened in 
        /// the user interface, then QuickBooks uses the out-of-box preconfigured 
        /// setting.
        /// </summary>
        public string ListID { get; set; }

        /// <summary>
        /// This element is available in QuickBooks 2004 (US) and newer company 
        /// files created for the U.S. special edition. If this tag is missing, 
        /// QuickBooks encodes the list entity with the preconfigured encoding 
        /// type for that entity; if the list entity has never been opened in 
        /// the user interface, then QuickBooks uses the out-of-box preconfigured 
        /// setting.
        /// </summary>
        public string FullName { get; set; }
    }

    /// <summary>
    /// Customer-message reference; same ListID/FullName pair.
    /// </summary>
    public class CustomerMsgRef
    {

        /// <summary>
        /// This element is available in QuickBooks 2004 (US) and newer company 
        /// files created for the U.S. special edition. If this tag is missing, 
        /// QuickBooks encodes the list entity with the preconfigured encoding 
        /// type for that entity; if the list entity has never been opened in 
        /// the user interface, then QuickBooks uses the out-of-box preconfigured 
        /// setting.
        /// </summary>
        public string ListID { get; set; }

        /// <summary>
        /// This element is available in QuickBooks 2004 (US) and newer company 
        /// files created for the U.S. special edition. If this tag is missing, 
        /// QuickBooks encodes the list entity with the preconfigured encoding 
        /// type for that entity; if the list entity has never been opened in 
        /// the user interface, then QuickBooks uses the out-of-box preconfigured 
        /// setting.
        /// </summary>
        public string FullName { get; set; }
    }

    /// <summary>
    /// Customer sales-tax code reference; same ListID/FullName pair.
    /// </summary>
    public class CustomerSalesTaxCodeRef
    {
        /// <summary>
        /// This element is available in QuickBooks 2004 (US) and newer company 
        /// files created for the U.S. special edition. If this tag is missing, 
        /// QuickBooks encodes the list entity with the preconfigured encoding 
        /// type for that entity; if the list entity has never been opened in 
        /// the user interface, then QuickBooks uses the out-of-box preconfigured 
        /// setting.
        /// </summary>
        public string ListID { get; set; }

        /// <summary>
        /// This element is available in QuickBooks 2004 (US) and newer company 
        /// files created for the U.S. special edition. If this tag is missing, 
        /// QuickBooks encodes the list entity with the preconfigured encoding 
        /// type for that entity; if the list entity has never been opened in 
        /// the user interface, then QuickBooks uses the out-of-box preconfigured 
        /// setting.
        /// </summary>
        public string FullName { get; set; }
    }

    /// <summary>
    /// Price-level reference; same ListID/FullName pair.
    /// </summary>
    public class PriceLevelRef
    {
        /// <summary>
        /// This element is available in QuickBooks 2004 (US) and newer company 
        /// files created for the U.S. special edition. If this tag is missing, 
        /// QuickBooks encodes the list entity with the preconfigured encoding 
        /// type for that entity; if the list entity has never been opened in 
        /// the user interface, then QuickBooks uses the out-of-box preconfigured 
        /// setting.
        /// </summary>
        public string ListID { get; set; }

        /// <summary>
        /// This element is available in QuickBooks 2004 (US) and newer company 
        /// files created for the U.S. special edition. If this tag is missing, 
        /// QuickBooks encodes the list entity with the preconfigured encoding 
        /// type for that entity; if the list entity has never been opened in 
        /// the user interface, then QuickBooks uses the out-of-box preconfigured 
        /// setting.
        /// </summary>
        public string FullName { get; set; }
    }

    /// <summary>
    /// Line-level sales-tax code reference; same ListID/FullName pair.
    /// </summary>
    public class SalesTaxCodeRef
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
    /// One sales-order item line. LineItemSequence is a non-nullable int, so it is always written,
    /// as 0 when never set. DataExt is a list, so it is written as a DataExt wrapper with each
    /// entry named DataExts.
    /// </summary>
    public class SalesOrderLineAdds
    {
        /// <summary>
        /// An inventory, non-inventory, service, assembly, fixed asset 
        /// or other item that is used on the line items of the transaction. 
        /// You are only required to pass in the ListID 
        /// or FullName part to identify the item. You can specify 
        /// both, and they should match. If they do not match, 
        /// the name is ignored. You can also create a new item and 
        /// reference it at the same time by using an <ItemAdd> 
        /// aggregate (non-SPL feature).
        /// </summary>
        public ItemRef ItemRef { get; set; }
        /// <summary>
        /// The description displayed on the transaction. For an inventory 
        /// item, this is the description entered for the item on the purchase 
        /// transaction.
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
        /// or other item of this transaction line item.
        /// </summary>
        public string Rate { get; set; }
        /// <summary>
        /// The percentage of the PriceLevelFixedPercentage (aggregate) used with this line item, 
        /// applies only to percentage indicated transactions (SPL).
        /// </summary>
        public string RatePercent { get; set; }

        /// <summary>
        /// Price level applied to this line only.
        /// </summary>
        public PriceLevelRef PriceLevelRef { get; set; }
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
        /// This amount is used for a sales order line or group with a user-entered decimal total 
        /// line amount. If the amount of this field conflicts with the value of Rate*Quantity then 
        /// this field takes precedence. The amount is only set when the quantity is not zero. 
        /// Otherwise, if the quantity is zero, the Amount calculates to zero, and zero is returned for Amount. 
        /// SPL: QBMS ignores any incoming value for Amount if the quantity is zero. 
        /// For updates, this field should be provided along with quantity or group quantity to 
        /// avoid resulting in zero. An error occurs if unit price and quantity are both positive, 
        /// and total amount is a negative number; or if unit price and quantity are both negative, 
        /// and total amount is a positive number.
        /// </summary>
        public string Amount { get; set; }
        /// <summary>
        /// Option for handling price rule conflicts. The valid values are: None (default), AlwaysDiscount, 
        /// NeverDiscount, BestPriceForCustomer (SPL), GreaterDiscount (SPL).
        /// </summary>
        public string OptionForPriceRuleConflict { get; set; }
        /// <summary>
        /// The inventory site where the item on this transaction line is available.
        /// </summary>
        public InventorySiteRef InventorySiteRef { get; set; }
        /// <summary>
        /// Reference to the merchant’s site for inventory item.
        /// </summary>
        public InventorySiteLocationRef InventorySiteLocationRef { get; set; }
        /// <summary>
        /// The inventory item’s serial number. 
        /// </summary>
        public string SerialNumber { get; set; }
        /// <summary>
        /// The inventory item’s lot number. 
        /// </summary>
        public string LotNumber { get; set; }
        /// <summary>
        /// The reference of the sales tax code for this transaction line.
        /// </summary>
        public SalesTaxCodeRef SalesTaxCodeRef { get; set; }
        /// <summary>
        /// Boolean that you can set to the sales order from pending status to closed 
        /// if all the sales order lines are not fulfilled.
        /// </summary>
        public string IsManuallyClosed { get; set; }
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
        /// Class can be used to associated with SalesOrder/SalesOrderLine/SalesOrderLineGroup.
        /// </summary>
        public List<DataExts> DataExt { get; set; }
        /// <summary>
        /// Used to pass in a sequence number that can be set as the LineItemSequence property. 
        /// A unique value in the set of all SalesOrderLineAdd, SalesOrderLineAddGroup, 
        /// DiscountLineAdd, LineSubtotal, and SubtotalLine elements that make up a 
        /// SalesOrder entity, entered so that QBMS can enumerate, store, and return line 
        /// elements in the same order they were originally created (instead of sorted by the 
        /// application reading the SalesOrder). Any values less than 1 are ignored, and duplicate 
        /// values can be given. The incoming LineItemSequence must be distinct from any and all 
        /// existing LineItemSequence values in the same sales order, unless the corresponding line 
        /// elements are not matched and will not be updated. SPL: The meaninng of this property is 
        /// the same as sequence numbers SQL XML 1.3; QBMS suppresses any duplicate values that might 
        /// result when lines are reordered within a SalesOrder.
        /// </summary>
        public int LineItemSequence { get; set; }

    }
    /// <summary>
    /// One sales-order group line. As with single lines, LineItemSequence is always written and
    /// defaults to 0. DataExt entries are wrapped the same way as on single lines.
    /// </summary>
    public class SalesOrderLineGroupAdds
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
        public InventorySiteRef InventorySiteRef { get; set; }
        /// <summary>
        /// Reference to the merchant’s site for inventory item.
        /// </summary>
        public InventorySiteLocationRef InventorySiteLocationRef { get; set; }
        /// <summary>
        /// Class can be used to associated with SalesOrderLineGroup.
        /// </summary>
        public List<DataExts> DataExt { get; set; }
        /// <summary>
        /// Used to pass in a sequence number that can be set as the LineItemSequence property. 
        /// A unique value in the set of all SalesOrderLineAdd, SalesOrderLineAddGroup, 
        /// DiscountLineAdd, LineSubtotal, and SubtotalLine elements that make up a 
        /// SalesOrder entity, entered so that QBMS can enumerate, store, and return line 
        /// elements in the same order they were originally created (instead of sorted by the 
        /// application reading the SalesOrder). Any values less than 1 are ignored, and duplicate 
        /// values can be given. The incoming LineItemSequence must be distinct from any and all 
        /// existing LineItemSequence values in the same sales order, unless the corresponding line 
        /// elements are not matched and will not be updated. SPL: The meaninng of this property is 
        /// the same as sequence numbers SQL XML 1.3; QBMS suppresses any duplicate values that might 
        /// result when lines are reordered within a SalesOrder.
        /// </summary>
        public int LineItemSequence { get; set; }

    }
}
