/*
 * Pushes item quantities and, through a price routine called from here, item prices to QuickBooks
 * Desktop over a QBFC session, and voids or deletes QuickBooks transactions. SyncItem opens the
 * session, dispatches on ItemSyncType to the price routine, to SynchItemQuantity, or to both, and
 * merges the two result lists by StoreItemPrimaryKey. SynchItemQuantity sends one inventory
 * adjustment per item. It then runs one batched ItemSites query for the adjusted items that have a
 * site, attaching per-site quantities as a JSON string. Deletetransaction turns each transaction
 * type string into a void or delete request and records each outcome. Results use an ArrayList of
 * a "0"/"1" code, a status word, and then either the response list or an error message, with the
 * shared connectionmsg field carrying a connection error into that message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnifyDTO;
using UnifyDTO.Request;
using UnifyDTO.Response;
using UnifyUtility;
using static UnifyUtility.Enums;

namespace UnifyAccounting
{

    internal partial class QBCommon : IAccounting
    {
        #region private Function

       

        /// <summary>
        /// Synch Item Quantity
        /// </summary>
        /// <param name="objAccountingDTO"></param>
        /// <param name="request"></param>
        /// <param name="qbSessionManager"></param>
        /// <returns></returns>
        private ArrayList SynchItemQuantity(AccountingSoftwareDTO objAccountingDTO, QBDPostRequest request, Interop.QBFC16.QBSessionManager qbSessionManager)
        {

            Interop.QBFC16.IMsgSetRequest requestMsgSet = null;
            // A second message set, created lazily, holds a single ItemSites query. Its ListID
            // filter grows with each successfully adjusted item that names an inventory site, and
            // it is sent once after the item loop.
            Interop.QBFC16.IMsgSetRequest newrequestmsgSet = null;
            List<SyncItemResponse> lstSyncResponse = null;
            Interop.QBFC16.IResponse response = null;
            SyncItemResponse SyncItemResponce = null;
            ArrayList strReturn = null;
            // Points at the query inside newrequestmsgSet. Both are assigned together at the first
            // site-bound success, so either both are null or neither is.
            Interop.QBFC16.IItemSitesQuery ItemSitesRet = null;
            try
            {
                strReturn = new ArrayList();
                // A null ItemToSync makes the Count read below throw, which reaches the outer
                // catch, sets connectionmsg and rethrows.
                List<QBDSyncItem> lstSyncItems = request.ItemToSync;
                lstSyncResponse = new List<SyncItemResponse>();
                // With no session, no item is processed and only the error triple is returned.
                if (qbSessionManager != null)
                {
                    for (int i = 0; i < lstSyncItems.Count; i++)
                    {
                        // Items without a ListID are never sent to QuickBooks. They get a Failure
                        // response that echoes whatever ListID and Editsequence they carried, and
                        // no Quantity is set.
                        if ( String.IsNullOrWhiteSpace(lstSyncItems[i].ListID))
                        {
                            SyncItemResponce = new SyncItemResponse();
                            SyncItemResponce.ProfileID = request.ProfileID;
                            SyncItemResponce.StoreItemPrimaryKey = lstSyncItems[i].StoreItemPrimaryKey;
                            SyncItemResponce.ListID = lstSyncItems[i].ListID;
                            SyncItemResponce.Editsequence = lstSyncItems[i].Editsequence;
                            SyncItemResponce.Status = EnumStatus.Failure.ToString();
                            SyncItemResponce.SyncError = "Required field Listid not found to sync item";
                            SyncItemResponce.SyncType = (int)InventorySyncType.Quantity;
                            lstSyncResponse.Add(SyncItemResponce);
                            SyncItemResponce = null;
                        }
                        else
                        {
                            
                            // Each item gets its own message set and its own DoRequests call, so
                            // one item's rejection cannot affect another's adjustment. roeContinue
                            // keeps QuickBooks from stopping on an error inside the set.
                            requestMsgSet = GetLatestMessageSetRequestInterface(qbSessionManager, objAccountingDTO.BaseVersion);
                            requestMsgSet.Attributes.OnError = Interop.QBFC16.ENRqOnError.roeContinue;

                            Interop.QBFC16.IInventoryAdjustmentAdd QBDItemInventoryAdjustmentAdd = requestMsgSet.AppendInventoryAdjustmentAddRq();
                            // The adjustment is posted against the account whose ListID the item
                            // carries in ExpensessAccount.
                            QBDItemInventoryAdjustmentAdd.AccountRef.ListID.SetValue(lstSyncItems[i].ExpensessAccount);

                            Interop.QBFC16.IInventoryAdjustmentLineAdd QBDInventoryAdjustmentLineAdd = QBDItemInventoryAdjustmentAdd.InventoryAdjustmentLineAddList.Append();
                            QBDInventoryAdjustmentLineAdd.ItemRef.ListID.SetValue(lstSyncItems[i].ListID);
                            // The adjustment is a difference, not an absolute count: target
                            // Quantity minus QBQtyOnHand. For example, target 10 with 7 on hand
                            // sends +3, and target 2 with 7 on hand sends -5, so a stale
                            // QBQtyOnHand gives a wrong final count.
                            QBDInventoryAdjustmentLineAdd.ORTypeAdjustment.QuantityAdjustment.ORQuantityAdjustment.QuantityDifference.SetValue(lstSyncItems[i].Quantity - lstSyncItems[i].QBQtyOnHand);

                            // The site reference is set only when the item's site ID is non-empty.
                            // Otherwise the adjustment carries no site.
                            if (UtilityFunctions.ToStr(lstSyncItems[i].InventorySiteID) != "")
                            {
                                QBDItemInventoryAdjustmentAdd.InventorySiteRef.ListID.SetValue(UtilityFunctions.ToStr(lstSyncItems[i].InventorySiteID));
                            }

                            // The set holds exactly one request, so only the first response is
                            // read.
                            response = qbSessionManager.DoRequests(requestMsgSet).ResponseList.GetAt(0);
                            

                            SyncItemResponce = new SyncItemResponse();
                            SyncItemResponce.ProfileID = request.ProfileID;
                            SyncItemResponce.StoreItemPrimaryKey = lstSyncItems[i].StoreItemPrimaryKey;
                            // StatusCode 0 means QuickBooks accepted the adjustment. Quantity then
                            // reports the target, while a failure reports the unchanged
                            // QBQtyOnHand instead.
                            if (response.StatusCode == 0)
                            {
                                SyncItemResponce.ListID = lstSyncItems[i].ListID;
                                SyncItemResponce.Editsequence = lstSyncItems[i].Editsequence;
                                SyncItemResponce.Status = EnumStatus.Success.ToString();
                                SyncItemResponce.Quantity = lstSyncItems[i].Quantity;
                                SyncItemResponce.InventorySiteID = lstSyncItems[i].InventorySiteID;

                                // Only site-bound successes are queued for the per-site quantity
                                // lookup. Other successes keep the target Quantity and later get
                                // an empty InventorySiteDetails.
                                if (UtilityFunctions.ToStr(lstSyncItems[i].InventorySiteID) != "")
                                {
                                    // The batched query is built on the first qualifying item and
                                    // reused for every later one.
                                    if (newrequestmsgSet == null)
                                    {
                                        newrequestmsgSet = GetLatestMessageSetRequestInterface(qbSessionManager, objAccountingDTO.BaseVersion);
                                        newrequestmsgSet.Attributes.OnError = Interop.QBFC16.ENRqOnError.roeContinue;
                                        ItemSitesRet = newrequestmsgSet.AppendItemSitesQueryRq();
                                    }
                                    // Adds this item's ListID to the query's item filter, so one
                                    // round trip later returns site records for every queued item.
                                    ItemSitesRet.ORItemSitesQuery.ItemSitesFilter.ORItemSitesFilter.ItemSiteFilter.ItemFilter.ORItemFilter.ListIDList.Add(SyncItemResponce.ListID);
                                }
                            }
                            else
                            {
                                SyncItemResponce.ListID = lstSyncItems[i].ListID;
                                SyncItemResponce.Editsequence = lstSyncItems[i].Editsequence;
                                SyncItemResponce.Status = EnumStatus.Failure.ToString();
                                SyncItemResponce.SyncError = response.StatusMessage;
                                SyncItemResponce.Quantity = lstSyncItems[i].QBQtyOnHand;
                                SyncItemResponce.InventorySiteID = lstSyncItems[i].InventorySiteID;
                            }
                            SyncItemResponce.SyncType = (int)InventorySyncType.Quantity;
                            lstSyncResponse.Add(SyncItemResponce);
                            SyncItemResponce = null;
                            requestMsgSet.ClearRequests();
                        }
                    }

                    // The site query runs only when at least one site-bound item succeeded.
                    if (newrequestmsgSet != null && ItemSitesRet != null)
                    {
                        try
                        {
                            // Failures here are only logged by the inner catch. The overall result
                            // stays "0"/"Success", and the affected responses keep their
                            // LstInventorySiteDetails and unset InventorySiteDetails.
                            response = qbSessionManager.DoRequests(newrequestmsgSet).ResponseList.GetAt(0);
                            // When the query returns no records, the whole block below is skipped.
                            // Responses then keep a null InventorySiteDetails rather than "".
                            Interop.QBFC16.IItemSitesRetList ItemSiteRetList = (Interop.QBFC16.IItemSitesRetList)response.Detail;
                            if (ItemSiteRetList != null && ItemSiteRetList.Count > 0)
                            {
                                int i = 0;
                                List<SyncItemResponse> itemSynch = new List<SyncItemResponse>();
                                for (i = 0; i < ItemSiteRetList.Count; i++)
                                {
                                    Interop.QBFC16.IItemSitesRet orItemSiteRet = null;
                                    orItemSiteRet = ItemSiteRetList.GetAt(i);
                                    // A site record refers to either an inventory item or an
                                    // inventory assembly, so the ListID is read from whichever
                                    // reference the ortype says is present.
                                    if(orItemSiteRet.ORItemAssemblyORInventory.ortype == Interop.QBFC16.ENORItemAssemblyORInventory.oriaoriItemInventoryRef)
                                    {
                                        // The stored ListID is uppercased before comparing, but
                                        // the value from QuickBooks is compared as returned.
                                        itemSynch = lstSyncResponse.Where(e => e.ListID.ToUpper() == orItemSiteRet.ORItemAssemblyORInventory.ItemInventoryRef.ListID.GetValue()).ToList();
                                    }
                                    else if (orItemSiteRet.ORItemAssemblyORInventory.ortype == Interop.QBFC16.ENORItemAssemblyORInventory.oriaoriItemInventoryAssemblyRef)
                                    {
                                        itemSynch = lstSyncResponse.Where(e => e.ListID.ToUpper() == orItemSiteRet.ORItemAssemblyORInventory.ItemInventoryAssemblyRef.ListID.GetValue()).ToList();
                                    }
                                    // A site record is kept only if it matched a response and has
                                    // a non-empty site name and a quantity. Only the first
                                    // matching response receives it.
                                    if(itemSynch.Count > 0 && orItemSiteRet.InventorySiteRef != null && orItemSiteRet.InventorySiteRef.FullName != null && orItemSiteRet.QuantityOnHand != null && UtilityFunctions.ToStr(orItemSiteRet.InventorySiteRef.FullName.GetValue()) != "")
                                    {
                                        InventorySiteDetailDTO oInventorySiteDetailDTO = new InventorySiteDetailDTO();
                                        if(itemSynch[0].LstInventorySiteDetails == null)
                                        {
                                            itemSynch[0].LstInventorySiteDetails = new List<InventorySiteDetailDTO>();
                                        }
                                        // Quantity is QuickBooks' on-hand quantity for this item
                                        // at this site, or at this bin when a site location is
                                        // present.
                                        oInventorySiteDetailDTO.Quantity = UtilityFunctions.ToDouble(orItemSiteRet.QuantityOnHand.GetValue());
                                        oInventorySiteDetailDTO.ItemListID = itemSynch[0].ListID;
                                        oInventorySiteDetailDTO.InventorySite = UtilityFunctions.ToStr(orItemSiteRet.InventorySiteRef.FullName.GetValue());
                                        oInventorySiteDetailDTO.InventorySite_Id = UtilityFunctions.ToStr(orItemSiteRet.InventorySiteRef.ListID.GetValue());

                                        // A bin is recorded only when the site location has a
                                        // non-empty name. Records without one leave BinLocation
                                        // and BinLocationListID untouched.
                                        if(orItemSiteRet.InventorySiteLocationRef != null && orItemSiteRet.InventorySiteLocationRef.FullName != null && UtilityFunctions.ToStr(orItemSiteRet.InventorySiteLocationRef.FullName.GetValue()) != "")
                                        {
                                            oInventorySiteDetailDTO.BinLocation = UtilityFunctions.ToStr(orItemSiteRet.InventorySiteLocationRef.FullName.GetValue());
                                            oInventorySiteDetailDTO.BinLocationListID = UtilityFunctions.ToStr(orItemSiteRet.InventorySiteLocationRef.ListID.GetValue());
                                        }

                                        itemSynch[0].LstInventorySiteDetails.Add(oInventorySiteDetailDTO);
                                        oInventorySiteDetailDTO = null;

                                    }
                                }


                                // Every response, including failures and items without a site,
                                // passes through this loop. Each either has its site details
                                // serialized or gets an empty string.
                                foreach (SyncItemResponse oItem in lstSyncResponse)
                                {
                                    if (oItem.LstInventorySiteDetails != null && oItem.LstInventorySiteDetails.Count > 0)
                                    {
                                        double TotalQty = 0;
                                        foreach (var oitem in oItem.LstInventorySiteDetails)
                                        {
                                            // Only entries whose BinLocation equals the empty
                                            // string are summed. Entries with a bin name, or whose
                                            // BinLocation was never set, are skipped. For example,
                                            // entries ("", 4), ("", 6) and ("Shelf A", 2) give
                                            // Quantity 10.
                                            if (oitem.BinLocation == "")
                                            {
                                                TotalQty = TotalQty + oitem.Quantity;
                                            }
                                            // Quantity is overwritten on each pass, so it ends as
                                            // the full sum. If no entry qualifies, it becomes 0
                                            // and replaces the target quantity set earlier.
                                            oItem.Quantity = TotalQty;
                                        }

                                        // The detail list is turned into a JSON string and then
                                        // nulled, so the caller sees the site breakdown only
                                        // through InventorySiteDetails.
                                        oItem.InventorySiteDetails = CommonUtility.covertObjectToJson(oItem.LstInventorySiteDetails);
                                        oItem.LstInventorySiteDetails = null;
                                    }
                                    else
                                    {
                                        oItem.InventorySiteDetails = "";
                                        oItem.LstInventorySiteDetails = null;
                                    }
                                }

                            }
                        }
                        catch (Exception ex)
                        {
                            m_Logger.Exception(ex, true);
                        }
                    }

                    // The triple reports success whenever the loop finishes. Per-item success or
                    // failure lives only in each response's Status and SyncError.
                    strReturn.Add("0");
                    strReturn.Add("Success");
                    strReturn.Add(lstSyncResponse);
                }
                else
                {
                    strReturn.Add("1");
                    strReturn.Add("Error");
                    // A stored connection error is reported once and then cleared, so the next
                    // call without a new error falls back to strErrorConnecttoQB.
                    if (connectionmsg != "")
                    {
                        strReturn.Add(connectionmsg);
                        //replace the string with blank so that next time when api is called it will not reutn the some error
                        connectionmsg = "";
                    }
                    else
                    {
                        strReturn.Add(strErrorConnecttoQB);
                    }
                }
            }
            catch (Exception ex)
            {
                // The innermost available message is kept in connectionmsg before the exception is
                // logged and rethrown. SyncItem's catch then turns it into the error triple.
                if (ex.InnerException != null && ex.InnerException.Message != null)
                {
                    connectionmsg = ex.InnerException.Message;
                }
                else
                {
                    connectionmsg = ex.Message;
                }
                m_Logger.Exception(ex, true);
                throw ex;
            }
            return strReturn;

        }

        #endregion

        #region Public Functin


        /// <summary>
        /// Sync Item
        /// </summary>
        /// <param name="request"></param>
        /// <param name="objAccountingSoftwareDTO"></param>
        /// <returns></returns>
        public override ArrayList SyncItem(QBDPostRequest request, AccountingSoftwareDTO objAccountingSoftwareDTO)
        {
            ArrayList strReturn = null;
            Interop.QBFC16.QBSessionManager qbSessionManager = null;
            try
            {

              
                // The same session is handed to whichever routines run below, and the finally
                // block disconnects it on every path, including when the connection attempt
                // returned null.
                qbSessionManager = ConnectToQuickBooks(objAccountingSoftwareDTO);

                switch (request.ItemSyncType)
                {
                    case ((int)InventorySyncType.Price):
                        strReturn = SynchItemPrice(objAccountingSoftwareDTO, request, qbSessionManager);
                        break;
                    case ((int)InventorySyncType.Quantity):
                        strReturn = SynchItemQuantity(objAccountingSoftwareDTO, request, qbSessionManager);
                        break;
                    // For Both, prices are synced first. Quantities are synced only if the price
                    // triple starts with "0", and a price failure returns the price triple
                    // unchanged.
                    case ((int)InventorySyncType.Both):
                        strReturn = SynchItemPrice(objAccountingSoftwareDTO, request, qbSessionManager);
                        if (strReturn.Count > 0 && UtilityFunctions.ToStr(strReturn[0]) == "0")
                        {
                            // Element 2 of a "0" triple holds the per-item response list.
                            // Responses from the quantity pass are merged into this list in place.
                            List<SyncItemResponse> itemsSynch = (List<SyncItemResponse>)strReturn[2];
                            ArrayList ItemStrReturn = SynchItemQuantity(objAccountingSoftwareDTO, request, qbSessionManager);
                            if (ItemStrReturn.Count > 0 && UtilityFunctions.ToStr(ItemStrReturn[0]) == "0")
                            {
                                List<SyncItemResponse> ItemsQtySynch = (List<SyncItemResponse>)ItemStrReturn[2];
                                List<SyncItemResponse> lstResponse = null;
                                foreach (SyncItemResponse respo in ItemsQtySynch)
                                {
                                    // Responses are paired by StoreItemPrimaryKey, and only the
                                    // first price response with that key is updated. For example,
                                    // price item 5 plus quantity item 5 give one merged entry,
                                    // while a quantity-only item 9 is appended.
                                    lstResponse = itemsSynch.Where(dto => dto.StoreItemPrimaryKey == respo.StoreItemPrimaryKey).ToList();
                                    if (lstResponse != null && lstResponse.Count > 0)
                                    {
                                        // A failed quantity sync leaves the price response's
                                        // type at Price and appends the quantity error. Otherwise
                                        // the response type becomes Price_AND_Quantity.
                                        if (respo.Status == EnumStatus.Failure.ToString())
                                        {
                                            lstResponse[0].SyncError = "Price Synch Successfully but error while sync Quantity." + respo.SyncError;
                                        }
                                        else
                                        {
                                            lstResponse[0].SyncType = (int)InventorySyncType.Both;
                                        }
                                        // Quantity, site details and site ID are copied from the
                                        // quantity response whether it succeeded or failed. On
                                        // failure Quantity is the QuickBooks on-hand value, not
                                        // the target.
                                        lstResponse[0].Quantity = respo.Quantity;
                                        lstResponse[0].InventorySiteDetails = respo.InventorySiteDetails;
                                        lstResponse[0].InventorySiteID = respo.InventorySiteID;
                                    }
                                    else
                                    {
                                        // Items present only in the quantity result, such as those
                                        // the price pass did not report, are added as they are.
                                        itemsSynch.Add(respo);
                                    }
                                    lstResponse = null;
                                }
                                strReturn[2] = itemsSynch;
                            }
                            else
                            {
                                // A quantity pass that returns an error triple is not surfaced.
                                // The caller sees only the price results, with no quantity data.
                                strReturn[2] = itemsSynch;
                            }
                        }
                        break;
                    // An unmatched ItemSyncType runs nothing and leaves strReturn null, so null is
                    // returned.
                    default:
                        break;
                }

            }
            catch (Exception ex)
            {
                // Whatever partial result exists, including a price triple built before the
                // quantity pass threw, is cleared and replaced by the error triple.
                if (strReturn == null)
                {
                    strReturn = new ArrayList();
                }
                strReturn.Clear();
                strReturn.Add("1");
                strReturn.Add(EnumStatus.Failure.ToString());
                if (ex.InnerException != null && ex.InnerException.Message != null)
                {
                    strReturn.Add(ex.InnerException.Message);
                }
                else
                {
                    strReturn.Add(ex.Message);
                }
                m_Logger.Exception(ex, true);
            }
            finally
            {
                DisconnectFromQuickBooks(qbSessionManager);
            }
            return strReturn;
        }

        /// <summary>
        /// Delete Transaction
        /// </summary>
        /// <param name="request"></param>
        /// <param name="objAccountingSoftwareDTO"></param>
        /// <returns></returns>
        public override ArrayList Deletetransaction(QBDPostRequest request, AccountingSoftwareDTO objAccountingSoftwareDTO)
        {
            Interop.QBFC16.IMsgSetRequest requestMsgSet = null;
            List<QBDOrderTransactionResponse> lstTransactionResponse = null;
            Interop.QBFC16.IResponse response = null;
            ArrayList strReturn = null;
            Interop.QBFC16.QBSessionManager qbSessionManager = null;
            try
            {
                strReturn = new ArrayList();
                // Each TransactionDetail carries a QuickBooks transaction ID, number and type
                // string, and gets exactly one response entry below.
                List<TransactionDetail> lstTransactionToDelete = request.TransactionToDelete;
                lstTransactionResponse = new List<QBDOrderTransactionResponse>();
                qbSessionManager = ConnectToQuickBooks(objAccountingSoftwareDTO);
                // A null session means no transaction is touched and only the error triple is
                // returned.
                if (qbSessionManager != null)
                {
                    string strdeleted = "";
                    // One message set serves every transaction and is emptied after each one, so
                    // each DoRequests call carries a single request.
                    requestMsgSet = GetLatestMessageSetRequestInterface(qbSessionManager, objAccountingSoftwareDTO.BaseVersion);
                    requestMsgSet.Attributes.OnError = Interop.QBFC16.ENRqOnError.roeContinue;
                    // Transactions are processed in list order, each with its own round trip. A
                    // failure on one does not stop the rest.
                    foreach (TransactionDetail ordertransaction in lstTransactionToDelete)
                    {
                        
                        QBDOrderTransactionResponse OrderTransactionResponse = new QBDOrderTransactionResponse();
                        try
                        {
                            // The identifying fields are copied first, so even a failed or unknown
                            // transaction comes back labelled with its ID, number, type,
                            // OrderSyncType and OrderID.
                            OrderTransactionResponse.QBDTransactioID = ordertransaction.QBDTransactionId;

                            OrderTransactionResponse.QBDTransactionNumber = ordertransaction.QBDTransactionNumber;
                            OrderTransactionResponse.QBDTransactionType = ordertransaction.QBDTransactionType;
                            OrderTransactionResponse.OrderSyncType = ordertransaction.OrderSyncType;
                            OrderTransactionResponse.OrderID = ordertransaction.OrderID;

                            response = null;
                            // The type string is uppercased and then matched exactly, so spacing
                            // and punctuation matter. "Sales Receipt" matches as "SALES RECEIPT",
                            // but "Sales-Receipt" falls to the default. A null type throws and is
                            // caught per transaction.
                            switch (ordertransaction.QBDTransactionType.ToUpper())
                            {

                                case "INVOICE":
                                    Interop.QBFC16.ITxnVoid TxnVoidrequestInvoice = requestMsgSet.AppendTxnVoidRq();
                                    TxnVoidrequestInvoice.TxnVoidType.SetValue(Interop.QBFC16.ENTxnVoidType.tvtInvoice);
                                    TxnVoidrequestInvoice.TxnID.SetValue(ordertransaction.QBDTransactionId);
                                    // strdeleted only supplies the verb for the success message.
                                    // It is read only after a request was appended in the same
                                    // pass, so a value left from an earlier transaction is never
                                    // used.
                                    strdeleted = "void";
                                    break;
                                case "SALESRECEIPT":
                                case "SALES RECEIPT":
                                    Interop.QBFC16.ITxnVoid TxnVoidrequestSalesReceipt = requestMsgSet.AppendTxnVoidRq();
                                    TxnVoidrequestSalesReceipt.TxnVoidType.SetValue(Interop.QBFC16.ENTxnVoidType.tvtSalesReceipt);
                                    TxnVoidrequestSalesReceipt.TxnID.SetValue(ordertransaction.QBDTransactionId);
                                    strdeleted = "void";
                                    break;
                                // The Bill variants differ only in their label. All of them void a
                                // bill by TxnID.
                                case "BILL":
                                case "BILL-AMAZON":
                                case "BILL-EBAY":
                                case "BILL-SHIPMENT":
                                    Interop.QBFC16.ITxnVoid TxnVoidrequestBill = requestMsgSet.AppendTxnVoidRq();
                                    TxnVoidrequestBill.TxnVoidType.SetValue(Interop.QBFC16.ENTxnVoidType.tvtBill);
                                    TxnVoidrequestBill.TxnID.SetValue(ordertransaction.QBDTransactionId);
                                    strdeleted = "void";
                                    break;
                                // Types written as bill or payment plus ":CHECK" void a bill
                                // payment made by check. The ":CREDITCARD" forms below do the same
                                // for card payments.
                                case "BILL:CHECK":
                                case "BILL-PAYMENT:CHECK":
                                case "BILL-AMAZON:CHECK":
                                case "BILL-SHIPMENT:CHECK":
                                case "BILL-EBAY:CHECK":
                                    Interop.QBFC16.ITxnVoid TxnVoidrequestBillPymtCheck = requestMsgSet.AppendTxnVoidRq();
                                    TxnVoidrequestBillPymtCheck.TxnVoidType.SetValue(Interop.QBFC16.ENTxnVoidType.tvtBillPaymentCheck);
                                    TxnVoidrequestBillPymtCheck.TxnID.SetValue(ordertransaction.QBDTransactionId);
                                    strdeleted = "void";
                                    break;
                                case "BILL:CREDITCARD":
                                case "BILL-PAYMENT:CREDITCARD":
                                case "BILL-AMAZON:CREDITCARD":
                                case "BILL-SHIPMENT:CREDITCARD":
                                case "BILL-EBAY:CREDITCARD":
                                    Interop.QBFC16.ITxnVoid TxnVoidrequestBillPymtCC = requestMsgSet.AppendTxnVoidRq();
                                    TxnVoidrequestBillPymtCC.TxnVoidType.SetValue(Interop.QBFC16.ENTxnVoidType.tvtBillPaymentCreditCard);
                                    TxnVoidrequestBillPymtCC.TxnID.SetValue(ordertransaction.QBDTransactionId);
                                    strdeleted = "void";
                                    break;
                                // A plain check and a credit memo refunded by check both void a
                                // check transaction.
                                case "CHECK":
                                case "CREDITMEMO:CHECK":
                                    Interop.QBFC16.ITxnVoid TxnVoidrequestCheck = requestMsgSet.AppendTxnVoidRq();
                                    TxnVoidrequestCheck.TxnVoidType.SetValue(Interop.QBFC16.ENTxnVoidType.tvtCheck);
                                    TxnVoidrequestCheck.TxnID.SetValue(ordertransaction.QBDTransactionId);
                                    strdeleted = "void";
                                    break;
                                case "CREDITMEMO":
                                case "CREDIT MEMO":
                                    Interop.QBFC16.ITxnVoid TxnVoidrequestCreditMemo = requestMsgSet.AppendTxnVoidRq();
                                    TxnVoidrequestCreditMemo.TxnVoidType.SetValue(Interop.QBFC16.ENTxnVoidType.tvtCreditMemo);
                                    TxnVoidrequestCreditMemo.TxnID.SetValue(ordertransaction.QBDTransactionId);
                                    strdeleted = "void";
                                    break;
                                // From here on the transaction is deleted outright rather than
                                // voided, and the message says "deleted" instead of "void".
                                case "PAYMENT":
                                case "INVOICE:PAYMENT":
                                    Interop.QBFC16.ITxnDel TxnDelrequestPayment = requestMsgSet.AppendTxnDelRq();
                                    TxnDelrequestPayment.TxnDelType.SetValue(Interop.QBFC16.ENTxnDelType.tdtReceivePayment);
                                    TxnDelrequestPayment.TxnID.SetValue(ordertransaction.QBDTransactionId);
                                    strdeleted = "deleted";
                                    break;
                                case "DEPOSIT":
                                    Interop.QBFC16.ITxnDel TxnDelrequestDeposit = requestMsgSet.AppendTxnDelRq();
                                    TxnDelrequestDeposit.TxnDelType.SetValue(Interop.QBFC16.ENTxnDelType.tdtDeposit);
                                    TxnDelrequestDeposit.TxnID.SetValue(ordertransaction.QBDTransactionId);
                                    strdeleted = "deleted";
                                    break;
                                case "SALESORDER":
                                case "SALES ORDER":
                                    Interop.QBFC16.ITxnDel TxnDelrequestSalesorder = requestMsgSet.AppendTxnDelRq();
                                    TxnDelrequestSalesorder.TxnDelType.SetValue(Interop.QBFC16.ENTxnDelType.tdtSalesOrder);
                                    TxnDelrequestSalesorder.TxnID.SetValue(ordertransaction.QBDTransactionId);
                                    strdeleted = "deleted";
                                    break;
                                case "JOURNAL ENTRY TRANSACTION":
                                    Interop.QBFC16.ITxnDel TxnDelrequestJournalEntry = requestMsgSet.AppendTxnDelRq();
                                    TxnDelrequestJournalEntry.TxnDelType.SetValue(Interop.QBFC16.ENTxnDelType.tdtJournalEntry);
                                    TxnDelrequestJournalEntry.TxnID.SetValue(ordertransaction.QBDTransactionId);
                                    strdeleted = "deleted";
                                    break;
                                // An unrecognised type appends no request. The check below then
                                // skips the call, and this message is what is reported.
                                default:
                                    OrderTransactionResponse.IsSynced = false;
                                    OrderTransactionResponse.QBDTransactionMessage = "No such trasaction type found";
                                    break;
                            }

                            // The request is sent only if a request was appended in this pass,
                            // which keeps unknown types from making an empty call.
                            if (requestMsgSet != null && requestMsgSet.RequestList != null && requestMsgSet.RequestList.Count > 0)
                            {
                                // The set holds one request, so the first response is this
                                // transaction's result.
                                response = qbSessionManager.DoRequests(requestMsgSet).ResponseList.GetAt(0);
                                if (response.StatusCode == 0)
                                {
                                    OrderTransactionResponse.IsSynced = true;
                                    // For example, type "Invoice" and number "1001" give "Invoice
                                    // # 1001 void from QuickBooks".
                                    OrderTransactionResponse.QBDTransactionMessage = ordertransaction.QBDTransactionType + " # " + ordertransaction.QBDTransactionNumber + " " + strdeleted + " from QuickBooks";
                                }
                                else
                                {
                                    OrderTransactionResponse.IsSynced = false;
                                    OrderTransactionResponse.QBDTransactionMessage = "Voiding QuickBooks Transaction failed due to " + response.StatusMessage;
                                }
                            }
                        }
                        catch (Exception exp)
                        {
                            // Exceptions from one transaction are recorded on its response only.
                            // The loop goes on, and the overall triple still reports success.
                            OrderTransactionResponse.IsSynced = false;
                            OrderTransactionResponse.QBDTransactionMessage = exp.Message;
                        }
                        lstTransactionResponse.Add(OrderTransactionResponse);
                        OrderTransactionResponse = null;

                        // Clearing is required before the next transaction. Without it the next
                        // DoRequests would resend earlier requests, and GetAt(0) would read the
                        // first old response instead of the new one.
                        requestMsgSet.ClearRequests();
                    }
                    strReturn.Add("0");
                    strReturn.Add("Success");
                    strReturn.Add(lstTransactionResponse);
                }
                else
                {
                    // When no session can be opened, no transaction is processed and only the
                    // error triple, with the connection's reason, is returned.
                    strReturn.Add("1");
                    strReturn.Add("Error");
                    // Unlike the quantity sync, the stored connectionmsg is reported here without
                    // being cleared.
                    strReturn.Add(connectionmsg != "" ? connectionmsg : strErrorConnecttoQB);
                }
            }
            catch (Exception ex)
            {
                // strReturn is created before anything that can throw, so it can be cleared
                // directly. Responses already collected are discarded in favour of the error
                // triple.
                strReturn.Clear();
                strReturn.Add("1");
                strReturn.Add(EnumStatus.Failure.ToString());
                if (ex.InnerException != null && ex.InnerException.Message != null)
                {
                    strReturn.Add(ex.InnerException.Message);
                }
                else
                {
                    strReturn.Add(ex.Message);
                }
                m_Logger.Exception(ex, true);
            }
            finally
            {
                // Runs on every path, including a failed connection, where the session passed is
                // null.
                DisconnectFromQuickBooks(qbSessionManager);
            }
            return strReturn;
        }
        #endregion

        #region Common Function
        /// <summary>
        /// To Trim string on right to function
        /// </summary>
        /// <param name="str"></param>
        /// <param name="lenght"></param>
        /// <returns></returns>
        private string Left(string str, int lenght)
        {
            // When str is longer than lenght, the result is its first lenght characters. For
            // example, "abcdef" with 4 gives "abcd". A null str throws.
            if (str.Length > lenght)
                return str.Substring(0, lenght);
            else
                return str;
        }
        #endregion
    }
}
