/*
 * Holds one journal entry's header and its lines; with no constructor, LineItemList and both
 * references start null and IsAdjustment starts false.
 */
using System;
using System.Collections.Generic;
using UnifyDTO.Common;

namespace UnifyDTO.Request
{
   public class JournalEntryAdd
    {
        public String JournalEntryId { get; set; }
        public string TxnDate { get; set; }
        public Boolean IsAdjustment { get; set; }
        public string RefNumber { get; set; }
        public ObjectRef CurrencyRef { get; set; }
        public ObjectRef CustomerRef { get; set; }
        public List<JournalLineItem> LineItemList { get; set; }
    }

}
