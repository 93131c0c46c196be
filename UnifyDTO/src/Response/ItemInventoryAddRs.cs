using System;
using UnifyDTO.Common;
namespace UnifyDTO.Response
{


    /// <summary>
    /// A returned inventory item. The constructor fills every string with an empty string and every
    /// reference with a new object, so nested fields can be read without null checks.
    /// </summary>
    public class ItemInventoryRet
    {
        /// <summary>
        /// Initializes a new instance with empty values.
        /// </summary>
        public ItemInventoryRet()
        {
            ListID = "";
            EditSequence = "";
            Name = "";
            FullName = "";
            BarCodeValue = "";
            // A new instance counts as inactive until IsActive is set.
            IsActive = false;
            Sublevel = 0;
            ManufacturerPartNumber = "";
            SalesDesc = "";
            // Prices and costs are decimal, while quantities and stock levels are double.
            SalesPrice = 0.00m;
            PurchaseDesc = "";
            PurchaseCost = 0.00m;
            ReorderPoint = 0.00;

            Max = 0.00;
            QuantityOnHand = 0.00;
            AverageCost = 0.00m;
            QuantityOnOrder = 0.00;
            QuantityOnSalesOrder = 0.00;
            ExternalGUID = "";

            // TimeCreated and TimeModified are not set and stay DateTime.MinValue.
            DataExtRet = new UnifyDTO.Request.DataExtRet();
            ClassRef = new ObjectRef();
            ParentRef = new ObjectRef();
            UnitOfMeasureSetRef = new ObjectRef();
            SalesTaxCodeRef = new ObjectRef();
            IncomeAccountRef = new ObjectRef();
            COGSAccountRef = new ObjectRef();
            PrefVendorRef = new ObjectRef();
            AssetAccountRef = new ObjectRef();
        }

        /// <summary>
        /// Gets or sets the list id.
        /// </summary>
        /// <value>The list id.</value>
        public string ListID { get; set; }

        /// <summary>
        /// Gets or sets the time created.
        /// </summary>
        /// <value>The time created.</value>
        public DateTime TimeCreated { get; set; }

        /// <summary>
        /// Gets or sets the time modified.
        /// </summary>
        /// <value>The time modified.</value>
        public DateTime TimeModified { get; set; }

