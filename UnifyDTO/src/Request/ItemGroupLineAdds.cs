/*
 * Holds one item-group line of a bill; its constructor sets every reference to a new ObjectRef or
 * DataExts and every string to empty text, so no member starts null.
 */
using UnifyDTO.Common;
namespace UnifyDTO.Request
{
    public class ItemGroupLineAdds
    {
        public ItemGroupLineAdds()
        {
            ItemGroupRef = new ObjectRef();
            Quantity = "";
            UnitOfMeasure = "";
            InventorySiteRef = new ObjectRef();
            InventorySiteLocationRef = new ObjectRef();
            DataExt = new DataExts();
        }
        public ObjectRef ItemGroupRef { get; set; }
        public string Quantity { get; set; }
        public string UnitOfMeasure { get; set; }
        public ObjectRef InventorySiteRef { get; set; }
        public ObjectRef InventorySiteLocationRef { get; set; }
        public DataExts DataExt { get; set; }
    }
}
