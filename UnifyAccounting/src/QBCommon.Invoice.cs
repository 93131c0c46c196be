/*
 * Posts a batch of orders to QuickBooks Desktop as invoices, one order at a time, over a single
 * session opened by ConnectToQuickBooks and closed in the finally block. For each order, the JSON
 * in OrderPostDetail is first adjusted for group items and optionally checked for assembly builds,
 * then parsed into an InvoiceAddRq and checked against existing transactions by reference number
 * or memo. Its shipping method, sales tax item, customer and line items are then looked up,
 * created when absent, and the invoice is sent through PostInvoice. The outcome for an order is
 * reported as a QBDOrderTransactionResponse in one shared list, usually with the delete step's
 * text appended, so a failing order does not stop the batch. The strmsgTemplate string is reset
 * per order and passed by ref through the helpers, which write notes or error text into it. The
 * caller receives an ArrayList with a status code, a status word, and either the response list
 * plus customer and item dictionaries or an error message.
 */
using Interop.QBXMLRP2;
using Interop.QBFC16;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnifyDTO;
using UnifyDTO.Request;
using UnifyDTO.Response;
using UnifyUtility;

namespace UnifyAccounting
{
    internal partial class QBCommon : IAccounting
    {
        /// <summary>
        /// Post Invoice to Quick Books
        /// </summary>
        /// <param name="OrdersToPost">Contains Transactions to Post</param>
        /// <returns>ArrayList Containing 
        /// [0]-Error Code
        /// [1]-Error Message
        /// [2]-List 
        /// [3]-Dictionary for Customer
        /// [4]-Dictionary for Item</returns>
        public override ArrayList PostToQuickBooks_Inovice(QBDPostRequest OrdersToPost, AccountingSoftwareDTO objAccountingSoftwareDTO)
        {
            // Customers met while resolving invoices, keyed by customer full name and returned at
            // index 3. It is passed by ref to the customer search. An entry is set when a customer
            // is created in this method and removed again when the customer turns out to exist
            // already.
            Dictionary<string, QBDCustomerResponse> customerToAdd = null;
            // Keyed by item full name and passed by ref to SearchItemForInvoice. Entries that come
            // back with a ListID are copied onto invoice lines and removed. Items created by
            // CreateUnfoundItemInvoice are written back in, and the dictionary is returned to the
            // caller at index 4.
            Dictionary<string, QBDItemResponse> itemToAdd = null;
            // Rebuilt for each order that reaches the item step. It holds one placeholder per
            // distinct line item name that still lacks a ListID, and CreateUnfoundItemInvoice
            // later fills those placeholders in.
            Dictionary<string, QBDItemResponse> itemMissing = null;
            // Responses for the orders in processing order. An order that stops early gets its
            // error response here instead of a posted result. The list is returned at index 2 only
            // when the connection succeeded.
            List<QBDOrderTransactionResponse> OrderResponse = null;
            // Scratch variable for each error response and for search hits. It is reassigned in
            // the same iteration before every Add, so no response object is shared between orders.
            QBDOrderTransactionResponse OrderTransaction = null;
            // Result of CreateUnfoundCustomerInvoice for the current order. It is set back to null
            // at the end of the creation branch.
            Dictionary<string, QBDCustomerResponse> customerAdded = null;
            // Customer and item posting settings. They are read from the batch request inside the
            // loop and handed to the lookup and creation helpers.
            CustomerPostSetting CST = null;
            ItemPostSetting POS = null;
            ArrayList arrList = null;
            // Per-order message buffer. It is reset at the start of each order and passed by ref
            // into the helpers. Failure responses append it when no more specific message is
            // available.
            string strmsgTemplate = string.Empty;

            // Declared outside the try so the finally block can disconnect it whichever way the
            // method exits.
            QBSessionManager sessionManager = null;
            try
            {
                // Created before connecting. If ConnectToQuickBooks throws, the outer catch still
                // has a list to add the error code, word and message to.
                arrList = new ArrayList();
                // A null result means the connection failed. The else branch then reports
                // connectionmsg, or the default connection error when that is empty.
                sessionManager = ConnectToQuickBooks(objAccountingSoftwareDTO);

                if (sessionManager != null)
                {
                    IMsgSetRequest requestMsgSet = null;
                    // One message set request serves the whole batch, built for the base version
                    // configured for this accounting software. The same object is passed to every
                    // customer and item helper for every order.
                    requestMsgSet = GetLatestMessageSetRequestInterface(sessionManager, objAccountingSoftwareDTO.BaseVersion);
                    // roeContinue tells QuickBooks to keep processing the remaining requests in a
                    // message set after one of them fails, instead of stopping at the first error.
                    requestMsgSet.Attributes.OnError = ENRqOnError.roeContinue;

                    // Fresh collections for this call. They are what the caller gets back at
                    // indexes 2 to 4 on success.
                    customerToAdd = new Dictionary<string, QBDCustomerResponse>();
                    itemToAdd = new Dictionary<string, QBDItemResponse>();
                    OrderResponse = new List<QBDOrderTransactionResponse>();

                    // Each order has its own try. An exception in one order is turned into a
                    // failure response, and the loop moves on to the next order instead of
                    // abandoning the batch.
                    foreach (OrderPostRequest item in OrdersToPost.TransactionToCreate)
                    {
                        // Holds the text returned by the delete step, and the shipping and tax
                        // steps add their notes to it. Every response built in this method for the
                        // order gets it appended; search hits from the duplicate check are added
                        // as returned.
                        string innerDelMessage = "";
                        try
                        {
                            // Runs before any parsing, with the whole batch request and the
                            // current order. Its returned text is used only for reporting. If it
                            // throws, innerDelMessage stays empty for the catch below.
                            innerDelMessage = deleteTransaction(OrdersToPost, requestMsgSet, item, objAccountingSoftwareDTO, sessionManager);
                            // Cleared per order so text written by helpers for the previous order
                            // does not show up in this order's responses.
                            strmsgTemplate = "";
                            CST = OrdersToPost.CustomerSetting;
                            POS = OrdersToPost.ItemSetting;
                            item.OrderPostDetail = UpdateTransactionRequestForGroupItemprice(item.OrderPostDetail, "INVOICE", sessionManager, UtilityFunctions.ToDouble(item.GroupItemAmount), item.IsPostGroupItemsAsIndividual);
                            // The assembly check runs only when the order asks for it and names at
                            // least one specific line item. A null or empty SpecificLineItems list
                            // skips it.
                            if (item.IsBuildAssembly && item.SpecificLineItems != null && item.SpecificLineItems.Count > 0)
                            {
                                // A false Status ends the order here with an insufficient-quantity
                                // message. Nothing for this order is searched, created or posted.
                                if (!CheckAndBuildAssembly(item.OrderPostDetail, "INVOICE", sessionManager, item.SpecificLineItems).Status)
                                {
                                    OrderTransaction = new QBDOrderTransactionResponse();
                                    OrderTransaction.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                    OrderTransaction.OrderID = item.OrderID;
                                    OrderTransaction.ConsolidateType = item.ConsolidateType;
                                    OrderTransaction.OrderSyncType = item.OrderSyncType;
                                    OrderTransaction.QBDTransactionMessage = "QuickBooks does not have sufficent quantity to build assembly.";
                                    OrderTransaction.QBDTransactionMessage += innerDelMessage;
                                    OrderResponse.Add(OrderTransaction);
                                    continue;
                                }
                            }

                            // The searches and creation helpers below read and update this parsed
                            // object through ref. The final post re-parses OrderPostDetail instead
                            // of sending this object.
                            InvoiceAddRq Invoice = CommonUtility.convertJsonToObject<InvoiceAddRq>(item.OrderPostDetail);

                            // Duplicate handling; both configuration values are compared
                            // case-insensitively through ToUpper. With the delete setting on REF
                            // and a reference number present, matching invoices are searched and
                            // deleted, and the order goes on to a fresh post. With
                            // SearchTransactionBy on MEMO and a memo present, the same is done by
                            // memo. Otherwise the reference number is only used to look for an
                            // existing transaction.
                            if (CommonUtility.SearchAndDeleteTransaction.ToUpper() == "REF" && UtilityFunctions.ToStr(Invoice.InvoiceAdd.RefNumber) != "")
                            {
                                // After this call the order still continues through the shipping,
                                // tax, customer and item steps and is posted anew.
                                SearchAndDeleteTransaction(sessionManager, "INVOICE", UtilityFunctions.ToStr(Invoice.InvoiceAdd.RefNumber));
                            }
                            else if (CommonUtility.SearchTransactionBy.ToUpper() == "MEMO" && UtilityFunctions.ToStr(Invoice.InvoiceAdd.Memo) != "")
                            {
                                // The memo variant also receives the parsed invoice and the order,
                                // besides the memo text.
                                SearchAndDeleteTransactionByMemo(sessionManager, "INVOICE", UtilityFunctions.ToStr(Invoice.InvoiceAdd.Memo), Invoice, item);
                            }
                            else
                            {
                                // With a reference number, an existing invoice is searched first,
                                // then a sales receipt, then a sales order. The first hit becomes
                                // this order's response and the order is skipped, so nothing new
                                // is posted. For example, a reference that matches only a sales
                                // receipt stops after the second search.
                                if (UtilityFunctions.ToStr(Invoice.InvoiceAdd.RefNumber) != "")
                                {
                                    string CustomerName = "";
                                    string CustomerID = "";
                                    // CustomerRef can be absent from the JSON. In that case the
                                    // name and ID stay empty strings and are passed as such to the
                                    // reference search.
                                    if (Invoice.InvoiceAdd.CustomerRef != null) //Check added - ORD-BUG-035
                                    {
                                        CustomerName = UtilityFunctions.ToStr(Invoice.InvoiceAdd.CustomerRef.FullName);
                                        CustomerID = UtilityFunctions.ToStr(Invoice.InvoiceAdd.CustomerRef.ListID);
                                    }

                                    // The invoice's Other field is passed along with the customer
                                    // name and ID.
                                    OrderTransaction = SearchTransactionByRefNumber(sessionManager, "INVOICE", UtilityFunctions.ToStr(Invoice.InvoiceAdd.RefNumber), CustomerName, CustomerID, item, UtilityFunctions.ToStr(Invoice.InvoiceAdd.Other));
                                    if (OrderTransaction != null)
                                    {
                                        OrderResponse.Add(OrderTransaction);
                                        continue;
                                    }
                                    OrderTransaction = SearchTransactionByRefNumber(sessionManager, "SALES RECEIPT", UtilityFunctions.ToStr(Invoice.InvoiceAdd.RefNumber), CustomerName, CustomerID, item, UtilityFunctions.ToStr(Invoice.InvoiceAdd.Other));
                                    if (OrderTransaction != null)
                                    {
                                        OrderResponse.Add(OrderTransaction);
                                        continue;
                                    }
                                    OrderTransaction = SearchTransactionByRefNumber(sessionManager, "SALES ORDER", UtilityFunctions.ToStr(Invoice.InvoiceAdd.RefNumber), CustomerName, CustomerID, item, UtilityFunctions.ToStr(Invoice.InvoiceAdd.Other));
                                    if (OrderTransaction != null)
                                    {
                                        OrderResponse.Add(OrderTransaction);
                                        continue;
                                    }
                                }
                                else if (CommonUtility.SearchTransactionBy.ToUpper() == "MEMO" && UtilityFunctions.ToStr(Invoice.InvoiceAdd.Memo) != "")
                                {
                                    OrderTransaction = SearchTransactionByMemo(sessionManager, "INVOICE", UtilityFunctions.ToStr(Invoice.InvoiceAdd.Memo), Invoice, item);
                                    if (OrderTransaction != null)
                                    {
                                        OrderResponse.Add(OrderTransaction);
                                        continue;
                                    }
                                }
                            }

                            // A shipping method is checked only when a name is given. A false
                            // return from CheckAndAddShippingMethod ends the order with a Creating
                            // Shipping Method error plus whatever the helper wrote to
                            // strmsgTemplate.
                            if (Invoice.InvoiceAdd.ShipMethodRef != null && UtilityFunctions.ToStr(Invoice.InvoiceAdd.ShipMethodRef.FullName) != "")
                            {
                                if (!CheckAndAddShippingMethod(Invoice.InvoiceAdd.ShipMethodRef.FullName, sessionManager, ref strmsgTemplate))
                                {
                                    OrderTransaction = new QBDOrderTransactionResponse();
                                    OrderTransaction.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                    OrderTransaction.OrderID = item.OrderID;
                                    OrderTransaction.ConsolidateType = item.ConsolidateType;
                                    OrderTransaction.OrderSyncType = item.OrderSyncType;
                                    OrderTransaction.QBDTransactionMessage = string.Format(strErrorMessage, "Creating", "Shipping Method") + strmsgTemplate;
                                    OrderTransaction.QBDTransactionMessage += innerDelMessage;
                                    OrderResponse.Add(OrderTransaction);
                                    continue;
                                }
                                else
                                {
                                    // On success, the helper's text is kept in innerDelMessage so
                                    // it reaches the final response. strmsgTemplate itself is not
                                    // cleared and keeps travelling into the later helpers.
                                    innerDelMessage = innerDelMessage + " " + strmsgTemplate;
                                }
                            }

                            // Runs only when the sales tax reference has a name but no ListID. The
                            // helper's return value is not checked, so this step never stops the
                            // order; its message is only appended to innerDelMessage. The order's
                            // vendor name is passed along.
                            if (Invoice.InvoiceAdd.ItemSalesTaxRef != null && UtilityFunctions.ToStr(Invoice.InvoiceAdd.ItemSalesTaxRef.ListID) == "" && UtilityFunctions.ToStr(Invoice.InvoiceAdd.ItemSalesTaxRef.FullName) != "") //Condition added -ORD-BUG-035
                            {
                                string strtempMsg = "";
                                CheckAndAddOutOfStateTaxCode(UtilityFunctions.ToStr(Invoice.InvoiceAdd.ItemSalesTaxRef.FullName), sessionManager, ref strtempMsg, item.VendorName);
                                innerDelMessage = innerDelMessage + " " + strtempMsg;
                            }

                            if (Invoice == null)
                            {
                                OrderTransaction = new QBDOrderTransactionResponse();
                                OrderTransaction.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                OrderTransaction.OrderID = item.OrderID;
                                OrderTransaction.ConsolidateType = item.ConsolidateType;
                                OrderTransaction.OrderSyncType = item.OrderSyncType;
                                OrderTransaction.QBDTransactionMessage = "Error While Parsing Invoice. " + item.OrderPostDetail;
                                OrderTransaction.QBDTransactionMessage += innerDelMessage;
                                OrderResponse.Add(OrderTransaction);
                                continue;
                            }

                            // Filled by SearchCustomerForInvoice only when it produces changed
                            // JSON. An empty string means the current OrderPostDetail is kept.
                            string newOrderPostDetail = "";
                            // The customer search resolves the invoice's customer reference
                            // through ref, receives customerToAdd by ref and writes messages to
                            // strmsgTemplate. A false return ends the order with a Search Customer
                            // error.
                            if (SearchCustomerForInvoice(ref Invoice, objAccountingSoftwareDTO, CST, requestMsgSet, ref customerToAdd, ref strmsgTemplate, item.CustomerInfo, ref newOrderPostDetail, sessionManager))
                            {
                                if (newOrderPostDetail != "")
                                {
                                    // This replacement matters because every final post re-parses
                                    // OrderPostDetail. Without it, the posted invoice would not
                                    // carry what the customer search changed.
                                    item.OrderPostDetail = newOrderPostDetail;
                                }
                                // No ListID but a name means the customer was not found, so it is
                                // created in this branch. With a ListID present, the
                                // existing-customer path in the else branch is taken.
                                if (UtilityFunctions.ToStr(Invoice.InvoiceAdd.CustomerRef.ListID) == "" && UtilityFunctions.ToStr(Invoice.InvoiceAdd.CustomerRef.FullName) != "")
                                {
                                    // Returns a dictionary keyed by customer full name. A null or
                                    // empty result falls through to the generic Creating Customer
                                    // error further down.
                                    customerAdded = CreateUnfoundCustomerInvoice(ref Invoice, requestMsgSet, CST, ref strmsgTemplate, item.CustomerInfo, sessionManager);
                                    if (customerAdded != null && customerAdded.Count > 0)
                                    {
                                        // An entry whose ListID is still empty means creation
                                        // failed. The helper's own message is preferred when it is
                                        // not blank; otherwise strmsgTemplate is used.
                                        if (UtilityFunctions.ToStr(customerAdded[UtilityFunctions.ToStr(Invoice.InvoiceAdd.CustomerRef.FullName)].ListID) == "")
                                        {
                                            OrderTransaction = new QBDOrderTransactionResponse();
                                            OrderTransaction.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                            OrderTransaction.OrderID = item.OrderID;
                                            OrderTransaction.ConsolidateType = item.ConsolidateType;
                                            OrderTransaction.OrderSyncType = item.OrderSyncType;
                                            if (customerAdded[Invoice.InvoiceAdd.CustomerRef.FullName].Message.Trim() != "")
                                            {
                                                OrderTransaction.QBDTransactionMessage = string.Format(strErrorMessage, "Creating", "Customer " + Invoice.InvoiceAdd.CustomerRef.FullName) + customerAdded[Invoice.InvoiceAdd.CustomerRef.FullName].Message;
                                            }
                                            else
                                            {
                                                OrderTransaction.QBDTransactionMessage = string.Format(strErrorMessage, "Creating", "Customer " + Invoice.InvoiceAdd.CustomerRef.FullName) + strmsgTemplate;
                                            }
                                            OrderTransaction.QBDTransactionMessage += innerDelMessage;
                                            OrderResponse.Add(OrderTransaction);
                                            continue;
                                        }
                                        // A successful creation is recorded under the customer's
                                        // full name so the caller sees it at index 3.
                                        customerToAdd[Invoice.InvoiceAdd.CustomerRef.FullName] = customerAdded[UtilityFunctions.ToStr(Invoice.InvoiceAdd.CustomerRef.FullName)];
                                        // Item lookup for the created-customer path. The
                                        // existing-customer path in the else branch repeats the
                                        // same steps.
                                        if (SearchItemForInvoice(ref Invoice, objAccountingSoftwareDTO, POS, requestMsgSet, ref itemToAdd, ref strmsgTemplate, sessionManager))
                                        {
                                            itemMissing = new Dictionary<string, QBDItemResponse>();
                                            // Applies lookup results to lines. A line whose item
                                            // name is a key of itemToAdd with a ListID takes that
                                            // ListID, and the entry is removed. A line still
                                            // without a ListID queues its name once in
                                            // itemMissing. Lines with no ItemRef, or whose name is
                                            // not a key, are left untouched. Example: W1 with a
                                            // ListID and W2 without leave W1 resolved and only W2
                                            // missing.
                                            for (int i = 0; i < Invoice.InvoiceAdd.InvoiceLineAdd.Count; i++)
                                            {
                                                if (Invoice.InvoiceAdd.InvoiceLineAdd[i].ItemRef != null && itemToAdd.Keys.Contains(UtilityFunctions.ToStr(Invoice.InvoiceAdd.InvoiceLineAdd[i].ItemRef.FullName)))
                                                {
                                                    if (UtilityFunctions.ToStr(itemToAdd[UtilityFunctions.ToStr(Invoice.InvoiceAdd.InvoiceLineAdd[i].ItemRef.FullName)].ListID) != "")
                                                    {
                                                        Invoice.InvoiceAdd.InvoiceLineAdd[i].ItemRef.ListID = UtilityFunctions.ToStr(itemToAdd[UtilityFunctions.ToStr(Invoice.InvoiceAdd.InvoiceLineAdd[i].ItemRef.FullName)].ListID);
                                                        itemToAdd.Remove(UtilityFunctions.ToStr(Invoice.InvoiceAdd.InvoiceLineAdd[i].ItemRef.FullName));
                                                    }
                                                    if (UtilityFunctions.ToStr(Invoice.InvoiceAdd.InvoiceLineAdd[i].ItemRef.ListID) == "" && !itemMissing.Keys.Contains(Invoice.InvoiceAdd.InvoiceLineAdd[i].ItemRef.FullName))
                                                    {
                                                        itemMissing.Add(Invoice.InvoiceAdd.InvoiceLineAdd[i].ItemRef.FullName, new QBDItemResponse());
                                                    }
                                                }
                                            }

                                            // Missing items trigger creation. With none missing,
                                            // the invoice is posted straight away in the else
                                            // branch.
                                            if (itemMissing.Count > 0)
                                            {
                                                // CreateUnfoundItemInvoice fills ListIDs into the
                                                // itemMissing entries, using the order's inventory
                                                // data and vendor name. A false return gives the
                                                // Error While create Items response.
                                                if (CreateUnfoundItemInvoice(ref Invoice, requestMsgSet, POS, ref itemMissing, item.ItemInventory, ref strmsgTemplate, item.VendorName, sessionManager))
                                                {
                                                    // Stays true only when every missing item came back
                                                    // with a ListID. The first entry without one reports
                                                    // the failure and breaks the loop, so the invoice is
                                                    // not posted.
                                                    bool missingflag = true;

                                                    foreach (KeyValuePair<string, QBDItemResponse> keyValue in itemMissing)
                                                    {
                                                        if (UtilityFunctions.ToStr(keyValue.Value.ListID) == "")
                                                        {
                                                            OrderTransaction = new QBDOrderTransactionResponse();
                                                            OrderTransaction.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                                            OrderTransaction.OrderID = item.OrderID;
                                                            OrderTransaction.ConsolidateType = item.ConsolidateType;
                                                            OrderTransaction.OrderSyncType = item.OrderSyncType;
                                                            // Message choice: when an entry exists under the
                                                            // empty key and this entry has no message, the
                                                            // empty-key entry's message is used. Otherwise this
                                                            // entry's own message is used, and strmsgTemplate
                                                            // when that is blank too.
                                                            if (itemMissing.Keys.Contains("") && keyValue.Value.Message == "")
                                                            {
                                                                OrderTransaction.QBDTransactionMessage = string.Format(strErrorMessage, "Creating", "Item") + itemMissing[""].Message;
                                                            } //Else is added -ORD_BUG-35
                                                            else if (keyValue.Value.Message != "")
                                                            {
                                                                OrderTransaction.QBDTransactionMessage = string.Format(strErrorMessage, "Creating", "Item") + keyValue.Value.Message;
                                                            }
                                                            else
                                                            {
                                                                OrderTransaction.QBDTransactionMessage = string.Format(strErrorMessage, "Creating", "Item") + strmsgTemplate;
                                                            }
                                                            OrderTransaction.QBDTransactionMessage += innerDelMessage;
                                                            OrderResponse.Add(OrderTransaction);
                                                            missingflag = false;
                                                            break;
                                                        }
                                                        else
                                                        {
                                                            // Created items are handed to the caller through
                                                            // itemToAdd. Only the first invoice line with that
                                                            // item name gets the new ListID.
                                                            itemToAdd[keyValue.Key] = keyValue.Value;
                                                            InvoiceLineAdds objInvoiceLineAdds = Invoice.InvoiceAdd.InvoiceLineAdd.First(dto => dto.ItemRef.FullName == keyValue.Key);
                                                            objInvoiceLineAdds.ItemRef.ListID = UtilityFunctions.ToStr(keyValue.Value.ListID);
                                                        }
                                                    }
                                                    // Posting step. The invoice is re-parsed from
                                                    // OrderPostDetail and sent with the batch's paid
                                                    // transaction settings and the order's payment
                                                    // method.
                                                    if (missingflag)
                                                    {
                                                        try
                                                        {
                                                            InvoiceAddRq InvoiceTemp = CommonUtility.convertJsonToObject<InvoiceAddRq>(item.OrderPostDetail);
                                                            OrderResponse.Add(PostInvoice(item.OrderID, ref strmsgTemplate, item.ConsolidateType, item.OrderSyncType, OrdersToPost.PaidTransactionSettings, item.PaymentMethod, sessionManager, InvoiceTemp));
                                                            // PostInvoice's result was just appended, so Count -
                                                            // 1 addresses it to set the automation flag and
                                                            // append the delete text.
                                                            OrderResponse[OrderResponse.Count - 1].IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                                            OrderResponse[OrderResponse.Count - 1].QBDTransactionMessage = OrderResponse[OrderResponse.Count - 1].QBDTransactionMessage + innerDelMessage;
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            OrderTransaction = new QBDOrderTransactionResponse();
                                                            OrderTransaction.OrderID = item.OrderID;
                                                            OrderTransaction.ConsolidateType = item.ConsolidateType;
                                                            OrderTransaction.OrderSyncType = item.OrderSyncType;
                                                            OrderTransaction.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;

                                                            // A failure while posting gets its own response,
                                                            // reported under a Search Item error. The inner
                                                            // exception's message is preferred over the outer
                                                            // one when present.
                                                            if (ex.InnerException != null && ex.InnerException.Message != null)
                                                            {
                                                                OrderTransaction.QBDTransactionMessage = string.Format(strErrorMessage, "Search", "Item") + ex.InnerException.Message;
                                                            }
                                                            else
                                                            {
                                                                OrderTransaction.QBDTransactionMessage = string.Format(strErrorMessage, "Search", "Item") + ex.Message;
                                                            }
                                                            OrderTransaction.QBDTransactionMessage += innerDelMessage;
                                                            OrderResponse.Add(OrderTransaction);
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // Reached when CreateUnfoundItemInvoice returns
                                                    // false. The helper's text is added only when it
                                                    // wrote some.
                                                    OrderTransaction = new QBDOrderTransactionResponse();
                                                    OrderTransaction.OrderID = item.OrderID;
                                                    OrderTransaction.ConsolidateType = item.ConsolidateType;
                                                    OrderTransaction.OrderSyncType = item.OrderSyncType;
                                                    OrderTransaction.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                                    if (strmsgTemplate != "")
                                                    {
                                                        OrderTransaction.QBDTransactionMessage = "Error While create Items in QuickBooks.Error :" + strmsgTemplate;
                                                    }
                                                    else
                                                    {
                                                        OrderTransaction.QBDTransactionMessage = "Error While create Items in QuickBooks.";
                                                    }
                                                    OrderTransaction.QBDTransactionMessage += innerDelMessage;
                                                    OrderResponse.Add(OrderTransaction);
                                                }
                                            }
                                            else
                                            {
                                                // Nothing was missing, so the invoice is posted
                                                // directly, with the same re-parse and response
                                                // tagging as the posting step above.
                                                try
                                                {
                                                    InvoiceAddRq InvoiceTemp = CommonUtility.convertJsonToObject<InvoiceAddRq>(item.OrderPostDetail);
                                                    OrderResponse.Add(PostInvoice(item.OrderID, ref strmsgTemplate, item.ConsolidateType, item.OrderSyncType, OrdersToPost.PaidTransactionSettings, item.PaymentMethod, sessionManager, InvoiceTemp));
                                                    OrderResponse[OrderResponse.Count - 1].IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                                    OrderResponse[OrderResponse.Count - 1].QBDTransactionMessage = OrderResponse[OrderResponse.Count - 1].QBDTransactionMessage + innerDelMessage;
                                                }
                                                catch (Exception ex)
                                                {
                                                    OrderTransaction = new QBDOrderTransactionResponse();
                                                    OrderTransaction.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                                    OrderTransaction.OrderID = item.OrderID;
                                                    OrderTransaction.ConsolidateType = item.ConsolidateType;
                                                    OrderTransaction.OrderSyncType = item.OrderSyncType;

                                                    if (ex.InnerException != null && ex.InnerException.Message != null)
                                                    {
                                                        OrderTransaction.QBDTransactionMessage = string.Format(strErrorMessage, "Search", "Item") + ex.InnerException.Message;
                                                    }
                                                    else
                                                    {
                                                        OrderTransaction.QBDTransactionMessage = string.Format(strErrorMessage, "Search", "Item") + ex.Message;
                                                    }
                                                    OrderTransaction.QBDTransactionMessage += innerDelMessage;
                                                    OrderResponse.Add(OrderTransaction);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // SearchItemForInvoice returned false on the
                                            // created-customer path. Its strmsgTemplate text
                                            // follows the Search Item error.
                                            OrderTransaction = new QBDOrderTransactionResponse();
                                            OrderTransaction.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                            OrderTransaction.OrderID = item.OrderID;
                                            OrderTransaction.ConsolidateType = item.ConsolidateType;
                                            OrderTransaction.OrderSyncType = item.OrderSyncType;
                                            OrderTransaction.QBDTransactionMessage = string.Format(strErrorMessage, "Search", "Item") + " " + strmsgTemplate;
                                            OrderTransaction.QBDTransactionMessage += innerDelMessage;
                                            OrderResponse.Add(OrderTransaction);
                                        }
                                    }
                                    else
                                    {
                                        // CreateUnfoundCustomerInvoice returned null or an empty
                                        // dictionary. No detail text is available here beyond the
                                        // delete message.
                                        OrderTransaction = new QBDOrderTransactionResponse();
                                        OrderTransaction.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                        OrderTransaction.OrderID = item.OrderID;
                                        OrderTransaction.ConsolidateType = item.ConsolidateType;
                                        OrderTransaction.OrderSyncType = item.OrderSyncType;
                                        OrderTransaction.QBDTransactionMessage = string.Format(strErrorMessage, "Creating", "Customer");
                                        OrderTransaction.QBDTransactionMessage += innerDelMessage;
                                        OrderResponse.Add(OrderTransaction);
                                    }
                                    // Cleared so this order's creation result is not left over for
                                    // the next order.
                                    customerAdded = null;
                                }
                                else
                                {
                                    // The customer already exists, so its name is taken out of
                                    // customerToAdd. The item steps that follow mirror the
                                    // created-customer path.
                                    customerToAdd.Remove(UtilityFunctions.ToStr(Invoice.InvoiceAdd.CustomerRef.FullName));
                                    if (SearchItemForInvoice(ref Invoice, objAccountingSoftwareDTO, POS, requestMsgSet, ref itemToAdd, ref strmsgTemplate, sessionManager))
                                    {
                                        itemMissing = new Dictionary<string, QBDItemResponse>();
                                        for (int i = 0; i < Invoice.InvoiceAdd.InvoiceLineAdd.Count; i++)
                                        {
                                            if (Invoice.InvoiceAdd.InvoiceLineAdd[i].ItemRef != null && itemToAdd.Keys.Contains(UtilityFunctions.ToStr(Invoice.InvoiceAdd.InvoiceLineAdd[i].ItemRef.FullName)))
                                            {
                                                if (UtilityFunctions.ToStr(itemToAdd[UtilityFunctions.ToStr(Invoice.InvoiceAdd.InvoiceLineAdd[i].ItemRef.FullName)].ListID) != "")
                                                {
                                                    Invoice.InvoiceAdd.InvoiceLineAdd[i].ItemRef.ListID = UtilityFunctions.ToStr(itemToAdd[UtilityFunctions.ToStr(Invoice.InvoiceAdd.InvoiceLineAdd[i].ItemRef.FullName)].ListID);
                                                    itemToAdd.Remove(UtilityFunctions.ToStr(Invoice.InvoiceAdd.InvoiceLineAdd[i].ItemRef.FullName));
                                                }
                                                if (UtilityFunctions.ToStr(Invoice.InvoiceAdd.InvoiceLineAdd[i].ItemRef.ListID) == "" && !itemMissing.Keys.Contains(Invoice.InvoiceAdd.InvoiceLineAdd[i].ItemRef.FullName))
                                                {
                                                    itemMissing.Add(UtilityFunctions.ToStr(Invoice.InvoiceAdd.InvoiceLineAdd[i].ItemRef.FullName), new QBDItemResponse());
                                                }
                                            }
                                        }

                                        if (itemMissing.Count > 0)
                                        {
                                            if (CreateUnfoundItemInvoice(ref Invoice, requestMsgSet, POS, ref itemMissing, item.ItemInventory, ref strmsgTemplate, item.VendorName, sessionManager))
                                            {
                                                bool missingflag = true;

                                                // Same rule as the created-customer path: the first
                                                // item still without a ListID fails the order and
                                                // stops the loop; the others have their ListIDs
                                                // recorded.
                                                foreach (KeyValuePair<string, QBDItemResponse> keyValue in itemMissing)
                                                {
                                                    if (keyValue.Value.ListID == "")
                                                    {
                                                        OrderTransaction = new QBDOrderTransactionResponse();
                                                        OrderTransaction.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                                        OrderTransaction.OrderID = item.OrderID;
                                                        OrderTransaction.ConsolidateType = item.ConsolidateType;
                                                        OrderTransaction.OrderSyncType = item.OrderSyncType;
                                                        if (itemMissing.Keys.Contains("") && keyValue.Value.Message == "")
                                                        {
                                                            OrderTransaction.QBDTransactionMessage = string.Format(strErrorMessage, "Creating", "Item") + itemMissing[""].Message;
                                                        } //Else is added -ORD_BUG-35
                                                        else if (keyValue.Value.Message != "")
                                                        {
                                                            OrderTransaction.QBDTransactionMessage = string.Format(strErrorMessage, "Creating", "Item") + keyValue.Value.Message;
                                                        }
                                                        else
                                                        {
                                                            OrderTransaction.QBDTransactionMessage = string.Format(strErrorMessage, "Creating", "Item") + strmsgTemplate;
                                                        }
                                                        OrderTransaction.QBDTransactionMessage += innerDelMessage;
                                                        OrderResponse.Add(OrderTransaction);
                                                        missingflag = false;
                                                        break;
                                                    }
                                                    else
                                                    {
                                                        itemToAdd[keyValue.Key] = keyValue.Value;
                                                        InvoiceLineAdds objInvoiceLineAdds = Invoice.InvoiceAdd.InvoiceLineAdd.First(dto => dto.ItemRef.FullName == keyValue.Key);
                                                        objInvoiceLineAdds.ItemRef.ListID = UtilityFunctions.ToStr(keyValue.Value.ListID);
                                                    }
                                                }
                                                // Posting step for the existing-customer path, again
                                                // re-parsing OrderPostDetail.
                                                if (missingflag)
                                                {
                                                    try
                                                    {
                                                        InvoiceAddRq InvoiceTemp = CommonUtility.convertJsonToObject<InvoiceAddRq>(item.OrderPostDetail);
                                                        OrderResponse.Add(PostInvoice(item.OrderID, ref strmsgTemplate, item.ConsolidateType, item.OrderSyncType, OrdersToPost.PaidTransactionSettings, item.PaymentMethod, sessionManager, InvoiceTemp));
                                                        OrderResponse[OrderResponse.Count - 1].IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                                        OrderResponse[OrderResponse.Count - 1].QBDTransactionMessage = OrderResponse[OrderResponse.Count - 1].QBDTransactionMessage + innerDelMessage;
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        // This posting catch also logs the exception before
                                                        // building the response.
                                                        m_Logger.Exception(ex, true);
                                                        OrderTransaction = new QBDOrderTransactionResponse();
                                                        OrderTransaction.OrderID = item.OrderID;
                                                        OrderTransaction.ConsolidateType = item.ConsolidateType;
                                                        OrderTransaction.OrderSyncType = item.OrderSyncType;
                                                        OrderTransaction.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                                        if (ex.InnerException != null && ex.InnerException.Message != null)
                                                        {
                                                            OrderTransaction.QBDTransactionMessage = string.Format(strErrorMessage, "Search", "Item") + ex.InnerException.Message;
                                                        }
                                                        else
                                                        {
                                                            OrderTransaction.QBDTransactionMessage = string.Format(strErrorMessage, "Search", "Item") + ex.Message;
                                                        }
                                                        OrderTransaction.QBDTransactionMessage += innerDelMessage;
                                                        OrderResponse.Add(OrderTransaction);
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // Creating missing items failed. This message is
                                                // formatted with Create rather than Creating.
                                                OrderTransaction = new QBDOrderTransactionResponse();
                                                OrderTransaction.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                                OrderTransaction.OrderID = item.OrderID;
                                                OrderTransaction.ConsolidateType = item.ConsolidateType;
                                                OrderTransaction.OrderSyncType = item.OrderSyncType;
                                                OrderTransaction.QBDTransactionMessage = string.Format(strErrorMessage, "Create", "Item") + " " + strmsgTemplate;
                                                OrderTransaction.QBDTransactionMessage += innerDelMessage;
                                                OrderResponse.Add(OrderTransaction);
                                            }
                                        }
                                        else
                                        {
                                            // No items were missing for an existing customer, so
                                            // the invoice is posted directly.
                                            try
                                            {
                                                InvoiceAddRq InvoiceTemp = CommonUtility.convertJsonToObject<InvoiceAddRq>(item.OrderPostDetail);
                                                OrderResponse.Add(PostInvoice(item.OrderID, ref strmsgTemplate, item.ConsolidateType, item.OrderSyncType, OrdersToPost.PaidTransactionSettings, item.PaymentMethod, sessionManager, InvoiceTemp));
                                                OrderResponse[OrderResponse.Count - 1].IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                                OrderResponse[OrderResponse.Count - 1].QBDTransactionMessage = OrderResponse[OrderResponse.Count - 1].QBDTransactionMessage + innerDelMessage;
                                            }
                                            catch (Exception ex)
                                            {
                                                OrderTransaction = new QBDOrderTransactionResponse();
                                                OrderTransaction.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                                OrderTransaction.OrderID = item.OrderID;
                                                OrderTransaction.ConsolidateType = item.ConsolidateType;
                                                OrderTransaction.OrderSyncType = item.OrderSyncType;
                                                if (ex.InnerException != null && ex.InnerException.Message != null)
                                                {
                                                    OrderTransaction.QBDTransactionMessage = string.Format(strErrorMessage, "Search", "Item") + ex.InnerException.Message;
                                                }
                                                else
                                                {
                                                    OrderTransaction.QBDTransactionMessage = string.Format(strErrorMessage, "Search", "Item") + ex.Message;
                                                }
                                                OrderTransaction.QBDTransactionMessage += innerDelMessage;
                                                OrderResponse.Add(OrderTransaction);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // SearchItemForInvoice returned false for an existing
                                        // customer.
                                        OrderTransaction = new QBDOrderTransactionResponse();
                                        OrderTransaction.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                        OrderTransaction.OrderID = item.OrderID;
                                        OrderTransaction.ConsolidateType = item.ConsolidateType;
                                        OrderTransaction.OrderSyncType = item.OrderSyncType;
                                        OrderTransaction.QBDTransactionMessage = string.Format(strErrorMessage, "Search", "Item") + " " + strmsgTemplate;
                                        OrderTransaction.QBDTransactionMessage += innerDelMessage;
                                        OrderResponse.Add(OrderTransaction);
                                    }
                                }
                            }
                            else
                            {
                                // SearchCustomerForInvoice returned false. The helper's
                                // strmsgTemplate text follows the Search Customer error.
                                OrderTransaction = new QBDOrderTransactionResponse();
                                OrderTransaction.OrderID = item.OrderID;
                                OrderTransaction.ConsolidateType = item.ConsolidateType;
                                OrderTransaction.OrderSyncType = item.OrderSyncType;
                                OrderTransaction.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                OrderTransaction.QBDTransactionMessage = string.Format(strErrorMessage, "Search", "Customer") + " " + strmsgTemplate;
                                OrderTransaction.QBDTransactionMessage += innerDelMessage;
                                OrderResponse.Add(OrderTransaction);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any exception not handled inside the order's steps lands here. It is
                            // logged and reported as a Process Transaction failure, so the loop
                            // continues with the next order.
                            m_Logger.Exception(ex, true);
                            // Building the response is guarded as well. A failure here is only
                            // logged and never leaves the loop, and that order then has no entry
                            // in the list.
                            try
                            {
                                OrderTransaction = new QBDOrderTransactionResponse();
                                OrderTransaction.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                OrderTransaction.OrderID = item.OrderID;
                                OrderTransaction.ConsolidateType = item.ConsolidateType;
                                OrderTransaction.OrderSyncType = item.OrderSyncType;
                                // The exception message is appended after the error template.
                                OrderTransaction.QBDTransactionMessage = string.Format(strErrorMessage, "Process", "Transaction") + ex.Message + " " + strmsgTemplate;
                                OrderTransaction.QBDTransactionMessage += innerDelMessage;
                                OrderResponse.Add(OrderTransaction);
                            }
                            catch (Exception ex1)
                            {
                                m_Logger.Exception(ex1, true);
                            }
                        }
                    }
                    // Code 0 and Success mean the session worked. Orders that failed individually
                    // are still reported inside the response list under this code.
                    arrList.Add("0");
                    arrList.Add("Success");
                    arrList.Add(OrderResponse);
                    arrList.Add(customerToAdd);
                    arrList.Add(itemToAdd);
                }
                else
                {
                    // Connection failed. Only three entries are added, with a message string at
                    // index 2 instead of the list, so callers must check index 0 before reading
                    // further.
                    arrList.Add("1");
                    arrList.Add("Error");
                    // connectionmsg is cleared after use so a later call does not report an old
                    // connection message.
                    if (connectionmsg != "")
                    {
                        arrList.Add(connectionmsg);
                        connectionmsg = "";
                    }
                    else
                    {
                        arrList.Add(strErrorConnecttoQB);
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception outside the per-order handling yields code 1, the word Error and a
                // message. The inner exception's message is preferred when present.
                arrList.Add("1");
                arrList.Add("Error");
                if (ex.InnerException != null && ex.InnerException.Message != null)
                {
                    arrList.Add(ex.InnerException.Message);
                }
                else
                {
                    arrList.Add(ex.Message);
                }
                m_Logger.Exception(ex, true);
            }
            finally
            {
                // Runs on every exit path; the session is disconnected only when one was opened.
                if (sessionManager != null)
                    DisconnectFromQuickBooks(sessionManager);

                // EndSession and CloseConnection each have their own try, so a throw from the
                // first still lets the second run. Both failures are only logged.
                if (rp != null)
                {
                    try
                    {
                        rp.EndSession(ticket);
                    }
                    catch (Exception ex)
                    {
                        m_Logger.Exception(ex, true);
                    }

                    try
                    {
                        rp.CloseConnection();
                    }
                    catch (Exception ex)
                    {
                        m_Logger.Exception(ex, true);
                    }
                }
            }
            // Returned on every path. The error paths leave three entries, and the success path
            // leaves five.
            return arrList;
        }
    }
}
