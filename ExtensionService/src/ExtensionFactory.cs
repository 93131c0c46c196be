/*
 * Maps an extension id to an Extension implementation: id 1 yields a new Unify, and any other id
 * yields null, so callers must check the result before use.
 */
using System;

namespace ExtensionService
{
    public sealed class ExtensionFactory
    {
        public static Extension Create(int ExtensionId)
        {
            try
            {
                if (ExtensionId == 1)
                {
                    return new Unify();
                }
                else
                {
                    return null;
                }
            }
            catch(Exception ex)
            {
                throw ex;
            }

        }
    }
}
