/*
 * Resolves item references for sales receipts and posts bills to QuickBooks through two COM
 * layers. SearchItemForSalesRecipt fills a shared name-to-item dictionary with ListIDs from one
 * item query and copies known ListIDs onto receipt lines. CreateUnfoundItemSalesRecipt sends one
 * create request per dictionary name that matches a receipt line, writes new ListIDs back onto
 * those lines and appends outcome text to a shared message. PostToQuickBooks_Bills makes sure
 * every named AP account and vendor exists through the QBFC session manager, then sends each bill
 * as qbXML text through a RequestProcessor2 session kept in this.rp and this.ticket. Both sessions
 * are closed when the bill call ends.
 */
namespace UnifyAccounting
{
    using Interop.QBXMLRP2;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnifyDTO;
    using UnifyDTO.Request;
    using UnifyDTO.Response;
    using UnifyUtility;
    using UnifyUtility.Logging;

    internal partial class QBCommon : IAccounting
    {
        /// <summary>
        /// Resolves blank item ListIDs on receipt lines by name. A line takes part only when it has
        /// an ItemRef with a blank ListID and a non-blank FullName. A name already in listTemp with
        /// a ListID is copied straight onto the line. Any other name is added to a single
        /// ItemQuery's FullNameList. After that query, returned ListIDs are written into listTemp
        /// only, not onto the lines. Returns true when no new name was queued or the status is
        /// non-negative. Returns false on a negative status or an exception, which also sets msg
        /// and connectionmsg.
        /// </summary>
        private bool SearchItemForSalesRecipt(ref SalesReceiptAddRq salesRecepit, AccountingSoftwareDTO objAccountingSoftwareDTO, ItemPostSetting objSettingsInventory, Interop.QBFC16.IMsgSetRequest ListQuerySet, ref Dictionary<string, QBDItemResponse> listTemp, ref string msg, Interop.QBFC16.QBSessionManager qbSessionManager)
        {
            // flag stays false unless the query runs and returns a non-negative status. The early
            // return for "no new name" does not use it.
            bool flag = false;
            try
            {
                ListQuerySet.ClearRequests();
                // The passed-in set is cleared and then replaced by a fresh interface for
                // BaseVersion. The parameter is not ref, so the replacement stays local and the
                // caller's variable still refers to the cleared set.
                ListQuerySet = GetLatestMessageSetRequestInterface(qbSessionManager, objAccountingSoftwareDTO.BaseVersion);
                // roeContinue lets QuickBooks keep processing later requests in the set after one
                // of them fails.
                ListQuerySet.Attributes.OnError = Interop.QBFC16.ENRqOnError.roeContinue;
                Interop.QBFC16.IItemQuery query = null;
                // The query is appended before any name is known. Names are added to its
                // FullNameList inside the loop, so one round trip covers every line.
                query = ListQuerySet.AppendItemQueryRq();
                Interop.QBFC16.IResponse item = null;
                bool newNameQueued = false;
                for (int j = 0; j < salesRecepit.SalesReceiptAdd.SalesReceiptLineAdd.Count; j++)
                {
                    // Example: a line with ItemRef FullName "Widget" and ListID "" qualifies. A
                    // line that already has a ListID, has a blank FullName or has no ItemRef is
                    // skipped.
                    if (salesRecepit.SalesReceiptAdd.SalesReceiptLineAdd[j].ItemRef != null && (UtilityFunctions.ToStr(salesRecepit.SalesReceiptAdd.SalesReceiptLineAdd[j].ItemRef.ListID) == "") && !(UtilityFunctions.ToStr(salesRecepit.SalesReceiptAdd.SalesReceiptLineAdd[j].ItemRef.FullName) == ""))
                    {
                        // A cached name counts as resolved only when its entry has a non-empty
                        // ListID. A placeholder added earlier, in this loop or by a prior call,
                        // falls to the else branch instead.
                        if (listTemp.Keys.Contains(UtilityFunctions.ToStr(salesRecepit.SalesReceiptAdd.SalesReceiptLineAdd[j].ItemRef.FullName)) && UtilityFunctions.ToStr(listTemp[UtilityFunctions.ToStr(salesRecepit.SalesReceiptAdd.SalesReceiptLineAdd[j].ItemRef.FullName)].ListID) != "")
                        {
                            salesRecepit.SalesReceiptAdd.SalesReceiptLineAdd[j].ItemRef.ListID = UtilityFunctions.ToStr(listTemp[salesRecepit.SalesReceiptAdd.SalesReceiptLineAdd[j].ItemRef.FullName].ListID);
                        }
                        else
                        {
                            // Each new name gets an empty placeholder, so later lines with the
                            // same name are not added twice. newNameQueued records that at least one new
                            // name was seen.
                            if (!listTemp.Keys.Contains(UtilityFunctions.ToStr(salesRecepit.SalesReceiptAdd.SalesReceiptLineAdd[j].ItemRef.FullName)))
                            {
                                listTemp.Add(UtilityFunctions.ToStr(salesRecepit.SalesReceiptAdd.SalesReceiptLineAdd[j].ItemRef.FullName), new QBDItemResponse());
                                newNameQueued = true;
                            }
                            // The full name is sent as is, so the FullName returned matches the
                            // listTemp key.
                            query.ORListQuery.FullNameList.Add(UtilityFunctions.ToStr(salesRecepit.SalesReceiptAdd.SalesReceiptLineAdd[j].ItemRef.FullName));
                        }
                    }
                }
                // When no line brought a name that was new to listTemp, the set is never sent and
                // the method reports success. Lines that reused a cached ListID were already
                // updated above.
                if (!newNameQueued)
                {
                    return true;
                }
                // Only the first response is read because the set holds just the one ItemQuery.
                // Any exception from DoRequests is handled by the catch below.
                item = qbSessionManager.DoRequests(ListQuerySet).ResponseList.GetAt(0);
                // Any non-negative status counts as success. The detail can still be null, which
                // the next check covers, and in that case listTemp is left unchanged.
                if (item.StatusCode >= 0)
                {
                    flag = true;
                    Interop.QBFC16.IORItemRetList detail = null;
                    // The detail is a list of item union entries. Each entry's ortype tells which
                    // typed Ret property holds its data.
                    detail = (Interop.QBFC16.IORItemRetList)item.Detail;
                    if (detail != null)
                    {
                        int index = 0;
                        for (index = 0; index <= detail.Count - 1; index++)
                        {
                            // Each typed case looks up the returned name in listTemp and, if it is
                            // a key, stores the returned ListID there. Returned names that are not
                            // keys are ignored. Every case ends with continue to move to the next
                            // entry, except the group case.
                            switch (detail.GetAt(index).ortype)
                            {
                                case Interop.QBFC16.ENORItemRet.orirItemServiceRet:
                                    {
                                        if (!listTemp.ContainsKey(detail.GetAt(index).ItemServiceRet.FullName.GetValue()))
                                        {
                                            continue;
                                        }
                                        listTemp[detail.GetAt(index).ItemServiceRet.FullName.GetValue()].ListID = detail.GetAt(index).ItemServiceRet.ListID.GetValue();
                                        continue;
                                    }
                                case Interop.QBFC16.ENORItemRet.orirItemNonInventoryRet:
                                    {
                                        if (!listTemp.ContainsKey(detail.GetAt(index).ItemNonInventoryRet.FullName.GetValue()))
                                        {
                                            continue;
                                        }
                                        listTemp[detail.GetAt(index).ItemNonInventoryRet.FullName.GetValue()].ListID = detail.GetAt(index).ItemNonInventoryRet.ListID.GetValue();
                                        continue;
                                    }
                                case Interop.QBFC16.ENORItemRet.orirItemOtherChargeRet:
                                    {
                                        if (!listTemp.ContainsKey(detail.GetAt(index).ItemOtherChargeRet.FullName.GetValue()))
                                        {
                                            continue;
                                        }
                                        listTemp[detail.GetAt(index).ItemOtherChargeRet.FullName.GetValue()].ListID = detail.GetAt(index).ItemOtherChargeRet.ListID.GetValue();
                                        continue;
                                    }
                                case Interop.QBFC16.ENORItemRet.orirItemInventoryRet:
                                    {
                                        if (!listTemp.ContainsKey(detail.GetAt(index).ItemInventoryRet.FullName.GetValue()))
                                        {
                                            continue;
                                        }
                                        listTemp[detail.GetAt(index).ItemInventoryRet.FullName.GetValue()].ListID = detail.GetAt(index).ItemInventoryRet.ListID.GetValue();
                                        continue;
                                    }
                                case Interop.QBFC16.ENORItemRet.orirItemInventoryAssemblyRet:
                                    {
                                        if (!listTemp.ContainsKey(detail.GetAt(index).ItemInventoryAssemblyRet.FullName.GetValue()))
                                        {
                                            continue;
                                        }
                                        listTemp[detail.GetAt(index).ItemInventoryAssemblyRet.FullName.GetValue()].ListID = detail.GetAt(index).ItemInventoryAssemblyRet.ListID.GetValue();
                                        continue;
                                    }
                                case Interop.QBFC16.ENORItemRet.orirItemDiscountRet:
                                    {
                                        if (!listTemp.ContainsKey(detail.GetAt(index).ItemDiscountRet.FullName.GetValue()))
                                        {
                                            continue;
                                        }
                                        listTemp[detail.GetAt(index).ItemDiscountRet.FullName.GetValue()].ListID = detail.GetAt(index).ItemDiscountRet.ListID.GetValue();
                                        continue;
                                    }
                                // Sales tax items and sales tax groups are matched by Name, not
                                // FullName, so their listTemp keys must be the plain name.
                                case Interop.QBFC16.ENORItemRet.orirItemSalesTaxRet:
                                    {
                                        if (!listTemp.ContainsKey(detail.GetAt(index).ItemSalesTaxRet.Name.GetValue()))
                                        {
                                            continue;
                                        }
                                        listTemp[detail.GetAt(index).ItemSalesTaxRet.Name.GetValue()].ListID = detail.GetAt(index).ItemSalesTaxRet.ListID.GetValue();
                                        continue;
                                    }
                                case Interop.QBFC16.ENORItemRet.orirItemSalesTaxGroupRet:
                                    {
                                        if (!listTemp.ContainsKey(detail.GetAt(index).ItemSalesTaxGroupRet.Name.GetValue()))
                                        {
                                            continue;
                                        }
                                        listTemp[detail.GetAt(index).ItemSalesTaxGroupRet.Name.GetValue()].ListID = detail.GetAt(index).ItemSalesTaxGroupRet.ListID.GetValue();
                                        continue;
                                    }
                                // The group case breaks out of the switch instead of continuing,
                                // which is how control reaches the group lookup after the switch.
                                // The default case skips any other kind.
                                case Interop.QBFC16.ENORItemRet.orirItemGroupRet:
                                    {
                                        break;
                                    }

                                default:
                                    {
                                        continue;
                                    }
                            }
                            // Reached only for group items. Like the tax kinds, it keys on Name.
                            if (listTemp.ContainsKey(detail.GetAt(index).ItemGroupRet.Name.GetValue()))
                            {
                                listTemp[detail.GetAt(index).ItemGroupRet.Name.GetValue()].ListID = detail.GetAt(index).ItemGroupRet.ListID.GetValue();
                            }
                        }
                    }
                }
                // Returns true after a non-negative status even if no returned entry matched a
                // key, and false after a negative status.
                return flag;
            }
            catch (Exception exception)
            {
                // The inner exception's message is preferred when present. Either message is
                // stored in connectionmsg, logged and copied to msg for the caller.
                if ((exception.InnerException != null) && (exception.InnerException.Message != null))
                {
                    this.connectionmsg = exception.InnerException.Message;
                }
                else
                {
                    this.connectionmsg = exception.Message;
                }
                m_Logger.Exception(exception, true);
                msg = this.connectionmsg;
                flag = false;
            }
            return flag;
        }

