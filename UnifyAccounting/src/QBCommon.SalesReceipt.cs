/*
 * Posts a batch of orders to QuickBooks Desktop as sales receipts over one session and reports an
 * outcome for each order. For each order the JSON detail is adjusted and parsed, then checked
 * against existing transactions. Its tax code, payment method and shipping method are prepared,
 * its customer and line items are looked up or created, and only then is the receipt posted.
 * Customer and item lookups share one request message set and two dictionaries that carry results
 * from order to order and are returned to the caller. A failure inside one order becomes a result
 * entry and does not stop the batch, and the session and connection are closed on every exit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Interop.QBFC16;
using System.Xml.Linq;
using UnifyDTO.Response;
using UnifyDTO;
using UnifyDTO.Request;
using UnifyUtility;

namespace UnifyAccounting
{
    partial class QBCommon
    {

        /// <summary>
        /// Returns an ArrayList whose first two entries are a status code and a word. On success
        /// they are "0" and "Success", followed by the list of per-order results, the customer
        /// dictionary and the item dictionary. On a failed connection or an exception outside the
        /// per-order handling they are "1" and "Error", followed by one message string. Callers
        /// read the entries by position, so the order of the Add calls below is part of the
        /// contract.
        /// </summary>
        public override ArrayList PostToQuickBooks_SalesRecipt(
            QBDPostRequest OrdersToPost,
            AccountingSoftwareDTO objAccountingSoftwareDTO
            )
        {

            // Customers resolved during the batch, keyed by full name. It is passed by ref to the
            // customer search for every order and returned as the fourth result entry.
            Dictionary<string, QBDCustomerResponse> myCustomers = null;
            // Items resolved during the batch, keyed by full name. It is passed by ref to the item
            // search for every order, loses entries as lines take their ListID from it, gains
            // newly created items, and is returned as the fifth result entry.
            Dictionary<string, QBDItemResponse> myItems = null;
            // Names of line items that still have no ListID after the item search, waiting to be
            // created. A new dictionary is made for each order before the creation step, so names
            // never carry over between orders.
            Dictionary<string, QBDItemResponse> myGroupItems = null;

            // Results collected in the order the orders are processed, returned as the third
            // result entry.
            List<QBDOrderTransactionResponse> orderTransIds = null;
            // Holder for the result being built for the current order. It is reassigned before
            // each use, either to a new object or to a search result, so nothing from an earlier
            // order leaks into it.
            QBDOrderTransactionResponse oneOrderTransId = null;

            // Result of the customer creation call, keyed by full name. It is set to null again
            // once the created-customer path finishes.
            Dictionary<string, QBDCustomerResponse> tempCustomies = null;

            CustomerPostSetting objCustomerSetting = null;

            ItemPostSetting objItemSetting = null;


            // Created as the first step inside the try, so the connection-failure branch and the
            // outer catch can both add to it without a null check.
            ArrayList returnValue = null;
            // Error text that the helpers fill by ref. It is reset near the start of each order
            // and appended to the message of whichever step reports a failure.
            string strErrorMessageTemp = String.Empty;
            // Filled by ref by the customer search. When it is non-empty it replaces the order's
            // JSON detail string.
            string strCustomerName = "";
            // Declared outside the try so the finally block can disconnect even when an exception
            // is thrown after the connection opens.
            QBSessionManager sessionManager = null;


            try
            {
                // Adding to an ArrayList does not throw, so from here on every path leaves at
                // least the status entries in place.
                returnValue = new ArrayList();

                //Connect to Quickbooks
                sessionManager = ConnectToQuickBooks(objAccountingSoftwareDTO);
                // A null session means no connection was opened. The else branch then reports the
                // text kept in connectionmsg, or the generic connection error when that text is
                // empty.
                if ((sessionManager != null))
                {
                    IMsgSetRequest requestMessageSet = null;

                    // One request message set is created for the whole batch and handed to every
                    // customer and item lookup and creation call below.
                    requestMessageSet = GetLatestMessageSetRequestInterface(sessionManager, objAccountingSoftwareDTO.BaseVersion);

                    // With roeContinue, QuickBooks keeps processing the remaining requests in a
                    // message set after one of them fails, instead of stopping at the first error.
                    requestMessageSet.Attributes.OnError = ENRqOnError.roeContinue;

                    // The dictionaries exist only once a session is open. On the
                    // connection-failure path they are never created or returned.
                    myCustomers = new Dictionary<string, QBDCustomerResponse>();
                    myItems = new Dictionary<string, QBDItemResponse>();
                    orderTransIds = new List<QBDOrderTransactionResponse>();


                    // Each order is handled inside its own try, so an exception ends only that
                    // order and the loop goes on to the next one.
                    foreach (OrderPostRequest OneOrder in OrdersToPost.TransactionToCreate)
                    {

                        // Notes gathered while preparing this order: deletion, tax code, payment
                        // method and shipping method text. They are appended to the end of
                        // whatever message this order's result finally carries.
                        string TransactionMessage = "";

                        try
                        {
                            // Runs first for each order, and its returned text becomes the start
                            // of TransactionMessage. strErrorMessageTemp is cleared only after
                            // this call, so text left over from the previous order is gone before
                            // the next helper runs.
                            TransactionMessage = deleteTransaction(OrdersToPost, requestMessageSet, OneOrder, objAccountingSoftwareDTO, sessionManager);
                            strErrorMessageTemp = "";
                            // Both settings come from the batch, so every order uses the same
                            // customer and item settings. They are read again on each pass but do
                            // not change.
                            objCustomerSetting = OrdersToPost.CustomerSetting;
                            objItemSetting = OrdersToPost.ItemSetting;

                            // The order's JSON is rewritten before it is parsed. The group item
                            // amount, converted to a double, and the flag for posting group items
                            // as individual lines therefore shape the text that every later step
                            // reads, including the second parse done at posting time.
                            OneOrder.OrderPostDetail = UpdateTransactionRequestForGroupItemprice(OneOrder.OrderPostDetail, "SALES RECEIPT", sessionManager, UnifyDTO.UtilityFunctions.ToDouble(OneOrder.GroupItemAmount), OneOrder.IsPostGroupItemsAsIndividual);

                            // Assembly building runs only when the order asks for it and names
                            // specific line items. An order with the flag set but a null or empty
                            // list goes straight on.
                            if (OneOrder.IsBuildAssembly && OneOrder.SpecificLineItems != null && OneOrder.SpecificLineItems.Count > 0)
                            {
                                var aList = CheckAndBuildAssembly(OneOrder.OrderPostDetail, "SALES RECEIPT", sessionManager, OneOrder.SpecificLineItems);
                                // A false status ends this order: a result with the shortage
                                // message followed by the notes is added, and nothing is searched,
                                // created or posted for it.
                                if (aList.Status == false)
                                {
                                    oneOrderTransId = new QBDOrderTransactionResponse();
                                    oneOrderTransId.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                    oneOrderTransId.OrderID = OneOrder.OrderID;
                                    oneOrderTransId.ConsolidateType = OneOrder.ConsolidateType;
                                    oneOrderTransId.OrderSyncType = OneOrder.OrderSyncType;
                                    oneOrderTransId.QBDTransactionMessage = "QuickBooks does not have sufficent quantity to build assembly.";
                                    oneOrderTransId.QBDTransactionMessage += TransactionMessage;
                                    orderTransIds.Add(oneOrderTransId);
                                    continue;
                                }
                            }

                            // The request object parsed here is what the duplicate checks, the
                            // reference fixes and the customer and item lookups read and update.
                            SalesReceiptAddRq objSalesReceiptAddRq = CommonUtility.convertJsonToObject<SalesReceiptAddRq>(OneOrder.OrderPostDetail);


                            // Three duplicate-handling modes are tested in this order: delete a
                            // match by reference number, delete a match by memo, or search for a
                            // match and skip the order when one is found. The delete modes also
                            // need a non-empty RefNumber or Memo. When that value is empty,
                            // control falls through to the next test.
                            if (CommonUtility.SearchAndDeleteTransaction.ToUpper() == "REF" && UtilityFunctions.ToStr(objSalesReceiptAddRq.SalesReceiptAdd.RefNumber) != "")
                            {
                                // In the delete modes no result is added for an earlier match. The
                                // order carries on and is posted after the delete helper returns.
                                SearchAndDeleteTransaction(sessionManager, "SALES RECEIPT", UtilityFunctions.ToStr(objSalesReceiptAddRq.SalesReceiptAdd.RefNumber));
                            }
                            else if (CommonUtility.SearchTransactionBy.ToUpper() == "MEMO" && UtilityFunctions.ToStr(objSalesReceiptAddRq.SalesReceiptAdd.Memo) != "")
                            {
                                // Works like the reference-number case but is keyed on Memo, and
                                // it also receives the parsed request and the order.
                                SearchAndDeleteTransactionByMemo(sessionManager, "SALES RECEIPT", UtilityFunctions.ToStr(objSalesReceiptAddRq.SalesReceiptAdd.Memo), objSalesReceiptAddRq, OneOrder);
                            }
                            else
                            {
                                // In search mode a non-empty RefNumber takes priority. The memo is
                                // consulted only when there is no reference number and the memo
                                // setting is on.
                                if (UtilityFunctions.ToStr(objSalesReceiptAddRq.SalesReceiptAdd.RefNumber) != "")
                                {
                                    // Empty strings are passed when the request has no
                                    // CustomerRef, so the reference searches then have only the
                                    // number and the Other field to go on.
                                    string customerfullname = "";
                                    string customerlistid = "";
                                    if (objSalesReceiptAddRq.SalesReceiptAdd.CustomerRef != null)
                                    {
                                        customerfullname = UtilityFunctions.ToStr(objSalesReceiptAddRq.SalesReceiptAdd.CustomerRef.FullName);
                                        customerlistid = UtilityFunctions.ToStr(objSalesReceiptAddRq.SalesReceiptAdd.CustomerRef.ListID);
                                    }

                                    // The same reference number is looked up as a sales receipt,
                                    // then as an invoice, then as a sales order. The first
                                    // non-null hit becomes this order's result and the order is
                                    // skipped without posting. Example: RefNumber "1001" that is
                                    // not found as a receipt but is found as an invoice gives the
                                    // invoice result and stops before the sales order search.
                                    oneOrderTransId = SearchTransactionByRefNumber(sessionManager, "SALES RECEIPT", UtilityFunctions.ToStr(objSalesReceiptAddRq.SalesReceiptAdd.RefNumber), customerfullname, customerlistid, OneOrder, UtilityFunctions.ToStr(objSalesReceiptAddRq.SalesReceiptAdd.Other));
                                    if (oneOrderTransId != null)
                                    {
                                        orderTransIds.Add(oneOrderTransId);
                                        continue; //Already Exists   
                                    }
                                    oneOrderTransId = SearchTransactionByRefNumber(sessionManager, "INVOICE", UtilityFunctions.ToStr(objSalesReceiptAddRq.SalesReceiptAdd.RefNumber), customerfullname, customerlistid, OneOrder, UtilityFunctions.ToStr(objSalesReceiptAddRq.SalesReceiptAdd.Other));
                                    if (oneOrderTransId != null)
                                    {
                                        orderTransIds.Add(oneOrderTransId);
                                        continue; //Already Exists    
                                    }

                                    oneOrderTransId = SearchTransactionByRefNumber(sessionManager, "SALES ORDER", UtilityFunctions.ToStr(objSalesReceiptAddRq.SalesReceiptAdd.RefNumber), customerfullname, customerlistid, OneOrder, UtilityFunctions.ToStr(objSalesReceiptAddRq.SalesReceiptAdd.Other));
                                    if (oneOrderTransId != null)
                                    {
                                        orderTransIds.Add(oneOrderTransId);
                                        continue; //Already Exists 
                                    }
                                }
                                else if (CommonUtility.SearchTransactionBy.ToUpper() == "MEMO" && UtilityFunctions.ToStr(objSalesReceiptAddRq.SalesReceiptAdd.Memo) != "")
                                {
                                    // The memo search checks sales receipts only. A hit becomes
                                    // this order's result and the order is skipped.
                                    oneOrderTransId = SearchTransactionByMemo(sessionManager, "SALES RECEIPT", UtilityFunctions.ToStr(objSalesReceiptAddRq.SalesReceiptAdd.Memo), objSalesReceiptAddRq, OneOrder);
                                    if (oneOrderTransId != null)
                                    {
                                        orderTransIds.Add(oneOrderTransId);
                                        continue; //Already Exists   
                                    }
                                }
                            }



                            // A sales tax item given only by FullName, with an empty ListID, is
                            // handed to the out-of-state tax helper together with the vendor name.
                            if
                               (objSalesReceiptAddRq.SalesReceiptAdd.ItemSalesTaxRef != null)
                            {
                                if (UtilityFunctions.ToStr(objSalesReceiptAddRq.SalesReceiptAdd.ItemSalesTaxRef.ListID) == "" && UtilityFunctions.ToStr(objSalesReceiptAddRq.SalesReceiptAdd.ItemSalesTaxRef.FullName) != "")
                                {

                                    string outOfStateTaxMessage = "";
                                    // Whatever text the helper returns is appended to the notes
                                    // after a space. This step never ends the order.
                                    CheckAndAddOutOfStateTaxCode(UtilityFunctions.ToStr(objSalesReceiptAddRq.SalesReceiptAdd.ItemSalesTaxRef.FullName), sessionManager, ref outOfStateTaxMessage, OneOrder.VendorName);
                                    TransactionMessage = TransactionMessage + " " + outOfStateTaxMessage;
                                }
                            }


                            // A payment method given only by FullName is checked or added.
                            if (objSalesReceiptAddRq.SalesReceiptAdd.PaymentMethodRef != null &&
                                 UtilityFunctions.ToStr(objSalesReceiptAddRq.SalesReceiptAdd.PaymentMethodRef.FullName) != "" &&
                                 UtilityFunctions.ToStr(objSalesReceiptAddRq.SalesReceiptAdd.PaymentMethodRef.ListID) == "")
                            {
                                // On failure the result message is strErrorMessage formatted with
                                // "Creating" and "Payment Method", then the helper's error text,
                                // then the notes, and the order is skipped. On success the
                                // helper's text is appended to the notes.
                                if (!CheckAndAddPaymentMethod(objSalesReceiptAddRq.SalesReceiptAdd.PaymentMethodRef.FullName, sessionManager, ref strErrorMessageTemp))
                                {
                                    oneOrderTransId = new QBDOrderTransactionResponse();
                                    oneOrderTransId.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                    oneOrderTransId.OrderID = OneOrder.OrderID;
                                    oneOrderTransId.ConsolidateType = OneOrder.ConsolidateType;
                                    oneOrderTransId.OrderSyncType = OneOrder.OrderSyncType;
                                    oneOrderTransId.QBDTransactionMessage = String.Format(strErrorMessage, "Creating", "Payment Method") + strErrorMessageTemp;
                                    oneOrderTransId.QBDTransactionMessage += TransactionMessage;
                                    orderTransIds.Add(oneOrderTransId);
                                    continue;

                                }
                                else
                                    TransactionMessage = TransactionMessage + " " + strErrorMessageTemp;
                            }

                            // Unlike the payment method, the shipping method is checked whenever
                            // it has a FullName, even when a ListID is already set.
                            if (objSalesReceiptAddRq.SalesReceiptAdd.ShipMethodRef != null &&
                                  UtilityFunctions.ToStr(objSalesReceiptAddRq.SalesReceiptAdd.ShipMethodRef.FullName) != "")
                            {
                                // On failure a "Creating" / "Shipping Method" result is added and
                                // the order is skipped. On success the helper's text is added to
                                // the notes.
                                if (!CheckAndAddShippingMethod(objSalesReceiptAddRq.SalesReceiptAdd.ShipMethodRef.FullName, sessionManager, ref strErrorMessageTemp))
                                {
                                    oneOrderTransId = new QBDOrderTransactionResponse();
                                    oneOrderTransId.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                    oneOrderTransId.OrderID = OneOrder.OrderID;
                                    oneOrderTransId.ConsolidateType = OneOrder.ConsolidateType;
                                    oneOrderTransId.OrderSyncType = OneOrder.OrderSyncType;
                                    oneOrderTransId.QBDTransactionMessage = String.Format(strErrorMessage, "Creating", "Shipping Method") + strErrorMessageTemp;
                                    oneOrderTransId.QBDTransactionMessage += TransactionMessage;
                                    orderTransIds.Add(oneOrderTransId);
                                    continue;

                                }
                                else
                                    TransactionMessage = TransactionMessage + " " + strErrorMessageTemp;
                            }

                            if (objSalesReceiptAddRq == null)
                            {
                                oneOrderTransId = new QBDOrderTransactionResponse();
                                oneOrderTransId.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                oneOrderTransId.OrderID = OneOrder.OrderID;
                                oneOrderTransId.ConsolidateType = OneOrder.ConsolidateType;
                                oneOrderTransId.OrderSyncType = OneOrder.OrderSyncType;
                                oneOrderTransId.QBDTransactionMessage = "Error While Parsing SalesReceip" + OneOrder.OrderPostDetail;
                                oneOrderTransId.QBDTransactionMessage += TransactionMessage;
                                orderTransIds.Add(oneOrderTransId);
                                continue; //Invalid Format
                            }

                            // The customer search receives the request and the shared customer
                            // dictionary by ref and may set CustomerRef.ListID on the request. A
                            // false return leads to the "Search Customer" result at the end of
                            // this chain.
                            if (SearchCustomerForSalesRecipt(ref objSalesReceiptAddRq, objAccountingSoftwareDTO, objCustomerSetting, requestMessageSet, ref myCustomers, ref strErrorMessageTemp, OneOrder.CustomerInfo, ref strCustomerName, sessionManager))
                            {
                                // A non-empty name returned by the search replaces
                                // OrderPostDetail, and that string is what gets parsed again when
                                // the receipt is posted.
                                if (strCustomerName != "")
                                {
                                    OneOrder.OrderPostDetail = strCustomerName;
                                }

                                // A CustomerRef with a FullName but no ListID is sent to customer
                                // creation. When the ListID is already set, the else branch goes
                                // straight to the items.
                                if (UtilityFunctions.ToStr(objSalesReceiptAddRq.SalesReceiptAdd.CustomerRef.ListID) == "" &&
                                 UtilityFunctions.ToStr(objSalesReceiptAddRq.SalesReceiptAdd.CustomerRef.FullName) != "")
                                {
                                    tempCustomies = CreateUnfoundCustomerSalesRecepit(ref objSalesReceiptAddRq, requestMessageSet, objCustomerSetting, ref strErrorMessageTemp, OneOrder.CustomerInfo, sessionManager);
                                    // A null or empty creation result is reported as a "Creating
                                    // Customer" failure in the else branch below.
                                    if (tempCustomies != null && tempCustomies.Count > 0)
                                    {
                                        // The creation result is read by the customer's FullName,
                                        // and an entry whose ListID is still empty counts as a
                                        // failed creation. If that name is not a key, the indexer
                                        // throws KeyNotFoundException and the per-order catch
                                        // records the order instead.
                                        if (
                                            UtilityFunctions.ToStr(tempCustomies[UtilityFunctions.ToStr(objSalesReceiptAddRq.SalesReceiptAdd.CustomerRef.FullName)].ListID) == "")
                                        {
                                            oneOrderTransId = new QBDOrderTransactionResponse();
                                            oneOrderTransId.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                            oneOrderTransId.OrderID = OneOrder.OrderID;
                                            oneOrderTransId.ConsolidateType = OneOrder.ConsolidateType;
                                            oneOrderTransId.OrderSyncType = OneOrder.OrderSyncType;
                                            // The entry's own Message is preferred as the error
                                            // text. strErrorMessageTemp is used when that Message
                                            // is blank after trimming.
                                            if (tempCustomies[objSalesReceiptAddRq.SalesReceiptAdd.CustomerRef.FullName].Message.Trim() != "")
                                            {
                                                oneOrderTransId.QBDTransactionMessage = String.Format(strErrorMessage, "Creating", "Customer") + tempCustomies[objSalesReceiptAddRq.SalesReceiptAdd.CustomerRef.FullName].Message;
                                            }
                                            else
                                            {
                                                oneOrderTransId.QBDTransactionMessage = String.Format(strErrorMessage, "Creating", "Customer") + strErrorMessageTemp;

                                            }

                                            oneOrderTransId.QBDTransactionMessage += TransactionMessage;
                                            orderTransIds.Add(oneOrderTransId);
                                            continue;

                                        }
                                        else
                                        {
                                            // The created customer is stored in the shared
                                            // dictionary, so it appears in the customer dictionary
                                            // returned to the caller.
                                            myCustomers[objSalesReceiptAddRq.SalesReceiptAdd.CustomerRef.FullName] = tempCustomies[UtilityFunctions.ToStr(objSalesReceiptAddRq.SalesReceiptAdd.CustomerRef.FullName)];
                                            // The item search covers the request's lines and fills
                                            // the shared item dictionary by ref. A false return
                                            // leads to the "Search Item" result in the else branch
                                            // further down.
                                            if (SearchItemForSalesRecipt(ref objSalesReceiptAddRq, objAccountingSoftwareDTO, objItemSetting, requestMessageSet, ref myItems, ref strErrorMessageTemp, sessionManager))
                                            {

                                                myGroupItems = new Dictionary<string, QBDItemResponse>();
                                                for (int i = 0; i < objSalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd.Count; i++)
                                                {
                                                    // Lines whose item name is not a key at all are
                                                    // neither filled nor queued.
                                                    if (myItems.Keys.Contains(UtilityFunctions.ToStr(objSalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd[i].ItemRef.FullName)))
                                                    {
                                                        if (UtilityFunctions.ToStr(myItems[UtilityFunctions.ToStr(objSalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd[i].ItemRef.FullName)].ListID) != "")
                                                        {
                                                            objSalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd[i].ItemRef.ListID = UtilityFunctions.ToStr(myItems[UtilityFunctions.ToStr(objSalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd[i].ItemRef.FullName)].ListID);
                                                            // Removing an entry once a line has used it means
                                                            // the returned item dictionary no longer holds items
                                                            // already matched to a ListID.
                                                            myItems.Remove(UtilityFunctions.ToStr(objSalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd[i].ItemRef.FullName));
                                                        }

                                                        // The ContainsKey test queues a name only once when
                                                        // several lines share it. Add would throw on a
                                                        // duplicate key.
                                                        if ((UtilityFunctions.ToStr(objSalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd[i].ItemRef.ListID) == "" && (!myGroupItems.ContainsKey(UtilityFunctions.ToStr(objSalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd[i].ItemRef.FullName)))))
                                                        {
                                                            myGroupItems.Add(UtilityFunctions.ToStr(objSalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd[i].ItemRef.FullName), new QBDItemResponse());
                                                        }

                                                    }
                                                }

                                                // With nothing queued, no item needs creating and
                                                // the order goes straight to posting in the else
                                                // branch.
                                                if (myGroupItems.Count > 0)
                                                {
                                                    // The creation call fills each queued entry by ref.
                                                    // A false return records a "Creating Item" failure
                                                    // with the helper's text. A true return still has to
                                                    // be checked entry by entry below.
                                                    if (CreateUnfoundItemSalesRecipt(ref objSalesReceiptAddRq, requestMessageSet, objItemSetting, ref myGroupItems, OneOrder.ItemInventory, ref strErrorMessageTemp, OneOrder.VendorName, sessionManager))
                                                    {
                                                        // Starts true and is set to false on the first entry
                                                        // that still has no ListID. Posting happens only if
                                                        // it stays true.
                                                        bool blnFoundErrorItem = true;
                                                        foreach (var keyvalue in myGroupItems)
                                                        {
                                                            // The loop breaks at the first entry without a
                                                            // ListID, so at most one failed item is reported for
                                                            // an order.
                                                            if (UtilityFunctions.ToStr(keyvalue.Value.ListID) == "")
                                                            {

                                                                oneOrderTransId = new QBDOrderTransactionResponse();
                                                                oneOrderTransId.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                                                oneOrderTransId.OrderID = OneOrder.OrderID;
                                                                oneOrderTransId.ConsolidateType = OneOrder.ConsolidateType;
                                                                oneOrderTransId.OrderSyncType = OneOrder.OrderSyncType;
                                                                // The error text is chosen in this order: the
                                                                // message stored under the empty-string key when
                                                                // this entry's own message is empty, then this
                                                                // entry's own message, then strErrorMessageTemp.
                                                                if (myGroupItems.Keys.Contains("") && keyvalue.Value.Message == "")
                                                                {
                                                                    oneOrderTransId.QBDTransactionMessage = String.Format(strErrorMessage, "Creating", "Item") + myGroupItems[""].Message;
                                                                }
                                                                else if (keyvalue.Value.Message != "")
                                                                {
                                                                    oneOrderTransId.QBDTransactionMessage = String.Format(strErrorMessage, "Creating", "Item") + keyvalue.Value.Message;
                                                                }
                                                                else
                                                                {
                                                                    oneOrderTransId.QBDTransactionMessage = String.Format(strErrorMessage, "Creating", "Item") + strErrorMessageTemp;
                                                                }
                                                                oneOrderTransId.QBDTransactionMessage += TransactionMessage;
                                                                orderTransIds.Add(oneOrderTransId);
                                                                blnFoundErrorItem = false;
                                                                break;
                                                            }
                                                            else
                                                            {
                                                                // Each created entry is copied into the shared item
                                                                // dictionary, and its ListID is written onto the
                                                                // first line with that name. First throws when no
                                                                // line matches, and the per-order catch then records
                                                                // the order.
                                                                myItems[keyvalue.Key] = keyvalue.Value;
                                                                objSalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd.First(dto => dto.ItemRef.FullName == keyvalue.Key).ItemRef.ListID = UtilityFunctions.ToStr(keyvalue.Value.ListID);
                                                            }
                                                        }



                                                        if (blnFoundErrorItem)
                                                        {
                                                            try
                                                            {
                                                                // The receipt is posted from a fresh parse of
                                                                // OrderPostDetail. The result is appended, and its
                                                                // automation flag and notes are then set through the
                                                                // last position in the list, which holds the entry
                                                                // just added.
                                                                orderTransIds.Add(PostSalesReceipt(OneOrder.OrderID, ref strErrorMessageTemp, OneOrder.ConsolidateType, OneOrder.OrderSyncType, sessionManager, CommonUtility.convertJsonToObject<SalesReceiptAddRq>(OneOrder.OrderPostDetail)));
                                                                orderTransIds[orderTransIds.Count - 1].IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                                                orderTransIds[orderTransIds.Count - 1].QBDTransactionMessage += TransactionMessage;
                                                            }
                                                            catch (Exception e1)
                                                            {
                                                                // An exception thrown while posting becomes this
                                                                // order's result. The inner exception's message is
                                                                // used when there is one, and otherwise the
                                                                // exception's own message.
                                                                oneOrderTransId = new QBDOrderTransactionResponse();
                                                                oneOrderTransId.OrderID = OneOrder.OrderID;
                                                                oneOrderTransId.ConsolidateType = OneOrder.ConsolidateType;
                                                                oneOrderTransId.OrderSyncType = OneOrder.OrderSyncType;
                                                                oneOrderTransId.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                                                if ((e1.InnerException != null)
                                                                && (e1.InnerException.Message != null))
                                                                {
                                                                    oneOrderTransId.QBDTransactionMessage = String.Format(strErrorMessage, "Post", "Transaction") + e1.InnerException.Message;
                                                                }
                                                                else
                                                                {
                                                                    oneOrderTransId.QBDTransactionMessage = String.Format(strErrorMessage, "Post", "Transaction") + e1.Message;
                                                                }
                                                                oneOrderTransId.QBDTransactionMessage += TransactionMessage;
                                                                orderTransIds.Add(oneOrderTransId);
                                                            }


                                                        }


                                                    }
                                                    else
                                                    {
                                                        // The creation call itself returned false: the
                                                        // result carries the "Creating Item" text and the
                                                        // helper's error, and nothing is posted.
                                                        oneOrderTransId = new QBDOrderTransactionResponse();
                                                        oneOrderTransId.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                                        oneOrderTransId.OrderID = OneOrder.OrderID;
                                                        oneOrderTransId.ConsolidateType = OneOrder.ConsolidateType;
                                                        oneOrderTransId.OrderSyncType = OneOrder.OrderSyncType;
                                                        oneOrderTransId.QBDTransactionMessage = String.Format(strErrorMessage, "Creating", "Item") + " " + strErrorMessageTemp;
                                                        oneOrderTransId.QBDTransactionMessage += TransactionMessage;
                                                        orderTransIds.Add(oneOrderTransId);
                                                    }
                                                }
                                                else
                                                {
                                                    // No item needed creating, so the receipt is posted
                                                    // directly. An exception here is reported under the
                                                    // "Search" / "Item" format arguments.
                                                    try
                                                    {

                                                        orderTransIds.Add(PostSalesReceipt(OneOrder.OrderID, ref strErrorMessageTemp, OneOrder.ConsolidateType, OneOrder.OrderSyncType, sessionManager, CommonUtility.convertJsonToObject<SalesReceiptAddRq>(OneOrder.OrderPostDetail)));
                                                        orderTransIds[orderTransIds.Count - 1].IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                                        orderTransIds[orderTransIds.Count - 1].QBDTransactionMessage += TransactionMessage;
                                                    }
                                                    catch (Exception e1)
                                                    {
                                                        oneOrderTransId = new QBDOrderTransactionResponse();
                                                        oneOrderTransId.OrderID = OneOrder.OrderID;
                                                        oneOrderTransId.ConsolidateType = OneOrder.ConsolidateType;
                                                        oneOrderTransId.OrderSyncType = OneOrder.OrderSyncType;
                                                        oneOrderTransId.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                                        if ((e1.InnerException != null)
                                                         && (e1.InnerException.Message != null))
                                                        {
                                                            oneOrderTransId.QBDTransactionMessage = String.Format(strErrorMessage, "Search", "Item") + e1.InnerException.Message;
                                                        }
                                                        else
                                                        {
                                                            oneOrderTransId.QBDTransactionMessage = String.Format(strErrorMessage, "Search", "Item") + e1.Message;
                                                        }
                                                        oneOrderTransId.QBDTransactionMessage += TransactionMessage;
                                                        orderTransIds.Add(oneOrderTransId);
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // The item search returned false: a "Search Item"
                                                // result with the helper's error text is added, and
                                                // the order is neither created nor posted.
                                                oneOrderTransId = new QBDOrderTransactionResponse();
                                                oneOrderTransId.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                                oneOrderTransId.OrderID = OneOrder.OrderID;
                                                oneOrderTransId.ConsolidateType = OneOrder.ConsolidateType;
                                                oneOrderTransId.OrderSyncType = OneOrder.OrderSyncType;
                                                oneOrderTransId.QBDTransactionMessage = String.Format(strErrorMessage, "Search", "Item") + " " + strErrorMessageTemp;
                                                oneOrderTransId.QBDTransactionMessage += TransactionMessage;
                                                orderTransIds.Add(oneOrderTransId);
                                            }
                                        }

                                    }
                                    else
                                    {
                                        // Customer creation returned nothing usable, so the order
                                        // ends with a "Creating Customer" result and no item steps
                                        // run.
                                        oneOrderTransId = new QBDOrderTransactionResponse();
                                        oneOrderTransId.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                        oneOrderTransId.OrderID = OneOrder.OrderID;
                                        oneOrderTransId.ConsolidateType = OneOrder.ConsolidateType;
                                        oneOrderTransId.OrderSyncType = OneOrder.OrderSyncType;
                                        oneOrderTransId.QBDTransactionMessage = String.Format(strErrorMessage, "Creating", "Customer") + " " + strErrorMessageTemp;
                                        oneOrderTransId.QBDTransactionMessage += TransactionMessage;
                                        orderTransIds.Add(oneOrderTransId);

                                    }

                                    // Reset once the created-customer path is done. The next order
                                    // assigns it again before reading it.
                                    tempCustomies = null;
                                }
                                else
                                {

                                    // The customer already has a ListID, so its entry is taken out
                                    // of the shared dictionary. Example: with one order creating
                                    // "Smith" and a later order finding an existing "Jones", only
                                    // "Smith" is left in the returned dictionary.
                                    myCustomers.Remove(UtilityFunctions.ToStr(objSalesReceiptAddRq.SalesReceiptAdd.CustomerRef.FullName));
                                    // From here the item search, creation and posting steps repeat
                                    // the created-customer path with the same rules. Both copies
                                    // must be changed together to keep orders with new and
                                    // existing customers handled alike.
                                    if (SearchItemForSalesRecipt(ref objSalesReceiptAddRq, objAccountingSoftwareDTO, objItemSetting, requestMessageSet, ref myItems, ref strErrorMessageTemp, sessionManager))
                                    {

                                        // Rebuilt for this order from the lines still lacking a
                                        // ListID, using the same two-step pass as above.
                                        myGroupItems = new Dictionary<string, QBDItemResponse>();
                                        for (int i = 0; i < objSalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd.Count; i++)
                                        {
                                            if (myItems.Keys.Contains(UtilityFunctions.ToStr(objSalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd[i].ItemRef.FullName)))
                                            {
                                                if (UtilityFunctions.ToStr(myItems[UtilityFunctions.ToStr(objSalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd[i].ItemRef.FullName)].ListID) != "")
                                                {
                                                    objSalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd[i].ItemRef.ListID = UtilityFunctions.ToStr(myItems[UtilityFunctions.ToStr(objSalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd[i].ItemRef.FullName)].ListID);
                                                    myItems.Remove(UtilityFunctions.ToStr(objSalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd[i].ItemRef.FullName));
                                                }

                                                if ((UtilityFunctions.ToStr(objSalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd[i].ItemRef.ListID) == "" && (!myGroupItems.ContainsKey(UtilityFunctions.ToStr(objSalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd[i].ItemRef.FullName)))))
                                                {
                                                    myGroupItems.Add(UtilityFunctions.ToStr(objSalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd[i].ItemRef.FullName), new QBDItemResponse());
                                                }

                                            }
                                        }

                                        if (myGroupItems.Count > 0)
                                        {
                                            if (CreateUnfoundItemSalesRecipt(ref objSalesReceiptAddRq, requestMessageSet, objItemSetting, ref myGroupItems, OneOrder.ItemInventory, ref strErrorMessageTemp, OneOrder.VendorName, sessionManager))
                                            {
                                                // Cleared on the first created entry without a
                                                // ListID, which records one failure, stops the loop
                                                // and prevents posting.
                                                bool blnFoundErrorItem = true;
                                                foreach (var keyvalue in myGroupItems)
                                                {
                                                    if (UtilityFunctions.ToStr(keyvalue.Value.ListID) == "")
                                                    {

                                                        oneOrderTransId = new QBDOrderTransactionResponse();
                                                        oneOrderTransId.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                                        oneOrderTransId.OrderID = OneOrder.OrderID;
                                                        oneOrderTransId.ConsolidateType = OneOrder.ConsolidateType;
                                                        oneOrderTransId.OrderSyncType = OneOrder.OrderSyncType;
                                                        if (myGroupItems.Keys.Contains("") && keyvalue.Value.Message == "")
                                                        {
                                                            oneOrderTransId.QBDTransactionMessage = String.Format(strErrorMessage, "Creating", "Item") + myGroupItems[""].Message;
                                                        }
                                                        else if (keyvalue.Value.Message != "")
                                                        {
                                                            oneOrderTransId.QBDTransactionMessage = String.Format(strErrorMessage, "Creating", "Item") + keyvalue.Value.Message;
                                                        }
                                                        else
                                                        {
                                                            oneOrderTransId.QBDTransactionMessage = String.Format(strErrorMessage, "Creating", "Item") + strErrorMessageTemp;
                                                        }
                                                        oneOrderTransId.QBDTransactionMessage += TransactionMessage;
                                                        orderTransIds.Add(oneOrderTransId);
                                                        blnFoundErrorItem = false;
                                                        break;
                                                    }
                                                    else
                                                    {
                                                        // Successful creations go back into the shared item
                                                        // dictionary and onto the first line with the
                                                        // matching name.
                                                        myItems[keyvalue.Key] = keyvalue.Value;
                                                        objSalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd.First(dto => dto.ItemRef.FullName == keyvalue.Key).ItemRef.ListID = UtilityFunctions.ToStr(keyvalue.Value.ListID);
                                                    }
                                                }



                                                if (blnFoundErrorItem)
                                                {
                                                    try
                                                    {

                                                        // Posted from a fresh parse of OrderPostDetail, with
                                                        // the flag and notes set on the last list entry.
                                                        orderTransIds.Add(PostSalesReceipt(OneOrder.OrderID, ref strErrorMessageTemp, OneOrder.ConsolidateType, OneOrder.OrderSyncType, sessionManager, CommonUtility.convertJsonToObject<SalesReceiptAddRq>(OneOrder.OrderPostDetail)));
                                                        orderTransIds[orderTransIds.Count - 1].IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                                        orderTransIds[orderTransIds.Count - 1].QBDTransactionMessage += TransactionMessage;
                                                    }
                                                    catch (Exception e1)
                                                    {
                                                        oneOrderTransId = new QBDOrderTransactionResponse();
                                                        oneOrderTransId.OrderID = OneOrder.OrderID;
                                                        oneOrderTransId.ConsolidateType = OneOrder.ConsolidateType;
                                                        oneOrderTransId.OrderSyncType = OneOrder.OrderSyncType;
                                                        oneOrderTransId.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                                        if ((e1.InnerException != null) && (e1.InnerException.Message != null))
                                                        {
                                                            oneOrderTransId.QBDTransactionMessage = String.Format(strErrorMessage, "Search", "Item") + e1.InnerException.Message;
                                                        }
                                                        else
                                                        {
                                                            oneOrderTransId.QBDTransactionMessage = String.Format(strErrorMessage, "Search", "Item") + e1.Message;
                                                        }
                                                        oneOrderTransId.QBDTransactionMessage += TransactionMessage;
                                                        orderTransIds.Add(oneOrderTransId);
                                                    }
                                                }

                                            }
                                            else
                                            {
                                                // The creation call returned false. The result uses
                                                // the "Search" / "Item" format arguments followed by
                                                // the helper's error text.
                                                oneOrderTransId = new QBDOrderTransactionResponse();
                                                oneOrderTransId.OrderID = OneOrder.OrderID;
                                                oneOrderTransId.ConsolidateType = OneOrder.ConsolidateType;
                                                oneOrderTransId.OrderSyncType = OneOrder.OrderSyncType;
                                                oneOrderTransId.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                                oneOrderTransId.QBDTransactionMessage = String.Format(strErrorMessage, "Search", "Item") + " " + strErrorMessageTemp;
                                                oneOrderTransId.QBDTransactionMessage += TransactionMessage;
                                                orderTransIds.Add(oneOrderTransId);
                                            }



                                        }
                                        else
                                        {
                                            // No item needed creating for an existing customer, so
                                            // the receipt is posted directly and any exception
                                            // becomes this order's result.
                                            try
                                            {
                                                orderTransIds.Add(PostSalesReceipt(OneOrder.OrderID, ref strErrorMessageTemp, OneOrder.ConsolidateType, OneOrder.OrderSyncType, sessionManager, CommonUtility.convertJsonToObject<SalesReceiptAddRq>(OneOrder.OrderPostDetail)));
                                                orderTransIds[orderTransIds.Count - 1].IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                                orderTransIds[orderTransIds.Count - 1].QBDTransactionMessage += TransactionMessage;
                                            }
                                            catch (Exception e1)
                                            {
                                                oneOrderTransId = new QBDOrderTransactionResponse();
                                                oneOrderTransId.OrderID = OneOrder.OrderID;
                                                oneOrderTransId.ConsolidateType = OneOrder.ConsolidateType;
                                                oneOrderTransId.OrderSyncType = OneOrder.OrderSyncType;
                                                oneOrderTransId.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                                if ((e1.InnerException != null) && (e1.InnerException.Message != null))
                                                {
                                                    oneOrderTransId.QBDTransactionMessage = String.Format(strErrorMessage, "Search", "Item") + e1.InnerException.Message;
                                                }
                                                else
                                                {
                                                    oneOrderTransId.QBDTransactionMessage = String.Format(strErrorMessage, "Search", "Item") + e1.Message;
                                                }
                                                oneOrderTransId.QBDTransactionMessage += TransactionMessage;
                                                orderTransIds.Add(oneOrderTransId);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // The item search failed for an order whose customer
                                        // already exists, so nothing is created or posted.
                                        oneOrderTransId = new QBDOrderTransactionResponse();
                                        oneOrderTransId.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                        oneOrderTransId.OrderID = OneOrder.OrderID;
                                        oneOrderTransId.ConsolidateType = OneOrder.ConsolidateType;
                                        oneOrderTransId.OrderSyncType = OneOrder.OrderSyncType;
                                        oneOrderTransId.QBDTransactionMessage = String.Format(strErrorMessage, "Search", "Item") + " " + strErrorMessageTemp;
                                        oneOrderTransId.QBDTransactionMessage += TransactionMessage;
                                        orderTransIds.Add(oneOrderTransId);
                                    }
                                }
                            }
                            else
                            {

                                // The customer search returned false: a "Search Customer" result
                                // with the helper's text is added, and no customer or item is
                                // created for this order.
                                oneOrderTransId = new QBDOrderTransactionResponse();
                                oneOrderTransId.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                oneOrderTransId.OrderID = OneOrder.OrderID;
                                oneOrderTransId.ConsolidateType = OneOrder.ConsolidateType;
                                oneOrderTransId.OrderSyncType = OneOrder.OrderSyncType;
                                oneOrderTransId.QBDTransactionMessage = String.Format(strErrorMessage, "Search", "Customer") + " " + strErrorMessageTemp;
                                oneOrderTransId.QBDTransactionMessage += TransactionMessage;
                                orderTransIds.Add(oneOrderTransId);
                            }
                        }
                        catch (Exception e)
                        {

                            // The exception is logged before the result is built, so it is
                            // recorded even if building the result throws.
                            m_Logger.Exception(e, true);
                            // Building the result can throw again. That second error is only
                            // logged, so the batch still continues.
                            try
                            {
                                oneOrderTransId = new QBDOrderTransactionResponse();
                                oneOrderTransId.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                oneOrderTransId.OrderID = OneOrder.OrderID;
                                oneOrderTransId.ConsolidateType = OneOrder.ConsolidateType;
                                oneOrderTransId.OrderSyncType = OneOrder.OrderSyncType;
                                // The message joins the formatted "Process" / "Transaction" text,
                                // the exception message, any helper error text left from this
                                // order and, last, the notes.
                                oneOrderTransId.QBDTransactionMessage = String.Format(strErrorMessage, "Process", "Transaction") + e.Message + " " + strErrorMessageTemp;
                                oneOrderTransId.QBDTransactionMessage += TransactionMessage;
                                orderTransIds.Add(oneOrderTransId);
                            }
                            catch (Exception ex)
                            {
                                m_Logger.Exception(ex, true);
                            }
                        }

                    }

                    // Reached after all orders, including ones that failed one by one. The status
                    // is "0" whenever the session opened and the loop finished, and the outcome of
                    // each order is in the result list.
                    returnValue.Add("0");
                    returnValue.Add("Success");
                    returnValue.Add(orderTransIds);
                    returnValue.Add(myCustomers);
                    returnValue.Add(myItems);
                }
                else
                {
                    // Without a session only "1", "Error" and one message are returned. The result
                    // list and dictionaries are not added, so callers must check the status before
                    // reading further positions.
                    returnValue.Add("1");
                    returnValue.Add("Error");

                    // connectionmsg is not local: the outer catch below writes the last exception
                    // text into it. When it is non-empty it is reported here and then cleared, and
                    // otherwise the generic connection error text is used.
                    if (connectionmsg != "")
                    {
                        returnValue.Add(connectionmsg);          //Connection Error
                        connectionmsg = "";
                    }
                    else
                    {
                        returnValue.Add(strErrorConnecttoQB);          //Connection Error
                    }
                }
            }
            catch (Exception e)
            {
                // An exception outside the per-order handling, for example while connecting or
                // creating the message set, ends the whole batch. Only "1", "Error" and a message
                // are returned, without the result list or dictionaries.
                returnValue.Add("1");
                returnValue.Add("Error");
                // The inner exception's message is preferred when present, and otherwise the
                // exception's own message is used.
                if ((e.InnerException != null)
                    && (e.InnerException.Message != null))
                {
                    returnValue.Add(e.InnerException.Message);
                }
                else
                {

                    returnValue.Add(e.Message);
                }

                // The same text is kept in connectionmsg, which the connection-failure branch
                // reports and clears when a session cannot be opened.
                if ((e.InnerException != null)
                       && (e.InnerException.Message != null))
                {
                    connectionmsg = e.InnerException.Message;
                }
                else
                {

                    connectionmsg = e.Message;
                }

                // Logged last, after the return entries and connectionmsg are set.
                m_Logger.Exception(e, true);
            }
            finally
            {
                // The finally block runs on every exit, including the connection-failure and
                // exception paths. The session is disconnected first.
                if (sessionManager != null)
                {
                    DisconnectFromQuickBooks(sessionManager);
                }

                if (rp != null)
                {
                    // EndSession and CloseConnection sit in separate try blocks, so a failure in
                    // one still lets the other run. Exceptions from either are only logged and
                    // cannot replace the return value.
                    try
                    {
                        rp.EndSession(ticket);
                    }
                    catch (Exception e)
                    {
                        m_Logger.Exception(e, true);
                    }

                    try
                    {
                        rp.CloseConnection();
                    }
                    catch (Exception e)
                    {
                        m_Logger.Exception(e, true);
                    }
                }
            }

            // The caller gets either the five-entry success layout or the three-entry error layout
            // described at the method.
            return returnValue;
        }
    }
}
