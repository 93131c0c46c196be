/*
 * Posts a batch of sales orders to QuickBooks Desktop over one QBFC session and returns an
 * ArrayList holding a status code, a status word and, on success, a per-order result log plus the
 * customer and item lookup dictionaries. For each order it first adjusts the JSON detail (group
 * item prices, optional assembly builds), then either deletes or looks for an existing transaction
 * with the same reference number or memo. It then makes sure the shipping method, sales tax item,
 * customer and line items exist, creating missing ones, before posting the order. A failure at any
 * step writes a log record for that order and the loop moves on to the next order.
 * strShippingMethod is passed by ref through most helpers and gathers their messages, while the
 * customer and item dictionaries persist across orders; the session is torn down in the finally
 * block whatever happens.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


using Interop.QBFC16;
using Interop.QBXMLRP2;

using UnifyDTO;
using UnifyDTO.Request;
using UnifyDTO.Response;

using UnifyUtility;
using UnifyUtility.Logging;

using System.Xml.Linq;

namespace UnifyAccounting
{
    partial class QBCommon : IAccounting
    {
        /// <summary>
        /// Returns a list whose first two entries are "0" and "Success" or "1" and "Error". On
        /// success it then holds the per-order log, the customer dictionary and the item
        /// dictionary. On a connection failure or an unexpected exception it holds a single message
        /// instead. A "0" status only means the batch loop ran: each order's own outcome is in the
        /// log records.
        /// </summary>
        public override ArrayList PostToQuickBooks_SalesOrder(QBDPostRequest OrdersToPost, AccountingSoftwareDTO objAccountingSoftwareDTO)
        {
            // Keyed by customer FullName and carried across all orders in the batch; customers
            // created here are stored in it, customers already resolved are removed from it, and
            // the dictionary is returned to the caller at index 3.
            Dictionary<string, QBDCustomerResponse> QBDCustomerList = null;
            // Keyed by item FullName and carried across orders; SearchItemForSalesOrder fills it,
            // matched entries are removed once their ListID is copied onto a line, and newly
            // created items are added, so it is returned at index 4.
            Dictionary<string, QBDItemResponse> QBDItemList = null;
            // Rebuilt for each order: the names of line items that still have no ListID and must
            // be created before the order can post.
            Dictionary<string, QBDItemResponse> ToBeCreatedItemList = null;

            // One record per processed order in the normal flow; it becomes the third entry of the
            // returned list.
            List<QBDOrderTransactionResponse> QBDLog = null;
            QBDOrderTransactionResponse QBDLogRecord = null;

            // Result of creating a missing customer, keyed by FullName; set to null after each use
            // so a later order cannot read a stale entry.
            Dictionary<string, QBDCustomerResponse> CustomerDetails = null;

            CustomerPostSetting CustomerPostSetting = null;

            ItemPostSetting ItemPostSetting = null;

            ArrayList objArrayResponse = null;

            // Used as a shared message buffer: helpers receive it by ref and write status or error
            // text into it, which is then appended to log messages. It is reset at the start of
            // each order so text does not carry over.
            string strShippingMethod = "";

            QBSessionManager sessionManager = null;

            try
            {
                objArrayResponse = new ArrayList();
                // Opens the QuickBooks session; a null result sends control to the
                // connection-error branch below instead of throwing.
                sessionManager = ConnectToQuickBooks(objAccountingSoftwareDTO);
                if (sessionManager != null)
                {
                    IMsgSetRequest requestMsgSet = null;
                    // One request message set built for the configured base version is reused by
                    // every helper that sends requests for all orders in the batch.
                    requestMsgSet = GetLatestMessageSetRequestInterface(sessionManager, objAccountingSoftwareDTO.BaseVersion);
                    // Under QBFC's roeContinue setting, a failing request inside a message set
                    // does not stop the requests after it.
                    requestMsgSet.Attributes.OnError = ENRqOnError.roeContinue;

                    QBDCustomerList = new Dictionary<string, QBDCustomerResponse>();
                    QBDItemList = new Dictionary<string, QBDItemResponse>();

                    QBDLog = new List<QBDOrderTransactionResponse>();

                    // Each order is handled inside its own try block, so an exception for one
                    // order is turned into a log record and the remaining orders still run.
                    foreach (OrderPostRequest objOrdersToPost in OrdersToPost.TransactionToCreate)
                    {
                        // Text produced by deleteTransaction and later by the shipping method and
                        // tax code steps; it is appended to most log records written for this
                        // order.
                        string QBSettingClosingMessage = "";
                        try
                        {
                            // Runs before any lookup or creation for the order, so any deletion it
                            // performs happens first and its returned message is kept for the log.
                            QBSettingClosingMessage = deleteTransaction(OrdersToPost, requestMsgSet, objOrdersToPost, objAccountingSoftwareDTO, sessionManager);
                            strShippingMethod = "";
                            // The customer and item posting settings come from the batch request
                            // and are the same for every order, but they are reassigned on each
                            // pass.
                            CustomerPostSetting = OrdersToPost.CustomerSetting;
                            ItemPostSetting = OrdersToPost.ItemSetting;

                            // Rewrites the order JSON for group items before it is parsed below,
                            // so the parsed order and the later post both see the adjusted detail.
                            objOrdersToPost.OrderPostDetail = UpdateTransactionRequestForGroupItemprice(objOrdersToPost.OrderPostDetail, "SALES ORDER", sessionManager, objOrdersToPost.GroupItemAmount.ToDouble(), objOrdersToPost.IsPostGroupItemsAsIndividual);

                            // An assembly build is tried only when the order asks for it and names
                            // at least one specific line item; an empty or null list skips the
                            // build entirely.
                            if (objOrdersToPost.IsBuildAssembly && objOrdersToPost.SpecificLineItems != null && objOrdersToPost.SpecificLineItems.Count > 0)
                            {
                                // When the build check fails, the order is not posted at all: one
                                // failure record is logged and the loop moves to the next order.
                                if (!CheckAndBuildAssembly(objOrdersToPost.OrderPostDetail, "SALES ORDER", sessionManager, objOrdersToPost.SpecificLineItems).Status)
                                {
                                    QBDLogRecord = new QBDOrderTransactionResponse();

                                    QBDLogRecord.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                    QBDLogRecord.OrderID = objOrdersToPost.OrderID;
                                    QBDLogRecord.ConsolidateType = objOrdersToPost.ConsolidateType;
                                    QBDLogRecord.OrderSyncType = objOrdersToPost.OrderSyncType;
                                    QBDLogRecord.QBDTransactionMessage = "QuickBooks does not have sufficent quantity to build assembly.";

                                    QBDLogRecord.QBDTransactionMessage += QBSettingClosingMessage;
                                    QBDLog.Add(QBDLogRecord);
                                    continue;
                                }
                            }
                            // Parses the order JSON into the QBFC-style request object used for
                            // all the lookups below; ListIDs and refs are filled in on this object
                            // in place.
                            SalesOrderAddRq objOrders = CommonUtility.convertJsonToObject<SalesOrderAddRq>(objOrdersToPost.OrderPostDetail);

                            // If the delete mode is "REF" and the order has a reference number, an
                            // existing sales order with that number is searched for and deleted,
                            // and none of the duplicate checks in the last branch run.
                            if (CommonUtility.SearchAndDeleteTransaction.ToUpper() == "REF" && objOrders.SalesOrderAdd.RefNumber.ToStr() != "")
                            {
                                SearchAndDeleteTransaction(sessionManager, "SALES ORDER", objOrders.SalesOrderAdd.RefNumber.ToStr());
                            }
                            else if (CommonUtility.SearchTransactionBy.ToUpper() == "MEMO" && objOrders.SalesOrderAdd.Memo.ToStr() != "")
                            {
                                // With memo-based searching and a non-empty memo, a matching
                                // existing sales order is searched for and deleted by memo
                                // instead.
                                SearchAndDeleteTransactionByMemo(sessionManager, "SALES ORDER", objOrders.SalesOrderAdd.Memo.ToStr(), objOrders, objOrdersToPost);
                            }
                            else
                            {
                                // Otherwise an order with a reference number is checked against
                                // existing transactions; an order with neither a reference number
                                // nor memo search skips straight to posting preparation.
                                if (objOrders.SalesOrderAdd.RefNumber.ToStr() != "")
                                {
                                    // The customer name and ListID start empty so the searches
                                    // below still work when the order carries no customer ref.
                                    string ClientRefFullName = "";
                                    string ClientRefListID = "";
                                    if (objOrders.SalesOrderAdd.CustomerRef != null)
                                    {
                                        ClientRefFullName = objOrders.SalesOrderAdd.CustomerRef.FullName.ToStr();
                                        ClientRefListID = objOrders.SalesOrderAdd.CustomerRef.ListID.ToStr();
                                    }
                                    // Each search returns a log record only when a transaction
                                    // with this reference number already exists, and that record
                                    // stands as this order's result in place of posting.
                                    QBDLogRecord = SearchTransactionByRefNumber(sessionManager, "SALES ORDER", objOrders.SalesOrderAdd.RefNumber.ToStr(), ClientRefFullName, ClientRefListID, objOrdersToPost, objOrders.SalesOrderAdd.Other.ToStr());
                                    if (QBDLogRecord != null)
                                    {
                                        QBDLog.Add(QBDLogRecord);
                                        continue;
                                    }

                                    // An invoice with the same reference number also stops the
                                    // post, so a sales order is not added for an already invoiced
                                    // number.
                                    QBDLogRecord = SearchTransactionByRefNumber(sessionManager, "INVOICE", objOrders.SalesOrderAdd.RefNumber.ToStr(), ClientRefFullName, ClientRefListID, objOrdersToPost, objOrders.SalesOrderAdd.Other.ToStr());
                                    if (QBDLogRecord != null)
                                    {
                                        QBDLog.Add(QBDLogRecord);
                                        continue;
                                    }

                                    // Sales receipts are checked last; the three searches run in
                                    // order and the first match wins, so at most three QuickBooks
                                    // queries are made per order.
                                    QBDLogRecord = SearchTransactionByRefNumber(sessionManager, "SALES RECEIPT", objOrders.SalesOrderAdd.RefNumber.ToStr(), ClientRefFullName, ClientRefListID, objOrdersToPost, objOrders.SalesOrderAdd.Other.ToStr());
                                    if (QBDLogRecord != null)
                                    {
                                        QBDLog.Add(QBDLogRecord);
                                        continue;
                                    }
                                }
                                else if (CommonUtility.SearchTransactionBy.ToUpper() == "MEMO" && objOrders.SalesOrderAdd.Memo.ToStr() != "")
                                {
                                    // When there is no reference number but memo searching is on,
                                    // an existing sales order with the same memo likewise replaces
                                    // the post with its log record.
                                    QBDLogRecord = SearchTransactionByMemo(sessionManager, "SALES ORDER", objOrders.SalesOrderAdd.Memo.ToStr(), objOrders, objOrdersToPost);
                                    if (QBDLogRecord != null)
                                    {
                                        QBDLog.Add(QBDLogRecord);
                                        continue;
                                    }

                                }
                            }

                            // The shipping method is only checked when a non-empty name is given;
                            // an order without one passes through unchanged.
                            if ((objOrders.SalesOrderAdd.ShipMethodRef != null) && (objOrders.SalesOrderAdd.ShipMethodRef.FullName.ToStr() != ""))
                            {
                                // On failure strShippingMethod holds the helper's message, which
                                // ends the error text; on success it holds status text that is
                                // added to the closing message.
                                if (!CheckAndAddShippingMethod(objOrders.SalesOrderAdd.ShipMethodRef.FullName, sessionManager, ref strShippingMethod))
                                {
                                    QBDLogRecord = new QBDOrderTransactionResponse();

                                    QBDLogRecord.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                    QBDLogRecord.OrderID = objOrdersToPost.OrderID;
                                    QBDLogRecord.ConsolidateType = objOrdersToPost.ConsolidateType;
                                    QBDLogRecord.OrderSyncType = objOrdersToPost.OrderSyncType;
                                    QBDLogRecord.QBDTransactionMessage = String.Format(strErrorMessage, "Creating", "Shipping Method") + strShippingMethod;

                                    QBDLogRecord.QBDTransactionMessage += QBSettingClosingMessage;
                                    QBDLog.Add(QBDLogRecord);
                                    continue;
                                }
                                else
                                {
                                    QBSettingClosingMessage = QBSettingClosingMessage + " " + strShippingMethod;
                                }
                            }

                            // The tax item is looked up or added only when it is named but has no
                            // ListID; a ref that already has a ListID is left as is.
                            if ((objOrders.SalesOrderAdd.ItemSalesTaxRef != null) && (objOrders.SalesOrderAdd.ItemSalesTaxRef.ListID.ToStr() == "") && (objOrders.SalesOrderAdd.ItemSalesTaxRef.FullName.ToStr() != ""))
                            {
                                string strOutOfStateTaxCode = "";

                                // The boolean result of this call is not read here, so the order
                                // continues whether or not the tax code was added; only its
                                // message text is kept.
                                CheckAndAddOutOfStateTaxCode(objOrders.SalesOrderAdd.ItemSalesTaxRef.FullName.ToStr(), sessionManager, ref strOutOfStateTaxCode, objOrdersToPost.VendorName);
                                QBSettingClosingMessage = QBSettingClosingMessage + " " + strOutOfStateTaxCode;
                            }

                            // Records a parse failure including the raw order JSON so the bad
                            // input can be seen in the log.
                            if (objOrders == null)
                            {
                                QBDLogRecord = new QBDOrderTransactionResponse();

                                QBDLogRecord.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                QBDLogRecord.OrderID = objOrdersToPost.OrderID;
                                QBDLogRecord.ConsolidateType = objOrdersToPost.ConsolidateType;
                                QBDLogRecord.OrderSyncType = objOrdersToPost.OrderSyncType;
                                QBDLogRecord.QBDTransactionMessage = "Error While Parsing Sales Order. " + objOrdersToPost.OrderPostDetail;

                                QBDLogRecord.QBDTransactionMessage += QBSettingClosingMessage;
                                QBDLog.Add(QBDLogRecord);
                                continue;
                            }

                            // Filled by the customer search when it produces a replacement order
                            // detail; empty means the original JSON stays.
                            string strKitCartCustomerDetail = "";

                            // Tries to resolve the customer, which may set CustomerRef.ListID on
                            // objOrders and add entries to QBDCustomerList; a false result leads
                            // to the customer search error at the end of this block.
                            if (SearchCustomerForSalesOrder(ref objOrders, objAccountingSoftwareDTO, CustomerPostSetting, requestMsgSet, ref QBDCustomerList, ref strShippingMethod, objOrdersToPost.CustomerInfo, ref strKitCartCustomerDetail, sessionManager))
                            {
                                // A non-empty result replaces the stored order JSON, and the
                                // PostSalesOrder calls below parse OrderPostDetail again, so they
                                // post that replacement detail.
                                if (strKitCartCustomerDetail != "")
                                {
                                    objOrdersToPost.OrderPostDetail = strKitCartCustomerDetail;
                                }

                                // A customer known by name but without a ListID is still missing
                                // in QuickBooks and has to be created before items are handled.
                                if (objOrders.SalesOrderAdd.CustomerRef.ListID.ToStr() == "" && objOrders.SalesOrderAdd.CustomerRef.FullName.ToStr() != "")
                                {
                                    // Returns details keyed by customer FullName; an empty ListID
                                    // in the entry means creation failed and its Message may give
                                    // the reason.
                                    CustomerDetails = CreateUnfoundCustomerSalesOrder(ref objOrders, requestMsgSet, CustomerPostSetting, ref strShippingMethod, objOrdersToPost.CustomerInfo, sessionManager);

                                    // A null or empty result skips item handling and records a
                                    // generic customer creation error for this order.
                                    if (CustomerDetails != null && CustomerDetails.Count > 0)
                                    {
                                        // The lookup uses the order's customer FullName as key; if
                                        // that key is absent the indexer throws and the per-order
                                        // catch records a Process Transaction error.
                                        if (CustomerDetails[objOrders.SalesOrderAdd.CustomerRef.FullName.ToStr()].ListID.ToStr() == "")
                                        {
                                            QBDLogRecord = new QBDOrderTransactionResponse();
                                            QBDLogRecord.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                            QBDLogRecord.OrderID = objOrdersToPost.OrderID;
                                            QBDLogRecord.ConsolidateType = objOrdersToPost.ConsolidateType;
                                            QBDLogRecord.OrderSyncType = objOrdersToPost.OrderSyncType;
                                            // Prefers the helper's own message; with a blank one,
                                            // whatever strShippingMethod gathered is used as the
                                            // reason.
                                            if (CustomerDetails[objOrders.SalesOrderAdd.CustomerRef.FullName].Message.Trim() != "")
                                            {
                                                QBDLogRecord.QBDTransactionMessage = String.Format(strErrorMessage, "Creating", "Customer " + objOrders.SalesOrderAdd.CustomerRef.FullName) + CustomerDetails[objOrders.SalesOrderAdd.CustomerRef.FullName].Message;
                                            }
                                            else
                                            {
                                                QBDLogRecord.QBDTransactionMessage = String.Format(strErrorMessage, "Creating", "Customer " + objOrders.SalesOrderAdd.CustomerRef.FullName) + strShippingMethod;
                                            }
                                            QBDLogRecord.QBDTransactionMessage += QBSettingClosingMessage;
                                            QBDLog.Add(QBDLogRecord);
                                            continue;
                                        }

                                        // The new customer is stored so it is returned to the
                                        // caller along with the batch results.
                                        QBDCustomerList[objOrders.SalesOrderAdd.CustomerRef.FullName] = CustomerDetails[objOrders.SalesOrderAdd.CustomerRef.FullName.ToStr()];

                                        // Resolves the line items, filling QBDItemList by
                                        // FullName; a false result logs an item search error and
                                        // nothing is posted for this order.
                                        if (SearchItemForSalesOrder(ref objOrders, objAccountingSoftwareDTO, ItemPostSetting, requestMsgSet, ref QBDItemList, ref strShippingMethod, sessionManager))
                                        {
                                            ToBeCreatedItemList = new Dictionary<string, QBDItemResponse>();
                                            // Walks every line; lines without an ItemRef or whose
                                            // item name is not in QBDItemList are left as they
                                            // are.
                                            for (int i = 0; i < objOrders.SalesOrderAdd.SalesOrderLineAdd.Count; i++)
                                            {
                                                if (objOrders.SalesOrderAdd.SalesOrderLineAdd[i].ItemRef != null && QBDItemList.Keys.Contains(objOrders.SalesOrderAdd.SalesOrderLineAdd[i].ItemRef.FullName.ToStr()))
                                                {
                                                    // update Item if matched name
                                                    if (QBDItemList[objOrders.SalesOrderAdd.SalesOrderLineAdd[i].ItemRef.FullName.ToStr()].ListID.ToStr() != "")
                                                    {
                                                        // For example, a line for item "Bolt" whose
                                                        // QBDItemList entry has ListID "X1" gets ListID
                                                        // "X1", and "Bolt" is removed from the dictionary.
                                                        // Because of that removal, a later line with the
                                                        // same name is not in the dictionary and keeps
                                                        // whatever ListID it already had.
                                                        objOrders.SalesOrderAdd.SalesOrderLineAdd[i].ItemRef.ListID = QBDItemList[objOrders.SalesOrderAdd.SalesOrderLineAdd[i].ItemRef.FullName.ToStr()].ListID.ToStr();
                                                        QBDItemList.Remove(objOrders.SalesOrderAdd.SalesOrderLineAdd[i].ItemRef.FullName.ToStr());
                                                    }

                                                    // A line still without a ListID is queued for
                                                    // creation once; several lines for the same item
                                                    // name add only one entry.
                                                    if (objOrders.SalesOrderAdd.SalesOrderLineAdd[i].ItemRef.ListID.ToStr() == "" && !ToBeCreatedItemList.Keys.Contains(objOrders.SalesOrderAdd.SalesOrderLineAdd[i].ItemRef.FullName))
                                                    {
                                                        ToBeCreatedItemList.Add(objOrders.SalesOrderAdd.SalesOrderLineAdd[i].ItemRef.FullName, new QBDItemResponse());
                                                    }
                                                }
                                            }

                                            // With nothing queued, the order goes straight to
                                            // posting in the else branch below.
                                            if (ToBeCreatedItemList.Count > 0)
                                            {
                                                // Creation results come back in ToBeCreatedItemList,
                                                // with a ListID per created item and a Message on
                                                // failure; a false return skips the per-item check
                                                // and logs a general item creation error.
                                                if (CreateUnfoundItemSalesOrder(ref objOrders, requestMsgSet, ItemPostSetting, ref ToBeCreatedItemList, objOrdersToPost.ItemInventory, ref strShippingMethod, objOrdersToPost.VendorName, sessionManager))
                                                {
                                                    bool CreateTransaction = true;
                                                    // Stops at the first item that still has no ListID:
                                                    // one failure record is logged and the order is not
                                                    // posted, even if later items were created.
                                                    foreach (KeyValuePair<string, QBDItemResponse> item in ToBeCreatedItemList)
                                                    {
                                                        if (item.Value.ListID.ToStr() == "")
                                                        {
                                                            QBDLogRecord = new QBDOrderTransactionResponse();
                                                            QBDLogRecord.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                                            QBDLogRecord.OrderID = objOrdersToPost.OrderID;
                                                            QBDLogRecord.ConsolidateType = objOrdersToPost.ConsolidateType;
                                                            QBDLogRecord.OrderSyncType = objOrdersToPost.OrderSyncType;

                                                            // An entry under the empty key, if present, holds a
                                                            // general message from the creation helper that is
                                                            // used when this item has none of its own.
                                                            if (ToBeCreatedItemList.Keys.Contains("") && item.Value.Message == "")
                                                            {
                                                                QBDLogRecord.QBDTransactionMessage = String.Format(strErrorMessage, "Creating", "Item") + ToBeCreatedItemList[""].Message;
                                                            }
                                                            else if (item.Value.Message != "")
                                                            {
                                                                QBDLogRecord.QBDTransactionMessage = String.Format(strErrorMessage, "Creating", "Item") + item.Value.Message;
                                                            }
                                                            else
                                                            {
                                                                QBDLogRecord.QBDTransactionMessage = String.Format(strErrorMessage, "Creating", "Item") + strShippingMethod;
                                                            }

                                                            QBDLogRecord.QBDTransactionMessage += QBSettingClosingMessage;
                                                            QBDLog.Add(QBDLogRecord);
                                                            CreateTransaction = false;
                                                            break;
                                                        }

                                                        // The created item is put into QBDItemList so it
                                                        // appears in the returned dictionary.
                                                        QBDItemList[item.Key] = item.Value;

                                                        // update Item Id
                                                        objOrders.SalesOrderAdd.SalesOrderLineAdd.First(dto => dto.ItemRef != null && dto.ItemRef.FullName == item.Key).ItemRef.ListID = item.Value.ListID.ToStr();
                                                    }

                                                    // Reached only when every queued item came back with
                                                    // a ListID.
                                                    if (CreateTransaction)
                                                    {
                                                        try
                                                        {
                                                            // PostSalesOrder gets a new parse of OrderPostDetail
                                                            // rather than objOrders, and its returned record is
                                                            // appended to the log.
                                                            QBDLog.Add(PostSalesOrder(objOrdersToPost.OrderID, ref strShippingMethod, objOrdersToPost.ConsolidateType, objOrdersToPost.OrderSyncType, sessionManager, CommonUtility.convertJsonToObject<SalesOrderAddRq>(objOrdersToPost.OrderPostDetail)));
                                                            // The record just appended is the last one in the
                                                            // list, so it is patched in place with the
                                                            // automation flag and the closing message.
                                                            QBDLog[QBDLog.Count - 1].IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                                            QBDLog[QBDLog.Count - 1].QBDTransactionMessage += QBSettingClosingMessage;

                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            QBDLogRecord = new QBDOrderTransactionResponse();
                                                            QBDLogRecord.OrderID = objOrdersToPost.OrderID;
                                                            QBDLogRecord.ConsolidateType = objOrdersToPost.ConsolidateType;
                                                            QBDLogRecord.OrderSyncType = objOrdersToPost.OrderSyncType;
                                                            QBDLogRecord.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                                            // The inner exception's message is preferred because
                                                            // it usually carries the underlying QuickBooks or
                                                            // parsing error.
                                                            if (ex.InnerException != null && ex.InnerException.Message != null)
                                                            {
                                                                QBDLogRecord.QBDTransactionMessage = String.Format(strErrorMessage, "Search", "Item") + ex.InnerException.Message;
                                                            }
                                                            else
                                                            {
                                                                QBDLogRecord.QBDTransactionMessage = String.Format(strErrorMessage, "Search", "Item") + ex.Message;
                                                            }


                                                            QBDLogRecord.QBDTransactionMessage += QBSettingClosingMessage;
                                                            QBDLog.Add(QBDLogRecord);
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // Reached when CreateUnfoundItemSalesOrder returns
                                                    // false; strShippingMethod, if set, holds its error
                                                    // text.
                                                    QBDLogRecord = new QBDOrderTransactionResponse();
                                                    QBDLogRecord.OrderID = objOrdersToPost.OrderID;
                                                    QBDLogRecord.ConsolidateType = objOrdersToPost.ConsolidateType;
                                                    QBDLogRecord.OrderSyncType = objOrdersToPost.OrderSyncType;
                                                    QBDLogRecord.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                                    if (strShippingMethod != "")
                                                    {
                                                        QBDLogRecord.QBDTransactionMessage = "Error While create Items in QuickBooks.Error :" + strShippingMethod;
                                                    }
                                                    else
                                                    {
                                                        QBDLogRecord.QBDTransactionMessage = "Error While create Items in QuickBooks.";
                                                    }

                                                    QBDLogRecord.QBDTransactionMessage += QBSettingClosingMessage;
                                                    QBDLog.Add(QBDLogRecord);
                                                }
                                            }
                                            else
                                            {
                                                try
                                                {
                                                    // With no item to create, the order is posted right
                                                    // away; the surrounding catch turns a failure into a
                                                    // log record without ending the batch.
                                                    QBDLog.Add(PostSalesOrder(objOrdersToPost.OrderID, ref strShippingMethod, objOrdersToPost.ConsolidateType, objOrdersToPost.OrderSyncType, sessionManager, CommonUtility.convertJsonToObject<SalesOrderAddRq>(objOrdersToPost.OrderPostDetail)));
                                                    QBDLog[QBDLog.Count - 1].IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                                    QBDLog[QBDLog.Count - 1].QBDTransactionMessage += QBSettingClosingMessage;

                                                }
                                                catch (Exception ex)
                                                {
                                                    QBDLogRecord = new QBDOrderTransactionResponse();

                                                    QBDLogRecord.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                                    QBDLogRecord.OrderID = objOrdersToPost.OrderID;
                                                    QBDLogRecord.ConsolidateType = objOrdersToPost.ConsolidateType;
                                                    QBDLogRecord.OrderSyncType = objOrdersToPost.OrderSyncType;
                                                    if (ex.InnerException != null && ex.InnerException.Message != null)
                                                    {
                                                        QBDLogRecord.QBDTransactionMessage = String.Format(strErrorMessage, "Search", "Item") + ex.InnerException.Message;
                                                    }
                                                    else
                                                    {
                                                        QBDLogRecord.QBDTransactionMessage = String.Format(strErrorMessage, "Search", "Item") + ex.Message;
                                                    }

                                                    QBDLogRecord.QBDTransactionMessage += QBSettingClosingMessage;
                                                    QBDLog.Add(QBDLogRecord);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Item search failed after the customer was created,
                                            // so the order is logged as failed with the helper's
                                            // message.
                                            QBDLogRecord = new QBDOrderTransactionResponse();
                                            QBDLogRecord.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                            QBDLogRecord.OrderID = objOrdersToPost.OrderID;
                                            QBDLogRecord.ConsolidateType = objOrdersToPost.ConsolidateType;
                                            QBDLogRecord.OrderSyncType = objOrdersToPost.OrderSyncType;
                                            QBDLogRecord.QBDTransactionMessage = String.Format(strErrorMessage, "Search", "Item") + " " + strShippingMethod;
                                            QBDLogRecord.QBDTransactionMessage += QBSettingClosingMessage;
                                            QBDLog.Add(QBDLogRecord);
                                        }
                                    }
                                    else
                                    {
                                        // Customer creation gave back nothing, so only the generic
                                        // error text is available here.
                                        QBDLogRecord = new QBDOrderTransactionResponse();
                                        QBDLogRecord.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                        QBDLogRecord.OrderID = objOrdersToPost.OrderID;
                                        QBDLogRecord.ConsolidateType = objOrdersToPost.ConsolidateType;
                                        QBDLogRecord.OrderSyncType = objOrdersToPost.OrderSyncType;

                                        QBDLogRecord.QBDTransactionMessage = String.Format(strErrorMessage, "Creating", "Customer");

                                        QBDLogRecord.QBDTransactionMessage += QBSettingClosingMessage;
                                        QBDLog.Add(QBDLogRecord);
                                    }
                                    // Cleared so the next order starts without this order's
                                    // customer creation result.
                                    CustomerDetails = null;
                                }
                                else
                                {
                                    // The customer already has a ListID, so its name is taken out
                                    // of QBDCustomerList and it is not returned as part of this
                                    // batch's customer dictionary.
                                    QBDCustomerList.Remove(objOrders.SalesOrderAdd.CustomerRef.FullName.ToStr());

                                    // From here on, the item steps repeat the ones above for an
                                    // order whose customer already existed.
                                    if (SearchItemForSalesOrder(ref objOrders, objAccountingSoftwareDTO, ItemPostSetting, requestMsgSet, ref QBDItemList, ref strShippingMethod, sessionManager))
                                    {
                                        ToBeCreatedItemList = new Dictionary<string, QBDItemResponse>();
                                        for (int i = 0; i < objOrders.SalesOrderAdd.SalesOrderLineAdd.Count; i++)
                                        {
                                            // Same rule as above: a known ListID is copied onto
                                            // the line and the name is dropped from QBDItemList.
                                            if (objOrders.SalesOrderAdd.SalesOrderLineAdd[i].ItemRef != null && QBDItemList.Keys.Contains(objOrders.SalesOrderAdd.SalesOrderLineAdd[i].ItemRef.FullName.ToStr()))
                                            {
                                                // update Item if matched name
                                                if (QBDItemList[objOrders.SalesOrderAdd.SalesOrderLineAdd[i].ItemRef.FullName.ToStr()].ListID.ToStr() != "")
                                                {
                                                    objOrders.SalesOrderAdd.SalesOrderLineAdd[i].ItemRef.ListID = QBDItemList[objOrders.SalesOrderAdd.SalesOrderLineAdd[i].ItemRef.FullName.ToStr()].ListID.ToStr();
                                                    QBDItemList.Remove(objOrders.SalesOrderAdd.SalesOrderLineAdd[i].ItemRef.FullName.ToStr());
                                                }

                                                if (objOrders.SalesOrderAdd.SalesOrderLineAdd[i].ItemRef.ListID.ToStr() == "" && !ToBeCreatedItemList.Keys.Contains(objOrders.SalesOrderAdd.SalesOrderLineAdd[i].ItemRef.FullName))
                                                {
                                                    // Unlike the branch above, the key here goes through
                                                    // ToStr, so a null FullName becomes an empty-string
                                                    // key.
                                                    ToBeCreatedItemList.Add(objOrders.SalesOrderAdd.SalesOrderLineAdd[i].ItemRef.FullName.ToStr(), new QBDItemResponse());
                                                }
                                            }
                                        }

                                        if (ToBeCreatedItemList.Count > 0)
                                        {
                                            if (CreateUnfoundItemSalesOrder(ref objOrders, requestMsgSet, ItemPostSetting, ref ToBeCreatedItemList, objOrdersToPost.ItemInventory, ref strShippingMethod, objOrdersToPost.VendorName, sessionManager))
                                            {
                                                bool CreateTransaction = true;
                                                // As above, the first item without a ListID ends the
                                                // loop with one failure record and blocks the post.
                                                foreach (KeyValuePair<string, QBDItemResponse> item in ToBeCreatedItemList)
                                                {
                                                    if (item.Value.ListID == "")
                                                    {
                                                        QBDLogRecord = new QBDOrderTransactionResponse();
                                                        QBDLogRecord.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                                        QBDLogRecord.OrderID = objOrdersToPost.OrderID;
                                                        QBDLogRecord.ConsolidateType = objOrdersToPost.ConsolidateType;
                                                        QBDLogRecord.OrderSyncType = objOrdersToPost.OrderSyncType;

                                                        if (ToBeCreatedItemList.Keys.Contains("") && item.Value.Message == "")
                                                        {
                                                            QBDLogRecord.QBDTransactionMessage = String.Format(strErrorMessage, "Creating", "Item") + ToBeCreatedItemList[""].Message;
                                                        }
                                                        else if (item.Value.Message != "")
                                                        {
                                                            QBDLogRecord.QBDTransactionMessage = String.Format(strErrorMessage, "Creating", "Item") + item.Value.Message;
                                                        }
                                                        else
                                                        {
                                                            QBDLogRecord.QBDTransactionMessage = String.Format(strErrorMessage, "Creating", "Item") + strShippingMethod;
                                                        }

                                                        QBDLogRecord.QBDTransactionMessage += QBSettingClosingMessage;
                                                        QBDLog.Add(QBDLogRecord);
                                                        CreateTransaction = false;
                                                        break;
                                                    }

                                                    // Successfully created items are kept for the
                                                    // returned dictionary and copied onto the first line
                                                    // with the same name.
                                                    QBDItemList[item.Key] = item.Value;

                                                    // update Item Id
                                                    objOrders.SalesOrderAdd.SalesOrderLineAdd.First(dto => dto.ItemRef != null && dto.ItemRef.FullName == item.Key).ItemRef.ListID = item.Value.ListID.ToStr();
                                                }

                                                // Only posts when all queued items were created.
                                                if (CreateTransaction)
                                                {
                                                    try
                                                    {
                                                        // Posts from a new parse of the stored JSON and then
                                                        // adds the automation flag and closing message to
                                                        // the returned record.
                                                        QBDLog.Add(PostSalesOrder(objOrdersToPost.OrderID, ref strShippingMethod, objOrdersToPost.ConsolidateType, objOrdersToPost.OrderSyncType, sessionManager, CommonUtility.convertJsonToObject<SalesOrderAddRq>(objOrdersToPost.OrderPostDetail)));
                                                        QBDLog[QBDLog.Count - 1].IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                                        QBDLog[QBDLog.Count - 1].QBDTransactionMessage += QBSettingClosingMessage;

                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        QBDLogRecord = new QBDOrderTransactionResponse();
                                                        QBDLogRecord.OrderID = objOrdersToPost.OrderID;
                                                        QBDLogRecord.ConsolidateType = objOrdersToPost.ConsolidateType;
                                                        QBDLogRecord.OrderSyncType = objOrdersToPost.OrderSyncType;
                                                        QBDLogRecord.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                                        if (ex.InnerException != null && ex.InnerException.Message != null)
                                                        {
                                                            QBDLogRecord.QBDTransactionMessage = String.Format(strErrorMessage, "Search", "Item") + ex.InnerException.Message;
                                                        }
                                                        else
                                                        {
                                                            QBDLogRecord.QBDTransactionMessage = String.Format(strErrorMessage, "Search", "Item") + ex.Message;
                                                        }
                                                        QBDLogRecord.QBDTransactionMessage += QBSettingClosingMessage;
                                                        QBDLog.Add(QBDLogRecord);
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // CreateUnfoundItemSalesOrder returned false, so the
                                                // order is logged with the message it left in
                                                // strShippingMethod.
                                                QBDLogRecord = new QBDOrderTransactionResponse();
                                                QBDLogRecord.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                                QBDLogRecord.OrderID = objOrdersToPost.OrderID;
                                                QBDLogRecord.ConsolidateType = objOrdersToPost.ConsolidateType;
                                                QBDLogRecord.OrderSyncType = objOrdersToPost.OrderSyncType;
                                                QBDLogRecord.QBDTransactionMessage = String.Format(strErrorMessage, "Create", "Item") + " " + strShippingMethod;
                                                QBDLogRecord.QBDTransactionMessage += QBSettingClosingMessage;
                                                QBDLog.Add(QBDLogRecord);
                                            }
                                        }
                                        else
                                        {
                                            try
                                            {
                                                // No item needs creating, so the order is posted
                                                // directly.
                                                QBDLog.Add(PostSalesOrder(objOrdersToPost.OrderID, ref strShippingMethod, objOrdersToPost.ConsolidateType, objOrdersToPost.OrderSyncType, sessionManager, CommonUtility.convertJsonToObject<SalesOrderAddRq>(objOrdersToPost.OrderPostDetail)));
                                                QBDLog[QBDLog.Count - 1].IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                                QBDLog[QBDLog.Count - 1].QBDTransactionMessage += QBSettingClosingMessage;
                                            }
                                            catch (Exception ex)
                                            {
                                                QBDLogRecord = new QBDOrderTransactionResponse();

                                                QBDLogRecord.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                                QBDLogRecord.OrderID = objOrdersToPost.OrderID;
                                                QBDLogRecord.ConsolidateType = objOrdersToPost.ConsolidateType;
                                                QBDLogRecord.OrderSyncType = objOrdersToPost.OrderSyncType;
                                                if (ex.InnerException != null && ex.InnerException.Message != null)
                                                {
                                                    QBDLogRecord.QBDTransactionMessage = String.Format(strErrorMessage, "Search", "Item") + ex.InnerException.Message;
                                                }
                                                else
                                                {
                                                    QBDLogRecord.QBDTransactionMessage = String.Format(strErrorMessage, "Search", "Item") + ex.Message;
                                                }
                                                QBDLogRecord.QBDTransactionMessage += QBSettingClosingMessage;
                                                QBDLog.Add(QBDLogRecord);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Item lookup failed for an order whose customer was
                                        // already known.
                                        QBDLogRecord = new QBDOrderTransactionResponse();
                                        QBDLogRecord.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                        QBDLogRecord.OrderID = objOrdersToPost.OrderID;
                                        QBDLogRecord.ConsolidateType = objOrdersToPost.ConsolidateType;
                                        QBDLogRecord.OrderSyncType = objOrdersToPost.OrderSyncType;
                                        QBDLogRecord.QBDTransactionMessage = String.Format(strErrorMessage, "Search", "Item") + " " + strShippingMethod;

                                        QBDLogRecord.QBDTransactionMessage += QBSettingClosingMessage;
                                        QBDLog.Add(QBDLogRecord);
                                    }
                                }
                            }
                            else
                            {
                                // The customer search failed, so no customer or item is created
                                // and the order is not posted.
                                QBDLogRecord = new QBDOrderTransactionResponse();
                                QBDLogRecord.OrderID = objOrdersToPost.OrderID;
                                QBDLogRecord.ConsolidateType = objOrdersToPost.ConsolidateType;
                                QBDLogRecord.OrderSyncType = objOrdersToPost.OrderSyncType;
                                QBDLogRecord.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;

                                QBDLogRecord.QBDTransactionMessage = String.Format(strErrorMessage, "Search", "Customer") + " " + strShippingMethod;

                                QBDLogRecord.QBDTransactionMessage += QBSettingClosingMessage;
                                QBDLog.Add(QBDLogRecord);
                            }
                        }

                        catch (Exception ex)
                        {
                            // Any exception thrown while processing this order, including one
                            // inside the nested helpers, is logged and turned into a log record
                            // for it.
                            m_Logger.Exception(ex, true);
                            try
                            {
                                QBDLogRecord = new QBDOrderTransactionResponse();
                                QBDLogRecord.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                QBDLogRecord.OrderID = objOrdersToPost.OrderID;
                                QBDLogRecord.ConsolidateType = objOrdersToPost.ConsolidateType;
                                QBDLogRecord.OrderSyncType = objOrdersToPost.OrderSyncType;
                                // A failure here is caught by the inner catch and only logged.
                                QBDLogRecord.QBDTransactionMessage = String.Format(strErrorMessage, "Process", "Transaction") + ex.Message + " " + strShippingMethod;

                                QBDLogRecord.QBDTransactionMessage += QBSettingClosingMessage;
                                QBDLog.Add(QBDLogRecord);
                            }
                            catch (Exception ex1)
                            {
                                m_Logger.Exception(ex1, true);
                            }
                        }
                    }

                    // The batch is reported as successful once the loop ends, even if some orders
                    // failed; the caller reads each order's outcome from QBDLog.
                    objArrayResponse.Add("0");
                    objArrayResponse.Add("Success"); 
                    objArrayResponse.Add(QBDLog);
                    objArrayResponse.Add(QBDCustomerList);
                    objArrayResponse.Add(QBDItemList);
                }
                else
                {
                    // A null session yields an error result with no log or dictionaries.
                    objArrayResponse.Add("1");
                    objArrayResponse.Add("Error");
                    // A stored connection message is reported once and then cleared, so a later
                    // call does not repeat it.
                    if (connectionmsg != "")
                    {
                        objArrayResponse.Add(connectionmsg);
                        connectionmsg = "";
                    }
                    else
                    {
                        // Falls back to the general connection error text when no specific message
                        // was recorded.
                        objArrayResponse.Add(strErrorConnecttoQB);
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached for an exception outside the per-order handling, such as a failure while
                // connecting or building the message set.
                objArrayResponse.Add("1");
                objArrayResponse.Add("Error");
                if (ex.InnerException != null && ex.InnerException.Message != null)
                {
                    objArrayResponse.Add(ex.InnerException.Message);
                }
                else
                {
                    objArrayResponse.Add(ex.Message);
                }

                m_Logger.Exception(ex, true);
            }
            finally
            {
                // The session is disconnected whether the batch succeeded, failed to connect or
                // threw.
                if (sessionManager != null)
                    DisconnectFromQuickBooks(sessionManager);

                // Each call sits in its own try block, so a failure in EndSession still lets
                // CloseConnection run, and neither exception escapes the finally block.
                if (rp != null)
                {
                    try
                    {
                        rp.EndSession(ticket);
                    }
                    catch (Exception ex) { m_Logger.Exception(ex, true); }
                    try
                    {
                        rp.CloseConnection();
                    }
                    catch (Exception ex) { m_Logger.Exception(ex, true); }
                }
            }

            // Returns the list built above in every case.
            return objArrayResponse;
        }
    }
}
