using System;
using UnifyDTO.Common;
namespace UnifyDTO.Response
{
    /// <summary>
    /// A returned non-inventory item. It has no price, cost or account fields; those are carried as
    /// strings in SalesOrPurchase and SalesAndPurchase.
    /// </summary>
    public class ItemNonInventoryRet
    {
        /// <summary>
        /// Initializes a new instance with empty values.
        /// </summary>
        public ItemNonInventoryRet()
        {
            ListID = "";
            EditSequence = "";
            Name = "";
            FullName = "";
            BarCodeValue = "";
            IsActive = false;
            Sublevel = 0;
            ManufacturerPartNumber = "";
            // These two are strings, not nested objects, and they start out empty.
            SalesOrPurchase = "";
            SalesAndPurchase = "";

            ExternalGUID = "";

            // TimeCreated and TimeModified are not set and stay DateTime.MinValue.
            DataExtRet = new UnifyDTO.Request.DataExtRet();
            ClassRef = new ObjectRef();
            ParentRef = new ObjectRef();
            UnitOfMeasureSetRef = new ObjectRef();
            SalesTaxCodeRef = new ObjectRef();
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
        /// Gets or sets the sales or purchase.
        /// </summary>
        /// <value>The sales or purchase.</value>
        public string SalesOrPurchase { get; set; }

        /// <summary>
        /// Gets or sets the sales and purchase.
        /// </summary>
        /// <value>The sales and purchase.</value>
        public string SalesAndPurchase { get; set; }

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
    /// Same layout as ItemInventoryAddRs. statusCode 0 means success, a positive value means
    /// warnings and a negative value means errors.
    /// </summary>
    public class ItemNonInventoryAddRs
    {
        public ItemNonInventoryAddRs()
        {
            statusCode = 0;
            statusMessage = "";
            statusSeverity = "";
            // The nested item and ErrorRecovery are created up front, so callers can read them
            // without a null check.
            ItemNonInventoryRet = new ItemNonInventoryRet();
            ErrorRecovery = new ErrorRecovery();
        }


        /// <summary>
        /// Gets or sets the item non-inventory ret.
        /// </summary>
        /// <value>The item non-inventory ret.</value>
        public ItemNonInventoryRet ItemNonInventoryRet { get; set; }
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
