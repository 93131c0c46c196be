/*
 * Describes a deposit request as a tree of plain classes. DepositAddRq wraps one DepositAdd, which
 * holds header fields, an optional CashBackInfoAdd and a list of DepositLineAdds lines. Each small
 * reference class pairs a ListID with a FullName, or a UseMacro with Text. None of these classes
 * has a constructor, so every string, reference and the line list start as null until a caller
 * assigns them.
 */
using System.Collections.Generic;

namespace UnifyDTO.Request
{
    public class CashBackInfoAdd
    {
        public AccountRef AccountRef { get; set; }
        public string Memo { get; set; }
        public string Amount { get; set; }
        public string DefMacro { get; set; }

    }
    public class PaymentTxnID
    {
        public string UseMacro { get; set; }
        public string Text { get; set; }
    }
    public class PaymentTxnLineID
    {
        public string UseMacro { get; set; }
        public string Text { get; set; }
    }
    public class OverrideClassRef
    {
        public string ListID { get; set; }
        public string FullName { get; set; }
    }

    public class EntityRef
    {
        public string ListID { get; set; }
        public string FullName { get; set; }
    }

    /// <summary>
    /// One deposit line. Amount is a string, as are all amounts in this file, so no numeric parsing
    /// or rounding happens at this level.
    /// </summary>
    public class DepositLineAdds
    {
        public PaymentTxnID PaymentTxnID { get; set; }
        public PaymentTxnLineID PaymentTxnLineID { get; set; }
        public string OverrideMemo { get; set; }
        public string OverrideCheckNumber { get; set; }
        public OverrideClassRef OverrideClassRef { get; set; }
        public EntityRef EntityRef { get; set; }
        public AccountRef AccountRef { get; set; }
        public string Memo { get; set; }
        public string CheckNumber { get; set; }
        public PaymentMethodRef PaymentMethodRef { get; set; }
        public ClassRef ClassRef { get; set; }
        public string Amount { get; set; }
        public string DefMacro { get; set; }
    }


    public class DepositAdd
    {
        public string TxnDate { get; set; }
        public DepositToAccountRef DepositToAccountRef { get; set; }
        public string Memo { get; set; }
        public CashBackInfoAdd CashBackInfoAdd { get; set; }
        public CurrencyRef CurrencyRef { get; set; }
        public string ExchangeRate { get; set; }
        public string ExternalGUID { get; set; }
        /// <summary>
        /// Holds every line despite the singular name. It starts null, so a caller has to create
        /// the list before adding lines.
        /// </summary>
        public List<DepositLineAdds> DepositLineAdd { get; set; }
        public string DefMacro { get; set; }
    }
    /// <summary>
    /// Request wrapper. Unlike InvoiceAddRq it has no constructor, so DepositAdd is null on a new
    /// instance.
    /// </summary>
    public class DepositAddRq
    {
        public DepositAdd DepositAdd { get; set; }
        public string IncludeRetElement { get; set; }

    }
}
