/*
 * Models a receive-payment request and its reply. ReceivePaymentAddRq wraps a ReceivePaymentAdd,
 * whose AppliedToTxnAdd ties the payment to one transaction with amounts, an optional SetCredit
 * and discount references. ReceivePaymentAddRs returns a ReceivePaymentRet along with status code,
 * severity, message and an ErrorRecovery. No class here has a constructor, so every member starts
 * null. DepositAdd also uses the PaymentMethodRef and DepositToAccountRef declared here.
 */
using System.Collections.Generic;

namespace UnifyDTO.Request
{
    public class DiscountAccountRef
    {
        public string ListID { get; set; }
        public string FullName { get; set; }
    }
    public class DiscountClassRef
    {
        public string ListID { get; set; }
        public string FullName { get; set; }
    }
    /// <summary>
    /// Links a payment to one existing transaction. PaymentAmount and DiscountAmount are strings,
    /// and SetCredit is the same type InvoiceAdd uses.
    /// </summary>
    public class AppliedToTxnAdds
    {
        public TxnID TxnID { get; set; }
        public string PaymentAmount { get; set; }
        public SetCredit SetCredit { get; set; }
        public string DiscountAmount { get; set; }
        public DiscountAccountRef DiscountAccountRef { get; set; }
        public DiscountClassRef DiscountClassRef { get; set; }
    }
    public class PaymentMethodRef
    {
        public string ListID { get; set; }
        public string FullName { get; set; }
    }
    public class DepositToAccountRef
    {
        public string ListID { get; set; }
        public string FullName { get; set; }
    }
    public class ReceivePaymentAdd
    {
        public CustomerRef CustomerRef { get; set; }
        public ARAccountRef ARAccountRef { get; set; }
        public string TxnDate { get; set; }
        public string RefNumber { get; set; }
        public string TotalAmount { get; set; }
        public string ExchangeRate { get; set; }
        public PaymentMethodRef PaymentMethodRef { get; set; }
        public string Memo { get; set; }
        public DepositToAccountRef DepositToAccountRef { get; set; }
        public CreditCardTxnInfo CreditCardTxnInfo { get; set; }
        public string ExternalGUID { get; set; }
        /// <summary>
        /// IsAutoApply is a string, so it can be left empty instead of being forced to true or
        /// false.
        /// </summary>
        public string IsAutoApply { get; set; }
        /// <summary>
        /// The add side holds a single AppliedToTxnAdds, while ReceivePaymentRet.AppliedToTxnAdd is
        /// a list. Moving data between the two shapes means picking one entry or wrapping one in a
        /// list.
        /// </summary>
        public AppliedToTxnAdds AppliedToTxnAdd { get; set; }
        public string DefMacro { get; set; }
    }
    public class ReceivePaymentAddRq
    {
        public ReceivePaymentAdd ReceivePaymentAdd { get; set; }
        public string IncludeRetElement { get; set; }
    }
    /// <summary>
    /// Reply-side record of a transaction a payment was applied to. Here TxnID is a plain string,
    /// where AppliedToTxnAdds uses the TxnID type. It adds type, date, reference number, remaining
    /// balance and a LinkedTxn.
    /// </summary>
    public class AppliedToTxnRet
    {
        public string TxnID { get; set; }
        public string TxnType { get; set; }
        public string TxnDate { get; set; }
        public string RefNumber { get; set; }
        public string BalanceRemaining { get; set; }
        public string Amount { get; set; }
        public string DiscountAmount { get; set; }
        public DiscountAccountRef DiscountAccountRef { get; set; }
        public DiscountClassRef DiscountClassRef { get; set; }
        public LinkedTxn LinkedTxn { get; set; }

    }
    /// <summary>
    /// Returned payment. Beyond the request fields it carries identifiers and timestamps (TxnID,
    /// TimeCreated, TimeModified, EditSequence, TxnNumber), a home-currency total and unused
    /// payment and credit amounts, all as strings.
    /// </summary>
    public class ReceivePaymentRet
    {
        public string TxnID { get; set; }
        public string TimeCreated { get; set; }
        public string TimeModified { get; set; }
        public string EditSequence { get; set; }
        public string TxnNumber { get; set; }
        public CustomerRef CustomerRef { get; set; }
        public ARAccountRef ARAccountRef { get; set; }
        public string TxnDate { get; set; }
        public string RefNumber { get; set; }
        public string TotalAmount { get; set; }
        public CurrencyRef CurrencyRef { get; set; }
        public string ExchangeRate { get; set; }
        public string TotalAmountInHomeCurrency { get; set; }
        public PaymentMethodRef PaymentMethodRef { get; set; }
        public string Memo { get; set; }
        public DepositToAccountRef DepositToAccountRef { get; set; }
        public CreditCardTxnInfo CreditCardTxnInfo { get; set; }
        public string UnusedPayment { get; set; }
        public string UnusedCredits { get; set; }
        public string ExternalGUID { get; set; }
        public List<AppliedToTxnAdds> AppliedToTxnAdd { get; set; }
        public DataExtRet DataExtRet { get; set; }
    }
    /// <summary>
    /// Reply wrapper. StatusCode, StatusSeverity and StatusMessage are strings, so comparing a
    /// status code numerically means parsing it first. ErrorRecovery is the UnifyDTO.Common type,
    /// written with its full namespace.
    /// </summary>
    public class ReceivePaymentAddRs
    {
        public ReceivePaymentRet ReceivePaymentRet { get; set; }
        public UnifyDTO.Common.ErrorRecovery ErrorRecovery { get; set; }
        public string StatusCode { get; set; }
        public string StatusSeverity { get; set; }
        public string StatusMessage { get; set; }

    }
}
