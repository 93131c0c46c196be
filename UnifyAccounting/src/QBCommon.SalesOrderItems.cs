/*
 * Looks up, creates and reports on QuickBooks items for a sales order through QBFC message sets
 * and a qbXML reply. SearchItemForSalesOrder sends one query by full name for the order lines that
 * have a name but no ListID, and it keeps the answers in a dictionary keyed by name.
 * CreateUnfoundItemSalesOrder walks a dictionary of that shape and sends one batch of item
 * creation requests for the names that match an order line. It writes each new ListID back onto
 * the line and, for inventory items that name a site, sets the site quantity. WalkSalesORderAddRs
 * turns the raw reply to a sales order add into a result object with the transaction ID, number
 * and total. Exceptions in all three are caught, logged and reported through msg or the result
 * message.
 */
using Interop.QBFC16;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using UnifyUtility;
using UnifyDTO;
using System.Data;
using UnifyUtility.Logging;

namespace UnifyAccounting
{
    internal partial class QBCommon : IAccounting
    {

        #region Private Functions

        /// <summary>
        /// Returns true when the lookups are answered or none are needed, and false on an
        /// exception. listTemp is both input and output. A name already in it with a ListID fills
        /// the line straight away. A new name is added with an empty response and queued, and the
        /// reply later fills in its ListID. Newly found ListIDs are written only into listTemp, not
        /// onto the lines, in this call. A name QuickBooks does not return stays in listTemp with
        /// an empty ListID.
        /// </summary>
        private bool SearchItemForSalesOrder(ref UnifyDTO.Request.SalesOrderAddRq salesOrder, UnifyDTO.AccountingSoftwareDTO objAccountingSoftwareDTO, UnifyDTO.Request.ItemPostSetting objSettingsInventory, IMsgSetRequest ListQuerySet, ref Dictionary<string, UnifyDTO.Response.QBDItemResponse> listTemp, ref string msg, QBSessionManager qbSessionManager)
        {
            bool result = false;
            try
            {
                // The passed set is cleared and then replaced by a fresh message set for the
                // profile's base version. Only that fresh set carries the query built below.
                ListQuerySet.ClearRequests();
                ListQuerySet = GetLatestMessageSetRequestInterface(qbSessionManager, objAccountingSoftwareDTO.BaseVersion);
                // roeContinue lets QuickBooks go on with the rest of the set after a request fails
                // instead of stopping at the first error.
                ListQuerySet.Attributes.OnError = ENRqOnError.roeContinue;
                IItemQuery ItemQueryRq = null;
                // A single ItemQuery gathers every queued name in its FullNameList, so all lookups
                // go out in one DoRequests round trip.
                ItemQueryRq = ListQuerySet.AppendItemQueryRq();

                IResponse getResponse = null;
                // isReturn records whether any name was queued, and it decides whether QuickBooks
                // is called at all.
                bool isReturn = false;

                for (int i = 0; i < salesOrder.SalesOrderAdd.SalesOrderLineAdd.Count; i++)
                {
                    // Lines that already hold a ListID need no lookup. A line with no ItemRef
                    // fails all three tests and is left alone.
                    if (salesOrder.SalesOrderAdd.SalesOrderLineAdd[i].ItemRef != null && UnifyDTO.UtilityFunctions.ToStr(salesOrder.SalesOrderAdd.SalesOrderLineAdd[i].ItemRef.ListID) != "")
                        continue;
                    // An ItemRef with an empty full name cannot be searched by name, so it is
                    // skipped.
                    if (salesOrder.SalesOrderAdd.SalesOrderLineAdd[i].ItemRef != null && UnifyDTO.UtilityFunctions.ToStr(salesOrder.SalesOrderAdd.SalesOrderLineAdd[i].ItemRef.FullName) == "")
                        continue;
                    if (salesOrder.SalesOrderAdd.SalesOrderLineAdd[i].ItemRef != null && UnifyDTO.UtilityFunctions.ToStr(salesOrder.SalesOrderAdd.SalesOrderLineAdd[i].ItemRef.FullName) != "")
                    {
                        // Example: two lines both name "Widget" and the cache starts empty. The
                        // first line adds "Widget" and queues it. The second finds the key, but
                        // its ListID is still empty, so that line is not filled and the name is
                        // not queued twice.
                        if (listTemp.Keys.Contains(UnifyDTO.UtilityFunctions.ToStr(salesOrder.SalesOrderAdd.SalesOrderLineAdd[i].ItemRef.FullName)))
                        {
                            // Only a non-empty cached ListID is copied. An entry with an empty
                            // ListID, whether just queued or not found before, leaves the line
                            // unchanged.
                            if (UnifyDTO.UtilityFunctions.ToStr(listTemp[UnifyDTO.UtilityFunctions.ToStr(salesOrder.SalesOrderAdd.SalesOrderLineAdd[i].ItemRef.FullName)].ListID) != "")
                                salesOrder.SalesOrderAdd.SalesOrderLineAdd[i].ItemRef.ListID = UnifyDTO.UtilityFunctions.ToStr(listTemp[UnifyDTO.UtilityFunctions.ToStr(salesOrder.SalesOrderAdd.SalesOrderLineAdd[i].ItemRef.FullName)].ListID);
                        }
                        else
                        {
                            if (!listTemp.Keys.Contains(UnifyDTO.UtilityFunctions.ToStr(salesOrder.SalesOrderAdd.SalesOrderLineAdd[i].ItemRef.FullName)))
                            {
                                listTemp.Add(UnifyDTO.UtilityFunctions.ToStr(salesOrder.SalesOrderAdd.SalesOrderLineAdd[i].ItemRef.FullName), new UnifyDTO.Response.QBDItemResponse());
                                // The full name is sent as is, and the dictionary key is the
                                // same full name, so each reply finds its matching key.
                                ItemQueryRq.ORListQuery.FullNameList.Add(UnifyDTO.UtilityFunctions.ToStr(salesOrder.SalesOrderAdd.SalesOrderLineAdd[i].ItemRef.FullName));
                                isReturn = true;
                            }
                        }

                    }
                }

                // Nothing queued means every named line was resolved from the cache or needed no
                // lookup. QuickBooks is then not contacted and the call succeeds.
                if (!isReturn)
                {
                    return true;
                }
                try
                {

                    // Only the first response is read because this set holds just the one
                    // ItemQuery.
                    IMsgSetResponse responseSet = qbSessionManager.DoRequests(ListQuerySet);
                    getResponse = responseSet.ResponseList.GetAt(0);

                    // Any non-negative status counts as success, so positive informational codes
                    // do not fail the search. Detail may then be null, which the next check
                    // allows.
                    if (getResponse.StatusCode >= 0)
                    {
                        result = true;
                        IORItemRetList ItemRetList = (IORItemRetList)getResponse.Detail;
                        if (ItemRetList != null)
                        {
                            int ctr = default(int);
                            {
                                var withBlock = ItemRetList;

                                for (ctr = 0; ctr <= withBlock.Count - 1; ctr++)
                                {
                                    // The returned variant type decides which member holds the
                                    // name and ListID. A returned name that is not a key is
                                    // skipped, and continue here moves to the next item. Item
                                    // types not listed are left untouched.
                                    switch (withBlock.GetAt(ctr).ortype)
                                    {
                                        case ENORItemRet.orirItemServiceRet:
                                            if (!listTemp.ContainsKey(ItemRetList.GetAt(ctr).ItemServiceRet.FullName.GetValue()))
                                            {
                                                continue;
                                            }
                                            listTemp[ItemRetList.GetAt(ctr).ItemServiceRet.FullName.GetValue()].ListID = ItemRetList.GetAt(ctr).ItemServiceRet.ListID.GetValue();
                                            break;


                                        case ENORItemRet.orirItemNonInventoryRet:
                                            if (!listTemp.ContainsKey(ItemRetList.GetAt(ctr).ItemNonInventoryRet.FullName.GetValue()))
                                            {
                                                continue;
                                            }
                                            listTemp[ItemRetList.GetAt(ctr).ItemNonInventoryRet.FullName.GetValue()].ListID = ItemRetList.GetAt(ctr).ItemNonInventoryRet.ListID.GetValue();
                                            break;

                                        case ENORItemRet.orirItemOtherChargeRet:
                                            if (!listTemp.ContainsKey(ItemRetList.GetAt(ctr).ItemOtherChargeRet.FullName.GetValue()))
                                            {
                                                continue;
                                            }
                                            listTemp[ItemRetList.GetAt(ctr).ItemOtherChargeRet.FullName.GetValue()].ListID = ItemRetList.GetAt(ctr).ItemOtherChargeRet.ListID.GetValue();
                                            break;

                                        case ENORItemRet.orirItemInventoryRet:
                                            if (!listTemp.ContainsKey(ItemRetList.GetAt(ctr).ItemInventoryRet.FullName.GetValue()))
                                            {
                                                continue;
                                            }
                                            listTemp[ItemRetList.GetAt(ctr).ItemInventoryRet.FullName.GetValue()].ListID = ItemRetList.GetAt(ctr).ItemInventoryRet.ListID.GetValue();
                                            break;

                                        case ENORItemRet.orirItemInventoryAssemblyRet:
                                            if (!listTemp.ContainsKey(ItemRetList.GetAt(ctr).ItemInventoryAssemblyRet.FullName.GetValue()))
                                            {
                                                continue;
                                            }
                                            listTemp[ItemRetList.GetAt(ctr).ItemInventoryAssemblyRet.FullName.GetValue()].ListID = ItemRetList.GetAt(ctr).ItemInventoryAssemblyRet.ListID.GetValue();
                                            break;

                                        case ENORItemRet.orirItemDiscountRet:
                                            if (!listTemp.ContainsKey(ItemRetList.GetAt(ctr).ItemDiscountRet.FullName.GetValue()))
                                            {
                                                continue;
                                            }
                                            listTemp[ItemRetList.GetAt(ctr).ItemDiscountRet.FullName.GetValue()].ListID = ItemRetList.GetAt(ctr).ItemDiscountRet.ListID.GetValue();
                                            break;

                                        // Sales tax items, sales tax groups and item groups are
                                        // matched by Name rather than FullName.
                                        case ENORItemRet.orirItemSalesTaxRet:
                                            if (!listTemp.ContainsKey(ItemRetList.GetAt(ctr).ItemSalesTaxRet.Name.GetValue()))
                                            {
                                                continue;
                                            }
                                            listTemp[ItemRetList.GetAt(ctr).ItemSalesTaxRet.Name.GetValue()].ListID = ItemRetList.GetAt(ctr).ItemSalesTaxRet.ListID.GetValue();
                                            break;

                                        case ENORItemRet.orirItemSalesTaxGroupRet:
                                            if (!listTemp.ContainsKey(ItemRetList.GetAt(ctr).ItemSalesTaxGroupRet.Name.GetValue()))
                                            {
                                                continue;
                                            }
                                            listTemp[ItemRetList.GetAt(ctr).ItemSalesTaxGroupRet.Name.GetValue()].ListID = ItemRetList.GetAt(ctr).ItemSalesTaxGroupRet.ListID.GetValue();
                                            break;

                                        case ENORItemRet.orirItemGroupRet:
                                            if (!listTemp.ContainsKey(ItemRetList.GetAt(ctr).ItemGroupRet.Name.GetValue()))
                                            {
                                                continue;
                                            }
                                            listTemp[ItemRetList.GetAt(ctr).ItemGroupRet.Name.GetValue()].ListID = ItemRetList.GetAt(ctr).ItemGroupRet.ListID.GetValue();
                                            break;
                                    }
                                }
                            }
                        }
                    }
                }

                catch (Exception processItemResponseEx)
                {
                    // The inner exception's message is used when there is one, otherwise the outer
                    // message. It goes into the class-level connectionmsg and replaces msg.
                    if (processItemResponseEx.InnerException != null && processItemResponseEx.InnerException.Message != null)
                        connectionmsg = processItemResponseEx.InnerException.Message;
                    else
                        connectionmsg = processItemResponseEx.Message;
                    msg = connectionmsg;
                    m_Logger.Exception(processItemResponseEx, true);
                    // result is reset here, so a failure while reading the reply returns false
                    // even though the status check had set it true.
                    result = false;
                }
            }
            catch (Exception connectionError)
            {
                // Failures before the request is sent, such as while building the message set,
                // land here and are reported the same way.
                if (connectionError.InnerException != null && connectionError.InnerException.Message != null)
                    connectionmsg = connectionError.InnerException.Message;
                else
                    connectionmsg = connectionError.Message;
                msg = connectionmsg;
                m_Logger.Exception(connectionError, true);
                result = false;
            }
            return result;
        }


