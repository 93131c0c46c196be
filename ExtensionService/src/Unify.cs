/*
 * Implements Extension by sending JSON to a remote HTTP service through
 * CommonUtility.postToWebExtension, filling the {0} slot of the static URL template to address
 * each endpoint. State is shared through static CommonUtility members: CheckConnection stores
 * ClientID and AppKey on success, and the other methods put ClientID and the escaped MachineID
 * into the query string, so authentication is expected to run first. The fetch methods decompress
 * any compressed RequestData in the returned list and hand it back re-serialized as JSON, while
 * the post methods return the deserialized UnifyResponse.
 */
using System;
using System.Collections.Generic;
using UnifyDTO;
using UnifyUtility;

namespace ExtensionService
{
    public class Unify : BaseService, Extension
    {
        private const string CHeckAuthentication = "CHECK_AUTHENTICATION";
        /// <summary>
        /// Fills the {0} slot to address the authentication endpoint in CheckConnection.
        /// </summary>
        private const string AUTHENTISATION = "user";
        private const string POSTQBDATA = "ExtensionData";

        /// <summary>
        /// Template whose {0} receives the endpoint path and query; the constructor replaces this
        /// initial value with CommonUtility.URL.
        /// </summary>
        public static string URL = "http://queueservertest.example/api/{0}";

        CommonUtility utility;

        private string GetMethod = "GET";
        private string PostMethod = "POST";

        public Unify()
        {
            utility = new CommonUtility();
            // URL is static, so constructing any Unify resets the template for all instances.
            URL = CommonUtility.URL;
        }

        /// <summary>
        /// Posts the credentials as an AuthenticateRequest and treats Status 0 in the reply as
        /// success; any exception, including a failed post or parse, propagates to the caller.
        /// </summary>
        public MessageDTO CheckConnection(string UserName, string Password, int AuthenticationMode)
        {
            MessageDTO response = null; string PostData = "";
            AuthenticateResponse authRes = null;
            try
            {
                AuthenticateRequest authReqest = new AuthenticateRequest();
                authReqest.Username = UserName;
                authReqest.Password = Password;
                authReqest.AuthenticationMode = AuthenticationMode;

                PostData = CommonUtility.covertObjectToJson(authReqest);

                string jsonres = utility.postToWebExtension(string.Format(URL, AUTHENTISATION), PostData, false, this.PostMethod);
                authRes = CommonUtility.convertJsonToObject<AuthenticateResponse>(jsonres);
                response = new MessageDTO();

                if (authRes.Status == 0)
                {
                    response.Status = true;
                    response.StatusCode = "0";
                    // The other methods in this class read ClientID from here to identify the
                    // client in their query strings.
                    CommonUtility.ClientID = authRes.ClientID;
                    CommonUtility.AppKey = authRes.ClientSecret;
                }
                else
                {
                    // On failure the whole AuthenticateResponse is attached so the caller can
                    // inspect it; the message is copied in either case.
                    response.Status = false;
                    response.StatusCode = "Error";
                    response.DataList.Add(authRes);
                }

                response.Message = authRes.ResponseMessage;

            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                PostData = null;
                authRes = null;
            }

            return response;

        }

        /// <summary>
        /// The default of false for Shoubcompress comes from the Extension interface and applies
        /// only when called through it; called on Unify directly, it must be passed.
        /// </summary>
        public UnifyResponse PostQBDataToExtension(string postData, bool Shoubcompress)
        {
            string pstringpostdatawebservices = "";
            UnifyResponse reponse = null;

            try
            {
                string unique_Applicationid = "";

                // MachineID is fetched only when it is exactly empty; a null value skips this
                // call, and the next check then sends an empty UniqueExtensionID.
                if (CommonUtility.MachineID == "")
                {
                    var clientUniqueID = CommonUtility.GetUniqueMachineID();
                }
                if (!string.IsNullOrEmpty(CommonUtility.MachineID))
                {
                    unique_Applicationid = Uri.EscapeDataString(CommonUtility.MachineID);
                }

                m_Logger.Info("MachineID:" + unique_Applicationid);

                // ClientID is escaped for the query; if it is null, Uri.EscapeDataString throws
                // and the catch below returns null.
                pstringpostdatawebservices = utility.postToWebExtension(string.Format(URL, "ExtensionData?clientID=" + Uri.EscapeDataString(CommonUtility.ClientID) + "&UniqueExtensionID=" + unique_Applicationid), postData, Shoubcompress, this.PostMethod);
                reponse = CommonUtility.convertJsonToObject<UnifyResponse>(pstringpostdatawebservices);
            }
            catch (Exception ex)
            {

                // Errors are logged rather than thrown, so a null return signals failure to the
                // caller.
                m_Logger.Exception(ex, true);

                return null;
            }
            return reponse;
        }

