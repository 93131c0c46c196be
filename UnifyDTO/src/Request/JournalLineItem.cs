/*
 * One journal line: Amount is a double and IsDebitNote a separate flag, with account details held
 * in an AccountAddRq.
 */
using System;
using UnifyDTO.Common;
namespace UnifyDTO.Request
{
   public class JournalLineItem
    {
        public string TxnLineID { get; set; }
        public AccountAddRq AccountDetail { get; set; }
        public double Amount { get; set; }
        public string Memo { get; set; }
        public ObjectRef ClassRef { get; set; }
        public Boolean BillableStatus { get; set; }
        public Boolean IsDebitNote { get; set; }
    }
}
