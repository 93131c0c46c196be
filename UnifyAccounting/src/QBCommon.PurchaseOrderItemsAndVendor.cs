/*
 * Prepares a purchase order for posting to QuickBooks Desktop through a QBFC session manager, and
 * reads back the result of the add. SearchOrCreateVendorForPO puts a QuickBooks ListID on the
 * order's vendor reference. The ListID can come from the order itself, from the caller's
 * name-keyed cache, from a vendor query, or from adding a new vendor.
 * CreateUnfoundItemPurchaseOrder sends one batched set of item-create requests, one for each entry
 * in the caller's item dictionary that matches a PO line. It then writes the new ListIDs back onto
 * those lines and into that dictionary. WalkPurchaseAddRs reads the PurchaseOrderAddRs reply XML
 * and builds the status record reported for the order, while the other two methods report errors
 * through msg and the shared connectionmsg field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Interop.QBFC16;
using System.Xml;
using UnifyDTO;
using UnifyUtility.Logging;

namespace UnifyAccounting
{
    partial class QBCommon : IAccounting
    {
        /// <summary>
        /// Returns true as soon as the batch gets a response list back, even if some items failed.
        /// The result for each item is written into ListItem, and a line is added to msg for each
        /// response.
        /// </summary>
        private bool CreateUnfoundItemPurchaseOrder(ref UnifyDTO.Request.PurchaseOrderAddRq PurchaseOrder, IMsgSetRequest ListQuerySet, UnifyDTO.Request.ItemPostSetting objSettingsItem, ref Dictionary<string, UnifyDTO.Response.QBDItemResponse> ListItem, List<UnifyDTO.Request.OrderInventoryItem> CreateItemList, ref string msg, string vendorName, QBSessionManager qbSessionManager)
        {
            bool bReturn = false;
            IMsgSetResponse responseMsgSet = null;
            IResponse response = null;
            UnifyDTO.Response.QBDItemResponse objItemResponse;
            double totalCost = 0;
            // dicObject is shared with the request builder and the response parser. dicObjectLocal
            // maps each request index to its PO line's item name, so the i-th response can be
            // matched to its line.
            Dictionary<int, string> dicObject = new Dictionary<int, string>();
            Dictionary<int, string> dicObjectLocal = new Dictionary<int, string>();
            try
            {
                // A null list is replaced with an empty one so the Where lookups further down
                // never run on null.
                if (CreateItemList == null)
                {
                    CreateItemList = new List<UnifyDTO.Request.OrderInventoryItem>();
                }
                // The caller's set is cleared and the local reference is then pointed at a fresh
                // set. The parameter is not ref, so the caller's variable still refers to the
                // cleared set.
                ListQuerySet.ClearRequests();
                ListQuerySet = GetLatestMessageSetRequestInterface(qbSessionManager, UnifyDTO.UtilityFunctions.ToInt(UnifyUtility.CommonUtility.BaseVersion));
                // With roeContinue, QuickBooks keeps processing the remaining requests after one
                // fails, so one bad item does not block the others.
                ListQuerySet.Attributes.OnError = ENRqOnError.roeContinue;
                // Starting at -1 gives the first matched item index 0, which matches the first
                // entry in ResponseList.
                int count = -1;

                foreach (var item in ListItem)
                {
                    UnifyDTO.Request.PurchaseOrderLineAdds obj;
                    try
                    {
                        // First throws when no line matches, and the catch skips that entry, so it
                        // gets no request and no index. Only the line name is trimmed before the
                        // comparison. For example, keys A, B and C where B has no PO line give A
                        // index 0 and C index 1.
                        obj = PurchaseOrder.PurchaseOrderAdd.PurchaseOrderLineAddList.PurchaseOrderLineAdd.First(dto => dto.ItemRef.FullName.Trim() == UnifyDTO.UtilityFunctions.ToStr(item.Key));
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                    if (obj != null)
                    {
                        // The response loop reads dicObjectLocal[i] for every response, so it
                        // relies on each matched item adding exactly one request in this same
                        // order.
                        count = count + 1;
                        dicObjectLocal.Add(count, obj.ItemRef.FullName);
                        CreateItemrequestForMissingItem(objSettingsItem, CreateItemList, item, ref ListQuerySet, UnifyDTO.UtilityFunctions.ToDouble(obj.Rate), UnifyDTO.UtilityFunctions.ToDouble(obj.Quantity), ref dicObject, count, vendorName, "", qbSessionManager);
                    }
                }

                // All item-create requests go to QuickBooks in this single call.
                responseMsgSet = qbSessionManager.DoRequests(ListQuerySet);

                if (responseMsgSet != null)
                {
                    if (responseMsgSet.ResponseList != null)
                    {
                        string itemName = "";
                        bReturn = true;
                        for (int i = 0; i < responseMsgSet.ResponseList.Count; i++)
                        {
                            // A response index with no entry in dicObjectLocal throws here, and
                            // the catch below turns that into a false result.
                            itemName = dicObjectLocal[i];
                            response = responseMsgSet.ResponseList.GetAt(i);
                            if (response.StatusCode == 0)
                            {
                                objItemResponse = ParseMissingCreateItemResponse(ref dicObject, i, response, totalCost);
                                // itemName is the line's own FullName, so this finds the same line
                                // as the first lookup. Its new ListID lets the later PO add
                                // reference the created item by ID.
                                UnifyDTO.Request.PurchaseOrderLineAdds obj = PurchaseOrder.PurchaseOrderAdd.PurchaseOrderLineAddList.PurchaseOrderLineAdd.First(dto => dto.ItemRef.FullName == itemName);
                                obj.ItemRef.ListID = objItemResponse.ListID;
                                objItemResponse.Status = true;
                                objItemResponse.ProfileID = objSettingsItem.ProfileID;
                                // When CreateItemList has an entry of the same name, its store
                                // key, Unify name and ProfileID replace the ProfileID taken from
                                // the settings.
                                if (CreateItemList.Where(dto => dto.ItemFullName == itemName).ToList().Count > 0)
                                {
                                    objItemResponse.StoreItemPrimaryKey = CreateItemList.Where(dto => dto.ItemFullName == itemName).ToList()[0].StoreItemPrimaryKey;
                                    objItemResponse.ItemNameComeFromUnify = CreateItemList.Where(dto => dto.ItemFullName == itemName).ToList()[0].ItemNameComeFromUnify;
                                    objItemResponse.ProfileID = CreateItemList.Where(dto => dto.ItemFullName == itemName).ToList()[0].ProfileID;
                                }
                                // Only keys that already exist are overwritten; no new keys are
                                // added to ListItem.
                                if (ListItem.ContainsKey(itemName))
                                    ListItem[itemName] = objItemResponse;
                                // Messages are joined with CRLF. For example, two created items
                                // give two "New product ... created in QuickBooks." lines.
                                if (msg.Length > 0)
                                    msg = msg + "\r\n";
                                msg = msg + "New product " + objItemResponse.FullyQualifiedName + " (" + objItemResponse.ItemType + ") created in QuickBooks.";
                                objItemResponse = null;
                            }
                            else
                            {
                                // A failed create stores a fresh response with Status false and
                                // QuickBooks' status message, replacing any earlier entry for that
                                // name.
                                objItemResponse = new UnifyDTO.Response.QBDItemResponse();
                                objItemResponse.Status = false;
                                objItemResponse.ProfileID = objSettingsItem.ProfileID;
                                objItemResponse.Message = response.StatusMessage;
                                if (ListItem.ContainsKey(itemName))
                                    ListItem[itemName] = objItemResponse;
                                objItemResponse = null;
                                if (msg.Length > 0)
                                    msg = msg + "\r\n";
                                msg = msg + response.StatusMessage;
                            }
                        }
                    }
                    else
                        bReturn = false;
                }
            }
            catch (Exception ex)
            {
                // The inner exception's message is used when there is one. It is stored in the
                // shared connectionmsg field and replaces msg entirely, so per-item text gathered
                // so far is lost.
                if ((ex.InnerException != null) && (ex.InnerException.Message != null))
                {
                    connectionmsg = ex.InnerException.Message;
                }
                else
                {
                    connectionmsg = ex.Message;
                }
                msg = connectionmsg;
                m_Logger.Exception(ex, true);
                bReturn = false;
            }
            return bReturn;
        }

        /// <summary>
        /// When IsSuccess is false, the method returns a failure record straight away without
        /// parsing the response. Otherwise the record's fields depend on the XML status, and any
        /// exception becomes a failure record.
        /// </summary>
        private UnifyDTO.Response.QBDOrderTransactionResponse WalkPurchaseAddRs(string response, string Orderid, ref string msg, string ConsolidateType, string OrdersyncType, bool IsSuccess)
        {
            UnifyDTO.Response.QBDOrderTransactionResponse objOrderTranStatus = null;
            try
            {
                objOrderTranStatus = new UnifyDTO.Response.QBDOrderTransactionResponse();
                if (IsSuccess == false)
                {
                    objOrderTranStatus.OrderID = Orderid;
                    objOrderTranStatus.ConsolidateType = ConsolidateType;
                    objOrderTranStatus.IsSynced = false;
                    objOrderTranStatus.QBDTransactionType = "Purchase Order";
                    objOrderTranStatus.QBDTransactionMessage = string.Format(strErrorMessage, "Creating", "Purchase Order");
                    objOrderTranStatus.OrderSyncType = OrdersyncType;
                    return objOrderTranStatus;
                }

                XmlDocument xmldoc = new XmlDocument();
                // A null resolver stops XmlDocument from fetching external DTDs or entities while
                // it loads the reply.
                xmldoc.XmlResolver = null;
                xmldoc.LoadXml(response);

                XmlNodeList Purchasenodes = xmldoc.GetElementsByTagName("PurchaseOrderAddRs");
                // The record is only filled in when exactly one PurchaseOrderAddRs element is
                // present. With zero or several, the record is returned with its constructed
                // defaults and no OrderID.
                if (Purchasenodes.Count == 1)
                {
                    XmlNode resverionNode = Purchasenodes.Item(0);
                    XmlAttributeCollection resattributes = resverionNode.Attributes;
                    // GetNamedItem returns null when the attribute is missing, and reading .Value
                    // then throws. The catch below turns that into a failure record.
                    String statusCode = resattributes.GetNamedItem("statusCode").Value;
                    String statusSeverity = resattributes.GetNamedItem("statusSeverity").Value;
                    String statusMessage = resattributes.GetNamedItem("statusMessage").Value;
                    // A statusCode that is not numeric makes Convert.ToInt32 throw, which also
                    // ends in the catch.
                    if (System.Convert.ToInt32(statusCode) == 0)
                    {
                        // Because the path starts with "//", XPath searches the whole document,
                        // not only this node. With several matches each pass overwrites the
                        // fields, so the last PurchaseOrderRet wins.
                        XmlNodeList PurchaseRetNodesChildren = resverionNode.SelectNodes("//PurchaseOrderRet");
                        for (int j = 0; j < PurchaseRetNodesChildren.Count; j++)
                        {
                            XmlNode PurchaseRetNode = PurchaseRetNodesChildren.Item(j);
                            if (PurchaseRetNode != null)
                            {
                                objOrderTranStatus.OrderID = Orderid;
                                objOrderTranStatus.ConsolidateType = ConsolidateType;
                                objOrderTranStatus.IsSynced = true;
                                // A missing TxnID makes SelectSingleNode return null, and the
                                // NullReferenceException is reported by the catch as a failed sync
                                // with the exception message.
                                objOrderTranStatus.QBDTransactioID = PurchaseRetNode.SelectSingleNode("./TxnID").InnerText;
                                objOrderTranStatus.QBDTransactionType = "Purchase Order";
                                // RefNumber is optional. When it is absent, QBTransactionNumber
                                // keeps its default and the message ends right after "no.". With
                                // RefNumber 1005, the message becomes msg followed by "
                                // Successfully posted to QuickBooks with Purchase Order no.1005".
                                if (PurchaseRetNode.SelectSingleNode("./RefNumber") != null)
                                    objOrderTranStatus.QBDTransactionNumber = PurchaseRetNode.SelectSingleNode("./RefNumber").InnerText;
                                objOrderTranStatus.QBDTransactionMessage = msg + " Successfully posted to QuickBooks with Purchase Order no." + objOrderTranStatus.QBDTransactionNumber;
                                objOrderTranStatus.OrderSyncType = OrdersyncType;
                            }
                            else
                            {
                                objOrderTranStatus.OrderID = Orderid;
                                objOrderTranStatus.ConsolidateType = ConsolidateType;
                                objOrderTranStatus.IsSynced = false;
                                objOrderTranStatus.QBDTransactionType = "Purchase Order";
                                objOrderTranStatus.QBDTransactionMessage = string.Format(strErrorMessage, "Creating", "Purchase Order");
                                objOrderTranStatus.OrderSyncType = OrdersyncType;
                            }
                        }
                    }
                    else
                    {
                        // A nonzero status passes QuickBooks' own statusMessage through as the
                        // transaction message.
                        objOrderTranStatus.OrderID = Orderid;
                        objOrderTranStatus.ConsolidateType = ConsolidateType;
                        objOrderTranStatus.IsSynced = false;
                        objOrderTranStatus.QBDTransactionType = "Purchase Order";
                        objOrderTranStatus.QBDTransactionMessage = statusMessage;
                        objOrderTranStatus.OrderSyncType = OrdersyncType;
                    }
                }
            }
            catch (Exception ex)
            {
                // LoadXml on an empty or non-XML reply throws "Root element is missing". That case
                // gets a generic retry message and is not logged, while every other exception is
                // logged.
                if (ex.Message.ToUpper().Contains("ROOT ELEMENT"))
                {
                    objOrderTranStatus.QBDTransactionMessage = "There was some problem at time of post Purchase Order. Please try again.";
                }
                else
                {
                    m_Logger.Exception(ex, true);
                    objOrderTranStatus.QBDTransactionMessage = ex.Message;
                }
                // Every exception path ends with the same unsynced "Purchase Order" record.
                objOrderTranStatus.OrderID = Orderid;
                objOrderTranStatus.ConsolidateType = ConsolidateType;
                objOrderTranStatus.IsSynced = false;
                objOrderTranStatus.QBDTransactionType = "Purchase Order";
                objOrderTranStatus.OrderSyncType = OrdersyncType;
            }
            return objOrderTranStatus;
        }

        /// <summary>
        /// Returns true when VendorRef.ListID was already set, was found in temdict, or when the
        /// vendor query or vendor add returns status 0. Any exception returns false, with the
        /// message placed in msg.
        /// </summary>
        private bool SearchOrCreateVendorForPO(ref UnifyDTO.Request.PurchaseOrderAddRq PurchaseOrder, UnifyDTO.AccountingSoftwareDTO objAccountingSoftwareDTO, IMsgSetRequest ListQuerySet, ref string msg, ref Dictionary<string, UnifyDTO.Response.QBDVendorResponse> temdict, QBSessionManager qbSessionManager)
        {
            bool bReturn = false;
            try
            {
                if (UnifyDTO.UtilityFunctions.ToStr(PurchaseOrder.PurchaseOrderAdd.VendorRef.ListID) != "")
                {
                    return true;
                }
                else
                {
                    // temdict is keyed by the vendor FullName and passed by ref, so a ListID
                    // resolved for one order is reused for later orders with the same vendor.
                    if (temdict.Keys.Contains(UnifyDTO.UtilityFunctions.ToStr(PurchaseOrder.PurchaseOrderAdd.VendorRef.FullName)) && temdict[UnifyDTO.UtilityFunctions.ToStr(PurchaseOrder.PurchaseOrderAdd.VendorRef.FullName)].ListID != "")
                    {
                        PurchaseOrder.PurchaseOrderAdd.VendorRef.ListID = temdict[PurchaseOrder.PurchaseOrderAdd.VendorRef.FullName].ListID;
                        return true;
                    }
                    else
                    {
                        // A placeholder entry is added so that the ListID and Fullname writes
                        // further down can index temdict by name.
                        if (!temdict.Keys.Contains(UnifyDTO.UtilityFunctions.ToStr(PurchaseOrder.PurchaseOrderAdd.VendorRef.FullName)))
                            temdict.Add(UnifyDTO.UtilityFunctions.ToStr(PurchaseOrder.PurchaseOrderAdd.VendorRef.FullName), new UnifyDTO.Response.QBDVendorResponse());
                    }
                    ListQuerySet.ClearRequests();
                    ListQuerySet = GetLatestMessageSetRequestInterface(qbSessionManager, objAccountingSoftwareDTO.BaseVersion);
                    // The set is rebuilt the same way as in the item method: cleared, replaced,
                    // and set to continue on error.
                    ListQuerySet.Attributes.OnError = ENRqOnError.roeContinue;

                    IVendorQuery VendorQueryRq = ListQuerySet.AppendVendorQueryRq();
                    IResponse response = null;
                    VendorQueryRq.ORVendorListQuery.FullNameList.Add(UnifyDTO.UtilityFunctions.ToStr(PurchaseOrder.PurchaseOrderAdd.VendorRef.FullName));
                    // Only one request is appended, so only the first response is read.
                    response = qbSessionManager.DoRequests(ListQuerySet).ResponseList.GetAt(0);
                    if (response.StatusCode == 0)
                    {
                        bReturn = true;
                        IVendorRetList customer = null;
                        customer = (IVendorRetList)response.Detail;
                        if (customer != null)
                        {
                            // Each vendor returned overwrites the ListID, so with several matches
                            // the last one is kept.
                            for (int i = 0; i <= customer.Count - 1; i++)
                            {
                                PurchaseOrder.PurchaseOrderAdd.VendorRef.ListID = UnifyDTO.UtilityFunctions.ToStr(customer.GetAt(i).ListID.GetValue());
                                temdict[UnifyDTO.UtilityFunctions.ToStr(PurchaseOrder.PurchaseOrderAdd.VendorRef.FullName)].ListID = UnifyDTO.UtilityFunctions.ToStr(customer.GetAt(i).ListID.GetValue());
                            }
                        }
                    }
                    else
                    {
                        // Any nonzero query status, including no vendor with that name, leads to
                        // an attempt to add the vendor. The query's error text is not put into
                        // msg.
                        ListQuerySet.ClearRequests();
                        ListQuerySet = GetLatestMessageSetRequestInterface(qbSessionManager, objAccountingSoftwareDTO.BaseVersion);
                        ListQuerySet.Attributes.OnError = ENRqOnError.roeContinue;

                        IVendorAdd VendorAddRq = ListQuerySet.AppendVendorAddRq();
                        // Both the company name and the vendor name are set to the PO's vendor
                        // FullName.
                        VendorAddRq.CompanyName.SetValue(PurchaseOrder.PurchaseOrderAdd.VendorRef.FullName);
                        VendorAddRq.Name.SetValue(PurchaseOrder.PurchaseOrderAdd.VendorRef.FullName);
                        response = qbSessionManager.DoRequests(ListQuerySet).ResponseList.GetAt(0);
                        // Only a status of 0 counts as success. A Detail that cannot be used
                        // still leaves ListID empty and the method returns true.
                        if (response.StatusCode == 0)
                        {
                            bReturn = true;
                            IVendorRet customer = null;
                            customer = (IVendorRet)response.Detail;
                            if (customer != null)
                            {
                                PurchaseOrder.PurchaseOrderAdd.VendorRef.ListID = UnifyDTO.UtilityFunctions.ToStr(customer.ListID.GetValue());
                                temdict[UnifyDTO.UtilityFunctions.ToStr(PurchaseOrder.PurchaseOrderAdd.VendorRef.FullName)].ListID = UnifyDTO.UtilityFunctions.ToStr(customer.ListID.GetValue());
                                // The cached Fullname is the CompanyName as QuickBooks returned it
                                // for the new vendor.
                                temdict[UnifyDTO.UtilityFunctions.ToStr(PurchaseOrder.PurchaseOrderAdd.VendorRef.FullName)].Fullname = UnifyDTO.UtilityFunctions.ToStr(customer.CompanyName.GetValue());
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Errors are handled the same way as in CreateUnfoundItemPurchaseOrder. The inner
                // message is preferred, it is copied to connectionmsg and msg, and the exception
                // is logged.
                if ((ex.InnerException != null) && (ex.InnerException.Message != null))
                {
                    connectionmsg = ex.InnerException.Message;
                }
                else
                {
                    connectionmsg = ex.Message;
                }
                msg = connectionmsg;
                m_Logger.Exception(ex, true);
                bReturn = false;
            }
            return bReturn;
        }
    }
}
