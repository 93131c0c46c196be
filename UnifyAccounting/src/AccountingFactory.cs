/*
 * Maps a numeric accounting-software code to an IAccounting implementation: the QuickBookPro and
 * QuickBookHosted codes both get a QBCommon, and the QuickBookPOS code gets a QBPOS.
 */
using System;

namespace UnifyAccounting
{
    public sealed class AccountingFactory
    {
        public static IAccounting Create(int AccountingType)
        {
            try
            {
                if (AccountingType == (int)GlobalDelegates.AccountingSoftware.QuickBookPro || AccountingType == (int)GlobalDelegates.AccountingSoftware.QuickBookHosted)
                {
                    return new QBCommon();
                }              
                else if (AccountingType == (int)GlobalDelegates.AccountingSoftware.QuickBookPOS)
                {
                    return new QBPOS();
                }                
                else
                {
                    // Any other code returns null, so callers must check the result before calling
                    // members on it.
                    return null;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