        /// <summary>
        /// Sends the same POST to the same ExtensionData endpoint as PostQBDataToExtension, with
        /// the same null-on-error behaviour.
        /// </summary>
        public UnifyResponse PostTrasactionToExtension(string postData, bool Shoubcompress)
        {
            string pstringpostdatawebservices = "";
            UnifyResponse reponse = null;

            try
            {
                string unique_Applicationid = "";

                if (CommonUtility.MachineID == "")
                {
                    _ = CommonUtility.GetUniqueMachineID();
                }
                if (!string.IsNullOrEmpty(CommonUtility.MachineID))
                {
                    unique_Applicationid = Uri.EscapeDataString(CommonUtility.MachineID);
                }

                m_Logger.Info("MachineID:" + unique_Applicationid);

                pstringpostdatawebservices = utility.postToWebExtension(string.Format(URL, "ExtensionData?clientID=" + Uri.EscapeDataString(CommonUtility.ClientID) + "&UniqueExtensionID=" + unique_Applicationid), postData, Shoubcompress, this.PostMethod);
                reponse = CommonUtility.convertJsonToObject<UnifyResponse>(pstringpostdatawebservices);
            }
            catch (Exception ex)
            {

                m_Logger.Exception(ex, true);

                return null;
            }
            return reponse;
        }

        /// <summary>
        /// Fetches with GET and an empty body, adding the parent request id, consolidation date and
        /// batch id to the query string as given.
        /// </summary>
        public string GetrequestByparentID(bool Shoubcompress, string ParentRequestID, string consolidationDate, string requestBatchIDConsolidation)
        {
            string pstringpostdatawebservices = null;

            try
            {
                string unique_Applicationid = "";

                if (CommonUtility.MachineID == "")
                {
                    _ = CommonUtility.GetUniqueMachineID();
                }
                if (!string.IsNullOrEmpty(CommonUtility.MachineID))
                {
                    unique_Applicationid = Uri.EscapeDataString(CommonUtility.MachineID);
                }

                m_Logger.Info("MachineID:" + unique_Applicationid);

                pstringpostdatawebservices = utility.postToWebExtension(string.Format(URL, "ExtensionData?clientID=" + Uri.EscapeDataString(CommonUtility.ClientID)
                    + "&UniqueExtensionID=" + unique_Applicationid + "&ParentRequestID=" + ParentRequestID
                    + "&consolidationDate=" + consolidationDate + "&requestBatchIDConsolidation=" + requestBatchIDConsolidation),
                    "", Shoubcompress, this.GetMethod);
                var result = CommonUtility.convertJsonToObject<List<ExtensionResponse>>(pstringpostdatawebservices);
                ;
                // A null or empty list leaves the raw response string as the return value, so an
                // empty array from the service comes back unchanged.
                if (result != null && result.Count > 0)
                {
                    // Cleared first so that if decompression throws, the catch below leaves null
                    // to be returned.
                    pstringpostdatawebservices = null;
                    foreach (ExtensionResponse resultVal in result)
                    {
                        // Only entries flagged IsCompress_New with non-empty RequestData are
                        // decompressed, in place; the others are re-serialized as received.
                        if (resultVal.IsCompress_New)
                        {
                            if (resultVal.RequestData != "")
                            {
                                resultVal.RequestData = CommonUtility.Decompress(resultVal.RequestData);
                            }
                        }
                    }
                    pstringpostdatawebservices = CommonUtility.covertObjectToJson(result);
                    result.Clear();
                    result = null;
                }
            }
            catch (Exception ex)
            {

                // Errors are logged and swallowed; the return is null if the request failed, or
                // the raw response if parsing it failed.
                m_Logger.Exception(ex, true);
            }
            return pstringpostdatawebservices;
        }


        /// <summary>
        /// The ClietID argument goes only into the SearchRequest body, while the query string uses
        /// CommonUtility.ClientID; the body is sent with the GET method.
        /// </summary>
        public string GetRequest(string ClietID, bool ShouldCompress)
        {

            string requestdata = "", jsonGetRequest = "";
            try
            {
                string unique_Applicationid = "";

                if (CommonUtility.MachineID == "")
                {
                    _ = CommonUtility.GetUniqueMachineID();
                }
                if (!string.IsNullOrEmpty(CommonUtility.MachineID))
                {
                    unique_Applicationid = Uri.EscapeDataString(CommonUtility.MachineID);
                }

                m_Logger.Info("MachineID:" + unique_Applicationid);

                SearchRequest getRequestDate = new SearchRequest();
                getRequestDate.ClientID = ClietID;
                getRequestDate.RequestTime = DateTime.Now.ToString();
                jsonGetRequest = CommonUtility.covertObjectToJson(getRequestDate);
                requestdata = utility.postToWebExtension(string.Format(URL, "ExtensionData?clientID=" + Uri.EscapeDataString(CommonUtility.ClientID)
                    + "&UniqueExtensionID=" + unique_Applicationid), jsonGetRequest, ShouldCompress, this.GetMethod);
                var result = CommonUtility.convertJsonToObject<List<ExtensionResponse>>(requestdata);
                ;
                // Same post-processing as GetrequestByparentID: flagged entries are decompressed
                // and the list is returned as JSON, while a null or empty list returns the raw
                // response.
                if (result != null && result.Count > 0)
                {
                    requestdata = null;
                    foreach (ExtensionResponse resultVal in result)
                    {
                        if (resultVal.IsCompress_New)
                        {
                            if (resultVal.RequestData != "")
                            {
                                resultVal.RequestData = CommonUtility.Decompress(resultVal.RequestData);
                            }
                        }
                    }
                    requestdata = CommonUtility.covertObjectToJson(result);
                    result.Clear();
                    result = null;
                }
            }
            catch (Exception ex)
            {
                // Unlike the other methods here, failures are rethrown to the caller instead of
                // being logged.
                throw ex;
            }
            return requestdata;
        }
    }
}
