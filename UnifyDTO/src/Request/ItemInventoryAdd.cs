/*
 * Models an inventory-item add request. ItemInventoryAddRq creates one ItemInventoryAdd plus an
 * empty IncludeRetElement. The item's constructor creates every ObjectRef and empties every
 * string. Quantities and costs are floats set to 0, while SalesPrice stays a string.
 */
using System;
using UnifyDTO.Common;

namespace UnifyDTO.Request
{
    public class ItemInventoryAdd
    {
        public ItemInventoryAdd()
        {
            this.Name = "";
            this.BarCode = "";
            this.ClassRef = new ObjectRef();
            this.ParentRef = new ObjectRef();
            this.ManufacturerPartNumber = "";
            this.UnitOfMeasureSetRef = new ObjectRef();
            this.SalesTaxCodeRef = new ObjectRef();
            this.SalesDesc = "";
            this.SalesPrice = "";
            this.IncomeAccountRef = new ObjectRef();
            this.PurchaseDesc = "";
            this.PurchaseCost = 0.0F;
            this.COGSAccountRef = new ObjectRef();
            this.PrefVendorRef = new ObjectRef();
            this.AssetAccountRef = new ObjectRef();
            this.ReorderPoint = 0.0F;
            this.Max = 0.0F;
            this.QuantityOnHand = 0.0F;
            this.TotalValue = 0.0F;
            this.ExternalGUID = "";
        }

        public string Name { get; set; }
        public string BarCode { get; set; }
        /// <summary>
        /// IsActive is not set by the constructor, so a new item is false unless a caller sets it
        /// to true.
        /// </summary>
        public Boolean IsActive { get; set; }
        public ObjectRef ClassRef { get; set; }
        public ObjectRef ParentRef { get; set; }
        public string ManufacturerPartNumber { get; set; }
        public ObjectRef UnitOfMeasureSetRef { get; set; }
        public ObjectRef SalesTaxCodeRef { get; set; }
        public string SalesDesc { get; set; }
        public string SalesPrice { get; set; }
        public ObjectRef IncomeAccountRef { get; set; }
        public string PurchaseDesc { get; set; }
        /// <summary>
        /// PurchaseCost and the quantity fields are float, which keeps about seven significant
        /// digits. For example, 12345.678 is stored as the nearest float, 12345.677734375.
        /// </summary>
        public float PurchaseCost { get; set; }
        public ObjectRef COGSAccountRef { get; set; }
        public ObjectRef PrefVendorRef { get; set; }
        public ObjectRef AssetAccountRef { get; set; }

        public float ReorderPoint { get; set; }
        public float Max { get; set; }
        public float QuantityOnHand { get; set; }
        public float TotalValue { get; set; }
        /// <summary>
        /// InventoryDate is a non-nullable DateTime that the constructor does not set, so it holds
        /// DateTime's default value (MinValue) until assigned.
        /// </summary>
        public DateTime InventoryDate { get; set; }
        public string ExternalGUID { get; set; }
    }

    /// <summary>
    /// Request wrapper. Its constructor creates the item, so new
    /// ItemInventoryAddRq().ItemInventoryAdd.ClassRef is already an object.
    /// </summary>
    public class ItemInventoryAddRq
    {
        public ItemInventoryAddRq()
        {
            this.IncludeRetElement = "";
            this.ItemInventoryAdd = new ItemInventoryAdd();
        }

        public ItemInventoryAdd ItemInventoryAdd { get; set; }
        public string IncludeRetElement { get; set; }
    }
}
