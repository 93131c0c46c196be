/*
 * Accumulates error entries for a workflow, plus a second list of errors set aside by
 * DiscardErrors so a retry starts clean without losing history. Both lists start null and are
 * created on first use, and null and empty both mean no errors. Append copies another state's
 * entries into these lists, and the mutators and message listings lock on the instance.
 */
using System.Collections.Generic;
using System.Text;

namespace UnifyUtility.Errors
{
    public class WorkflowState : IWorkflowState
    {
        /// <summary>
        /// Current errors; stays null until the first error is added, and is reset to null rather
        /// than emptied by Clear and DiscardErrors.
        /// </summary>
        private ICollection<ErrorEntry> m_errorMessages;
        /// <summary>
        /// Errors moved here by DiscardErrors or copied in by Append; nothing in this class ever
        /// empties it.
        /// </summary>
        private ICollection<ErrorEntry> m_discardedErrorMessages;

        public WorkflowState()
        {

        }

        public WorkflowState(int errorNumber, int idNo, string message)
        {
            m_errorMessages = new List<ErrorEntry>();
            m_errorMessages.Add(new ErrorEntry(errorNumber, idNo, message));
        }

        public WorkflowState(IWorkflowState ex)
        {
            // Copies the other state's current errors and discarded errors into lists of our own.
            Append(ex);
        }

        #region Error Message Members

        public bool IsOk
        {
            get
            {
                lock (this)
                {
                    return CheckErrorList(m_errorMessages);
                }
            }
        }

        /// <summary>
        /// False if either list has entries; for example, after Append(1, 2, "x") then
        /// DiscardErrors, IsOk is true but this is false.
        /// </summary>
        public bool IsOkWithHistory
        {
            get
            {
                lock (this)
                {
                    return CheckErrorList(m_errorMessages) &&
                           CheckErrorList(m_discardedErrorMessages);
                }
            }
        }

        /// <summary>
        /// Treats a null list the same as an empty one, so the lazily created lists need no
        /// initialisation.
        /// </summary>
        private static bool CheckErrorList(ICollection<ErrorEntry> errList)
        {
            if (errList == null)
            {
                return true;
            }

            return errList.Count == 0;
        }

        /// <summary>
        /// Unlike the Clear() method, does not lose our current error history.  Useful for retries.
        /// </summary>
        public void DiscardErrors()
        {
            lock (this)
            {
                if (m_errorMessages != null)
                {
                    if (m_discardedErrorMessages == null)
                    {
                        m_discardedErrorMessages = new List<ErrorEntry>();
                    }

                    List<ErrorEntry> dl = m_discardedErrorMessages as List<ErrorEntry>;

                    if (dl != null)
                    {
                        dl.AddRange(m_errorMessages); ;
                    }

                    // Leaves the current list null, so IsOk turns true while the moved entries
                    // still count against IsOkWithHistory.
                    m_errorMessages = null;
                }
            }
        }

        public void Clear()
        {
            lock (this)
            {
                // Drops current errors outright; the discarded history is left as it is.
                m_errorMessages = null;
            }
        }

        /// <summary>
        /// Returns the internal collection itself, not a copy, and may be null; it is read without
        /// taking the lock.
        /// </summary>
        public ICollection<ErrorEntry> ErrorMessages
        {
            get
            {
                return m_errorMessages;
            }
        }

        public ICollection<ErrorEntry> DiscardedErrorMessages
        {
            get
            {
                return m_discardedErrorMessages;
            }
        }

        /// <summary>
        /// A fresh state with both lists null, so IsOk and IsOkWithHistory are both true.
        /// </summary>
        public static WorkflowState Ok()
        {
            return new WorkflowState();
        }

        public void Append(IWorkflowState ex)
        {
            if (ex == null)
            {
                return;
            }

            // A source with neither list has nothing to merge, so the lock is not taken.
            if ((ex.ErrorMessages == null) && (ex.DiscardedErrorMessages == null))
            {
                return;
            }

            lock (this)
            {
                if (m_errorMessages == null)
                {
                    // Copies the source's entries into a list of our own.
                    ICollection<ErrorEntry> src = ex.ErrorMessages;

                    if (src != null)
                    {
                        m_errorMessages = new List<ErrorEntry>(src);
                    }
                }
                else if (ex.ErrorMessages != null)
                {
                    // Every list this class creates is a List, so AddRange normally applies; the
                    // loop handles any other ICollection.
                    List<ErrorEntry> l = m_errorMessages as List<ErrorEntry>;

                    if (l != null)
                    {
                        l.AddRange(ex.ErrorMessages);
                    }
                    else
                    {
                        foreach (ErrorEntry e in ex.ErrorMessages)
                        {
                            m_errorMessages.Add(e);
                        }
                    }
                }

                // Discarded history merges the same way as current errors: copied into a new list
                // when ours is null, appended otherwise.
                if (m_discardedErrorMessages == null)
                {
                    if (ex.DiscardedErrorMessages != null)
                    {
                        m_discardedErrorMessages = new List<ErrorEntry>(ex.DiscardedErrorMessages);
                    }
                }
                else if (ex.DiscardedErrorMessages != null)
                {
                    List<ErrorEntry> l = m_discardedErrorMessages as List<ErrorEntry>;

                    if (l != null)
                    {
                        l.AddRange(ex.DiscardedErrorMessages);
                    }
                    else
                    {
                        foreach (ErrorEntry e in ex.DiscardedErrorMessages)
                        {
                            m_discardedErrorMessages.Add(e);
                        }
                    }
                }
            }
        }

        public void Append(int errorNumber, int idNo, string message)
        {
            lock (this)
            {
                if (m_errorMessages == null)
                {
                    m_errorMessages = new List<ErrorEntry>();
                }

                m_errorMessages.Add(new ErrorEntry(errorNumber, idNo, message));
            }
        }

        public string ListAllMessages()
        {
            lock (this)
            {
                return ListAllMessages(m_errorMessages);
            }
        }

        public string ListAllDiscardedMessages()
        {
            lock (this)
            {
                return ListAllMessages(m_discardedErrorMessages);
            }
        }

        /// <summary>
        /// Writes each entry's Message followed by a line break; entries "A" and "B" give "A",
        /// newline, "B", newline. A null or empty list gives an empty string.
        /// </summary>
        private static string ListAllMessages(ICollection<ErrorEntry> errList)
        {
            if (errList == null)
            {
                return "";
            }

            StringBuilder sb = new StringBuilder();

            foreach (ErrorEntry e in errList)
            {
                sb.AppendLine(e.Message);
            }

            return sb.ToString();
        }

        #endregion Error Message Members
    }
}
