/*
 * Contract for a collected error state: whether current errors, or current and discarded errors,
 * are empty; both collections; their messages as text; and appending single entries or another
 * whole state.
 */
using System.Collections.Generic;
using System.Reflection;

namespace UnifyUtility.Errors
{
    [Obfuscation(Feature = "renaming", Exclude = true)]
    public interface IWorkflowState
    {
        bool IsOk { get; }
        bool IsOkWithHistory { get; }
        ICollection<ErrorEntry> ErrorMessages { get; }
        ICollection<ErrorEntry> DiscardedErrorMessages { get; }

        string ListAllMessages();
        string ListAllDiscardedMessages();
        void Append(IWorkflowState ex);
        void Append(int errorNumber, int idNo, string message);
    }
}
