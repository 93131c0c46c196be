/*
 * Plain data holders for references, contacts, notes, recovery identifiers, transaction links and
 * extension fields. Each of these classes has a constructor that sets every string property to an
 * empty string, so a new instance never holds null unless a caller assigns it. ResponseStatusDTO
 * is the exception: it has no constructor, so its fields start at the language defaults.
 */
namespace UnifyDTO.Common
{
    public class ObjectRef
    {
        /// <summary>
        /// Both properties start empty, so code can read ListID or FullName on a fresh instance
        /// without a null check.
        /// </summary>
        public ObjectRef()
        {
            ListID = "";
            FullName = "";
        }

        public string ListID { get; set; }

        public string FullName { get; set; }
    }

    public class AdditionalContactRef
    {
        public AdditionalContactRef()
        {
            ContactName = "";
            ContactValue = "";
        }

        public string ContactName { get; set; }

        public string ContactValue { get; set; }
    }

    public class AdditionalNotes
    {
        public AdditionalNotes()
        {
            Note = "";
        }

        public string Note { get; set; }
    }

    public class AdditionalNotesRet
    {
        public AdditionalNotesRet()
        {
            NoteID = "";
            Date = "";
            Note = "";
        }

        public string NoteID { get; set; }
        public string Date { get; set; }
        public string Note { get; set; }
    }

    public class ErrorRecovery
    {
        /// <summary>
        /// All six identifiers start as empty strings, so a fresh instance can be tested with an
        /// empty check rather than a null check.
        /// </summary>
        public ErrorRecovery()
        {
            ListID = "";
            OwnerID = "";
            TxnID = "";
            EditSequence="";
            TxnNumber = "";
            ExternalGUID = "";
        }

        public string ListID { get; set; }

        public string OwnerID { get; set; }

        public string TxnID { get; set; }

        public string TxnNumber { get; set; }

        public string EditSequence { get; set; }

        public string ExternalGUID { get; set; }
    }

    public class LinkToTxn
    {
        public LinkToTxn()
        {
            TxnID = "";
            TxnLineID = "";
        }

        public string TxnID { get; set; }

        public string TxnLineID { get; set; }
    }

    /// <summary>
    /// OwnerID, DataExtName and DataExtValue all start empty, so an unset extension holds empty
    /// strings, not null.
    /// </summary>
    public class DataExt
    {
        public DataExt()
        {
            OwnerID = "";
            DataExtName = "";
            DataExtValue = "";
        }

        public string OwnerID { get; set; }

        public string DataExtName { get; set; }

        public string DataExtValue { get; set; }
    }

    /// <summary>
    /// Has no constructor, so a new instance has StatusCode 0 and null Message and Data. Data is
    /// typed object, so any payload fits and readers must cast it back.
    /// </summary>
    public class ResponseStatusDTO
    {
        public int StatusCode { get; set; }
        public string Message { get; set; }
        public object Data { get; set; }
    }
}
