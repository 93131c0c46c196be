/*
 * Posts a batch of credit memos to QuickBooks Desktop over one QBFC session, finding or creating
 * the customer and the line items each memo refers to before the memo itself is sent. For each
 * order it runs deleteTransaction first. It then rewrites the posting JSON for group-item pricing
 * and parses it into a CreditMemoAddRq. Next it resolves the customer, then the items, and finally
 * hands a fresh parse of the stored JSON to PostCreditMemo. Outcomes are recorded as
 * QBDOrderTransactionResponse entries, each carrying the delete result, and an exception in one
 * order is normally caught and recorded rather than ending the loop. The customer and item maps
 * are created once, shared by every order, and returned with the messages in a positional
 * ArrayList; the session and request processor are closed, when present, in the finally block.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnifyDTO;
using UnifyAccounting;
using UnifyDTO.Request;
using UnifyDTO.Response;
using UnifyUtility.Logging;
using UnifyUtility;
using Interop.QBFC16;
using Interop.QBXMLRP2;

namespace UnifyAccounting
{
    partial class QBCommon : IAccounting
    {
        /// <summary>
        /// Returns an ArrayList rather than a typed result. On success it holds "0", "Success", the
        /// list of per-order responses, the customer map and the item map, in that order. On a
        /// failed connection or an unexpected error it holds "1", "Error" and one message string.
        /// Any reader must go by position, so adding or reordering elements changes what each index
        /// holds.
        /// </summary>
        public override ArrayList PostToQuickBooks_CreditMemoWithCheck(QBDPostRequest OrdersToPost, AccountingSoftwareDTO objAccountingSoftwareDTO)
        {
            // Keyed by customer FullName and passed by ref to every customer search, so whatever a
            // search adds is kept across orders. The loop then stores created customers and
            // removes names whose customer needed no creation. It is returned as the fourth
            // element.
            Dictionary<string, QBDCustomerResponse> ObjCustomers = null;
            // Item responses keyed by item FullName and shared by all orders through the by-ref
            // item search. Names whose ListID is copied onto a line are removed, and newly created
            // items are added. It is returned as the fifth element.
            Dictionary<string, QBDItemResponse> ObjItemsToPost = null;
            // Names of items that still lack a ListID on the current memo. It is rebuilt for each
            // order that reaches item handling and passed by ref to CreateUnfoundItemCreditMemo,
            // whose entries are then read back for a ListID.
            Dictionary<string, QBDItemResponse> ObjItemsCreated = null;
            // Per-order responses in the order they were added; returned as the third element on
            // success.
            List<QBDOrderTransactionResponse> TransactionMessages = null;
            // Reused by every error branch. Each branch assigns a new instance before filling it,
            // so a response already added to TransactionMessages is never altered through this
            // variable.
            QBDOrderTransactionResponse objOrderMessage1 = null;
            Dictionary<string, QBDCustomerResponse> objCustomerCreated = null;
            CustomerPostSetting objCustomerPostSettingDTO = null;
            ItemPostSetting objItemPostSettingDTO = null;
            ArrayList ObjMessages = null;
            // Passed by ref to the search and create calls and cleared at the start of each
            // order's work. Several error branches append it when no more specific text is
            // available.
            string Message = "";
          
            // Declared outside the try so the finally block can disconnect whatever session was
            // obtained, on every path.
            QBSessionManager sessionManager = null;
            try
            {
                // Created before connecting, so the outer catch can still add its error entries if
                // ConnectToQuickBooks throws.
                ObjMessages = new ArrayList();
                sessionManager = ConnectToQuickBooks(objAccountingSoftwareDTO);
                // A null session is treated as a failed connection, and the else branch below
                // reports it without touching any order.
                if (sessionManager != null)
                {
                    IMsgSetRequest requestMsgSet = null;
                    // Built from the open session and the stored BaseVersion. The same message set
                    // object is then handed to every search and create call for every order.
                    requestMsgSet = GetLatestMessageSetRequestInterface(sessionManager, objAccountingSoftwareDTO.BaseVersion);
                    // With roeContinue, QuickBooks keeps processing the remaining requests in a
                    // message set after one of them fails, instead of stopping at the first error.
                    requestMsgSet.Attributes.OnError = ENRqOnError.roeContinue;

                    // Created only after a connection exists, so on a connection failure these
                    // stay null and are not part of the result.
                    ObjCustomers = new Dictionary<string, QBDCustomerResponse>();
                    ObjItemsToPost = new Dictionary<string, QBDItemResponse>();
                    TransactionMessages = new List<QBDOrderTransactionResponse>();

                    // Each order runs inside its own try, so an exception becomes a message for
                    // that order and the loop moves on to the next one.
                    foreach (OrderPostRequest OrderDTO in OrdersToPost.TransactionToCreate)
                    {
                        string DeleteMessage = "";
                        try
                        {
                            // The delete runs before anything else for the order, and its returned
                            // text is appended to every message recorded for the order. Because
                            // the call sits inside the per-order try, an exception here sends the
                            // order straight to the catch with DeleteMessage still empty.
                            DeleteMessage = deleteTransaction(OrdersToPost, requestMsgSet, OrderDTO, objAccountingSoftwareDTO, sessionManager);
                            
                            // Cleared after the delete so text left over from the previous order
                            // does not appear in this order's error messages.
                            Message = "";

                            // Both settings come from the batch request, so every order uses the
                            // same customer and item settings.
                            objCustomerPostSettingDTO = OrdersToPost.CustomerSetting;
                            objItemPostSettingDTO = OrdersToPost.ItemSetting;

                            // The posting JSON is rewritten in place for group-item pricing before
                            // it is parsed. Everything below sees the adjusted text, including
                            // each later re-parse for posting.
                            OrderDTO.OrderPostDetail = UpdateTransactionRequestForGroupItemprice(OrderDTO.OrderPostDetail, "CREDIT MEMO",sessionManager,UtilityFunctions.ToDouble(OrderDTO.GroupItemAmount),OrderDTO.IsPostGroupItemsAsIndividual);

                            // The code treats a null result as a parse failure. In that case the
                            // order is recorded with the raw JSON in its message and skipped with
                            // continue, so no customer or item work happens for it.
                            CreditMemoAddRq objCreditMemoAddRq = CommonUtility.convertJsonToObject<CreditMemoAddRq>(OrderDTO.OrderPostDetail);
                            if (objCreditMemoAddRq == null)
                            {
                                objOrderMessage1 = new QBDOrderTransactionResponse();
                                objOrderMessage1.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                objOrderMessage1.OrderID = OrderDTO.OrderID;
                                objOrderMessage1.ConsolidateType = OrderDTO.ConsolidateType;
                                objOrderMessage1.OrderSyncType = OrderDTO.OrderSyncType;
                                objOrderMessage1.QBDTransactionMessage = "Error While Parsing creditmemo. " + OrderDTO.OrderPostDetail;
                                objOrderMessage1.QBDTransactionMessage += DeleteMessage;
                                TransactionMessages.Add(objOrderMessage1);
                                continue;
                            }
                            string CustomerListIdFromJson = ""; //if exists, to get from this function for checking this customer exists in QBD file or not

                            // The request is passed by ref, and its CustomerRef.ListID is read
                            // right afterwards to decide whether a customer must be created. A
                            // false return means the search failed, and the order ends in the else
                            // branch at the bottom with a "Search Customer" message.
                            if (SearchCustomerForCreditMemo(ref objCreditMemoAddRq, objAccountingSoftwareDTO, objCustomerPostSettingDTO, requestMsgSet, ref ObjCustomers, ref Message, OrderDTO.CustomerInfo, ref CustomerListIdFromJson, sessionManager))
                            {
                                // When the search hands back JSON, it replaces OrderPostDetail.
                                // Every PostCreditMemo call below re-parses OrderPostDetail, so
                                // this replacement is what reaches the posted memo.
                                if (CustomerListIdFromJson != "")
                                {
                                    OrderDTO.OrderPostDetail = CustomerListIdFromJson;
                                }
                                // Creation is tried only when the memo names a customer but has no
                                // ListID after the search. For example, FullName "Cust1" with
                                // ListID "" is created. FullName "Cust1" with ListID "C1", or both
                                // empty, takes the else branch below and goes straight to item
                                // handling.
                                if (UtilityFunctions.ToStr(objCreditMemoAddRq.CreditMemoAdd.CustomerRef.ListID) == "" && UtilityFunctions.ToStr(objCreditMemoAddRq.CreditMemoAdd.CustomerRef.FullName) != "")
                                {   //Create Customer
                                    // The result is a map keyed by customer FullName. A null or
                                    // empty map is reported further down as a generic
                                    // customer-creation error.
                                    objCustomerCreated = CreateUnfoundCustomerCreditmemo(ref objCreditMemoAddRq, requestMsgSet, objCustomerPostSettingDTO, ref Message, OrderDTO.CustomerInfo, sessionManager);
                                    if (objCustomerCreated != null && objCustomerCreated.Count > 0)
                                    {
                                        // An entry whose ListID is still empty means the create
                                        // step returned a message instead of a customer. If the
                                        // name is missing from the map, the indexer throws
                                        // KeyNotFoundException and the order ends in the per-order
                                        // catch.
                                        if (UtilityFunctions.ToStr(objCustomerCreated[UtilityFunctions.ToStr(objCreditMemoAddRq.CreditMemoAdd.CustomerRef.FullName)].ListID) == "")
                                        {   //User Defined Error or Message from QBD
                                            objOrderMessage1 = new QBDOrderTransactionResponse();
                                            objOrderMessage1.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                            objOrderMessage1.OrderID = OrderDTO.OrderID;
                                            objOrderMessage1.ConsolidateType = OrderDTO.ConsolidateType;
                                            objOrderMessage1.OrderSyncType = OrderDTO.OrderSyncType;

                                            // The created entry's own message is preferred, and
                                            // the shared Message is used only when the entry
                                            // carries none.
                                            if (objCustomerCreated[objCreditMemoAddRq.CreditMemoAdd.CustomerRef.FullName].Message.Trim() != "")
                                            {
                                                objOrderMessage1.QBDTransactionMessage = string.Format(strErrorMessage, "Creating", "Customer " + objCreditMemoAddRq.CreditMemoAdd.CustomerRef.FullName) + objCustomerCreated[objCreditMemoAddRq.CreditMemoAdd.CustomerRef.FullName].Message;
                                            }
                                            else
                                            {
                                                objOrderMessage1.QBDTransactionMessage = string.Format(strErrorMessage, "Creating", "Customer " + objCreditMemoAddRq.CreditMemoAdd.CustomerRef.FullName) + Message;
                                            }

                                            objOrderMessage1.QBDTransactionMessage += DeleteMessage;
                                            TransactionMessages.Add(objOrderMessage1);
                                        }
                                        else
                                        {
                                            // The created customer is stored under its name so the
                                            // batch result lists it. Item handling runs only after
                                            // the customer has a ListID.
                                            ObjCustomers[objCreditMemoAddRq.CreditMemoAdd.CustomerRef.FullName] = objCustomerCreated[UtilityFunctions.ToStr(objCreditMemoAddRq.CreditMemoAdd.CustomerRef.FullName)];
                                            // The item search uses the same by-ref request and the
                                            // shared ObjItemsToPost. A false return means the
                                            // search failed, and the order gets a "Search Item"
                                            // message followed by the shared Message.
                                            if (SearchItemForCreditMemo(ref objCreditMemoAddRq, objAccountingSoftwareDTO, objItemPostSettingDTO, requestMsgSet, ref ObjItemsToPost, ref Message, sessionManager))
                                            {
                                                // A fresh map for each order, so only this memo's
                                                // missing items are sent for creation.
                                                ObjItemsCreated = new Dictionary<string, QBDItemResponse>();
                                                for (int i = 0; i < objCreditMemoAddRq.CreditMemoAdd.CreditMemoLineAdd.Count; i++)
                                                {
                                                    // Lines without an ItemRef, or whose name the search
                                                    // did not put in ObjItemsToPost, are left untouched.
                                                    if (objCreditMemoAddRq.CreditMemoAdd.CreditMemoLineAdd[i].ItemRef != null && ObjItemsToPost.Keys.Contains(UtilityFunctions.ToStr(objCreditMemoAddRq.CreditMemoAdd.CreditMemoLineAdd[i].ItemRef.FullName)))
                                                    {
                                                        // When a ListID is found, it is copied onto the line
                                                        // and the name is removed from ObjItemsToPost.
                                                        // Example: lines "A" and "B", with the map holding A
                                                        // as "L1" and B with an empty ListID. Line A gets
                                                        // "L1" and A leaves the map; B stays in the map and
                                                        // is queued for creation below.
                                                        if (UtilityFunctions.ToStr(ObjItemsToPost[UtilityFunctions.ToStr(objCreditMemoAddRq.CreditMemoAdd.CreditMemoLineAdd[i].ItemRef.FullName)].ListID) != "")
                                                        {
                                                            objCreditMemoAddRq.CreditMemoAdd.CreditMemoLineAdd[i].ItemRef.ListID = UtilityFunctions.ToStr(ObjItemsToPost[UtilityFunctions.ToStr(objCreditMemoAddRq.CreditMemoAdd.CreditMemoLineAdd[i].ItemRef.FullName)].ListID);
                                                            ObjItemsToPost.Remove(UtilityFunctions.ToStr(objCreditMemoAddRq.CreditMemoAdd.CreditMemoLineAdd[i].ItemRef.FullName));
                                                        }
                                                        // Any line still without a ListID, whether the
                                                        // search gave none or the JSON had none, is queued
                                                        // for creation. The Contains check keeps each name
                                                        // once even when several lines share it.
                                                        if (UtilityFunctions.ToStr(objCreditMemoAddRq.CreditMemoAdd.CreditMemoLineAdd[i].ItemRef.ListID) == "")                                                        
                                                        {
                                                            if (!ObjItemsCreated.Keys.Contains(objCreditMemoAddRq.CreditMemoAdd.CreditMemoLineAdd[i].ItemRef.FullName))
                                                                ObjItemsCreated.Add(objCreditMemoAddRq.CreditMemoAdd.CreditMemoLineAdd[i].ItemRef.FullName, new QBDItemResponse());
                                                        }

                                                    }
                                                }
                                                // An empty creation list means every item was
                                                // resolved, so the memo is posted directly in the
                                                // else branch.
                                                if (ObjItemsCreated.Count > 0)
                                                {
                                                    //Create Item
                                                    if (CreateUnfoundItemCreditMemo(ref objCreditMemoAddRq, requestMsgSet, objItemPostSettingDTO, ref ObjItemsCreated, OrderDTO.ItemInventory, ref Message, OrderDTO.VendorName, sessionManager))
                                                    {
                                                        // Every queued name must come back with a ListID.
                                                        // Example: if "A" returns "L2" and is visited first,
                                                        // it joins the map and its line gets "L2". If "B"
                                                        // then comes back empty, one error is recorded, the
                                                        // loop breaks and blnSuccess stays false, so nothing
                                                        // is posted.
                                                        bool blnSuccess = true;
                                                        foreach (KeyValuePair<string, QBDItemResponse> obj in ObjItemsCreated)
                                                        {
                                                            if (UtilityFunctions.ToStr(obj.Value.ListID) == "")
                                                            {
                                                                objOrderMessage1 = new QBDOrderTransactionResponse();
                                                                objOrderMessage1.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                                                objOrderMessage1.OrderID = OrderDTO.OrderID;
                                                                objOrderMessage1.ConsolidateType = OrderDTO.ConsolidateType;
                                                                objOrderMessage1.OrderSyncType = OrderDTO.OrderSyncType;

                                                                // The code reads an entry under the empty-string key
                                                                // as a general message. When the failing item has no
                                                                // message of its own, that general message is
                                                                // reported. Otherwise the item's own message is
                                                                // used, and the shared Message is only a last
                                                                // resort.
                                                                if (ObjItemsCreated.Keys.Contains("") && obj.Value.Message == "")
                                                                {
                                                                    objOrderMessage1.QBDTransactionMessage = string.Format(strErrorMessage, "Creating", "Item") + ObjItemsCreated[""].Message;
                                                                }
                                                                else if (obj.Value.Message != "")
                                                                {
                                                                    objOrderMessage1.QBDTransactionMessage = string.Format(strErrorMessage, "Creating", "Item") + obj.Value.Message;
                                                                }
                                                                else
                                                                {
                                                                    objOrderMessage1.QBDTransactionMessage = string.Format(strErrorMessage, "Creating", "Item") + Message;
                                                                }

                                                                objOrderMessage1.QBDTransactionMessage += DeleteMessage;
                                                                TransactionMessages.Add(objOrderMessage1);
                                                                blnSuccess = false;
                                                                break;
                                                            }
                                                            else
                                                            {
                                                                // A created item joins ObjItemsToPost so the batch
                                                                // result lists it, and its ListID is written onto
                                                                // the first memo line with that name. First throws
                                                                // if no line matches, and the per-order catch would
                                                                // then report the order.
                                                                ObjItemsToPost[obj.Key] = obj.Value;
                                                                objCreditMemoAddRq.CreditMemoAdd.CreditMemoLineAdd.First(dto => dto.ItemRef != null && dto.ItemRef.FullName == obj.Key).ItemRef.ListID = UtilityFunctions.ToStr(obj.Value.ListID);
                                                            }
                                                        }

                                                        if (blnSuccess)
                                                        {
                                                            try
                                                            {
                                                                // The memo is rebuilt from OrderPostDetail and sent
                                                                // together with the batch's credit memo settings.
                                                                // The response PostCreditMemo returns becomes the
                                                                // order's recorded result.
                                                                TransactionMessages.Add(PostCreditMemo(OrderDTO.OrderID, ref Message, OrderDTO.ConsolidateType, OrderDTO.OrderSyncType, sessionManager, CommonUtility.convertJsonToObject<CreditMemoAddRq>(OrderDTO.OrderPostDetail), OrdersToPost.CreditmemoPostSettings));
                                                                // Right after Add, the posted response is the last
                                                                // element, which is why it is reached through Count
                                                                // - 1. The automation flag and the delete text are
                                                                // set here because PostCreditMemo is not given them.
                                                                TransactionMessages[TransactionMessages.Count - 1].IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                                                TransactionMessages[TransactionMessages.Count - 1].QBDTransactionMessage += DeleteMessage;

                                                            }
                                                            catch (Exception ex)
                                                            {
                                                                objOrderMessage1 = new QBDOrderTransactionResponse();
                                                                objOrderMessage1.OrderID = OrderDTO.OrderID;
                                                                objOrderMessage1.ConsolidateType = OrderDTO.ConsolidateType;
                                                                objOrderMessage1.OrderSyncType = OrderDTO.OrderSyncType;
                                                                objOrderMessage1.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                                                // When the exception has an inner exception with a
                                                                // message, that message is used in place of the
                                                                // outer one.
                                                                if (ex.InnerException != null && ex.InnerException.Message != null)
                                                                {
                                                                    objOrderMessage1.QBDTransactionMessage = string.Format(strErrorMessage, "Search", "Item") + ex.InnerException.Message;
                                                                }
                                                                else
                                                                {
                                                                    objOrderMessage1.QBDTransactionMessage = string.Format(strErrorMessage, "Search", "Item") + ex.Message;
                                                                }

                                                                objOrderMessage1.QBDTransactionMessage += DeleteMessage;
                                                                TransactionMessages.Add(objOrderMessage1);
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        objOrderMessage1 = new QBDOrderTransactionResponse();
                                                        objOrderMessage1.OrderID = OrderDTO.OrderID;
                                                        objOrderMessage1.ConsolidateType = OrderDTO.ConsolidateType;
                                                        objOrderMessage1.OrderSyncType = OrderDTO.OrderSyncType;
                                                        objOrderMessage1.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                                        // A false return from item creation is reported with
                                                        // the shared Message when it has text, or with a
                                                        // fixed sentence otherwise.
                                                        if (Message != "")
                                                        {
                                                            objOrderMessage1.QBDTransactionMessage = "Error While create Items in QuickBooks.Error :" + Message;
                                                        }
                                                        else
                                                        {
                                                            objOrderMessage1.QBDTransactionMessage = "Error While create Items in QuickBooks.";
                                                        }

                                                        objOrderMessage1.QBDTransactionMessage += DeleteMessage;
                                                        TransactionMessages.Add(objOrderMessage1);
                                                    }
                                                }
                                                else
                                                {
                                                    try
                                                    {
                                                        // No item needed creating, so the memo is posted at
                                                        // once, with the same re-parse and message handling
                                                        // as the created-items path.
                                                        TransactionMessages.Add(PostCreditMemo(OrderDTO.OrderID, ref Message, OrderDTO.ConsolidateType, OrderDTO.OrderSyncType, sessionManager, CommonUtility.convertJsonToObject<CreditMemoAddRq>(OrderDTO.OrderPostDetail), OrdersToPost.CreditmemoPostSettings));
                                                        TransactionMessages[TransactionMessages.Count - 1].IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                                        TransactionMessages[TransactionMessages.Count - 1].QBDTransactionMessage += DeleteMessage;

                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        objOrderMessage1 = new QBDOrderTransactionResponse();
                                                        objOrderMessage1.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                                        objOrderMessage1.OrderID = OrderDTO.OrderID;
                                                        objOrderMessage1.ConsolidateType = OrderDTO.ConsolidateType;
                                                        objOrderMessage1.OrderSyncType = OrderDTO.OrderSyncType;
                                                        if (ex.InnerException != null && ex.InnerException.Message != null)
                                                        {
                                                            objOrderMessage1.QBDTransactionMessage = string.Format(strErrorMessage, "Search", "Item") + ex.InnerException.Message;
                                                        }
                                                        else
                                                        {
                                                            objOrderMessage1.QBDTransactionMessage = string.Format(strErrorMessage, "Search", "Item") + ex.Message;
                                                        }

                                                        objOrderMessage1.QBDTransactionMessage += DeleteMessage;
                                                        TransactionMessages.Add(objOrderMessage1);
                                                    }
                                                }

                                            }
                                            else
                                            {
                                                // Reached when the item search fails after the
                                                // customer was created. The created customer stays
                                                // in ObjCustomers even though this memo is not
                                                // posted.
                                                objOrderMessage1 = new QBDOrderTransactionResponse();
                                                objOrderMessage1.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                                objOrderMessage1.OrderID = OrderDTO.OrderID;
                                                objOrderMessage1.ConsolidateType = OrderDTO.ConsolidateType;
                                                objOrderMessage1.OrderSyncType = OrderDTO.OrderSyncType;
                                                objOrderMessage1.QBDTransactionMessage = string.Format(strErrorMessage, "Search", "Item") + " " + Message;

                                                objOrderMessage1.QBDTransactionMessage += DeleteMessage;
                                                TransactionMessages.Add(objOrderMessage1);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        objOrderMessage1 = new QBDOrderTransactionResponse();
                                        objOrderMessage1.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                        objOrderMessage1.OrderID = OrderDTO.OrderID;
                                        objOrderMessage1.ConsolidateType = OrderDTO.ConsolidateType;
                                        objOrderMessage1.OrderSyncType = OrderDTO.OrderSyncType;
                                        // A null or empty result from customer creation gives only
                                        // the generic text, without the customer name or the
                                        // shared Message.
                                        objOrderMessage1.QBDTransactionMessage = string.Format(strErrorMessage, "Creating", "Customer");

                                        objOrderMessage1.QBDTransactionMessage += DeleteMessage;
                                        TransactionMessages.Add(objOrderMessage1);
                                    }
                                    // Reset so the variable does not keep this order's
                                    // created-customer map past this branch.
                                    objCustomerCreated = null;
                                }
                                else
                                {
                                    // The memo's customer needs no creation here, so any entry
                                    // under that name is removed from the map returned to the
                                    // caller.
                                    ObjCustomers.Remove(UtilityFunctions.ToStr(objCreditMemoAddRq.CreditMemoAdd.CustomerRef.FullName));
                                    // From here the item handling repeats the created-customer
                                    // path step for step. The exceptions are that the queued name
                                    // goes through ToStr and the create-failure message uses
                                    // strErrorMessage. A change to one path usually has to be made
                                    // in the other as well.
                                    if (SearchItemForCreditMemo(ref objCreditMemoAddRq, objAccountingSoftwareDTO, objItemPostSettingDTO, requestMsgSet, ref ObjItemsToPost, ref Message, sessionManager))
                                    {
                                        ObjItemsCreated = new Dictionary<string, QBDItemResponse>();
                                        // Each line with a name that the search returned either
                                        // takes the found ListID, which removes the name from
                                        // ObjItemsToPost, or is queued for creation.
                                        for (int i = 0; i < objCreditMemoAddRq.CreditMemoAdd.CreditMemoLineAdd.Count; i++)
                                        {
                                            if (objCreditMemoAddRq.CreditMemoAdd.CreditMemoLineAdd[i].ItemRef != null && ObjItemsToPost.Keys.Contains(UtilityFunctions.ToStr(objCreditMemoAddRq.CreditMemoAdd.CreditMemoLineAdd[i].ItemRef.FullName)))
                                            {
                                                if (UtilityFunctions.ToStr(ObjItemsToPost[UtilityFunctions.ToStr(objCreditMemoAddRq.CreditMemoAdd.CreditMemoLineAdd[i].ItemRef.FullName)].ListID) != "")
                                                {
                                                    objCreditMemoAddRq.CreditMemoAdd.CreditMemoLineAdd[i].ItemRef.ListID = UtilityFunctions.ToStr(ObjItemsToPost[UtilityFunctions.ToStr(objCreditMemoAddRq.CreditMemoAdd.CreditMemoLineAdd[i].ItemRef.FullName)].ListID);
                                                    ObjItemsToPost.Remove(UtilityFunctions.ToStr(objCreditMemoAddRq.CreditMemoAdd.CreditMemoLineAdd[i].ItemRef.FullName));
                                                }
                                                if (UtilityFunctions.ToStr(objCreditMemoAddRq.CreditMemoAdd.CreditMemoLineAdd[i].ItemRef.ListID) == "")
                                                {
                                                    // Queued once per name, as in the created-customer
                                                    // path.
                                                    if (!ObjItemsCreated.Keys.Contains(objCreditMemoAddRq.CreditMemoAdd.CreditMemoLineAdd[i].ItemRef.FullName))
                                                        ObjItemsCreated.Add(UtilityFunctions.ToStr(objCreditMemoAddRq.CreditMemoAdd.CreditMemoLineAdd[i].ItemRef.FullName), new QBDItemResponse());
                                                }

                                            }
                                        }
                                        // No queued names means every line already has a ListID,
                                        // so the memo is posted directly.
                                        if (ObjItemsCreated.Count > 0)
                                        {
                                            //Create Item
                                            if (CreateUnfoundItemCreditMemo(ref objCreditMemoAddRq, requestMsgSet, objItemPostSettingDTO, ref ObjItemsCreated, OrderDTO.ItemInventory, ref Message, OrderDTO.VendorName, sessionManager))
                                            {
                                                // The first item that comes back without a ListID
                                                // ends the loop with one error and blocks the post.
                                                bool blnSuccess = true;
                                                foreach (KeyValuePair<string, QBDItemResponse> obj in ObjItemsCreated)
                                                {
                                                    // ListID is compared through ToStr, as in the
                                                    // matching check in the created-customer path.
                                                    if (UtilityFunctions.ToStr(obj.Value.ListID) == "")
                                                    {
                                                        objOrderMessage1 = new QBDOrderTransactionResponse();
                                                        objOrderMessage1.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                                        objOrderMessage1.OrderID = OrderDTO.OrderID;
                                                        objOrderMessage1.ConsolidateType = OrderDTO.ConsolidateType;
                                                        objOrderMessage1.OrderSyncType = OrderDTO.OrderSyncType;
                                                        // Preference order for the message: the general
                                                        // empty-key message when the item has none, then the
                                                        // item's own message, then the shared Message.
                                                        if (ObjItemsCreated.Keys.Contains("") && obj.Value.Message == "")
                                                        {
                                                            objOrderMessage1.QBDTransactionMessage = string.Format(strErrorMessage, "Creating", "Item") + ObjItemsCreated[""].Message;
                                                        }
                                                        else if (obj.Value.Message != "")
                                                        {
                                                            objOrderMessage1.QBDTransactionMessage = string.Format(strErrorMessage, "Creating", "Item") + obj.Value.Message;
                                                        }
                                                        else
                                                        {
                                                            objOrderMessage1.QBDTransactionMessage = string.Format(strErrorMessage, "Creating", "Item") + Message;
                                                        }

                                                        objOrderMessage1.QBDTransactionMessage += DeleteMessage;
                                                        TransactionMessages.Add(objOrderMessage1);
                                                        blnSuccess = false;
                                                        break;
                                                    }
                                                    else
                                                    {
                                                        // Same bookkeeping as the created-customer path:
                                                        // created items join the returned map, and their
                                                        // ListID goes onto the first matching line.
                                                        ObjItemsToPost[obj.Key] = obj.Value;
                                                        objCreditMemoAddRq.CreditMemoAdd.CreditMemoLineAdd.First(dto => dto.ItemRef != null && dto.ItemRef.FullName == obj.Key).ItemRef.ListID = UtilityFunctions.ToStr(obj.Value.ListID);
                                                    }
                                                }

                                                if (blnSuccess)
                                                {
                                                    try
                                                    {
                                                        // Posts from a fresh parse of OrderPostDetail, and
                                                        // the returned response becomes the order's message.
                                                        TransactionMessages.Add(PostCreditMemo(OrderDTO.OrderID, ref Message, OrderDTO.ConsolidateType, OrderDTO.OrderSyncType, sessionManager, CommonUtility.convertJsonToObject<CreditMemoAddRq>(OrderDTO.OrderPostDetail), OrdersToPost.CreditmemoPostSettings));
                                                        TransactionMessages[TransactionMessages.Count - 1].IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                                        TransactionMessages[TransactionMessages.Count - 1].QBDTransactionMessage += DeleteMessage;

                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        objOrderMessage1 = new QBDOrderTransactionResponse();
                                                        objOrderMessage1.OrderID = OrderDTO.OrderID;
                                                        objOrderMessage1.ConsolidateType = OrderDTO.ConsolidateType;
                                                        objOrderMessage1.OrderSyncType = OrderDTO.OrderSyncType;
                                                        objOrderMessage1.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                                        if (ex.InnerException != null && ex.InnerException.Message != null)
                                                        {
                                                            objOrderMessage1.QBDTransactionMessage = string.Format(strErrorMessage, "Search", "Item") + ex.InnerException.Message;
                                                        }
                                                        else
                                                        {
                                                            objOrderMessage1.QBDTransactionMessage = string.Format(strErrorMessage, "Search", "Item") + ex.Message;
                                                        }

                                                        objOrderMessage1.QBDTransactionMessage += DeleteMessage;
                                                        TransactionMessages.Add(objOrderMessage1);
                                                    }
                                                }

                                            }
                                            else
                                            {
                                                objOrderMessage1 = new QBDOrderTransactionResponse();
                                                objOrderMessage1.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                                objOrderMessage1.OrderID = OrderDTO.OrderID;
                                                objOrderMessage1.ConsolidateType = OrderDTO.ConsolidateType;
                                                objOrderMessage1.OrderSyncType = OrderDTO.OrderSyncType;
                                                // Failed item creation here is reported through
                                                // strErrorMessage, with the shared Message after a
                                                // space.
                                                objOrderMessage1.QBDTransactionMessage = string.Format(strErrorMessage, "Create", "Item") + " " + Message;

                                                objOrderMessage1.QBDTransactionMessage += DeleteMessage;
                                                TransactionMessages.Add(objOrderMessage1);
                                            }
                                        }
                                        else
                                        {
                                            try
                                            {
                                                // Direct post when every item line already had a
                                                // ListID.
                                                TransactionMessages.Add(PostCreditMemo(OrderDTO.OrderID, ref Message, OrderDTO.ConsolidateType, OrderDTO.OrderSyncType, sessionManager, CommonUtility.convertJsonToObject<CreditMemoAddRq>(OrderDTO.OrderPostDetail), OrdersToPost.CreditmemoPostSettings));
                                                TransactionMessages[TransactionMessages.Count - 1].IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                                TransactionMessages[TransactionMessages.Count - 1].QBDTransactionMessage += DeleteMessage;

                                            }
                                            catch (Exception ex)
                                            {
                                                objOrderMessage1 = new QBDOrderTransactionResponse();
                                                objOrderMessage1.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                                objOrderMessage1.OrderID = OrderDTO.OrderID;
                                                objOrderMessage1.ConsolidateType = OrderDTO.ConsolidateType;
                                                objOrderMessage1.OrderSyncType = OrderDTO.OrderSyncType;
                                                if (ex.InnerException != null && ex.InnerException.Message != null)
                                                {
                                                    objOrderMessage1.QBDTransactionMessage = string.Format(strErrorMessage, "Search", "Item") + ex.InnerException.Message;
                                                }
                                                else
                                                {
                                                    objOrderMessage1.QBDTransactionMessage = string.Format(strErrorMessage, "Search", "Item") + ex.Message;
                                                }

                                                objOrderMessage1.QBDTransactionMessage += DeleteMessage;
                                                TransactionMessages.Add(objOrderMessage1);
                                            }
                                        }

                                    }
                                    else
                                    {
                                        objOrderMessage1 = new QBDOrderTransactionResponse();
                                        objOrderMessage1.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                        objOrderMessage1.OrderID = OrderDTO.OrderID;
                                        objOrderMessage1.ConsolidateType = OrderDTO.ConsolidateType;
                                        objOrderMessage1.OrderSyncType = OrderDTO.OrderSyncType;
                                        // Item search failure: the order is recorded with the
                                        // shared Message, and nothing is posted.
                                        objOrderMessage1.QBDTransactionMessage = string.Format(strErrorMessage, "Search", "Item") + " " + Message;

                                        objOrderMessage1.QBDTransactionMessage += DeleteMessage;
                                        TransactionMessages.Add(objOrderMessage1);
                                    }

                                }
                            }
                            else
                            {
                                objOrderMessage1 = new QBDOrderTransactionResponse();
                                objOrderMessage1.OrderID = OrderDTO.OrderID;
                                objOrderMessage1.ConsolidateType = OrderDTO.ConsolidateType;
                                objOrderMessage1.OrderSyncType = OrderDTO.OrderSyncType;
                                objOrderMessage1.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                // Customer search failure: no item work and no posting happen for
                                // this order.
                                objOrderMessage1.QBDTransactionMessage = string.Format(strErrorMessage, "Search", "Customer") + " " + Message;

                                objOrderMessage1.QBDTransactionMessage += DeleteMessage;
                                TransactionMessages.Add(objOrderMessage1);
                            }
                        }
                        catch (Exception ex)
                        {
                            // The exception is logged before a message is built, so it reaches the
                            // log even if building the message fails.
                            m_Logger.Exception(ex, true);
                            // Building the message is kept in its own try. The inner catch only
                            // logs, so one bad order cannot end the batch.
                            try
                            {
                                objOrderMessage1 = new QBDOrderTransactionResponse();
                                objOrderMessage1.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                objOrderMessage1.OrderID = OrderDTO.OrderID;
                                objOrderMessage1.ConsolidateType = OrderDTO.ConsolidateType;
                                objOrderMessage1.OrderSyncType = OrderDTO.OrderSyncType;
                                // ex.Message is followed by whatever the shared Message holds at
                                // this point, which can include text from steps that ran before
                                // the throw.
                                objOrderMessage1.QBDTransactionMessage = string.Format(strErrorMessage, "Process", "Transaction") + ex.Message + " " + Message;

                                objOrderMessage1.QBDTransactionMessage += DeleteMessage;
                                TransactionMessages.Add(objOrderMessage1);
                            }
                            catch (Exception innerEx)
                            {
                                m_Logger.Exception(innerEx, true);
                            }
                        }
                    }

                    // Status "0" means the batch ran, not that every order posted. Each order's
                    // own result is in the TransactionMessages element.
                    ObjMessages.Add("0");
                    ObjMessages.Add("Success");
                    ObjMessages.Add(TransactionMessages);
                    ObjMessages.Add(ObjCustomers);
                    ObjMessages.Add(ObjItemsToPost);

                }
                else
                {
                    // On a connection failure no order is processed, and the result has only three
                    // elements, with no message list or maps.
                    ObjMessages.Add("1");
                    ObjMessages.Add("Error");
                    // connectionmsg is a class-level text. It is used once and then cleared here,
                    // so a later call does not report the same connection error again.
                    if (connectionmsg != "")
                    {
                        ObjMessages.Add(connectionmsg);
                        connectionmsg = "";
                    }
                    else
                    {
                        // strErrorConnecttoQB is the fallback when no specific connection text is
                        // available.
                        ObjMessages.Add(strErrorConnecttoQB);
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached for failures outside the per-order handling, such as an exception from
                // connecting or from building the message set. The result then has the same
                // three-element error shape.
                ObjMessages.Add("1");
                ObjMessages.Add("Error");
                if (ex.InnerException != null && ex.InnerException.Message != null)
                {
                    ObjMessages.Add(ex.InnerException.Message);
                }
                else
                {
                    ObjMessages.Add(ex.Message);
                }

                m_Logger.Exception(ex, true);
            }
            finally
            {
                // The session is disconnected on every path that obtained one, including after an
                // exception.
                if (sessionManager != null)
                {
                    DisconnectFromQuickBooks(sessionManager);
                }
                // rp and ticket are class-level members rather than locals, and they are closed
                // here even when sessionManager is null.
                if (rp != null)
                {
                    // EndSession and CloseConnection each sit in their own try, so a failure in
                    // EndSession still lets CloseConnection run. Both failures are only logged.
                    try { rp.EndSession(ticket); }
                    catch (Exception ex) { m_Logger.Exception(ex, true); }
                    try { rp.CloseConnection(); }
                    catch (Exception ex) { m_Logger.Exception(ex, true); }
                }
            }
            // The list has five elements on success and three after a connection failure or a
            // caught error.
            return ObjMessages;
        }
    }
}
