/*
 * Defines the envelopes for requests and responses, whose payload and batch details travel as
 * strings, plus a class of string constants naming operations. Both envelopes set every string to
 * empty in their constructors, so a fresh instance never exposes null.
 */
namespace UnifyDTO
{
    public class BaseRequest
    {
        /// <summary>
        /// All thirteen properties are set to empty strings here, so none is null on a new
        /// instance.
        /// </summary>
        public BaseRequest()
        {
            ClientID = "";
            RequestID = "";
            Method = "";
            version = "";
            TotalRecords = "";
            BatchSize = "";
            BatchNumber = "";
            Status = "";
            IsCompress = "";
            RequestData = "";
            RequestTime = "";
            SecurityProtocol = "";
            TimeInterval = "";

        }

        public string ClientID { get; set; }
        public string RequestID { get; set; }
        public string Method { get; set; }
        public string version { get; set; }
        /// <summary>
        /// Counts and flags such as TotalRecords, BatchSize, BatchNumber and IsCompress are
        /// strings, so callers must parse them and decide how to treat an empty value.
        /// </summary>
        public string TotalRecords { get; set; }
        public string BatchSize { get; set; }
        public string BatchNumber { get; set; }
        public string Status { get; set; }
        public string IsCompress { get; set; }
        public string RequestData { get; set; }
        public string RequestTime { get; set; }
        public string SecurityProtocol { get; set; }
        public string TimeInterval { get; set; }
    }
    
    public class BaseResponse
    {
        /// <summary>
        /// Strings start empty and RequestStatus starts false; unlike the request, this envelope
        /// has no Method, BatchNumber, RequestData or SecurityProtocol.
        /// </summary>
        public BaseResponse()
        {
            ClientID = "";
            RequestID = "";
            TotalRecords = "";
            BatchSize = "";
            Status = "";
            IsCompress = "";
            ResponseMessage = "";
            ResponseTime = "";
            ResponseData = "";
            RequestStatus = false;
        }
        public string ClientID { get; set; }
        public string RequestID { get; set; }
        public string TotalRecords { get; set; }
        public string BatchSize { get; set; }
        public string Status { get; set; }
        public string IsCompress { get; set; }
        public string ResponseMessage { get; set; }
        public string ResponseTime { get; set; }

        public string ResponseData { get; set; }

        /// <summary>
        /// The only non-string member of either envelope, kept apart from the textual Status.
        /// </summary>
        public bool RequestStatus {get;set;}
    }
    
    /// <summary>
    /// Constants are compiled into the code that uses them, so changing a value here reaches other
    /// assemblies only after they are rebuilt.
    /// </summary>
    public class QBDMethod
    {
        public const string ConnectToQuickBook = "ConnectToQuickBook";
        public const string DownloadCustomer = "DownloadCustomer";
        public const string DownloadItem = "DownloadItem";
        public const string DownloadOtherData = "DownloadOtherData";
        public const string CreateCustomer = "CreateCustomer";
        public const string CreateItem = "CreateItem";
        public const string CreateVendor = "CreateVendor";
        public const string CreateBill = "CreateBill";
        public const string CreateCreditMemo = "CreateCreditMemo";
        public const string CreateInvoice = "CreateInvoice";
        public const string CreateSalesReceipt = "CreateSalesReceipt";
        public const string CreateSalesOrder = "CreateSalesOrder";
        public const string CreateInvoice_Consolidate = "CreateInvoice_Consolidate";
        public const string CreateSalesReceipt_Consolidate = "CreateSalesReceipt_Consolidate";
        public const string CreateSalesOrder_Consolidate = "CreateSalesOrder_Consolidate";

        public const string CreateCreditMemo_Consolidate = "CreateCreditMemo_Consolidate";
        public const string DisconnectQuickBooks = "DisconnectQuickBooks";
        public const string OpenTransaction = "OpenTransaction";
        public const string UpgradeRequest = "UpgradeRequest";
        public const string DownloadInstaller = "DownloadInstaller";
        public const string SyncItem = "SyncItem";
        /// <summary>
        /// The field name and its value differ: the value has no underscore and a capital T.
        /// </summary>
        public const string Delete_transaction = "DeleteTransaction";
        public const string CreatePurchaseOrder = "CreatePurchaseOrder";
        public const string CreatePayment = "CreatePayment";
        public const string CreateDeposit = "CreateDeposit";
        public const string ShowMessageOnUnify = "ShowMessageOnUnify";
        public const string CreateAccount="CreateAccount";

        /// <summary>
        /// The value is "CreateJournal", shorter than the field name, so matching on the text must
        /// use the value.
        /// </summary>
        public const string CreateJournalTransaction = "CreateJournal";
        
    }
}
