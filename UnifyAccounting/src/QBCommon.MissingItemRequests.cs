/*
 * Builds one QuickBooks item-add request, using the QBFC interop, for the item named by obj.Key
 * and appends it to the shared ListQuerySet. Nothing is sent from here. The settings come from the
 * first order item whose full name matches the key; its preferred setting is used if it has one,
 * otherwise the general setting passed in. A chain of product-type and fixed-name tests picks one
 * of five item kinds. The kind chosen is then written into creatitemlist under count. Exceptions
 * pass straight to the caller.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Interop.QBFC16;
using UnifyUtility;

namespace UnifyAccounting
{
    partial class QBCommon : IAccounting
    {

        /// <summary>
        /// Appends at most one add request. If the product type matches none of the five branches
        /// and the name is not one of the fixed names, nothing is appended and creatitemlist is
        /// left as it was. rate becomes the price in every kind except the sales tax item. Quantity
        /// is read only for an inventory item that has no matching order item.
        /// </summary>
        private void CreateItemrequestForMissingItem(UnifyDTO.Request.ItemPostSetting objSettingsItem, List<UnifyDTO.Request.OrderInventoryItem> CreateItemList, KeyValuePair<string, UnifyDTO.Response.QBDItemResponse> obj, ref IMsgSetRequest ListQuerySet, double rate, double Quantity, ref Dictionary<int, string> creatitemlist, int count, string vendorName, string InventorySite, QBSessionManager qbsessionmanager)
        {
            // Stays null when CreateItemList is null or empty, or when no entry has a matching
            // name. The branches below check for null before they read descriptions, cost or
            // quantity from it.
            UnifyDTO.Request.OrderInventoryItem OrderInventoryItem = null;
            try
            {
                 
                UnifyDTO.Request.ItemPostSetting CreateItemSetting = objSettingsItem;
                if (CreateItemList != null && CreateItemList.Count > 0)
                {
                    // Linear scan with an exact, case-sensitive string comparison. If several
                    // entries share the name, only the first one is used.
                    for (int i = 0; i < CreateItemList.Count; i++)
                    {
                        if (CreateItemList[i].ItemFullName == obj.Key)
                        {
                           
                            OrderInventoryItem = CreateItemList[i];
                            break;
                        }
                    }
                }
                // A matching order item that has no preferred setting leaves the general
                // objSettingsItem in force. Its description and cost fields are still read below.
                if (OrderInventoryItem != null && OrderInventoryItem.CreateItemPreferredSetting != null)
                {
                    CreateItemSetting = OrderInventoryItem.CreateItemPreferredSetting;
                }

                // CreateItemSetting.QBProductType is read directly, so a setting must be in force
                // by this point. The tests run in order and the first match wins. For example,
                // "Gift Certificates" becomes a non-inventory item even if its product type is
                // "Inventory", and "Shipping Charge" is only reached if the product type is not
                // "Non-Inventory".
                if (CreateItemSetting.QBProductType.ToString().Trim() == "Non-Inventory" || obj.Key == this.groupadjustmentitemname || obj.Key == "Gift Certificates" || obj.Key == "Giftwrap Charges" || obj.Key == "Store Credit" || obj.Key == "Other Charges")
                {

                    IItemNonInventoryAdd itemAddDetailsForNonInv;


                    itemAddDetailsForNonInv = ListQuerySet.AppendItemNonInventoryAddRq();

                    // Item names of every type are cut to 31 characters. A name longer than its limit
                    // is created under the shortened name, so it will not equal obj.Key on later
                    // lookups.
                    itemAddDetailsForNonInv.Name.SetValue(Left(obj.Key, 31));
                    // When both accounts are non-blank after trimming, the SalesAndPurchase form
                    // is filled, which gives separate income and expense accounts. Otherwise the
                    // single-account SalesOrPurchase form is used. ORSalesPurchase is a choice
                    // element, so only one of the two forms is populated.
                    if (UnifyDTO.UtilityFunctions.ToStr(CreateItemSetting.IncomeAccount).Trim() != "" && UnifyDTO.UtilityFunctions.ToStr(CreateItemSetting.ExpenseAccount).Trim() != "")
                    {
                        
                        // Descriptions are cut to 4095 characters, and purchase cost is filled
                        // only from the matched order item. These extra fields are set only for
                        // non-inventory items.
                        itemAddDetailsForNonInv.ORSalesPurchase.SalesAndPurchase.SalesPrice.SetValue(UnifyDTO.UtilityFunctions.ToDouble(rate));
                        if (OrderInventoryItem != null && !string.IsNullOrWhiteSpace(OrderInventoryItem.ItemDescription))
                            itemAddDetailsForNonInv.ORSalesPurchase.SalesAndPurchase.SalesDesc.SetValue(Left(OrderInventoryItem.ItemDescription, 4095));
                        if (OrderInventoryItem != null && !string.IsNullOrWhiteSpace(OrderInventoryItem.ItemCostPrice))
                            itemAddDetailsForNonInv.ORSalesPurchase.SalesAndPurchase.PurchaseCost.SetValue(UnifyDTO.UtilityFunctions.ToDouble(OrderInventoryItem.ItemCostPrice));
                        if (OrderInventoryItem != null && !string.IsNullOrWhiteSpace(OrderInventoryItem.ItemPurchaseDescription))
                            itemAddDetailsForNonInv.ORSalesPurchase.SalesAndPurchase.PurchaseDesc.SetValue(Left(OrderInventoryItem.ItemPurchaseDescription, 4095));
                        if (CreateItemSetting != null && UnifyDTO.UtilityFunctions.ToStr(CreateItemSetting.ExpenseAccount) != "")
                        {
                            itemAddDetailsForNonInv.ORSalesPurchase.SalesAndPurchase.ExpenseAccountRef.ListID.SetValue(CreateItemSetting.ExpenseAccount);
                        }
                        if (CreateItemSetting != null && UnifyDTO.UtilityFunctions.ToStr(CreateItemSetting.IncomeAccount) != "")
                        {
                            itemAddDetailsForNonInv.ORSalesPurchase.SalesAndPurchase.IncomeAccountRef.ListID.SetValue(CreateItemSetting.IncomeAccount);
                        }
                        

                    }
                    else
                    {
                        
                        // In this form a single AccountRef is shared. If both account checks below
                        // pass, for instance when the expense account holds only whitespace, the
                        // income account is set second and replaces the expense one.
                        itemAddDetailsForNonInv.ORSalesPurchase.SalesOrPurchase.ORPrice.Price.SetValue(UnifyDTO.UtilityFunctions.ToDouble(rate));
                        if (OrderInventoryItem != null && !string.IsNullOrWhiteSpace(OrderInventoryItem.ItemDescription))
                            itemAddDetailsForNonInv.ORSalesPurchase.SalesOrPurchase.Desc.SetValue(Left(OrderInventoryItem.ItemDescription, 4095));
                        if (UnifyDTO.UtilityFunctions.ToStr(CreateItemSetting.ExpenseAccount) != "")
                        {
                            itemAddDetailsForNonInv.ORSalesPurchase.SalesOrPurchase.AccountRef.ListID.SetValue(CreateItemSetting.ExpenseAccount);
                        }
                        if (UnifyDTO.UtilityFunctions.ToStr(CreateItemSetting.IncomeAccount) != "")
                        {
                            itemAddDetailsForNonInv.ORSalesPurchase.SalesOrPurchase.AccountRef.ListID.SetValue(CreateItemSetting.IncomeAccount);
                        }
                      

                    }
                    // The tax code is referenced by full name, "Tax" for a taxable setting and
                    // "Non" otherwise. The same rule repeats in every item kind except the sales
                    // tax item.
                    if (UnifyDTO.UtilityFunctions.ToBoolean(CreateItemSetting.IsTaxable))
                    {
                       
                        itemAddDetailsForNonInv.SalesTaxCodeRef.FullName.SetValue("Tax");
                    }
                    else
                    {
                        itemAddDetailsForNonInv.SalesTaxCodeRef.FullName.SetValue("Non");
                    }

                    // The kind is recorded under count. Dictionary.Add throws ArgumentException if
                    // count is already a key, so each call needs a distinct count.
                    creatitemlist.Add(count, "Non-Inventory");
                }
                else if (CreateItemSetting.QBProductType.ToString().Trim() == "Other Charge" || obj.Key == "Shipping Charge" || obj.Key == "Online Shipping Income")
                {

                   

                    IItemOtherChargeAdd itemAddDetailsForOtherCharg;


                    itemAddDetailsForOtherCharg = ListQuerySet.AppendItemOtherChargeAddRq();
                    itemAddDetailsForOtherCharg.Name.SetValue(Left(obj.Key, 31));
                    if (UnifyDTO.UtilityFunctions.ToBoolean(CreateItemSetting.IsTaxable))
                    {
                        
                        itemAddDetailsForOtherCharg.SalesTaxCodeRef.FullName.SetValue("Tax");
                    }
                    else
                    {
                       

                        itemAddDetailsForOtherCharg.SalesTaxCodeRef.FullName.SetValue("Non");

                    }
                    // Same account rule as the non-inventory branch: separate income and expense
                    // accounts only when both are non-blank. Unlike that branch, no description or
                    // cost is copied from the order item.
                    if (UnifyDTO.UtilityFunctions.ToStr(CreateItemSetting.IncomeAccount).Trim() != "" && UnifyDTO.UtilityFunctions.ToStr(CreateItemSetting.ExpenseAccount).Trim() != "")
                    {
                        
                        itemAddDetailsForOtherCharg.ORSalesPurchase.SalesAndPurchase.SalesPrice.SetValue(UnifyDTO.UtilityFunctions.ToDouble(rate));
                        if (UnifyDTO.UtilityFunctions.ToStr(CreateItemSetting.ExpenseAccount) != "")
                        {
                            itemAddDetailsForOtherCharg.ORSalesPurchase.SalesAndPurchase.ExpenseAccountRef.ListID.SetValue(CreateItemSetting.ExpenseAccount);
                        }
                        if (UnifyDTO.UtilityFunctions.ToStr(CreateItemSetting.IncomeAccount) != "")
                        {
                            itemAddDetailsForOtherCharg.ORSalesPurchase.SalesAndPurchase.IncomeAccountRef.ListID.SetValue(CreateItemSetting.IncomeAccount);
                        }

                    }
                    else
                    {
                       

                        itemAddDetailsForOtherCharg.ORSalesPurchase.SalesOrPurchase.ORPrice.Price.SetValue(UnifyDTO.UtilityFunctions.ToDouble(rate));
                        if (UnifyDTO.UtilityFunctions.ToStr(CreateItemSetting.ExpenseAccount) != "")
                        {
                            itemAddDetailsForOtherCharg.ORSalesPurchase.SalesOrPurchase.AccountRef.ListID.SetValue(CreateItemSetting.ExpenseAccount);
                        }
                        if (UnifyDTO.UtilityFunctions.ToStr(CreateItemSetting.IncomeAccount) != "")
                        {
                            itemAddDetailsForOtherCharg.ORSalesPurchase.SalesOrPurchase.AccountRef.ListID.SetValue(CreateItemSetting.IncomeAccount);
                        }
                        
                    }
                    creatitemlist.Add(count, "Other Charge");
                }
                else if (CreateItemSetting.QBProductType.ToString().Trim() == "Service")
                {

                    IItemServiceAdd itemAddDetailsForService;

                   
                    itemAddDetailsForService = ListQuerySet.AppendItemServiceAddRq();
                    itemAddDetailsForService.Name.SetValue(Left(obj.Key, 31));
                    if (UnifyDTO.UtilityFunctions.ToBoolean(CreateItemSetting.IsTaxable))
                    {
                        
                        itemAddDetailsForService.SalesTaxCodeRef.FullName.SetValue("Tax");
                    }
                    else
                    {
                       

                        itemAddDetailsForService.SalesTaxCodeRef.FullName.SetValue("Non");

                    }
                    if (UnifyDTO.UtilityFunctions.ToStr(CreateItemSetting.IncomeAccount).Trim() != "" && UnifyDTO.UtilityFunctions.ToStr(CreateItemSetting.ExpenseAccount).Trim() != "")
                    {
                        
                        itemAddDetailsForService.ORSalesPurchase.SalesAndPurchase.SalesPrice.SetValue(UnifyDTO.UtilityFunctions.ToDouble(rate));
                        if (UnifyDTO.UtilityFunctions.ToStr(CreateItemSetting.ExpenseAccount) != "")
                        {
                            itemAddDetailsForService.ORSalesPurchase.SalesAndPurchase.ExpenseAccountRef.ListID.SetValue(CreateItemSetting.ExpenseAccount);
                        }
                        if (UnifyDTO.UtilityFunctions.ToStr(CreateItemSetting.IncomeAccount) != "")
                        {
                            itemAddDetailsForService.ORSalesPurchase.SalesAndPurchase.IncomeAccountRef.ListID.SetValue(CreateItemSetting.IncomeAccount);
                        }
                        

                    }
                    else
                    {
                       

                        // With only one of the accounts given, this single-account form is used.
                        // The income account takes priority in the same way as in the
                        // non-inventory branch.
                        itemAddDetailsForService.ORSalesPurchase.SalesOrPurchase.ORPrice.Price.SetValue(UnifyDTO.UtilityFunctions.ToDouble(rate));
                        if (UnifyDTO.UtilityFunctions.ToStr(CreateItemSetting.ExpenseAccount) != "")
                        {
                            itemAddDetailsForService.ORSalesPurchase.SalesOrPurchase.AccountRef.ListID.SetValue(CreateItemSetting.ExpenseAccount);
                        }
                        if (UnifyDTO.UtilityFunctions.ToStr(CreateItemSetting.IncomeAccount) != "")
                        {
                            itemAddDetailsForService.ORSalesPurchase.SalesOrPurchase.AccountRef.ListID.SetValue(CreateItemSetting.IncomeAccount);
                        }
                        
                    }
                    creatitemlist.Add(count, "Service");
                }
                else if (CreateItemSetting.QBProductType.ToString().Trim() == "Sales Tax Item")
                {
                    // CheckAndAddVendorForTaxCode runs with the live session manager before the
                    // add request is appended. Any vendor work it does therefore happens at once,
                    // ahead of the batched requests in ListQuerySet.
                    string resultadd = "";
                    CheckAndAddVendorForTaxCode(vendorName, qbsessionmanager, ref resultadd);

                    IItemSalesTaxAdd itemAddDetailsForItemSalesTax;

                   
                    

                    itemAddDetailsForItemSalesTax = ListQuerySet.AppendItemSalesTaxAddRq();
                    itemAddDetailsForItemSalesTax.Name.SetValue(Left(obj.Key,31));
                    // The vendor is referenced by name, cut to 41 characters. No rate, account or
                    // tax code is set on this item.
                    itemAddDetailsForItemSalesTax.TaxVendorRef.FullName.SetValue(Left(vendorName, 41));
                    creatitemlist.Add(count, "Sales Tax Item");
                }

                else if (CreateItemSetting.QBProductType.ToString().Trim() == "Inventory")
                {
                    IItemInventoryAdd itemAddDetails;
                    

                    itemAddDetails = ListQuerySet.AppendItemInventoryAddRq();
                    itemAddDetails.Name.SetValue(Left(obj.Key, 31));
                    itemAddDetails.SalesPrice.SetValue(UnifyDTO.UtilityFunctions.ToDouble(rate));
                    // A matched order item supplies quantity, descriptions and cost. Without one,
                    // the passed Quantity and rate are used. Example: no match, rate 12.5,
                    // Quantity 3 and InventorySite "" gives SalesPrice 12.5, QuantityOnHand 3 and
                    // PurchaseCost 12.5.
                    if (OrderInventoryItem != null)
                    {
                        // Quantity on hand is set only when InventorySite is exactly the empty
                        // string. A site name, or null, skips it.
                        if (InventorySite == "")
                        {
                            itemAddDetails.QuantityOnHand.SetValue(UnifyDTO.UtilityFunctions.ToDouble(OrderInventoryItem.StoreQuantity));
                        }
                        if (!string.IsNullOrWhiteSpace(OrderInventoryItem.ItemDescription))
                            itemAddDetails.SalesDesc.SetValue(UnifyDTO.UtilityFunctions.ToStr(Left(OrderInventoryItem.ItemDescription, 4095)));
                        if (!string.IsNullOrWhiteSpace(OrderInventoryItem.ItemCostPrice))
                            itemAddDetails.PurchaseCost.SetValue(UnifyDTO.UtilityFunctions.ToDouble(OrderInventoryItem.ItemCostPrice));
                        if (!string.IsNullOrWhiteSpace(OrderInventoryItem.ItemPurchaseDescription))
                            itemAddDetails.PurchaseDesc.SetValue(Left(OrderInventoryItem.ItemPurchaseDescription, 4095));
                    }
                    else
                    {
                        if (InventorySite == "")
                        {
                            itemAddDetails.QuantityOnHand.SetValue(UnifyDTO.UtilityFunctions.ToDouble(Quantity));
                        }

                        itemAddDetails.PurchaseCost.SetValue(UnifyDTO.UtilityFunctions.ToDouble(rate));
                    }
                    if (UnifyDTO.UtilityFunctions.ToStr(CreateItemSetting.AssetAccountId) != "")
                    {
                        itemAddDetails.AssetAccountRef.ListID.SetValue(CreateItemSetting.AssetAccountId);
                    }
                    // For inventory items the configured expense account is used as the
                    // cost-of-goods-sold account.
                    if (UnifyDTO.UtilityFunctions.ToStr(CreateItemSetting.ExpenseAccount) != "")
                    {
                        itemAddDetails.COGSAccountRef.ListID.SetValue(CreateItemSetting.ExpenseAccount);
                    }
                    if (UnifyDTO.UtilityFunctions.ToStr(CreateItemSetting.IncomeAccount) != "")
                    {
                        itemAddDetails.IncomeAccountRef.ListID.SetValue(CreateItemSetting.IncomeAccount);
                    }
                    if (UnifyDTO.UtilityFunctions.ToBoolean(CreateItemSetting.IsTaxable))
                    {
                       

                        itemAddDetails.SalesTaxCodeRef.FullName.SetValue("Tax");
                    }
                    else
                    {
                       

                        itemAddDetails.SalesTaxCodeRef.FullName.SetValue("Non");
                    }
                    creatitemlist.Add(count, "Inventory");
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
