/*
 * Describes one item as a response object, with prices, accounts, stock, status fields and
 * per-site stock details. The constructor gives most members a default of empty text, zero or
 * false. It leaves ItemOrType, ItemNameComeFromUnify and LastModifiedDate null and
 * QuantityInGroupItem at its default zero. Site stock is held twice, as a list of
 * InventorySiteDetailDTO and as a separate string, and the two are set independently.
 */
using System;
using System.Collections.Generic;

namespace UnifyDTO.Response
{
   public class QBDItemResponse
    {
        public QBDItemResponse()
        {
            ID = 0;
            ProfileID = 0;
            ListID = "";
            FullyQualifiedName = "";
            FullName = "";
            ParentName = "";
            ParentId = "";
            SalesPrice = 0;
            IncomeAccount = "";
            ExpenseAccount = "";
            AssetAccount = "";
            Cost = 0;
            ItemDescription = "";
            ItemPurchaseDescription = "";
            Taxable = false;
            IsIgnored = false;
            ItemType = "";
            QtyOnHand = 0;
            SyncToken = 0;
            TaxCode = "";
            MSRP = 0;
            EditSequence = "";
            ManufacturersPartName = "";
            VendorName = "";
            Weight = 0;
            ItemNumber = 0;
            Weight = 0;
            ItemNumber = 0;
            ALU = "";
            UPC = "";
            Attribute = "";
            Size = "";
            AvailableQty = 0;
            Code = "";
            Message = "";
            Status = false;
            StoreItemPrimaryKey = "";
        }
        public int ID { get; set; }
        public string ItemOrType { get; set; }
        public string FullName { get; set; }
        /// <summary>
        /// A string here, while SyncItemResponse holds the same-named key as Int64, so moving
        /// values between them needs a conversion.
        /// </summary>
        public string StoreItemPrimaryKey { get; set; }
        public int ProfileID { get; set; }
        public string ListID { get; set; }
        public string FullyQualifiedName { get; set; }
        public string ParentName { get; set; }
        public string ParentId { get; set; }
        public double SalesPrice { get; set; }
        public string IncomeAccount { get; set; }
        public string ExpenseAccount { get; set; }
        public string AssetAccount { get; set; }
        public double Cost { get; set; }
        public string ItemDescription { get; set; }

        public string ItemPurchaseDescription { get; set; }
        public bool Taxable { get; set; }

        public bool IsIgnored { get; set; }
        public string ItemType { get; set; }
        public double QtyOnHand { get; set; }

        /// <summary>
        /// Int16, so it holds values from -32768 to 32767 only; ItemNumber below is Int64.
        /// </summary>
        public Int16 SyncToken { get; set; }
        public string TaxCode { get; set; }
        public double MSRP { get; set; }
        public string EditSequence { get; set; }

        public string ManufacturersPartName { get; set; }


        public string VendorName { get; set; }


        public double Weight { get; set; }


        public Int64 ItemNumber { get; set; }

        public string ALU { get; set; }

        public string UPC { get; set; }
        public string Attribute { get; set; }

        public string Size { get; set; }
        public double AvailableQty { get; set; }

        /// <summary>
        /// Not set by the constructor, so null means no date was supplied.
        /// </summary>
        public DateTime? LastModifiedDate { get; set; }
        public string ItemNameComeFromUnify { get; set; }
        public string Code { get; set; }
        public string Message { get; set; }
        public bool Status { get; set; }
        /// <summary>
        /// Starts as an empty list, so callers can add sites directly; the setter accepts any list,
        /// null included, and replaces the instance.
        /// </summary>
        private List<InventorySiteDetailDTO> m_LstInventorySiteDetails = new List<InventorySiteDetailDTO>();
        public List<InventorySiteDetailDTO> LstInventorySiteDetails { get { return m_LstInventorySiteDetails; } set { m_LstInventorySiteDetails = value; } }

        private string m_InventorySiteDetails = "";
        /// <summary>
        /// Backed by a field that starts empty rather than null, independent of
        /// LstInventorySiteDetails.
        /// </summary>
        public string InventorySiteDetails { get { return m_InventorySiteDetails; } set { m_InventorySiteDetails = value; } }

        public double QuantityInGroupItem { get; set; }
    }

    /// <summary>
    /// One site's quantity for an item; every backing field starts at empty text or zero, so no
    /// property reads null until it is set to null.
    /// </summary>
    public class InventorySiteDetailDTO
    {
        private string m_InventorySite = "";
        private string m_ItemListID = "";
        private string m_InventorySite_Name = "";
        private string m_BinLocationListID = "";
        private string m_BinLocation = "";

        private double m_Quantity = 0;

        public string InventorySite { get{ return m_InventorySite; } set{ m_InventorySite = value; } }
        public string ItemListID { get { return m_ItemListID; } set { m_ItemListID = value; } }
        /// <summary>
        /// InventorySite_Id reads and writes the field m_InventorySite_Name, so both names refer to
        /// one value.
        /// </summary>
        public string InventorySite_Id { get { return m_InventorySite_Name; } set { m_InventorySite_Name = value; } }
        public string BinLocationListID { get { return m_BinLocationListID; } set { m_BinLocationListID = value; } }
        public string BinLocation { get { return m_BinLocation; } set { m_BinLocation = value; } }
        public double Quantity { get { return m_Quantity; } set { m_Quantity = value; } }
    }
}
