/*
 * Creates QuickBooks Desktop items from the item lines of each order in a post request and reports
 * an outcome for each item. CreateItem opens a session and, for each order, turns the JSON line
 * details into queued add requests. The kind of each request (non-inventory, other charge,
 * service, sales tax or inventory) comes from the effective item setting or from a fixed item
 * name. The requests go out in one batch per order, and each response is matched back to its line
 * by position. Inventory items that name a site then get their quantity posted to that site, and
 * any opened session is closed in the finally block.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using Interop.QBFC16;
using UnifyDTO;
using UnifyUtility;
using UnifyDTO.Request;
using UnifyDTO.Response;

#endregion

namespace UnifyAccounting
{
    internal partial class QBCommon : IAccounting
    {
        /// <summary>
        /// Returns an ArrayList read in groups of three: a code string ("0" or "1"), a status word
        /// ("Success" or "Error"), then a payload. A completed run ends with "0", "Success" and the
        /// list of QBDItemResponse entries, and each order that failed as a whole adds its own "1",
        /// "Error", message group before that. For example, if the first of two orders has JSON
        /// that cannot be read, the result is "1", "Error", message, "0", "Success", list. A failed
        /// connection gives a single error group.
        /// </summary>
        public override ArrayList CreateItem(QBDPostRequest request, AccountingSoftwareDTO objAccountingSoftwareDTO)
        {
            List<QBDItemResponse> lstQBDOrderTransactionResponse = null;
            // Maps the position of each queued request in the current order's message set to its
            // item kind. The response loop reads it back as dic[i] for the i-th response, and it
            // is emptied after each order.
            Dictionary<Int32, String> dic = new Dictionary<int, string>();
            // This list and the next run parallel to the keys of dic. Entry i holds the Unify name
            // and store primary key of the line whose request sits at position i, so both grow
            // only when a request is fully queued.
            List<String> strItemNameComeFromUnify = null;
            List<string> objStoreItemPrimaryKey = null;
            ArrayList objArrarayList = null;
            // Position the next queued request will take; it goes back to 0 at the end of every
            // order.
            var itemIndex = 0;
            IMsgSetResponse responseSet = null;
            IResponse itemResponse = null;
            QBDItemResponse objQBDOrderTransactionResponse = null;
            // Declared outside the try so the finally block can reach it and disconnect.
            QBSessionManager QBsessionManager = null;
            try
            {
                // Created before anything can throw, so the outer catch always has a list to
                // append its error group to.
                objArrarayList = new ArrayList();
                QBsessionManager = this.ConnectToQuickBooks(objAccountingSoftwareDTO);

                // A null session means the connection failed; the else branch at the end reports
                // it instead of building any requests.
                if (QBsessionManager != null)
                {
                    strItemNameComeFromUnify = new List<String>();
                    objStoreItemPrimaryKey = new List<string>();

                    IMsgSetRequest requestMessageSet = null;
                    // One message set, built for the company file's base version, serves every
                    // order and is cleared after each one.
                    requestMessageSet = this.GetLatestMessageSetRequestInterface(QBsessionManager, objAccountingSoftwareDTO.BaseVersion);
                    // With roeContinue, QuickBooks keeps processing later requests after one
                    // fails. Every queued add therefore gets its own response with its own status,
                    // and the loop over ResponseList relies on this.
                    requestMessageSet.Attributes.OnError = ENRqOnError.roeContinue;
                    // A single result list gathers entries across all orders and becomes the
                    // payload of the final success group.
                    lstQBDOrderTransactionResponse = new List<QBDItemResponse>();
                    // Each order is built, sent and answered on its own. An exception inside one
                    // order is caught per order, so the orders after it still run.
                    foreach(OrderPostRequest itemPostRequest in request.TransactionToCreate)
                    {
                        try
                        {
                            // An empty list keeps every later ItemInventory lookup from failing on
                            // null; with no entries, every lookup falls back to the line's own
                            // fields.
                            if(itemPostRequest.ItemInventory == null)
                            {
                                itemPostRequest.ItemInventory = new List<OrderInventoryItem>();
                            }
                            // OrderPostDetail holds this order's item lines as JSON. If it cannot
                            // be converted, the per-order catch adds an error group and the whole
                            // order is skipped.
                            List<CreateItemDetail> lstitemDetails = CommonUtility.convertJsonToObject<List<CreateItemDetail>>(itemPostRequest.OrderPostDetail);
                            foreach(CreateItemDetail itemlist in lstitemDetails)
                            {
                                try
                                {

                                    // The effective setting is the request-wide ItemSetting,
                                    // unless the first ItemInventory entry whose ItemFullName is
                                    // exactly the same (case-sensitive) has its own
                                    // CreateItemPreferredSetting. For example, an entry for "Mug"
                                    // whose preferred type is Service makes a "Mug" line a service
                                    // item even when the request-wide type is Inventory.
                                    ItemPostSetting Tracking = request.ItemSetting;
                                    if( itemPostRequest.ItemInventory.Where(dto => dto.ItemFullName == itemlist.ItemFullName).ToList().Count > 0 && itemPostRequest.ItemInventory.Where(dto => dto.ItemFullName == itemlist.ItemFullName).ToList()[0].CreateItemPreferredSetting != null)
                                    {
                                        Tracking = itemPostRequest.ItemInventory.Where(dto => dto.ItemFullName == itemlist.ItemFullName).ToList()[0].CreateItemPreferredSetting;
                                    }

                                    // Branches are tried in order and the first match wins. The
                                    // four fixed names and groupadjustmentitemname force a
                                    // non-inventory item whatever the product type. Product types
                                    // are compared after Trim and are case-sensitive, so a type
                                    // such as "inventory" matches no branch; that line queues
                                    // nothing, gets no entry and is left out of the result.
                                    if(Tracking.QBProductType.ToString().Trim().Equals("Non-Inventory") || itemlist.ItemFullName == groupadjustmentitemname ||
                                        itemlist.ItemFullName == "Gift Certificates" || itemlist.ItemFullName == "Giftwrap Charges" 
                                        || itemlist.ItemFullName == "Store Credit" || itemlist.ItemFullName == "Other Charges")
                                    {
                                        // Appending puts the request into the message set at once;
                                        // every SetValue below fills in that queued request.
                                        IItemNonInventoryAdd itemNonInventoryAdd = requestMessageSet.AppendItemNonInventoryAddRq();
                                        // Left keeps at most 31 characters for every item name.
                                        itemNonInventoryAdd.Name.SetValue(Left(itemlist.ItemFullName, 31));
                                        // When both the income and the expense account have text
                                        // after trimming, the item uses the sales-and-purchase
                                        // form with separate sales and purchase data. Otherwise it
                                        // uses the single-price sales-or-purchase form.
                                        if(UtilityFunctions.ToStr(Tracking.IncomeAccount).Trim() != "" && UtilityFunctions.ToStr(Tracking.ExpenseAccount).Trim() != "")
                                        {
                                            itemNonInventoryAdd.ORSalesPurchase.SalesAndPurchase.SalesPrice.SetValue(UtilityFunctions.ToDouble(itemlist.Rate));
                                            // Each field prefers the matching ItemInventory entry
                                            // and falls back to the line's own value, and it stays
                                            // unset when neither has text. For cost and purchase
                                            // description, the entry's value must also be
                                            // non-blank after trimming.
                                            if(itemPostRequest.ItemInventory.Where(dto => dto.ItemFullName == itemlist.ItemFullName).ToList().Count > 0 && UtilityFunctions.ToStr(itemPostRequest.ItemInventory.Where(dto => dto.ItemFullName == itemlist.ItemFullName).ToList()[0].ItemDescription).Length > 0)
                                                itemNonInventoryAdd.ORSalesPurchase.SalesAndPurchase.SalesDesc.SetValue(UtilityFunctions.ToStr(itemPostRequest.ItemInventory.Where(dto => dto.ItemFullName == itemlist.ItemFullName).ToList()[0].ItemDescription));
                                            else if(UtilityFunctions.ToStr(itemlist.ItemDescription) != "")
                                                itemNonInventoryAdd.ORSalesPurchase.SalesAndPurchase.SalesDesc.SetValue(UtilityFunctions.ToStr(itemlist.ItemDescription));

                                            if(itemPostRequest.ItemInventory.Where(dto => dto.ItemFullName == itemlist.ItemFullName).ToList().Count > 0 && UtilityFunctions.ToStr(itemPostRequest.ItemInventory.Where(dto => dto.ItemFullName == itemlist.ItemFullName).ToList()[0].ItemCostPrice).Length > 0 && itemPostRequest.ItemInventory.Where(dto => dto.ItemFullName == itemlist.ItemFullName).ToList()[0].ItemCostPrice.Trim() != "")
                                                itemNonInventoryAdd.ORSalesPurchase.SalesAndPurchase.PurchaseCost.SetValue(UtilityFunctions.ToDouble(itemPostRequest.ItemInventory.Where(dto => dto.ItemFullName == itemlist.ItemFullName).ToList()[0].ItemCostPrice));
                                            else if(UtilityFunctions.ToStr(itemlist.Cost) != "")
                                                itemNonInventoryAdd.ORSalesPurchase.SalesAndPurchase.PurchaseCost.SetValue(UtilityFunctions.ToDouble(itemlist.Cost));

                                            if(itemPostRequest.ItemInventory.Where(dto => dto.ItemFullName == itemlist.ItemFullName).ToList().Count > 0 && UtilityFunctions.ToStr(itemPostRequest.ItemInventory.Where(dto => dto.ItemFullName == itemlist.ItemFullName).ToList()[0].ItemPurchaseDescription).Length > 0 && itemPostRequest.ItemInventory.Where(dto => dto.ItemFullName == itemlist.ItemFullName).ToList()[0].ItemPurchaseDescription.Trim() != "")
                                                itemNonInventoryAdd.ORSalesPurchase.SalesAndPurchase.PurchaseDesc.SetValue(UtilityFunctions.ToStr(itemPostRequest.ItemInventory.Where(dto => dto.ItemFullName == itemlist.ItemFullName).ToList()[0].ItemPurchaseDescription));
                                            else if(UtilityFunctions.ToStr(itemlist.ItemPurchaseDescription) != "")
                                                itemNonInventoryAdd.ORSalesPurchase.SalesAndPurchase.PurchaseDesc.SetValue(UtilityFunctions.ToStr(itemlist.ItemPurchaseDescription));

                                            // Both checks pass whenever the outer test passed, so
                                            // this form always gets both an expense and an income
                                            // account ref.
                                            if(UtilityFunctions.ToStr(Tracking.ExpenseAccount) != "")
                                                itemNonInventoryAdd.ORSalesPurchase.SalesAndPurchase.ExpenseAccountRef.ListID.SetValue(Tracking.ExpenseAccount);

                                            if(UtilityFunctions.ToStr(Tracking.IncomeAccount) != "")
                                                itemNonInventoryAdd.ORSalesPurchase.SalesAndPurchase.IncomeAccountRef.ListID.SetValue(Tracking.IncomeAccount);
                                        }
                                        else 
                                        {
                                            // This form has only one account slot. ExpenseAccount
                                            // is written first and IncomeAccount second, so when
                                            // both have text the income account is the one kept.
                                            // Whitespace-only text passes these untrimmed checks
                                            // even though it failed the trimmed outer test.
                                            itemNonInventoryAdd.ORSalesPurchase.SalesOrPurchase.ORPrice.Price.SetValue(UtilityFunctions.ToDouble(itemlist.Rate));
                                            if(itemPostRequest.ItemInventory.Where(dto => dto.ItemFullName == itemlist.ItemFullName).ToList().Count > 0 && UtilityFunctions.ToStr(itemPostRequest.ItemInventory.Where(dto => dto.ItemFullName == itemlist.ItemFullName).ToList()[0].ItemDescription).Length > 0)
                                                itemNonInventoryAdd.ORSalesPurchase.SalesOrPurchase.Desc.SetValue(UtilityFunctions.ToStr(itemPostRequest.ItemInventory.Where(dto => dto.ItemFullName == itemlist.ItemFullName).ToList()[0].ItemDescription));
                                            else if(UtilityFunctions.ToStr(itemlist.ItemDescription) != "")
                                                itemNonInventoryAdd.ORSalesPurchase.SalesOrPurchase.Desc.SetValue(UtilityFunctions.ToStr(itemlist.ItemDescription));

                                            if(UtilityFunctions.ToStr(Tracking.ExpenseAccount) != "")
                                                itemNonInventoryAdd.ORSalesPurchase.SalesOrPurchase.AccountRef.ListID.SetValue(Tracking.ExpenseAccount);

                                            if(UtilityFunctions.ToStr(Tracking.IncomeAccount) != "")
                                                itemNonInventoryAdd.ORSalesPurchase.SalesOrPurchase.AccountRef.ListID.SetValue(Tracking.IncomeAccount);
                                        }
                                        // The sales tax code is set by full name: "Tax" when
                                        // IsTaxable converts to true, "Non" otherwise.
                                        if(UtilityFunctions.ToBoolean(Tracking.IsTaxable))
                                        {
                                            itemNonInventoryAdd.SalesTaxCodeRef.FullName.SetValue("Tax");
                                        }
                                        else
                                        {
                                            itemNonInventoryAdd.SalesTaxCodeRef.FullName.SetValue("Non");
                                        }
                                        // The map key is the item's position among the order's
                                        // queued requests. It is recorded only after the add
                                        // request has been queued, so failed lines get no key.
                                        dic.Add(itemIndex, "Non-Inventory");
                                        // These adds follow dic.Add for the same line, keeping
                                        // both lists aligned with the response positions.
                                        strItemNameComeFromUnify.Add(itemlist.ItemNameComeFromUnify);
                                        objStoreItemPrimaryKey.Add(itemlist.StoreItemPrimaryKey);
                                    }
                                    else if(Tracking.QBProductType.ToString().Trim().Equals("Other Charge") || itemlist.ItemFullName == "Shipping Charge" || itemlist.ItemFullName == "Online Shipping Income")
                                    {
                                        // Other-charge items set only the name, tax code, rate and
                                        // accounts, with no descriptions or cost. They choose
                                        // between the two price forms by the same trimmed account
                                        // test as non-inventory items.
                                        IItemOtherChargeAdd itemOtherChargeAdd = requestMessageSet.AppendItemOtherChargeAddRq();
                                        itemOtherChargeAdd.Name.SetValue(Left(itemlist.ItemFullName, 31));

                                        if(UtilityFunctions.ToBoolean(Tracking.IsTaxable))
                                        {
                                            itemOtherChargeAdd.SalesTaxCodeRef.FullName.SetValue("Tax");
                                        }
                                        else
                                        {
                                            itemOtherChargeAdd.SalesTaxCodeRef.FullName.SetValue("Non");
                                        }

                                        if(UtilityFunctions.ToStr(Tracking.IncomeAccount).Trim() != "" && UtilityFunctions.ToStr(Tracking.ExpenseAccount).Trim() != "")
                                        {
                                            itemOtherChargeAdd.ORSalesPurchase.SalesAndPurchase.SalesPrice.SetValue(UtilityFunctions.ToDouble(itemlist.Rate));
                                            if(UtilityFunctions.ToStr(Tracking.ExpenseAccount) != "")
                                                itemOtherChargeAdd.ORSalesPurchase.SalesAndPurchase.ExpenseAccountRef.ListID.SetValue(Tracking.ExpenseAccount);

                                            if(UtilityFunctions.ToStr(Tracking.IncomeAccount) != "")
                                                itemOtherChargeAdd.ORSalesPurchase.SalesAndPurchase.IncomeAccountRef.ListID.SetValue(Tracking.IncomeAccount);
                                        }
                                        else
                                        {
                                            itemOtherChargeAdd.ORSalesPurchase.SalesOrPurchase.ORPrice.Price.SetValue(UtilityFunctions.ToDouble(itemlist.Rate));
                                            if(UtilityFunctions.ToStr(Tracking.ExpenseAccount) != "")
                                                itemOtherChargeAdd.ORSalesPurchase.SalesOrPurchase.AccountRef.ListID.SetValue(Tracking.ExpenseAccount);

                                            if(UtilityFunctions.ToStr(Tracking.IncomeAccount) != "")
                                                itemOtherChargeAdd.ORSalesPurchase.SalesOrPurchase.AccountRef.ListID.SetValue(Tracking.IncomeAccount);
                                        }

                                        dic.Add(itemIndex, "Other Charge");
                                        strItemNameComeFromUnify.Add(itemlist.ItemNameComeFromUnify);
                                        objStoreItemPrimaryKey.Add(itemlist.StoreItemPrimaryKey);
                                    }

                                    else if(Tracking.QBProductType.ToString().Trim().Equals("Service"))
                                    {
                                        // Service items are built the same way as other-charge
                                        // items, but this branch is reached only by product type,
                                        // never by a fixed name.
                                        IItemServiceAdd itemServiceAdd = requestMessageSet.AppendItemServiceAddRq();
                                        itemServiceAdd.Name.SetValue(Left(itemlist.ItemFullName, 31));

                                        if(UtilityFunctions.ToBoolean(Tracking.IsTaxable))
                                        {
                                            itemServiceAdd.SalesTaxCodeRef.FullName.SetValue("Tax");
                                        }
                                        else
                                        {
                                            itemServiceAdd.SalesTaxCodeRef.FullName.SetValue("Non");
                                        }

                                        if(UtilityFunctions.ToStr(Tracking.IncomeAccount).Trim() != "" && UtilityFunctions.ToStr(Tracking.ExpenseAccount).Trim() != "")
                                        {
                                            itemServiceAdd.ORSalesPurchase.SalesAndPurchase.SalesPrice.SetValue(UtilityFunctions.ToDouble(itemlist.Rate));
                                            if(UtilityFunctions.ToStr(Tracking.ExpenseAccount) != "")
                                                itemServiceAdd.ORSalesPurchase.SalesAndPurchase.ExpenseAccountRef.ListID.SetValue(Tracking.ExpenseAccount);

                                            if(UtilityFunctions.ToStr(Tracking.IncomeAccount) != "")
                                                itemServiceAdd.ORSalesPurchase.SalesAndPurchase.IncomeAccountRef.ListID.SetValue(Tracking.IncomeAccount);
                                        }
                                        else
                                        {
                                            itemServiceAdd.ORSalesPurchase.SalesOrPurchase.ORPrice.Price.SetValue(UtilityFunctions.ToDouble(itemlist.Rate));
                                            if(UtilityFunctions.ToStr(Tracking.ExpenseAccount) != "")
                                                itemServiceAdd.ORSalesPurchase.SalesOrPurchase.AccountRef.ListID.SetValue(Tracking.ExpenseAccount);

                                            if(UtilityFunctions.ToStr(Tracking.IncomeAccount) != "")
                                                itemServiceAdd.ORSalesPurchase.SalesOrPurchase.AccountRef.ListID.SetValue(Tracking.IncomeAccount);
                                        }

                                        dic.Add(itemIndex, "Service");
                                        strItemNameComeFromUnify.Add(itemlist.ItemNameComeFromUnify);
                                        objStoreItemPrimaryKey.Add(itemlist.StoreItemPrimaryKey);
                                    }


                                    else if(Tracking.QBProductType.ToString().Trim().Equals("Sales Tax Item"))
                                    {
                                        // Sales tax items set only the name and the tax vendor,
                                        // referenced by full name from VendorName. No tax code,
                                        // rate or account is set.
                                        IItemSalesTaxAdd itemSalesTaxAdd = requestMessageSet.AppendItemSalesTaxAddRq();
                                        itemSalesTaxAdd.Name.SetValue(Left(itemlist.ItemFullName, 31));
                                        itemSalesTaxAdd.TaxVendorRef.FullName.SetValue(itemlist.VendorName);
                                        dic.Add(itemIndex, "Sales Tax Item");
                                        strItemNameComeFromUnify.Add(itemlist.ItemNameComeFromUnify);
                                        objStoreItemPrimaryKey.Add(itemlist.StoreItemPrimaryKey);
                                    }

                                    else if(Tracking.QBProductType.ToString().Trim().Equals("Inventory"))
                                    {
                                        // Inventory items take their sales price from Rate and set
                                        // the asset, COGS and income accounts separately; the COGS
                                        // account comes from ExpenseAccount.
                                        IItemInventoryAdd itemInventoryAdd = requestMessageSet.AppendItemInventoryAddRq();
                                        itemInventoryAdd.Name.SetValue(Left(itemlist.ItemFullName, 31));
                                        itemInventoryAdd.SalesPrice.SetValue(UtilityFunctions.ToDouble(itemlist.Rate));
                                        // When the order has an ItemInventory entry for this name,
                                        // quantity, descriptions and cost prefer that entry.
                                        // Otherwise they come only from the line.
                                        if(itemPostRequest.ItemInventory.Where(dto => dto.ItemFullName == itemlist.ItemFullName).ToList().Count > 0)
                                        {

                                            // Quantity on hand is set at creation only when
                                            // InventorySiteId is exactly the empty string. Any
                                            // other value, null included, leaves it unset here,
                                            // and the quantity is posted to that site after a
                                            // successful add.
                                            if(itemlist.InventorySiteId == "")
                                            {
                                                itemInventoryAdd.QuantityOnHand.SetValue(UtilityFunctions.ToDouble(itemPostRequest.ItemInventory.Where(dto => dto.ItemFullName == itemlist.ItemFullName).ToList()[0].StoreQuantity));
                                            }
                                            if(itemPostRequest.ItemInventory.Where(dto => dto.ItemFullName == itemlist.ItemFullName).ToList().Count > 0 && UtilityFunctions.ToStr(itemPostRequest.ItemInventory.Where(dto => dto.ItemFullName == itemlist.ItemFullName).ToList()[0].ItemDescription).Length > 0)
                                                itemInventoryAdd.SalesDesc.SetValue(UtilityFunctions.ToStr(itemPostRequest.ItemInventory.Where(dto => dto.ItemFullName == itemlist.ItemFullName).ToList()[0].ItemDescription));
                                            else if(UtilityFunctions.ToStr(itemlist.ItemDescription) != "")
                                                itemInventoryAdd.SalesDesc.SetValue(UtilityFunctions.ToStr(itemlist.ItemDescription));

                                            if(itemPostRequest.ItemInventory.Where(dto => dto.ItemFullName == itemlist.ItemFullName).ToList().Count > 0 && UtilityFunctions.ToStr(itemPostRequest.ItemInventory.Where(dto => dto.ItemFullName == itemlist.ItemFullName).ToList()[0].ItemCostPrice).Length > 0 && itemPostRequest.ItemInventory.Where(dto => dto.ItemFullName == itemlist.ItemFullName).ToList()[0].ItemCostPrice.Trim() != "")
                                                itemInventoryAdd.PurchaseCost.SetValue(UtilityFunctions.ToDouble(itemPostRequest.ItemInventory.Where(dto => dto.ItemFullName == itemlist.ItemFullName).ToList()[0].ItemCostPrice));
                                            else if(UtilityFunctions.ToStr(itemlist.Cost) != "")
                                                itemInventoryAdd.PurchaseCost.SetValue(UtilityFunctions.ToDouble(itemlist.Cost));

                                            if(itemPostRequest.ItemInventory.Where(dto => dto.ItemFullName == itemlist.ItemFullName).ToList().Count > 0 && UtilityFunctions.ToStr(itemPostRequest.ItemInventory.Where(dto => dto.ItemFullName == itemlist.ItemFullName).ToList()[0].ItemPurchaseDescription).Length > 0 && itemPostRequest.ItemInventory.Where(dto => dto.ItemFullName == itemlist.ItemFullName).ToList()[0].ItemPurchaseDescription.Trim() != "")
                                                itemInventoryAdd.PurchaseDesc.SetValue(UtilityFunctions.ToStr(itemPostRequest.ItemInventory.Where(dto => dto.ItemFullName == itemlist.ItemFullName).ToList()[0].ItemPurchaseDescription));
                                            else if(UtilityFunctions.ToStr(itemlist.ItemPurchaseDescription) != "")
                                                itemInventoryAdd.PurchaseDesc.SetValue(UtilityFunctions.ToStr(itemlist.ItemPurchaseDescription));
                                        }
                                        else
                                        {
                                            // With no ItemInventory entry, the quantity and
                                            // descriptions come straight from the line.
                                            if(itemlist.InventorySiteId == "")
                                            {
                                                itemInventoryAdd.QuantityOnHand.SetValue(UtilityFunctions.ToDouble(itemlist.Quantity));
                                            }
                                            // PurchaseCost starts from Rate and is overwritten
                                            // when Cost has text. For example, Rate 10 with Cost
                                            // "6" gives 6, and Rate 10 with an empty Cost stays
                                            // 10.
                                            itemInventoryAdd.PurchaseCost.SetValue(UtilityFunctions.ToDouble(itemlist.Rate));
                                            if(UtilityFunctions.ToStr(itemlist.Cost) != "")
                                                itemInventoryAdd.PurchaseCost.SetValue(UtilityFunctions.ToDouble(itemlist.Cost));

                                            if(UtilityFunctions.ToStr(itemlist.ItemDescription) != "")
                                                itemInventoryAdd.SalesDesc.SetValue(UtilityFunctions.ToStr(itemlist.ItemDescription));

                                            if(UtilityFunctions.ToStr(itemlist.ItemPurchaseDescription) != "")
                                                itemInventoryAdd.PurchaseDesc.SetValue(UtilityFunctions.ToStr(itemlist.ItemPurchaseDescription));
                                        }
                                        // Each account ref is set only when the setting has text;
                                        // an empty account leaves that ref unset.
                                        if(UtilityFunctions.ToStr(Tracking.AssetAccountId) != "")
                                        {
                                            itemInventoryAdd.AssetAccountRef.ListID.SetValue(Tracking.AssetAccountId);
                                        }

                                        if(UtilityFunctions.ToStr(Tracking.ExpenseAccount) != "")
                                        {
                                            itemInventoryAdd.COGSAccountRef.ListID.SetValue(Tracking.ExpenseAccount);
                                        }

                                        if(UtilityFunctions.ToStr(Tracking.IncomeAccount) != "")
                                        {
                                            itemInventoryAdd.IncomeAccountRef.ListID.SetValue(Tracking.IncomeAccount);
                                        }
                                        if(UtilityFunctions.ToBoolean(Tracking.IsTaxable))
                                        {
                                            itemInventoryAdd.SalesTaxCodeRef.FullName.SetValue("Tax");
                                        }
                                        else
                                        {
                                            itemInventoryAdd.SalesTaxCodeRef.FullName.SetValue("Non");
                                        }
                                        dic.Add(itemIndex, "Inventory");
                                        strItemNameComeFromUnify.Add(itemlist.ItemNameComeFromUnify);
                                        objStoreItemPrimaryKey.Add(itemlist.StoreItemPrimaryKey);
                                    }
                                    // The counter is the number of add requests queued, so it stays
                                    // in step with the message set when a line matches no branch.
                                    itemIndex = dic.Count;
                                }
                                catch(System.Exception ex)
                                {
                                    // A line that throws while being built gets a failed entry at
                                    // once, with the exception text, its Unify name and its
                                    // primary key. It gets no dic key, and the loop goes on with
                                    // the next line.
                                    m_Logger.Exception(ex, true);
                                    objQBDOrderTransactionResponse = new QBDItemResponse();
                                    objQBDOrderTransactionResponse.FullName = itemlist.ItemFullName;
                                    objQBDOrderTransactionResponse.Status = false;
                                    objQBDOrderTransactionResponse.Message = ex.Message;
                                    objQBDOrderTransactionResponse.ItemNameComeFromUnify = itemlist.ItemNameComeFromUnify;
                                    objQBDOrderTransactionResponse.StoreItemPrimaryKey = itemlist.StoreItemPrimaryKey;
                                    lstQBDOrderTransactionResponse.Add(objQBDOrderTransactionResponse);
                                }
                            }
                            // The batch is sent only when at least one add was recorded; an order
                            // with no recorded lines sends nothing and reads no responses.
                            if(dic.Count > 0)
                            {
                                // DoRequests sends the whole message set in one call, and the
                                // responses come back in request order. Response i therefore
                                // belongs to dic key i and to entry i of both parallel lists.
                                responseSet = QBsessionManager.DoRequests(requestMessageSet);
                                if(responseSet != null && responseSet.ResponseList != null)
                                {
                                    for(int i = 0; i < responseSet.ResponseList.Count; i++)
                                    {
                                        try
                                        {
                                            itemResponse = responseSet.ResponseList.GetAt(i);
                                            // Only a status code of 0 counts as success; any other
                                            // code becomes a failed entry carrying the
                                            // StatusMessage that QuickBooks returned.
                                            if(UtilityFunctions.ToInt(itemResponse.StatusCode) == 0)
                                            {
                                                double Temporary = 0;
                                                // dic is passed by ref, so dic[i] below reads the
                                                // map as the call leaves it. The new entry is last
                                                // in the list, which is why the following lines
                                                // address it as Count - 1.
                                                lstQBDOrderTransactionResponse.Add(ParseMissingCreateItemResponse(ref dic, i, itemResponse, Temporary));
                                                lstQBDOrderTransactionResponse[lstQBDOrderTransactionResponse.Count - 1].Status = true;
                                                lstQBDOrderTransactionResponse[lstQBDOrderTransactionResponse.Count - 1].ItemNameComeFromUnify = strItemNameComeFromUnify[i];
                                                lstQBDOrderTransactionResponse[lstQBDOrderTransactionResponse.Count - 1].StoreItemPrimaryKey = objStoreItemPrimaryKey[i];
                                                // ProfileID comes from the first line with the same
                                                // store primary key; if no line has that key, it
                                                // stays as parsed.
                                                if(lstitemDetails.Where(dto => dto.StoreItemPrimaryKey == objStoreItemPrimaryKey[i]).Any())
                                                {
                                                    lstQBDOrderTransactionResponse[lstQBDOrderTransactionResponse.Count - 1].ProfileID = lstitemDetails.Where(dto => dto.StoreItemPrimaryKey == objStoreItemPrimaryKey[i]).ToList()[0].ProfileID;
                                                }

                                                // Any exception in this site step is dropped without
                                                // logging. The entry stays a success, keeping
                                                // whatever was written to it before the throw.
                                                try
                                                {
                                                    // The line is found again by the FullName on the new
                                                    // entry, compared exactly with each ItemFullName.
                                                    var temp = lstitemDetails.Where(dto => dto.ItemFullName == lstQBDOrderTransactionResponse[lstQBDOrderTransactionResponse.Count - 1].FullName).ToList();
                                                    // Only inventory items whose line names a site get a
                                                    // site quantity; ToUpper makes the kind check
                                                    // case-insensitive.
                                                    if(dic[i].ToUpper() == "INVENTORY" && temp != null && temp.Count > 0 && temp[0].InventorySiteId != "")
                                                    {
                                                        String InventorySiteId = UtilityFunctions.ToStr(temp[0].InventorySiteId);
                                                        String BinLocation = UtilityFunctions.ToStr(temp[0].BinLocation);
                                                        // The effective setting is worked out again by the
                                                        // same rule used when the request was built, because
                                                        // the earlier Tracking belongs to the line loop.
                                                        ItemPostSetting Tracking = request.ItemSetting;
                                                        if(itemPostRequest.ItemInventory.Where(dto => dto.ItemFullName == temp[0].ItemFullName).ToList().Count > 0 && itemPostRequest.ItemInventory.Where(dto => dto.ItemFullName == temp[0].ItemFullName).ToList()[0].CreateItemPreferredSetting != null)
                                                        {
                                                            Tracking = itemPostRequest.ItemInventory.Where(dto => dto.ItemFullName == temp[0].ItemFullName).ToList()[0].CreateItemPreferredSetting;
                                                        }

                                                        String Message = lstQBDOrderTransactionResponse[lstQBDOrderTransactionResponse.Count - 1].Message;
                                                        // The site quantity is the ItemInventory entry's
                                                        // StoreQuantity when an entry exists, otherwise the
                                                        // line's Quantity. This is the same choice that sets
                                                        // QuantityOnHand when no site is given.
                                                        if(itemPostRequest.ItemInventory.Where(dto => dto.ItemFullName == temp[0].ItemFullName).ToList().Count > 0)
                                                        {
                                                            // UpdateQtyInInventorySite uses the same open
                                                            // session and writes its outcome into Message by
                                                            // ref. That text then replaces the entry's message.
                                                            this.UpdateQtyInInventorySite(Tracking, QBsessionManager, lstQBDOrderTransactionResponse[lstQBDOrderTransactionResponse.Count - 1].ListID, InventorySiteId, UtilityFunctions.ToDouble(itemPostRequest.ItemInventory.Where(dto => dto.ItemFullName == temp[0].ItemFullName).ToList()[0].StoreQuantity), BinLocation, ref Message);
                                                        }
                                                        else
                                                        {
                                                            this.UpdateQtyInInventorySite(Tracking, QBsessionManager, lstQBDOrderTransactionResponse[lstQBDOrderTransactionResponse.Count - 1].ListID, InventorySiteId, UtilityFunctions.ToDouble(temp[0].Quantity), BinLocation, ref Message);
                                                        }
                                                        lstQBDOrderTransactionResponse[lstQBDOrderTransactionResponse.Count - 1].Message = Message;

                                                        List<String> list = new List<String>();
                                                        list.Add(lstQBDOrderTransactionResponse[lstQBDOrderTransactionResponse.Count - 1].ListID);
                                                        // GetInventorySiteDetails gets only this item's
                                                        // ListID and returns a list that replaces
                                                        // lstQBDOrderTransactionResponse. Every later Count
                                                        // - 1 read and the final payload use the returned
                                                        // list.
                                                        lstQBDOrderTransactionResponse = GetInventorySiteDetails(QBsessionManager, objAccountingSoftwareDTO, list, lstQBDOrderTransactionResponse);
                                                        list = null;
                                                    }
                                                }
                                                catch(System.Exception)
                                                {

                                                }

                                            }
                                            else
                                            {
                                                // Failed entries are appended just like success
                                                // entries, so the Count - 1 writes below reach the
                                                // entry just added.
                                                objQBDOrderTransactionResponse = new QBDItemResponse();
                                                // The failed item's name is taken from the order
                                                // line whose request is at this position.
                                                objQBDOrderTransactionResponse.FullName = lstitemDetails.Where(dto => dto.StoreItemPrimaryKey == objStoreItemPrimaryKey[i]).ToList()[0].ItemFullName;
                                                objQBDOrderTransactionResponse.Status = false;
                                                objQBDOrderTransactionResponse.Message = itemResponse.StatusMessage;
                                                lstQBDOrderTransactionResponse.Add(objQBDOrderTransactionResponse);
                                                lstQBDOrderTransactionResponse[lstQBDOrderTransactionResponse.Count - 1].ItemNameComeFromUnify = strItemNameComeFromUnify[i];
                                                lstQBDOrderTransactionResponse[lstQBDOrderTransactionResponse.Count - 1].StoreItemPrimaryKey = objStoreItemPrimaryKey[i];

                                            }
                                        }
                                        catch(System.Exception ex)
                                        {
                                            // An exception while handling response i is logged and
                                            // turned into a failed entry for that position, and
                                            // the loop moves on to response i + 1.
                                            m_Logger.Exception(ex, true);
                                            objQBDOrderTransactionResponse = new QBDItemResponse();
                                            objQBDOrderTransactionResponse.FullName = lstitemDetails.Where(dto => dto.StoreItemPrimaryKey == objStoreItemPrimaryKey[i]).ToList()[0].ItemFullName;
                                            objQBDOrderTransactionResponse.Status = false;
                                            objQBDOrderTransactionResponse.Message = ex.Message;
                                            lstQBDOrderTransactionResponse.Add(objQBDOrderTransactionResponse);
                                            lstQBDOrderTransactionResponse[lstQBDOrderTransactionResponse.Count - 1].ItemNameComeFromUnify = strItemNameComeFromUnify[i];
                                            lstQBDOrderTransactionResponse[lstQBDOrderTransactionResponse.Count - 1].StoreItemPrimaryKey = objStoreItemPrimaryKey[i];
                                        }
                                    }
                                }
                            }
                        }
                        catch(System.Exception ex)
                        {
                            // An exception that escapes line and response handling ends only this
                            // order. It adds an error group to the result, and the clearing below
                            // still runs before the next order.
                            m_Logger.Exception(ex, true);
                            objArrarayList.Add("1");
                            objArrarayList.Add("Error");
                            objArrarayList.Add(UtilityFunctions.ToStr(ex.Message));
                        }
                        // Each order's adds go out once and its responses are matched by position
                        // to its own requests, so the set and the position lists start anew.
                        requestMessageSet.ClearRequests();
                        dic.Clear();
                        strItemNameComeFromUnify.Clear();
                        objStoreItemPrimaryKey.Clear();
                        itemIndex = 0;
                    }
                    // The success group is added once after all orders, even if every order failed
                    // or gave only failed entries. The outcome of each item is in its entry's
                    // Status.
                    objArrarayList.Add("0");
                    objArrarayList.Add("Success");
                    objArrarayList.Add(lstQBDOrderTransactionResponse);
                }
                else
                {
                    // No session: a single error group whose message is connectionmsg when it has
                    // text, and strErrorConnecttoQB otherwise.
                    objArrarayList.Add("1");
                    objArrarayList.Add("Error");
                    if (connectionmsg != "")
                    {
                        objArrarayList.Add(connectionmsg);
                        // connectionmsg is shared state, so it is emptied after use and a later
                        // failed call does not report this message again.
                        connectionmsg = "";
                    }
                    else
                    {
                        objArrarayList.Add(strErrorConnecttoQB);
                    }
                }
            }
            catch(System.Exception ex)
            {
                objArrarayList.Add("1");
                objArrarayList.Add("Error");
                // An exception outside the per-order handling appends an error group after
                // whatever the list already holds, using the inner exception's message when there
                // is one.
                if(ex.InnerException != null && ex.InnerException.Message != null)
                {
                    objArrarayList.Add(ex.InnerException.Message);
                }
                else
                {
                    objArrarayList.Add(ex.Message);
                }
                m_Logger.Exception(ex, true);
            }
            finally
            {
                // Disconnect runs after success, error or exception alike, but only for a session
                // that was actually opened.
                if(QBsessionManager != null)
                {
                    this.DisconnectFromQuickBooks(QBsessionManager);
                }
            }
            return objArrarayList;
        }
    }
}
