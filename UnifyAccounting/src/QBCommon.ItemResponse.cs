/*
 * Converts one QBFC item query result (IORItemRet) into the flat QBDItemResponse DTO used by the
 * QBCommon accounting adapter. A single switch on the result's ortype picks the item kind and
 * copies that kind's fields. The kinds are service, non-inventory, other charge, inventory,
 * assembly, discount, payment, subtotal, sales tax, sales tax group and group. Optional QBFC
 * elements come back as null references, so most reads are guarded by null checks, and the deep
 * preferred-vendor chains are guarded by a try/catch. The caller passes a list by ref, and only
 * inventory and assembly items have their ListID appended to it, so the caller can gather those
 * IDs across many calls.
 */
using System;
using System.Collections.Generic;
using UnifyDTO.Request;
using UnifyDTO.Response;
using UnifyDTO;
using Interop.QBFC16;
namespace UnifyAccounting
{
    internal partial class QBCommon : IAccounting
    {
        #region Private Method

        /// <summary>
        /// Maps one item result to a new QBDItemResponse and returns it, or returns null when
        /// ortype matches none of the cases, since there is no default branch. temp_listid must be
        /// non-null when the item is inventory or assembly, because those branches call Add on it;
        /// every other kind leaves the list untouched. Fields that a case never assigns keep
        /// whatever default the DTO itself has.
        /// </summary>
        private UnifyDTO.Response.QBDItemResponse ParseItemResponse(IORItemRet orItemRet, ref List<string> temp_listid)
        {
            // Stays null unless a case below matches, and that null is what the method returns for
            // item kinds it does not handle.
            QBDItemResponse objItemResponse = null;
            // Despite its name, availableQty receives the quantity on sales orders in the
            // inventory and assembly branches; it is subtracted from QtyOnHand to give
            // AvailableQty.
            double availableQty = 0;
            double totalqty = 0;
            // Exactly one of the Item*Ret properties on orItemRet is populated and ortype says
            // which, so each case reads only its own property.
            switch (orItemRet.ortype)
            {
                // Service items get no asset, income or expense account values; their price,
                // description and cost depend on which ORSalesPurchase form the item uses.
                case ENORItemRet.orirItemServiceRet:
                    IItemServiceRet srv = null;                    
                    srv = orItemRet.ItemServiceRet;
                    objItemResponse = new QBDItemResponse();
                    // FullName from QBFC goes into FullyQualifiedName, and the short Name goes
                    // into the DTO's FullName, so the DTO's FullName holds the leaf name rather
                    // than the full path.
                    if (srv.FullName != null)
                    {
                        objItemResponse.FullyQualifiedName = srv.FullName.GetValue();
                        objItemResponse.FullName = srv.Name.GetValue();
                    }
                    if ((srv.Name != null) && (srv.EditSequence != null))
                    {
                        objItemResponse.EditSequence = srv.EditSequence.GetValue();
                    }
                    // Account fields are cleared to empty strings here; only the inventory and
                    // assembly cases fill them with account ListIDs.
                    objItemResponse.AssetAccount = "";

                    objItemResponse.IncomeAccount = "";
                    objItemResponse.ExpenseAccount = "";

                    // ItemType is a fixed label set by each case, so it records which branch built
                    // the response.
                    objItemResponse.ItemType = "Service";
                    if (srv.ListID != null)
                    {
                        objItemResponse.ListID = srv.ListID.GetValue();
                    }
                    // TimeModified becomes LastModifiedDate only when present; every case guards
                    // it this way and otherwise leaves LastModifiedDate unassigned.
                    if (srv.TimeModified != null)
                        {
                            objItemResponse.LastModifiedDate = srv.TimeModified.GetValue();
                        }
                    // A ParentRef means this is a sub-item; the parent's FullName and ListID are
                    // then both read without further checks.
                    if (srv.ParentRef != null)
                    {
                        objItemResponse.ParentName = srv.ParentRef.FullName.GetValue();
                        objItemResponse.ParentId = srv.ParentRef.ListID.GetValue();
                    }
                    // With no ORSalesPurchase block at all, price falls back to 0 and description
                    // to an empty string.
                    if (srv.ORSalesPurchase == null)
                    {
                        objItemResponse.SalesPrice = 0.00;
                        objItemResponse.ItemDescription = "";
                    }
                    else
                    {
                        // SalesAndPurchase form: the item has separate sales and purchase sides,
                        // so price and description come from the sales side. Example: SalesPrice
                        // 120.00 and SalesDesc "Install" give SalesPrice 120 and ItemDescription
                        // "Install".
                        if (srv.ORSalesPurchase.ortype == ENORSalesPurchase.orspSalesAndPurchase)
                        {
                            objItemResponse.ItemOrType = "SalesAndPurchase";
                            // If the SalesAndPurchase block itself is missing, SalesPrice falls
                            // back to 0 and ItemDescription is left unassigned.
                            if (srv.ORSalesPurchase.SalesAndPurchase != null)
                            {
                                if (srv.ORSalesPurchase.SalesAndPurchase.SalesPrice == null)
                                    objItemResponse.SalesPrice = 0.00;
                                else
                                    objItemResponse.SalesPrice = srv.ORSalesPurchase.SalesAndPurchase.SalesPrice.GetValue();
                                if (srv.ORSalesPurchase.SalesAndPurchase.SalesDesc != null)
                                {
                                    objItemResponse.ItemDescription = srv.ORSalesPurchase.SalesAndPurchase.SalesDesc.GetValue();
                                }
                            }
                            else
                                objItemResponse.SalesPrice = 0.00;
                        }
                        else if (srv.ORSalesPurchase.ortype == ENORSalesPurchase.orspSalesOrPurchase)
                        {
                            // SalesOrPurchase form: one price serves either side, and it is either
                            // a fixed Price or a PricePercent.
                            objItemResponse.ItemOrType = "SalesOrPurchase";
                            if (srv.ORSalesPurchase.SalesOrPurchase != null)
                            {
                                // The price is resolved in order. No ORPrice gives 0. A
                                // percent-typed price copies the percentage number itself into
                                // SalesPrice, for example 15 for 15%. Otherwise the fixed Price is
                                // copied, or 0 when it is null.
                                if (srv.ORSalesPurchase.SalesOrPurchase.ORPrice == null)
                                    objItemResponse.SalesPrice = 0.00;
                                else if (srv.ORSalesPurchase.SalesOrPurchase.ORPrice != null && srv.ORSalesPurchase.SalesOrPurchase.ORPrice.PricePercent != null && srv.ORSalesPurchase.SalesOrPurchase.ORPrice.ortype == ENORPrice.orpPricePercent)
                                {
                                    objItemResponse.SalesPrice = srv.ORSalesPurchase.SalesOrPurchase.ORPrice.PricePercent.GetValue();
                                }
                                else if (srv.ORSalesPurchase.SalesOrPurchase.ORPrice == null || srv.ORSalesPurchase.SalesOrPurchase.ORPrice.Price == null)
                                    objItemResponse.SalesPrice = 0.00;
                                else
                                    objItemResponse.SalesPrice = srv.ORSalesPurchase.SalesOrPurchase.ORPrice.Price.GetValue();
                                if (srv.ORSalesPurchase.SalesOrPurchase.Desc != null)
                                {
                                    objItemResponse.ItemDescription = srv.ORSalesPurchase.SalesOrPurchase.Desc.GetValue();
                                }
                            }
                        }
                        else
                        {
                            // Any other ORSalesPurchase type falls back to zero price and an empty
                            // description.
                            objItemResponse.SalesPrice = 0.00;
                            objItemResponse.ItemDescription = "";
                        }
                    }
                    // Taxable is derived from the tax code name: exactly "N" means non-taxable,
                    // and any other name, such as "Tax", means taxable. If SalesTaxCodeRef or its
                    // FullName is absent, neither TaxCode nor Taxable is assigned in this case.
                    if (srv.SalesTaxCodeRef != null)
                    {
                        if (srv.SalesTaxCodeRef.FullName != null)
                        {
                            objItemResponse.TaxCode = srv.SalesTaxCodeRef.FullName.GetValue();
                            if (objItemResponse.TaxCode == "N")
                            {
                                objItemResponse.Taxable = false;
                            }
                            else
                            {
                                objItemResponse.Taxable = true;
                            }
                        }
                    }
                    // Cost comes only from the PurchaseCost of a SalesAndPurchase block, so items
                    // using SalesOrPurchase, or having no block, get 0. Example: PurchaseCost
                    // 75.50 gives Cost 75.5.
                    if (srv.ORSalesPurchase == null)
                        objItemResponse.Cost = 0.00;
                    else
                    {
                        if (srv.ORSalesPurchase.SalesAndPurchase == null)
                            objItemResponse.Cost = 0.00;
                        else
                        {
                            if (srv.ORSalesPurchase.SalesAndPurchase.PurchaseCost == null)
                                objItemResponse.Cost = 0.00;
                            else
                                objItemResponse.Cost = srv.ORSalesPurchase.SalesAndPurchase.PurchaseCost.GetValue();
                        }
                    }
                    // The preferred vendor sits four references deep and any link may be null. A
                    // NullReferenceException from the chain is caught and turned into an empty
                    // VendorName instead of failing the whole item. Any other exception raised by
                    // the chain is caught the same way.
                    try
                    {
                        objItemResponse.VendorName = srv.ORSalesPurchase.SalesAndPurchase.PrefVendorRef.FullName.GetValue();
                    }
                    catch (Exception)
                    {
                        objItemResponse.VendorName = "";
                    }
                break;


                // Non-inventory items follow the same shape as services, with two additions:
                // ManufacturerPartNumber is copied, and TaxCode is set to an explicit empty string
                // when there is no tax code reference.
                case ENORItemRet.orirItemNonInventoryRet:
                IItemNonInventoryRet iii = null;
                iii = orItemRet.ItemNonInventoryRet;
                objItemResponse = new QBDItemResponse();
                if (iii.FullName != null)
                {
                    objItemResponse.FullyQualifiedName = iii.FullName.GetValue();
                    objItemResponse.FullName = iii.Name.GetValue();
                }
                // The part number is copied here and again near the end of this case, where an
                // absent value is also turned into an empty string.
                if (iii.ManufacturerPartNumber != null)
                {
                    objItemResponse.ManufacturersPartName = iii.ManufacturerPartNumber.GetValue();
                }

                if (iii.EditSequence != null)
                {
                    objItemResponse.EditSequence = iii.EditSequence.GetValue();
                }
                objItemResponse.AssetAccount = "";
                objItemResponse.IncomeAccount = "";
                objItemResponse.ExpenseAccount = "";

                objItemResponse.ItemType = "Non-Inventory";
                if (iii.ListID != null)
                {
                    objItemResponse.ListID = iii.ListID.GetValue();
                }
                if (iii.TimeModified != null)
                {
                    objItemResponse.LastModifiedDate = iii.TimeModified.GetValue();
                }
                // Same guarded vendor lookup as for services: a null anywhere along
                // ORSalesPurchase, SalesAndPurchase, PrefVendorRef or FullName yields an empty
                // name.
                try
                {
                    objItemResponse.VendorName = iii.ORSalesPurchase.SalesAndPurchase.PrefVendorRef.FullName.GetValue();
                }
                catch (Exception)
                {
                    objItemResponse.VendorName = "";
                }                
                // Parent fields are set only when the parent reference has a FullName; the
                // parent's ListID is then read without its own check.
                if (iii.ParentRef != null)
                {
                    if (iii.ParentRef.FullName != null)
                    {
                        objItemResponse.ParentName = iii.ParentRef.FullName.GetValue();
                        objItemResponse.ParentId = iii.ParentRef.ListID.GetValue();
                    }
                }  
                if (iii.ORSalesPurchase == null)
                {
                    objItemResponse.SalesPrice = 0.00;
                    objItemResponse.ItemDescription = "";
                }
                else
                {
                    // Pricing follows the service rules for the SalesAndPurchase form: SalesPrice
                    // and SalesDesc come from the sales side, with 0 when the block or its price
                    // is missing.
                    if (iii.ORSalesPurchase.ortype == ENORSalesPurchase.orspSalesAndPurchase)
                    {
                        objItemResponse.ItemOrType = "SalesAndPurchase";
                        if (iii.ORSalesPurchase.SalesAndPurchase != null)
                        {
                            if (iii.ORSalesPurchase.SalesAndPurchase.SalesPrice == null)
                                objItemResponse.SalesPrice = 0.00;
                            else
                                objItemResponse.SalesPrice = iii.ORSalesPurchase.SalesAndPurchase.SalesPrice.GetValue();
                            if (iii.ORSalesPurchase.SalesAndPurchase.SalesDesc != null)
                            {
                                objItemResponse.ItemDescription = iii.ORSalesPurchase.SalesAndPurchase.SalesDesc.GetValue();
                            }
                        }
                        else
                            objItemResponse.SalesPrice = 0.00;
                    }
                    else if (iii.ORSalesPurchase.ortype == ENORSalesPurchase.orspSalesOrPurchase)
                    {
                        objItemResponse.ItemOrType = "SalesOrPurchase";
                        if (iii.ORSalesPurchase.SalesOrPurchase != null)
                        {
                            // Only a fixed Price is read here. A percent-typed ORPrice leaves
                            // Price null, so such items get SalesPrice 0 rather than the
                            // percentage that the service case copies.
                            if (iii.ORSalesPurchase.SalesOrPurchase.ORPrice == null)
                                objItemResponse.SalesPrice = 0.00;
                            else if (iii.ORSalesPurchase.SalesOrPurchase.ORPrice.Price == null)
                                objItemResponse.SalesPrice = 0.00;
                            else
                                objItemResponse.SalesPrice = iii.ORSalesPurchase.SalesOrPurchase.ORPrice.Price.GetValue();
                            if (iii.ORSalesPurchase.SalesOrPurchase.Desc != null)
                            {
                                objItemResponse.ItemDescription = iii.ORSalesPurchase.SalesOrPurchase.Desc.GetValue();
                            }
                        }
                    }
                    else
                    {
                        objItemResponse.SalesPrice = 0.00;
                        objItemResponse.ItemDescription = "";
                    }
                }
                // Unlike services, a missing tax code reference sets TaxCode to an empty string;
                // Taxable is still left unassigned in that case.
                if (iii.SalesTaxCodeRef == null)
                {
                    objItemResponse.TaxCode = "";
                }
                else 
                {
                    if (iii.SalesTaxCodeRef.FullName != null)
                    {
                        objItemResponse.TaxCode = iii.SalesTaxCodeRef.FullName.GetValue();
                        if (objItemResponse.TaxCode == "N")
                        {
                            objItemResponse.Taxable = false;
                        }
                        else
                        {
                            objItemResponse.Taxable = true;
                        }
                    }
                }                
                // Cost uses the same rule as services: only SalesAndPurchase PurchaseCost counts,
                // and everything else gives 0.
                if (iii.ORSalesPurchase == null)
                    objItemResponse.Cost = 0.00;
                else
                {
                    if (iii.ORSalesPurchase.SalesAndPurchase == null)
                        objItemResponse.Cost = 0.00;
                    else
                    {
                        if (iii.ORSalesPurchase.SalesAndPurchase.PurchaseCost == null)
                            objItemResponse.Cost = 0.00;
                        else
                            objItemResponse.Cost = iii.ORSalesPurchase.SalesAndPurchase.PurchaseCost.GetValue();
                    }
                }

                // This final read means ManufacturersPartName is always assigned for non-inventory
                // items, either the part number or an empty string.
                if (iii.ManufacturerPartNumber == null)
                    objItemResponse.ManufacturersPartName = "";
                else
                    objItemResponse.ManufacturersPartName = iii.ManufacturerPartNumber.GetValue();
                    break;


                // Other-charge items read FullName, Name, ListID and EditSequence without null
                // checks. These elements must therefore be present in the response, or GetValue is
                // called on null and throws.
                case ENORItemRet.orirItemOtherChargeRet:
                    IItemOtherChargeRet otherChargeItem = null;
                    otherChargeItem = orItemRet.ItemOtherChargeRet;
                    objItemResponse = new QBDItemResponse();
                    objItemResponse.FullyQualifiedName = otherChargeItem.FullName.GetValue();
                    objItemResponse.FullName = otherChargeItem.Name.GetValue();
                    objItemResponse.ExpenseAccount = "";
                    objItemResponse.IncomeAccount = "";
                    objItemResponse.AssetAccount = "";

                    objItemResponse.ItemType = "Other Charge";
                    objItemResponse.ListID = otherChargeItem.ListID.GetValue();
                    objItemResponse.EditSequence = otherChargeItem.EditSequence.GetValue();
                    if (otherChargeItem.TimeModified != null)
                    {
                        objItemResponse.LastModifiedDate = otherChargeItem.TimeModified.GetValue();
                    }
                    if (otherChargeItem.ParentRef != null)
                    {
                        objItemResponse.ParentName = otherChargeItem.ParentRef.FullName.GetValue();
                        objItemResponse.ParentId = otherChargeItem.ParentRef.ListID.GetValue();
                    }
                    // Only TaxCode is copied for other-charge items, and Taxable is not derived.
                    // The reference's FullName is read without checking that it exists.
                    if (otherChargeItem.SalesTaxCodeRef != null)
                    {
                        objItemResponse.TaxCode = otherChargeItem.SalesTaxCodeRef.FullName.GetValue();
                    }
                    try
                    {
                        objItemResponse.VendorName = otherChargeItem.ORSalesPurchase.SalesAndPurchase.PrefVendorRef.FullName.GetValue();
                    }
                    catch (Exception)
                    {
                        objItemResponse.VendorName = "";
                    }
                    // Cost and QtyOnHand are fixed at zero for other-charge items. SalesPrice is
                    // zeroed here and may then be replaced below from ORSalesPurchase.
                    objItemResponse.Cost = 0.00;
                    objItemResponse.QtyOnHand = 0;
                    objItemResponse.VendorName = "";
                    objItemResponse.SalesPrice = 0.00;

                    // Pricing follows the non-inventory rules: SalesAndPurchase uses SalesPrice
                    // and SalesDesc, SalesOrPurchase uses only a fixed Price, and anything else
                    // gives 0.
                    if (otherChargeItem.ORSalesPurchase == null)
                    {
                        objItemResponse.SalesPrice = 0.00;
                        objItemResponse.ItemDescription = "";
                    }
                    else
                    {
                        if (otherChargeItem.ORSalesPurchase.ortype == ENORSalesPurchase.orspSalesAndPurchase)
                        {
                            objItemResponse.ItemOrType = "SalesAndPurchase";
                            if (otherChargeItem.ORSalesPurchase.SalesAndPurchase != null)
                            {
                                if (otherChargeItem.ORSalesPurchase.SalesAndPurchase.SalesPrice == null)
                                    objItemResponse.SalesPrice =0.00;
                                else
                                    objItemResponse.SalesPrice = otherChargeItem.ORSalesPurchase.SalesAndPurchase.SalesPrice.GetValue();
                                if (otherChargeItem.ORSalesPurchase.SalesAndPurchase.SalesDesc != null)
                                {
                                    objItemResponse.ItemDescription = otherChargeItem.ORSalesPurchase.SalesAndPurchase.SalesDesc.GetValue();
                                }
                            }
                            else
                                objItemResponse.SalesPrice = 0.00;
                        }
                        else if (otherChargeItem.ORSalesPurchase.ortype == ENORSalesPurchase.orspSalesOrPurchase)
                        {
                            objItemResponse.ItemOrType = "SalesOrPurchase";
                            if (otherChargeItem.ORSalesPurchase.SalesOrPurchase != null)
                            {
                                if (otherChargeItem.ORSalesPurchase.SalesOrPurchase.ORPrice == null)
                                    objItemResponse.SalesPrice = 0.00;
                                else if (otherChargeItem.ORSalesPurchase.SalesOrPurchase.ORPrice.Price == null)
                                    objItemResponse.SalesPrice = 0.00;
                                else
                                    objItemResponse.SalesPrice = otherChargeItem.ORSalesPurchase.SalesOrPurchase.ORPrice.Price.GetValue();
                                if (otherChargeItem.ORSalesPurchase.SalesOrPurchase.Desc != null)
                                {
                                    objItemResponse.ItemDescription = otherChargeItem.ORSalesPurchase.SalesOrPurchase.Desc.GetValue();
                                }
                            }
                        }
                        else
                        {
                            // This fallback does not reset ItemDescription, unlike the service and
                            // non-inventory fallbacks, so the DTO keeps its default description
                            // here.
                            objItemResponse.SalesPrice = 0.00;
                        }
                    }
                    break;


                // Inventory items get the fullest mapping. Description, accounts, prices,
                // quantities and vendor are read directly from the item rather than from an
                // ORSalesPurchase block, and the ListID is recorded in temp_listid.
                case ENORItemRet.orirItemInventoryRet:
                    IItemInventoryRet item = null;
                    item = orItemRet.ItemInventoryRet;
                    objItemResponse = new QBDItemResponse();
                    if (item.FullName != null)
                    {
                        objItemResponse.FullyQualifiedName = item.FullName.GetValue();
                        objItemResponse.FullName = item.Name.GetValue();
                    }
                    if (item.EditSequence != null)
                    {
                        objItemResponse.EditSequence = item.EditSequence.GetValue();
                    }
                    if (item.ManufacturerPartNumber != null)
                        objItemResponse.ManufacturersPartName = item.ManufacturerPartNumber.GetValue();

                    if (item.TimeModified != null)
                        objItemResponse.LastModifiedDate = item.TimeModified.GetValue();

                    // Only the sales description is used for ItemDescription, with an empty string
                    // when it is absent.
                    if (item.SalesDesc != null)
                    {
                        objItemResponse.ItemDescription = item.SalesDesc.GetValue();
                    }
                    else
                    {
                        objItemResponse.ItemDescription = "";
                    }
                    // Account fields hold the ListID of each referenced account, not its name;
                    // ExpenseAccount is taken from the COGS account. Each field is left unassigned
                    // when its reference is absent.
                    if (item.AssetAccountRef != null)
                    {
                        if (item.AssetAccountRef.ListID != null)
                        {
                            objItemResponse.AssetAccount = item.AssetAccountRef.ListID.GetValue();
                        }
                    }
                    if (item.IncomeAccountRef != null)
                    {
                        if (item.IncomeAccountRef.ListID != null)
                        {
                            objItemResponse.IncomeAccount = item.IncomeAccountRef.ListID.GetValue();
                        }
                    }
                    if (item.COGSAccountRef != null)
                    {
                        if (item.COGSAccountRef != null)
                        {
                            objItemResponse.ExpenseAccount = item.COGSAccountRef.ListID.GetValue();
                        }
                    }

                    objItemResponse.ItemType = "Inventory";
                    if (item.ListID != null)
                    {
                        objItemResponse.ListID = item.ListID.GetValue();
                    }

                    // A top-level item gets an empty ParentName and no ParentId; a sub-item gets
                    // both from the parent reference.
                    if (item.ParentRef != null)
                    {
                        objItemResponse.ParentName = item.ParentRef.FullName.GetValue();
                        objItemResponse.ParentId = item.ParentRef.ListID.GetValue();
                    }
                    else
                    {
                        objItemResponse.ParentName = "";
                    }

                    // Absent SalesPrice, PurchaseCost and QuantityOnHand each become 0, so the
                    // later subtraction for AvailableQty always has a number to work with.
                    if (item.SalesPrice != null)
                        objItemResponse.SalesPrice = Convert.ToDouble(item.SalesPrice.GetValue());
                    else
                        objItemResponse.SalesPrice = 0.00;
                    // Taxable is decided here even when the reference has no FullName. In that
                    // case TaxCode keeps whatever value it already had, and anything other than
                    // "N" counts as taxable. With no reference at all, Taxable is not assigned.
                    if (item.SalesTaxCodeRef != null)
                    {
                        if (item.SalesTaxCodeRef.FullName != null)
                        {
                            objItemResponse.TaxCode = item.SalesTaxCodeRef.FullName.GetValue();
                        }

                        if (objItemResponse.TaxCode == "N")
                        {
                            objItemResponse.Taxable = false;
                        }
                        else
                        {
                            objItemResponse.Taxable = true;
                        }
                    }
                    if (item.PurchaseCost != null)
                        objItemResponse.Cost = Convert.ToDouble(item.PurchaseCost.GetValue());
                    else
                        objItemResponse.Cost = 0.00;
                    if (item.QuantityOnHand != null)
                        objItemResponse.QtyOnHand = Convert.ToDouble(item.QuantityOnHand.GetValue());
                    else
                        objItemResponse.QtyOnHand = 0.00;
                    if (item.QuantityOnOrder != null)
                        totalqty = Convert.ToDouble(item.QuantityOnOrder.GetValue());

                    // The quantity committed to sales orders is stored in availableQty; when the
                    // element is absent it stays at its initial 0.
                    if (item.QuantityOnSalesOrder != null)
                        availableQty = Convert.ToDouble(item.QuantityOnSalesOrder.GetValue());

                    // AvailableQty is on-hand minus the quantity on sales orders. Example:
                    // QuantityOnHand 50 and QuantityOnSalesOrder 12 give 38. With no sales-order
                    // quantity the result equals QtyOnHand, and it goes negative when sales orders
                    // exceed stock on hand.
                    objItemResponse.AvailableQty = objItemResponse.QtyOnHand - availableQty;

                    // The preferred vendor is a direct reference on inventory items, so explicit
                    // null checks replace the try/catch used elsewhere. VendorName stays
                    // unassigned when the vendor or its name is missing.
                    if (item.PrefVendorRef != null)
                    {
                        if (item.PrefVendorRef.FullName != null)
                        {
                            objItemResponse.VendorName = item.PrefVendorRef.FullName.GetValue();
                        }
                    }

                    // This re-read means ManufacturersPartName is never left unassigned for
                    // inventory items.
                    if (item.ManufacturerPartNumber != null)
                        objItemResponse.ManufacturersPartName = item.ManufacturerPartNumber.GetValue();
                    else
                        objItemResponse.ManufacturersPartName = "";
                    // Records the inventory item's ListID in the caller's list. Only inventory and
                    // assembly items are added, and an item parsed twice is added twice.
                    temp_listid.Add(objItemResponse.ListID);
                    break;


                // Assembly items map like inventory items, except that FullName, Name,
                // EditSequence and ListID are read without null checks, so they must be present in
                // the response.
                case ENORItemRet.orirItemInventoryAssemblyRet:
                    IItemInventoryAssemblyRet assemblyItem = null;
                    assemblyItem = orItemRet.ItemInventoryAssemblyRet;
                    objItemResponse = new QBDItemResponse();
                    objItemResponse.FullyQualifiedName = assemblyItem.FullName.GetValue();
                    objItemResponse.FullName = assemblyItem.Name.GetValue();
                    objItemResponse.EditSequence = assemblyItem.EditSequence.GetValue();
                    if (assemblyItem.TimeModified != null)
                        objItemResponse.LastModifiedDate = assemblyItem.TimeModified.GetValue();
                    if (assemblyItem.SalesDesc == null)
                        objItemResponse.ItemDescription = "";
                    else
                        objItemResponse.ItemDescription = assemblyItem.SalesDesc.GetValue();
                    if (assemblyItem.AssetAccountRef != null)
                    {
                        if (assemblyItem.AssetAccountRef.ListID != null)
                        {
                            objItemResponse.AssetAccount = assemblyItem.AssetAccountRef.ListID.GetValue();
                        }
                    }
                    if (assemblyItem.IncomeAccountRef != null)
                    {
                        if (assemblyItem.IncomeAccountRef.ListID != null)
                        {
                            objItemResponse.IncomeAccount = assemblyItem.IncomeAccountRef.ListID.GetValue();
                        }
                    }
                    if (assemblyItem.COGSAccountRef != null)
                    {
                        if (assemblyItem.COGSAccountRef.ListID != null)
                        {
                            objItemResponse.ExpenseAccount = assemblyItem.COGSAccountRef.ListID.GetValue();
                        }
                    }
                    if (assemblyItem.ManufacturerPartNumber != null)
                        objItemResponse.ManufacturersPartName = assemblyItem.ManufacturerPartNumber.GetValue();

                    objItemResponse.ItemType = "Assembly";
                    objItemResponse.ListID = assemblyItem.ListID.GetValue();
                    // parentName starts empty, so ParentName is always assigned; ParentId is
                    // assigned only for sub-items.
                    string parentName = "";
                    if (assemblyItem.ParentRef != null)
                    {
                        parentName = assemblyItem.ParentRef.FullName.GetValue();
                        objItemResponse.ParentId = assemblyItem.ParentRef.ListID.GetValue();
                    }
                    objItemResponse.ParentName = parentName;
                    if (assemblyItem.SalesPrice == null)
                        objItemResponse.SalesPrice = 0.00;
                    else
                        objItemResponse.SalesPrice = assemblyItem.SalesPrice.GetValue();
                    if (assemblyItem.SalesTaxCodeRef != null)
                    {
                        if (assemblyItem.SalesTaxCodeRef.FullName != null)
                        {
                            objItemResponse.TaxCode = assemblyItem.SalesTaxCodeRef.FullName.GetValue();
                        }
                        if (objItemResponse.TaxCode == "N")
                        {
                            objItemResponse.Taxable = false;
                        }
                        else
                        {
                            objItemResponse.Taxable = true;
                        }
                    }
                    if (assemblyItem.PurchaseCost == null)
                        objItemResponse.Cost = 0.00;
                    else
                        objItemResponse.Cost = UtilityFunctions.ToDouble(assemblyItem.PurchaseCost.GetValue());
                    if (assemblyItem.QuantityOnHand == null)
                        objItemResponse.QtyOnHand = 0.00;
                    else
                        objItemResponse.QtyOnHand = UtilityFunctions.ToDouble(assemblyItem.QuantityOnHand.GetValue());
                    if (assemblyItem.QuantityOnOrder != null)
                        totalqty = Convert.ToDouble(assemblyItem.QuantityOnOrder.GetValue().ToString());

                    if (assemblyItem.QuantityOnSalesOrder != null)
                        availableQty = Convert.ToDouble(assemblyItem.QuantityOnSalesOrder.GetValue().ToString());

                    objItemResponse.AvailableQty = objItemResponse.QtyOnHand - UtilityFunctions.ToDouble(availableQty);
                    // The vendor name starts empty in a local, so VendorName is always assigned:
                    // the preferred vendor's FullName, or an empty string when the reference or
                    // its name is missing.
                    string Vendorname4343 = "";
                    if (assemblyItem.PrefVendorRef == null)
                        Vendorname4343 = "";
                    else
                    {
                        if (assemblyItem.PrefVendorRef.FullName == null)
                            Vendorname4343 = "";
                        else
                            Vendorname4343 = assemblyItem.PrefVendorRef.FullName.GetValue().ToString();
                    }
                    objItemResponse.VendorName = Vendorname4343;
                    // As for inventory items, the assembly's ListID is appended to the caller's
                    // list.
                    temp_listid.Add(objItemResponse.ListID);
                    break;


                // Discount items get no vendor and zero quantity; SalesPrice carries the discount
                // rate, whose meaning depends on the rate type.
                case ENORItemRet.orirItemDiscountRet:
                    IItemDiscountRet discount = null;
                    discount = orItemRet.ItemDiscountRet;
                    objItemResponse = new QBDItemResponse();
                    objItemResponse.FullyQualifiedName = discount.FullName.GetValue().ToString();
                    objItemResponse.FullName = discount.Name.GetValue();
                    objItemResponse.ExpenseAccount = "";
                    objItemResponse.IncomeAccount = "";
                    objItemResponse.AssetAccount = "";

                    objItemResponse.ItemType = "Discount";
                    objItemResponse.ListID = discount.ListID.GetValue().ToString();
                    objItemResponse.QtyOnHand = 0;
                    objItemResponse.VendorName = "";
                    if (discount.TimeModified != null)
                        objItemResponse.LastModifiedDate = discount.TimeModified.GetValue();

                    // ORDiscountRate holds either a percentage or a fixed amount. A percentage
                    // sets IsIgnored and puts the percentage number in SalesPrice, for example 10
                    // for a 10% discount. A fixed amount puts the amount in SalesPrice, for
                    // example 25.00, and leaves IsIgnored unset. A null rate of either kind, or no
                    // ORDiscountRate at all, gives 0.
                    if (discount.ORDiscountRate != null)
                    {
                        if (discount.ORDiscountRate.ortype == ENORDiscountRate.ordrDiscountRatePercent)
                        {
                            if (discount.ORDiscountRate.DiscountRatePercent == null)
                                objItemResponse.SalesPrice = 0.00;
                            else
                            {
                                // IsIgnored is set only for a percentage discount that actually
                                // has a value; a percent-type discount with no value leaves it
                                // unassigned.
                                objItemResponse.IsIgnored = true;
                                objItemResponse.SalesPrice = UtilityFunctions.ToDouble(discount.ORDiscountRate.DiscountRatePercent.GetValue());
                            }
                        }
                        else
                        {
                            if (discount.ORDiscountRate.DiscountRate == null)
                                objItemResponse.SalesPrice = 0.00;
                            else
                                objItemResponse.SalesPrice = UtilityFunctions.ToDouble(discount.ORDiscountRate.DiscountRate.GetValue());
                        }
                    }
                    else
                        objItemResponse.SalesPrice = 0.00;
                    break;

                // Payment items are mapped from Name alone, so both name fields take it. Accounts,
                // quantity, vendor and price are blanked or zeroed.
                case ENORItemRet.orirItemPaymentRet:
                    IItemPaymentRet payment = null;
                    payment = orItemRet.ItemPaymentRet;
                    objItemResponse = new QBDItemResponse();
                    objItemResponse.FullyQualifiedName = payment.Name.GetValue().ToString();
                    objItemResponse.FullName = payment.Name.GetValue();
                    objItemResponse.ExpenseAccount = "";
                    objItemResponse.IncomeAccount = "";
                    objItemResponse.AssetAccount = "";

                    objItemResponse.ItemType = "Payment";
                    objItemResponse.ListID = payment.ListID.GetValue().ToString();
                    objItemResponse.QtyOnHand = 0;
                    objItemResponse.VendorName = "";
                    if (payment.TimeModified != null)
                        objItemResponse.LastModifiedDate = payment.TimeModified.GetValue();

                    objItemResponse.SalesPrice = 0.00;
                    break;

                // Subtotal items get the same minimal mapping as payments: name, ListID and
                // modified time, with zeros or empty strings everywhere else.
                case ENORItemRet.orirItemSubtotalRet:
                    IItemSubtotalRet subtotalItem = null;
                    subtotalItem = orItemRet.ItemSubtotalRet;
                    objItemResponse = new QBDItemResponse();
                    objItemResponse.FullyQualifiedName = subtotalItem.Name.GetValue();
                    objItemResponse.FullName = subtotalItem.Name.GetValue();
                    objItemResponse.ExpenseAccount = "";
                    objItemResponse.IncomeAccount = "";
                    objItemResponse.AssetAccount = "";

                    objItemResponse.ItemType = "SubTotal";
                    objItemResponse.ListID = subtotalItem.ListID.GetValue();
                    objItemResponse.QtyOnHand = 0;
                    objItemResponse.VendorName = "";
                    if (subtotalItem.TimeModified != null)
                        objItemResponse.LastModifiedDate = subtotalItem.TimeModified.GetValue();

                    objItemResponse.SalesPrice = 0.00;
                    break;

                // Sales tax items record only name, ListID and modified time; no rate is copied,
                // so SalesPrice is 0.
                case ENORItemRet.orirItemSalesTaxRet:
                    IItemSalesTaxRet itemSalesTaxRet = null;
                    itemSalesTaxRet = orItemRet.ItemSalesTaxRet;
                    objItemResponse = new QBDItemResponse();
                    objItemResponse.FullyQualifiedName = itemSalesTaxRet.Name.GetValue();
                    objItemResponse.FullName = itemSalesTaxRet.Name.GetValue();
                    objItemResponse.ExpenseAccount = "";
                    objItemResponse.IncomeAccount = "";
                    objItemResponse.AssetAccount = "";

                    objItemResponse.ItemType = "Sales Tax Item";
                    objItemResponse.ListID = itemSalesTaxRet.ListID.GetValue();
                    objItemResponse.QtyOnHand = 0;
                    objItemResponse.VendorName = "";
                    objItemResponse.SalesPrice = 0.00;
                    if (itemSalesTaxRet.TimeModified != null)
                        objItemResponse.LastModifiedDate = itemSalesTaxRet.TimeModified.GetValue();
                    break;

                // Sales tax groups get the same minimal mapping as single sales tax items.
                case ENORItemRet.orirItemSalesTaxGroupRet:
                    IItemSalesTaxGroupRet itemSalesTaxGorupRetobj = null;
                    itemSalesTaxGorupRetobj = orItemRet.ItemSalesTaxGroupRet;
                    objItemResponse = new QBDItemResponse();
                    objItemResponse.FullyQualifiedName = itemSalesTaxGorupRetobj.Name.GetValue();
                    objItemResponse.FullName = itemSalesTaxGorupRetobj.Name.GetValue();
                    objItemResponse.ExpenseAccount = "";
                    objItemResponse.IncomeAccount = "";
                    objItemResponse.AssetAccount = "";

                    objItemResponse.ItemType = "Sales Tax Group";
                    objItemResponse.ListID = itemSalesTaxGorupRetobj.ListID.GetValue();
                    objItemResponse.QtyOnHand = 0;
                    objItemResponse.VendorName = "";
                    objItemResponse.SalesPrice = 0.00;
                    if (itemSalesTaxGorupRetobj.TimeModified != null)
                        objItemResponse.LastModifiedDate = itemSalesTaxGorupRetobj.TimeModified.GetValue();

                    break;

                // Item groups read Name, EditSequence and ListID without null checks. Price, cost
                // and quantity are fixed at 0 and TaxCode is set to "N", but Taxable is not
                // assigned in this branch.
                case ENORItemRet.orirItemGroupRet:
                    IItemGroupRet grp = null;
                    grp = orItemRet.ItemGroupRet;
                    objItemResponse = new QBDItemResponse();
                    objItemResponse.FullyQualifiedName = grp.Name.GetValue();
                    objItemResponse.FullName = grp.Name.GetValue();
                    objItemResponse.EditSequence = grp.EditSequence.GetValue();
                    if (grp.ItemDesc != null)
                    {
                        objItemResponse.ItemDescription = grp.ItemDesc.GetValue();
                    }
                    else
                    {
                        objItemResponse.ItemDescription = "";
                    }
                    objItemResponse.AssetAccount = "";
                    objItemResponse.IncomeAccount = "";
                    objItemResponse.ExpenseAccount = "";

                    objItemResponse.ItemType = "Group";
                    objItemResponse.ListID = grp.ListID.GetValue();
                    objItemResponse.ParentName = "";
                    objItemResponse.SalesPrice = 0.00;
                    objItemResponse.TaxCode = "N";
                    objItemResponse.Cost = 0;
                    objItemResponse.QtyOnHand = 0;
                    objItemResponse.VendorName = "";
                    if (grp.TimeModified != null)
                        objItemResponse.LastModifiedDate = grp.TimeModified.GetValue();

                    break;
            }
            // Returns the filled response, or null when the item kind had no case above.
            return objItemResponse;
        }



        #endregion Private Method

    }
}
