/*
 * Builds the payload for adding a bill: BillAddRq wraps one BillAdd, which holds vendor, account,
 * terms and date fields plus three lists of expense, item and item-group lines. Both constructors
 * fill every member, strings with empty text and references and lists with new instances. A new
 * request therefore has no nulls, and lines can be appended straight to the lists.
 */
using System.Collections.Generic;
using UnifyDTO.Common;

namespace UnifyDTO.Request
{
  public class BillAdd
    {
        /// <summary>
        /// Strings start empty rather than null, so code reading a fresh bill never meets a null
        /// member.
        /// </summary>
        public BillAdd()
        {
            VendorAddress = new QBDAddressDTO();
            VendorRef = new ObjectRef();
            APAccountRef = new ObjectRef();
            TxnDate =  "";
            DueDate = "";
            RefNumber = "";
            TermsRef = new ObjectRef();
            Memo = "";
            ExchangeRate = "";
            ExternalGUID = "";
            LinkToTxnID = "";
            ExpenseLineAdd = new List<ExpenseLineAdds>();
            ItemLineAdd = new List<ItemLineAdds>();
            ItemGroupLineAdd = new List<ItemGroupLineAdds>();
            defMacro = "";
        }
        public ObjectRef VendorRef { get; set; }
        public QBDAddressDTO VendorAddress { get; set; }
        public ObjectRef APAccountRef { get; set; }
        public string TxnDate { get; set; }
        public string DueDate { get; set; }
        public string RefNumber { get; set; }
        public ObjectRef TermsRef { get; set; }
        public string Memo { get; set; }
        public string ExchangeRate { get; set; }
        public string ExternalGUID { get; set; }
        public string LinkToTxnID { get; set; }
        public List<ExpenseLineAdds> ExpenseLineAdd { get; set; }
        public List<ItemLineAdds> ItemLineAdd { get; set; }
        public List<ItemGroupLineAdds> ItemGroupLineAdd { get; set; }
        public string defMacro { get; set; }
    }
    public class BillAddRq
    {
        public BillAddRq()
        {
            BillAdd = new BillAdd();
            IncludeRetElement = "";
        }
        public BillAdd BillAdd { get; set; }
        public string IncludeRetElement { get; set; }
    }
}
