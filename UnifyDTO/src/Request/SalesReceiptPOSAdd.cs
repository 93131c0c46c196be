/*
 * Models a point-of-sale sales receipt as private fields behind public get/set properties. Every
 * string field starts empty, and ShippingInformation, the SalesReceiptItemAdd list and all eight
 * Tender*Add objects are created when the receipt is built. A fresh receipt therefore has no null
 * members until a caller assigns null. SalesReceiptPOSAddRq wraps one of these, created the same
 * way.
 */
using System.Collections.Generic;

namespace UnifyDTO.Request
{
    public class SalesReceiptPOSAdd
    {
        /// <summary>
        /// The backing fields use initializers instead of a constructor. Initializers run before
        /// any constructor body, giving the same empty start that the constructors in the other
        /// request classes provide.
        /// </summary>
        private string _Associate = "";
        public string Associate
        {
            get { return _Associate; }
            // Each setter stores the value as given, with no check, so assigning null replaces the
            // empty default; this holds for every property in the class.
            set { _Associate = value; }
        }
        private string _Cashier = "";
        public string Cashier
        {
            get { return _Cashier; }
            set { _Cashier = value; }
        }
        private string _CustomerListID = "";
        public string CustomerListID
        {
            get { return _CustomerListID; }
            set { _CustomerListID = value; }
        }
        /// <summary>
        /// Discount and DiscountPercent are separate strings that both start empty; nothing here
        /// keeps them consistent with each other or with the item lines.
        /// </summary>
        private string _Discount = "";
        public string Discount
        {
            get { return _Discount; }
            set { _Discount = value; }
        }
        private string _DiscountPercent = "";
        public string DiscountPercent
        {
            get { return _DiscountPercent; }
            set { _DiscountPercent = value; }
        }
        private string _PriceLevelNumber = "";
        public string PriceLevelNumber
        {
            get { return _PriceLevelNumber; }
            set { _PriceLevelNumber = value; }
        }
        private string _PromoCode = "";
        public string PromoCode
        {
            get { return _PromoCode; }
            set { _PromoCode = value; }
        }
        private string _QuickBooksFlag = "";
        public string QuickBooksFlag
        {
            get { return _QuickBooksFlag; }
            set { _QuickBooksFlag = value; }
        }
        private string _SalesReceiptType = "";
        public string SalesReceiptType
        {
            get { return _SalesReceiptType; }
            set { _SalesReceiptType = value; }
        }
        private string _ShipDate = "";
        public string ShipDate
        {
            get { return _ShipDate; }
            set { _ShipDate = value; }
        }
        /// <summary>
        /// ShippingInformation is created eagerly, so its members can be set straight through
        /// receipt.ShippingInformation.
        /// </summary>
        private ShippingInformation _ShippingInformation = new ShippingInformation();
        public ShippingInformation ShippingInformation
        {
            get { return _ShippingInformation; }
            set { _ShippingInformation = value; }
        }
        private string _StoreNumber = "";
        public string StoreNumber
        {
            get { return _StoreNumber; }
            set { _StoreNumber = value; }
        }
        private string _TaxCategory = "";
        public string TaxCategory
        {
            get { return _TaxCategory; }
            set { _TaxCategory = value; }
        }
        private string _TipReceiver = "";
        public string TipReceiver
        {
            get { return _TipReceiver; }
            set { _TipReceiver = value; }
        }
        /// <summary>
        /// Item lines start as an empty list, so Add works on a new receipt. Assigning null through
        /// the setter removes that guarantee.
        /// </summary>
        private List<SalesReceiptItemAdd> _SalesReceiptItemAdd = new List<SalesReceiptItemAdd>();
        public List<SalesReceiptItemAdd> SalesReceiptItemAdd
        {
            get { return _SalesReceiptItemAdd; }
            set { _SalesReceiptItemAdd = value; }
        }
        private string _TrackingNumber = "";
        public string TrackingNumber
        {
            get { return _TrackingNumber; }
            set { _TrackingNumber = value; }
        }
        private string _TxnDate = "";
        /// <summary>
        /// TxnDate and ShipDate are strings that start empty rather than DateTime values, so no
        /// date parsing or default date applies here.
        /// </summary>
        public string TxnDate
        {
            get { return _TxnDate; }
            set { _TxnDate = value; }
        }
        private string _TxnState = "";
        public string TxnState
        {
            get { return _TxnState; }
            set { _TxnState = value; }
        }

        /// <summary>
        /// All eight tender objects exist from the start, whichever tender the sale uses. Code
        /// reading a receipt cannot tell a used tender from an unused one by checking for null.
        /// </summary>
        private TenderAccountAdd _TenderAccountAdd = new TenderAccountAdd();
        public TenderAccountAdd TenderAccountAdd
        {
            get { return _TenderAccountAdd; }
            set { _TenderAccountAdd = value; }
        }
        private TenderCashAdd _TenderCashAdd = new TenderCashAdd();
        public TenderCashAdd TenderCashAdd
        {
            get { return _TenderCashAdd; }
            set { _TenderCashAdd = value; }
        }
        private TenderCheckAdd _TenderCheckAdd = new TenderCheckAdd();
        public TenderCheckAdd TenderCheckAdd
        {
            get { return _TenderCheckAdd; }
            set { _TenderCheckAdd = value; }
        }
        private TenderCreditCardAdd _TenderCreditCardAdd = new TenderCreditCardAdd();
        public TenderCreditCardAdd TenderCreditCardAdd
        {
            get { return _TenderCreditCardAdd; }
            set { _TenderCreditCardAdd = value; }
        }
        private TenderDebitCardAdd _TenderDebitCardAdd = new TenderDebitCardAdd();
        public TenderDebitCardAdd TenderDebitCardAdd
        {
            get { return _TenderDebitCardAdd; }
            set { _TenderDebitCardAdd = value; }
        }
        private TenderDepositAdd _TenderDepositAdd = new TenderDepositAdd();
        public TenderDepositAdd TenderDepositAdd
        {
            get { return _TenderDepositAdd; }
            set { _TenderDepositAdd = value; }
        }
        private TenderGiftAdd _TenderGiftAdd = new TenderGiftAdd();
        public TenderGiftAdd TenderGiftAdd
        {
            get { return _TenderGiftAdd; }
            set { _TenderGiftAdd = value; }
        }
        private TenderGiftCardAdd _TenderGiftCardAdd = new TenderGiftCardAdd();
        public TenderGiftCardAdd TenderGiftCardAdd
        {
            get { return _TenderGiftCardAdd; }
            set { _TenderGiftCardAdd = value; }
        }

        /// <summary>
        /// Workstation, like StoreNumber and Cashier, is a string, so any numeric identifier is
        /// kept as text.
        /// </summary>
        private string _Workstation = "";
        public string Workstation
        {
            get { return _Workstation; }
            set { _Workstation = value; }
        }
    }
}