        /// <summary>
        /// Returns true whenever QuickBooks hands back a response list, even if some creations
        /// failed. It returns false when there is no list or an exception occurs. Each name's
        /// outcome goes into ListItem: a success stores the created item's response with Status
        /// true, and a failure stores a response with Status false and QuickBooks' status message.
        /// CreateItemList, matched by ItemFullName, can supply the store key, the name from Unify,
        /// the profile, the store quantity and a preferred setting for each item.
        /// </summary>
        private bool CreateUnfoundItemSalesOrder(ref UnifyDTO.Request.SalesOrderAddRq salesOrder, IMsgSetRequest ListQuerySet, UnifyDTO.Request.ItemPostSetting objSettingsItem, ref Dictionary<string, UnifyDTO.Response.QBDItemResponse> ListItem, List<UnifyDTO.Request.OrderInventoryItem> CreateItemList, ref string msg, string vendorName, QBSessionManager qbSessionManager)
        {
            bool result = false;
            IMsgSetResponse responseSet = null;
            IResponse getResponse = null;
            UnifyDTO.Response.QBDItemResponse itemResult = null;
            // itemInventoryCount stays 0 and is passed as is to every parse call.
            double itemInventoryCount = 0;

            // listInvSet is shared by ref with the request builder and the response parser. Both
            // reach it through the same set index.
            Dictionary<int, string> listInvSet = new Dictionary<int, string>();
            // Maps each set index to the line's full name, so response i can be tied back to its
            // order line.
            Dictionary<int, string> itemListForEachAssemblyInventoryItemResultSet = new Dictionary<int, string>();

            try
            {
                // A null CreateItemList becomes an empty list, so the Where lookups below need no
                // null checks.
                if (CreateItemList == null)
                    CreateItemList = new List<UnifyDTO.Request.OrderInventoryItem>();

                ListQuerySet.ClearRequests();
                // Unlike the search, the base version here comes from CommonUtility rather than
                // from the accounting DTO.
                ListQuerySet = GetLatestMessageSetRequestInterface(qbSessionManager, UnifyDTO.UtilityFunctions.ToInt(UnifyUtility.CommonUtility.BaseVersion));
                ListQuerySet.Attributes.OnError = ENRqOnError.roeContinue;

                // setKey starts at -1 and is raised before each use, so the first queued item gets
                // index 0.
                int setKey = -1;
                for (int i = 0; i < ListItem.Count; i++)
                {
                    UnifyDTO.Request.SalesOrderLineAdds objToUpdate = null;
                    string itemKey = ListItem.ElementAt(i).Key;
                    try
                    {
                        // First throws when no line matches, and the catch turns that into a skip.
                        // The line's name is trimmed but the key is not, so the key "Bolt" matches
                        // a line named "Bolt ".
                        objToUpdate = salesOrder.SalesOrderAdd.SalesOrderLineAdd.First(dto => dto.ItemRef != null && UnifyDTO.UtilityFunctions.ToStr(dto.ItemRef.FullName).Trim() == UnifyDTO.UtilityFunctions.ToStr(itemKey));
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                    if (objToUpdate != null)
                    {
                        string inventorysitelistid = "";
                        // The first matching line's site ListID goes with the request, and an
                        // empty string means no site.
                        if (objToUpdate.InventorySiteRef != null && UnifyDTO.UtilityFunctions.ToStr(objToUpdate.InventorySiteRef.ListID) != "")
                            inventorysitelistid = UnifyDTO.UtilityFunctions.ToStr(objToUpdate.InventorySiteRef.ListID);
                        setKey = setKey + 1;
                        // Example: the keys are "A", "B" and "C", and only "A" and "C" match
                        // lines. A gets index 0 and C gets index 1, so responses 0 and 1 map back
                        // to A and C.
                        itemListForEachAssemblyInventoryItemResultSet.Add(setKey, objToUpdate.ItemRef.FullName);
                        // The first matching line's rate and quantity are passed as doubles, along
                        // with this item's set index.
                        CreateItemrequestForMissingItem(objSettingsItem, CreateItemList, ListItem.ElementAt(i), ref ListQuerySet, UnifyDTO.UtilityFunctions.ToDouble(objToUpdate.Rate), UnifyDTO.UtilityFunctions.ToDouble(objToUpdate.Quantity), ref listInvSet, setKey, vendorName, inventorysitelistid, qbSessionManager);
                    }
                }

                // All creation requests queued above go out in one round trip.
                responseSet = qbSessionManager.DoRequests(ListQuerySet);
                if (responseSet != null && responseSet.ResponseList != null)
                {

                    string itemName = "";
                    result = true;
                    for (int i = 0; i < responseSet.ResponseList.Count; i++)
                    {
                        // Response i is paired with the name stored under set index i. For that
                        // pairing to hold, the builder must add requests in setKey order, one per
                        // item.
                        itemName = itemListForEachAssemblyInventoryItemResultSet[i];
                        getResponse = responseSet.ResponseList.GetAt(i);
                        // Only status 0 counts as a created item here. Any other code takes the
                        // failure branch.
                        if (getResponse.StatusCode == 0)
                        {
                            itemResult = ParseMissingCreateItemResponse(ref listInvSet, i, getResponse, itemInventoryCount);
                            // This match uses the untrimmed FullName. Lines without an ItemRef
                            // are skipped, as in the search above.
                            UnifyDTO.Request.SalesOrderLineAdds objpayment = salesOrder.SalesOrderAdd.SalesOrderLineAdd.First(dto => dto.ItemRef != null && dto.ItemRef.FullName == itemName);
                            // Only the first line with this name receives the new ListID.
                            objpayment.ItemRef.ListID = itemResult.ListID;
                            itemResult.Status = true;
                            itemResult.ProfileID = objSettingsItem.ProfileID;
                            // When CreateItemList has an entry with this name, its store key, name
                            // from Unify and profile ID replace the defaults just set.
                            if (CreateItemList.Where(dto => dto.ItemFullName == itemName).ToList().Count > 0)
                            {
                                itemResult.StoreItemPrimaryKey = CreateItemList.Where(dto => dto.ItemFullName == itemName).ToList()[0].StoreItemPrimaryKey;

                                itemResult.ItemNameComeFromUnify = CreateItemList.Where(dto => dto.ItemFullName == itemName).ToList()[0].ItemNameComeFromUnify;

                                itemResult.ProfileID = CreateItemList.Where(dto => dto.ItemFullName == itemName).ToList()[0].ProfileID;
                            }
                            if (ListItem.ContainsKey(itemName))
                                ListItem[itemName] = itemResult;
                            // Messages pile up in msg, one per line, separated by CRLF.
                            if (msg.Length > 0) msg += "\r\n";
                            msg += "New product " + itemResult.FullyQualifiedName + " (" + itemResult.ItemType + ") created in QuickBooks.";
                            string invsitelistid = "";
                            try
                            {
                                // The site quantity is set only when the item type reads INVENTORY
                                // in any case and the line names a site. The site location is
                                // optional.
                                if (itemResult.ItemType.ToUpper() == "INVENTORY")
                                {
                                    if (objpayment.InventorySiteRef != null && UnifyDTO.UtilityFunctions.ToStr(objpayment.InventorySiteRef.ListID) != "")
                                    {
                                        invsitelistid = UnifyDTO.UtilityFunctions.ToStr(objpayment.InventorySiteRef.ListID);
                                        string invsitelocationlistid = "";
                                        if (objpayment.InventorySiteLocationRef != null && UnifyDTO.UtilityFunctions.ToStr(objpayment.InventorySiteLocationRef.ListID) != "")
                                            invsitelocationlistid = UnifyDTO.UtilityFunctions.ToStr(objpayment.InventorySiteLocationRef.ListID);
                                        UnifyDTO.Request.ItemPostSetting objxSingleSetting = objSettingsItem;
                                        // When CreateItemList has the item, its StoreQuantity is
                                        // used, along with its preferred setting if one is set.
                                        // Otherwise the line's own quantity and the shared setting
                                        // are used.
                                        if (CreateItemList.Where(dto => dto.ItemFullName == itemName).ToList().Count > 0)
                                        {
                                            if (CreateItemList.Where(dto => dto.ItemFullName == itemName).ToList()[0].CreateItemPreferredSetting != null)
                                                objxSingleSetting = CreateItemList.Where(dto => dto.ItemFullName == itemName).ToList()[0].CreateItemPreferredSetting;
                                            UpdateQtyInInventorySite(objxSingleSetting, qbSessionManager, itemResult.ListID, invsitelistid, UnifyDTO.UtilityFunctions.ToDouble(CreateItemList.Where(dto => dto.ItemFullName == itemName).ToList()[0].StoreQuantity), invsitelocationlistid, ref msg);
                                        }
                                        else
                                        {
                                            UpdateQtyInInventorySite(objxSingleSetting, qbSessionManager, itemResult.ListID, invsitelistid, UnifyDTO.UtilityFunctions.ToDouble(objpayment.Quantity), invsitelocationlistid, ref msg);
                                        }

                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failed quantity update is only logged. The item stays created
                                // and result is unchanged.
                                m_Logger.Exception(ex, true);
                            }
                            // itemResult is cleared so each response starts from a fresh object.
                            itemResult = null;
                        }
                        else
                        {
                            // A failed creation still gets an entry, so the caller can read the
                            // status message for each name.
                            itemResult = new UnifyDTO.Response.QBDItemResponse();
                            itemResult.Status = false;
                            itemResult.ProfileID = objSettingsItem.ProfileID;
                            itemResult.Message = getResponse.StatusMessage;
                            if (ListItem.ContainsKey(itemName))
                                ListItem[itemName] = itemResult;
                            itemResult = null;
                            if (msg.Length > 0) msg += "\r\n";
                            msg += getResponse.StatusMessage;
                        }
                    }
                }
                else
                {
                    // No response list at all counts as failure, and msg is left unchanged.
                    result = false;
                }

            }
            catch (Exception connectionError)
            {
                if (connectionError.InnerException != null && connectionError.InnerException.Message != null)
                    connectionmsg = connectionError.InnerException.Message;
                else
                    connectionmsg = connectionError.Message;
                // Unlike the per-item messages, an exception replaces everything already gathered
                // in msg.
                msg = connectionmsg;
                m_Logger.Exception(connectionError, true);
                result = false;
            }
            return result;
        }





        /// <summary>
        /// Builds the sync result for one sales order add from the raw qbXML reply. When IsSuccess
        /// is false it skips parsing and returns the generic strErrorMessage text. Otherwise each
        /// branch that fills the result copies OrderID, ConsolidateType and OrderSyncType. IsSynced
        /// is true only when the SalesOrderAddRs status is 0 and a SalesOrderRet node is present.
        /// </summary>
        private UnifyDTO.Response.QBDOrderTransactionResponse WalkSalesORderAddRs(string response, string Orderid, ref string msg, string ConsolidateType, string OrdersyncType, bool IsSuccess)
        {
            UnifyDTO.Response.QBDOrderTransactionResponse SalesORderResult = null;
            try
            {


                SalesORderResult = new UnifyDTO.Response.QBDOrderTransactionResponse();
                if (!IsSuccess)
                {
                    SalesORderResult.OrderID = Orderid;
                    SalesORderResult.ConsolidateType = ConsolidateType;
                    SalesORderResult.IsSynced = false;
                    SalesORderResult.QBDTransactionType = "Sales Orders";
                    SalesORderResult.QBDTransactionMessage = string.Format(strErrorMessage, "Creating", "Sales Order");
                    SalesORderResult.OrderSyncType = OrdersyncType;
                    return SalesORderResult;
                }

                XmlDocument dom = new XmlDocument();
                // A null resolver stops LoadXml from fetching external resources, such as DTDs,
                // referenced by the reply.
                dom.XmlResolver = null;
                dom.LoadXml(response);
                XmlNodeList nodesSalesOrderAddRs;
                nodesSalesOrderAddRs = dom.GetElementsByTagName("SalesOrderAddRs");
                // Only a reply with exactly one SalesOrderAddRs is read. With none or several, the
                // object is returned with whatever its constructor set.
                if (nodesSalesOrderAddRs.Count == 1)
                {
                    XmlNode responedetail = nodesSalesOrderAddRs.Item(0);
                    XmlAttributeCollection oAttrColl = responedetail.Attributes;

                    // A missing attribute makes GetNamedItem return null and throw on Value, and
                    // Convert.ToInt32 throws on a non-numeric code. Both reach the catch, which
                    // marks the order unsynced.
                    string strstatusCode = oAttrColl.GetNamedItem("statusCode").Value;
                    string strstatusSeverity = oAttrColl.GetNamedItem("statusSeverity").Value;
                    string strstatusMessage = oAttrColl.GetNamedItem("statusMessage").Value;
                    if (Convert.ToInt32(strstatusCode) == 0)
                    {
                        XmlNodeList Orderedelement;
                        // The leading // searches the whole document, not only below
                        // responedetail. If several SalesOrderRet nodes exist, the last one
                        // processed sets the result.
                        Orderedelement = responedetail.SelectNodes("//SalesOrderRet");
                        for (int i = 0; i < Orderedelement.Count; i++)
                        {
                            XmlNode invelement;
                            invelement = Orderedelement.Item(i);
                            if (invelement == null)
                            {
                                SalesORderResult.OrderID = Orderid;
                                SalesORderResult.ConsolidateType = ConsolidateType;
                                SalesORderResult.IsSynced = false;
                                SalesORderResult.QBDTransactionType = "Sales Orders";
                                SalesORderResult.QBDTransactionMessage = string.Format(strErrorMessage, "Creating", "Sales Order");
                                SalesORderResult.OrderSyncType = OrdersyncType;
                            }
                            else
                            {
                                SalesORderResult.OrderID = Orderid;
                                SalesORderResult.ConsolidateType = ConsolidateType;
                                SalesORderResult.IsSynced = true;
                                // A missing TxnID makes InnerText throw on null, and the catch
                                // then reports the order as unsynced.
                                SalesORderResult.QBDTransactioID = invelement.SelectSingleNode("./TxnID").InnerText;
                                SalesORderResult.QBDTransactionType = "Sales Order";
                                if (invelement.SelectSingleNode("./RefNumber") != null)
                                    SalesORderResult.QBDTransactionNumber = invelement.SelectSingleNode("./RefNumber").InnerText;
                                double dblSubTotal = 0;
                                double dblTaxAmt = 0;
                                if (invelement.SelectSingleNode("./Subtotal") != null)
                                    dblSubTotal = UnifyDTO.UtilityFunctions.ToDouble(invelement.SelectSingleNode("./Subtotal").InnerText);
                                if (invelement.SelectSingleNode("./SalesTaxTotal") != null)
                                    dblTaxAmt = UnifyDTO.UtilityFunctions.ToDouble(invelement.SelectSingleNode("./SalesTaxTotal").InnerText);
                                // The total is the subtotal plus sales tax, each 0 when absent.
                                // For example, Subtotal 100.00 and SalesTaxTotal 8.25 give 108.25.
                                SalesORderResult.QBDTrasactionTotal = dblSubTotal + dblTaxAmt;
                                // Any text already in msg, such as notes about created products,
                                // is put before the success text.
                                SalesORderResult.QBDTransactionMessage = msg + " Successfully posted to QuickBooks with Sales Order no." + SalesORderResult.QBDTransactionNumber;
                                SalesORderResult.OrderSyncType = OrdersyncType;
                            }
                        }
                    }
                    else
                    {
                        // A non-zero status code passes QuickBooks' own statusMessage back to the
                        // caller.
                        SalesORderResult.OrderID = Orderid;
                        SalesORderResult.ConsolidateType = ConsolidateType;
                        SalesORderResult.IsSynced = false;
                        SalesORderResult.QBDTransactionType = "Sales Order";
                        SalesORderResult.QBDTransactionMessage = strstatusMessage;
                        SalesORderResult.OrderSyncType = OrdersyncType;
                    }
                }

            }

            catch (Exception ex)
            {
                // An empty reply makes LoadXml throw an exception whose message mentions the root
                // element. That case gets a fixed retry message and is not logged, while any other
                // exception is logged and its message is returned.
                if (ex.Message.ToUpper().Contains("ROOT ELEMENT"))
                    SalesORderResult.QBDTransactionMessage = "There was some problem at time of post Sales Order. Please try again.";
                else
                {
                    m_Logger.Exception(ex, true);
                    SalesORderResult.QBDTransactionMessage = ex.Message;
                }
                // These fields are set after the message, so every failure result still carries
                // the order's identity and sync type.
                SalesORderResult.OrderID = Orderid;
                SalesORderResult.ConsolidateType = ConsolidateType;
                SalesORderResult.IsSynced = false;
                SalesORderResult.QBDTransactionType = "Sales Order";
                SalesORderResult.OrderSyncType = OrdersyncType;
            }
            return SalesORderResult;
        }
        #endregion
    }
}
