namespace UnifyAccounting
{
    public class GlobalDelegates
    {
        /// <summary>
        /// The BaseVersion values (UnifyUtility.Enums.AccountingSoftwareVersions) AccountingFactory gives a back end.
        /// </summary>
        public enum AccountingSoftware
        {
            QuickBookPro = 1,     // QuickBooksStandard, which is also AccountingSoftwareVersions.USA
            QuickBookHosted = 3,  // QuickBooksEnterprise
            QuickBookPOS = 6,     // QuickBooksPOS
        }
    }
}
