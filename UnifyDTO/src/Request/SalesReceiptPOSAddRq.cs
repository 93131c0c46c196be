/*
 * Wraps one SalesReceiptPOSAdd, created by its field initializer, under the property name
 * SalesReceiptAdd.
 */
namespace UnifyDTO.Request
{
    public class SalesReceiptPOSAddRq
    {
        private SalesReceiptPOSAdd _SalesReceiptAdd = new SalesReceiptPOSAdd();
        public SalesReceiptPOSAdd SalesReceiptAdd
        {
            get { return _SalesReceiptAdd; }
            set { _SalesReceiptAdd = value; }
        }

    }
}