        /// <summary>
        /// Sends one create request per ListItem name that matches a receipt line, then walks the
        /// responses in order. A success writes the new ListID onto the receipt line, replaces the
        /// dictionary entry with the parsed item, appends a "New product" line to msg and, for
        /// inventory items with a site, updates the site quantity. A failure stores a
        /// QBDItemResponse with Status false and the status message, and appends that message to
        /// msg. Returns true whenever a response list came back, whatever the per-item outcomes.
        /// Returns false when none came back or on an exception.
        /// </summary>
        private bool CreateUnfoundItemSalesRecipt(ref SalesReceiptAddRq salesrecepit, Interop.QBFC16.IMsgSetRequest ListQuerySet, ItemPostSetting objSettingsItem, ref Dictionary<string, QBDItemResponse> ListItem, List<OrderInventoryItem> CreateItemList, ref string msg, string vendorname, Interop.QBFC16.QBSessionManager qbSessionManager)
        {
            bool flag = false;
            Interop.QBFC16.IMsgSetResponse responses = null;
            Interop.QBFC16.IResponse item = null;
            QBDItemResponse createdItem = null;
            // quantity is never changed in this method, so ParseMissingCreateItemResponse always
            // receives 0.0.
            double quantity = 0.0;
            try
            {
                // requestIndex is the zero-based position of each create request in the set. itemNameByRequest
                // maps that position back to the item name, because responses come back in the
                // same order the requests were appended.
                int requestIndex = -1;
                // dictionary is passed by ref, together with the request index, to both
                // CreateItemrequestForMissingItem and ParseMissingCreateItemResponse. Whatever the
                // builder records per index is therefore available when that response is parsed.
                Dictionary<int, string> dictionary = new Dictionary<int, string>();
                Dictionary<int, string> itemNameByRequest = new Dictionary<int, string>();
                // A null list is replaced by an empty one. The later Where lookups then run
                // without null checks and simply find no match.
                if (CreateItemList == null)
                {
                    CreateItemList = new List<OrderInventoryItem>();
                }
                ListQuerySet.ClearRequests();
                // Unlike the search method, the version comes from CommonUtility.BaseVersion
                // converted with ToInt, not from the settings DTO.
                ListQuerySet = GetLatestMessageSetRequestInterface(qbSessionManager, UtilityFunctions.ToInt(CommonUtility.BaseVersion));
                ListQuerySet.Attributes.OnError = Interop.QBFC16.ENRqOnError.roeContinue;
                // Entries whose ListID is already set are not filtered out here. Only entries with
                // no matching receipt line are skipped.
                foreach (KeyValuePair<string, QBDItemResponse> pair in ListItem)
                {
                    SalesReceiptLineAdds adds = null;
                    try
                    {
                        // First throws when no line matches, and the catch turns that into
                        // skipping the entry. The line name is trimmed before the comparison, so a
                        // line named "Widget " matches the key "Widget".
                        adds = salesrecepit.SalesReceiptAdd.SalesReceiptLineAdd.First((SalesReceiptLineAdds dto) => ((dto.ItemRef != null) && (UtilityFunctions.ToStr(dto.ItemRef.FullName).Trim() == UtilityFunctions.ToStr(pair.Key))));
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                    if (adds != null)
                    {
                        // The site ListID of the first matching line is passed to the request
                        // builder, or an empty string when the line has none.
                        string osSite = "";
                        if ((adds.InventorySiteRef != null) && (UtilityFunctions.ToStr(adds.InventorySiteRef.ListID) != ""))
                        {
                            osSite = UtilityFunctions.ToStr(adds.InventorySiteRef.ListID);
                        }
                        // The index advances only for entries that reach the builder, so indices
                        // run 0, 1, 2 without gaps. For example, three matching entries get 0, 1
                        // and 2 even when an entry between them was skipped.
                        requestIndex++;
                        itemNameByRequest.Add(requestIndex, adds.ItemRef.FullName);
                        this.CreateItemrequestForMissingItem(objSettingsItem, CreateItemList, pair, ref ListQuerySet, UtilityFunctions.ToDouble(adds.Rate), UtilityFunctions.ToDouble(adds.Quantity), ref dictionary, requestIndex, vendorname, osSite, qbSessionManager);
                    }
                }
                // All create requests go out in one DoRequests call. With roeContinue, a failed
                // create does not stop the ones after it.
                responses = qbSessionManager.DoRequests(ListQuerySet);
                if ((responses != null) && (responses.ResponseList != null))
                {
                    string itemName = "";
                    // flag becomes true as soon as a response list exists, even if every create
                    // fails.
                    flag = true;
                    for (int i = 0; i < responses.ResponseList.Count; i++)
                    {
                        // This lookup assumes every response index has an entry in itemNameByRequest.
                        // That holds only if the request builder appends exactly one request per
                        // call, in the same order.
                        itemName = itemNameByRequest[i];
                        item = responses.ResponseList.GetAt(i);
                        // Only status 0 counts as success here, unlike the search method's
                        // non-negative check. Any other status goes to the failure branch.
                        if (item.StatusCode == 0)
                        {
                            createdItem = this.ParseMissingCreateItemResponse(ref dictionary, i, item, quantity);
                            // The receipt line is found again by exact, untrimmed FullName, and
                            // the new ListID is written onto that first match only. Other lines
                            // with the same name keep their blank ListID here.
                            SalesReceiptLineAdds adds2 = salesrecepit.SalesReceiptAdd.SalesReceiptLineAdd.First((SalesReceiptLineAdds dto) => (dto.ItemRef.FullName == itemName));
                            adds2.ItemRef.ListID = createdItem.ListID;
                            createdItem.Status = true;
                            createdItem.ProfileID = objSettingsItem.ProfileID;
                            // When CreateItemList has an entry with the same ItemFullName, the
                            // first such entry supplies StoreItemPrimaryKey, ItemNameComeFromUnify
                            // and ProfileID. Its ProfileID replaces the one taken from the
                            // settings.
                            if (CreateItemList.Where((OrderInventoryItem dto) => (dto.ItemFullName == itemName)).ToList<OrderInventoryItem>().Count > 0)
                            {
                                createdItem.StoreItemPrimaryKey = CreateItemList.Where((OrderInventoryItem dto) => (dto.ItemFullName == itemName)).ToList<OrderInventoryItem>()[0].StoreItemPrimaryKey;
                                createdItem.ItemNameComeFromUnify = CreateItemList.Where((OrderInventoryItem dto) => (dto.ItemFullName == itemName)).ToList<OrderInventoryItem>()[0].ItemNameComeFromUnify;
                                createdItem.ProfileID = CreateItemList.Where((OrderInventoryItem dto) => (dto.ItemFullName == itemName)).ToList<OrderInventoryItem>()[0].ProfileID;
                            }
                            // The dictionary entry is replaced by the parsed item, so the caller
                            // finds the created item and its ListID under the same name.
                            if (ListItem.ContainsKey(itemName))
                            {
                                ListItem[itemName] = createdItem;
                            }
                            // Messages are joined with CRLF, and an empty msg gets no leading
                            // break. For example, two creates give "New product A (Service)
                            // created in QuickBooks." then a line break, then the second message.
                            if (msg.Length > 0)
                            {
                                msg = msg + "\r\n";
                            }
                            msg = msg + "New product " + createdItem.FullyQualifiedName + " (" + createdItem.ItemType + ") created in QuickBooks.";
                            string osSite = "";
                            try
                            {
                                // Site quantity is set only when ItemType is "Inventory" in any
                                // letter case and the line names an inventory site with a ListID.
                                // Other item types skip this block.
                                if ((createdItem.ItemType.ToUpper() == "INVENTORY") && ((adds2.InventorySiteRef != null) && (UtilityFunctions.ToStr(adds2.InventorySiteRef.ListID) != "")))
                                {
                                    osSite = UtilityFunctions.ToStr(adds2.InventorySiteRef.ListID);
                                    string isLocation = "";
                                    if ((adds2.InventorySiteLocationRef != null) && (UtilityFunctions.ToStr(adds2.InventorySiteLocationRef.ListID) != ""))
                                    {
                                        isLocation = UtilityFunctions.ToStr(adds2.InventorySiteLocationRef.ListID);
                                    }
                                    // The default settings are replaced by the CreateItemList
                                    // entry's CreateItemPreferredSetting when that setting is
                                    // non-null.
                                    ItemPostSetting settings = objSettingsItem;
                                    if (CreateItemList.Where((OrderInventoryItem dto) => (dto.ItemFullName == itemName)).ToList<OrderInventoryItem>().Count > 0)
                                    {
                                        if (CreateItemList.Where((OrderInventoryItem dto) => (dto.ItemFullName == itemName)).ToList<OrderInventoryItem>()[0].CreateItemPreferredSetting != null)
                                        {
                                            settings = CreateItemList.Where((OrderInventoryItem dto) => (dto.ItemFullName == itemName)).ToList<OrderInventoryItem>()[0].CreateItemPreferredSetting;
                                        }
                                        // With a CreateItemList entry, its StoreQuantity is used;
                                        // otherwise the receipt line's Quantity is used.
                                        // UpdateQtyInInventorySite receives msg by ref.
                                        this.UpdateQtyInInventorySite(settings, qbSessionManager, createdItem.ListID, osSite, UtilityFunctions.ToDouble(CreateItemList.Where((OrderInventoryItem dto) => (dto.ItemFullName == itemName)).ToList<OrderInventoryItem>()[0].StoreQuantity), isLocation, ref msg);
                                    }
                                    else
                                    {
                                        this.UpdateQtyInInventorySite(settings, qbSessionManager, createdItem.ListID, osSite, UtilityFunctions.ToDouble(adds2.Quantity), isLocation, ref msg);
                                    }
                                }
                            }
                            catch (Exception)
                            {
                            }
                            // Any exception from the site update is discarded above, so the
                            // created item stays recorded and the loop moves on. createdItem is
                            // reset so the next response builds its own object.
                            createdItem = null;
                        }
                        else
                        {
                            // On a non-zero status, a fresh record with Status false and the
                            // response's StatusMessage replaces the dictionary entry. The receipt
                            // line keeps its blank ListID.
                            createdItem = new QBDItemResponse();
                            createdItem.Status = false;
                            createdItem.ProfileID = objSettingsItem.ProfileID;
                            createdItem.Message = item.StatusMessage;
                            if (ListItem.ContainsKey(itemName))
                            {
                                ListItem[itemName] = createdItem;
                            }
                            if (msg.Length > 0)
                            {
                                msg = msg + "\r\n";
                            }
                            // The raw status message is appended without the item name.
                            msg = msg + item.StatusMessage;
                            createdItem = null;
                        }
                    }
                }
                else
                {
                    // No response list means false is returned, and msg is left as it was.
                    flag = false;
                }
            }
            catch (Exception exception)
            {
                // Handled the same way as in the search method: the inner message is preferred,
                // then stored, copied to msg and logged.
                if ((exception.InnerException != null) && (exception.InnerException.Message != null))
                {
                    this.connectionmsg = exception.InnerException.Message;
                }
                else
                {
                    this.connectionmsg = exception.Message;
                }
                msg = this.connectionmsg;
                m_Logger.Exception(exception, true);
                flag = false;
            }
            return flag;
        }

        /// <summary>
        /// Makes sure each bill's AP account and vendor exist, then posts the bills one at a time.
        /// Returns an ArrayList of three items. On success these are "0", "Success" and a list with
        /// one QBDOrderTransactionResponse per order. When connecting fails or an exception
        /// escapes, they are "1", "Error" and a message text.
        /// </summary>
        public override ArrayList PostToQuickBooks_Bills(QBDPostRequest OrdersToPost, AccountingSoftwareDTO objAccountingSoftwareDTO)
        {
            List<QBDOrderTransactionResponse> list = null;
            QBDOrderTransactionResponse item = null;
            GenericXMLSerialization serialization = null;
            ArrayList result = null;
            Interop.QBFC16.QBSessionManager qbSessionManager = null;
            // Set by PostDataToQuickBooks through out for each order and passed to WalkBillAddRs
            // with that order's response.
            bool isWeightAddition = false;
            try
            {
                result = new ArrayList();
                list = new List<QBDOrderTransactionResponse>();
                serialization = new GenericXMLSerialization();
                // A null manager means the connection failed. connectionmsg then holds the reason
                // if one was set; otherwise the default connection error text is returned.
                qbSessionManager = this.ConnectToQuickBooks(objAccountingSoftwareDTO);
                if (qbSessionManager != null)
                {
                    ArrayList vendorNames = new ArrayList();
                    ArrayList accountNames = new ArrayList();
                    ArrayList missingVendorNames = new ArrayList();
                    ArrayList missingAccountNames = new ArrayList();
                    foreach (OrderPostRequest request in OrdersToPost.TransactionToCreate)
                    {
                        // First pass: each order's JSON is turned into a BillAddRq only to collect
                        // names. The XML text from ConvertObjectToXML is not kept in this pass.
                        BillAddRq qbXMLToPost = CommonUtility.convertJsonToObject<BillAddRq>(request.OrderPostDetail);
                        serialization.ConvertObjectToXML<BillAddRq>(qbXMLToPost);
                        if ((qbXMLToPost != null) && (qbXMLToPost.BillAdd != null))
                        {
                            // vendorNames collects distinct vendor names and accountNames distinct AP account
                            // names. A name is added only when the reference has no ListID and a
                            // non-blank FullName.
                            if (((qbXMLToPost.BillAdd.VendorRef != null) && (UtilityFunctions.ToStr(qbXMLToPost.BillAdd.VendorRef.ListID) == "")) && ((UtilityFunctions.ToStr(qbXMLToPost.BillAdd.VendorRef.FullName) != "") && !vendorNames.Contains(UtilityFunctions.ToStr(qbXMLToPost.BillAdd.VendorRef.FullName))))
                            {
                                vendorNames.Add(UtilityFunctions.ToStr(qbXMLToPost.BillAdd.VendorRef.FullName));
                            }
                            if (((qbXMLToPost.BillAdd.APAccountRef != null) && (UtilityFunctions.ToStr(qbXMLToPost.BillAdd.APAccountRef.ListID) == "")) && ((UtilityFunctions.ToStr(qbXMLToPost.BillAdd.APAccountRef.FullName) != "") && !accountNames.Contains(UtilityFunctions.ToStr(qbXMLToPost.BillAdd.APAccountRef.FullName))))
                            {
                                accountNames.Add(UtilityFunctions.ToStr(qbXMLToPost.BillAdd.APAccountRef.FullName));
                            }
                        }
                    }
                    // Accounts are handled before vendors. Each name gets its own request set and
                    // round trip: the set is cleared, rebuilt for BaseVersion and set to continue
                    // on error.
                    Interop.QBFC16.IMsgSetRequest requests = this.GetLatestMessageSetRequestInterface(qbSessionManager, objAccountingSoftwareDTO.BaseVersion);
                    Interop.QBFC16.IMsgSetResponse response = null;
                    Interop.QBFC16.IResponse queryResponse = null;
                    if (accountNames.Count > 0)
                    {
                        for (int i = 0; i < accountNames.Count; i++)
                        {
                            bool accountFound = false;
                            requests.ClearRequests();
                            requests = this.GetLatestMessageSetRequestInterface(qbSessionManager, objAccountingSoftwareDTO.BaseVersion);
                            requests.Attributes.OnError = Interop.QBFC16.ENRqOnError.roeContinue;
                            Interop.QBFC16.IAccountQuery query = requests.AppendAccountQueryRq();
                            // Accounts are looked up with a NameFilter on the name, while vendors
                            // below are looked up through a FullNameList.
                            query.ORAccountListQuery.AccountListFilter.ORNameFilter.NameFilter.Name.SetValue(UtilityFunctions.ToStr(accountNames[i]));
                            response = qbSessionManager.DoRequests(requests);
                            if ((response.ResponseList != null) && (response.ResponseList.Count > 0))
                            {
                                queryResponse = response.ResponseList.GetAt(0);
                                // A name counts as existing only when the response has detail,
                                // status 0, and an account query response type. Anything else, including a
                                // query error, puts the name on the create list.
                                if (((queryResponse.Detail != null) && (queryResponse.StatusCode == 0)) && (queryResponse.Type.GetValue() == (short)Interop.QBFC16.ENResponseType.rtAccountQueryRs))
                                {
                                    accountFound = true;
                                }
                            }
                            if (!accountFound)
                            {
                                // Example: if the bills name AP accounts "A" and "B" and only "A"
                                // is found, "B" alone goes to missingAccountNames and gets one
                                // AccountAdd.
                                missingAccountNames.Add(UtilityFunctions.ToStr(accountNames[i]));
                            }
                        }
                        if (missingAccountNames.Count > 0)
                        {
                            for (int j = 0; j < missingAccountNames.Count; j++)
                            {
                                requests.ClearRequests();
                                requests = this.GetLatestMessageSetRequestInterface(qbSessionManager, objAccountingSoftwareDTO.BaseVersion);
                                requests.Attributes.OnError = Interop.QBFC16.ENRqOnError.roeContinue;
                                Interop.QBFC16.IAccountAdd add = requests.AppendAccountAddRq();
                                // Missing accounts are created with only a name and the type
                                // AccountsPayable. The add response is not checked, so a failed
                                // create is only seen later when the bill post fails.
                                add.AccountType.SetValue(Interop.QBFC16.ENAccountType.atAccountsPayable);
                                add.Name.SetValue(UtilityFunctions.ToStr(missingAccountNames[j]));
                                response = qbSessionManager.DoRequests(requests);
                                if ((response.ResponseList != null) && (response.ResponseList.Count > 0))
                                {
                                    queryResponse = response.ResponseList.GetAt(0);
                                }
                            }
                        }
                    }
                    // Vendors follow the same pattern as accounts: each name is queried on its
                    // own, and those not found are then created one by one.
                    if (vendorNames.Count > 0)
                    {
                        for (int k = 0; k < vendorNames.Count; k++)
                        {
                            bool vendorFound = false;
                            requests.ClearRequests();
                            requests = this.GetLatestMessageSetRequestInterface(qbSessionManager, objAccountingSoftwareDTO.BaseVersion);
                            requests.Attributes.OnError = Interop.QBFC16.ENRqOnError.roeContinue;
                            Interop.QBFC16.IVendorQuery vendorQuery = requests.AppendVendorQueryRq();
                            vendorQuery.ORVendorListQuery.FullNameList.Add(UtilityFunctions.ToStr(vendorNames[k]));
                            response = qbSessionManager.DoRequests(requests);
                            if ((response.ResponseList != null) && (response.ResponseList.Count > 0))
                            {
                                queryResponse = response.ResponseList.GetAt(0);
                                // A vendor counts as existing only when the response has detail,
                                // status 0, and a vendor query response type.
                                if (((queryResponse.Detail != null) && (queryResponse.StatusCode == 0)) && (queryResponse.Type.GetValue() == (short)Interop.QBFC16.ENResponseType.rtVendorQueryRs))
                                {
                                    vendorFound = true;
                                }
                            }
                            if (!vendorFound)
                            {
                                missingVendorNames.Add(UtilityFunctions.ToStr(vendorNames[k]));
                            }
                        }
                        if (missingVendorNames.Count > 0)
                        {
                            for (int m = 0; m < missingVendorNames.Count; m++)
                            {
                                requests.ClearRequests();
                                requests = this.GetLatestMessageSetRequestInterface(qbSessionManager, objAccountingSoftwareDTO.BaseVersion);
                                requests.Attributes.OnError = Interop.QBFC16.ENRqOnError.roeContinue;
                                Interop.QBFC16.IVendorAdd vendorAdd = requests.AppendVendorAddRq();
                                // A missing vendor is created with its name only. The add response
                                // is read but not inspected.
                                vendorAdd.Name.SetValue(UtilityFunctions.ToStr(missingVendorNames[m]));
                                response = qbSessionManager.DoRequests(requests);
                                if ((response.ResponseList != null) && (response.ResponseList.Count > 0))
                                {
                                    queryResponse = response.ResponseList.GetAt(0);
                                }
                            }
                        }
                    }
                    // Second pass: each order is posted separately, so one failure is caught and
                    // recorded without stopping the remaining orders.
                    foreach (OrderPostRequest order in OrdersToPost.TransactionToCreate)
                    {
                        try
                        {
                            // The request processor is opened once and reused for the later orders
                            // of this call. The finally block closes it and sets it to null.
                            if (this.rp == null)
                            {
                                this.rp = new RequestProcessor2();
                                // ENConnectionType is turned into text and parsed back with
                                // Enum.Parse, which accepts numeric text, so its value selects the
                                // QBXMLRPConnectionType member. app_ID is passed as both the
                                // application ID and the name.
                                this.rp.OpenConnection2(app_ID, app_ID, (QBXMLRPConnectionType) Enum.Parse(typeof(QBXMLRPConnectionType), objAccountingSoftwareDTO.ENConnectionType.ToString()));
                                try
                                {
                                    this.ticket = this.rp.BeginSession(objAccountingSoftwareDTO.CompanyFileName, (QBFileMode) Enum.Parse(typeof(QBFileMode), objAccountingSoftwareDTO.CompanyFileMode.ToString()));
                                }
                                catch (Exception sessionException)
                                {
                                    // Only this exact message triggers a retry in the other file
                                    // mode. A configured single-user mode retries as multi-user,
                                    // and any other mode retries as single-user. A failed retry is
                                    // logged and rethrown, and the per-order catch records it as a
                                    // failed bill.
                                    if (sessionException.Message == "The QuickBooks company data file is currently open in a mode other than the one specified by your application.")
                                    {
                                        try
                                        {
                                            if (objAccountingSoftwareDTO.CompanyFileMode == (int)QBFileMode.qbFileOpenSingleUser)
                                            {
                                                this.ticket = this.rp.BeginSession(objAccountingSoftwareDTO.CompanyFileName, QBFileMode.qbFileOpenMultiUser);
                                            }
                                            else
                                            {
                                                this.ticket = this.rp.BeginSession(objAccountingSoftwareDTO.CompanyFileName, QBFileMode.qbFileOpenSingleUser);
                                            }
                                        }
                                        catch (Exception retryException)
                                        {
                                            m_Logger.Exception(retryException, true);
                                            throw retryException;
                                        }
                                    }
                                }
                            }
                            // The order JSON is converted twice: once into qbXML text for posting,
                            // and once into an object whose BillAdd due date goes to
                            // WalkBillAddRs. A null BillAdd passes null.
                            string strPostXML = serialization.ConvertObjectToXML<BillAddRq>(CommonUtility.convertJsonToObject<BillAddRq>(order.OrderPostDetail));
                            BillAddRq bill = CommonUtility.convertJsonToObject<BillAddRq>(order.OrderPostDetail);
                            string xMLResponse = this.PostDataToQuickBooks(objAccountingSoftwareDTO, strPostXML, this.ticket, out isWeightAddition);
                            // WalkBillAddRs turns the raw XML response into this order's result
                            // entry, so list keeps one entry per order in input order.
                            list.Add(this.WalkBillAddRs(xMLResponse, order.OrderID, OrdersToPost.ExpenseAndFeesSettings, order, qbSessionManager, isWeightAddition, bill.BillAdd?.DueDate));
                            list[list.Count - 1].IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                        }
                        catch (Exception postException)
                        {
                            // The failure entry carries the order ID, the consolidate type and
                            // strErrorMessage formatted with "Creating" and "Bill". The inner
                            // exception's message follows when it has one, otherwise the outer
                            // one.
                            item = new QBDOrderTransactionResponse();
                            item.OrderID = order.OrderID;
                            item.ConsolidateType = order.ConsolidateType;
                            if ((postException.InnerException != null) && (postException.InnerException.Message != null))
                            {
                                item.QBDTransactionMessage = string.Format(this.strErrorMessage, "Creating", "Bill") + postException.InnerException.Message;
                            }
                            else
                            {
                                item.QBDTransactionMessage = string.Format(this.strErrorMessage, "Creating", "Bill") + postException.Message;
                            }
                            list.Add(item);
                            list[list.Count - 1].IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                        }
                    }
                    // Success is reported once every order has been attempted, even if every bill
                    // failed. Per-order outcomes appear only in the list.
                    result.Add("0");
                    result.Add("Success");
                    result.Add(list);
                }
                else
                {
                    result.Add("1");
                    result.Add("Error");
                    // connectionmsg is returned once and then cleared, so a later call does not
                    // report a stale error.
                    if (this.connectionmsg != "")
                    {
                        result.Add(this.connectionmsg);
                        this.connectionmsg = "";
                    }
                    else
                    {
                        result.Add(this.strErrorConnecttoQB);
                    }
                }
            }
            catch (Exception connectException)
            {
                // An exception outside the per-order loop, such as during the name lookups or
                // creates, produces the error triple and is logged.
                result.Add("1");
                result.Add("Error");
                if (this.connectionmsg != "")
                {
                    result.Add(this.connectionmsg);
                    this.connectionmsg = "";
                }
                else
                {
                    result.Add(this.strErrorConnecttoQB);
                }
                m_Logger.Exception(connectException, true);
            }
            finally
            {
                // Both sessions are closed whether or not posting succeeded. Errors from closing
                // the request processor are ignored so that cleanup finishes, and the next call
                // opens a new one.
                this.DisconnectFromQuickBooks(qbSessionManager);
                if (this.rp != null)
                {
                    try
                    {
                        this.rp.EndSession(this.ticket);
                    }
                    catch (Exception)
                    {
                    }
                    try
                    {
                        this.rp.CloseConnection();
                    }
                    catch (Exception)
                    {
                    }
                    this.rp = null;
                }
            }
            return result;
        }
    }
}
