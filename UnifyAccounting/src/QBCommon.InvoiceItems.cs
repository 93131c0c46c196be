/*
 * Talks to QuickBooks Desktop through a QBFC session on behalf of a sales order that is being
 * posted. It resolves invoice line items to QuickBooks ListIDs with one batched item query,
 * creates the items that are still missing with one batched add request, and voids or deletes the
 * transactions already posted for an order. The two item methods share a map from item full name
 * to QBDItemResponse that callers pass by ref. The search adds an entry with an empty ListID for
 * each name it queries and fills in the IDs QuickBooks returns. The create method walks such a map
 * and replaces entries with the items it creates. All three methods catch their own exceptions,
 * log them through m_Logger and report through a message string instead of throwing.
 */
using Interop.QBFC16;
using System;
using System.Collections.Generic;
using System.Linq;
using UnifyDTO;
using UnifyDTO.Common;
using UnifyDTO.Request;
using UnifyDTO.Response;
using UnifyUtility.Logging;

namespace UnifyAccounting
{
    partial class QBCommon : IAccounting
    {
        /// <summary>
        /// Gives invoice lines that have an item FullName but no ListID the ListID held in the
        /// listTemp cache, and queues every uncached name in a single ItemQuery. Names found by
        /// that query get their ListID only in listTemp, not on the invoice lines. Returns true
        /// when nothing needed querying or when QuickBooks answered with a non-negative status.
        /// Returns false after an exception, with msg replaced by the error text.
        /// </summary>
        private bool SearchItemForInvoice(ref UnifyDTO.Request.InvoiceAddRq invoice, UnifyDTO.AccountingSoftwareDTO objAccountingSoftwareDTO, ItemPostSetting objSettingsInventory, IMsgSetRequest ListQuerySet, ref Dictionary<String, QBDItemResponse> listTemp, ref String msg, QBSessionManager qbSessionManager)
        {
            bool _isItemsFound = false;
            try
            {
                // STEP : Initialize the Message set request object
                ListQuerySet.ClearRequests();

                // ClearRequests on the line above acts on the caller's object. The fresh set built
                // here for the session and the DTO's BaseVersion is not passed back, because the
                // parameter is not by ref, so it is used only inside this method.
                ListQuerySet = GetLatestMessageSetRequestInterface(qbSessionManager, objAccountingSoftwareDTO.BaseVersion);             
                // roeContinue asks QuickBooks to keep processing the remaining requests in the set
                // when one of them fails.
                ListQuerySet.Attributes.OnError = ENRqOnError.roeContinue;
                IItemQuery queryItem = null;
                // Every line shares this one query. Each unresolved name is added to its
                // FullNameList, so all names are looked up in a single round trip.
                queryItem = ListQuerySet.AppendItemQueryRq();
                IResponse response = null;
                bool FoundItemForQuery = false;
                // Example: lines "Widget", "Widget" and "Gasket", with "Gasket" cached with a
                // ListID. The first "Widget" is queued with an empty cache entry, the second is
                // skipped because its key now exists, and "Gasket" gets its cached ListID copied.
                // One name goes to QuickBooks.
                for (int i = 0; i < invoice.InvoiceAdd.InvoiceLineAdd.Count; i++)
                {
                    // A line that already holds a ListID needs no lookup.
                    if (invoice.InvoiceAdd.InvoiceLineAdd[i].ItemRef != null && UtilityFunctions.ToStr(invoice.InvoiceAdd.InvoiceLineAdd[i].ItemRef.ListID) != "")
                    {
                        continue;
                    }
                    // A line with no ItemRef, or with an ItemRef but an empty FullName, has nothing
                    // to search by.
                    if (invoice.InvoiceAdd.InvoiceLineAdd[i].ItemRef == null || UtilityFunctions.ToStr(invoice.InvoiceAdd.InvoiceLineAdd[i].ItemRef.FullName) == "")
                    {
                        continue;
                    }
                    // A cached, non-empty ListID is copied straight onto the line without asking
                    // QuickBooks.
                    if (listTemp.Keys.Contains(UtilityFunctions.ToStr(invoice.InvoiceAdd.InvoiceLineAdd[i].ItemRef.FullName)) && UtilityFunctions.ToStr(listTemp[UtilityFunctions.ToStr(invoice.InvoiceAdd.InvoiceLineAdd[i].ItemRef.FullName)].ListID) != "")
                    {
                        invoice.InvoiceAdd.InvoiceLineAdd[i].ItemRef.ListID = UtilityFunctions.ToStr(listTemp[UtilityFunctions.ToStr(invoice.InvoiceAdd.InvoiceLineAdd[i].ItemRef.FullName)].ListID);
                    }
                    else
                    {
                        // A key that exists with an empty ListID is neither queued again nor
                        // resolved. This also keeps Add from throwing on a duplicate key. A name
                        // that an earlier call queried without a match keeps its empty entry and
                        // is not queried again.
                        if (!listTemp.Keys.Contains(UtilityFunctions.ToStr(invoice.InvoiceAdd.InvoiceLineAdd[i].ItemRef.FullName)))
                        {
                            listTemp.Add(UtilityFunctions.ToStr(invoice.InvoiceAdd.InvoiceLineAdd[i].ItemRef.FullName), new QBDItemResponse());
                            // The full name is sent as is. Matches are written back by the full name
                            // QuickBooks returns, which is the cache key.
                            queryItem.ORListQuery.FullNameList.Add(UtilityFunctions.ToStr(invoice.InvoiceAdd.InvoiceLineAdd[i].ItemRef.FullName));
                            FoundItemForQuery = true;
                        }

                    }
                }

                // No name needed a lookup, so the method succeeds without a round trip.
                if (FoundItemForQuery == false)
                {
                    return true;
                }
                // Only one request was appended, so the first response belongs to the item query.
                response = qbSessionManager.DoRequests(ListQuerySet).ResponseList.GetAt(0);
                // Any non-negative status counts as success, so the result is true even when
                // Detail carries no items. Names QuickBooks did not return keep their empty ListID
                // in listTemp.
                if (response.StatusCode >= 0)
                {
                    _isItemsFound = true;
                    IORItemRetList itemRetList = (IORItemRetList)response.Detail;
                    if (itemRetList != null)
                    {
                        int i = 0;
                        for (i = 0; i <= itemRetList.Count - 1; i++)
                        {
                            // Each kind of item comes back in its own member of the OR return, and
                            // ortype selects which one to read. An ID is stored only when the
                            // returned name is already a cache key. Kinds not listed here are
                            // ignored.
                            switch (itemRetList.GetAt(i).ortype)
                            {
                                case ENORItemRet.orirItemServiceRet:
                                    if (listTemp.ContainsKey(itemRetList.GetAt(i).ItemServiceRet.FullName.GetValue()))
                                    {
                                        listTemp[itemRetList.GetAt(i).ItemServiceRet.FullName.GetValue()].ListID = itemRetList.GetAt(i).ItemServiceRet.ListID.GetValue();                                        
                                    }
                                    break;
                                case ENORItemRet.orirItemNonInventoryRet:
                                    if (listTemp.ContainsKey(itemRetList.GetAt(i).ItemNonInventoryRet.FullName.GetValue()))
                                    {
                                        listTemp[itemRetList.GetAt(i).ItemNonInventoryRet.FullName.GetValue()].ListID = itemRetList.GetAt(i).ItemNonInventoryRet.ListID.GetValue();                                        
                                    }
                                    break;
                                case ENORItemRet.orirItemOtherChargeRet:
                                    if (listTemp.ContainsKey(itemRetList.GetAt(i).ItemOtherChargeRet.FullName.GetValue()))
                                    {
                                        listTemp[itemRetList.GetAt(i).ItemOtherChargeRet.FullName.GetValue()].ListID = itemRetList.GetAt(i).ItemOtherChargeRet.ListID.GetValue();                                        
                                    }
                                    break;
                                case ENORItemRet.orirItemInventoryRet:
                                    if (listTemp.ContainsKey(itemRetList.GetAt(i).ItemInventoryRet.FullName.GetValue()))
                                    {
                                        listTemp[itemRetList.GetAt(i).ItemInventoryRet.FullName.GetValue()].ListID = itemRetList.GetAt(i).ItemInventoryRet.ListID.GetValue();
                                    }
                                    break;
                                case ENORItemRet.orirItemInventoryAssemblyRet:
                                    if (listTemp.ContainsKey(itemRetList.GetAt(i).ItemInventoryAssemblyRet.FullName.GetValue()))
                                    {
                                        listTemp[itemRetList.GetAt(i).ItemInventoryAssemblyRet.FullName.GetValue()].ListID = itemRetList.GetAt(i).ItemInventoryAssemblyRet.ListID.GetValue();
                                    }
                                    break;
                                case ENORItemRet.orirItemDiscountRet:
                                    if (listTemp.ContainsKey(itemRetList.GetAt(i).ItemDiscountRet.FullName.GetValue()))
                                    {
                                        listTemp[itemRetList.GetAt(i).ItemDiscountRet.FullName.GetValue()].ListID = itemRetList.GetAt(i).ItemDiscountRet.ListID.GetValue();
                                    }
                                    break;
                                // Sales tax items, sales tax groups and group items are matched by
                                // Name. The kinds above are matched by FullName.
                                case ENORItemRet.orirItemSalesTaxRet:
                                    if (listTemp.ContainsKey(itemRetList.GetAt(i).ItemSalesTaxRet.Name.GetValue()))
                                    {
                                        listTemp[itemRetList.GetAt(i).ItemSalesTaxRet.Name.GetValue()].ListID = itemRetList.GetAt(i).ItemSalesTaxRet.ListID.GetValue();
                                    }
                                    break;
                                case ENORItemRet.orirItemSalesTaxGroupRet:
                                    if (listTemp.ContainsKey(itemRetList.GetAt(i).ItemSalesTaxGroupRet.Name.GetValue()))
                                    {
                                        listTemp[itemRetList.GetAt(i).ItemSalesTaxGroupRet.Name.GetValue()].ListID = itemRetList.GetAt(i).ItemSalesTaxGroupRet.ListID.GetValue();
                                    }
                                    break;
                                case ENORItemRet.orirItemGroupRet:
                                    if (listTemp.ContainsKey(itemRetList.GetAt(i).ItemGroupRet.Name.GetValue()))
                                    {
                                        listTemp[itemRetList.GetAt(i).ItemGroupRet.Name.GetValue()].ListID = itemRetList.GetAt(i).ItemGroupRet.ListID.GetValue();
                                    }
                                    break;


                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {

                // The inner exception's message is preferred when present. It is kept in the
                // connectionmsg field and also replaces msg, so any earlier text in msg is lost.
                if (ex.InnerException != null && ex.InnerException.Message != null)
                {
                    this.connectionmsg = ex.InnerException.Message;
                }
                else
                {
                    this.connectionmsg = ex.Message;
                }

                msg = connectionmsg;
                m_Logger.Exception(ex, true);
                _isItemsFound = false;

            }
            return _isItemsFound;
        }


        /// <summary>
        /// Creates QuickBooks items for invoice lines that match keys of ListItem, sending all add
        /// requests in one DoRequests call. Each new ListID is written onto the matching invoice
        /// line and its ListItem entry. Success notes and failure texts are appended to msg.
        /// Inventory items are also stocked at the line's inventory site. Returns true whenever
        /// QuickBooks sends back a response list, and false when none comes back or an exception
        /// occurs.
        /// </summary>
        private bool CreateUnfoundItemInvoice(ref InvoiceAddRq Invoice, IMsgSetRequest ListQuerySet, ItemPostSetting objSettingsItem, ref Dictionary<String, QBDItemResponse> ListItem, List<OrderInventoryItem> CreateItemList, ref String msg, string vendorName, QBSessionManager qbSessionManager)
        {
            bool _isItemAdded = false;
            IMsgSetResponse responseMsgSet = null;
            IResponse response = null;
            QBDItemResponse objItem = null;

            // Stays 0 and is handed unchanged to ParseMissingCreateItemResponse for every
            // response.
            double OriginalQuantity = 0;

            // CreateItemrequestForMissingItem receives this by ref together with the request
            // index, and ParseMissingCreateItemResponse reads it back with the same index j.
            Dictionary<int, string> reqid = new Dictionary<int, string>();


            // Maps request index to the invoice line FullName, so each response can be paired with
            // its line.
            Dictionary<int, string> workedItemName = new Dictionary<int, string>();
            try
            {
                // An empty list lets the Where lookups below find nothing instead of throwing on
                // null.
                if (CreateItemList == null)
                {
                    CreateItemList = new List<OrderInventoryItem>();
                }
                // STEP : Initialize the Message set request object
                ListQuerySet.ClearRequests();
                // Unlike the other two methods, this one takes the version from
                // CommonUtility.BaseVersion rather than from a DTO.
                ListQuerySet = GetLatestMessageSetRequestInterface(qbSessionManager, UtilityFunctions.ToInt(UnifyUtility.CommonUtility.BaseVersion));        
                ListQuerySet.Attributes.OnError = ENRqOnError.roeContinue;

                Int32 iItemCount = -1;
                // The loop visits every cache entry and does not check whether the entry already
                // has a ListID.
                foreach (var row in ListItem)
                {

                    InvoiceLineAdds objInvoiceTempLine;
                    try
                    {
                        // The line's FullName is trimmed before comparing it with the key, so the
                        // key "Widget" matches a line named "Widget ". First throws when no line
                        // matches, and the catch turns that into skipping the entry.
                        objInvoiceTempLine = (Invoice.InvoiceAdd.InvoiceLineAdd.First(dto => dto.ItemRef != null && UtilityFunctions.ToStr(dto.ItemRef.FullName).Trim() == UtilityFunctions.ToStr(row.Key)));
                    }
                    catch (Exception)
                    {
                        continue;
                    }

                    if (objInvoiceTempLine != null)
                    {
                        string itemInventorysiteCode = "";
                        if (objInvoiceTempLine.InventorySiteRef != null && UtilityFunctions.ToStr(objInvoiceTempLine.InventorySiteRef.ListID) != "")
                        {
                            itemInventorysiteCode = UtilityFunctions.ToStr(objInvoiceTempLine.InventorySiteRef.ListID);
                        }
                        // Counting starts at -1, so the first worked line gets index 0. The same
                        // index goes to the request builder and into workedItemName.
                        iItemCount++;
                        // The untrimmed FullName is stored here, and later lookups compare exactly
                        // against it.
                        workedItemName.Add(iItemCount, objInvoiceTempLine.ItemRef.FullName);

                        CreateItemrequestForMissingItem(objSettingsItem, CreateItemList, row, ref ListQuerySet, UtilityFunctions.ToDouble(objInvoiceTempLine.Rate), UtilityFunctions.ToDouble(objInvoiceTempLine.Quantity), ref reqid, iItemCount, vendorName, itemInventorysiteCode, qbSessionManager);
                    }

                }
                responseMsgSet = qbSessionManager.DoRequests(ListQuerySet);
                if (responseMsgSet != null && responseMsgSet.ResponseList != null)
                {
                    // The result is true even if every add failed. Individual failures show only
                    // in msg.
                    _isItemAdded = true;
                    string ItemName = "";
                    for (int j = 0; j < responseMsgSet.ResponseList.Count; j++)
                    {
                        // Responses are paired by position: response j belongs to
                        // workedItemName[j]. This holds only when each worked line appended
                        // exactly one request, in order.
                        ItemName = workedItemName[j];
                        response = responseMsgSet.ResponseList.GetAt(j);
                        if (response.StatusCode == 0)
                        {
                            objItem = ParseMissingCreateItemResponse(ref reqid, j, response, OriginalQuantity);

                            // Only the first line with exactly this FullName gets the new ListID.
                            InvoiceLineAdds objLineCreated = Invoice.InvoiceAdd.InvoiceLineAdd.First(dto => dto.ItemRef != null && dto.ItemRef.FullName == ItemName);
                            objLineCreated.ItemRef.ListID = objItem.ListID;
                           
                            objItem.Status = true;
                            objItem.ProfileID = objSettingsItem.ProfileID;
                            // StoreItemPrimaryKey, ItemNameComeFromUnify and ProfileID come from
                            // the first CreateItemList entry whose ItemFullName equals the line
                            // name. Its ProfileID overrides the one taken from the settings.
                            if (CreateItemList.Where(dto => dto.ItemFullName == ItemName).ToList().Count > 0)
                            {

                                objItem.StoreItemPrimaryKey = CreateItemList.Where(dto => dto.ItemFullName == ItemName).ToList()[0].StoreItemPrimaryKey;
                                objItem.ItemNameComeFromUnify = CreateItemList.Where(dto => dto.ItemFullName == ItemName).ToList()[0].ItemNameComeFromUnify;
                                objItem.ProfileID = CreateItemList.Where(dto => dto.ItemFullName == ItemName).ToList()[0].ProfileID;
                            }
                            // The entry is replaced only when the line's untrimmed FullName is
                            // itself a key. A key that matched only after trimming keeps its old
                            // value.
                            if (ListItem.ContainsKey(ItemName))
                            {
                                ListItem[ItemName] = objItem;
                            }
                            // Messages are separated by CRLF. msg must not be null here, or the
                            // outer catch ends the method with false.
                            if (msg.Length > 0)
                            {
                                msg = msg + "\r\n";
                            }
                            msg = msg + "New product " + objItem.FullyQualifiedName + " (" + objItem.ItemType + ") created in QuickBooks.";
                            String strInventorySiteListID = "";
                            try
                            {
                                // Only items whose ItemType equals "INVENTORY" in any letter case,
                                // on a line with an inventory site ListID, get a quantity placed
                                // at that site. The site location ListID is optional and defaults
                                // to "".
                                if (objItem.ItemType.ToUpper() == "INVENTORY" && objLineCreated.InventorySiteRef != null && UtilityFunctions.ToStr(objLineCreated.InventorySiteRef.ListID) != "")
                                {
                                    // add to inventory sites if necessary
                                    strInventorySiteListID = UtilityFunctions.ToStr(objLineCreated.InventorySiteRef.ListID);
                                    String strInventorySiteLocationListID = "";
                                    
                                    if (objLineCreated.InventorySiteLocationRef != null && UtilityFunctions.ToStr(objLineCreated.InventorySiteLocationRef.ListID) != "")
                                    {
                                        strInventorySiteLocationListID = UtilityFunctions.ToStr(objLineCreated.InventorySiteLocationRef.ListID);
                                    }

                                    // The general settings apply unless the matching
                                    // CreateItemList entry carries its own
                                    // CreateItemPreferredSetting.
                                    ItemPostSetting settingsWork = objSettingsItem;

                                    if (CreateItemList.Where(dto => dto.ItemFullName == ItemName).ToList().Count > 0)
                                    {
                                        if (CreateItemList.Where(dto => dto.ItemFullName == ItemName).ToList()[0].CreateItemPreferredSetting != null)
                                        {
                                            settingsWork = CreateItemList.Where(dto => dto.ItemFullName == ItemName).ToList()[0].CreateItemPreferredSetting;
                                        }
                                        // With a matching entry, the quantity comes from its
                                        // StoreQuantity, not from the invoice line. With
                                        // StoreQuantity 12 and a line quantity of 2, 12 is sent.
                                        UpdateQtyInInventorySite(settingsWork, qbSessionManager, objItem.ListID, strInventorySiteListID, UtilityFunctions.ToDouble(CreateItemList.Where(dto => dto.ItemFullName == ItemName).ToList()[0].StoreQuantity), strInventorySiteLocationListID, ref msg);
                                    }
                                    else
                                    {
                                        UpdateQtyInInventorySite(settingsWork, qbSessionManager, objItem.ListID, strInventorySiteListID, UtilityFunctions.ToDouble(objLineCreated.Quantity), strInventorySiteLocationListID, ref msg);
                                    }
                                    
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failure while stocking the site is only logged. The item still
                                // counts as created and the result is unchanged.
                                m_Logger.Exception(ex, true);
                            }
                            objItem = null;
                        }
                        else
                        {
                            // A failed add records a QBDItemResponse with Status false and the
                            // QuickBooks status message, appends that message to msg, and moves on
                            // to the next response.
                            objItem = new QBDItemResponse();
                            objItem.Status = false;
                            objItem.ProfileID = objSettingsItem.ProfileID;
                            objItem.Message = response.StatusMessage;
                            if (ListItem.ContainsKey(objItem.FullyQualifiedName))
                            {
                                ListItem[objItem.FullyQualifiedName] = objItem;
                            }
                            objItem = null;
                            if (msg.Length > 0)
                            {
                                msg = msg + "\r\n";
                            }
                            msg = msg +  response.StatusMessage;
                        }
                    }
                }
                else
                {
                    _isItemAdded = false;
                }
            }
            catch (Exception ex)
            {

                // Same handling as in the search: the inner message is preferred, stored in
                // connectionmsg, replaces msg, and is logged before returning false.
                if (ex.InnerException != null && ex.InnerException.Message != null)
                {
                    this.connectionmsg = ex.InnerException.Message;
                }
                else
                {
                    this.connectionmsg = ex.Message;
                }

                msg = connectionmsg;
                m_Logger.Exception(ex, true);
                _isItemAdded = false;
            }
            return _isItemAdded;
        }

        /// <summary>
        /// Deletes the transaction.
        /// </summary>
        /// <param name="OrdersToPost">The orders to post.</param>
        /// <param name="ListQuerySet">The list query set.</param>
        /// <param name="objOrderPostRequest">The object order post request.</param>
        /// <param name="objAccountingSoftwareDTO">The object accounting software dto.</param>
        /// <param name="qbSessionManager">The QB session manager.</param>
        /// <returns></returns>
        private string deleteTransaction(QBDPostRequest OrdersToPost, IMsgSetRequest ListQuerySet, OrderPostRequest objOrderPostRequest, AccountingSoftwareDTO objAccountingSoftwareDTO, QBSessionManager qbSessionManager)
        {

            string strMsg = "";
            try
            {
                // With nothing to delete, "" is returned before the request set is touched.
                if (OrdersToPost == null || OrdersToPost.TransactionToDelete == null || OrdersToPost.TransactionToDelete.Count < 1)
                {
                    return strMsg;
                }

                // STEP : Initialize the Message set request object
                ListQuerySet.ClearRequests();

                // The fresh request set, for the session and the DTO's BaseVersion, replaces the
                // local reference only.
                ListQuerySet = GetLatestMessageSetRequestInterface( qbSessionManager, objAccountingSoftwareDTO.BaseVersion);        
                ListQuerySet.Attributes.OnError = ENRqOnError.roeContinue;
                // Only transactions recorded for this order's OrderID are handled. Other entries
                // in TransactionToDelete are left alone.
                List<TransactionDetail> objDeleteList = OrdersToPost.TransactionToDelete.Where(dto => dto.OrderID == objOrderPostRequest.OrderID).ToList();
                if (objDeleteList != null && objDeleteList.Count > 0)
                {
                    string strDeletingResponse = "";
                    string strTransactionFullName = "";
                    foreach (var orderToDelete in objDeleteList)
                    {
                        try
                        {
                            // The set is cleared for each transaction, so each DoRequests call
                            // carries exactly one request and its response is read at GetAt(0).
                            ListQuerySet.ClearRequests();
                            IResponse delResponse = null;
                            // The type is compared in upper case, so "bill-amazon:check" is voided
                            // as a bill payment check. Invoices, sales receipts, bills, bill
                            // payments, checks and credit memos are voided. Payments, deposits and
                            // sales orders are deleted.
                            switch (orderToDelete.QBDTransactionType.ToUpper())
                            {
                                case "INVOICE":
                                    ITxnVoid invoiceVoid = ListQuerySet.AppendTxnVoidRq();
                                    invoiceVoid.TxnVoidType.SetValue(ENTxnVoidType.tvtInvoice);
                                    invoiceVoid.TxnID.SetValue(orderToDelete.QBDTransactionId);
                                    strDeletingResponse = "void";
                                    strTransactionFullName = "Invocie";
                                    break;
                                case "SALESRECEIPT":
                                case "SALES RECEIPT":
                                    ITxnVoid tnxVoid = ListQuerySet.AppendTxnVoidRq();
                                    tnxVoid.TxnVoidType.SetValue(ENTxnVoidType.tvtSalesReceipt);
                                    tnxVoid.TxnID.SetValue(orderToDelete.QBDTransactionId);
                                    strDeletingResponse = "void";
                                    strTransactionFullName = "Sales Receipt";
                                    break;
                                case "BILL":
                                case "BILL-AMAZON":
                                case "BILL-EBAY":
                                case "BILL-SHIPMENT":

                                    ITxnVoid tnxVoidBill = ListQuerySet.AppendTxnVoidRq();
                                    tnxVoidBill.TxnVoidType.SetValue(ENTxnVoidType.tvtBill);
                                    tnxVoidBill.TxnID.SetValue(orderToDelete.QBDTransactionId);
                                    strDeletingResponse = "void";
                                    strTransactionFullName = "Bill";
                                    break;
                                // The ":CHECK" and ":CREDITCARD" suffixes choose between a bill
                                // payment made by check and one made by credit card.
                                case "BILL:CHECK":
                                case "BILL-PAYMENT:CHECK":
                                case "BILL-AMAZON:CHECK":  
                                case "BILL-SHIPMENT:CHECK":
                                case "BILL-EBAY:CHECK":
                                    ITxnVoid tnxVoidBillPayCheck = ListQuerySet.AppendTxnVoidRq();
                                    tnxVoidBillPayCheck.TxnVoidType.SetValue(ENTxnVoidType.tvtBillPaymentCheck);
                                    tnxVoidBillPayCheck.TxnID.SetValue(orderToDelete.QBDTransactionId);
                                    strTransactionFullName = "Bill-Pmt Check";
                                    strDeletingResponse = "void";
                                    break;
                                case "BILL:CREDITCARD":
                                case "BILL-PAYMENT:CREDITCARD":
                                case "BILL-AMAZON:CREDITCARD":
                                case "BILL-SHIPMENT:CREDITCARD":
                                case "BILL-EBAY:CREDITCARD":
                                    ITxnVoid tnxVoidBillPayCreditCard = ListQuerySet.AppendTxnVoidRq();
                                    tnxVoidBillPayCreditCard.TxnVoidType.SetValue(ENTxnVoidType.tvtBillPaymentCreditCard);
                                    tnxVoidBillPayCreditCard.TxnID.SetValue(orderToDelete.QBDTransactionId);
                                    strDeletingResponse = "void";
                                    strTransactionFullName = "Bill-Pmt Credit Card"; ;
                                    break;
                                // "CREDITMEMO:CHECK" is voided as a plain check, not as a credit
                                // memo.
                                case "CHECK":
                                case "CREDITMEMO:CHECK":
                                    ITxnVoid tnxVoidCheck = ListQuerySet.AppendTxnVoidRq();
                                    tnxVoidCheck.TxnVoidType.SetValue(ENTxnVoidType.tvtCheck);
                                    tnxVoidCheck.TxnID.SetValue(orderToDelete.QBDTransactionId);
                                    strDeletingResponse = "void";
                                    strTransactionFullName = "Check";
                                    break;
                                case "CREDITMEMO":
                                case "CREDIT MEMO":
                                    ITxnVoid tnxVoidCreditMemo = ListQuerySet.AppendTxnVoidRq();
                                    tnxVoidCreditMemo.TxnVoidType.SetValue(ENTxnVoidType.tvtCreditMemo);
                                    tnxVoidCreditMemo.TxnID.SetValue(orderToDelete.QBDTransactionId);
                                    strDeletingResponse = "void";
                                    strTransactionFullName = "Credit Memo"; ;
                                    break;
                                // Received payments are deleted with TxnDel rather than voided.
                                case "PAYMENT":
                                case "INVOICE:PAYMENT":
                                    ITxnDel tnxVoidInvPaym = ListQuerySet.AppendTxnDelRq();
                                    tnxVoidInvPaym.TxnDelType.SetValue(ENTxnDelType.tdtReceivePayment);
                                    tnxVoidInvPaym.TxnID.SetValue(orderToDelete.QBDTransactionId);
                                    strDeletingResponse = "deleted";
                                    strTransactionFullName = "Invoice payment";
                                    break;
                                case "DEPOSIT":
                                    ITxnDel tnxVoidDeposit = ListQuerySet.AppendTxnDelRq();
                                    tnxVoidDeposit.TxnDelType.SetValue(ENTxnDelType.tdtDeposit);
                                    tnxVoidDeposit.TxnID.SetValue(orderToDelete.QBDTransactionId);
                                    strDeletingResponse = "deleted";
                                    break;

                                case "SALESORDER":
                                case "SALES ORDER":

                                    ITxnDel tnxVoidSo = ListQuerySet.AppendTxnDelRq();
                                    tnxVoidSo.TxnDelType.SetValue(ENTxnDelType.tdtSalesOrder);
                                    tnxVoidSo.TxnID.SetValue(orderToDelete.QBDTransactionId);
                                    strDeletingResponse = "deleted";
                                    strTransactionFullName = "Sales Order";
                                    break;

                                // For an unknown type, only a message is added and no request is
                                // appended, so the check below skips the round trip.
                                default:
                                    strMsg = strMsg + "No such trasaction type found for Type " + orderToDelete.QBDTransactionType;
                                    break;
                            }
                            if (ListQuerySet != null && ListQuerySet.RequestList != null && ListQuerySet.RequestList.Count > 0)
                            {
                                delResponse = qbSessionManager.DoRequests(ListQuerySet).ResponseList.GetAt(0);
                                // Messages are concatenated directly. Success text starts with a
                                // space, while failure text has no separator.
                                if (delResponse.StatusCode == 0)
                                {
                                    strMsg = strMsg + " " + strTransactionFullName + " Transaction # " + orderToDelete.QBDTransactionNumber + " " + strDeletingResponse + " from QuickBooks";
                                }
                                else
                                {
                                    strMsg = strMsg + "Voiding QuickBooks Transaction failed due to " + delResponse.StatusMessage;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure on one transaction is logged and its text appended, and
                            // the loop goes on to the next transaction.
                            m_Logger.Exception(ex, true);
                            strMsg = strMsg + " " + ex.Message;
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                // A failure outside the loop is only logged. The text gathered so far is still
                // returned.
                m_Logger.Exception(ex, true);

            }
            return strMsg;
        }


    }

}
