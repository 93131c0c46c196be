/*
 * Builds QuickBooks inventory assemblies before a sales document is posted, asks QuickBooks to
 * display existing transactions for editing, and adjusts stock at an inventory site, each through
 * a QBFC message set sent on a session. CheckAndBuildAssembly reads the sales request JSON and
 * totals the ordered quantity of each assembly item. It queries stock for all of them in one
 * batch, then sends a second batch of build requests that covers only the shortfall.
 * OpenTransaction opens and closes its own session, maps each transaction's type string to a
 * display type and reports one status string per request entry. UpdateQtyInInventorySite posts a
 * single inventory adjustment on a session the caller already holds; it and OpenTransaction
 * overwrite the class's connectionmsg field with the latest exception text.
 */
using Interop.QBFC16;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using UnifyDTO;
using UnifyDTO.Request;
using UnifyUtility;
using UnifyUtility.Logging;

namespace UnifyAccounting
{
    internal partial class QBCommon : IAccounting
    {
        /// <summary>
        /// Returns Status true when nothing had to be built or when every build request came back
        /// with status code 0. It returns Status false when a build response is missing or has a
        /// nonzero code, and also on an exception, where Message is set too. Only lines whose item
        /// ListID is a key of DistAssemblyItem are counted, and that dictionary's values are never
        /// read. requestType picks the DTO that Request is parsed as. Any other value collects
        /// nothing and returns Status true without sending a request.
        /// </summary>
        private MessageDTO CheckAndBuildAssembly(string Request, string requestType, QBSessionManager sessionmanager, Dictionary<string, string> DistAssemblyItem)
        {
            MessageDTO responseDTO = null;
            IMsgSetResponse responseMsgSet = null;
            IMsgSetRequest requestMsgSet=null;
            // Total ordered quantity per assembly ListID, summed over every matching line; each
            // stock check compares against this. Example: two lines of 3 and 2 for the same item
            // give 5.
            Dictionary<string, double> AssemblyItem = null;
            // Assemblies whose first line named an inventory site, with that first line's
            // quantity. Only its keys are read later, to route an assembly to the per-site check
            // instead of the item-level check.
            Dictionary<string, double> AssemblyItemDic = null;
            // Site ListID per assembly, or "site:location" when the first line also named a bin
            // location. It is split apart again both when stock records are matched and when the
            // build request is filled.
            Dictionary<string, string> AssemblyItemsLocation = null;
            // Quantity to build per assembly ListID. Dictionary.Add throws on a second add for the
            // same key, and the catch then turns that into Status false.
            Dictionary<string, double> TempItems = null;
            // Site-checked assemblies that already have enough stock at their site, so that the
            // fallback loop after the site check does not build them.
            List<string> ExistItems = null;

            try
            {
                // Status starts true; only an exception or a failed build response sets it false.
                responseDTO = new MessageDTO();
                responseDTO.Status = true;
                requestMsgSet = GetLatestMessageSetRequestInterface(sessionmanager, UnifyDTO.UtilityFunctions.ToInt(UnifyUtility.CommonUtility.BaseVersion));
                // With roeContinue, QuickBooks keeps processing later requests in the set after
                // one fails, so both query responses come back even when one of them errors.
                requestMsgSet.Attributes.OnError = ENRqOnError.roeContinue;
                // The item query is appended first, so its response sits at index 0, and the site
                // query, appended later only when needed, sits at index 1. If no assembly line is
                // found, its ListID filter stays empty and the set is never sent.
                IItemQuery itemListQuery = requestMsgSet.AppendItemQueryRq();
                IItemSitesQuery itemSiteQuery = null;
                AssemblyItem = new Dictionary<string, double>();
                AssemblyItemDic = new Dictionary<string, double>();
                AssemblyItemsLocation = new Dictionary<string, string>();
                TempItems = new Dictionary<string, double>();
                ExistItems = new List<string>();
                switch (requestType)
                {
                    // All three cases run the same steps over their own line type. A line counts
                    // only when it has an item reference whose non-empty ListID is a key of
                    // DistAssemblyItem.
                    case "INVOICE":
                        // For Invoice Export
                        InvoiceAddRq tempInvoiceAddRq = UnifyUtility.CommonUtility.convertJsonToObject<InvoiceAddRq>(Request);
                        if (tempInvoiceAddRq != null && tempInvoiceAddRq.InvoiceAdd != null && tempInvoiceAddRq.InvoiceAdd.InvoiceLineAdd != null)
                        {
                            for (int i = 0; i < tempInvoiceAddRq.InvoiceAdd.InvoiceLineAdd.Count; i++)
                            {
                                if (tempInvoiceAddRq.InvoiceAdd.InvoiceLineAdd[i].ItemRef != null && UnifyDTO.UtilityFunctions.ToStr(tempInvoiceAddRq.InvoiceAdd.InvoiceLineAdd[i].ItemRef.ListID) != "" && DistAssemblyItem.ContainsKey(UnifyDTO.UtilityFunctions.ToStr(tempInvoiceAddRq.InvoiceAdd.InvoiceLineAdd[i].ItemRef.ListID)))
                                {
                                    // A repeated assembly only adds its quantity to the running
                                    // total. Its site, location and query filters stay as its
                                    // first line set them.
                                    if (AssemblyItem.ContainsKey(UnifyDTO.UtilityFunctions.ToStr(tempInvoiceAddRq.InvoiceAdd.InvoiceLineAdd[i].ItemRef.ListID)))
                                    {
                                        AssemblyItem[UnifyDTO.UtilityFunctions.ToStr(tempInvoiceAddRq.InvoiceAdd.InvoiceLineAdd[i].ItemRef.ListID)] = AssemblyItem[UnifyDTO.UtilityFunctions.ToStr(tempInvoiceAddRq.InvoiceAdd.InvoiceLineAdd[i].ItemRef.ListID)] + UnifyDTO.UtilityFunctions.ToDouble(tempInvoiceAddRq.InvoiceAdd.InvoiceLineAdd[i].Quantity);
                                    }
                                    else
                                    {
                                        // On an item's first occurrence it joins the item query's
                                        // ListID filter, so each assembly is requested once.
                                        itemListQuery.ORListQuery.ListIDList.Add(UnifyDTO.UtilityFunctions.ToStr(tempInvoiceAddRq.InvoiceAdd.InvoiceLineAdd[i].ItemRef.ListID));
                                        AssemblyItem.Add(UnifyDTO.UtilityFunctions.ToStr(tempInvoiceAddRq.InvoiceAdd.InvoiceLineAdd[i].ItemRef.ListID), UnifyDTO.UtilityFunctions.ToDouble(tempInvoiceAddRq.InvoiceAdd.InvoiceLineAdd[i].Quantity));
                                        if (tempInvoiceAddRq.InvoiceAdd.InvoiceLineAdd[i].InventorySiteRef != null && UnifyDTO.UtilityFunctions.ToStr(tempInvoiceAddRq.InvoiceAdd.InvoiceLineAdd[i].InventorySiteRef.ListID) != "")
                                        {
                                            // The site query is created at the first line that
                                            // names a site, so it stays out of the set when no
                                            // line names one.
                                            if (itemSiteQuery == null)
                                            {
                                                itemSiteQuery = requestMsgSet.AppendItemSitesQueryRq();
                                            }
                                            itemSiteQuery.ORItemSitesQuery.ItemSitesFilter.ORItemSitesFilter.ItemSiteFilter.ItemFilter.ORItemFilter.ListIDList.Add(UnifyDTO.UtilityFunctions.ToStr(tempInvoiceAddRq.InvoiceAdd.InvoiceLineAdd[i].ItemRef.ListID));
                                            // Add cannot meet a duplicate here, because this
                                            // branch runs only on an item's first occurrence.
                                            AssemblyItemDic.Add(UnifyDTO.UtilityFunctions.ToStr(tempInvoiceAddRq.InvoiceAdd.InvoiceLineAdd[i].ItemRef.ListID), UnifyDTO.UtilityFunctions.ToDouble(tempInvoiceAddRq.InvoiceAdd.InvoiceLineAdd[i].Quantity));
                                            AssemblyItemsLocation.Add(UnifyDTO.UtilityFunctions.ToStr(tempInvoiceAddRq.InvoiceAdd.InvoiceLineAdd[i].ItemRef.ListID), UnifyDTO.UtilityFunctions.ToStr(tempInvoiceAddRq.InvoiceAdd.InvoiceLineAdd[i].InventorySiteRef.ListID));
                                            if (tempInvoiceAddRq.InvoiceAdd.InvoiceLineAdd[i].InventorySiteLocationRef != null && UnifyDTO.UtilityFunctions.ToStr(tempInvoiceAddRq.InvoiceAdd.InvoiceLineAdd[i].InventorySiteLocationRef.ListID) != "")
                                            {
                                                // The location is joined to the site with ':'.
                                                // Example: site S1 and location L4 are stored as
                                                // "S1:L4".
                                                AssemblyItemsLocation[UnifyDTO.UtilityFunctions.ToStr(tempInvoiceAddRq.InvoiceAdd.InvoiceLineAdd[i].ItemRef.ListID)] = AssemblyItemsLocation[UnifyDTO.UtilityFunctions.ToStr(tempInvoiceAddRq.InvoiceAdd.InvoiceLineAdd[i].ItemRef.ListID)] + ":" + UnifyDTO.UtilityFunctions.ToStr(tempInvoiceAddRq.InvoiceAdd.InvoiceLineAdd[i].InventorySiteLocationRef.ListID);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    // Same steps as the invoice case, over sales receipt lines; both spellings of
                    // the type are accepted.
                    case "SALESRECEIPT":
                    case "SALES RECEIPT":
                        SalesReceiptAddRq tempSalesReceiptAddRq = UnifyUtility.CommonUtility.convertJsonToObject<SalesReceiptAddRq>(Request);
                        if (tempSalesReceiptAddRq != null && tempSalesReceiptAddRq.SalesReceiptAdd != null && tempSalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd != null)
                        {
                            for (int i = 0; i < tempSalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd.Count; i++)
                            {
                                if (tempSalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd[i].ItemRef != null && UnifyDTO.UtilityFunctions.ToStr(tempSalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd[i].ItemRef.ListID) != "" && DistAssemblyItem.ContainsKey(UnifyDTO.UtilityFunctions.ToStr(tempSalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd[i].ItemRef.ListID)))
                                {
                                    if (AssemblyItem.ContainsKey(UnifyDTO.UtilityFunctions.ToStr(tempSalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd[i].ItemRef.ListID)))
                                    {
                                        AssemblyItem[UnifyDTO.UtilityFunctions.ToStr(tempSalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd[i].ItemRef.ListID)] = AssemblyItem[UnifyDTO.UtilityFunctions.ToStr(tempSalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd[i].ItemRef.ListID)] + UnifyDTO.UtilityFunctions.ToDouble(tempSalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd[i].Quantity);
                                    }
                                    else
                                    {
                                        itemListQuery.ORListQuery.ListIDList.Add(UnifyDTO.UtilityFunctions.ToStr(tempSalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd[i].ItemRef.ListID));
                                        AssemblyItem.Add(UnifyDTO.UtilityFunctions.ToStr(tempSalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd[i].ItemRef.ListID), UnifyDTO.UtilityFunctions.ToDouble(tempSalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd[i].Quantity));
                                        if (tempSalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd[i].InventorySiteRef != null && UnifyDTO.UtilityFunctions.ToStr(tempSalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd[i].InventorySiteRef.ListID) != "")
                                        {
                                            if (itemSiteQuery == null)
                                            {
                                                itemSiteQuery = requestMsgSet.AppendItemSitesQueryRq();
                                            }
                                            itemSiteQuery.ORItemSitesQuery.ItemSitesFilter.ORItemSitesFilter.ItemSiteFilter.ItemFilter.ORItemFilter.ListIDList.Add(UnifyDTO.UtilityFunctions.ToStr(tempSalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd[i].ItemRef.ListID));
                                            AssemblyItemDic.Add(UnifyDTO.UtilityFunctions.ToStr(tempSalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd[i].ItemRef.ListID), UnifyDTO.UtilityFunctions.ToDouble(tempSalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd[i].Quantity));
                                            AssemblyItemsLocation.Add(UnifyDTO.UtilityFunctions.ToStr(tempSalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd[i].ItemRef.ListID), UnifyDTO.UtilityFunctions.ToStr(tempSalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd[i].InventorySiteRef.ListID));
                                            if (tempSalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd[i].InventorySiteLocationRef != null && UnifyDTO.UtilityFunctions.ToStr(tempSalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd[i].InventorySiteLocationRef.ListID) != "")
                                            {
                                                AssemblyItemsLocation[UnifyDTO.UtilityFunctions.ToStr(tempSalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd[i].ItemRef.ListID)] = AssemblyItemsLocation[UnifyDTO.UtilityFunctions.ToStr(tempSalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd[i].ItemRef.ListID)] + ":" + UnifyDTO.UtilityFunctions.ToStr(tempSalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd[i].InventorySiteLocationRef.ListID);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    // Same steps as the invoice case, over sales order lines; both spellings of
                    // the type are accepted.
                    case "SALESORDER":
                    case "SALES ORDER":
                        SalesOrderAddRq tempSalesOrderAddRq = UnifyUtility.CommonUtility.convertJsonToObject<SalesOrderAddRq>(Request);
                        if (tempSalesOrderAddRq != null && tempSalesOrderAddRq.SalesOrderAdd != null && tempSalesOrderAddRq.SalesOrderAdd.SalesOrderLineAdd != null)
                        {
                            for (int i = 0; i < tempSalesOrderAddRq.SalesOrderAdd.SalesOrderLineAdd.Count; i++)
                            {
                                if (tempSalesOrderAddRq.SalesOrderAdd.SalesOrderLineAdd[i].ItemRef != null && UnifyDTO.UtilityFunctions.ToStr(tempSalesOrderAddRq.SalesOrderAdd.SalesOrderLineAdd[i].ItemRef.ListID) != "" && DistAssemblyItem.ContainsKey(UnifyDTO.UtilityFunctions.ToStr(tempSalesOrderAddRq.SalesOrderAdd.SalesOrderLineAdd[i].ItemRef.ListID)))
                                {
                                    if (AssemblyItem.ContainsKey(UnifyDTO.UtilityFunctions.ToStr(tempSalesOrderAddRq.SalesOrderAdd.SalesOrderLineAdd[i].ItemRef.ListID)))
                                    {
                                        AssemblyItem[UnifyDTO.UtilityFunctions.ToStr(tempSalesOrderAddRq.SalesOrderAdd.SalesOrderLineAdd[i].ItemRef.ListID)] = AssemblyItem[UnifyDTO.UtilityFunctions.ToStr(tempSalesOrderAddRq.SalesOrderAdd.SalesOrderLineAdd[i].ItemRef.ListID)] + UnifyDTO.UtilityFunctions.ToDouble(tempSalesOrderAddRq.SalesOrderAdd.SalesOrderLineAdd[i].Quantity);
                                    }
                                    else
                                    {
                                        itemListQuery.ORListQuery.ListIDList.Add(UnifyDTO.UtilityFunctions.ToStr(tempSalesOrderAddRq.SalesOrderAdd.SalesOrderLineAdd[i].ItemRef.ListID));
                                        AssemblyItem.Add(UnifyDTO.UtilityFunctions.ToStr(tempSalesOrderAddRq.SalesOrderAdd.SalesOrderLineAdd[i].ItemRef.ListID), UnifyDTO.UtilityFunctions.ToDouble(tempSalesOrderAddRq.SalesOrderAdd.SalesOrderLineAdd[i].Quantity));
                                        if (tempSalesOrderAddRq.SalesOrderAdd.SalesOrderLineAdd[i].InventorySiteRef != null && UnifyDTO.UtilityFunctions.ToStr(tempSalesOrderAddRq.SalesOrderAdd.SalesOrderLineAdd[i].InventorySiteRef.ListID) != "")
                                        {
                                            if (itemSiteQuery == null)
                                            {
                                                itemSiteQuery = requestMsgSet.AppendItemSitesQueryRq();
                                            }
                                            itemSiteQuery.ORItemSitesQuery.ItemSitesFilter.ORItemSitesFilter.ItemSiteFilter.ItemFilter.ORItemFilter.ListIDList.Add(UnifyDTO.UtilityFunctions.ToStr(tempSalesOrderAddRq.SalesOrderAdd.SalesOrderLineAdd[i].ItemRef.ListID));
                                            AssemblyItemDic.Add(UnifyDTO.UtilityFunctions.ToStr(tempSalesOrderAddRq.SalesOrderAdd.SalesOrderLineAdd[i].ItemRef.ListID), UnifyDTO.UtilityFunctions.ToDouble(tempSalesOrderAddRq.SalesOrderAdd.SalesOrderLineAdd[i].Quantity));
                                            AssemblyItemsLocation.Add(UnifyDTO.UtilityFunctions.ToStr(tempSalesOrderAddRq.SalesOrderAdd.SalesOrderLineAdd[i].ItemRef.ListID), UnifyDTO.UtilityFunctions.ToStr(tempSalesOrderAddRq.SalesOrderAdd.SalesOrderLineAdd[i].InventorySiteRef.ListID));
                                            if (tempSalesOrderAddRq.SalesOrderAdd.SalesOrderLineAdd[i].InventorySiteLocationRef != null && UnifyDTO.UtilityFunctions.ToStr(tempSalesOrderAddRq.SalesOrderAdd.SalesOrderLineAdd[i].InventorySiteLocationRef.ListID) != "")
                                            {
                                                AssemblyItemsLocation[UnifyDTO.UtilityFunctions.ToStr(tempSalesOrderAddRq.SalesOrderAdd.SalesOrderLineAdd[i].ItemRef.ListID)] = AssemblyItemsLocation[UnifyDTO.UtilityFunctions.ToStr(tempSalesOrderAddRq.SalesOrderAdd.SalesOrderLineAdd[i].ItemRef.ListID)] + ":" + UnifyDTO.UtilityFunctions.ToStr(tempSalesOrderAddRq.SalesOrderAdd.SalesOrderLineAdd[i].InventorySiteLocationRef.ListID);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    // Any other request type collects nothing, so the stock checks and the build
                    // step below all do nothing.
                    default:
                        break;
                }

                // When any assembly line names a site, per-site stock is checked for those items.
                if (AssemblyItemDic != null && AssemblyItemDic.Count > 0)
                {
                    // A single DoRequests call sends the item query and the site query together.
                    // The item-level block below reuses this response instead of sending the set
                    // again.
                    responseMsgSet = sessionmanager.DoRequests(requestMsgSet);
                    if (responseMsgSet != null && responseMsgSet.ResponseList != null && responseMsgSet.ResponseList.Count > 0)
                    {
                        // The site response is read at index 1 because the item query was appended
                        // before it.
                        IItemSitesRetList items = (IItemSitesRetList)responseMsgSet.ResponseList.GetAt(1).Detail;
                        if (items != null && items.Count > 0)
                        {
                            string listId = "";
                            string locationId = "";
                            // Each returned record is one item at one site or bin, so an assembly
                            // can appear several times. Only records at the site, and the location
                            // if one was given, that its first line named are compared.
                            for (int i = 0; i < items.Count; i++)
                            {
                                // Reset for each record so that the previous record's site and
                                // location do not carry over.
                                listId = "";
                                locationId = "";
                                IItemSitesRet item = items.GetAt(i);
                                if (item.ORItemAssemblyORInventory != null && item.ORItemAssemblyORInventory.ItemInventoryAssemblyRef != null)
                                {
                                    if (AssemblyItemsLocation != null && AssemblyItemsLocation.Count > 0 && AssemblyItemsLocation.ContainsKey(item.ORItemAssemblyORInventory.ItemInventoryAssemblyRef.ListID.GetValue()))
                                    {
                                        // A stored value with ':' splits back into site and
                                        // location ids; a value without ':' is a site alone.
                                        if (AssemblyItemsLocation[item.ORItemAssemblyORInventory.ItemInventoryAssemblyRef.ListID.GetValue()].Contains(":"))
                                        {
                                            string[] res = AssemblyItemsLocation[item.ORItemAssemblyORInventory.ItemInventoryAssemblyRef.ListID.GetValue()].Split(new string[] { ":" }, StringSplitOptions.RemoveEmptyEntries);
                                            if (res.Length >= 2)
                                            {
                                                listId = res[0];
                                                locationId = res[1];
                                            }
                                        }
                                        else
                                        {
                                            listId = AssemblyItemsLocation[item.ORItemAssemblyORInventory.ItemInventoryAssemblyRef.ListID.GetValue()];
                                        }
                                    }
                                    // When both site and location are set, a record must match
                                    // both. Example: 5 ordered and 2 on hand at that bin gives a
                                    // build of 3, while 5 or more on hand marks the item as
                                    // existing. A record without QuantityOnHand goes into neither
                                    // list.
                                    if (listId != "" && locationId != "")
                                    {
                                        if (item.QuantityOnHand != null && item.QuantityOnHand.GetValue() < AssemblyItem[item.ORItemAssemblyORInventory.ItemInventoryAssemblyRef.ListID.GetValue()] && item.InventorySiteRef != null && item.InventorySiteRef.ListID.GetValue() == listId && item.InventorySiteLocationRef != null && item.InventorySiteLocationRef.ListID.GetValue() == locationId)
                                        {
                                            TempItems.Add(item.ORItemAssemblyORInventory.ItemInventoryAssemblyRef.ListID.GetValue(), AssemblyItem[item.ORItemAssemblyORInventory.ItemInventoryAssemblyRef.ListID.GetValue()] - item.QuantityOnHand.GetValue());
                                        }
                                        else if (item.QuantityOnHand != null && item.QuantityOnHand.GetValue() >= AssemblyItem[item.ORItemAssemblyORInventory.ItemInventoryAssemblyRef.ListID.GetValue()] && item.InventorySiteRef != null && item.InventorySiteRef.ListID.GetValue() == listId && item.InventorySiteLocationRef != null && item.InventorySiteLocationRef.ListID.GetValue() == locationId)
                                        {
                                            ExistItems.Add(item.ORItemAssemblyORInventory.ItemInventoryAssemblyRef.ListID.GetValue());
                                        }
                                    }
                                    else if (listId != "")
                                    {
                                        if (item.QuantityOnHand != null && item.QuantityOnHand.GetValue() < AssemblyItem[item.ORItemAssemblyORInventory.ItemInventoryAssemblyRef.ListID.GetValue()] && item.InventorySiteRef != null && item.InventorySiteRef.ListID.GetValue() == listId)
                                        {
                                            TempItems.Add(item.ORItemAssemblyORInventory.ItemInventoryAssemblyRef.ListID.GetValue(), AssemblyItem[item.ORItemAssemblyORInventory.ItemInventoryAssemblyRef.ListID.GetValue()] - item.QuantityOnHand.GetValue());
                                        }
                                        else if (item.QuantityOnHand != null && item.QuantityOnHand.GetValue() >= AssemblyItem[item.ORItemAssemblyORInventory.ItemInventoryAssemblyRef.ListID.GetValue()] && item.InventorySiteRef != null && item.InventorySiteRef.ListID.GetValue() == listId)
                                        {
                                            ExistItems.Add(item.ORItemAssemblyORInventory.ItemInventoryAssemblyRef.ListID.GetValue());
                                        }
                                    }
                                    else if (listId == "" && locationId == "")
                                    {
                                        if (item.QuantityOnHand != null && item.QuantityOnHand.GetValue() < AssemblyItem[item.ORItemAssemblyORInventory.ItemInventoryAssemblyRef.ListID.GetValue()])
                                        {
                                            TempItems.Add(item.ORItemAssemblyORInventory.ItemInventoryAssemblyRef.ListID.GetValue(), AssemblyItem[item.ORItemAssemblyORInventory.ItemInventoryAssemblyRef.ListID.GetValue()] - item.QuantityOnHand.GetValue());
                                        }
                                        else if (item.QuantityOnHand != null && item.QuantityOnHand.GetValue() >= AssemblyItem[item.ORItemAssemblyORInventory.ItemInventoryAssemblyRef.ListID.GetValue()])
                                        {
                                            ExistItems.Add(item.ORItemAssemblyORInventory.ItemInventoryAssemblyRef.ListID.GetValue());
                                        }
                                    }
                                }
                            }
                        }
                        // A site-checked assembly with no matching record at its site and location
                        // is in neither list, so it is built in full. Example: 5 ordered and no
                        // matching record gives a build of 5.
                        foreach (KeyValuePair<string, double> pair in AssemblyItemDic)
                        {
                            if (!TempItems.ContainsKey(pair.Key) && !ExistItems.Contains(pair.Key))
                            {
                                TempItems.Add(pair.Key, AssemblyItem[pair.Key]);
                            }
                        }
                    }
                }
                // Assemblies without a site are checked against the item query's total stock, at
                // response index 0. The requests were already sent when a line named a site.
                if (itemListQuery.ORListQuery != null && itemListQuery.ORListQuery.ListIDList != null && itemListQuery.ORListQuery.ListIDList.Count > 0)
                {
                    // The set is sent here only if the site block did not already send it;
                    // otherwise that response is reused.
                    if (AssemblyItemDic.Count == 0)
                    {
                        responseMsgSet = sessionmanager.DoRequests(requestMsgSet);
                    }
                    if (responseMsgSet != null && responseMsgSet.ResponseList != null && responseMsgSet.ResponseList.Count > 0)
                    {
                        // Index 0 holds the item query's results, which include every queried item
                        // whatever its type.
                        IORItemRetList items = (IORItemRetList)responseMsgSet.ResponseList.GetAt(0).Detail;
                        if (items != null && items.Count > 0)
                        {
                            for (int i = 0; i < items.Count; i++)
                            {
                                IORItemRet item = items.GetAt(i);
                                // Non-assembly results, and assemblies checked per site above, are
                                // skipped.
                                if (item.ortype == ENORItemRet.orirItemInventoryAssemblyRet)
                                {
                                    if (item.ItemInventoryAssemblyRet != null && !AssemblyItemDic.ContainsKey(item.ItemInventoryAssemblyRet.ListID.GetValue()))
                                    {
                                        // Compares the item-level QuantityOnHand, with no site
                                        // involved, against the ordered total. Enough stock adds
                                        // nothing, and an item without QuantityOnHand is skipped.
                                        if (item.ItemInventoryAssemblyRet.QuantityOnHand != null && item.ItemInventoryAssemblyRet.QuantityOnHand.GetValue() < AssemblyItem[item.ItemInventoryAssemblyRet.ListID.GetValue()])
                                        {
                                            TempItems.Add(item.ItemInventoryAssemblyRet.ListID.GetValue(), AssemblyItem[item.ItemInventoryAssemblyRet.ListID.GetValue()] - item.ItemInventoryAssemblyRet.QuantityOnHand.GetValue());
                                        }

                                    }
                                }
                            }
                        }
                    }
                }
                // When nothing is short, no build request is made and Status stays true.
                if (TempItems != null && TempItems.Count > 0)
                {
                    // The query requests are cleared and a fresh set is taken, so this batch holds
                    // only BuildAssemblyAdd requests. roeContinue again lets every build be
                    // attempted after one fails.
                    requestMsgSet.ClearRequests();
                    requestMsgSet = GetLatestMessageSetRequestInterface(sessionmanager, UnifyDTO.UtilityFunctions.ToInt(UnifyUtility.CommonUtility.BaseVersion));
                    requestMsgSet.Attributes.OnError = ENRqOnError.roeContinue;
                    foreach (KeyValuePair<string, double> pair in TempItems)
                    {
                        IBuildAssemblyAdd buildAssemblyAdd = requestMsgSet.AppendBuildAssemblyAddRq();
                        // QuantityToBuild is the shortfall, not the ordered total, so only the
                        // missing units are assembled.
                        buildAssemblyAdd.QuantityToBuild.SetValue(pair.Value);
                        buildAssemblyAdd.ItemInventoryAssemblyRef.ListID.SetValue(pair.Key);
                        // TxnDate is set to the current local time only when that setting is on;
                        // otherwise none is sent with the build.
                        if (CommonUtility.IsSetBuildAssemblyDateAs)
                        {
                            buildAssemblyAdd.TxnDate.SetValue(DateTime.Now);
                        }

                        // Each build uses the site, and the bin when one is stored, that the sales
                        // line named, split as in the stock check. Assemblies without a stored
                        // site get no site reference.
                        if(AssemblyItemsLocation!=null && AssemblyItemsLocation.Count>0 && AssemblyItemsLocation.ContainsKey(pair.Key))
                        {
                            if (AssemblyItemsLocation[pair.Key].Contains(":"))
                            {
                                string[] res = AssemblyItemsLocation[pair.Key].Split(new string[] { ":" }, StringSplitOptions.RemoveEmptyEntries);
                                if (res.Length >= 2)
                                {
                                    buildAssemblyAdd.InventorySiteRef.ListID.SetValue(res[0]);
                                    buildAssemblyAdd.InventorySiteLocationRef.ListID.SetValue(res[1]);
                                }
                            }
                            else
                            {
                                buildAssemblyAdd.InventorySiteRef.ListID.SetValue(AssemblyItemsLocation[pair.Key]);
                            }
                        }
                    }
                    responseMsgSet = sessionmanager.DoRequests(requestMsgSet);
                    if (responseMsgSet != null && responseMsgSet.ResponseList != null && responseMsgSet.ResponseList.Count > 0)
                    {
                        // The first missing or nonzero-status response ends the method with Status
                        // false and no Message, and the finally block still runs. Nothing here
                        // undoes builds that QuickBooks already accepted.
                        for (int i = 0; i < responseMsgSet.ResponseList.Count; i++)
                        {
                            if (responseMsgSet.ResponseList.GetAt(i) == null || responseMsgSet.ResponseList.GetAt(i).StatusCode!=0)
                            {
                                responseDTO.Status = false;
                                return responseDTO;
                            }
                        }
                    }
                }
            }
            catch (Exception err)
            {
                // The exception is logged, and Message takes the inner exception's text when it is
                // non-empty, otherwise the exception's own message.
                m_Logger.Exception(err, true);
                responseDTO.Status = false;
                if (err.InnerException != null && err.InnerException.Message != "")
                {
                    responseDTO.Message = err.InnerException.Message;
                }
                else
                {
                    responseDTO.Message = err.Message;
                }
            }
            finally
            {
                responseMsgSet = null;
                requestMsgSet = null;
                AssemblyItem = null;
                AssemblyItemDic = null;
                AssemblyItemsLocation = null;
                TempItems = null;
                ExistItems = null;
            }
            // Reached after successful builds, when nothing needed building, and after an
            // exception.
            return responseDTO;
        }

        /// <summary>
        /// function to open the transactions in QuickBooks.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public override ArrayList OpenTransaction(UnifyDTO.Request.QBDPostRequest request, AccountingSoftwareDTO objAccountingSoftwareDTO)
        {
            // Holds one entry per request item that finishes its try block. An exception outside
            // those blocks adds one extra "1". The list stays empty when no session is obtained.
            var result = new ArrayList();
            QBSessionManager sessionManager = null;
            try
            {
                // The session is opened here and closed in finally, so the caller does not supply
                // one.
                sessionManager = this.ConnectToQuickBooks(objAccountingSoftwareDTO);
                if (sessionManager != null)
                {
                    IMsgSetRequest reqMsgSet = null;
                    // The base version comes from the passed DTO here, not from the shared
                    // CommonUtility setting used by the other two methods.
                    reqMsgSet = this.GetLatestMessageSetRequestInterface(sessionManager, objAccountingSoftwareDTO.BaseVersion);
                    reqMsgSet.Attributes.OnError = ENRqOnError.roeContinue;
                    // Each entry's OrderPostDetail is a JSON list of transaction id and type
                    // pairs. All of them are appended to the same message set before that set is
                    // sent.
                    foreach (var item in request.TransactionToCreate)
                    {

                        try
                        {
                            // A null parse result makes foreach throw, and the empty catch below
                            // drops that entry.
                            foreach (var dataItem in CommonUtility.convertJsonToObject<List<OpenTransaction>>(item.OrderPostDetail))
                            {
                                ENTxnDisplayModType displayModType;
                                // Type strings match exactly, including case and spaces. Bill and
                                // credit memo variants ending in ":CHECK" map to the check
                                // display, those ending in ":CREDITCARD" map to credit card
                                // credit, and "INVOICE:PAYMENT" maps to receive payment.
                                switch (dataItem.TransactionType)
                                {
                                    case "INVOICE":
                                        displayModType = ENTxnDisplayModType.tdmtInvoice;
                                        break;
                                    case "SALESRECEIPT":
                                    case "SALES RECEIPT":
                                        displayModType = ENTxnDisplayModType.tdmtSalesReceipt;
                                        break;
                                    case "BILL":
                                    case "BILL-AMAZON":
                                    case "BILL-EBAY":
                                    case "BILL-SHIPMENT":
                                        displayModType = ENTxnDisplayModType.tdmtBill;
                                        break;
                                    case "BILL:CHECK":
                                    case "BILL-PAYMENT:CHECK":
                                    case "BILL-AMAZON:CHECK":
                                    case "BILL-SHIPMENT:CHECK":
                                    case "BILL-EBAY:CHECK":
                                    case "CHECK":
                                    case "CREDITMEMO:CHECK":
                                        displayModType = ENTxnDisplayModType.tdmtCheck;
                                        break;
                                    case "BILL:CREDITCARD":
                                    case "BILL-PAYMENT:CREDITCARD":
                                    case "BILL-AMAZON:CREDITCARD":
                                    case "BILL-SHIPMENT:CREDITCARD":
                                    case "BILL-EBAY:CREDITCARD":
                                        displayModType = ENTxnDisplayModType.tdmtCreditCardCredit;
                                        break;
                                    case "CREDITMEMO":
                                    case "CREDIT MEMO":
                                        displayModType = ENTxnDisplayModType.tdmtCreditMemo;
                                        break;
                                    case "PAYMENT":
                                    case "INVOICE:PAYMENT":
                                        displayModType = ENTxnDisplayModType.tdmtReceivePayment;
                                        break;
                                    case "SALESORDER":
                                    case "SALES ORDER":
                                        displayModType = ENTxnDisplayModType.tdmtSalesOrder;
                                        break;
                                    default:
                                        // An unknown type appends no request and moves to the next
                                        // item in the list.
                                        continue;
                                }
                                // TxnDisplayMod asks QuickBooks to open the transaction with this
                                // TxnID in its own window for editing.
                                ITxnDisplayMod txnDisplayMod = reqMsgSet.AppendTxnDisplayModRq();
                                txnDisplayMod.TxnID.SetValue(dataItem.TransactionID);
                                txnDisplayMod.TxnDisplayModType.SetValue(displayModType);
                            }
                            IMsgSetResponse displayModResponses = sessionManager.DoRequests(reqMsgSet);

                            // "0" is added only after the requests are sent, and "1" when QuickBooks
                            // refused one of them. An exception in this entry skips it, so the
                            // result can have fewer entries than the request.
                            bool allOpened = true;
                            // A response list with no entries leaves allOpened true, so the entry
                            // is reported as "0".
                            for (int i = 0; i < displayModResponses.ResponseList.Count; i++)
                            {
                                allOpened &= displayModResponses.ResponseList.GetAt(i).StatusCode == 0;
                            }
                            result.Add(allOpened ? "0" : "1");
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            catch (Exception err)
            {
                // Only failures outside the per-entry try reach this point, such as failing to
                // connect or to get a message set. The inner exception's message is kept in
                // connectionmsg when there is one.
                result.Add("1");
                if (err.InnerException != null && err.InnerException.Message != null)
                {
                    connectionmsg = err.InnerException.Message;
                }
                else
                {
                    connectionmsg = err.Message;
                }
                m_Logger.Exception(err, true);

            }
            finally
            {
                // Disconnect runs after both success and failure, but only when a session was
                // obtained.
                if (sessionManager != null)
                {
                    this.DisconnectFromQuickBooks(sessionManager);
                }

            }

            return result;
        }

        /// <summary>
        /// Posts one inventory adjustment that changes the item's quantity at a site by qty,
        /// charged to settings.ExpenseAccount, on a session the caller keeps open. It returns true
        /// only when QuickBooks answers with status code 0. A QuickBooks error appends its status
        /// message to msgerror, while an exception sets connectionmsg instead. A null session
        /// returns false with no message.
        /// </summary>
        private bool UpdateQtyInInventorySite(ItemPostSetting settings, QBSessionManager qbSessionManager, string itemListid, string inventorySite, double qty,string Binlocation, ref string msgerror)
        {
            var result = new ArrayList();
            try
            {
                if (qbSessionManager != null)
                {
                    IMsgSetRequest reqMsgSet = null;
                    reqMsgSet = GetLatestMessageSetRequestInterface(qbSessionManager, UnifyDTO.UtilityFunctions.ToInt(UnifyUtility.CommonUtility.BaseVersion));
                    // With a single request in the set, roeContinue makes no difference to what is
                    // processed.
                    reqMsgSet.Attributes.OnError = ENRqOnError.roeContinue;

                    IInventoryAdjustmentAdd inventoryAdjAdd = reqMsgSet.AppendInventoryAdjustmentAddRq();
                    inventoryAdjAdd.AccountRef.ListID.SetValue(settings.ExpenseAccount);
                    IInventoryAdjustmentLineAdd InventoryAdjustmentLineAdd = inventoryAdjAdd.InventoryAdjustmentLineAddList.Append();
                    InventoryAdjustmentLineAdd.ItemRef.ListID.SetValue(itemListid);
                    // QuantityDifference is a change, not a new total. A qty of 3 adds three units
                    // at the site, and -3 removes three.
                    InventoryAdjustmentLineAdd.ORTypeAdjustment.QuantityAdjustment.ORQuantityAdjustment.QuantityDifference.SetValue(qty);
                    inventoryAdjAdd.InventorySiteRef.ListID.SetValue(UnifyDTO.UtilityFunctions.ToStr(inventorySite));
                    // An empty Binlocation leaves the line without a bin, so the stock changes at
                    // the site only.
                    if(Binlocation!="")
                    {
                        InventoryAdjustmentLineAdd.ORTypeAdjustment.QuantityAdjustment.InventorySiteLocationRef.ListID.SetValue(UnifyDTO.UtilityFunctions.ToStr(Binlocation));
                    }
                    // Only the first response is read, which matches the single adjustment request
                    // in the set.
                    IResponse response = qbSessionManager.DoRequests(reqMsgSet).ResponseList.GetAt(0);
                    if (response.StatusCode == 0)
                    {
                        return true;
                    }
                    else
                    {
                        // msgerror is appended to rather than replaced, so the caller's earlier
                        // messages are kept ahead of this one.
                        msgerror = msgerror + "Error while adjust inventory in inventorysite. Error :" + response.StatusMessage;
                    }
                }
            }
            catch (Exception err)
            {
                result.Add("1");
                if (err.InnerException != null && err.InnerException.Message != null)
                {
                    // The inner exception's message is preferred when there is one, as in
                    // OpenTransaction.
                    connectionmsg = err.InnerException.Message;
                }
                else
                {
                    connectionmsg = err.Message;
                }
                // After logging, control falls through to the final return false.
                m_Logger.Exception(err, true);

            }
            // Reached after an error status, an exception or a null session.
            return false;
        }
    }
}
