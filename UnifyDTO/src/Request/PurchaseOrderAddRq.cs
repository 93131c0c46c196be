/*
 * Wraps one PurchaseOrderAdd, created in the constructor so it is never null initially.
 */
namespace UnifyDTO.Request
{
    public class PurchaseOrderAddRq
    {
        public PurchaseOrderAddRq()
        {
            this.PurchaseOrderAdd = new PurchaseOrderAdd();
        }
        public PurchaseOrderAdd PurchaseOrderAdd { get; set; }
    }
}