        /// <summary>
        /// Gets or sets the EditSequence.
        /// </summary>
        /// <value>The edit sequence.</value>
        public string EditSequence { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the full name.
        /// </summary>
        /// <value>The full name.</value>
        public string FullName { get; set; }

        /// <summary>
        /// Gets or sets the bar code value.
        /// </summary>
        /// <value>The bar code value.</value>
        public string BarCodeValue { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is active.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is active; otherwise, <c>false</c>.
        /// </value>
        public bool IsActive { get; set; }

        /// <summary>
        /// Gets or sets the class ref.
        /// </summary>
        /// <value>The class ref.</value>
        public ObjectRef ClassRef { get; set; }

        /// <summary>
        /// Gets or sets the parent ref.
        /// </summary>
        /// <value>The parent ref.</value>
        public ObjectRef ParentRef { get; set; }

        /// <summary>
        /// Gets or sets the sublevel.
        /// </summary>
        /// <value>The sublevel.</value>
        public int Sublevel { get; set; }

        /// <summary>
        /// Gets or sets the manufacturer part number.
        /// </summary>
        /// <value>The manufacturer part number.</value>
        public string ManufacturerPartNumber { get; set; }

        /// <summary>
        /// Gets or sets the unit of measure set ref.
        /// </summary>
        /// <value>The unit of measure set ref.</value>
        public ObjectRef UnitOfMeasureSetRef { get; set; }

        /// <summary>
        /// Gets or sets the sales tax code ref.
        /// </summary>
        /// <value>The sales tax code ref.</value>
        public ObjectRef SalesTaxCodeRef { get; set; }

        /// <summary>
        /// Gets or sets the sales desc.
        /// </summary>
        /// <value>The sales desc.</value>
        public string SalesDesc { get; set; }

        /// <summary>
        /// Gets or sets the sales price.
        /// </summary>
        /// <value>The sales price.</value>
        public decimal SalesPrice { get; set; }

        /// <summary>
        /// Gets or sets the income account ref.
        /// </summary>
        /// <value>The income account ref.</value>
        public ObjectRef IncomeAccountRef { get; set; }

        /// <summary>
        /// Gets or sets the purchase desc.
        /// </summary>
        /// <value>The purchase desc.</value>
        public string PurchaseDesc { get; set; }

        /// <summary>
        /// Gets or sets the purchase cost.
        /// </summary>
        /// <value>The purchase cost.</value>
        public decimal PurchaseCost { get; set; }

        /// <summary>
        /// Gets or sets the COGS account ref.
        /// </summary>
        /// <value>The COGS account ref.</value>
        public ObjectRef COGSAccountRef { get; set; }

        /// <summary>
        /// Gets or sets the pref vendor ref.
        /// </summary>
        /// <value>The pref vendor ref.</value>
        public ObjectRef PrefVendorRef { get; set; }

        /// <summary>
        /// Gets or sets the asset account ref.
        /// </summary>
        /// <value>The asset account ref.</value>
        public ObjectRef AssetAccountRef { get; set; }

        /// <summary>
        /// Gets or sets the reorder point.
        /// </summary>
        /// <value>The reorder point.</value>
        public Double ReorderPoint { get; set; }

        /// <summary>
        /// Gets or sets the max.
        /// </summary>
        /// <value>The max.</value>
        public Double Max { get; set; }

        /// <summary>
        /// Gets or sets the quantity on hand.
        /// </summary>
        /// <value>The quantity on hand.</value>
        public Double QuantityOnHand { get; set; }

        /// <summary>
        /// Gets or sets the average cost.
        /// </summary>
        /// <value>The average cost.</value>
        public decimal AverageCost { get; set; }

        /// <summary>
        /// Gets or sets the quantity on order.
        /// </summary>
        /// <value>The quantity on order.</value>
        public Double QuantityOnOrder { get; set; }

        /// <summary>
        /// Gets or sets the quantity on sales order.
        /// </summary>
        /// <value>The quantity on sales order.</value>
        public Double QuantityOnSalesOrder { get; set; }

        /// <summary>
        /// Gets or sets the external GUID.
        /// </summary>
        /// <value>The external GUID.</value>
        public string ExternalGUID { get; set; }

        /// <summary>
        /// Gets or sets the data ext ret.
        /// </summary>
        /// <value>The data ext ret.</value>
        public UnifyDTO.Request.DataExtRet DataExtRet { get; set; }
    }

    /// <summary>
    /// The response for an inventory item add. Its outcome is read from statusCode, with
    /// statusSeverity and statusMessage giving detail.
    /// </summary>
    public class ItemInventoryAddRs
    {
        public ItemInventoryAddRs()
        {
            // Zero is the success value, so a new instance reports success until a status is set.
            statusCode = 0;
            statusMessage = "";
            statusSeverity = "";
            // Both nested objects are created up front, so callers can read them even when the add
            // failed.
            ItemInventoryRet = new ItemInventoryRet();
            ErrorRecovery = new ErrorRecovery();
        }

     
        /// <summary>
        /// Gets or sets the item inventory ret.
        /// </summary>
        /// <value>The item inventory ret.</value>
        public ItemInventoryRet ItemInventoryRet { get; set; }
        public ErrorRecovery ErrorRecovery { get; set; }
        /// <summary>
        /// Gets or sets the status code.
        /// statusCode = 0 - success
        /// statusCode > 0 - has warnnings
        /// statusCode < 0 - has errors
        /// </summary>
        /// <value>The status code.</value>
        public int statusCode { get; set; }
        /// <summary>
        /// Gets or sets the status severity.
        /// for example: Error, Warn or Info.
        /// </summary>
        /// <value>The status severity.</value>
        public string statusSeverity { get; set; }
        /// <summary>
        /// Gets or sets the status message.
        /// </summary>
        /// <value>The status message.</value>
        public string statusMessage { get; set; }
    }
}
