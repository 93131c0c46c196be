/*
 * Pulls queued work requests from a remote service through an Extension object made by
 * ExtensionFactory, runs each request against QuickBooks through AccountingController, and posts
 * the results back as JSON envelopes. GetReqest is the entry point: it fetches a list of
 * ExtensionResponse requests, handles the upgrade handshake on the first one, and replays any
 * locally stored pending response before dispatching on MethodName. The Post* methods then pack
 * the results into envelopes, splitting record lists into batches of 200 (50 for items carrying
 * inventory site details) and compressing each payload. All methods report progress by setting the
 * static CommonUtility.Ballonmsg and then invoking deleShowBallonIcon, so that delegate must be
 * assigned before any call. Failed transaction responses are kept through ExtensionRequestDAO and
 * retried on a later pull, and RequestLock serializes whole pulls across threads and instances.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using UnifyDTO;
using UnifyDAO;
using UnifyAccounting;
using UnifyUtility;
using UnifyUtility.Logging;
using ExtensionService;
using System.IO;
using UnifyAutoUpdateLib;

namespace UnifyController
{
    /// <summary>
    /// Keeps no per-call state in fields; every method builds its own locals, so the only state
    /// shared between calls is the DAO, the IsRN flag, the delegate and the statics.
    /// </summary>
    public class ExtensionController
    {
        /// <summary>
        /// Invoked with a null argument right after each CommonUtility.Ballonmsg assignment to show
        /// that text. None of the calls check it for null, so an unassigned delegate throws
        /// NullReferenceException on the first progress message, and the catch block of the method
        /// that made the call turns that exception into the returned message.
        /// </summary>
        public ShowBallonIcon deleShowBallonIcon;

        /// <summary>
        /// Local store of PendingRequest rows keyed by RequestID. Three things use it: transaction
        /// responses that could not be delivered, kept for replay with Status "Pending"; the single
        /// "Upgrade" row that tracks the upgrade handshake; and a full wipe when the server reports
        /// that the user is disconnected.
        /// </summary>
        private ExtensionRequestDAO objExtensionRequestDAO;
        /// <summary>
        /// GetReqest holds this lock for the whole pull, including its recursive call when more
        /// requests remain. Monitor locks are re-entrant on the owning thread, so the recursion
        /// does not deadlock, while pulls from other threads or other controller instances wait
        /// until the current one finishes.
        /// </summary>
        private static readonly object RequestLock = new object();
        /// <summary>
        /// Static and shared by all instances. GetReqest replaces it with a fresh UpgradeRequest,
        /// carrying download URL, version and today's date as MM/dd/yyyy, just before it sets
        /// Ballonmsg to "UpgradeRequest" and fires the delegate. This class writes it but never
        /// reads it.
        /// </summary>
        public static UpgradeRequest upgradeRequest = null;

        /// <summary>
        /// Never reassigned in this class, so most envelopes built here carry IsCompress_New =
        /// true. The upgrade-result and ShowMessageOnUnify envelopes leave IsCompress_New unset.
        /// </summary>
        bool ShouldEncrptAndCompress = true;

        /// <summary>
        /// {0} is the number of records sent so far and {1} is the list total.
        /// PostCustomerToExtension replaces the word "items" with "customers" before formatting.
        /// Example: the second full batch of 450 customers gives "Successfully posted 400 customers
        /// out of 450 to ...".
        /// </summary>
        string strErrorMsg = "Successfully posted {0} items out of {1} to Ralnoza";
        string strErrorPost = "Start posting list of Created {0} in QuickBooks";
        /// <summary>
        /// Used by setmsgfoUnify and the OpenTransaction and ConnectToQuickBook paths. {0} is the
        /// action ("Posting", "downloading", "Delete"...) and {1} is the object, so ("Posting",
        /// "bill") reads "Error while Posting bill to QuickBooks".
        /// </summary>
        string strErrortoPost = "Error while {0} {1} to QuickBooks";
        string strError = "Start posting {0} to {1}";
        string strdownloadmsg = "Start downloading {0} from QuickBooks";
        string strResponse = "Posting {0} Response to Ralnoza";
        string strSuccess = "Successfully getting posting {0} response from QuickBooks";
        /// <summary>
        /// Compared for exact equality with UnifyResponse.Message. A match makes the
        /// transaction-response methods and the pending replay delete every stored pending row, so
        /// any change to this text stops disconnection from being detected.
        /// </summary>
        string strDisconeecMsg = "User is disconnected from quickbooks in Ralnoza.";
        /// <summary>
        /// Shown only when a transaction response is stored as a new pending row; replacing an
        /// existing row shows nothing.
        /// </summary>
        string strPendingAdd = "Error while uploading response. Pending response is save in db.";

        /// <summary>
        /// Public, static and writable, so other code can change the text. setmsgfoUnify and
        /// CheckConnectionWithQuickBook swap the matching ShowMsgComeFromUDE code for one of these
        /// three sentences.
        /// </summary>
        public static string MSG_QUICKBOOKS_CONNECTION_ERROR_MODAL_BOX = "An popup is open on your QuickBooks due to which Ralnoza Extension is not able to communicate with QuickBooks. So, Please close that popup and then try again";
        public static string MSG_QUICKBOOKS_CONNECTION_ERROR_DUE_PERMISSION_FOR_AUTOLOGIN = "Ralnoza Extension does not have permission to access your QuickBooks when QuickBooks is not open. So, please open your QuickBooks and then try again.";
        public static string MSG_QUICKBOOKS_CONNECTION_ERROR = "Ralnoza Extension not able to connect with QuickBooks. Please right click on Ralnoza Extension and reconnect QuickBooks with Ralnoza Extension.";

        /// <summary>
        /// Starts as true, but the constructor sets it to false, so envelopes from any instance
        /// built by the constructor shown here carry ISFromRN = false.
        /// </summary>
        bool IsRN = true;
        public ExtensionController()
        {
            objExtensionRequestDAO = new ExtensionRequestDAO();
            IsRN = false;
        }

        /// <summary>
        /// The extension chosen by ExtensionID does the credential check. On an exception the DTO
        /// made just before the call is returned with Message set and Status left at its default.
        /// </summary>
        public MessageDTO CheckAuthentication(string UserName, string Password, int ExtensionID, int AuthenticationMode)
        {
            MessageDTO objMsgdto = null;

            try
            {
                objMsgdto = new MessageDTO();
                // The DTO created on the line above is replaced by the extension's own result; it
                // survives only if CheckConnection throws.
                objMsgdto = ExtensionFactory.Create(ExtensionID).CheckConnection(UserName, Password, AuthenticationMode);

            }
            catch (Exception ex)
            {
                // Error text rule repeated in every catch in this class: use the inner exception's
                // message when it exists and is not empty, otherwise use the outer message. The
                // exception type and stack are not kept here.
                if (ex.InnerException != null && ex.InnerException.Message != "")
                {
                    objMsgdto.Message = ex.InnerException.Message;
                }
                else
                {
                    objMsgdto.Message = ex.Message;
                }
            }
            return objMsgdto;
        }

        /// <summary>
        /// PostCustomerToExtension
        /// </summary>
        /// <param name="lstCustomer"></param>
        /// <param name="ExtensionID"></param>
        /// <param name="Method"></param>
        /// <param name="RequestID"></param>
        /// <param name="IsUpdateDataOnly"></param>
        /// <param name="bsresponse"></param>
        /// <returns></returns>
        public MessageDTO PostCustomerToExtension(List<UnifyDTO.Response.QBDCustomerResponse> lstCustomer, int ExtensionID, string Method, string RequestID, bool IsUpdateDataOnly, ExtensionResponse bsresponse)
        {
            // Sends a list of customers in envelopes of at most 200 records, each through
            // PostQBDataToExtension. Status is true only when the reply to the last envelope sent
            // has Status true; replies to earlier batches are not checked.
            MessageDTO objMsgdto = null;
            ExtensionResponse obj = null;
            UnifyResponse UnifyResp = null;
            Extension objExtension = null;
            string request = "";
            int iCount = 0;
            int iBatchCount = 0;

            // For CreateCustomer the batch counter starts at 1, but both sending branches later
            // force BatchNumber to 0, so the head start shows only in the empty-list branch. That
            // branch sends BatchNumber 2 for CreateCustomer and 1 for any other method.
            if (Method == ("CreateCustomer"))
            {
                iBatchCount = iBatchCount + 1;
            }



            // Collects the records of the current batch; it is replaced with a new list after each
            // full batch is sent.
            List<UnifyDTO.Response.QBDCustomerResponse> Customerlist = null;
            try
            {
                objMsgdto = new MessageDTO();
                Customerlist = new List<UnifyDTO.Response.QBDCustomerResponse>();

                // With iCount running from 1, every 200th record closes a batch. For 450
                // customers, envelopes go out after records 200 and 400 (batch numbers 1 and 2 for
                // a download), and the 50 left over go out after the loop as batch 3.
                for (int i = 0; i < lstCustomer.Count; i++)
                {
                    iCount = iCount + 1;
                    // The record that makes iCount a multiple of 200 is added before sending, so
                    // each full batch holds exactly 200 records and none is counted twice.
                    if ((iCount % 200 == 0))
                    {
                        iBatchCount = iBatchCount + 1;
                        Customerlist.Add(lstCustomer[i]);
                        obj = new ExtensionResponse();
                        // BatchSize stays 200 even for a shorter final batch. TotalRecords carries
                        // the whole list count, so 450 customers yield three envelopes that all
                        // say 200 and 450.
                        obj.BatchSize = 200;
                        obj.BatchNumber = iBatchCount;
                        obj.ClientID = CommonUtility.ClientID;                        
                        obj.IsCompress_New = ShouldEncrptAndCompress;
                        obj.MethodName = Method;
                        obj.IsDownloadUpdatedDataOnly = IsUpdateDataOnly;
                        obj.AppVersion = CommonUtility.Appversion;
                        // Only the current batch is serialized and compressed into RequestData;
                        // the envelope around it is serialized again, uncompressed, a few lines
                        // below.
                        obj.RequestData = CommonUtility.Compress(CommonUtility.covertObjectToJson(Customerlist));
                        // A non-empty RequestID is shared by every batch. An empty one gives each
                        // batch its own new GUID, so batches are then not linked by ID, and a null
                        // RequestID passes through as null because null differs from "".
                        obj.RequestID = RequestID != "" ? RequestID : GetRequestID();
                        obj.TotalRecords = lstCustomer.Count;
                        obj.ISFromRN = IsRN;
                        // ReturnParameter is copied only when bsresponse exists and its value,
                        // converted with UtilityFunctions.ToStr, is not empty, so an empty value
                        // never overwrites the envelope default.
                        if (bsresponse != null && UtilityFunctions.ToStr(bsresponse.ReturnParameter) != "")
                        {
                            obj.ReturnParameter = bsresponse.ReturnParameter;
                        }

                        // The extension is created once, on the first send, and reused for later
                        // batches; an empty list still creates it in the last branch.
                        if (objExtension == null)
                        {
                            objExtension = ExtensionFactory.Create(ExtensionID);
                        }
                        // Customers created as a side effect of posting a transaction are always
                        // sent with BatchNumber 0, whatever batch they fall in.
                        if (Method == ("CreateCustomer"))
                        {
                            obj.BatchNumber = 0;
                        }
                        request = CommonUtility.covertObjectToJson(obj);
                        // Only the last assignment to UnifyResp is kept, which is why the final
                        // Status check reflects just the last envelope.
                        UnifyResp = objExtension.PostQBDataToExtension(request);
                        // iCount equals the number of records sent so far because the full batch
                        // has just gone out.
                        CommonUtility.Ballonmsg = string.Format(strErrorMsg.Replace("items", "customers"), iCount, lstCustomer.Count);
                        deleShowBallonIcon(null);
                        // Starts a new list for the next batch rather than clearing the one just
                        // serialized.
                        Customerlist = new List<UnifyDTO.Response.QBDCustomerResponse>();
                    }

                    else
                    {
                        Customerlist.Add(lstCustomer[i]);
                    }
                }

                // Sends the leftover records. It is skipped when the count is an exact multiple of
                // 200; for 400 records the envelope at record 400 is the last one.
                if (Customerlist.Count > 0)
                {
                    obj = new ExtensionResponse();

                    // The batch number is incremented before it is assigned here, whereas the
                    // full-batch branch increments it at the start of the branch; both give
                    // consecutive numbers.
                    iBatchCount = iBatchCount + 1;
                    obj.BatchSize = 200;
                    obj.BatchNumber = iBatchCount;
                    obj.ClientID = CommonUtility.ClientID;
                    obj.IsCompress_New = ShouldEncrptAndCompress;
                    obj.MethodName = Method;
                    obj.IsDownloadUpdatedDataOnly = IsUpdateDataOnly;
                    obj.AppVersion = CommonUtility.Appversion;
                    obj.RequestData = CommonUtility.Compress(CommonUtility.covertObjectToJson(Customerlist));
                    obj.RequestID = RequestID != "" ? RequestID : GetRequestID();
                    obj.TotalRecords = lstCustomer.Count;
                    obj.ISFromRN = IsRN;
                    if (bsresponse != null && UtilityFunctions.ToStr(bsresponse.ReturnParameter) != "")
                    {
                        obj.ReturnParameter = bsresponse.ReturnParameter;
                    }

                    if (objExtension == null)
                    {
                        objExtension = ExtensionFactory.Create(ExtensionID);
                    }
                    if (Method == ("CreateCustomer"))
                    {
                        obj.BatchNumber = 0;
                    }
                    request = CommonUtility.covertObjectToJson(obj);
                    UnifyResp = objExtension.PostQBDataToExtension(request);
                    CommonUtility.Ballonmsg = string.Format(strErrorMsg.Replace("items", "customers"), iCount, lstCustomer.Count);
                    deleShowBallonIcon(null);
                }
                // An empty list still produces one envelope with an empty JSON array, so the
                // receiving side is told that no records exist. This branch and the leftover
                // branch exclude each other, because an empty input leaves the batch list empty.
                if ((lstCustomer.Count == 0))
                {
                    obj = new ExtensionResponse();

                    iBatchCount = iBatchCount + 1;
                    obj.BatchSize = 200;
                    obj.ClientID = CommonUtility.ClientID;
                    obj.IsCompress_New = ShouldEncrptAndCompress;
                    obj.MethodName = Method;
                    obj.IsDownloadUpdatedDataOnly = IsUpdateDataOnly;
                    obj.AppVersion = CommonUtility.Appversion;
                    // Customerlist is still the empty list created at the start, so this
                    // compresses the JSON of an empty list.
                    obj.RequestData = CommonUtility.Compress(CommonUtility.covertObjectToJson(Customerlist));
                    obj.RequestID = RequestID != "" ? RequestID : GetRequestID();
                    obj.BatchNumber = iBatchCount;
                    obj.TotalRecords = lstCustomer.Count;
                    obj.ISFromRN = IsRN;
                    if (bsresponse != null && UtilityFunctions.ToStr(bsresponse.ReturnParameter) != "")
                    {
                        obj.ReturnParameter = bsresponse.ReturnParameter;
                    }

                    if (objExtension == null)
                    {
                        objExtension = ExtensionFactory.Create(ExtensionID);
                    }
                    request = CommonUtility.covertObjectToJson(obj);
                    UnifyResp = objExtension.PostQBDataToExtension(request);
                    // This branch replaces the count message with a fixed text.
                    CommonUtility.Ballonmsg = "No Customer found in QuickBooks";
                    deleShowBallonIcon(null);
                }

                // A null reply, or a reply with Status false, leaves Status at its default of
                // false; Message is filled only by the catch.
                if (UnifyResp != null && UnifyResp.Status == true)
                {
                    objMsgdto.Status = true;
                }
            }
            catch (Exception ex)
            {
                if (ex.InnerException != null && ex.InnerException.Message != "")
                {
                    objMsgdto.Message = ex.InnerException.Message;
                }
                else
                {
                    objMsgdto.Message = ex.Message;
                }
            }
            finally
            {
                // Clears locals only; the returned DTO is not affected.
                obj = null;
                UnifyResp = null;
                objExtension = null;
                request = "";
                iCount = 0;
                Customerlist = null;
            }


            return objMsgdto;
        }


        /// <summary>
        /// PostVendorToExtension
        /// </summary>
        /// <param name="lstVendor"></param>
        /// <param name="ExtensionID"></param>
        /// <param name="Method"></param>
        /// <param name="RequestID"></param>
        /// <param name="bsresponse"></param>
        /// <returns></returns>
        public MessageDTO PostVendorToExtension(List<UnifyDTO.Response.QBDVendorResponse> lstVendor, int ExtensionID, string Method, string RequestID, ExtensionResponse bsresponse)
        {
            // Same batching rules as for customers, without the updated-data-only flag. Status is
            // set true whenever no exception occurs, whatever the replies say, because the replies
            // are not stored.
            MessageDTO objMsgdto = null;
            ExtensionResponse obj = null;
            Extension objExtension = null;
            string request = "";

            int iCount = 0;
            int iBatchCount = 0;

            // As with customers, CreateVendor envelopes are forced to BatchNumber 0, and the
            // empty-list branch instead sends iBatchCount + 1, which is 2 here.
            if (Method == ("CreateVendor"))
            {
                iBatchCount = iBatchCount + 1;
            }


            List<UnifyDTO.Response.QBDVendorResponse> Vendorlist = null;

            try
            {
                objMsgdto = new MessageDTO();
                Vendorlist = new List<UnifyDTO.Response.QBDVendorResponse>();
                for (int i = 0; i < lstVendor.Count; i++)
                {
                    // Every 200th vendor closes a batch; 250 vendors give one envelope after
                    // record 200 and a second of 50 after the loop.
                    iCount = iCount + 1;
                    // For Posting 200 vendors 
                    if ((iCount % 200 == 0))
                    {
                        iBatchCount = iBatchCount + 1;
                        Vendorlist.Add(lstVendor[i]);
                        obj = new ExtensionResponse();
                        obj.BatchSize = 200;
                        obj.BatchNumber = iBatchCount;
                        obj.ClientID = CommonUtility.ClientID;                        
                        obj.IsCompress_New = ShouldEncrptAndCompress;
                        obj.MethodName = Method;
                        obj.AppVersion = CommonUtility.Appversion;
                        // Compresses the JSON of just the current batch.
                        obj.RequestData = CommonUtility.Compress(CommonUtility.covertObjectToJson(Vendorlist));
                        obj.RequestID = RequestID != "" ? RequestID : GetRequestID();
                        obj.TotalRecords = lstVendor.Count;
                        obj.ISFromRN = IsRN;
                        if (bsresponse != null && UtilityFunctions.ToStr(bsresponse.ReturnParameter) != "")
                        {
                            obj.ReturnParameter = bsresponse.ReturnParameter;
                        }

                        if (objExtension == null)
                        {
                            objExtension = ExtensionFactory.Create(ExtensionID);
                        }
                        if (Method == ("CreateVendor"))
                        {
                            obj.BatchNumber = 0;
                        }
                        request = CommonUtility.covertObjectToJson(obj);                        
                        // The reply is ignored; only exceptions affect the outcome.
                        objExtension.PostQBDataToExtension(request);
                        // The "items" wording is not swapped here, unlike in the customer method.
                        CommonUtility.Ballonmsg = string.Format(strErrorMsg, iCount, lstVendor.Count);
                        deleShowBallonIcon(null);
                        Vendorlist = new List<UnifyDTO.Response.QBDVendorResponse>();
                    }

                    // For Posting remaining vendors 
                    else
                    {
                        Vendorlist.Add(lstVendor[i]);
                    }
                }


                // Sends the vendors left over after the last full batch of 200.
                if (Vendorlist.Count > 0)
                {
                    obj = new ExtensionResponse();

                    iBatchCount = iBatchCount + 1;
                    obj.BatchSize = 200;
                    obj.BatchNumber = iBatchCount;
                    obj.ClientID = CommonUtility.ClientID;                    
                    obj.IsCompress_New = ShouldEncrptAndCompress;
                    obj.MethodName = Method;
                    obj.AppVersion = CommonUtility.Appversion;
                    obj.RequestData = CommonUtility.Compress(CommonUtility.covertObjectToJson(Vendorlist));
                    obj.RequestID = RequestID != "" ? RequestID : GetRequestID();
                    obj.TotalRecords = lstVendor.Count;
                    obj.ISFromRN = IsRN;
                    if (bsresponse != null && UtilityFunctions.ToStr(bsresponse.ReturnParameter) != "")
                    {
                        obj.ReturnParameter = bsresponse.ReturnParameter;
                    }

                    if (objExtension == null)
                    {
                        objExtension = ExtensionFactory.Create(ExtensionID);
                    }
                    
                    if (Method == ("CreateVendor"))
                    {
                        obj.BatchNumber = 0;
                    }
                    request = CommonUtility.covertObjectToJson(obj);
                   
                    objExtension.PostQBDataToExtension(request);
                    CommonUtility.Ballonmsg = string.Format(strErrorMsg, iCount, lstVendor.Count);
                    deleShowBallonIcon(null);
                }
                // An empty vendor list still sends one envelope holding an empty array.
                if ((lstVendor.Count == 0))
                {
                    obj = new ExtensionResponse();

                    iBatchCount = iBatchCount + 1;
                    obj.BatchSize = 200;
                    obj.ClientID = CommonUtility.ClientID;                    
                    obj.IsCompress_New = ShouldEncrptAndCompress;
                    obj.MethodName = Method;
                    // The batch list is still empty at this point, so the payload is an empty JSON
                    // array.
                    obj.RequestData = CommonUtility.Compress(CommonUtility.covertObjectToJson(Vendorlist));
                    obj.AppVersion = CommonUtility.Appversion;
                    obj.RequestID = RequestID != "" ? RequestID : GetRequestID();
                    obj.BatchNumber = iBatchCount;
                    obj.TotalRecords = lstVendor.Count;
                    obj.ISFromRN = IsRN;
                    if (bsresponse != null && UtilityFunctions.ToStr(bsresponse.ReturnParameter) != "")
                    {
                        obj.ReturnParameter = bsresponse.ReturnParameter;
                    }

                    if (objExtension == null)
                    {
                        objExtension = ExtensionFactory.Create(ExtensionID);
                    }                    
                    request = CommonUtility.covertObjectToJson(obj);                    
                    objExtension.PostQBDataToExtension(request);
                    CommonUtility.Ballonmsg = "No Customer found in QuickBooks";
                    deleShowBallonIcon(null);
                }

                // Reached whenever every send above returned without throwing, whatever the
                // replies contained.
                objMsgdto.Status = true;
            }
            catch (Exception ex)
            {
                if (ex.InnerException != null && ex.InnerException.Message != "")
                {
                    objMsgdto.Message = ex.InnerException.Message;
                }
                else
                {
                    objMsgdto.Message = ex.Message;
                }
            }
            finally
            {
                obj = null;
                objExtension = null;
                request = "";
                iCount = 0;
                Vendorlist = null;
            }


            return objMsgdto;
        }

        /// <summary>
        /// disconect from unify
        /// </summary>
        /// <param name="ExtensionID"></param>
        /// <param name="RequestID"></param>
        /// <returns></returns>
        public MessageDTO DisconnectFromUnify(int ExtensionID, string RequestID)
        {
            // Tells the remote side to drop the QuickBooks link by sending one
            // DisconnectQuickBooks envelope with no RequestData. GetReqest calls it for the
            // DisconnectQuickBooks request.
            MessageDTO objMsgdto = null;
            UnifyResponse UnifyResponse = null;
            Extension objExtension = null;
            string request = "";
            try
            {
                objMsgdto = new MessageDTO();

                // No batch fields or payload are set; MethodName alone carries the meaning.
                ExtensionResponse obj = new ExtensionResponse();
                obj.ClientID = CommonUtility.ClientID;                
                obj.IsCompress_New = ShouldEncrptAndCompress;
                obj.AppVersion = CommonUtility.Appversion;
                obj.MethodName = "DisconnectQuickBooks";
                // The caller's RequestID is kept when it is non-empty, so the reply can be matched
                // to the request that asked for the disconnect.
                obj.RequestID = RequestID != "" ? RequestID : GetRequestID();
                obj.ISFromRN = IsRN;


                if (objExtension == null)
                {
                    objExtension = ExtensionFactory.Create(ExtensionID);
                }

                request = CommonUtility.covertObjectToJson(obj);
                
                // Uses PostQBDataToExtension, the same channel as the record uploads, not the
                // transaction channel.
                UnifyResponse = objExtension.PostQBDataToExtension(request);

                // The confirmation message is shown only for a non-null reply with Status true;
                // other replies pass silently.
                if (UnifyResponse != null)
                {
                    if (UnifyResponse.Status == true)
                    {
                        CommonUtility.Ballonmsg = string.Format("Disconnect from Ralnoza");
                        deleShowBallonIcon(null);
                    }
                }

                // True whenever nothing threw, even if the reply was null or reported failure.
                objMsgdto.Status = true;
            }
            catch (Exception ex)
            {
                if (ex.InnerException != null && ex.InnerException.Message != "")
                {
                    objMsgdto.Message = ex.InnerException.Message;
                }
                else
                {
                    objMsgdto.Message = ex.Message;
                }
            }

            finally
            {
                UnifyResponse = null;
                objExtension = null;
                request = "";
            }


            return objMsgdto;


        }



        /// <summary>
        /// PostItemToExtension
        /// </summary>
        /// <param name="lstCustomer"></param>
        /// <param name="ExtensionID"></param>
        /// <param name="Method"></param>
        /// <param name="RequestID"></param>
        /// <param name="IsUpdateOnly"></param>
        /// <param name="bsresponse"></param>
        /// <returns></returns>
        public MessageDTO PostItemToExtension(List<UnifyDTO.Response.QBDItemResponse> lstCustomer, int ExtensionID, string Method, string RequestID, bool IsUpdateOnly, ExtensionResponse bsresponse)
        {

            // Sends items with the same batching as customers, plus a TransactionType copied from
            // bsresponse. Callers set TransactionType to 1 for items created while posting a
            // transaction and to 0 for a plain CreateItem request.
            MessageDTO objMsgdto = null;
            ExtensionResponse obj = null;
            UnifyResponse UnifyResp = null;
            Extension objExtension = null;
            string request = "";
            int iCount = 0;
            // Batch size for this call; it drops to 50 when any item carries inventory site
            // details.
            int iMaxBatch = 200;

            int iBatchCount = 0;

            // The head start only matters in the empty-list branch, which does not reset
            // BatchNumber for CreateItem.
            if (Method == ("CreateItem"))
            {
                iBatchCount = iBatchCount + 1;
            }


            List<UnifyDTO.Response.QBDItemResponse> objQBDItemResponselist = null;
            try
            {
                // An item with a null InventorySiteDetails also counts, because null differs from
                // "". One such item among 1,000 switches the whole list to batches of 50.
                if (lstCustomer.Where(dto => dto.InventorySiteDetails != "").ToList().Count > 0)
                {
                    // Example with 120 items at size 50: envelopes after items 50 and 100, then 20
                    // more after the loop, all with BatchSize 50 and TotalRecords 120.
                    iMaxBatch = 50;
                }

                objMsgdto = new MessageDTO();
                objQBDItemResponselist = new List<UnifyDTO.Response.QBDItemResponse>();

                for (int i = 0; i < lstCustomer.Count; i++)
                {
                    iCount = iCount + 1;
                    // Uses the variable size, so the batch boundary follows whatever iMaxBatch was
                    // chosen above.
                    if ((iCount % iMaxBatch == 0))
                    {
                        iBatchCount = iBatchCount + 1;
                        objQBDItemResponselist.Add(lstCustomer[i]);

                        obj = new ExtensionResponse();
                        // BatchSize reports the size actually in use (200 or 50) rather than a
                        // fixed number.
                        obj.BatchSize = iMaxBatch;
                        obj.ClientID = CommonUtility.ClientID;                        
                        obj.IsCompress_New = ShouldEncrptAndCompress;
                        obj.MethodName = Method;
                        obj.BatchNumber = iBatchCount;
                        obj.AppVersion = CommonUtility.Appversion;

                        // TransactionType is copied only when bsresponse exists; otherwise the
                        // envelope keeps its default.
                        if (bsresponse != null)
                        {
                            obj.TransactionType = bsresponse.TransactionType;
                        }
                        // Tells the receiver whether the list covers only records changed since
                        // the caller's date, as requested in the original pull.
                        obj.IsDownloadUpdatedDataOnly = IsUpdateOnly;
                        obj.RequestData = CommonUtility.Compress(CommonUtility.covertObjectToJson(objQBDItemResponselist));
                        obj.RequestID = RequestID != "" ? RequestID : GetRequestID();
                        obj.TotalRecords = lstCustomer.Count;
                        obj.ISFromRN = IsRN;
                        if (bsresponse != null && UtilityFunctions.ToStr(bsresponse.ReturnParameter) != "")
                        {
                            obj.ReturnParameter = bsresponse.ReturnParameter;
                        }

                        if (objExtension == null)
                        {
                            objExtension = ExtensionFactory.Create(ExtensionID);
                        }
                        if (Method == ("CreateItem"))
                        {
                            obj.BatchNumber = 0;
                        }
                        request = CommonUtility.covertObjectToJson(obj);
                        
                        UnifyResp = objExtension.PostQBDataToExtension(request);
                        CommonUtility.Ballonmsg = string.Format(strErrorMsg, iCount, lstCustomer.Count);
                        deleShowBallonIcon(null);
                        objQBDItemResponselist = new List<UnifyDTO.Response.QBDItemResponse>();
                    }

                    else
                    {
                        objQBDItemResponselist.Add(lstCustomer[i]);
                    }
                }


                // Leftover items after the last full batch, sent with the same BatchSize as the
                // full ones.
                if (objQBDItemResponselist.Count > 0)
                {
                    obj = new ExtensionResponse();
                    iBatchCount = iBatchCount + 1;
                    obj.BatchSize = iMaxBatch;
                    obj.ClientID = CommonUtility.ClientID;                    
                    obj.IsCompress_New = ShouldEncrptAndCompress;
                    obj.MethodName = Method;
                    obj.AppVersion = CommonUtility.Appversion;
                    obj.IsDownloadUpdatedDataOnly = IsUpdateOnly;
                    if (bsresponse != null)
                    {
                        obj.TransactionType = bsresponse.TransactionType;
                    }
                    obj.RequestData = CommonUtility.Compress(CommonUtility.covertObjectToJson(objQBDItemResponselist));
                    obj.RequestID = RequestID != "" ? RequestID : GetRequestID();
                    obj.BatchNumber = iBatchCount;
                    obj.TotalRecords = lstCustomer.Count;
                    obj.ISFromRN = IsRN;
                    if (bsresponse != null && UtilityFunctions.ToStr(bsresponse.ReturnParameter) != "")
                    {
                        obj.ReturnParameter = bsresponse.ReturnParameter;
                    }

                    if (objExtension == null)
                    {
                        objExtension = ExtensionFactory.Create(ExtensionID);
                    }
                    if (Method == ("CreateItem"))
                    {
                        obj.BatchNumber = 0;
                    }



                    request = CommonUtility.covertObjectToJson(obj);
                    
                    UnifyResp = objExtension.PostQBDataToExtension(request);
                    CommonUtility.Ballonmsg = string.Format(strErrorMsg, iCount, lstCustomer.Count);
                    deleShowBallonIcon(null);
                }
                // An empty item list still sends one envelope so the receiver learns that there
                // are no items.
                if ((lstCustomer.Count == 0))
                {
                    obj = new ExtensionResponse();
                    iBatchCount = iBatchCount + 1;
                    obj.BatchSize = iMaxBatch;
                    obj.ClientID = CommonUtility.ClientID;                    
                    obj.IsCompress_New = ShouldEncrptAndCompress;
                    obj.MethodName = Method;
                    if (bsresponse != null)
                    {
                        obj.TransactionType = bsresponse.TransactionType;
                    }
                    obj.IsDownloadUpdatedDataOnly = IsUpdateOnly;
                    obj.AppVersion = CommonUtility.Appversion;
                    obj.RequestData = CommonUtility.Compress(CommonUtility.covertObjectToJson(objQBDItemResponselist));
                    obj.RequestID = RequestID != "" ? RequestID : GetRequestID();
                    obj.BatchNumber = iBatchCount;
                    obj.TotalRecords = lstCustomer.Count;
                    obj.ISFromRN = IsRN;
                    if (bsresponse != null && UtilityFunctions.ToStr(bsresponse.ReturnParameter) != "")
                    {
                        obj.ReturnParameter = bsresponse.ReturnParameter;
                    }

                    if (objExtension == null)
                    {
                        objExtension = ExtensionFactory.Create(ExtensionID);
                    }
                    request = CommonUtility.covertObjectToJson(obj);
                    UnifyResp = objExtension.PostQBDataToExtension(request);
                    CommonUtility.Ballonmsg = "No items found in QuickBooks";
                    deleShowBallonIcon(null);
                }
                // As for customers, only the reply to the last envelope decides Status.
                if (UnifyResp != null && UnifyResp.Status == true)
                {
                    objMsgdto.Status = true;
                }
            }
            catch (Exception ex)
            {
                if (ex.InnerException != null && ex.InnerException.Message != "")
                {
                    objMsgdto.Message = ex.InnerException.Message;
                }
                else
                {
                    objMsgdto.Message = ex.Message;
                }
            }
            finally
            {
                obj = null;
                UnifyResp = null;
                objExtension = null;
                request = "";
                iCount = 0;
                objQBDItemResponselist = null;
            }


            return objMsgdto;



        }


        /// <summary>
        /// PostOtherDataToExtension
        /// </summary>
        /// <param name="lstCustomer"></param>
        /// <param name="ExtensionID"></param>
        /// <param name="RequestID"></param>
        /// <param name="bsresponse"></param>
        /// <returns></returns>
        public MessageDTO PostOtherDataToExtension(List<UnifyDTO.Response.QBDOtherDataResponse> lstCustomer, int ExtensionID, string RequestID, ExtensionResponse bsresponse)
        {
            // Sends the list returned by DownloadConfigureStoreData in batches of 200, always
            // under the method name DownloadOtherData whatever the request said. Full batches show
            // no progress message; only the leftover batch does.
            MessageDTO objMsgdto = null;
            ExtensionResponse obj = null;
            UnifyResponse UnifyResp = null;
            Extension objExtension = null;
            string request = "";
            int iCount = 0;
            int iBatchCount = 0;

            List<UnifyDTO.Response.QBDOtherDataResponse> objQBDItemResponselist = null;
            try
            {
                objMsgdto = new MessageDTO();
                objQBDItemResponselist = new List<UnifyDTO.Response.QBDOtherDataResponse>();
                // An empty list skips every branch, so nothing is sent and Status stays false.
                for (int i = 0; i < lstCustomer.Count; i++)
                {
                    iCount = iCount + 1;
                    if ((iCount % 200 == 0))
                    {
                        iBatchCount = iBatchCount + 1;
                        objQBDItemResponselist.Add(lstCustomer[i]);

                        obj = new ExtensionResponse();

                        obj.BatchSize = 200;
                        obj.ClientID = CommonUtility.ClientID;                        
                        obj.IsCompress_New = ShouldEncrptAndCompress;
                        // The method name is fixed, so this helper cannot be reused for a
                        // different method without changing it.
                        obj.MethodName = "DownloadOtherData";
                        obj.BatchNumber = iBatchCount;
                        obj.AppVersion = CommonUtility.Appversion;
                        obj.RequestData = CommonUtility.Compress(CommonUtility.covertObjectToJson(objQBDItemResponselist));
                        obj.RequestID = RequestID != "" ? RequestID : GetRequestID();
                        obj.TotalRecords = lstCustomer.Count;
                        obj.ISFromRN = IsRN;
                        if (bsresponse != null && UtilityFunctions.ToStr(bsresponse.ReturnParameter) != "")
                        {
                            obj.ReturnParameter = bsresponse.ReturnParameter;
                        }

                        if (objExtension == null)
                        {
                            objExtension = ExtensionFactory.Create(ExtensionID);
                        }

                        request = CommonUtility.covertObjectToJson(obj);                        
                        UnifyResp = objExtension.PostQBDataToExtension(request);

                        // The record that closed the batch has already been sent with it, so the
                        // new list starts empty.
                        objQBDItemResponselist = new List<UnifyDTO.Response.QBDOtherDataResponse>();
                    }

                    else
                    {
                        objQBDItemResponselist.Add(lstCustomer[i]);
                    }
                }


                // Leftover records after the last full batch of 200. For exactly 400 records this
                // branch is skipped and only the reply check below can set Status.
                if (objQBDItemResponselist.Count > 0)
                {
                    iBatchCount = iBatchCount + 1;

                    obj = new ExtensionResponse();
                    obj.BatchSize = 200;
                    obj.ClientID = CommonUtility.ClientID;                    
                    obj.IsCompress_New = ShouldEncrptAndCompress;
                    obj.BatchNumber = iBatchCount;
                    obj.MethodName = "DownloadOtherData";
                    obj.AppVersion = CommonUtility.Appversion;
                    obj.RequestData = CommonUtility.Compress(CommonUtility.covertObjectToJson(objQBDItemResponselist));
                    obj.RequestID = RequestID != "" ? RequestID : GetRequestID();
                    obj.TotalRecords = lstCustomer.Count;
                    obj.ISFromRN = IsRN;
                    if (bsresponse != null && UtilityFunctions.ToStr(bsresponse.ReturnParameter) != "")
                    {
                        obj.ReturnParameter = bsresponse.ReturnParameter;
                    }

                    if (objExtension == null)
                    {
                        objExtension = ExtensionFactory.Create(ExtensionID);
                    }
                    request = CommonUtility.covertObjectToJson(obj);
                    UnifyResp = objExtension.PostQBDataToExtension(request);
                    // The leftover send alone shows the completion message and sets Status true
                    // without looking at its reply.
                    CommonUtility.Ballonmsg = "Successfully posted other data from QuickBooks to Ralnoza";
                    deleShowBallonIcon(null);
                    objMsgdto.Status = true;
                }
                // For an exact multiple of 200, Status depends only on the reply to the last full
                // batch.
                if (UnifyResp != null && UnifyResp.Status == true)
                {
                    objMsgdto.Status = true;
                }


            }
            catch (Exception ex)
            {
                if (ex.InnerException != null && ex.InnerException.Message != "")
                {
                    objMsgdto.Message = ex.InnerException.Message;
                }
                else
                {
                    objMsgdto.Message = ex.Message;
                }
            }
            finally
            {
                obj = null;
                UnifyResp = null;
                objExtension = null;
                request = "";
                iCount = 0;
                objQBDItemResponselist = null;
            }



            return objMsgdto;
        }

        /// <summary>
        /// PostTrsactionResonse
        /// </summary>
        /// <param name="lstOrderResponse"></param>
        /// <param name="ExtensionID"></param>
        /// <param name="MethodName"></param>
        /// <param name="bsresponse"></param>
        /// <returns></returns>
        public MessageDTO PostTrsactionResonse(List<UnifyDTO.Response.QBDOrderTransactionResponse> lstOrderResponse, int ExtensionID, string MethodName, ExtensionResponse bsresponse)
        {
            // Sends a whole list of transaction results in one envelope through
            // PostTrasactionToExtension. It has three outcomes: delivered, disconnected (all
            // stored pending rows wiped), or stored locally as a pending row for GetReqest to
            // replay. bsresponse must not be null, since its fields are read without a check.
            MessageDTO objMsgdto = null;
            ExtensionResponse obj = null;
            UnifyResponse UnifyResp = null;
            Extension objExtension = null;
            UnifyDTO.PendingRequest objpending = null;
            string request = "";

            try
            {
                objMsgdto = new MessageDTO();
                // An empty list sends nothing and returns Status false.
                if (lstOrderResponse.Count > 0)
                {
                    obj = new ExtensionResponse();
                    // Single-envelope send: BatchSize equals the list length and BatchNumber is
                    // fixed at 1.
                    obj.BatchSize = lstOrderResponse.Count;
                    obj.BatchNumber = 1;
                    obj.ClientID = CommonUtility.ClientID;                    
                    obj.IsCompress_New = ShouldEncrptAndCompress;
                    obj.MethodName = MethodName;
                    // ParentRequestID, ReturnParameter and ConsolidateTransactionDate are copied
                    // from the server's request so the server can relate this response to it.
                    obj.ParentRequestID = bsresponse.ParentRequestID;
                    obj.ReturnParameter = bsresponse.ReturnParameter;
                    obj.AppVersion = CommonUtility.Appversion;
                    obj.ConsolidateTransactionDate = bsresponse.ConsolidateTransactionDate;
                    obj.RequestData = CommonUtility.Compress(CommonUtility.covertObjectToJson(lstOrderResponse));
                    // The pending row below uses this same ID. Replay in GetReqest looks rows up
                    // by the incoming request's RequestID, which matches whenever the request
                    // carried a non-empty one.
                    obj.RequestID = bsresponse.RequestID != "" ? bsresponse.RequestID : GetRequestID();
                    // Passed through unchanged from the request.
                    obj.IsOneClickSettlementPost = bsresponse.IsOneClickSettlementPost;
                    obj.TotalRecords = lstOrderResponse.Count;
                    obj.ISFromRN = IsRN;

                    if (objExtension == null)
                    {
                        objExtension = ExtensionFactory.Create(ExtensionID);
                    }

                    request = CommonUtility.covertObjectToJson(obj);
                    // Transaction results go through the transaction channel, unlike the record
                    // uploads, which use PostQBDataToExtension.
                    UnifyResp = objExtension.PostTrasactionToExtension(request);


                    // Status is set twice; the duplicate has no further effect.
                    if (UnifyResp != null && UnifyResp.Status == true)
                    {
                        CommonUtility.Ballonmsg = "Successfully posted " + lstOrderResponse.Count + " numbers of posting response from QuickBooks to Ralnoza";
                        deleShowBallonIcon(null);
                        objMsgdto.Status = true;
                        objMsgdto.Status = true;
                    }
                    else if (UnifyResp != null && UnifyResp.Message == strDisconeecMsg)
                    {
                        // Every stored pending row is deleted, not only the one for this request,
                        // so nothing is replayed once the user is disconnected. Status stays
                        // false.
                        IList<PendingRequest> lstpending = objExtensionRequestDAO.getAllRequests();
                        if (lstpending != null && lstpending.Count > 0)
                        {
                            foreach (PendingRequest obje in lstpending)
                            {
                                objExtensionRequestDAO.Delete(obje.Id);
                            }
                        }
                    }
                    else
                    {

                        // Covers a null reply and any failure other than the disconnect text. The
                        // whole serialized envelope, still compressed inside, is what gets stored
                        // and later replayed as-is.
                        objpending = objExtensionRequestDAO.getPendingRequest(obj.RequestID);
                        if (objpending == null)
                        {
                            // First failure for this ID: a new "Pending" row is stored, the user
                            // is told, and Status is set true because the response is now kept for
                            // a later retry.
                            objpending = new PendingRequest();
                            objpending.RequestID = obj.RequestID;
                            objpending.Response = request;
                            objpending.Status = "Pending";
                            objExtensionRequestDAO.Insert(objpending);
                            CommonUtility.Ballonmsg = strPendingAdd;
                            deleShowBallonIcon(null);
                            objMsgdto.Status = true;
                        }
                        else
                        {
                            // A row already exists for this ID: it is replaced with the newer
                            // envelope, which still has Status "Pending" so it remains eligible
                            // for replay, with no message and with Status left false.
                            objExtensionRequestDAO.Delete(objpending.Id);

                            objpending = new PendingRequest();
                            objpending.RequestID = obj.RequestID;
                            objpending.Response = request;
                            objpending.Status = "Pending";
                            objExtensionRequestDAO.Insert(objpending);

                        }


                    }
                }
            }
            catch (Exception ex)
            {
                if (ex.InnerException != null && ex.InnerException.Message != "")
                {
                    objMsgdto.Message = ex.InnerException.Message;
                }
                else
                {
                    objMsgdto.Message = ex.Message;
                }
            }
            finally
            {
                obj = null;
                UnifyResp = null;
                objExtension = null;
                request = "";
            }


            return objMsgdto;


        }

        /// <summary>
        /// Post Open Transaction Resonse
        /// </summary>
        /// <param name="ExtensionID"></param>
        /// <param name="MethodName"></param>
        /// <param name="bsresponse"></param>
        /// <returns></returns>
        public MessageDTO PostOpenTransactionResonse(int ExtensionID, string MethodName, ExtensionResponse bsresponse)
        {
            // Reports the outcome of an OpenTransaction request. It sends an envelope with no
            // payload and then follows the same three-way delivered, disconnected or
            // store-for-retry logic as PostTrsactionResonse.
            MessageDTO objMsgdto = null;
            ExtensionResponse obj = null;
            UnifyResponse UnifyResp = null;
            Extension objExtension = null;
            UnifyDTO.PendingRequest objpending = null;
            string request = "";

            try
            {
                objMsgdto = new MessageDTO();
                obj = new ExtensionResponse();
                // No records travel with this response, so BatchSize and TotalRecords are 0 and
                // RequestData is an empty string rather than compressed JSON.
                obj.BatchSize = 0;
                obj.BatchNumber = 1;
                obj.ClientID = CommonUtility.ClientID;                
                obj.IsCompress_New = ShouldEncrptAndCompress;
                obj.MethodName = MethodName;
                obj.AppVersion = CommonUtility.Appversion;
                obj.ParentRequestID = bsresponse.ParentRequestID;
                obj.ReturnParameter = bsresponse.ReturnParameter;
                obj.ConsolidateTransactionDate = bsresponse.ConsolidateTransactionDate;
                // Left uncompressed even though IsCompress_New is true.
                obj.RequestData = "";
                obj.RequestID = bsresponse.RequestID != "" ? bsresponse.RequestID : GetRequestID();
                obj.TotalRecords = 0;
                obj.ISFromRN = IsRN;

                if (objExtension == null)
                {
                    objExtension = ExtensionFactory.Create(ExtensionID);
                }

                request = CommonUtility.covertObjectToJson(obj);
                // Always sent, since there is no list-count guard here; the request's fields must
                // be present.
                UnifyResp = objExtension.PostTrasactionToExtension(request);


                if (UnifyResp != null && UnifyResp.Status == true)
                {
                    CommonUtility.Ballonmsg = "Successfully posted open transaction response from QuickBooks to Ralnoza";
                    deleShowBallonIcon(null);
                    objMsgdto.Status = true;
                    objMsgdto.Status = true;
                }
                else if (UnifyResp != null && UnifyResp.Message == strDisconeecMsg)
                {
                    // A disconnection deletes every stored pending row, so none is replayed
                    // afterwards.
                    IList<PendingRequest> lstpending = objExtensionRequestDAO.getAllRequests();
                    if (lstpending != null && lstpending.Count > 0)
                    {
                        foreach (PendingRequest objpend in lstpending)
                        {
                            objExtensionRequestDAO.Delete(objpend.Id);
                        }
                    }
                }
                else
                {

                    // Any other failure keeps this envelope as a pending row under its RequestID
                    // for the next pull to resend.
                    objpending = objExtensionRequestDAO.getPendingRequest(obj.RequestID);
                    if (objpending == null)
                    {
                        objpending = new PendingRequest();
                        objpending.RequestID = obj.RequestID;
                        objpending.Response = request;
                        objpending.Status = "Pending";
                        objExtensionRequestDAO.Insert(objpending);
                        CommonUtility.Ballonmsg = strPendingAdd;
                        deleShowBallonIcon(null);
                        objMsgdto.Status = true;
                    }
                    else
                    {
                        // A row for the same ID is replaced by delete and insert rather than
                        // updated in place, and no message is shown.
                        objExtensionRequestDAO.Delete(objpending.Id);

                        objpending = new PendingRequest();
                        objpending.RequestID = obj.RequestID;
                        objpending.Response = request;
                        objpending.Status = "Pending";
                        objExtensionRequestDAO.Insert(objpending);

                    }

                }

            }
            catch (Exception ex)
            {
                if (ex.InnerException != null && ex.InnerException.Message != "")
                {
                    objMsgdto.Message = ex.InnerException.Message;
                }
                else
                {
                    objMsgdto.Message = ex.Message;
                }
            }
            finally
            {
                obj = null;
                UnifyResp = null;
                objExtension = null;
                request = "";
            }


            return objMsgdto;
        }




        /// <summary>
        /// PostSyncResonse
        /// </summary>
        /// <param name="lstOrderResponse"></param>
        /// <param name="ExtensionID"></param>
        /// <param name="MethodName"></param>
        /// <param name="bsresponse"></param>
        /// <returns></returns>
        public MessageDTO PostSyncResonse(List<UnifyDTO.Response.SyncItemResponse> lstOrderResponse, int ExtensionID, string MethodName, ExtensionResponse bsresponse)
        {
            // Same delivered, disconnected or store-for-retry flow as PostTrsactionResonse, but
            // for SyncItem results. An empty list sends nothing and returns Status false.
            MessageDTO objMsgdto = null;
            ExtensionResponse obj = null;
            UnifyResponse UnifyResp = null;
            Extension objExtension = null;
            UnifyDTO.PendingRequest objpending = null;
            string request = "";

            try
            {
                objMsgdto = new MessageDTO();
                // Guards everything, including the storage of a pending row, so an empty result is
                // neither sent nor kept.
                if (lstOrderResponse.Count > 0)
                {
                    obj = new ExtensionResponse();
                    obj.BatchSize = lstOrderResponse.Count;
                    obj.BatchNumber = 1;
                    obj.ClientID = CommonUtility.ClientID;                    
                    obj.IsCompress_New = ShouldEncrptAndCompress;
                    obj.MethodName = MethodName;
                    obj.ParentRequestID = bsresponse.ParentRequestID;
                    obj.AppVersion = CommonUtility.Appversion;
                    obj.ReturnParameter = bsresponse.ReturnParameter;
                    obj.ConsolidateTransactionDate = bsresponse.ConsolidateTransactionDate;
                    // The full result list is compressed into one payload; no batching is applied
                    // to sync results.
                    obj.RequestData = CommonUtility.Compress(CommonUtility.covertObjectToJson(lstOrderResponse));
                    obj.RequestID = bsresponse.RequestID != "" ? bsresponse.RequestID : GetRequestID();
                    obj.IsOneClickSettlementPost = bsresponse.IsOneClickSettlementPost;
                    obj.TotalRecords = lstOrderResponse.Count;
                    obj.ISFromRN = IsRN;

                    if (objExtension == null)
                    {
                        objExtension = ExtensionFactory.Create(ExtensionID);
                    }

                    request = CommonUtility.covertObjectToJson(obj);
                    // Uses the transaction channel, so a failure can be replayed later by
                    // GetReqest from the stored envelope.
                    UnifyResp = objExtension.PostTrasactionToExtension(request);


                    if (UnifyResp != null && UnifyResp.Status == true)
                    {
                        CommonUtility.Ballonmsg = "Successfully posted " + lstOrderResponse.Count + " numbers of Sync response from QuickBooks to Ralnoza";
                        deleShowBallonIcon(null);
                        objMsgdto.Status = true;
                        objMsgdto.Status = true;
                    }
                    else if (UnifyResp != null && UnifyResp.Message == strDisconeecMsg)
                    {
                        // Wipes all stored pending rows when the reply carries the disconnect
                        // text.
                        IList<PendingRequest> lstpending = objExtensionRequestDAO.getAllRequests();
                        if (lstpending != null && lstpending.Count > 0)
                        {
                            foreach (PendingRequest objpend in lstpending)
                            {
                                objExtensionRequestDAO.Delete(objpend.Id);
                            }
                        }
                    }
                    else
                    {

                        // Stores or replaces the pending row keyed by this envelope's RequestID.
                        objpending = objExtensionRequestDAO.getPendingRequest(obj.RequestID);
                        if (objpending == null)
                        {
                            objpending = new PendingRequest();
                            objpending.RequestID = obj.RequestID;
                            objpending.Response = request;
                            objpending.Status = "Pending";
                            objExtensionRequestDAO.Insert(objpending);
                            CommonUtility.Ballonmsg = strPendingAdd;
                            deleShowBallonIcon(null);
                            objMsgdto.Status = true;
                        }
                        else
                        {
                            objExtensionRequestDAO.Delete(objpending.Id);

                            objpending = new PendingRequest();
                            objpending.RequestID = obj.RequestID;
                            objpending.Response = request;
                            objpending.Status = "Pending";
                            objExtensionRequestDAO.Insert(objpending);

                        }

                    }
                }
            }
            catch (Exception ex)
            {
                if (ex.InnerException != null && ex.InnerException.Message != "")
                {
                    objMsgdto.Message = ex.InnerException.Message;
                }
                else
                {
                    objMsgdto.Message = ex.Message;
                }
            }
            finally
            {
                obj = null;
                UnifyResp = null;
                objExtension = null;
                request = "";
            }


            return objMsgdto;


        }


        /// <summary>
        /// GetRequestID
        /// </summary>
        /// <returns></returns>
        private string GetRequestID()
        {
            // A new GUID in its default 36-character form has four hyphens; removing them leaves
            // 32 hexadecimal characters.
            return System.Guid.NewGuid().ToString().Replace("-", "");
        }

        /// <summary>
        /// GetReqest
        /// </summary>
        /// <param name="ClientID"></param>
        /// <param name="ExtensionID"></param>
        /// <returns></returns>
        public MessageDTO GetReqest(string ClientID, int ExtensionID)
        {
            // Held for the entire pull; early returns and exceptions still release it when the
            // lock block exits.
            lock (RequestLock)
            {
                string request = "";
                Extension objExtension = null;
                AccountingController objAccpuntingController = null;
                MessageDTO objmsg = null;
                // Reused by every case that deserializes RequestData, so each case overwrites the
                // previous request's value.
                UnifyDTO.Request.QBDPostRequest objPostReqest = null;
                // Keeps its value across loop iterations, and a case that fails before assigning
                // it leaves the value from an earlier request.
                List<UnifyDTO.Response.QBDOrderTransactionResponse> Lstresponse = null;
                List<UnifyDTO.Response.SyncItemResponse> LstItemresponse = null;
                ArrayList lstResponse = null;

                // Both dictionaries start null and are passed to the consolidation helpers in
                // whatever state earlier cases in the same pull left them; the helpers assign
                // their own copies and never hand them back.
                Dictionary<string, UnifyDTO.Response.QBDCustomerResponse> listTemp = null;
                Dictionary<string, UnifyDTO.Response.QBDItemResponse> DictlistItem = null;
                UnifyDTO.PendingRequest objPendReq = null;
                List<ExtensionResponse> objlstReqest = null;

                try
                {
                    // Starts as an empty ArrayList and is replaced by the result of each
                    // accounting call.
                    lstResponse = new ArrayList();
                    objmsg = new MessageDTO();
                    // Copied into the shared ApplicationEnvironment on every pull, so the
                    // environment reflects the current CommonUtility values before any work runs.
                    ApplicationEnvironment.Instance.ActiveUserEmail = CommonUtility.Email;


                    // A blank ClientID is stored as-is; a non-blank one is decrypted first, so
                    // Decrypt never receives an empty or whitespace value.
                    if (string.IsNullOrWhiteSpace(CommonUtility.ClientID))
                    {
                        ApplicationEnvironment.Instance.ActiveUsername = CommonUtility.ClientID; ;
                    }
                    else
                    {
                        ApplicationEnvironment.Instance.ActiveUsername = CommonUtility.Decrypt(CommonUtility.ClientID);
                    }

                    // Label of the current operation, used by the per-request catch in its error
                    // message. It is not reset between requests, so a case that does not assign it
                    // reports the label of an earlier request, or nothing.
                    string strPostMessageFor = "";
                    // During auto-update, this tries to open a named semaphore. If the name
                    // already exists, another workflow holds it, so this pull is skipped with only
                    // a message; otherwise the semaphore just made is released again.
                    if (AutoUpdater.IsAutoUpdating)
                    {
                        bool createdNew = false;
                        // The named semaphore has an initial and maximum count of 1. createdNew is
                        // false when a semaphore with this name already exists on the machine,
                        // which the existing comment above treats as another workflow holding it.
                        ApplicationEnvironment.AutoUpdateSemaphore = new System.Threading.Semaphore(1, 1, ApplicationEnvironment.s_singleWorkflowMutexName, out createdNew);
                        if (!createdNew)
                        {
                            objmsg.Message = "Auto update still running, Please wait until auto update is finished.";
                            LogManager.GetLogger().Info(objmsg.Message);
                            // This exit returns the DTO with Status false and the message, unlike
                            // the later early exits, which return null.
                            return objmsg;
                        }
                        ApplicationEnvironment.ReleaseWorkflowSemaphore();
                    }

                    // objExtension is always null at this point; the check only matches the
                    // lazy-creation pattern used throughout.
                    if (objExtension == null)
                    {
                        objExtension = ExtensionFactory.Create(ExtensionID);
                    }

                    // The opening message is shown before the network call, so it stays visible
                    // while GetRequest blocks.
                    CommonUtility.Ballonmsg = "Start getting Request from Ralnoza";
                    deleShowBallonIcon(null);


                    // Returns the raw JSON text of the queued requests; the false argument is
                    // passed unchanged to the extension.
                    request = objExtension.GetRequest(ClientID, false);


                    // The transliteration is switched on only by the existence of this file under
                    // the application base directory; its contents are not read. The consolidation
                    // helpers apply the same test to the child batches they fetch.
                    if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + "xml//HandleSpecialCharacter.txt"))
                    {
                        request = CommonUtility.CyrillicToLatinEnglish(request);
                    }

                    CommonUtility.Ballonmsg = "Request successfully downloaded";
                    deleShowBallonIcon(null);



                    // An empty or unparseable reply that yields null or an empty list skips the
                    // loop and the remaining-count check, and the method returns the DTO with no
                    // message.
                    objlstReqest = CommonUtility.convertJsonToObject<List<ExtensionResponse>>(request);
                    // Drops the raw JSON as soon as it is parsed, since a pull can be large.
                    request = null;
                    // The upgrade check runs only for the first request of each pull, not for
                    // every request.
                    bool IsFirstRequest = false;
                    // Requests are processed in the order the server returned them.
                    if (objlstReqest != null && objlstReqest.Count > 0)
                    {
                        // bsresponse is the request itself; its RequestData holds the payload and
                        // its other fields are copied into the response envelopes.
                        foreach (ExtensionResponse bsresponse in objlstReqest)
                        {
                            // Each request has its own try, so an exception in one request is
                            // logged and the loop moves on to the next one.
                            try
                            {
                                // The logging level can change per request, so the value from the
                                // current request applies to everything logged while it runs.
                                RollbarLogListener.LoggingType = bsresponse.LoggingType;
                                // The upgrade handshake uses the AppVersion of the first request
                                // only.
                                if (!IsFirstRequest)
                                {
                                    IsFirstRequest = true;

                                    // The "Upgrade" row drives a handshake over successive pulls
                                    // for the same advertised version: no row goes to "pending"
                                    // and requests the upgrade, "pending" goes to "Error" and
                                    // requests it again, "Error" goes to "Error1" and shows
                                    // DownloadInstaller, "Error1" goes to "SentMail" and reports
                                    // Error to the server, and "SentMail" stops quietly. Every
                                    // branch returns null, so no request in this pull is processed
                                    // while an upgrade is available.
                                    if (CommonUtility.isUpgradeAvailable(bsresponse.AppVersion))
                                    {
                                        // Status strings here are compared case-sensitively, so
                                        // this row's lowercase "pending" is distinct from the
                                        // "Pending" that the replay check further below looks for.
                                        objPendReq = objExtensionRequestDAO.getPendingRequest("Upgrade");
                                        // First sight of an upgrade: the advertised version is
                                        // stored in Response with status "pending" before the
                                        // upgrade request is published.
                                        if (objPendReq == null)
                                        {
                                            objPendReq = new UnifyDTO.PendingRequest();
                                            objPendReq.RequestID = "Upgrade";
                                            objPendReq.Response = bsresponse.AppVersion;
                                            objPendReq.Status = "pending";
                                            objExtensionRequestDAO.Insert(objPendReq);

                                            // The upgrade request is published through the static
                                            // field together with the "UpgradeRequest" text in
                                            // Ballonmsg.
                                            upgradeRequest = null;
                                            upgradeRequest = new UpgradeRequest();
                                            upgradeRequest.DownloadURL = bsresponse.AppURL;
                                            upgradeRequest.UnifyVersion = bsresponse.AppVersion;
                                            upgradeRequest.UpgradeDate = DateTime.Now.ToString("MM/dd/yyyy");
                                            CommonUtility.Ballonmsg = "UpgradeRequest";
                                            deleShowBallonIcon(null);
                                            // Returns null instead of the DTO, and the
                                            // remaining-request recursion at the end is skipped.
                                            return null;
                                        }
                                        else
                                        {
                                            // After "SentMail", every later pull for the same
                                            // advertised version ends here with no work done,
                                            // until the version changes or no upgrade is reported.
                                            if (objPendReq.Response == bsresponse.AppVersion && objPendReq.Status == "SentMail")
                                            {
                                                return null;
                                            }
                                            else if (objPendReq.Response == bsresponse.AppVersion && objPendReq.Status == "Error1")
                                            {
                                                // Third attempt: the server is told the upgrade
                                                // failed, and the row moves to "SentMail" so the
                                                // report is sent only once per version.
                                                objPendReq.Response = bsresponse.AppVersion;
                                                objPendReq.Status = "SentMail";
                                                objExtensionRequestDAO.Update(objPendReq);

                                                // Minimal envelope: no RequestID, payload or
                                                // compression flag; only the method name, client and
                                                // the word Error.
                                                ExtensionResponse upgradeResult = new ExtensionResponse();
                                                upgradeResult.MethodName = "UpgradeRequest";
                                                upgradeResult.ClientID = CommonUtility.ClientID;                                                
                                                upgradeResult.ResponseMessage = "Error";
                                                upgradeResult.ISFromRN = IsRN;
                                                if (objExtension == null)
                                                {
                                                    objExtension = ExtensionFactory.Create(ExtensionID);
                                                }

                                                string upgradeResultJson = CommonUtility.covertObjectToJson(upgradeResult);
                                                // The reply is ignored, and the row has already been
                                                // updated, so a failed delivery of this report is
                                                // not retried.
                                                objExtension.PostTrasactionToExtension(upgradeResultJson);
                                                return null;

                                            }
                                            else if (objPendReq.Response == bsresponse.AppVersion && objPendReq.Status == "Error")
                                            {
                                                // Second failed pull: instead of publishing the
                                                // upgrade request again, the user is pointed at the
                                                // installer download.
                                                objPendReq.Response = bsresponse.AppVersion;
                                                objPendReq.Status = "Error1";
                                                objExtensionRequestDAO.Update(objPendReq);
                                                CommonUtility.Ballonmsg = "DownloadInstaller";
                                                deleShowBallonIcon(null);
                                                return null;
                                            }
                                            else if (objPendReq.Response == bsresponse.AppVersion && objPendReq.Status == "pending")
                                            {
                                                // Second pull with the row still "pending": the row
                                                // moves to "Error" and the same upgrade request is
                                                // published again.
                                                objPendReq.Response = bsresponse.AppVersion;
                                                objPendReq.Status = "Error";
                                                objExtensionRequestDAO.Update(objPendReq);

                                                upgradeRequest = null;
                                                upgradeRequest = new UpgradeRequest();
                                                upgradeRequest.DownloadURL = bsresponse.AppURL;
                                                upgradeRequest.UnifyVersion = bsresponse.AppVersion;
                                                upgradeRequest.UpgradeDate = DateTime.Now.ToString("MM/dd/yyyy");
                                                CommonUtility.Ballonmsg = "UpgradeRequest";
                                                deleShowBallonIcon(null);
                                                return null;
                                            }
                                            else
                                            {
                                                // The row holds a different version (or an
                                                // unexpected status), so it is replaced with a fresh
                                                // "pending" row for the newly advertised version and
                                                // the handshake restarts.
                                                objExtensionRequestDAO.Delete(objPendReq.Id);
                                                objPendReq = new UnifyDTO.PendingRequest();
                                                objPendReq.RequestID = "Upgrade";
                                                objPendReq.Response = bsresponse.AppVersion;
                                                objPendReq.Status = "pending";
                                                objExtensionRequestDAO.Insert(objPendReq);

                                                upgradeRequest = null;
                                                upgradeRequest = new UpgradeRequest();
                                                upgradeRequest.DownloadURL = bsresponse.AppURL;
                                                upgradeRequest.UnifyVersion = bsresponse.AppVersion;
                                                upgradeRequest.UpgradeDate = DateTime.Now.ToString("MM/dd/yyyy");
                                                CommonUtility.Ballonmsg = "UpgradeRequest";
                                                deleShowBallonIcon(null);
                                                return null;

                                            }


                                        }




                                    }
                                    else
                                    {

                                        // code added for Upgraded message received
                                        objPendReq = objExtensionRequestDAO.getPendingRequest("Upgrade");
                                        // No upgrade is due. If the row records the now-current
                                        // version with status "Error1", the upgrade evidently
                                        // finished after the installer prompt, so Success is
                                        // reported and the row is removed. Rows with other
                                        // statuses stay.
                                        if (objPendReq != null && objPendReq.Response == bsresponse.AppVersion && objPendReq.Status == "Error1")
                                        {
                                            ExtensionResponse upgradeResult = new ExtensionResponse();
                                            upgradeResult.MethodName = "UpgradeRequest";
                                            upgradeResult.ClientID = CommonUtility.ClientID;                                            
                                            upgradeResult.ResponseMessage = "Success";
                                            upgradeResult.ISFromRN = IsRN;
                                            if (objExtension == null)
                                            {
                                                objExtension = ExtensionFactory.Create(ExtensionID);
                                            }

                                            string upgradeResultJson = CommonUtility.covertObjectToJson(upgradeResult);
                                            objExtension.PostTrasactionToExtension(upgradeResultJson);
                                            // The row is deleted right after posting, whatever the
                                            // reply was.
                                            objExtensionRequestDAO.Delete(objPendReq.Id);
                                        }
                                    }

                                }


                                // A stored response for this RequestID means the work was already
                                // done in QuickBooks but its reply never arrived, so the stored
                                // envelope is resent instead of running the request again.
                                objPendReq = objExtensionRequestDAO.getPendingRequest(bsresponse.RequestID);


                                // Only rows with status exactly "Pending" are replayed; the
                                // upgrade row uses other status values.
                                if (objPendReq != null && objPendReq.Status == "Pending")
                                {
                                    if (objExtension == null)
                                    {
                                        objExtension = ExtensionFactory.Create(ExtensionID);
                                    }
                                    // The stored envelope is parsed only to stamp the current
                                    // ClientID into it. If parsing fails, the stored text is
                                    // resent unchanged.
                                    try
                                    {

                                        // resp1 is the stored response envelope as written by
                                        // PostTrsactionResonse or one of its siblings.
                                        ExtensionResponse resp1 = CommonUtility.convertJsonToObject<ExtensionResponse>(objPendReq.Response);
                                        resp1.ClientID = CommonUtility.ClientID;                                        
                                        // Assigns the property to itself, so the value is
                                        // unchanged.
                                        resp1.IsCompress_New = resp1.IsCompress_New;
                                        // The refreshed text is changed only in memory; the stored
                                        // row keeps its original text.
                                        objPendReq.Response = CommonUtility.covertObjectToJson(resp1);
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    CommonUtility.Ballonmsg = string.Format("Posting response from PendingDB for request id {0}", objPendReq.RequestID);
                                    deleShowBallonIcon(null);
                                    // Resent exactly as stored, through the transaction channel.
                                    UnifyResponse unifyres = objExtension.PostTrasactionToExtension(objPendReq.Response);

                                    // A successful resend deletes the row; any failure other than
                                    // the disconnect text leaves it in place for the next pull.
                                    if (unifyres != null && unifyres.Status == true)
                                    {
                                        objExtensionRequestDAO.Delete(objPendReq.Id);
                                    }
                                    else if (unifyres != null && unifyres.Message == strDisconeecMsg)
                                    {
                                        // A disconnect reply wipes every pending row, including
                                        // this one.
                                        IList<PendingRequest> lstpending = objExtensionRequestDAO.getAllRequests();
                                        if (lstpending != null && lstpending.Count > 0)
                                        {
                                            foreach (PendingRequest objPend1 in lstpending)
                                            {
                                                objExtensionRequestDAO.Delete(objPend1.Id);
                                            }
                                        }
                                    }
                                    // Skips the dispatch below, so a replayed request is never
                                    // executed against QuickBooks a second time in this pull.
                                    continue;
                                }

                                // Created on first need and reused for the rest of the pull,
                                // including by the consolidation helpers.
                                if (objAccpuntingController == null)
                                {
                                    objAccpuntingController = new AccountingController();
                                }


                                // Cases fall into four groups: consolidated posts, which merge
                                // batches first; single postings that report results back;
                                // downloads that upload records; and control requests (connect,
                                // disconnect, upgrade). An unmatched MethodName is ignored.
                                switch (bsresponse.MethodName)
                                {
                                    // For Consolidation of item 
                                    case "CreateInvoice_Consolidate":
                                        // Label set before the work so that an exception inside
                                        // the helper produces a meaningful error message.
                                        strPostMessageFor = "Creating invoice";
                                        // A false result means the helper has already reported a
                                        // QuickBooks error, so the pull stops and returns null. An
                                        // incomplete consolidation returns true and the loop
                                        // continues.
                                        if (!prepareandpostconsolidationrequestInvoice(bsresponse, lstResponse, objAccpuntingController, Lstresponse, ref objmsg, ExtensionID, listTemp, DictlistItem))
                                            return null;
                                        break;

                                    case "CreateSalesReceipt_Consolidate":
                                        strPostMessageFor = "Creating Sales Receipt";
                                        // Same contract as the invoice case: false aborts the
                                        // pull, true continues even when nothing could be posted.
                                        if (!prepareandpostconsolidationrequestSalesReceipt(bsresponse, lstResponse, objAccpuntingController, Lstresponse, ref objmsg, ExtensionID, listTemp, DictlistItem))
                                            return null; break;

                                    case "CreateSalesOrder_Consolidate":
                                        strPostMessageFor = "Creating Sales Order";
                                        if (!prepareandpostconsolidationrequestSalesOrder(bsresponse, lstResponse, objAccpuntingController, Lstresponse, ref objmsg, ExtensionID, listTemp, DictlistItem))
                                            return null;
                                        break;

                                    case "CreateCreditMemo_Consolidate":
                                        strPostMessageFor = "Creating CreditMemo";
                                        if (!prepareandpostconsolidationrequestCreditmemo(bsresponse, lstResponse, objAccpuntingController, Lstresponse, ref objmsg, ExtensionID, listTemp, DictlistItem))
                                            return null;
                                        break;
                                    // Pattern shared by the single-posting cases: deserialize
                                    // RequestData, post it through the accounting controller, then
                                    // read the returned ArrayList, where index 0 is the status
                                    // code ("0" means success) and index 2 holds the
                                    // per-transaction results.
                                    case "CreateBill":
                                        strPostMessageFor = "Creating Bill";
                                        // RequestData in a request is plain JSON here; only the
                                        // outgoing envelopes are compressed.
                                        objPostReqest = CommonUtility.convertJsonToObject<UnifyDTO.Request.QBDPostRequest>(bsresponse.RequestData);
                                        CommonUtility.Ballonmsg = string.Format(strError, "Bill", "QuickBooks");
                                        deleShowBallonIcon(null);

                                        // The returned ArrayList replaces the one from any earlier
                                        // request.
                                        lstResponse = objAccpuntingController.PostToQuickBooks_Bills(objPostReqest);

                                        // A null or empty result is treated as a lost QuickBooks
                                        // connection.
                                        if (lstResponse != null && lstResponse.Count > 0)
                                        {
                                            // Any status other than "0" is a QuickBooks-side
                                            // failure whose code setmsgfoUnify reads from index 2.
                                            if (lstResponse[0] == "0")
                                            {
                                                CommonUtility.Ballonmsg = string.Format(strSuccess, "Bill");
                                                deleShowBallonIcon(null);
                                                // On success, index 2 holds the transaction results
                                                // that are sent back through the transaction
                                                // channel, or stored for retry if that send fails.
                                                Lstresponse = (List<UnifyDTO.Response.QBDOrderTransactionResponse>)lstResponse[2];
                                                // objmsg becomes the result of this response post,
                                                // which is the DTO this pull returns unless a later
                                                // request replaces it.
                                                objmsg = PostTrsactionResonse(Lstresponse, ExtensionID, "CreateBill", bsresponse);

                                                CommonUtility.Ballonmsg = string.Format(strResponse, "Bill");
                                                deleShowBallonIcon(null);
                                            }
                                            else
                                            {
                                                // A failure stops the whole pull: the remaining
                                                // requests and the remaining-count recursion are
                                                // skipped and null is returned.
                                                setmsgfoUnify(lstResponse, "Posting", "bill", "", ExtensionID);
                                                return null;
                                            }
                                        }
                                        else
                                        {
                                            // With no result to inspect, the connection hint is
                                            // appended to the generic error text.
                                            setmsgfoUnify(null, "Posting", "bill", " Please check QuickBooks Connection.", ExtensionID);
                                            return null;
                                        }
                                        break;



                                    // Same flow as CreateBill, using the payment posting call.
                                    case "CreatePayment":
                                        strPostMessageFor = "Creating Payment";
                                        objPostReqest = CommonUtility.convertJsonToObject<UnifyDTO.Request.QBDPostRequest>(bsresponse.RequestData);
                                        CommonUtility.Ballonmsg = string.Format(strError, "Payment", "QuickBooks");
                                        deleShowBallonIcon(null);

                                        // The result is read with the same index layout as for
                                        // bills.
                                        lstResponse = objAccpuntingController.PostToQuickBooks_Payment(objPostReqest);

                                        if (lstResponse != null && lstResponse.Count > 0)
                                        {
                                            if (lstResponse[0] == "0")
                                            {
                                                CommonUtility.Ballonmsg = string.Format(strSuccess, "Payment");
                                                deleShowBallonIcon(null);
                                                Lstresponse = (List<UnifyDTO.Response.QBDOrderTransactionResponse>)lstResponse[2];
                                                objmsg = PostTrsactionResonse(Lstresponse, ExtensionID, "CreatePayment", bsresponse);
                                                CommonUtility.Ballonmsg = string.Format(strResponse, "Payment");
                                                deleShowBallonIcon(null);
                                            }
                                            else
                                            {
                                                setmsgfoUnify(lstResponse, "Posting", "Payment", "", ExtensionID);
                                                return null;
                                            }
                                        }
                                        else
                                        {

                                            setmsgfoUnify(null, "Posting", "Payment", " Please check QuickBooks Connection.", ExtensionID);
                                            return null;
                                        }
                                        break;


                                    // Same flow as CreateBill, using the deposit posting call.
                                    case "CreateDeposit":
                                        strPostMessageFor = "Creating Deposit";
                                        objPostReqest = CommonUtility.convertJsonToObject<UnifyDTO.Request.QBDPostRequest>(bsresponse.RequestData);
                                        CommonUtility.Ballonmsg = string.Format(strError, "Deposit", "QuickBooks");
                                        deleShowBallonIcon(null);

                                        lstResponse = objAccpuntingController.PostToQuickBooks_Deposit(objPostReqest);

                                        if (lstResponse != null && lstResponse.Count > 0)
                                        {
                                            if (lstResponse[0] == "0")
                                            {
                                                CommonUtility.Ballonmsg = string.Format(strSuccess, "Deposit");
                                                deleShowBallonIcon(null);

                                                Lstresponse = (List<UnifyDTO.Response.QBDOrderTransactionResponse>)lstResponse[2];
                                                objmsg = PostTrsactionResonse(Lstresponse, ExtensionID, "CreateDeposit", bsresponse);
                                                CommonUtility.Ballonmsg = string.Format(strResponse, "Deposit");
                                                deleShowBallonIcon(null);

                                            }
                                            else
                                            {
                                                setmsgfoUnify(lstResponse, "Posting", "Deposit", "", ExtensionID);
                                                return null;
                                            }
                                        }
                                        else
                                        {
                                            setmsgfoUnify(null, "Posting", "Deposit", " Please check QuickBooks Connection.", ExtensionID);
                                            return null;
                                        }
                                        break;


                                    // After the result is posted back, any customers and items
                                    // that QuickBooks created along the way are uploaded too. In
                                    // the returned ArrayList, index 3 is a dictionary of new
                                    // customers and index 4 a dictionary of new items.
                                    case "CreateCreditMemo":
                                        strPostMessageFor = "Creating Credit Memo";
                                        objPostReqest = CommonUtility.convertJsonToObject<UnifyDTO.Request.QBDPostRequest>(bsresponse.RequestData);
                                        CommonUtility.Ballonmsg = string.Format(strError, "CreditMemo", "QuickBooks");
                                        deleShowBallonIcon(null);

                                        // Uses the credit memo call that includes a check step,
                                        // the same one the consolidated credit memo path uses.
                                        lstResponse = objAccpuntingController.PostToQuickBooks_CreditMemoWithCheck(objPostReqest);

                                        if (lstResponse != null && lstResponse.Count > 0)
                                        {
                                            if (UtilityFunctions.ToStr(lstResponse[0]) == "0")
                                            {
                                                CommonUtility.Ballonmsg = string.Format(strSuccess, "CreditMemo");
                                                deleShowBallonIcon(null);

                                                Lstresponse = (List<UnifyDTO.Response.QBDOrderTransactionResponse>)lstResponse[2];
                                                objmsg = PostTrsactionResonse(Lstresponse, ExtensionID, "CreateCreditMemo", bsresponse);
                                                CommonUtility.Ballonmsg = string.Format(strResponse, "CreditMemo");
                                                deleShowBallonIcon(null);

                                                // These assignments overwrite the pull-level
                                                // variables, so a later consolidation case in the
                                                // same pull receives these dictionaries.
                                                listTemp = (Dictionary<string, UnifyDTO.Response.QBDCustomerResponse>)lstResponse[3];
                                                DictlistItem = (Dictionary<string, UnifyDTO.Response.QBDItemResponse>)lstResponse[4];

                                                // Dictionary values are copied into lists because
                                                // the upload methods take lists; the dictionary keys
                                                // are not sent.
                                                List<UnifyDTO.Response.QBDCustomerResponse> listTemp2 = new List<UnifyDTO.Response.QBDCustomerResponse>(listTemp.Values);
                                                List<UnifyDTO.Response.QBDItemResponse> listItem = new List<UnifyDTO.Response.QBDItemResponse>(DictlistItem.Values);

                                                if (listTemp2 != null && listTemp2.Count > 0)
                                                {
                                                    CommonUtility.Ballonmsg = string.Format(strErrorPost, "customer");
                                                    deleShowBallonIcon(null);
                                                    // Order matters for the returned value: transaction
                                                    // response first, then customers, then items, and
                                                    // objmsg ends as the result of the last upload made.
                                                    objmsg = PostCustomerToExtension(listTemp2, ExtensionID, "CreateCustomer", bsresponse.RequestID, UtilityFunctions.ToBoolean(bsresponse.IsDownloadUpdatedDataOnly), bsresponse);
                                                }

                                                if (listItem != null && listItem.Count > 0)
                                                {
                                                    CommonUtility.Ballonmsg = string.Format(strErrorPost, "item");
                                                    deleShowBallonIcon(null);
                                                    // Marks these items as created during a transaction;
                                                    // the plain CreateItem case uses 0.
                                                    bsresponse.TransactionType = 1;
                                                    objmsg = PostItemToExtension(listItem, ExtensionID, "CreateItem", bsresponse.RequestID, UtilityFunctions.ToBoolean(bsresponse.IsDownloadUpdatedDataOnly), bsresponse);
                                                }


                                            }
                                            else
                                            {
                                                setmsgfoUnify(lstResponse, "Posting", "CreditMemo", "", ExtensionID);
                                                return null;
                                            }
                                        }
                                        else
                                        {
                                            setmsgfoUnify(null, "Posting", "CreditMemo", " Please check QuickBooks Connection.", ExtensionID);
                                            return null;
                                        }
                                        break;


                                    // Creates items directly in QuickBooks and uploads the created
                                    // items; here index 2 of the result is the item list itself
                                    // rather than transaction results.
                                    case "CreateItem":
                                        strPostMessageFor = "Creating Item";
                                        objPostReqest = CommonUtility.convertJsonToObject<UnifyDTO.Request.QBDPostRequest>(bsresponse.RequestData);
                                        CommonUtility.Ballonmsg = string.Format(strError, "Create Item", "QuickBooks");
                                        deleShowBallonIcon(null);

                                        lstResponse = objAccpuntingController.PostToQuickBooks_CreateItem(objPostReqest);

                                        if (lstResponse != null && lstResponse.Count > 0)
                                        {
                                            if (UtilityFunctions.ToStr(lstResponse[0]) == "0")
                                            {
                                                CommonUtility.Ballonmsg = string.Format(strSuccess, "Create Item");
                                                deleShowBallonIcon(null);

                                                // Nothing is uploaded when the list is null or
                                                // empty, and objmsg then keeps its previous value.
                                                List<UnifyDTO.Response.QBDItemResponse> listItem = ((List<UnifyDTO.Response.QBDItemResponse>)lstResponse[2]);
                                                if (listItem != null && listItem.Count > 0)
                                                {
                                                    CommonUtility.Ballonmsg = string.Format(strErrorPost, "item");
                                                    deleShowBallonIcon(null);
                                                    // Marks a standalone item creation, in contrast with
                                                    // the value 1 used for items created while posting a
                                                    // transaction.
                                                    bsresponse.TransactionType = 0;
                                                    objmsg = PostItemToExtension(listItem, ExtensionID, "CreateItem", bsresponse.RequestID, UtilityFunctions.ToBoolean(bsresponse.IsDownloadUpdatedDataOnly), bsresponse);
                                                }
                                            }
                                            else
                                            {
                                                setmsgfoUnify(lstResponse, "Creating", "Item", "", ExtensionID);
                                                return null;
                                            }
                                        }
                                        else
                                        {
                                            setmsgfoUnify(null, "Creating", "Item", " Please check QuickBooks Connection.", ExtensionID);
                                            return null;
                                        }
                                        break;


                                    // Same flow as CreateCreditMemo: post, report results, then
                                    // upload new customers and items from indexes 3 and 4.
                                    case "CreateSalesReceipt":
                                        strPostMessageFor = "Creating Sales Receipt";
                                        objPostReqest = CommonUtility.convertJsonToObject<UnifyDTO.Request.QBDPostRequest>(bsresponse.RequestData);
                                        CommonUtility.Ballonmsg = string.Format(strError, "Sales Receipt", "QuickBooks");
                                        deleShowBallonIcon(null);

                                        lstResponse = objAccpuntingController.PostToQuickBooks_SalesRecipt(objPostReqest);

                                        if (lstResponse.Count > 0)
                                        {
                                            if (lstResponse[0] == "0")
                                            {
                                                CommonUtility.Ballonmsg = string.Format(strSuccess, "Sales Receipt");
                                                deleShowBallonIcon(null);

                                                Lstresponse = (List<UnifyDTO.Response.QBDOrderTransactionResponse>)lstResponse[2];
                                                objmsg = PostTrsactionResonse(Lstresponse, ExtensionID, "CreateSalesReceipt", bsresponse);
                                                CommonUtility.Ballonmsg = string.Format(strResponse, "Sales Receipt");
                                                deleShowBallonIcon(null);

                                                listTemp = (Dictionary<string, UnifyDTO.Response.QBDCustomerResponse>)lstResponse[3];
                                                DictlistItem = (Dictionary<string, UnifyDTO.Response.QBDItemResponse>)lstResponse[4];

                                                List<UnifyDTO.Response.QBDCustomerResponse> listTemp2 = new List<UnifyDTO.Response.QBDCustomerResponse>(listTemp.Values);
                                                List<UnifyDTO.Response.QBDItemResponse> listItem = new List<UnifyDTO.Response.QBDItemResponse>(DictlistItem.Values);

                                                if (listTemp2 != null && listTemp2.Count > 0)
                                                {
                                                    CommonUtility.Ballonmsg = string.Format(strErrorPost, "customer");
                                                    deleShowBallonIcon(null);
                                                    objmsg = PostCustomerToExtension(listTemp2, ExtensionID, "CreateCustomer", bsresponse.RequestID, UtilityFunctions.ToBoolean(bsresponse.IsDownloadUpdatedDataOnly), bsresponse);
                                                }

                                                if (listItem != null && listItem.Count > 0)
                                                {
                                                    CommonUtility.Ballonmsg = string.Format(strErrorPost, "item");
                                                    deleShowBallonIcon(null);
                                                    bsresponse.TransactionType = 1;
                                                    objmsg = PostItemToExtension(listItem, ExtensionID, "CreateItem", bsresponse.RequestID, UtilityFunctions.ToBoolean(bsresponse.IsDownloadUpdatedDataOnly), bsresponse);
                                                }

                                            }
                                            else
                                            {
                                                setmsgfoUnify(lstResponse, "Posting", "Sales Receipt", "", ExtensionID);
                                                return null; 
                                            }
                                        }
                                        else
                                        {
                                            setmsgfoUnify(null, "Posting", "Sales Receipt", " Please check QuickBooks Connection.", ExtensionID);
                                            return null;
                                        }
                                        break;

                                    // Same flow as CreateSalesReceipt, with the sales order
                                    // posting call.
                                    case "CreateSalesOrder":
                                        strPostMessageFor = "Creating Sales Order";
                                        objPostReqest = CommonUtility.convertJsonToObject<UnifyDTO.Request.QBDPostRequest>(bsresponse.RequestData);
                                        CommonUtility.Ballonmsg = string.Format(strError, "Sales Order", "QuickBooks");
                                        deleShowBallonIcon(null);

                                        lstResponse = objAccpuntingController.PostToQuickBooks_SalesOrder(objPostReqest);

                                        if (lstResponse.Count > 0)
                                        {
                                            if ((lstResponse[0] == "0"))
                                            {
                                                CommonUtility.Ballonmsg = string.Format(strSuccess, "Sales Order");
                                                deleShowBallonIcon(null);

                                                Lstresponse = (List<UnifyDTO.Response.QBDOrderTransactionResponse>)lstResponse[2];
                                                objmsg = PostTrsactionResonse(Lstresponse, ExtensionID, "CreateSalesOrder", bsresponse);
                                                CommonUtility.Ballonmsg = string.Format(strResponse, "Sales Order");
                                                deleShowBallonIcon(null);

                                                listTemp = (Dictionary<string, UnifyDTO.Response.QBDCustomerResponse>)lstResponse[3];
                                                DictlistItem = (Dictionary<string, UnifyDTO.Response.QBDItemResponse>)lstResponse[4];

                                                List<UnifyDTO.Response.QBDCustomerResponse> listTemp2 = new List<UnifyDTO.Response.QBDCustomerResponse>(listTemp.Values);
                                                List<UnifyDTO.Response.QBDItemResponse> listItem = new List<UnifyDTO.Response.QBDItemResponse>(DictlistItem.Values);

                                                if (listTemp2 != null && listTemp2.Count > 0)
                                                {
                                                    CommonUtility.Ballonmsg = string.Format(strErrorPost, "customer");
                                                    deleShowBallonIcon(null);
                                                    objmsg = PostCustomerToExtension(listTemp2, ExtensionID, "CreateCustomer", bsresponse.RequestID, UtilityFunctions.ToBoolean(bsresponse.IsDownloadUpdatedDataOnly), bsresponse);
                                                }

                                                if (listItem != null && listItem.Count > 0)
                                                {
                                                    CommonUtility.Ballonmsg = string.Format(strErrorPost, "item");
                                                    deleShowBallonIcon(null);
                                                    bsresponse.TransactionType = 1;
                                                    objmsg = PostItemToExtension(listItem, ExtensionID, "CreateItem", bsresponse.RequestID, UtilityFunctions.ToBoolean(bsresponse.IsDownloadUpdatedDataOnly), bsresponse);
                                                }
                                            }
                                            else
                                            {
                                                setmsgfoUnify(lstResponse, "Posting", "Sales Order", "", ExtensionID);
                                                return null;
                                            }

                                        }
                                        else
                                        {

                                            setmsgfoUnify(null, "Posting", "Sales Order", "Please check QuickBooks Connection.", ExtensionID);

                                            return null;
                                        }
                                        break;

                                    // Syncs items and reports the SyncItemResponse list from index
                                    // 2 through PostSyncResonse, which stores it for retry if
                                    // delivery fails.
                                    case "SyncItem":
                                        strPostMessageFor = "Sync Item";
                                        objPostReqest = CommonUtility.convertJsonToObject<UnifyDTO.Request.QBDPostRequest>(bsresponse.RequestData);
                                        CommonUtility.Ballonmsg = string.Format(strError, "Sync Item", "QuickBooks");
                                        deleShowBallonIcon(null);

                                        // The sync result is read with the same status-at-index-0
                                        // layout.
                                        lstResponse = objAccpuntingController.SyncItem(objPostReqest);

                                        if (lstResponse.Count > 0)
                                        {
                                            if (UtilityFunctions.ToStr(lstResponse[0]) == "0")
                                            {
                                                CommonUtility.Ballonmsg = string.Format(strSuccess, "Sync Item");
                                                deleShowBallonIcon(null);

                                                // Index 2 holds SyncItemResponse objects here, not
                                                // transaction results.
                                                LstItemresponse = (List<UnifyDTO.Response.SyncItemResponse>)lstResponse[2];
                                                objmsg = PostSyncResonse(LstItemresponse, ExtensionID, "SyncItem", bsresponse);
                                                CommonUtility.Ballonmsg = string.Format(strResponse, "Sync Item");
                                                deleShowBallonIcon(null);

                                            }
                                            else
                                            {
                                                setmsgfoUnify(lstResponse, "Sync", "Item", "", ExtensionID);
                                                return null;
                                            }

                                        }
                                        else
                                        {
                                            setmsgfoUnify(null, "Sync", "Item", "Please check QuickBooks Connection.", ExtensionID);

                                            return null;
                                        }
                                        break;


                                    // Downloads customers from QuickBooks and uploads them in
                                    // batches under DownloadCustomer, so their BatchNumber counts
                                    // up from 1 rather than being forced to 0.
                                    case "DownloadCustomer":
                                        strPostMessageFor = "Download Customers";
                                        CommonUtility.Ballonmsg = string.Format(strdownloadmsg, "customers");
                                        deleShowBallonIcon(null);


                                        // The inactive, updated-only and date options come from
                                        // the request, and UtilityFunctions converts them so that
                                        // missing values reach the accounting call as plain
                                        // defaults.
                                        lstResponse = objAccpuntingController.DownloadCustomers(UtilityFunctions.ToBoolean(bsresponse.ISDownlaodInActiveData), UtilityFunctions.ToBoolean(bsresponse.IsDownloadUpdatedDataOnly), UtilityFunctions.ToStr(bsresponse.UpdatedDate));
                                        if (lstResponse != null && lstResponse.Count > 0)
                                        {
                                            if (lstResponse[0] == "0")
                                            {
                                                CommonUtility.Ballonmsg = string.Format(strError, "Customer", "Ralnoza");
                                                deleShowBallonIcon(null);

                                                List<UnifyDTO.Response.QBDCustomerResponse> OBjCustomer = (List<UnifyDTO.Response.QBDCustomerResponse>)lstResponse[2];
                                                // The updated-only flag is passed twice: once to
                                                // choose what to download and once to label the
                                                // uploaded envelopes.
                                                objmsg = PostCustomerToExtension(OBjCustomer, ExtensionID, "DownloadCustomer", bsresponse.RequestID, UtilityFunctions.ToBoolean(bsresponse.IsDownloadUpdatedDataOnly), bsresponse);
                                                CommonUtility.Ballonmsg = "Successfully posted Customer to Ralnoza.";
                                                deleShowBallonIcon(null);
                                            }
                                            else
                                            {
                                                setmsgfoUnify(lstResponse, "downloading", "customer", "", ExtensionID);
                                                return null;
                                            }
                                        }
                                        else
                                        {
                                            setmsgfoUnify(null, "downloading", "customer", "Please check QuickBooks Connection.", ExtensionID);

                                            return null;
                                        }
                                        break;


                                    // Downloads items, optionally for one inventory site, and
                                    // uploads them. A list with site details is sent in batches of
                                    // 50.
                                    case "DownloadItem":
                                        strPostMessageFor = "Downoading Items";
                                        CommonUtility.Ballonmsg = string.Format(strdownloadmsg, "Items");
                                        deleShowBallonIcon(null);

                                        // InventorySiteID is passed as a string; an empty value
                                        // goes through as an empty string.
                                        lstResponse = objAccpuntingController.DownloadAllItems(UtilityFunctions.ToBoolean(bsresponse.ISDownlaodInActiveData), UtilityFunctions.ToBoolean(bsresponse.IsDownloadUpdatedDataOnly), UtilityFunctions.ToStr(bsresponse.UpdatedDate), UtilityFunctions.ToStr(bsresponse.InventorySiteID));
                                        if (lstResponse != null && lstResponse.Count > 0)
                                        {
                                            if (lstResponse[0] == "0")
                                            {
                                                CommonUtility.Ballonmsg = string.Format(strError, "Items", "Ralnoza");
                                                deleShowBallonIcon(null);
                                                List<UnifyDTO.Response.QBDItemResponse> objCustomer = (List<UnifyDTO.Response.QBDItemResponse>)lstResponse[2];
                                                objmsg = PostItemToExtension(objCustomer, ExtensionID, "DownloadItem", bsresponse.RequestID, UtilityFunctions.ToBoolean(bsresponse.IsDownloadUpdatedDataOnly), bsresponse);

                                            }
                                            else
                                            {
                                                setmsgfoUnify(lstResponse, "downloading", "Items", "", ExtensionID);
                                                return null;
                                            }
                                        }
                                        else
                                        {
                                            setmsgfoUnify(null, "downloading", "Items", "Please check QuickBooks Connection.", ExtensionID);

                                            return null;
                                        }
                                        break;


                                    // Downloads the store configuration data and uploads it
                                    // through PostOtherDataToExtension, which always labels it
                                    // DownloadOtherData.
                                    case "DownloadOtherData":
                                        strPostMessageFor = "Downloading other data";
                                        CommonUtility.Ballonmsg = string.Format(strdownloadmsg, " Other data");
                                        deleShowBallonIcon(null);

                                        // Takes no options from the request.
                                        lstResponse = objAccpuntingController.DownloadConfigureStoreData();
                                        if (lstResponse != null && lstResponse.Count > 0)
                                        {
                                            if (lstResponse[0] == "0")
                                            {
                                                CommonUtility.Ballonmsg = string.Format(strError, "Other data", "Ralnoza");
                                                deleShowBallonIcon(null);
                                                List<UnifyDTO.Response.QBDOtherDataResponse> objCustomer = (List<UnifyDTO.Response.QBDOtherDataResponse>)lstResponse[2];
                                                objmsg = PostOtherDataToExtension(objCustomer, ExtensionID, bsresponse.RequestID, bsresponse);
                                            }
                                            else
                                            {
                                                setmsgfoUnify(lstResponse, "downloading", "Other data", "", ExtensionID);
                                                return null;
                                            }
                                        }
                                        else
                                        {
                                            setmsgfoUnify(null, "downloading", "Other data", " Please check QuickBooks Connection.", ExtensionID);

                                            return null;
                                        }
                                        break;


                                    // Same flow as the sales receipt case, except that the
                                    // "posting response" message is shown before the response is
                                    // actually posted.
                                    case "CreateInvoice":
                                        strPostMessageFor = "Creating invoice";
                                        objPostReqest = CommonUtility.convertJsonToObject<UnifyDTO.Request.QBDPostRequest>(bsresponse.RequestData);
                                        CommonUtility.Ballonmsg = string.Format(strError, "Invoice", "QuickBooks");
                                        deleShowBallonIcon(null);

                                        lstResponse = objAccpuntingController.PostToQuickBooks_Inovice(objPostReqest);

                                        if (lstResponse.Count > 0)
                                        {
                                            if (lstResponse[0] == "0")
                                            {
                                                CommonUtility.Ballonmsg = string.Format(strSuccess, "Invoice");
                                                deleShowBallonIcon(null);
                                                Lstresponse = (List<UnifyDTO.Response.QBDOrderTransactionResponse>)lstResponse[2];

                                                CommonUtility.Ballonmsg = string.Format(strResponse, "Invoice");
                                                deleShowBallonIcon(null);
                                                // Sent before the customer and item uploads, so the
                                                // transaction result reaches the server first.
                                                objmsg = PostTrsactionResonse(Lstresponse, ExtensionID, "CreateInvoice", bsresponse);

                                                listTemp = (Dictionary<string, UnifyDTO.Response.QBDCustomerResponse>)lstResponse[3];
                                                DictlistItem = (Dictionary<string, UnifyDTO.Response.QBDItemResponse>)lstResponse[4];

                                                List<UnifyDTO.Response.QBDCustomerResponse> listTemp2 = new List<UnifyDTO.Response.QBDCustomerResponse>(listTemp.Values);
                                                List<UnifyDTO.Response.QBDItemResponse> listItem = new List<UnifyDTO.Response.QBDItemResponse>(DictlistItem.Values);

                                                if (listTemp2 != null && listTemp2.Count > 0)
                                                {
                                                    CommonUtility.Ballonmsg = string.Format(strErrorPost, "customer");
                                                    deleShowBallonIcon(null);
                                                    objmsg = PostCustomerToExtension(listTemp2, ExtensionID, "CreateCustomer", bsresponse.RequestID, UtilityFunctions.ToBoolean(bsresponse.IsDownloadUpdatedDataOnly), bsresponse);
                                                }

                                                if (listItem != null && listItem.Count > 0)
                                                {
                                                    CommonUtility.Ballonmsg = string.Format(strErrorPost, "item");
                                                    deleShowBallonIcon(null);
                                                    bsresponse.TransactionType = 1;
                                                    objmsg = PostItemToExtension(listItem, ExtensionID, "CreateItem", bsresponse.RequestID, UtilityFunctions.ToBoolean(bsresponse.IsDownloadUpdatedDataOnly), bsresponse);
                                                }

                                            }
                                            else
                                            {
                                                setmsgfoUnify(lstResponse, "Posting", "Invoice", "", ExtensionID);

                                                return null;
                                            }

                                        }
                                        else
                                        {
                                            setmsgfoUnify(null, "Posting", "Invoice", " Please check QuickBooks Connection.", ExtensionID);

                                            return null;
                                        }
                                        break;

                                    // Purchase orders return one more dictionary than the sales
                                    // types: index 3 is customers, index 4 vendors and index 5
                                    // items. The vendors are uploaded last.
                                    case "CreatePurchaseOrder":
                                        strPostMessageFor = "Creating purchase order";
                                        objPostReqest = CommonUtility.convertJsonToObject<UnifyDTO.Request.QBDPostRequest>(bsresponse.RequestData);
                                        CommonUtility.Ballonmsg = string.Format(strError, "Purchase Order", "QuickBooks");
                                        deleShowBallonIcon(null);

                                        lstResponse = objAccpuntingController.PostToQuickBooks_PurhaseOrder(objPostReqest);

                                        if (lstResponse.Count > 0)
                                        {
                                            if (lstResponse[0] == "0")
                                            {
                                                CommonUtility.Ballonmsg = string.Format(strSuccess, "Purchase Order");
                                                deleShowBallonIcon(null);
                                                Lstresponse = (List<UnifyDTO.Response.QBDOrderTransactionResponse>)lstResponse[2];
                                                CommonUtility.Ballonmsg = string.Format(strResponse, "Purchase Order");
                                                deleShowBallonIcon(null);
                                                objmsg = PostTrsactionResonse(Lstresponse, ExtensionID, "CreatePurchaseOrder", bsresponse);

                                                // Reading index 4 as items here would fail the cast,
                                                // because for purchase orders index 4 holds the
                                                // vendor dictionary.
                                                listTemp = (Dictionary<string, UnifyDTO.Response.QBDCustomerResponse>)lstResponse[3];

                                                // Vendors created while posting the order go up
                                                // under CreateVendor, which forces BatchNumber 0 on
                                                // non-empty batches.
                                                Dictionary<string, UnifyDTO.Response.QBDVendorResponse> Tempvendorlist = (Dictionary<string, UnifyDTO.Response.QBDVendorResponse>)lstResponse[4];
                                                DictlistItem = (Dictionary<string, UnifyDTO.Response.QBDItemResponse>)lstResponse[5];

                                                List<UnifyDTO.Response.QBDCustomerResponse> listTemp2 = new List<UnifyDTO.Response.QBDCustomerResponse>(listTemp.Values);
                                                List<UnifyDTO.Response.QBDItemResponse> listItem = new List<UnifyDTO.Response.QBDItemResponse>(DictlistItem.Values);
                                                List<UnifyDTO.Response.QBDVendorResponse> listvendor = new List<UnifyDTO.Response.QBDVendorResponse>(Tempvendorlist.Values);

                                                if (listTemp2 != null && listTemp2.Count > 0)
                                                {
                                                    CommonUtility.Ballonmsg = string.Format(strErrorPost, "customer");
                                                    deleShowBallonIcon(null);
                                                    objmsg = PostCustomerToExtension(listTemp2, ExtensionID, "CreateCustomer", bsresponse.RequestID, UtilityFunctions.ToBoolean(bsresponse.IsDownloadUpdatedDataOnly), bsresponse);
                                                }

                                                if (listItem != null && listItem.Count > 0)
                                                {
                                                    CommonUtility.Ballonmsg = string.Format(strErrorPost, "item");
                                                    deleShowBallonIcon(null);
                                                    bsresponse.TransactionType = 1;
                                                    objmsg = PostItemToExtension(listItem, ExtensionID, "CreateItem", bsresponse.RequestID, UtilityFunctions.ToBoolean(bsresponse.IsDownloadUpdatedDataOnly), bsresponse);
                                                }
                                                if (listvendor != null && listvendor.Count > 0)
                                                {
                                                    CommonUtility.Ballonmsg = string.Format(strErrorPost, "Vendor");
                                                    deleShowBallonIcon(null);
                                                    // The last upload made, so its DTO is the one kept
                                                    // in objmsg.
                                                    objmsg = PostVendorToExtension(listvendor, ExtensionID, "CreateVendor", bsresponse.RequestID, bsresponse);
                                                }

                                            }
                                            else
                                            {
                                                setmsgfoUnify(lstResponse, "Posting", "Purchase Order", "", ExtensionID);
                                                return null;
                                            }
                                        }
                                        else
                                        {
                                            setmsgfoUnify(null, "Posting", "Purchase Order", " Please check QuickBooks Connection.", ExtensionID);

                                            return null;
                                        }
                                        break;


                                    // Calls the disconnect sender; its DTO is discarded and objmsg
                                    // is not changed.
                                    case "DisconnectQuickBooks":

                                        // The incoming RequestID is reused so the server can match
                                        // the disconnect reply to its request.
                                        DisconnectFromUnify(ExtensionID, bsresponse.RequestID);
                                        // The message is set to the method name itself after the
                                        // disconnect post, whether or not that post succeeded.
                                        CommonUtility.Ballonmsg = "DisconnectQuickBooks";
                                        deleShowBallonIcon(null);
                                        break;
                                    // Unlike most cases, this one leaves strPostMessageFor
                                    // unchanged and never returns null on failure. A failed
                                    // open-transaction call only shows a message, and the pull
                                    // continues with the next request.
                                    case "OpenTransaction":
                                        objPostReqest = CommonUtility.convertJsonToObject<UnifyDTO.Request.QBDPostRequest>(bsresponse.RequestData);
                                        CommonUtility.Ballonmsg = string.Format(strError, "Open Transaction", "QuickBooks");
                                        deleShowBallonIcon(null);

                                        // Only the status at index 0 is used; no data from the
                                        // result is uploaded.
                                        lstResponse = objAccpuntingController.OpenTransaction(objPostReqest);

                                        if (lstResponse.Count > 0)
                                        {
                                            if (UtilityFunctions.ToStr(lstResponse[0]) == "0")
                                            {
                                                CommonUtility.Ballonmsg = string.Format(strSuccess, "Open Transaction");
                                                deleShowBallonIcon(null);
                                                objmsg = PostOpenTransactionResonse(ExtensionID, "OpenTransaction", bsresponse);

                                            }
                                            else
                                            {
                                                // Failure here is shown locally and not reported to
                                                // the server, and no pending row is stored.
                                                CommonUtility.Ballonmsg = string.Format(strErrortoPost, "Open Transaction", "QuickBooks");
                                                deleShowBallonIcon(null);
                                            }
                                        }
                                        else
                                        {
                                            CommonUtility.Ballonmsg = string.Format(strErrortoPost, "Open Transaction", "QuickBooks") + "Please check QuickBooks Connection.";
                                            deleShowBallonIcon(null);
                                        }
                                        break;

                                    // Checks the QuickBooks connection with the settings stored in
                                    // CommonUtility and, if connected, reports the company's
                                    // preferences and details through ConnectToQuickBooks.
                                    case "ConnectToQuickBook":
                                        bool isSalesTaxEnable = false;
                                        bool IstrackInventoryEnable = false;


                                        AccountingSoftwareDTO objAccountingSoftware = new AccountingSoftwareDTO();
                                        string SelectedCompanyFile = ""; int QBVersion = 0;
                                        // For BaseVersion 6 the POS version number is used and no
                                        // connection type or AuthFlag is set; for other values
                                        // QBVersion stays 0 while the connection type and AuthFlag
                                        // are filled in.
                                        if (UtilityFunctions.ToInt(CommonUtility.BaseVersion) == 6) //// For POS part
                                        {
                                            SelectedCompanyFile = CommonUtility.CompanyFileName;
                                            QBVersion = CommonUtility.VersionPOS;
                                        }
                                        else
                                        {
                                            SelectedCompanyFile = CommonUtility.CompanyFileName;
                                            objAccountingSoftware.ENConnectionType = CommonUtility.ENConnectionType;
                                            objAccountingSoftware.AuthFlag = UtilityFunctions.ToBoolean(CommonUtility.AuthFlag);
                                        }

                                        // BaseVersion and CompanyFileMode arrive as text and are
                                        // converted with UtilityFunctions.ToInt.
                                        objAccountingSoftware.BaseVersion = UtilityFunctions.ToInt(CommonUtility.BaseVersion);
                                        objAccountingSoftware.CompanyFileName = SelectedCompanyFile;
                                        objAccountingSoftware.ServerName = CommonUtility.ServerName;
                                        // 0 unless the POS branch above set it.
                                        objAccountingSoftware.Version = QBVersion;
                                        objAccountingSoftware.CompanyFileMode = UtilityFunctions.ToInt(CommonUtility.CompanyFileMode);


                                        AccountingController objAccountingController = new AccountingController();
                                        // A new controller is created here instead of reusing the
                                        // one held for the pull.
                                        ArrayList objResponse = objAccountingController.CheckConnection(objAccountingSoftware);
                                        // Index 0 must render as "True" or "False"; any other text
                                        // throws FormatException, and an empty list throws on the
                                        // index. Both are caught by the per-request catch.
                                        bool flagconnected = Convert.ToBoolean(objResponse[0].ToString());

                                        // Not connected: only a local message is shown and nothing
                                        // is sent to the server.
                                        if (flagconnected == false)
                                        {
                                            CommonUtility.Ballonmsg = string.Format(strErrortoPost, "Connect", "");
                                            deleShowBallonIcon(null);
                                        }
                                            
                                        else if (flagconnected == true && objResponse.Count >= 6)
                                        {
                                            // With six or more entries, index 3 holds the
                                            // sales-tax flag, index 4 the inventory-tracking flag
                                            // and index 5 the company details.
                                            isSalesTaxEnable = UtilityFunctions.ToBoolean(objResponse[3]);
                                            IstrackInventoryEnable = UtilityFunctions.ToBoolean(objResponse[4]);
                                            // A direct cast; a different type at index 5 throws
                                            // InvalidCastException.
                                            UnifyDTO.Request.CompanyDetails objComapnydetails = (UnifyDTO.Request.CompanyDetails)objResponse[5];
                                            CommonUtility.Ballonmsg = "Successfully connected to QUickBooks";
                                            deleShowBallonIcon(null);
                                            ConnectToQuickBooks(ExtensionID, false, isSalesTaxEnable, IstrackInventoryEnable, objComapnydetails);
                                        }
                                        else if (flagconnected == true && objResponse.Count >= 5)
                                        {
                                            // Exactly five entries: the preferences are present
                                            // but the company details are missing, so null is
                                            // sent, which ConnectToQuickBooks replaces with an
                                            // empty object.
                                            isSalesTaxEnable = UtilityFunctions.ToBoolean(objResponse[3]);

                                            IstrackInventoryEnable = UtilityFunctions.ToBoolean(objResponse[4]);
                                            CommonUtility.Ballonmsg = "Successfully connected to QuickBooks, but error while getting Company details";
                                            deleShowBallonIcon(null);
                                            ConnectToQuickBooks(ExtensionID, false, isSalesTaxEnable, IstrackInventoryEnable, null);

                                        }
                                        else if (flagconnected == true)
                                        {
                                            // Connected but with fewer than five entries: both
                                            // preferences stay false and are reported as false.
                                            CommonUtility.Ballonmsg = "Successfully connected to QUickBooks, but error while getting sales tax and inventory preferences";
                                            deleShowBallonIcon(null);
                                            ConnectToQuickBooks(ExtensionID, false, isSalesTaxEnable, IstrackInventoryEnable, null);
                                        }

                                        break;


                                    // Same result layout as the bill case; the deletion outcome at
                                    // index 2 is sent back through PostTrsactionResonse under
                                    // DeleteTransaction.
                                    case "DeleteTransaction":

                                        objPostReqest = CommonUtility.convertJsonToObject<UnifyDTO.Request.QBDPostRequest>(bsresponse.RequestData);
                                        CommonUtility.Ballonmsg = string.Format(strError, "Delete Transaction", "QuickBooks");
                                        deleShowBallonIcon(null);

                                        // A null or empty result is treated as a connection
                                        // problem and stops the pull.
                                        lstResponse = objAccpuntingController.Deletetransaction(objPostReqest);

                                        if (lstResponse != null && lstResponse.Count > 0)
                                        {
                                            if (lstResponse[0] == "0")
                                            {
                                                CommonUtility.Ballonmsg = string.Format(strSuccess, "Delete transaction");
                                                deleShowBallonIcon(null);

                                                Lstresponse = (List<UnifyDTO.Response.QBDOrderTransactionResponse>)lstResponse[2];
                                                objmsg = PostTrsactionResonse(Lstresponse, ExtensionID, "DeleteTransaction", bsresponse);
                                                CommonUtility.Ballonmsg = string.Format(strResponse, "Transaction");
                                                deleShowBallonIcon(null);

                                            }
                                            else
                                            {
                                                setmsgfoUnify(lstResponse, "Delete", "transaction", "", ExtensionID);
                                                return null;
                                            }

                                        }
                                        else
                                        {
                                            setmsgfoUnify(null, "Delete", "transaction", " Please check QuickBooks Connection.", ExtensionID);
                                            return null;
                                        }

                                        break;

                                    // An upgrade requested by the server: the upgrade request is
                                    // published without touching the local "Upgrade" handshake
                                    // row.
                                    case "UpgradeRequest":


                                        // Replaces whatever upgrade request an earlier pull or the
                                        // first-request check left.
                                        upgradeRequest = null;
                                        upgradeRequest = new UpgradeRequest();
                                        upgradeRequest.DownloadURL = bsresponse.AppURL;
                                        upgradeRequest.UnifyVersion = bsresponse.AppVersion;
                                        upgradeRequest.UpgradeDate = DateTime.Now.ToString("MM/dd/yyyy");
                                        CommonUtility.Ballonmsg = "UpgradeRequest";
                                        deleShowBallonIcon(null);

                                        break;

                                    // Account creation returns a ResponseStatusDTO rather than an
                                    // ArrayList: StatusCode 0 means success and Data holds the
                                    // created accounts.
                                    case "CreateAccount":

                                        strPostMessageFor = "Creating Account";
                                        objPostReqest = CommonUtility.convertJsonToObject<UnifyDTO.Request.QBDPostRequest>(bsresponse.RequestData);
                                        CommonUtility.Ballonmsg = string.Format(strError, "Account", "QuickBooks");
                                        deleShowBallonIcon(null);

                                        // A null result, or a non-zero StatusCode, takes the
                                        // failure branch.
                                        UnifyDTO.Common.ResponseStatusDTO Acctresponsestatus = objAccpuntingController.PostToQuickBooks_Account(objPostReqest);

                                        if (Acctresponsestatus != null && Acctresponsestatus.StatusCode == 0)
                                        {
                                            CommonUtility.Ballonmsg = string.Format(strSuccess, "Account");
                                            deleShowBallonIcon(null);

                                            // Data must be a list of QBDOtherDataResponse, or this
                                            // cast throws.
                                            List<UnifyDTO.Response.QBDOtherDataResponse> lstAccounts = (List<UnifyDTO.Response.QBDOtherDataResponse>)Acctresponsestatus.Data;
                                            objmsg = PostAccountToExtension(lstAccounts, ExtensionID, "CreateAccount", bsresponse);
                                            CommonUtility.Ballonmsg = string.Format(strResponse, "Account");
                                            deleShowBallonIcon(null);
                                        }
                                        else
                                        {
                                            // An ArrayList is built in the layout setmsgfoUnify
                                            // expects, with the status message at index 2, so a
                                            // message equal to one of the known connection codes
                                            // maps to its fixed text. A null result gives null
                                            // entries.
                                            setmsgfoUnify(new ArrayList { Acctresponsestatus?.StatusCode, "", Acctresponsestatus?.Message }, "Posting", "Account", "", ExtensionID);
                                            return null;
                                        }

                                        break;

                                    // Same ResponseStatusDTO contract as CreateAccount, but the
                                    // results go back through PostTrsactionResonse, so a failed
                                    // delivery is stored for retry.
                                    case "CreateJournal":

                                        strPostMessageFor = "Creating Journal Transaction";
                                        objPostReqest = CommonUtility.convertJsonToObject<UnifyDTO.Request.QBDPostRequest>(bsresponse.RequestData);
                                        CommonUtility.Ballonmsg = string.Format(strError, "Journal", "QuickBooks");
                                        deleShowBallonIcon(null);

                                        UnifyDTO.Common.ResponseStatusDTO Journalresponsestatus = objAccpuntingController.PostToQuickBooks_JounralTransaction(objPostReqest);

                                        if (Journalresponsestatus != null && Journalresponsestatus.StatusCode == 0)
                                        {
                                            CommonUtility.Ballonmsg = string.Format(strSuccess, "Journal Transaction");
                                            deleShowBallonIcon(null);

                                            // Data must be a list of transaction results for this
                                            // cast to succeed.
                                            List<UnifyDTO.Response.QBDOrderTransactionResponse> lstTransaction = (List<UnifyDTO.Response.QBDOrderTransactionResponse>)Journalresponsestatus.Data;
                                            objmsg = PostTrsactionResonse(lstTransaction, ExtensionID, "CreateJournal", bsresponse);
                                            CommonUtility.Ballonmsg = string.Format(strResponse, "Journal Transaction");
                                            deleShowBallonIcon(null);
                                        }
                                        else
                                        {
                                            // Builds the same three-entry ArrayList as the account
                                            // case for setmsgfoUnify.
                                            setmsgfoUnify(new ArrayList { Journalresponsestatus?.StatusCode, "", Journalresponsestatus?.Message }, "Posting", "Journal Transaction", "", ExtensionID);
                                            return null;
                                        }
                                        break;

                                }



                            }

                            catch (Exception ex)
                            {
                                // Releases the workflow semaphore before reporting, then logs the
                                // exception; the loop continues with the next request.
                                UnifyUtility.ApplicationEnvironment.ReleaseWorkflowSemaphore();
                                // Uses the label of whichever case last set strPostMessageFor.
                                CommonUtility.Ballonmsg = "Error while " + strPostMessageFor + ". Please check error log for more details";
                                deleShowBallonIcon(null);
                                if (ex.InnerException != null && ex.InnerException.Message != "")
                                {
                                    objmsg.Message = ex.InnerException.Message;
                                }
                                else
                                {
                                    objmsg.Message = ex.Message;
                                }
                                LogManager.GetLogger().Exception(ex);
                            }


                        }

                        // The first request's RemainingRequestCount tells whether the server still
                        // holds queued requests. A positive value starts another pull recursively
                        // on the same thread, which re-enters RequestLock, and the result of that
                        // pull is discarded. Example: with 3 remaining, pulls repeat until the
                        // server reports 0 or a pull ends early.
                        if (UtilityFunctions.ToInt(objlstReqest[0].RemainingRequestCount) > 0)
                        {

                            if (objlstReqest != null)
                            {
                                // Clears this pull's list before recursing, so only one pull's
                                // requests are held at a time.
                                objlstReqest.Clear();
                                objlstReqest = null;
                            }
                            // The recursion happens inside the lock and the outer try, so its
                            // exceptions are caught by its own handlers; each level adds a stack
                            // frame.
                            GetReqest(ClientID, ExtensionID);
                        }
                    }

                }
                catch (Exception ex)
                {
                    // Only failures outside the per-request loop body reach this catch, such as
                    // fetching or parsing the request list.
                    UnifyUtility.ApplicationEnvironment.ReleaseWorkflowSemaphore();
                    if (ex.InnerException != null && ex.InnerException.Message != "")
                    {
                        objmsg.Message = ex.InnerException.Message;
                    }
                    else
                    {
                        objmsg.Message = ex.Message;
                    }
                    LogManager.GetLogger().Exception(ex);
                }
                finally
                {
                    // Runs on every exit path, including the early null returns, so the parsed
                    // request list is always dropped.
                    if (objlstReqest != null)
                    {
                        objlstReqest.Clear();
                        objlstReqest = null;
                    }
                }

                // Returns the DTO from the last response or upload made in this pull, or one
                // carrying an error message.
                return objmsg;
            }
        }
        /// <summary>
        /// ConnectToQuickBooks
        /// </summary>
        /// <param name="ExtensionID"></param>
        /// <param name="QBChanged"></param>
        /// <param name="isSalesTaxEnable"></param>
        /// <param name="IstrackInventoryEnable"></param>
        /// <param name="companydetails"></param>
        /// <returns></returns>
        public MessageDTO ConnectToQuickBooks(int ExtensionID, bool QBChanged, bool isSalesTaxEnable, bool IstrackInventoryEnable, UnifyDTO.Request.CompanyDetails companydetails)
        {
            // Reports the current QuickBooks connection settings and preferences to the server in
            // one ConnectToQuickBook envelope. Status is true only when a reply with Status true
            // arrives.
            UnifyDTO.Response.QBDDetailResponse objQBDDetailResponce = null;
            MessageDTO objmsgdto = null;
            UnifyResponse UnifyResp = null;
            Extension objExtension = null;

            try
            {
                objmsgdto = new MessageDTO();
                // Most fields are copied from CommonUtility; only QBChanged, the two preference
                // flags and the company details come from the arguments.
                objQBDDetailResponce = new UnifyDTO.Response.QBDDetailResponse();
                objQBDDetailResponce.AuthFlag = CommonUtility.AuthFlag;
                objQBDDetailResponce.QBChanged = QBChanged;
                objQBDDetailResponce.CompanyVersion = CommonUtility.BaseVersion;
                objQBDDetailResponce.CompanyFileMode = CommonUtility.CompanyFileMode;
                objQBDDetailResponce.CompanyName = CommonUtility.CompanyFileName;
                objQBDDetailResponce.ENConnectionType = CommonUtility.ENConnectionType;
                objQBDDetailResponce.IsStoreEnable = CommonUtility.IsStoreEnable;
                objQBDDetailResponce.POSStoreNo = CommonUtility.POSStoreNo;
                objQBDDetailResponce.QBVersion = CommonUtility.BaseVersion;
                objQBDDetailResponce.ServerName = CommonUtility.ServerName;
                objQBDDetailResponce.VersionPOS = CommonUtility.VersionPOS;
                objQBDDetailResponce.IsSalesTaxEnable = isSalesTaxEnable;
                objQBDDetailResponce.IsInventoryItemEnable = IstrackInventoryEnable;
                objQBDDetailResponce.VersionPOS = CommonUtility.VersionPOS;
                // A null argument becomes an empty CompanyDetails, so the reads of HomeCurrency
                // and IsMulticurrencyON below never dereference null.
                objQBDDetailResponce.CompanyDetails = companydetails != null ? companydetails : new UnifyDTO.Request.CompanyDetails();


                ExtensionResponse obj = new ExtensionResponse();

                // Each chained assignment sets the value both on the envelope and in the detail
                // object. They must run before the detail object is serialized below, or the
                // payload would lack the currency fields.
                obj.BaseCurrency = objQBDDetailResponce.BaseCurrency = objQBDDetailResponce.CompanyDetails.HomeCurrency;
                obj.IsMultiCurrencyEnable = objQBDDetailResponce.IsMultiCurrencyEnable = UtilityFunctions.ToBoolean(objQBDDetailResponce.CompanyDetails.IsMulticurrencyON);
                obj.ClientID = CommonUtility.ClientID;                
                obj.MethodName = "ConnectToQuickBook";
                obj.IsCompress_New = ShouldEncrptAndCompress;
                // The detail object is compressed as the payload; the envelope repeats currency
                // and multicurrency as plain fields.
                obj.RequestData = CommonUtility.Compress(CommonUtility.covertObjectToJson(objQBDDetailResponce));
                // Always a new ID, since this report is not tied to any incoming request.
                obj.RequestID = GetRequestID();
                obj.ISFromRN = IsRN;

                if (objExtension == null)
                {
                    objExtension = ExtensionFactory.Create(ExtensionID);
                }

                string request = CommonUtility.covertObjectToJson(obj);
                // Goes through the transaction channel, but no pending row is stored if it fails.
                UnifyResp = objExtension.PostTrasactionToExtension(request);



                // A null reply is the only case that gets an explanatory message; a reply with
                // Status false leaves Status false and Message empty.
                if (UnifyResp == null)
                {
                    objmsgdto.Status = false;
                    objmsgdto.Message = "Unable to Connect to Ralnoza";
                }
                else
                {
                    // Status is set only on success; it starts false in a new MessageDTO.
                    if (UnifyResp.Status == true)
                        objmsgdto.Status = true;
                }
            }
            catch (Exception ex)
            {
                if (ex.InnerException != null && ex.InnerException.Message != "")
                {
                    objmsgdto.Message = ex.InnerException.Message;
                }
                else
                {
                    objmsgdto.Message = ex.Message;
                }
                // Unlike the post helpers, this catch also logs the exception.
                LogManager.GetLogger().Exception(ex);
            }
            // The DTO is created at the start of the try, so it is non-null on every path.
            return objmsgdto;
        }

        /// <summary>
        /// Create Conslidate Invoice
        /// </summary>
        /// <param name="request"></param>
        /// <param name="lstResponse"></param>
        /// <param name="objAccpuntingController"></param>
        /// <param name="lstresponse"></param>
        /// <param name="objmsg"></param>
        /// <param name="ExtensionID"></param>
        /// <param name="bsresponse"></param>
        /// <param name="listTemp"></param>
        /// <param name="DictlistItem"></param>
        /// <returns></returns>
        private bool CreateConslidateInvoice(string request, ArrayList lstResponse, AccountingController objAccpuntingController, List<UnifyDTO.Response.QBDOrderTransactionResponse> lstresponse, ref MessageDTO objmsg, int ExtensionID, ExtensionResponse bsresponse, Dictionary<string, UnifyDTO.Response.QBDCustomerResponse> listTemp, Dictionary<string, UnifyDTO.Response.QBDItemResponse> DictlistItem)
        {
            // Posts a complete, merged consolidated invoice and reports the results. Unlike the
            // plain invoice case, it also attaches the created items and customers to the first
            // transaction result before sending it. It returns false after reporting a QuickBooks
            // failure, and rethrows any exception after logging it so that GetReqest's per-request
            // catch handles it.
            bool flag = true;

            try
            {


                // request is either a single batch already holding every line or the merged JSON
                // built by prepareandpostconsolidationrequestInvoice.
                UnifyDTO.Request.QBDPostRequest objPostReqest = CommonUtility.convertJsonToObject<UnifyDTO.Request.QBDPostRequest>(request);
                CommonUtility.Ballonmsg = string.Format(strError, "Invoice", "QuickBooks");
                deleShowBallonIcon(null);

                // The ArrayList and list parameters are reassigned locally and the caller's variables
                // are not updated; only objmsg, passed by ref, goes back to the caller.
                lstResponse = objAccpuntingController.PostToQuickBooks_Inovice(objPostReqest);

                // An empty result is reported as a connection problem and returns false.
                if (lstResponse.Count > 0)
                {
                    if (UtilityFunctions.ToStr(lstResponse[0]) == "0")
                    {
                        CommonUtility.Ballonmsg = string.Format(strSuccess, "Invoice");
                        deleShowBallonIcon(null);
                        lstresponse = (List<UnifyDTO.Response.QBDOrderTransactionResponse>)lstResponse[2];

                        CommonUtility.Ballonmsg = string.Format(strResponse, "Invoice");
                        deleShowBallonIcon(null);

                        listTemp = (Dictionary<string, UnifyDTO.Response.QBDCustomerResponse>)lstResponse[3];
                        DictlistItem = (Dictionary<string, UnifyDTO.Response.QBDItemResponse>)lstResponse[4];

                        List<UnifyDTO.Response.QBDCustomerResponse> listTemp2 = new List<UnifyDTO.Response.QBDCustomerResponse>(listTemp.Values);
                        List<UnifyDTO.Response.QBDItemResponse> listItem = new List<UnifyDTO.Response.QBDItemResponse>(DictlistItem.Values);

                        // Attaching the lists to element 0 lets the server receive the created
                        // items and customers in the same reply as the consolidated transaction.
                        if (listItem != null && listItem.Count > 0 && lstresponse[0] != null)
                        {
                            lstresponse[0].CreatedItemList = listItem;
                        }

                        if (listTemp2 != null && listTemp2.Count > 0 && lstresponse[0] != null)
                        {
                            lstresponse[0].CreatedCustomerList = listTemp2;
                        }
                        // Sent under the _Consolidate method name, so the server can tell a merged
                        // transaction from a plain one.
                        objmsg = PostTrsactionResonse(lstresponse, ExtensionID, "CreateInvoice_Consolidate", bsresponse);

                        // The customers and items are still uploaded separately after the
                        // consolidated reply, so they appear both attached to the transaction and
                        // in their own upload envelopes.
                        if (listTemp2 != null && listTemp2.Count > 0)
                        {
                            CommonUtility.Ballonmsg = string.Format(strErrorPost, "customer");
                            deleShowBallonIcon(null);
                            objmsg = PostCustomerToExtension(listTemp2, ExtensionID, "CreateCustomer", bsresponse.RequestID, UtilityFunctions.ToBoolean(bsresponse.IsDownloadUpdatedDataOnly), bsresponse);
                        }

                        if (listItem != null && listItem.Count > 0)
                        {
                            CommonUtility.Ballonmsg = string.Format(strErrorPost, "item");
                            deleShowBallonIcon(null);
                            bsresponse.TransactionType = 1;
                            objmsg = PostItemToExtension(listItem, ExtensionID, "CreateItem", bsresponse.RequestID, UtilityFunctions.ToBoolean(bsresponse.IsDownloadUpdatedDataOnly), bsresponse);
                        }
                    }
                    else
                    {
                        // QuickBooks refused the invoice: the error is reported and false makes
                        // GetReqest stop the pull.
                        setmsgfoUnify(lstResponse, "Posting", "Invoice", "", ExtensionID);
                        flag = false;
                    }
                }
                else
                {
                    setmsgfoUnify(null, "Posting", "Invoice", " Please check QuickBooks Connection.", ExtensionID);
                    flag = false;
                }
            }
            catch (Exception ex)
            {
                // Logs the exception here as well as in GetReqest's catch, so it appears in the
                // log twice.
                LogManager.GetLogger().Exception(ex);
                throw ex;
            }
            // Stays true on success, including when there were no customers or items to upload.
            return flag;
        }


        /// <summary>
        /// Create Conslidate Sales Receipt
        /// </summary>
        /// <param name="request"></param>
        /// <param name="lstResponse"></param>
        /// <param name="objAccpuntingController"></param>
        /// <param name="lstresponse"></param>
        /// <param name="objmsg"></param>
        /// <param name="ExtensionID"></param>
        /// <param name="bsresponse"></param>
        /// <param name="listTemp"></param>
        /// <param name="DictlistItem"></param>
        /// <returns></returns>
        private bool CreateConslidateSalesReceipt(string request, ArrayList lstResponse, AccountingController objAccpuntingController, List<UnifyDTO.Response.QBDOrderTransactionResponse> lstresponse, ref MessageDTO objmsg, int ExtensionID, ExtensionResponse bsresponse, Dictionary<string, UnifyDTO.Response.QBDCustomerResponse> listTemp, Dictionary<string, UnifyDTO.Response.QBDItemResponse> DictlistItem)
        {
            // Counterpart of CreateConslidateInvoice for sales receipts, with the same steps,
            // index layout and return contract, posting under CreateSalesReceipt_Consolidate.
            bool flag = true;
            try
            {


                UnifyDTO.Request.QBDPostRequest objPostReqest = CommonUtility.convertJsonToObject<UnifyDTO.Request.QBDPostRequest>(request);
                CommonUtility.Ballonmsg = string.Format(strError, "SalesReceipt", "QuickBooks");
                deleShowBallonIcon(null);

                // Replaces the local copy of the ArrayList only; the caller's variable keeps its
                // old value.
                lstResponse = objAccpuntingController.PostToQuickBooks_SalesRecipt(objPostReqest);

                if (lstResponse.Count > 0)
                {
                    if (lstResponse[0] == "0")
                    {
                        CommonUtility.Ballonmsg = string.Format(strSuccess, "SalesReceipt");
                        deleShowBallonIcon(null);

                        lstresponse = (List<UnifyDTO.Response.QBDOrderTransactionResponse>)lstResponse[2];
                        CommonUtility.Ballonmsg = string.Format(strResponse, "SalesReceipt");
                        deleShowBallonIcon(null);

                      

                        listTemp = (Dictionary<string, UnifyDTO.Response.QBDCustomerResponse>)lstResponse[3];
                        DictlistItem = (Dictionary<string, UnifyDTO.Response.QBDItemResponse>)lstResponse[4];

                        List<UnifyDTO.Response.QBDCustomerResponse> listTemp2 = new List<UnifyDTO.Response.QBDCustomerResponse>(listTemp.Values);
                        List<UnifyDTO.Response.QBDItemResponse> listItem = new List<UnifyDTO.Response.QBDItemResponse>(DictlistItem.Values);

                        if (listItem != null && listItem.Count > 0 && lstresponse[0] != null)
                        {
                            lstresponse[0].CreatedItemList = listItem;
                        }

                        if (listTemp2 != null && listTemp2.Count > 0 && lstresponse[0] != null)
                        {
                            lstresponse[0].CreatedCustomerList = listTemp2;
                        }
                        // The created lists have already been attached to element 0 of the results
                        // at this point.
                        objmsg = PostTrsactionResonse(lstresponse, ExtensionID, "CreateSalesReceipt_Consolidate", bsresponse);
                        lstresponse = (List<UnifyDTO.Response.QBDOrderTransactionResponse>)lstResponse[2];
                        if (listTemp2 != null && listTemp2.Count > 0)
                        {
                            CommonUtility.Ballonmsg = string.Format(strErrorPost, "customer");
                            deleShowBallonIcon(null);
                            objmsg = PostCustomerToExtension(listTemp2, ExtensionID, "CreateCustomer", bsresponse.RequestID, UtilityFunctions.ToBoolean(bsresponse.IsDownloadUpdatedDataOnly), bsresponse);
                        }

                        if (listItem != null && listItem.Count > 0)
                        {
                            CommonUtility.Ballonmsg = string.Format(strErrorPost, "item");
                            deleShowBallonIcon(null);
                            bsresponse.TransactionType = 1;
                            objmsg = PostItemToExtension(listItem, ExtensionID, "CreateItem", bsresponse.RequestID, UtilityFunctions.ToBoolean(bsresponse.IsDownloadUpdatedDataOnly), bsresponse);
                        }
                    }
                    else
                    {
                        setmsgfoUnify(lstResponse, "Posting", "Sales Receipt", "", ExtensionID);
                        flag = false;
                    }
                }
                else
                {
                    setmsgfoUnify(null, "Posting", "Sales Receipt", " Please check QuickBooks Connection.", ExtensionID);
                    flag = false;
                }
            }
            catch (Exception ex)
            {
                // Logged here and rethrown to the per-request catch in GetReqest.
                LogManager.GetLogger().Exception(ex);
                throw ex;
            }
            return flag;
        }

        /// <summary>
        /// Create Conslidate Sales Order
        /// </summary>
        /// <param name="request"></param>
        /// <param name="lstResponse"></param>
        /// <param name="objAccpuntingController"></param>
        /// <param name="lstresponse"></param>
        /// <param name="objmsg"></param>
        /// <param name="ExtensionID"></param>
        /// <param name="bsresponse"></param>
        /// <param name="listTemp"></param>
        /// <param name="DictlistItem"></param>
        /// <returns></returns>
        private bool CreateConslidateSalesOrder(string request, ArrayList lstResponse, AccountingController objAccpuntingController, List<UnifyDTO.Response.QBDOrderTransactionResponse> lstresponse, ref MessageDTO objmsg, int ExtensionID, ExtensionResponse bsresponse, Dictionary<string, UnifyDTO.Response.QBDCustomerResponse> listTemp, Dictionary<string, UnifyDTO.Response.QBDItemResponse> DictlistItem)
        {
            // Counterpart of CreateConslidateInvoice for sales orders, posting under
            // CreateSalesOrder_Consolidate with the same false-on-refusal contract.
            bool flag = true;
            try
            {


                UnifyDTO.Request.QBDPostRequest objPostReqest = CommonUtility.convertJsonToObject<UnifyDTO.Request.QBDPostRequest>(request);
                CommonUtility.Ballonmsg = string.Format(strError, "SalesOrder", "QuickBooks");
                deleShowBallonIcon(null);

                lstResponse = objAccpuntingController.PostToQuickBooks_SalesOrder(objPostReqest);

                if (lstResponse.Count > 0)
                {
                    if (lstResponse[0] == "0")
                    {
                        CommonUtility.Ballonmsg = string.Format(strSuccess, "SalesOrder");
                        deleShowBallonIcon(null);

                        lstresponse = (List<UnifyDTO.Response.QBDOrderTransactionResponse>)lstResponse[2];
                        CommonUtility.Ballonmsg = string.Format(strResponse, "SalesOrder");
                        deleShowBallonIcon(null);

                       

                        listTemp = (Dictionary<string, UnifyDTO.Response.QBDCustomerResponse>)lstResponse[3];
                        DictlistItem = (Dictionary<string, UnifyDTO.Response.QBDItemResponse>)lstResponse[4];

                        List<UnifyDTO.Response.QBDCustomerResponse> listTemp2 = new List<UnifyDTO.Response.QBDCustomerResponse>(listTemp.Values);
                        List<UnifyDTO.Response.QBDItemResponse> listItem = new List<UnifyDTO.Response.QBDItemResponse>(DictlistItem.Values);

                        if (listItem != null && listItem.Count > 0 && lstresponse[0] != null)
                        {
                            lstresponse[0].CreatedItemList = listItem;
                        }

                        if (listTemp2 != null && listTemp2.Count > 0 && lstresponse[0] != null)
                        {
                            lstresponse[0].CreatedCustomerList = listTemp2;
                        }
                        // Sent before the separate customer and item uploads, as in the other
                        // consolidated variants.
                        objmsg = PostTrsactionResonse(lstresponse, ExtensionID, "CreateSalesOrder_Consolidate", bsresponse);
                        lstresponse = (List<UnifyDTO.Response.QBDOrderTransactionResponse>)lstResponse[2];
                        if (listTemp2 != null && listTemp2.Count > 0)
                        {
                            CommonUtility.Ballonmsg = string.Format(strErrorPost, "customer");
                            deleShowBallonIcon(null);
                            objmsg = PostCustomerToExtension(listTemp2, ExtensionID, "CreateCustomer", bsresponse.RequestID, UtilityFunctions.ToBoolean(bsresponse.IsDownloadUpdatedDataOnly), bsresponse);
                        }

                        if (listItem != null && listItem.Count > 0)
                        {
                            CommonUtility.Ballonmsg = string.Format(strErrorPost, "item");
                            deleShowBallonIcon(null);
                            bsresponse.TransactionType = 1;
                            objmsg = PostItemToExtension(listItem, ExtensionID, "CreateItem", bsresponse.RequestID, UtilityFunctions.ToBoolean(bsresponse.IsDownloadUpdatedDataOnly), bsresponse);
                        }
                    }
                    else
                    {
                        setmsgfoUnify(lstResponse, "Posting", "Sales Order", "", ExtensionID);
                        flag = false;
                    }

                }
                else
                {

                    // An empty accounting result is reported with the connection hint and returns
                    // false.
                    setmsgfoUnify(null, "Posting", "Sales Order", " Please check QuickBooks Connection.", ExtensionID);

                    flag = false;
                }

            }
            catch (Exception ex)
            {
                LogManager.GetLogger().Exception(ex);
                throw ex;
            }
            return flag;
        }

        /// <summary>
        /// Create Conslidate CreditMemo
        /// </summary>
        /// <param name="request"></param>
        /// <param name="lstResponse"></param>
        /// <param name="objAccpuntingController"></param>
        /// <param name="lstresponse"></param>
        /// <param name="objmsg"></param>
        /// <param name="ExtensionID"></param>
        /// <param name="bsresponse"></param>
        /// <param name="listTemp"></param>
        /// <param name="DictlistItem"></param>
        /// <returns></returns>
        private bool CreateConslidateCreditMemo(string request, ArrayList lstResponse, AccountingController objAccpuntingController, List<UnifyDTO.Response.QBDOrderTransactionResponse> lstresponse, ref MessageDTO objmsg, int ExtensionID, ExtensionResponse bsresponse, Dictionary<string, UnifyDTO.Response.QBDCustomerResponse> listTemp, Dictionary<string, UnifyDTO.Response.QBDItemResponse> DictlistItem)
        {
            // Counterpart of CreateConslidateInvoice for credit memos, using the credit memo call
            // that includes a check step and posting under CreateCreditMemo_Consolidate.
            bool flag = true;
            try
            {


                UnifyDTO.Request.QBDPostRequest objPostReqest = CommonUtility.convertJsonToObject<UnifyDTO.Request.QBDPostRequest>(request);
                CommonUtility.Ballonmsg = string.Format(strError, "CreditMemo", "QuickBooks");
                deleShowBallonIcon(null);

                // The same call as the non-consolidated CreateCreditMemo case, so both paths share
                // one QuickBooks behaviour.
                lstResponse = objAccpuntingController.PostToQuickBooks_CreditMemoWithCheck(objPostReqest);

                if (lstResponse.Count > 0)
                {
                    if ((lstResponse[0] == "0"))
                    {
                        CommonUtility.Ballonmsg = string.Format(strSuccess, "CreditMemo");
                        deleShowBallonIcon(null);
                        lstresponse = (List<UnifyDTO.Response.QBDOrderTransactionResponse>)lstResponse[2];
                        CommonUtility.Ballonmsg = string.Format(strResponse, "CreditMemo");
                        deleShowBallonIcon(null);

                        listTemp = (Dictionary<string, UnifyDTO.Response.QBDCustomerResponse>)lstResponse[3];
                        DictlistItem = (Dictionary<string, UnifyDTO.Response.QBDItemResponse>)lstResponse[4];

                        List<UnifyDTO.Response.QBDCustomerResponse> listTemp2 = new List<UnifyDTO.Response.QBDCustomerResponse>(listTemp.Values);
                        List<UnifyDTO.Response.QBDItemResponse> listItem = new List<UnifyDTO.Response.QBDItemResponse>(DictlistItem.Values);

                        if (listItem != null && listItem.Count > 0 && lstresponse[0] != null)
                        {
                            lstresponse[0].CreatedItemList = listItem;
                        }

                        if (listTemp2 != null && listTemp2.Count > 0 && lstresponse[0] != null)
                        {
                            lstresponse[0].CreatedCustomerList = listTemp2;
                        }
                        // The created lists are attached to element 0 before this post.
                        objmsg = PostTrsactionResonse(lstresponse, ExtensionID, "CreateCreditMemo_Consolidate", bsresponse);
                        lstresponse = (List<UnifyDTO.Response.QBDOrderTransactionResponse>)lstResponse[2];
                        if (listTemp2 != null && listTemp2.Count > 0)
                        {
                            CommonUtility.Ballonmsg = string.Format(strErrorPost, "customer");
                            deleShowBallonIcon(null);
                            objmsg = PostCustomerToExtension(listTemp2, ExtensionID, "CreateCustomer", bsresponse.RequestID, UtilityFunctions.ToBoolean(bsresponse.IsDownloadUpdatedDataOnly), bsresponse);
                        }

                        if (listItem != null && listItem.Count > 0)
                        {
                            CommonUtility.Ballonmsg = string.Format(strErrorPost, "item");
                            deleShowBallonIcon(null);
                            bsresponse.TransactionType = 1;
                            objmsg = PostItemToExtension(listItem, ExtensionID, "CreateItem", bsresponse.RequestID, UtilityFunctions.ToBoolean(bsresponse.IsDownloadUpdatedDataOnly), bsresponse);
                        }
                    }
                    else
                    {
                        setmsgfoUnify(lstResponse, "Posting", "CreditMemo", "", ExtensionID);
                        flag = false;
                    }
                }
                else
                {
                    setmsgfoUnify(null, "Posting", "CreditMemo", " Please check QuickBooks Connection.", ExtensionID);
                    flag = false;
                }
            }
            catch (Exception ex)
            {
                LogManager.GetLogger().Exception(ex);
                throw ex;
            }
            return flag;
        }

        /// <summary>
        /// Collects all batches of a consolidated invoice and posts it once the item count is complete
        /// </summary>
        /// <param name="bsresponse"></param>
        /// <param name="lstResponse"></param>
        /// <param name="objAccpuntingController"></param>
        /// <param name="lstresponse"></param>
        /// <param name="objmsg"></param>
        /// <param name="ExtensionID"></param>
        /// <param name="listTemp"></param>
        /// <param name="DictlistItem"></param>
        /// <returns></returns>
        private bool prepareandpostconsolidationrequestInvoice(ExtensionResponse bsresponse, ArrayList lstResponse, AccountingController objAccpuntingController, List<UnifyDTO.Response.QBDOrderTransactionResponse> lstresponse, ref MessageDTO objmsg, int ExtensionID, Dictionary<string, UnifyDTO.Response.QBDCustomerResponse> listTemp, Dictionary<string, UnifyDTO.Response.QBDItemResponse> DictlistItem)
        {
            // A consolidated invoice can arrive split across several requests that share
            // ParentRequestID and ConsolidateTransactionDate, while TotalItemCount gives the
            // expected line count of the whole invoice. This method fetches sibling batches until
            // the merged line count equals that total, and only then posts once.
            string strBatchIDs = "";
            bool IsFetchMore = true;
            string strMergedRequest = "";
            string strChildRequest = "";
            Extension objExtension = null;
            List<ExtensionResponse> lstChildRequest = null;
            string[] arrBatchIDs = null;
            bool flag = true;

            // Comma-separated IDs of the batches already merged, always ending with a comma. It
            // starts with the current batch and is sent with each fetch.
            strBatchIDs = bsresponse.RequestBatchID.ToString() + ",";
            // Expects TransactionToCreate[0].OrderPostDetail to hold an InvoiceAddRq as JSON; both
            // parse steps throw on other data, and that exception reaches GetReqest's per-request
            // catch.
            UnifyDTO.Request.InvoiceAddRq objFirstInvoice = CommonUtility.convertJsonToObject<UnifyDTO.Request.InvoiceAddRq>(CommonUtility.convertJsonToObject<UnifyDTO.Request.QBDPostRequest>(bsresponse.RequestData).TransactionToCreate[0].OrderPostDetail);
            // Plain lines and group lines both count toward the total. Example: 40 plain lines
            // plus 2 groups against a TotalItemCount of 42 is already complete and is posted at
            // once.
            if (objFirstInvoice.InvoiceAdd.InvoiceLineAdd.Count + objFirstInvoice.InvoiceAdd.InvoiceLineGroupAdd.Count == bsresponse.TotalItemCount)
            {
                flag = CreateConslidateInvoice(bsresponse.RequestData, lstResponse, objAccpuntingController, lstresponse, ref objmsg, ExtensionID, bsresponse, listTemp, DictlistItem);
            }
            else
            {
                // The merged invoice is carried as the full request JSON and is parsed again for
                // every child that is added.
                strMergedRequest = bsresponse.RequestData;
                // Ends only when the merged count reaches TotalItemCount or a fetch returns no
                // children.
                while (IsFetchMore)
                {
                    if (objExtension == null)
                    {
                        objExtension = ExtensionFactory.Create(ExtensionID);
                    }
                    // Asks for the children of this parent and date, passing the IDs already
                    // merged.
                    strChildRequest = objExtension.GetrequestByparentID(false, bsresponse.ParentRequestID, bsresponse.ConsolidateTransactionDate, strBatchIDs);
                    // Applies the same file-based transliteration as the main pull, so child lines
                    // match the first batch's text handling.
                    if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + "xml//HandleSpecialCharacter.txt"))
                    {
                        strChildRequest = CommonUtility.CyrillicToLatinEnglish(strChildRequest);
                    }
                    // An unparseable or empty reply counts as no children and ends the loop with
                    // the mismatch message.
                    lstChildRequest = CommonUtility.convertJsonToObject<List<ExtensionResponse>>(strChildRequest);
                    strChildRequest = null;

                    // Nothing is posted and flag stays true, so GetReqest continues with the next
                    // request instead of aborting the pull.
                    if (lstChildRequest == null || lstChildRequest.Count <= 0)
                    {
                        // objFirstInvoice is replaced by the merged invoice after each merge, so
                        // this reports the line count merged so far.
                        CommonUtility.Ballonmsg = "Consolidation item count mismatch. Total item found :" + (objFirstInvoice.InvoiceAdd.InvoiceLineAdd.Count + objFirstInvoice.InvoiceAdd.InvoiceLineGroupAdd.Count) + " and total item count is " + bsresponse.TotalItemCount.ToString();
                        deleShowBallonIcon(null);
                        IsFetchMore = false;
                    }
                    else
                    {
                        // The ID list is split again for each fetch, so it includes batches merged
                        // in earlier rounds.
                        arrBatchIDs = strBatchIDs.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                        foreach (ExtensionResponse objChild in lstChildRequest)
                        {
                            // Compares as strings; children already merged are skipped even if the
                            // server returns them again.
                            if (!arrBatchIDs.Contains(objChild.RequestBatchID.ToString()))
                            {
                                UnifyDTO.Request.QBDPostRequest objChildPostRequest = CommonUtility.convertJsonToObject<UnifyDTO.Request.QBDPostRequest>(objChild.RequestData);
                                // The merged request is rebuilt from its latest JSON, so each
                                // child is appended to everything merged so far.
                                UnifyDTO.Request.QBDPostRequest objMergedPostRequest = CommonUtility.convertJsonToObject<UnifyDTO.Request.QBDPostRequest>(strMergedRequest);
                                UnifyDTO.Request.InvoiceAddRq objMergedInvoice = CommonUtility.convertJsonToObject<UnifyDTO.Request.InvoiceAddRq>(objMergedPostRequest.TransactionToCreate[0].OrderPostDetail);
                                UnifyDTO.Request.InvoiceAddRq objChildInvoice = CommonUtility.convertJsonToObject<UnifyDTO.Request.InvoiceAddRq>(objChildPostRequest.TransactionToCreate[0].OrderPostDetail);
                                // Lines keep their order: the first batch, then each child in the
                                // order the fetch returned them.
                                objMergedInvoice.InvoiceAdd.InvoiceLineAdd.AddRange(objChildInvoice.InvoiceAdd.InvoiceLineAdd);
                                objMergedInvoice.InvoiceAdd.InvoiceLineGroupAdd.AddRange(objChildInvoice.InvoiceAdd.InvoiceLineGroupAdd);
                                // Keeps the mismatch message in step with the merged line count.
                                objFirstInvoice = objMergedInvoice;
                                objMergedPostRequest.TransactionToCreate[0].OrderPostDetail = CommonUtility.covertObjectToJson(objMergedInvoice);
                                strMergedRequest = CommonUtility.covertObjectToJson(objMergedPostRequest);
                                // Recorded immediately, so a child that appears again in the same
                                // or a later fetch is never added twice.
                                strBatchIDs = strBatchIDs + objChild.RequestBatchID.ToString() + ",";

                                // Example: TotalItemCount 250 with batches of 100, 100 and 50.
                                // After the first child the count is 200 and fetching continues;
                                // after the second it reaches 250 and the merged invoice is
                                // posted.
                                if (objMergedInvoice.InvoiceAdd.InvoiceLineAdd.Count + objMergedInvoice.InvoiceAdd.InvoiceLineGroupAdd.Count == bsresponse.TotalItemCount)
                                {
                                    // The merged JSON is posted as one transaction; bsresponse
                                    // still describes the first batch, so its RequestID and
                                    // ParentRequestID are the ones reported.
                                    flag = CreateConslidateInvoice(strMergedRequest, lstResponse, objAccpuntingController, lstresponse, ref objmsg, ExtensionID, bsresponse, listTemp, DictlistItem);
                                    IsFetchMore = false;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            // False only when the post of the merged invoice was refused; an incomplete set of
            // batches returns true.
            return flag;
        }

        /// <summary>
        /// Collects all batches of a consolidated sales receipt and posts it once the item count is complete
        /// </summary>
        /// <param name="bsresponse"></param>
        /// <param name="lstResponse"></param>
        /// <param name="objAccpuntingController"></param>
        /// <param name="lstresponse"></param>
        /// <param name="objmsg"></param>
        /// <param name="ExtensionID"></param>
        /// <param name="listTemp"></param>
        /// <param name="DictlistItem"></param>
        /// <returns></returns>
        private bool prepareandpostconsolidationrequestSalesReceipt(ExtensionResponse bsresponse, ArrayList lstResponse, AccountingController objAccpuntingController, List<UnifyDTO.Response.QBDOrderTransactionResponse> lstresponse, ref MessageDTO objmsg, int ExtensionID, Dictionary<string, UnifyDTO.Response.QBDCustomerResponse> listTemp, Dictionary<string, UnifyDTO.Response.QBDItemResponse> DictlistItem)
        {
            // Same fetch-and-merge loop as for invoices, applied to SalesReceiptAdd lines and line
            // groups. This variant wraps the work in try/finally to drop its strings and lists on
            // every exit.
            string strBatchIDs = "";
            bool IsFetchMore = true;
            string strMergedRequest = "";
            string strChildRequest = "";
            Extension objExtension = null;
            List<ExtensionResponse> lstChildRequest = null;
            string[] arrBatchIDs = null;
            bool flag = true;

            // There is no catch here, so exceptions from parsing, fetching or posting pass
            // straight to GetReqest after the finally block runs.
            try
            {
                strBatchIDs = bsresponse.RequestBatchID.ToString() + ",";
                // Expects a SalesReceiptAddRq in the first transaction's OrderPostDetail.
                UnifyDTO.Request.SalesReceiptAddRq objFirstReceipt = CommonUtility.convertJsonToObject<UnifyDTO.Request.SalesReceiptAddRq>(CommonUtility.convertJsonToObject<UnifyDTO.Request.QBDPostRequest>(bsresponse.RequestData).TransactionToCreate[0].OrderPostDetail);
                if (objFirstReceipt.SalesReceiptAdd.SalesReceiptLineAdd.Count + objFirstReceipt.SalesReceiptAdd.SalesReceiptLineGroupAdd.Count == bsresponse.TotalItemCount)
                {
                    flag = CreateConslidateSalesReceipt(bsresponse.RequestData, lstResponse, objAccpuntingController, lstresponse, ref objmsg, ExtensionID, bsresponse, listTemp, DictlistItem);
                }
                else
                {
                    strMergedRequest = bsresponse.RequestData;
                    // Ends when the merged line count matches TotalItemCount or a fetch returns no
                    // children.
                    while (IsFetchMore)
                    {
                        if (objExtension == null)
                        {
                            objExtension = ExtensionFactory.Create(ExtensionID);
                        }
                        strChildRequest = objExtension.GetrequestByparentID(false, bsresponse.ParentRequestID, bsresponse.ConsolidateTransactionDate, strBatchIDs);
                        if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + "xml//HandleSpecialCharacter.txt"))
                        {
                            strChildRequest = CommonUtility.CyrillicToLatinEnglish(strChildRequest);
                        }
                        lstChildRequest = CommonUtility.convertJsonToObject<List<ExtensionResponse>>(strChildRequest);
                        strChildRequest = null;

                        if (lstChildRequest == null || lstChildRequest.Count <= 0)
                        {
                            CommonUtility.Ballonmsg = "Consolidation item count mismatch. Total item found :" + (objFirstReceipt.SalesReceiptAdd.SalesReceiptLineAdd.Count + objFirstReceipt.SalesReceiptAdd.SalesReceiptLineGroupAdd.Count) + " and total item count is " + bsresponse.TotalItemCount.ToString();
                            deleShowBallonIcon(null);
                            IsFetchMore = false;
                        }
                        else
                        {
                            // Rebuilt on each pass so the skip test sees every batch merged so
                            // far.
                            arrBatchIDs = strBatchIDs.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                            foreach (ExtensionResponse objChild in lstChildRequest)
                            {
                                if (!arrBatchIDs.Contains(objChild.RequestBatchID.ToString()))
                                {
                                    UnifyDTO.Request.QBDPostRequest objChildPostRequest = CommonUtility.convertJsonToObject<UnifyDTO.Request.QBDPostRequest>(objChild.RequestData);
                                    UnifyDTO.Request.QBDPostRequest objMergedPostRequest = CommonUtility.convertJsonToObject<UnifyDTO.Request.QBDPostRequest>(strMergedRequest);
                                    UnifyDTO.Request.SalesReceiptAddRq objMergedReceipt = CommonUtility.convertJsonToObject<UnifyDTO.Request.SalesReceiptAddRq>(objMergedPostRequest.TransactionToCreate[0].OrderPostDetail);
                                    UnifyDTO.Request.SalesReceiptAddRq objChildReceipt = CommonUtility.convertJsonToObject<UnifyDTO.Request.SalesReceiptAddRq>(objChildPostRequest.TransactionToCreate[0].OrderPostDetail);
                                    objMergedReceipt.SalesReceiptAdd.SalesReceiptLineAdd.AddRange(objChildReceipt.SalesReceiptAdd.SalesReceiptLineAdd);
                                    objMergedReceipt.SalesReceiptAdd.SalesReceiptLineGroupAdd.AddRange(objChildReceipt.SalesReceiptAdd.SalesReceiptLineGroupAdd);
                                    objFirstReceipt = objMergedReceipt;
                                    objMergedPostRequest.TransactionToCreate[0].OrderPostDetail = CommonUtility.covertObjectToJson(objMergedReceipt);
                                    strMergedRequest = CommonUtility.covertObjectToJson(objMergedPostRequest);
                                    strBatchIDs = strBatchIDs + objChild.RequestBatchID.ToString() + ",";

                                    // Example: TotalItemCount 30 with batches of 20 and 10; the
                                    // first child brings the count to 30 and triggers the single
                                    // post.
                                    if (objMergedReceipt.SalesReceiptAdd.SalesReceiptLineAdd.Count + objMergedReceipt.SalesReceiptAdd.SalesReceiptLineGroupAdd.Count == bsresponse.TotalItemCount)
                                    {
                                        flag = CreateConslidateSalesReceipt(strMergedRequest, lstResponse, objAccpuntingController, lstresponse, ref objmsg, ExtensionID, bsresponse, listTemp, DictlistItem);
                                        IsFetchMore = false;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                // Runs even when CreateConslidateSalesReceipt throws; only locals are cleared.
                strBatchIDs = null;
                strMergedRequest = null;
                strChildRequest = null;
                objExtension = null;
                arrBatchIDs = null;
                if (lstChildRequest != null)
                {
                    lstChildRequest.Clear();
                    lstChildRequest = null;
                }
            }
            return flag;
        }

        /// <summary>
        /// Collects all batches of a consolidated sales order and posts it once the item count is complete
        /// </summary>
        /// <param name="bsresponse"></param>
        /// <param name="lstResponse"></param>
        /// <param name="objAccpuntingController"></param>
        /// <param name="lstresponse"></param>
        /// <param name="objmsg"></param>
        /// <param name="ExtensionID"></param>
        /// <param name="listTemp"></param>
        /// <param name="DictlistItem"></param>
        /// <returns></returns>
        private bool prepareandpostconsolidationrequestSalesOrder(ExtensionResponse bsresponse, ArrayList lstResponse, AccountingController objAccpuntingController, List<UnifyDTO.Response.QBDOrderTransactionResponse> lstresponse, ref MessageDTO objmsg, int ExtensionID, Dictionary<string, UnifyDTO.Response.QBDCustomerResponse> listTemp, Dictionary<string, UnifyDTO.Response.QBDItemResponse> DictlistItem)
        {
            // Same fetch-and-merge loop for SalesOrderAdd lines and groups. This variant asks the
            // factory for a new Extension on every fetch instead of keeping one, and its mismatch
            // message names the consolidation date.
            string strBatchIDs = "";
            bool IsFetchMore = true;
            string strMergedRequest = "";
            string strChildRequest = "";
            List<ExtensionResponse> lstChildRequest = null;
            string[] arrBatchIDs = null;
            bool flag = true;

            strBatchIDs = bsresponse.RequestBatchID.ToString() + ",";
            // Expects a SalesOrderAddRq in the first transaction's OrderPostDetail.
            UnifyDTO.Request.SalesOrderAddRq objFirstOrder = CommonUtility.convertJsonToObject<UnifyDTO.Request.SalesOrderAddRq>(CommonUtility.convertJsonToObject<UnifyDTO.Request.QBDPostRequest>(bsresponse.RequestData).TransactionToCreate[0].OrderPostDetail);
            if (objFirstOrder.SalesOrderAdd.SalesOrderLineAdd.Count + objFirstOrder.SalesOrderAdd.SalesOrderLineGroupAdd.Count == bsresponse.TotalItemCount)
            {
                flag = CreateConslidateSalesOrder(bsresponse.RequestData, lstResponse, objAccpuntingController, lstresponse, ref objmsg, ExtensionID, bsresponse, listTemp, DictlistItem);
            }
            else
            {
                strMergedRequest = bsresponse.RequestData;
                while (IsFetchMore)
                {
                    // Sets the request's ISFromRN to this instance's flag on each pass; the flag
                    // is not used by the fetch call itself.
                    bsresponse.ISFromRN = IsRN;
                    // A new Extension is created for each fetch, unlike the other three variants,
                    // which create one and reuse it.
                    strChildRequest = ExtensionFactory.Create(ExtensionID).GetrequestByparentID(false, bsresponse.ParentRequestID, bsresponse.ConsolidateTransactionDate, strBatchIDs);
                    if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + "xml//HandleSpecialCharacter.txt"))
                    {
                        strChildRequest = CommonUtility.CyrillicToLatinEnglish(strChildRequest);
                    }
                    lstChildRequest = CommonUtility.convertJsonToObject<List<ExtensionResponse>>(strChildRequest);
                    strChildRequest = null;

                    if (lstChildRequest == null || lstChildRequest.Count <= 0)
                    {
                        // The message includes the date so the user can tell which day's
                        // consolidation stopped incomplete.
                        CommonUtility.Ballonmsg = "Consolidation failed for date " + bsresponse.ConsolidateTransactionDate + " Consolidation item count mismatch. Total item found :" + (objFirstOrder.SalesOrderAdd.SalesOrderLineAdd.Count + objFirstOrder.SalesOrderAdd.SalesOrderLineGroupAdd.Count) + " and total item count is " + bsresponse.TotalItemCount.ToString();
                        deleShowBallonIcon(null);
                        IsFetchMore = false;
                    }
                    else
                    {
                        arrBatchIDs = strBatchIDs.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                        foreach (ExtensionResponse objChild in lstChildRequest)
                        {
                            if (!arrBatchIDs.Contains(objChild.RequestBatchID.ToString()))
                            {
                                UnifyDTO.Request.QBDPostRequest objChildPostRequest = CommonUtility.convertJsonToObject<UnifyDTO.Request.QBDPostRequest>(objChild.RequestData);
                                UnifyDTO.Request.QBDPostRequest objMergedPostRequest = CommonUtility.convertJsonToObject<UnifyDTO.Request.QBDPostRequest>(strMergedRequest);
                                UnifyDTO.Request.SalesOrderAddRq objMergedOrder = CommonUtility.convertJsonToObject<UnifyDTO.Request.SalesOrderAddRq>(objMergedPostRequest.TransactionToCreate[0].OrderPostDetail);
                                UnifyDTO.Request.SalesOrderAddRq objChildOrder = CommonUtility.convertJsonToObject<UnifyDTO.Request.SalesOrderAddRq>(objChildPostRequest.TransactionToCreate[0].OrderPostDetail);
                                objMergedOrder.SalesOrderAdd.SalesOrderLineAdd.AddRange(objChildOrder.SalesOrderAdd.SalesOrderLineAdd);
                                objMergedOrder.SalesOrderAdd.SalesOrderLineGroupAdd.AddRange(objChildOrder.SalesOrderAdd.SalesOrderLineGroupAdd);
                                objFirstOrder = objMergedOrder;
                                objMergedPostRequest.TransactionToCreate[0].OrderPostDetail = CommonUtility.covertObjectToJson(objMergedOrder);
                                strMergedRequest = CommonUtility.covertObjectToJson(objMergedPostRequest);
                                strBatchIDs = strBatchIDs + objChild.RequestBatchID.ToString() + ",";

                                // Example: TotalItemCount 12 with batches of 5, 5 and 2 needs two
                                // fetched children before 5 + 5 + 2 = 12 triggers the post.
                                if (objMergedOrder.SalesOrderAdd.SalesOrderLineAdd.Count + objMergedOrder.SalesOrderAdd.SalesOrderLineGroupAdd.Count == bsresponse.TotalItemCount)
                                {
                                    flag = CreateConslidateSalesOrder(strMergedRequest, lstResponse, objAccpuntingController, lstresponse, ref objmsg, ExtensionID, bsresponse, listTemp, DictlistItem);
                                    IsFetchMore = false;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return flag;
        }

        /// <summary>
        /// Collects all batches of a consolidated credit memo and posts it once the item count is complete
        /// </summary>
        /// <param name="bsresponse"></param>
        /// <param name="lstResponse"></param>
        /// <param name="objAccpuntingController"></param>
        /// <param name="lstresponse"></param>
        /// <param name="objmsg"></param>
        /// <param name="ExtensionID"></param>
        /// <param name="listTemp"></param>
        /// <param name="DictlistItem"></param>
        /// <returns></returns>
        private bool prepareandpostconsolidationrequestCreditmemo(ExtensionResponse bsresponse, ArrayList lstResponse, AccountingController objAccpuntingController, List<UnifyDTO.Response.QBDOrderTransactionResponse> lstresponse, ref MessageDTO objmsg, int ExtensionID, Dictionary<string, UnifyDTO.Response.QBDCustomerResponse> listTemp, Dictionary<string, UnifyDTO.Response.QBDItemResponse> DictlistItem)
        {
            // Same fetch-and-merge loop for CreditMemoAdd lines and groups, with one cached
            // Extension and a dated mismatch message.
            string strBatchIDs = "";
            bool IsFetchMore = true;
            string strMergedRequest = "";
            string strChildRequest = "";
            Extension objExtension = null;
            List<ExtensionResponse> lstChildRequest = null;
            string[] arrBatchIDs = null;
            bool flag = true;

            strBatchIDs = bsresponse.RequestBatchID.ToString() + ",";
            // Expects a CreditMemoAddRq in the first transaction's OrderPostDetail.
            UnifyDTO.Request.CreditMemoAddRq objFirstCreditMemo = CommonUtility.convertJsonToObject<UnifyDTO.Request.CreditMemoAddRq>(CommonUtility.convertJsonToObject<UnifyDTO.Request.QBDPostRequest>(bsresponse.RequestData).TransactionToCreate[0].OrderPostDetail);
            if (objFirstCreditMemo.CreditMemoAdd.CreditMemoLineAdd.Count + objFirstCreditMemo.CreditMemoAdd.CreditMemoLineGroupAdd.Count == bsresponse.TotalItemCount)
            {
                flag = CreateConslidateCreditMemo(bsresponse.RequestData, lstResponse, objAccpuntingController, lstresponse, ref objmsg, ExtensionID, bsresponse, listTemp, DictlistItem);
            }
            else
            {
                strMergedRequest = bsresponse.RequestData;
                while (IsFetchMore)
                {
                    if (objExtension == null)
                    {
                        objExtension = ExtensionFactory.Create(ExtensionID);
                    }
                    // The extension is created on the first fetch and reused for later rounds.
                    strChildRequest = objExtension.GetrequestByparentID(false, bsresponse.ParentRequestID, bsresponse.ConsolidateTransactionDate, strBatchIDs);
                    if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + "xml//HandleSpecialCharacter.txt"))
                    {
                        strChildRequest = CommonUtility.CyrillicToLatinEnglish(strChildRequest);
                    }
                    lstChildRequest = CommonUtility.convertJsonToObject<List<ExtensionResponse>>(strChildRequest);
                    strChildRequest = null;

                    if (lstChildRequest == null || lstChildRequest.Count <= 0)
                    {
                        // Nothing is posted and true is returned, so the pull moves on to the next
                        // request.
                        CommonUtility.Ballonmsg = "Consolidation failed for date " + bsresponse.ConsolidateTransactionDate + " Consolidation item count mismatch. Total item found :" + (objFirstCreditMemo.CreditMemoAdd.CreditMemoLineAdd.Count + objFirstCreditMemo.CreditMemoAdd.CreditMemoLineGroupAdd.Count) + " and total item count is " + bsresponse.TotalItemCount.ToString();
                        deleShowBallonIcon(null);
                        IsFetchMore = false;
                    }
                    else
                    {
                        arrBatchIDs = strBatchIDs.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                        foreach (ExtensionResponse objChild in lstChildRequest)
                        {
                            // Children whose batch ID is already listed are ignored.
                            if (!arrBatchIDs.Contains(objChild.RequestBatchID.ToString()))
                            {
                                UnifyDTO.Request.QBDPostRequest objChildPostRequest = CommonUtility.convertJsonToObject<UnifyDTO.Request.QBDPostRequest>(objChild.RequestData);
                                UnifyDTO.Request.QBDPostRequest objMergedPostRequest = CommonUtility.convertJsonToObject<UnifyDTO.Request.QBDPostRequest>(strMergedRequest);
                                UnifyDTO.Request.CreditMemoAddRq objMergedCreditMemo = CommonUtility.convertJsonToObject<UnifyDTO.Request.CreditMemoAddRq>(objMergedPostRequest.TransactionToCreate[0].OrderPostDetail);
                                UnifyDTO.Request.CreditMemoAddRq objChildCreditMemo = CommonUtility.convertJsonToObject<UnifyDTO.Request.CreditMemoAddRq>(objChildPostRequest.TransactionToCreate[0].OrderPostDetail);
                                objMergedCreditMemo.CreditMemoAdd.CreditMemoLineAdd.AddRange(objChildCreditMemo.CreditMemoAdd.CreditMemoLineAdd);
                                objMergedCreditMemo.CreditMemoAdd.CreditMemoLineGroupAdd.AddRange(objChildCreditMemo.CreditMemoAdd.CreditMemoLineGroupAdd);
                                objFirstCreditMemo = objMergedCreditMemo;
                                objMergedPostRequest.TransactionToCreate[0].OrderPostDetail = CommonUtility.covertObjectToJson(objMergedCreditMemo);
                                strMergedRequest = CommonUtility.covertObjectToJson(objMergedPostRequest);
                                strBatchIDs = strBatchIDs + objChild.RequestBatchID.ToString() + ",";

                                // Example: TotalItemCount 7 with batches of 4 and 3; the first
                                // child makes 4 + 3 = 7 and the merged credit memo is posted once.
                                if (objMergedCreditMemo.CreditMemoAdd.CreditMemoLineAdd.Count + objMergedCreditMemo.CreditMemoAdd.CreditMemoLineGroupAdd.Count == bsresponse.TotalItemCount)
                                {
                                    flag = CreateConslidateCreditMemo(strMergedRequest, lstResponse, objAccpuntingController, lstresponse, ref objmsg, ExtensionID, bsresponse, listTemp, DictlistItem);
                                    IsFetchMore = false;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            // False only when QuickBooks refused the merged credit memo.
            return flag;
        }

        /// <summary>
        /// AskUnifyToShowMessageForQucikBooksConnectionFailed
        /// </summary>
        /// <param name="message"></param>
        /// <param name="ExtensionID"></param>
        private void AskUnifyToShowMessageForQucikBooksConnectionFailed(string message, int ExtensionID)
        {
            // Sends a ShowMessageOnUnify envelope so the remote side can show the user what went
            // wrong. It catches and logs every exception, so error reporting never throws into its
            // caller.
            try
            {
                // No RequestID, batch fields or compression flag are set; the message text travels
                // uncompressed.
                ExtensionResponse response = new ExtensionResponse();
                response.MethodName = "ShowMessageOnUnify";
                response.ClientID = CommonUtility.ClientID;                
                // The same code name is sent as both RequestData and ResponseMessage.
                response.RequestData = message;
                response.ResponseMessage = message;

                // A new extension is created for each call.
                Extension objExtension = ExtensionFactory.Create(ExtensionID);
                string request = CommonUtility.covertObjectToJson(response);
                objExtension.PostTrasactionToExtension(request);
            }
            catch (Exception objEx)
            {
                // Errors are only logged; the caller is not told that the remote message failed.
                LogManager.GetLogger().Exception(objEx);
            }
        }

        /// <summary>
        /// setmsgfoUnify
        /// </summary>
        /// <param name="arr"></param>
        /// <param name="msgarg1"></param>
        /// <param name="msgarg2"></param>
        /// <param name="msgarg3"></param>
        /// <param name="ExtensionID"></param>
        private void setmsgfoUnify(ArrayList arr, string msgarg1, string msgarg2, string msgarg3, int ExtensionID)
        {
            // On failure paths, index 2 of the accounting result holds a ShowMsgComeFromUDE code
            // name. Exact matches choose a fixed message, checked in order modal box first, then
            // autologin permission.
            if (arr != null && arr.Count > 2)
            {
                // Exact equality with the enum name, so a code with extra text around it falls
                // through to the generic message.
                if (UtilityFunctions.ToStr(arr[2]) == Enums.ShowMsgComeFromUDE.QUICKBOOKS_CONNECTION_ERROR_MODAL_BOX.ToString())
                {
                    CommonUtility.Ballonmsg = MSG_QUICKBOOKS_CONNECTION_ERROR_MODAL_BOX;
                    AskUnifyToShowMessageForQucikBooksConnectionFailed(Enums.ShowMsgComeFromUDE.QUICKBOOKS_CONNECTION_ERROR_MODAL_BOX.ToString(), ExtensionID);
                    deleShowBallonIcon(null);
                    return;
                }
            }
            // Checked separately after the modal-box test; a null array or one with fewer than
            // three entries skips both checks.
            if (arr != null && arr.Count > 2)
            {
                if (UtilityFunctions.ToStr(arr[2]) == Enums.ShowMsgComeFromUDE.QUICKBOOKS_CONNECTION_ERROR_DUE_PERMISSION_FOR_AUTOLOGIN.ToString())
                {
                    CommonUtility.Ballonmsg = MSG_QUICKBOOKS_CONNECTION_ERROR_DUE_PERMISSION_FOR_AUTOLOGIN;
                    AskUnifyToShowMessageForQucikBooksConnectionFailed(Enums.ShowMsgComeFromUDE.QUICKBOOKS_CONNECTION_ERROR_DUE_PERMISSION_FOR_AUTOLOGIN.ToString(), ExtensionID);
                    deleShowBallonIcon(null);
                    return;
                }
            }
            // Generic message built from the arguments; msgarg3 is appended directly, so it needs
            // its own leading space, as in " Please check QuickBooks Connection.".
            CommonUtility.Ballonmsg = string.Format(strErrortoPost, msgarg1, msgarg2) + msgarg3;
            // Every unmatched failure, whatever its cause, is reported to the remote side with the
            // generic connection-error code.
            AskUnifyToShowMessageForQucikBooksConnectionFailed(Enums.ShowMsgComeFromUDE.QUICKBOOKS_CONNECTION_ERROR.ToString(), ExtensionID);
            // The local message is shown after the remote report has been attempted.
            deleShowBallonIcon(null);
        }

        /// <summary>
        /// PostAccountToExtension
        /// </summary>
        /// <param name="ObjQBDAccountResponse"></param>
        /// <param name="ExtensionID"></param>
        /// <param name="Method"></param>
        /// <param name="bsresponse"></param>
        /// <returns></returns>
        public MessageDTO PostAccountToExtension(List<UnifyDTO.Response.QBDOtherDataResponse> ObjQBDAccountResponse, int ExtensionID, string Method, ExtensionResponse bsresponse)
        {
            // Uploads created accounts in one envelope under the given method name. BatchSize and
            // BatchNumber are copied from the request instead of being computed, and a null or
            // empty list sends nothing and returns null.
            MessageDTO objMsgdto = null;
            ExtensionResponse obj = null;
            UnifyResponse UnifyResp = null;
            Extension objExtension = null;

            string request = "";

            try
            {
                // The DTO is created inside this check, so it stays null when there is nothing to
                // send.
                if (ObjQBDAccountResponse != null && ObjQBDAccountResponse.Count > 0)
                {
                    objMsgdto = new MessageDTO();

                    int iCount = 0;
                    iCount = ObjQBDAccountResponse.Count;
                    obj = new ExtensionResponse();
                    // bsresponse is read here before the null check a few lines below, so it must
                    // be non-null.
                    obj.BatchSize = bsresponse.BatchSize;
                    obj.ClientID = CommonUtility.ClientID;                    
                    obj.IsCompress_New = ShouldEncrptAndCompress;
                    obj.MethodName = Method;
                    // The request's own batch number is echoed back.
                    obj.BatchNumber = bsresponse.BatchNumber;
                    obj.AppVersion = CommonUtility.Appversion;
                    if (bsresponse != null)
                    {
                        obj.TransactionType = bsresponse.TransactionType;
                    }
                    obj.IsDownloadUpdatedDataOnly = bsresponse.IsDownloadUpdatedDataOnly;
                    // All accounts go into one compressed payload, with no splitting into batches
                    // of 200.
                    obj.RequestData = CommonUtility.Compress(CommonUtility.covertObjectToJson(ObjQBDAccountResponse));
                    obj.RequestID = bsresponse.RequestID != "" ? bsresponse.RequestID : GetRequestID();
                    obj.TotalRecords = iCount;
                    obj.ISFromRN = IsRN;
                    if (bsresponse != null && UtilityFunctions.ToStr(bsresponse.ReturnParameter) != "")
                    {
                        obj.ReturnParameter = bsresponse.ReturnParameter;
                    }

                    if (objExtension == null)
                    {
                        objExtension = ExtensionFactory.Create(ExtensionID);
                    }

                    request = CommonUtility.covertObjectToJson(obj);
                    // Sent through the record channel; no pending row is stored if it fails.
                    UnifyResp = objExtension.PostQBDataToExtension(request);
                    // Both placeholders get the list count, so it always reads as n out of n.
                    CommonUtility.Ballonmsg = string.Format(strErrorMsg, iCount, iCount);
                    deleShowBallonIcon(null);

                    // A null or failed reply leaves Status false with no message.
                    if (UnifyResp != null && UnifyResp.Status == true)
                    {
                        objMsgdto.Status = true;
                    }

                }

            }
            catch (Exception ex)
            {
                if (ex.InnerException != null && ex.InnerException.Message != "")
                {
                    objMsgdto.Message = ex.InnerException.Message;
                }
                else
                {
                    objMsgdto.Message = ex.Message;
                }
            }
            finally
            {
                obj = null;
                UnifyResp = null;
                objExtension = null;
                request = "";
            }
            // May be null, as noted above.
            return objMsgdto;
        }

        /// <summary>
        /// CheckConnectionWithQuickBook
        /// </summary>
        /// <returns></returns>
        public MessageDTO CheckConnectionWithQuickBook()
        {
            // Status starts true but is replaced by the accounting controller's result, which is
            // returned as-is, null included.
            MessageDTO objMsgdtoTmp = new MessageDTO();
            objMsgdtoTmp.Status = true;
            try
            {
                AccountingController objaccnt = new AccountingController();
                // Replaces the preset DTO; only an exception thrown by this call leaves the preset
                // in place.
                objMsgdtoTmp = objaccnt.CheckConnectionWithQuickbook();
                // Translation applies only to failures that carry a message.
                if (objMsgdtoTmp != null && !objMsgdtoTmp.Status && !String.IsNullOrEmpty(objMsgdtoTmp.Message))
                {
                    // The order of these tests matters: the plain QUICKBOOKS_CONNECTION_ERROR name
                    // is contained in both longer names, so testing it first would catch the
                    // modal-box and permission codes as well.
                    if (objMsgdtoTmp.Message.Contains(Enums.ShowMsgComeFromUDE.QUICKBOOKS_CONNECTION_ERROR_MODAL_BOX.ToString()))
                    {
                        objMsgdtoTmp.Message = MSG_QUICKBOOKS_CONNECTION_ERROR_MODAL_BOX;
                    }
                    else if (objMsgdtoTmp.Message.Contains(Enums.ShowMsgComeFromUDE.QUICKBOOKS_CONNECTION_ERROR_DUE_PERMISSION_FOR_AUTOLOGIN.ToString()))
                    {
                        objMsgdtoTmp.Message = MSG_QUICKBOOKS_CONNECTION_ERROR_DUE_PERMISSION_FOR_AUTOLOGIN;
                    }
                    else if (objMsgdtoTmp.Message.Contains(Enums.ShowMsgComeFromUDE.QUICKBOOKS_CONNECTION_ERROR.ToString()))
                    {
                        // Any other failure message is returned unchanged.
                        objMsgdtoTmp.Message = MSG_QUICKBOOKS_CONNECTION_ERROR;
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception is logged and returned as Status false with the outer exception's
                // message only, unlike the inner-message rule used elsewhere in this class.
                LogManager.GetLogger().Exception(ex);
                objMsgdtoTmp.Status = false;
                objMsgdtoTmp.Message = ex.Message;
            }
            // Returns whichever DTO is current: the preset one, the accounting result or the one
            // marked by the catch.
            return objMsgdtoTmp;
        }

    }
}
