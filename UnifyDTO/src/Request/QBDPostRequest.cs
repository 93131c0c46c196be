/*
 * Bundles everything for one profile and store into a single post request: orders to create,
 * journal entries, accounts, transactions to delete and items to sync. It also carries settings
 * objects for customers, items, expenses and fees, credit memos and paid transactions. There is no
 * constructor, so every list and settings object starts null and ItemSyncType starts at 0.
 */
using System.Collections.Generic;

namespace UnifyDTO.Request
{
    public class QBDPostRequest
    {
        public int ProfileID { get; set; }
        public string StoreName { get; set; }
        public int ItemSyncType { get; set; }
        public bool IsPostedByAutomation { get; set; }
        public List<OrderPostRequest> TransactionToCreate { get; set; }
        public List<AccountAddRq> TransactionAccounts { get; set; }
        public List<TransactionDetail> TransactionToDelete { get; set; }
        public List<QBDSyncItem> ItemToSync { get; set; }
        public List<JournalEntryAdd> TransactionToCreateJounral { get; set; }
        public CustomerPostSetting CustomerSetting { get; set; }
        public ItemPostSetting ItemSetting { get; set; }
        public ExpenseAndFessPostSettings ExpenseAndFeesSettings { get; set; }
        public CreditmemoPostSettings CreditmemoPostSettings { get; set; }
        public PaidTransactionSettings PaidTransactionSettings { get; set; }
    }

}
