/*
 * Resolves the items named on credit memo lines to QuickBooks ListIDs through QBFC requests,
 * creates the ones QuickBooks does not have, and prices or expands group items.
 * SearchItemForCreditMemo and CreateUnfoundItemCreditMemo share a dictionary keyed by item full
 * name whose QBDItemResponse values carry the ListID. The first method sends one item query for
 * the names not yet known and writes any ListIDs it finds into that dictionary. The second method
 * sends a batch of add requests and writes the new ListIDs back onto the memo lines and the
 * dictionary. GetGroupItemPrice and GetGroupLineIndividualItems each query group items by ListID,
 * then query each group's component items to build a net price or a list of components with
 * quantities. On error the first two methods write to the shared connectionmsg field, and all four
 * log through m_Logger.
 */
namespace UnifyAccounting
{
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Interop.QBFC16;
using UnifyDTO;
using UnifyDTO.Request;
using UnifyDTO.Response;
using UnifyUtility.Logging;
using UnifyUtility;
using UnifyAccounting;

internal partial class QBCommon : IAccounting
{
        /// <summary>
        /// Returns true when there was nothing to look up or the query came back with a
        /// non-negative status, and false when an exception was caught. In that case msg and
        /// connectionmsg hold the error text. ListIDs found here go into listTemp; the only memo
        /// lines this method changes are those whose name was already cached with a ListID.
        /// </summary>
        private bool SearchItemForCreditMemo(ref CreditMemoAddRq creditmemo, AccountingSoftwareDTO objAccountingSoftwareDTO, ItemPostSetting objSettingsInventory, Interop.QBFC16.IMsgSetRequest ListQuerySet, ref Dictionary<string, QBDItemResponse> listTemp, ref string msg, QBSessionManager qbSessionManager)
        {
            bool flag = false;
            try
            {
                Interop.QBFC16.IResponse response = null;
                // The caller's set is cleared, and then a fresh set built for the DTO's
                // BaseVersion is used for the rest of the method.
                ListQuerySet.ClearRequests();
                ListQuerySet = GetLatestMessageSetRequestInterface(qbSessionManager, objAccountingSoftwareDTO.BaseVersion);
                // roeContinue tells QuickBooks to keep processing the remaining requests in the
                // set when one of them fails.
                ListQuerySet.Attributes.OnError = Interop.QBFC16.ENRqOnError.roeContinue;
                Interop.QBFC16.IItemQuery itemQuery = null;
                // One query collects every unresolved full name, so at most one round trip is
                // made.
                itemQuery = ListQuerySet.AppendItemQueryRq();


                bool flg = false;
                for (int i = 0; i < creditmemo.CreditMemoAdd.CreditMemoLineAdd.Count; ++i)
                {
                    // A line that already has a ListID needs no lookup and is left as it is.
                    if (creditmemo.CreditMemoAdd.CreditMemoLineAdd[i].ItemRef != null && creditmemo.CreditMemoAdd.CreditMemoLineAdd[i].ItemRef.ListID.ToStr() != "")
                    {
                    }
                    else if (creditmemo.CreditMemoAdd.CreditMemoLineAdd[i].ItemRef != null && creditmemo.CreditMemoAdd.CreditMemoLineAdd[i].ItemRef.FullName.ToStr() != "")
                    {
                        // Cache hit: the ListID found earlier is copied onto the line with no new
                        // query.
                        if (listTemp.Keys.Contains(creditmemo.CreditMemoAdd.CreditMemoLineAdd[i].ItemRef.FullName.ToStr()) && listTemp[creditmemo.CreditMemoAdd.CreditMemoLineAdd[i].ItemRef.FullName.ToStr()].ListID.ToStr() != "")
                        {
                            creditmemo.CreditMemoAdd.CreditMemoLineAdd[i].ItemRef.ListID = listTemp[creditmemo.CreditMemoAdd.CreditMemoLineAdd[i].ItemRef.FullName.ToStr()].ListID.ToStr();
                        }
                        else if (!listTemp.Keys.Contains(creditmemo.CreditMemoAdd.CreditMemoLineAdd[i].ItemRef.FullName.ToStr()))
                        {
                            // The empty placeholder stops the same name being queried twice. For
                            // example, if two lines name "Widget", the first adds it to the cache
                            // and to the query. The second then finds a key with an empty ListID,
                            // matches neither branch, and is skipped.
                            listTemp.Add(creditmemo.CreditMemoAdd.CreditMemoLineAdd[i].ItemRef.FullName.ToStr(), new QBDItemResponse());
                           
                                // The full name goes into the query, and the cache key is the same
                                // full name.
                                itemQuery.ORListQuery.FullNameList.Add(creditmemo.CreditMemoAdd.CreditMemoLineAdd[i].ItemRef.FullName.ToStr());
                            flg = true;
                        }
                    }
                }
               
                // No name was added to the query, so the request is not sent and the method counts
                // as a success.
                if (!flg)
                {
                    return true;
                }

                // Only one request was appended, so the first response is the only one to read.
                response = qbSessionManager.DoRequests(ListQuerySet).ResponseList.GetAt(0);
                // A QBFC status of zero is success and a positive status is a warning. Both count
                // as success here, so a query that matched nothing still returns true.
                if (response.StatusCode >= 0)
                {
                    flag = true;
                    Interop.QBFC16.IORItemRetList RetList = (Interop.QBFC16.IORItemRetList)response.Detail;
                    // The detail can be null when nothing matched, which leaves every placeholder
                    // with an empty ListID.
                    if (RetList != null)
                    {
                        int i = 0;
                        for (i = 0; i <= RetList.Count - 1; i++)
                        {
                            // Most item types are matched by FullName, but sales tax, sales tax
                            // group and group items are matched by Name. Returned names that are
                            // not cache keys, and item types not listed here, are ignored.
                            switch (RetList.GetAt(i).ortype)
                            {
                                case Interop.QBFC16.ENORItemRet.orirItemServiceRet:
                                    if (listTemp.ContainsKey(RetList.GetAt(i).ItemServiceRet.FullName.GetValue()))
                                    {
                                        listTemp[RetList.GetAt(i).ItemServiceRet.FullName.GetValue()].ListID = RetList.GetAt(i).ItemServiceRet.ListID.GetValue();
                                    }
                                    break;
                                case Interop.QBFC16.ENORItemRet.orirItemNonInventoryRet:
                                    if (listTemp.ContainsKey(RetList.GetAt(i).ItemNonInventoryRet.FullName.GetValue()))
                                    {
                                        listTemp[RetList.GetAt(i).ItemNonInventoryRet.FullName.GetValue()].ListID = RetList.GetAt(i).ItemNonInventoryRet.ListID.GetValue();
                                    }
                                    break;
                                case Interop.QBFC16.ENORItemRet.orirItemOtherChargeRet:
                                    if (listTemp.ContainsKey(RetList.GetAt(i).ItemOtherChargeRet.FullName.GetValue()))
                                    {
                                        listTemp[RetList.GetAt(i).ItemOtherChargeRet.FullName.GetValue()].ListID = RetList.GetAt(i).ItemOtherChargeRet.ListID.GetValue();
                                    }
                                    break;
                                case Interop.QBFC16.ENORItemRet.orirItemInventoryRet:
                                    if (listTemp.ContainsKey(RetList.GetAt(i).ItemInventoryRet.FullName.GetValue()))
                                    {
                                        listTemp[RetList.GetAt(i).ItemInventoryRet.FullName.GetValue()].ListID = RetList.GetAt(i).ItemInventoryRet.ListID.GetValue();
                                    }
                                    break;
                                case Interop.QBFC16.ENORItemRet.orirItemInventoryAssemblyRet:
                                    if (listTemp.ContainsKey(RetList.GetAt(i).ItemInventoryAssemblyRet.FullName.GetValue()))
                                    {
                                        listTemp[RetList.GetAt(i).ItemInventoryAssemblyRet.FullName.GetValue()].ListID = RetList.GetAt(i).ItemInventoryAssemblyRet.ListID.GetValue();
                                    }
                                    break;
                                case Interop.QBFC16.ENORItemRet.orirItemDiscountRet:
                                    if (listTemp.ContainsKey(RetList.GetAt(i).ItemDiscountRet.FullName.GetValue()))
                                    {
                                        listTemp[RetList.GetAt(i).ItemDiscountRet.FullName.GetValue()].ListID = RetList.GetAt(i).ItemDiscountRet.ListID.GetValue();
                                    }
                                    break;
                                case Interop.QBFC16.ENORItemRet.orirItemSalesTaxRet:
                                    if (listTemp.ContainsKey(RetList.GetAt(i).ItemSalesTaxRet.Name.GetValue()))
                                    {
                                        listTemp[RetList.GetAt(i).ItemSalesTaxRet.Name.GetValue()].ListID = RetList.GetAt(i).ItemSalesTaxRet.ListID.GetValue();
                                    }
                                    break;
                                case Interop.QBFC16.ENORItemRet.orirItemSalesTaxGroupRet:
                                    if (listTemp.ContainsKey(RetList.GetAt(i).ItemSalesTaxGroupRet.Name.GetValue()))
                                    {
                                        listTemp[RetList.GetAt(i).ItemSalesTaxGroupRet.Name.GetValue()].ListID = RetList.GetAt(i).ItemSalesTaxGroupRet.ListID.GetValue();
                                    }
                                    break;
                                case Interop.QBFC16.ENORItemRet.orirItemGroupRet:
                                    if (listTemp.ContainsKey(RetList.GetAt(i).ItemGroupRet.Name.GetValue()))
                                    {
                                        listTemp[RetList.GetAt(i).ItemGroupRet.Name.GetValue()].ListID = RetList.GetAt(i).ItemGroupRet.ListID.GetValue();
                                    }
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The inner exception's message is preferred because COM interop failures often
                // wrap the real QuickBooks error.
                if (ex.InnerException != null && ex.InnerException.Message != null)
                {
                    connectionmsg = ex.InnerException.Message;
                }
                else
                {
                    connectionmsg = ex.Message;
                }
                msg = connectionmsg;
                m_Logger.Exception(ex, true);
                flag = false;
            }
            return flag;
        }

        /// <summary>
        /// Queues one add request for each ListItem key that names a memo line, sends them as one
        /// batch, and then walks the responses by index. Each success updates the first matching
        /// line's ListID and the cache entry. Each failure stores a failed QBDItemResponse with
        /// QuickBooks' status message. Returns false if no response list came back or an exception
        /// occurred.
        /// </summary>
        private bool CreateUnfoundItemCreditMemo(ref CreditMemoAddRq creditmemo, IMsgSetRequest ListQuerySet, ItemPostSetting objSettingsItem, ref Dictionary<string, QBDItemResponse> ListItem, List<OrderInventoryItem> CreateItemList, ref string msg, string vendorName, QBSessionManager qbSessionManager)
        {
            bool flag = false;
            IMsgSetResponse msgSetResponse = null;
            IResponse response = null;
            QBDItemResponse objResD = null;
           
            double netpriceforitemARGroup = 0;
           
            // htIndex is filled by CreateItemrequestForMissingItem and read back by
            // ParseMissingCreateItemResponse using the same index. dict maps that index to the
            // line's full name.
            Dictionary<int, string> htIndex = new Dictionary<int, string>();
            Dictionary<int, string> dict = new Dictionary<int, string>();
            try
            {
                    // A null list is replaced so the later Where lookups have something to search.
                    if (CreateItemList == null)
                    {
                        CreateItemList = new List<OrderInventoryItem>();
                    }
                    ListQuerySet.ClearRequests();
                    // The request set here is built for CommonUtility.BaseVersion rather than a
                    // DTO value.
                    ListQuerySet = GetLatestMessageSetRequestInterface(qbSessionManager, UnifyDTO.UtilityFunctions.ToInt(CommonUtility.BaseVersion));
                    ListQuerySet.Attributes.OnError = Interop.QBFC16.ENRqOnError.roeContinue;
                    // j counts only the requests actually queued, so it starts at -1 and is
                    // incremented before use, giving the first request index 0.
                    int j = -1;
                  
                    foreach (var itemold in ListItem)
                    {
                        CreditMemoLineAdds itemlinform = null;
                        try
                        {
                          
                                 // First throws when no line has this name. Lines without an
                                 // ItemRef are passed over. The catch skips the entry without advancing j,
                                 // so indexes stay aligned with the appended requests.
                                 itemlinform = creditmemo.CreditMemoAdd.CreditMemoLineAdd.First(dto => dto.ItemRef != null && dto.ItemRef.FullName == itemold.Key.ToStr());

                        }
                        catch (Exception ex)
                        {
                            m_Logger.Exception(ex, true);
                            continue;
                        }
                       

                        if (!(itemlinform == null))
                        {
                            j++;
                            dict.Add(j, itemlinform.ItemRef.FullName);
                            // The new item is built from the first matching line's rate and
                            // quantity, together with vendorName and an empty string argument.
                            CreateItemrequestForMissingItem(objSettingsItem, CreateItemList, itemold, ref ListQuerySet, itemlinform.Rate.ToDouble(), itemlinform.Quantity.ToDouble(), ref htIndex, j, vendorName, "", qbSessionManager);
                        }


                    }
                    // With roeContinue set, one failed add does not stop the rest of the batch.
                    msgSetResponse = qbSessionManager.DoRequests(ListQuerySet);
                    if (msgSetResponse != null && msgSetResponse.ResponseList != null)
                    {
                        string itemName = "";
                        flag = true;
                        for (int i = 0; i < msgSetResponse.ResponseList.Count; i++)
                        {
                            // This relies on response i pairing with the name recorded under j = i
                            // when the requests were queued.
                            itemName = dict[i];
                            
                            response = msgSetResponse.ResponseList.GetAt(i);
                            // Only a status of exactly zero counts as created here; a warning
                            // status takes the failure branch.
                            if (response.StatusCode == 0)
                            {
                                // netpriceforitemARGroup is never changed from 0 in this method.
                                objResD = ParseMissingCreateItemResponse(ref htIndex, i, response, netpriceforitemARGroup);
                                
                                // Only the first line with this full name receives the new ListID.
                                creditmemo.CreditMemoAdd.CreditMemoLineAdd.First(dto => dto.ItemRef != null && dto.ItemRef.FullName == itemName).ItemRef.ListID = objResD.ListID;
                                
                                objResD.Status = true;
                                objResD.ProfileID = objSettingsItem.ProfileID;
                                // When the caller supplied details for this name, its key, its
                                // Unify name and its ProfileID replace the defaults from the
                                // settings.
                                if (CreateItemList.Where(dto => dto.ItemFullName == itemName).ToList().Count > 0)
                                {
                                    objResD.StoreItemPrimaryKey = CreateItemList.Where(dto => dto.ItemFullName == itemName).ToList()[0].StoreItemPrimaryKey;
                                    objResD.ItemNameComeFromUnify = CreateItemList.Where(dto => dto.ItemFullName == itemName).ToList()[0].ItemNameComeFromUnify;
                                    objResD.ProfileID = CreateItemList.Where(dto => dto.ItemFullName == itemName).ToList()[0].ProfileID;
                                }
                                // Only names already in ListItem are updated; no new keys are
                                // added.
                                if (ListItem.ContainsKey(itemName))
                                {
                                    ListItem[itemName] = objResD;
                                }
                                // msg is appended to, so it must not be null on entry. Each
                                // created item adds one line of text, separated by CRLF.
                                if (msg.Length > 0)
                                {
                                    msg = msg + "\r\n";
                                }
                                msg = msg + "New product " + objResD.FullyQualifiedName + " (" + objResD.ItemType + ") created in QuickBooks.";
                                objResD = null;
                            }
                            else
                            {
                                // The failure entry keeps QuickBooks' status message, so the
                                // caller can report why the item was not created.
                                objResD = new QBDItemResponse();
                                objResD.Status = false;
                                objResD.ProfileID = objSettingsItem.ProfileID;
                                objResD.Message = response.StatusMessage;
                                
                                if (ListItem.ContainsKey(itemName))
                                {
                                    ListItem[itemName] = objResD;
                                }
                                objResD = null;

                            }
                           
                        }
                    }
                    else
                    {
                        // No response list came back, so nothing was created and the method
                        // reports failure.
                        flag = false;
                    }
              

            }
            catch (Exception ex)
            {
                // Same error capture as in SearchItemForCreditMemo: the inner message is
                // preferred, and it is copied to msg and connectionmsg, logged, and returned as
                // false.
                if (ex.InnerException != null && ex.InnerException.Message != null)
                {
                    connectionmsg = ex.InnerException.Message;
                }
                else
                {
                    connectionmsg = ex.Message;
                }
                msg = connectionmsg;
                m_Logger.Exception(ex, true);
                flag = false;
            }
            return flag;
        }

        /// <summary>
        /// Returns a map from group ListID to net price and sets QBAmount to the sum of those
        /// prices. dict holds an optional multiplier per group ListID; when a group is missing from
        /// it, the multiplier is 1. Returns null if an exception is thrown, but QBAmount then keeps
        /// whatever had been added before the failure.
        /// </summary>
        private Dictionary<string, double> GetGroupItemPrice(QBSessionManager sessionmanager, List<string> GroupItemId, Dictionary<string, double> dict, ref double QBAmount)
        {
            Dictionary<string, double> dictGroupItemPrice = null;
            IMsgSetResponse msgsetResponse = null;
            IMsgSetRequest msgSet = null;
            List<string> lstTaxCode = null;
            try
            {
                // QBAmount is reset first, so the caller's earlier value is never carried over.
                QBAmount = 0;
                dictGroupItemPrice = new Dictionary<string, double>();
                msgSet = GetLatestMessageSetRequestInterface(sessionmanager, UtilityFunctions.ToInt(CommonUtility.BaseVersion));
                msgSet.Attributes.OnError = ENRqOnError.roeContinue;
                IItemGroupQuery itemGroupQuery = msgSet.AppendItemGroupQueryRq();
                foreach (string id in GroupItemId)
                    itemGroupQuery.ORListQuery.ListIDList.Add(id);
                // With no group IDs no request is sent, and the method returns an empty map with
                // QBAmount at 0.
                if (itemGroupQuery.ORListQuery.ListIDList.Count > 0)
                {
                    msgsetResponse = sessionmanager.DoRequests(msgSet);
                    if (msgsetResponse != null && msgsetResponse.ResponseList != null)
                        if (msgsetResponse.ResponseList.Count > 0)
                        {
                            // Only one group query was appended, so its result is the first
                            // response.
                            IItemGroupRetList itemGrouplist = (IItemGroupRetList)msgsetResponse.ResponseList.GetAt(0).Detail;
                            if (itemGrouplist != null && itemGrouplist.Count > 0)
                            {
                                for (int iGrp = 0; iGrp < itemGrouplist.Count; iGrp++)
                                {
                                    IItemGroupRet itemGroupRet = itemGrouplist.GetAt(iGrp);
                                    if (itemGroupRet != null && itemGroupRet.ItemGroupLineList != null)
                                    {
                                        // Each group gets its own fresh request set and item query
                                        // for its component ListIDs.
                                        msgSet.ClearRequests();
                                        msgSet = GetLatestMessageSetRequestInterface(sessionmanager, UtilityFunctions.ToInt(CommonUtility.BaseVersion));
                                        msgSet.Attributes.OnError = ENRqOnError.roeContinue;
                                        IItemQuery itemQuery = msgSet.AppendItemQueryRq();
                                        lstTaxCode = new List<string>();
                                        for (int i = 0; i < itemGroupRet.ItemGroupLineList.Count; i++)
                                        {
                                            IItemGroupLine itemline = itemGroupRet.ItemGroupLineList.GetAt(i);
                                            // Group lines without an item ListID are not queried,
                                            // so they add nothing to the price.
                                            if (itemline != null && itemline.ItemRef != null && itemline.ItemRef.ListID != null)
                                            {
                                                itemQuery.ORListQuery.ListIDList.Add(itemline.ItemRef.ListID.GetValue());
                                            }

                                        }
                                        if (itemQuery.ORListQuery.ListIDList != null && itemQuery.ORListQuery.ListIDList.Count > 0)
                                        {

                                            // A null detail, for example when no component
                                            // matched, skips this group, and the group then has no
                                            // entry in the result.
                                            IORItemRetList list = (IORItemRetList)sessionmanager.DoRequests(msgSet).ResponseList.GetAt(0).Detail;
                                            if (list != null)
                                            {
                                                int i = 0;
                                                // netprice and defaultrate start again for each
                                                // group. defaultrate keeps the amount of the most
                                                // recently priced non-discount component in the
                                                // returned list order, and a percent discount
                                                // applies to it.
                                                double netprice = 0;
                                                QBDItemResponse objQBItemDTO = null;
                                                double defaultrate = 0;
                                                for (i = 0; i <= list.Count - 1; i++)
                                                {
                                                    
                                                    // ParseItemResponse supplies the SalesPrice,
                                                    // ItemType and IsIgnored values used below. The tax
                                                    // code list it fills is not read again here.
                                                    objQBItemDTO = ParseItemResponse(list.GetAt(i), ref lstTaxCode);
                                                    for (int ioriginal = 0; ioriginal < itemGroupRet.ItemGroupLineList.Count; ioriginal++)
                                                    {
                                                        IItemGroupLine itemlineoriginal = itemGroupRet.ItemGroupLineList.GetAt(ioriginal);
                                                        // For each returned item, only the first group line
                                                        // with that ListID is priced, and the break ends the
                                                        // search.
                                                        if (itemlineoriginal != null && itemlineoriginal.ItemRef != null && itemlineoriginal.ItemRef.ListID != null && itemlineoriginal.ItemRef.ListID.GetValue() == objQBItemDTO.ListID)
                                                        {
                                                            if (itemlineoriginal.Quantity != null)
                                                            {
                                                                if (dict.ContainsKey(itemGroupRet.ListID.GetValue()))
                                                                {
                                                                    // Example: line quantity 3, SalesPrice 10 and group
                                                                    // multiplier 2 give defaultrate 60, and netprice
                                                                    // rises by 60.
                                                                    defaultrate = itemlineoriginal.Quantity.GetValue() * objQBItemDTO.SalesPrice * dict[itemGroupRet.ListID.GetValue()];
                                                                    netprice = netprice + (itemlineoriginal.Quantity.GetValue() * objQBItemDTO.SalesPrice * dict[itemGroupRet.ListID.GetValue()]);
                                                                }
                                                                else
                                                                {
                                                                    defaultrate = itemlineoriginal.Quantity.GetValue() * objQBItemDTO.SalesPrice;
                                                                    netprice = netprice + (itemlineoriginal.Quantity.GetValue() * objQBItemDTO.SalesPrice);
                                                                }


                                                            }
                                                            else
                                                            {
                                                                // A discount line without a quantity lowers the
                                                                // price instead of raising it.
                                                                if (objQBItemDTO.ItemType == "Discount")
                                                                {
                                                                    if (objQBItemDTO.IsIgnored)
                                                                    {
                                                                        // IsIgnored discounts are taken as a percentage of
                                                                        // defaultrate and rounded to two places through the
                                                                        // "#.00" format. Example: defaultrate 60 with
                                                                        // SalesPrice 10 takes 6 off, so 60 becomes 54.
                                                                        netprice = Convert.ToDouble((netprice - (defaultrate * objQBItemDTO.SalesPrice / 100)).ToString("#.00"));
                                                                    }
                                                                    else
                                                                    {
                                                                        if (dict.ContainsKey(itemGroupRet.ListID.GetValue()))
                                                                        {
                                                                            // Other discounts take off a fixed amount, scaled by
                                                                            // the group multiplier when one exists.
                                                                            netprice = netprice - (objQBItemDTO.SalesPrice * dict[itemGroupRet.ListID.GetValue()]);
                                                                        }
                                                                        else
                                                                        {
                                                                            netprice = netprice - (objQBItemDTO.SalesPrice);
                                                                        }
                                                                    }

                                                                }
                                                                else
                                                                {
                                                                    if (dict.ContainsKey(itemGroupRet.ListID.GetValue()))
                                                                    {
                                                                        // A non-discount line without a quantity counts
                                                                        // once, at its sales price times the multiplier.
                                                                        defaultrate = objQBItemDTO.SalesPrice * dict[itemGroupRet.ListID.GetValue()];
                                                                        netprice = netprice + (objQBItemDTO.SalesPrice * dict[itemGroupRet.ListID.GetValue()]);
                                                                    }
                                                                    else
                                                                    {
                                                                        defaultrate = objQBItemDTO.SalesPrice;
                                                                        netprice = netprice + (objQBItemDTO.SalesPrice);
                                                                    }
                                                                    
                                                                }
                                                            }
                                                            
                                                            break;
                                                        }
                                                    }
                                                }
                                                {
                                                    // Each priced group adds its net price to the
                                                    // running total.
                                                    QBAmount = QBAmount + netprice;
                                                    // Add throws on a repeated group ListID; the catch
                                                    // then makes the whole method return null.
                                                    dictGroupItemPrice.Add(itemGroupRet.ListID.GetValue(), netprice);

                                                }

                                                objQBItemDTO = null;
                                            }

                                            list = null;
                                            itemQuery = null;
                                            

                                        }
                                    }
                                }
                            }
                        }
                }
            }
            catch (Exception exs)
            {
                // Any failure is logged and discards the partial map, so callers must handle a
                // null result.
                m_Logger.Exception(exs, true);
                dictGroupItemPrice = null;
            }
            finally
            {
                msgsetResponse = null;
                msgSet = null;

                lstTaxCode = null;
            }
            return dictGroupItemPrice;
        }
        /// <summary>
        /// Expands each requested group into its component items and sets QuantityInGroupItem on
        /// each QBDItemResponse returned by ParseItemResponse. dictGroupItemQuantity must hold the
        /// quantity of every group QuickBooks returns; a missing key throws. The exception is
        /// logged, and the components gathered so far are returned.
        /// </summary>
        private IList<QBDItemResponse> GetGroupLineIndividualItems(QBSessionManager sessionmanager, List<string> lstGroupItemID, Dictionary<string, double> dictGroupItemQuantity)
        {
            // The list is created up front, so the result is never null, only empty or partial.
            IList<QBDItemResponse> lstqbgroupLineitems = new List<QBDItemResponse>();
            try
            {
                
                IMsgSetRequest msgSet = GetLatestMessageSetRequestInterface(sessionmanager, UtilityFunctions.ToInt(CommonUtility.BaseVersion));
                msgSet.Attributes.OnError = ENRqOnError.roeContinue;
                IItemGroupQuery itemGroupQuery = msgSet.AppendItemGroupQueryRq();
                foreach (string id in lstGroupItemID)
                    itemGroupQuery.ORListQuery.ListIDList.Add(id);
                // An empty ID list sends no request and returns an empty list.
                if (itemGroupQuery.ORListQuery.ListIDList.Count > 0)
                {
                    IMsgSetResponse msgsetResponse = sessionmanager.DoRequests(msgSet);
                    if (msgsetResponse != null && msgsetResponse.ResponseList != null)
                        if (msgsetResponse.ResponseList.Count > 0)
                        {
                            IItemGroupRetList itemGrouplist = (IItemGroupRetList)msgsetResponse.ResponseList.GetAt(0).Detail;
                            if (itemGrouplist != null && itemGrouplist.Count > 0)
                            {
                                for (int iGrp = 0; iGrp < itemGrouplist.Count; iGrp++)
                                {
                                    IItemGroupRet groupItemRet = itemGrouplist.GetAt(iGrp);
                                    if (groupItemRet != null && groupItemRet.ItemGroupLineList != null)
                                    {
                                        // Each group gets a fresh request set and item query for
                                        // its component ListIDs.
                                        msgSet.ClearRequests();
                                        msgSet = GetLatestMessageSetRequestInterface(sessionmanager, UtilityFunctions.ToInt(CommonUtility.BaseVersion));
                                        msgSet.Attributes.OnError = ENRqOnError.roeContinue;
                                        IItemQuery itemQuery = msgSet.AppendItemQueryRq();
                                        List<Tuple<string, string, double>> lstGroupQtyItemID = new List<Tuple<string, string, double>>();
                                        for (int i = 0; i < groupItemRet.ItemGroupLineList.Count; i++)
                                        {
                                            IItemGroupLine itemline = groupItemRet.ItemGroupLineList.GetAt(i);
                                            if (itemline != null && itemline.ItemRef != null && itemline.ItemRef.ListID != null)
                                            {
                                                itemQuery.ORListQuery.ListIDList.Add(itemline.ItemRef.ListID.GetValue());
                                                // Each tuple holds the group ListID, the component
                                                // ListID and the total quantity. A positive line
                                                // quantity is multiplied by the group quantity;
                                                // otherwise the group quantity is used alone.
                                                // Example: group quantity 2 and line quantity 3 give
                                                // 6; a line with no quantity gives 2.
                                                lstGroupQtyItemID.Add(new Tuple<string, string, double>(groupItemRet.ListID.GetValue(), itemline.ItemRef.ListID.GetValue(),
                                                    itemline.Quantity != null && itemline.Quantity.GetValue() > 0 ? itemline.Quantity.GetValue() * dictGroupItemQuantity[groupItemRet.ListID.GetValue()] : dictGroupItemQuantity[groupItemRet.ListID.GetValue()]));

                                            }

                                        }
                                        if (itemQuery.ORListQuery.ListIDList != null && itemQuery.ORListQuery.ListIDList.Count > 0)
                                        {
                                            IORItemRetList list = (IORItemRetList)sessionmanager.DoRequests(msgSet).ResponseList.GetAt(0).Detail;
                                            if (list != null)
                                            {
                                                int i = 0;
                                                
                                                QBDItemResponse objQBItemDTO = null;
                                                
                                                for (i = 0; i <= list.Count - 1; i++)
                                                {
                                                    // A new tax code list is created for each item, so
                                                    // codes from one component do not carry over to the
                                                    // next.
                                                    List<string> lstTaxCode = new List<string>();
                                                    objQBItemDTO = ParseItemResponse(list.GetAt(i), ref lstTaxCode);
                                                    // Only the first tuple for this component in this
                                                    // group is used, even if the group lists the item on
                                                    // more than one line.
                                                    Tuple<string, string, double> groupitemitem = lstGroupQtyItemID.FirstOrDefault(x => x.Item1 == groupItemRet.ListID.GetValue() && x.Item2 == objQBItemDTO.ListID);
                                                    // When no tuple matches, the component falls back to
                                                    // the group's own quantity.
                                                    objQBItemDTO.QuantityInGroupItem = groupitemitem == null ? dictGroupItemQuantity[groupItemRet.ListID.GetValue()] : groupitemitem.Item3;
                                                    lstqbgroupLineitems.Add(objQBItemDTO);
                                                }

                                            }

                                            list = null;
                                            itemQuery = null;

                                        }
                                    }
                                }
                            }
                        }
                }
            }
            catch (Exception exs)
            {
                // The exception is only logged, and the components collected before it are still
                // returned.
                m_Logger.Exception(exs, true);
            }
            
            return lstqbgroupLineitems;
        }
}

}
