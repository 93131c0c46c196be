using UnifyDTO;

namespace ExtensionService
{
    /// <summary>
    /// Contract that ExtensionFactory returns. Every call except CheckConnection needs the client
    /// id that CheckConnection stores.
    /// </summary>
    public interface Extension
    {
        /// <summary>
        /// Checks the given credentials against the service and keeps the returned client id and secret.
        /// </summary>
        MessageDTO CheckConnection(string UserName, string Password, int AuthenticationMode);

        /// <summary>
        /// Posts a data set to the service.
        /// </summary>
        UnifyResponse PostQBDataToExtension(string postData, bool Shoubcompress = false);

        /// <summary>
        /// Posts a transaction data set to the service.
        /// </summary>
        UnifyResponse PostTrasactionToExtension(string postData, bool Shoubcompress = false);

        /// <summary>
        /// Fetches the pending requests for the client and returns them as JSON.
        /// </summary>
        string GetRequest(string ClietID, bool ShouldCompress);

        /// <summary>
        /// Fetches the pending requests under a parent request and returns them as JSON with
        /// compressed payloads expanded. Returns null if the request fails, and errors are not
        /// thrown.
        /// </summary>
        string GetrequestByparentID(bool Shoubcompress, string ParentRequestID, string consolidationDate, string requestBatchIDConsolidation);
    }
}
