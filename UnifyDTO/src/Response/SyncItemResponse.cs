/*
 * Holds one item's sync result: key, price, quantity, status and error, plus site details both as
 * a list and as a string.
 */
using System;
using System.Collections.Generic;

namespace UnifyDTO.Response
{
   public class SyncItemResponse
   {
        public Int64 StoreItemPrimaryKey { get; set; }
        public int ProfileID { get; set; }
        public string ListID { get; set; }
        public string Editsequence { get; set; }
        public double Price { get; set; }
        public double Quantity { get; set; }
        public string Status { get; set; }
        public string SyncError { get; set; }
        public int SyncType { get; set; }     
        public string ItemOrType { get; set; }
        public string InventorySiteID { get; set; }
        /// <summary>
        /// No initializer, so unlike the list in QBDItemResponse this starts null;
        /// InventorySiteDetails below starts empty.
        /// </summary>
        public List<InventorySiteDetailDTO> LstInventorySiteDetails { get; set; }
        private string m_InventorySiteDetails = "";
        public string InventorySiteDetails { get { return m_InventorySiteDetails; } set { m_InventorySiteDetails = value; } }
   }
}
