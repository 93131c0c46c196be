/*
 * Holds one item line of a bill, with item, site, customer, class and account references, serial
 * and lot numbers, and amounts as text. The constructor sets each of its members, references to
 * new instances and strings to empty text, so a fresh line has no nulls. Unlike ExpenseLineAdds,
 * this class has no defMacro member.
 */
using UnifyDTO.Common;
namespace UnifyDTO.Request
{
    public class ItemLineAdds
    {
        public ItemLineAdds()
        {
            ItemRef = new ObjectRef();
            InventorySiteRef = new ObjectRef();
            InventorySiteLocationRef = new ObjectRef();
            DataExt = new DataExts();
            SerialNumber = "";
            LotNumber = "";
            Desc = "";
            Quantity = "";
            UnitOfMeasure = "";
            Cost = "";
            Amount = "";
            CustomerRef = new ObjectRef();
            ClassRef = new ObjectRef();
            BillableStatus = "";
            OverrideItemAccountRef = new ObjectRef();
            LinkToTxn = new LinkToTxn();
            SalesRepRef = new ObjectRef();

        }
        public ObjectRef ItemRef { get; set; }
        public ObjectRef InventorySiteRef { get; set; }
        public ObjectRef InventorySiteLocationRef { get; set; }
        public string SerialNumber { get; set; }
        public string LotNumber { get; set; }
        public string Desc { get; set; }
        public string Quantity { get; set; }
        public string UnitOfMeasure { get; set; }
        public string Cost { get; set; }
        public string Amount { get; set; }
        public ObjectRef CustomerRef { get; set; }
        public ObjectRef ClassRef { get; set; }
        public string BillableStatus { get; set; }
        public ObjectRef OverrideItemAccountRef { get; set; }
        /// <summary>
        /// Starts as a new LinkToTxn, so it is present even when the line links to nothing.
        /// </summary>
        public LinkToTxn LinkToTxn { get; set; }
        public ObjectRef SalesRepRef { get; set; }
        public DataExts DataExt { get; set; }
    }
}
