/*
 * Models a non-inventory item add request. ItemNonInventoryAddRq creates one ItemNonInventoryAdd
 * and an empty IncludeRetElement. The item's constructor creates each ObjectRef and empties each
 * string, leaving only IsActive unset, which therefore starts false.
 */
using System;
using UnifyDTO.Common;

namespace UnifyDTO.Request
{
    public class ItemNonInventoryAdd
    {
        public ItemNonInventoryAdd()
        {
            this.Name = "";
            this.BarCode = "";
            this.ParentRef = new ObjectRef();
            this.ClassRef = new ObjectRef();
            this.ManufacturerPartNumber = "";
            this.UnitOfMeasureSetRef = new ObjectRef();
            this.SalesTaxCodeRef = new ObjectRef();
            this.SalesOrPurchase = "";
            this.SalesAndPurchase = "";
            this.ExternalGUID = "";
        }

        public string Name { get; set; }
        public string BarCode { get; set; }
        public Boolean IsActive { get; set; }
        public ObjectRef ParentRef { get; set; }
        public ObjectRef ClassRef { get; set; }
        public string ManufacturerPartNumber { get; set; }
        public ObjectRef UnitOfMeasureSetRef { get; set; }
        public ObjectRef SalesTaxCodeRef { get; set; }
        /// <summary>
        /// SalesOrPurchase and SalesAndPurchase are plain strings that both start empty; nothing in
        /// this class stops a caller from filling both.
        /// </summary>
        public string SalesOrPurchase { get; set; }
        public string SalesAndPurchase { get; set; }
        public string ExternalGUID { get; set; }

    }

    /// <summary>
    /// Request wrapper whose constructor creates the item, so nested references can be written
    /// right after construction.
    /// </summary>
    public class ItemNonInventoryAddRq
    {
        public ItemNonInventoryAddRq()
        {
            this.IncludeRetElement = "";
            this.ItemNonInventoryAdd = new ItemNonInventoryAdd();
        }

        public ItemNonInventoryAdd ItemNonInventoryAdd { get; set; }
        public string IncludeRetElement { get; set; }
    }
}
