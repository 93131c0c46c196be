/*
 * Describes one batch of an extension exchange, with identifiers, batch counters, flags and
 * request data held as auto-properties with no logic. It sits outside any namespace, and with no
 * constructor its strings start null, numbers 0 and flags false.
 */
using System;

public class ExtensionResponse
{
    public string RequestID { get; set; }
    public string MethodName { get; set; }
    public string ReturnToMethod { get; set; }
    /// <summary>
    /// Batch counters here are ints, unlike the string counters of BaseRequest.
    /// </summary>
    public int BatchSize { get; set; }
    public int TotalRecords { get; set; }
    public int BatchNumber { get; set; }
    public string ConsolidateTransactionDate { get; set; }
    public string ParentRequestID { get; set; }
    public int RequestBatchID { get; set; }
    public int TotalItemCount { get; set; }
    public string Version { get; set; }
    public bool IsCompress { get; set; }
    /// <summary>
    /// IsCompress and IsCompress_New are separate flags; setting one leaves the other unchanged.
    /// </summary>
    public bool IsCompress_New { get; set; }
    public string QBType { get; set; }
    public string RequestData { get; set; }
    public string ResponseMessage { get; set; }
    public string UpdatedDate { get; set; }
    public string InventorySiteID { get; set; }
    public bool IsDownloadUpdatedDataOnly { get; set; }
    public bool ISDownlaodInActiveData { get; set; }
    public int RemainingRequestCount { get; set; }
    public string ClientID { get; set; }
    public string UniqueExtensionID { get; set; }
    public string AppVersion { get; set; }
    public string AppURL { get; set; }
    public string ReturnParameter { get; set; }
    public string IsOneClickSettlementPost { get; set; }
    public int TransactionType { get; set; }
    public string LoggingType { get; set; }
    public bool ISFromRN { get; set; }
    public bool IsMultiCurrencyEnable { get; set; }
    public string BaseCurrency { get; set; }
}
