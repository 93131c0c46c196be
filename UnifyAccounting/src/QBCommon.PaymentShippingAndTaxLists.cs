/*
 * Makes sure payment methods, shipping methods, sales tax items and their tax vendors exist in
 * QuickBooks, and turns a QuickBooks item response into a QBDItemResponse. Each CheckAndAdd method
 * first sends a name query through the QBFC session manager. A case-insensitive match on the first
 * returned entry counts as found; otherwise the method sends an add request and reports the result
 * through the bool return and the ref message. CheckAndAddOutOfStateTaxCode calls
 * CheckAndAddVendorForTaxCode before anything else, because the sales tax item it adds refers to
 * that vendor by name. ParseMissingCreateItemResponse picks a reader from a type label looked up
 * by index and copies names, identifiers, accounts, prices and descriptions into a new object.
 */
#region Using directives

using System;
using System.Collections.Generic;

using UnifyUtility;
using UnifyUtility.Logging;
using UnifyDTO;
using Interop.QBFC16;
using System.Data.SqlClient;
using System.Data;
using UnifyDTO.Response;
using UnifyDTO.Request;
using System.Xml.Serialization;

#endregion

namespace UnifyAccounting
{
    partial class QBCommon : IAccounting
    {

        /// <summary>
        /// Returns true when a payment method matching the first 31 characters of paymentMethod
        /// already exists or has just been added. message is cleared on entry and gets text only
        /// from an add attempt or an exception, so a method that is found leaves it empty. Both the
        /// query and the add go through DoRequests on sessionmanager, so a QuickBooks session must
        /// already be begun on it.
        /// </summary>
        private bool CheckAndAddPaymentMethod(string paymentMethod, QBSessionManager sessionmanager, ref string message)
        {

            // Stays false unless the lookup matches or the add succeeds. Its value after the
            // lookup decides whether the add step runs at all.
            bool returnvalue = false;
            IMsgSetResponse responseset = null;
            IResponse response = null;
            IMsgSetRequest requestset = null;
            message = "";
            try
            {
                // Each step obtains its own request set. roeContinue makes QuickBooks carry on
                // past a failed request instead of stopping the set, although each set here holds
                // only one request.
                requestset = GetLatestMessageSetRequestInterface(sessionmanager, CommonUtility.BaseVersion.ToInt());
                requestset.Attributes.OnError = ENRqOnError.roeContinue;
                // The lookup uses the first 31 characters of the name, as the add does. Only the
                // first returned entry is compared below.
                requestset.AppendPaymentMethodQueryRq().ORPaymentMethodListQuery.FullNameList.Add(Left(paymentMethod, 31));
                responseset = sessionmanager.DoRequests(requestset);
                // A null or empty response list skips the comparison. returnvalue then stays false
                // and the method goes on to attempt an add.
                if ((responseset != null) && (responseset.ResponseList != null) && (responseset.ResponseList.Count > 0))
                {
                    response = responseset.ResponseList.GetAt(0);
                    // Any nonzero status, including a query that finds no match, counts as not
                    // found and leads to the add step.
                    if (response.StatusCode == 0)
                    {
                        if (response.Detail != null)
                        {
                            IPaymentMethodRetList paymentmehodset = (IPaymentMethodRetList)response.Detail;
                            if ((paymentmehodset != null) && (paymentmehodset.Count > 0))
                            {
                                if (paymentmehodset.GetAt(0).Name != null)
                                {
                                    // ToUpper on both sides makes the match ignore case, so an
                                    // existing "VISA" satisfies a request for "Visa" and no second
                                    // entry is created. For a 40-character name, both sides are
                                    // compared using the first 31 characters.
                                    if (paymentmehodset.GetAt(0).Name.GetValue().ToUpper() == Left(paymentMethod, 31).ToUpper())
                                    {
                                        returnvalue = true;
                                    }
                                }
                            }
                        }
                    }
                }
                // Reached only when nothing matched. The old set is cleared and replaced, so the
                // earlier query is not sent again with the add.
                if (returnvalue == false)
                {
                    requestset.ClearRequests();
                    requestset = GetLatestMessageSetRequestInterface(sessionmanager, CommonUtility.BaseVersion.ToInt());
                    requestset.Attributes.OnError = ENRqOnError.roeContinue;
                    // Only the first 31 characters of the name are sent on add, the same name the
                    // lookup above used.
                    requestset.AppendPaymentMethodAddRq().Name.SetValue(Left(paymentMethod, 31));
                    // The add is sent on the same session as the lookup. Its first response alone
                    // decides the outcome.
                    responseset = sessionmanager.DoRequests(requestset);
                    if ((responseset != null) && (responseset.ResponseList != null) && (responseset.ResponseList.Count > 0))
                    {
                        response = responseset.ResponseList.GetAt(0);
                        if (response.StatusCode == 0)
                        {
                            // The message shows the full paymentMethod text, even though
                            // QuickBooks only received its first 31 characters.
                            message = "Payment method " + paymentMethod + " created in QuickBooks";
                            returnvalue = true;
                        }
                        else
                        {
                            // A failed add leaves returnvalue false and passes the QuickBooks
                            // status text to the caller.
                            message = "Error while creating payment method. Error:" + response.StatusMessage;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and turned into a message. Wherever a call in the try
                // block can throw, returnvalue is still false, so this path returns false.
                m_Logger.Exception(ex, true);
                message = "Error while creating payment method. Error:" + ex.Message;
            }
            finally
            {
                // Drops the references to the QBFC request and response objects on every exit
                // path, including after an exception.
                responseset = null;
                response = null;
                requestset = null;
            }
            return returnvalue;
        }


        /// <summary>
        /// Same lookup-then-add flow as the payment method check, but for QuickBooks ship methods
        /// and with names cut to 15 characters. Returns true when the method is found or added.
        /// message stays empty when a match is found, and otherwise holds the add result or the
        /// exception text.
        /// </summary>
        private bool CheckAndAddShippingMethod(string shipmethod, QBSessionManager sessionmanager, ref string message)
        {

            bool returnvalue = false;
            IMsgSetResponse responseset = null;
            IResponse response = null;
            IMsgSetRequest requestset = null;
            message = "";
            try
            {
                requestset = GetLatestMessageSetRequestInterface(sessionmanager, CommonUtility.BaseVersion.ToInt());
                requestset.Attributes.OnError = ENRqOnError.roeContinue;

                // The lookup uses the first 15 characters of the name, as the add does. Only the
                // first returned entry is compared below.
                requestset.AppendShipMethodQueryRq().ORListQuery.FullNameList.Add(Left(shipmethod, 15));

                // The query result decides below whether the add runs. A missing response list
                // counts the same as no match.
                responseset = sessionmanager.DoRequests(requestset);

                if ((responseset != null) && (responseset.ResponseList != null) && (responseset.ResponseList.Count > 0))
                {
                    response = responseset.ResponseList.GetAt(0);

                    // A nonzero status, such as a query with no match, skips the comparison and
                    // falls through to the add.
                    if (response.StatusCode == 0)
                    {
                        if (response.Detail != null)
                        {
                            IShipMethodRetList shipmehodset = (IShipMethodRetList)response.Detail;
                            if ((shipmehodset != null) && (shipmehodset.Count > 0))
                            {
                                if (shipmehodset.GetAt(0).Name != null)
                                {
                                    // Worked example: "Overnight Express Air" is shortened to
                                    // "Overnight Expre" before the query. An existing entry
                                    // "OVERNIGHT EXPRE" then matches after both sides are
                                    // upper-cased, so nothing is added.
                                    if (shipmehodset.GetAt(0).Name.GetValue().ToUpper() == Left(shipmethod, 15).ToUpper())
                                    {
                                        returnvalue = true;
                                    }
                                }
                            }
                        }
                    }
                }


                // The add step runs only when the lookup found nothing. The request set is cleared
                // and rebuilt so that only the add request is sent.
                if (returnvalue == false)
                {
                    requestset.ClearRequests();
                    requestset = GetLatestMessageSetRequestInterface(sessionmanager, CommonUtility.BaseVersion.ToInt());
                    requestset.Attributes.OnError = ENRqOnError.roeContinue;

                    // Shipping method names are cut to their first 15 characters on add. This is a
                    // shorter limit than the 31 used for payment methods, and the lookup above
                    // uses the same truncated name.
                    requestset.AppendShipMethodAddRq().Name.SetValue(Left(shipmethod, 15));

                    // The first response of the add set alone decides success. No lookup is
                    // repeated afterwards to confirm the stored name.
                    responseset = sessionmanager.DoRequests(requestset);

                    if ((responseset != null) && (responseset.ResponseList != null) && (responseset.ResponseList.Count > 0))
                    {
                        response = responseset.ResponseList.GetAt(0);

                        if (response.StatusCode == 0)
                        {
                            // The message shows the full shipmethod text, even though only its
                            // first 15 characters were stored.
                            message = "Shipping method " + shipmethod + " created in QuickBooks";
                            returnvalue = true;
                        }
                        else
                        {
                            // A nonzero add status leaves returnvalue false and passes the
                            // QuickBooks status text to the caller.
                            message = "Error while creating Shipping method. Error:" + response.StatusMessage;
                        }

                    }

                }


            }
            catch (Exception ex)
            {
                // The exception is logged and its text becomes the message. Every call that can
                // throw runs while returnvalue is false, so this path returns false.
                m_Logger.Exception(ex, true);
                message = "Error while creating Shipping method. Error:" + ex.Message;
            }
            finally
            {
                // Clears the request and response references whatever way the try block ends.
                responseset = null;
                response = null;
                requestset = null;
            }
            return returnvalue;
        }

        /// <summary>
        /// Makes sure a sales tax item named taxcodeName exists and, when it must be added, links
        /// it to vendorname as its tax vendor. Unlike the other checks, the item name is used as
        /// given, with no truncation. Returns false without touching the tax item when the vendor
        /// cannot be confirmed or created; message then holds the vendor method's text.
        /// </summary>
        private bool CheckAndAddOutOfStateTaxCode(string taxcodeName, QBSessionManager sessionmanager, ref string message, string vendorname)
        {
            bool returnvalue = false;
            IMsgSetResponse responseset = null;
            IResponse response = null;
            IMsgSetRequest requestset = null;
            message = "";
            try
            {
                // The vendor is handled first because the add below refers to it through
                // TaxVendorRef. The same ref message is passed along, so "Vendor ... created"
                // survives when the tax item is then found and not added.
                if (CheckAndAddVendorForTaxCode(vendorname, sessionmanager, ref message))
                {
                    requestset = GetLatestMessageSetRequestInterface(sessionmanager, CommonUtility.BaseVersion.ToInt());
                    requestset.Attributes.OnError = ENRqOnError.roeContinue;
                    // The query looks up the item by the full taxcodeName. The add below also uses
                    // the full name, so a name too long for QuickBooks shows up as a failed add
                    // status.
                    requestset.AppendItemSalesTaxQueryRq().ORListQueryWithOwnerIDAndClass.FullNameList.Add(taxcodeName);

                    responseset = sessionmanager.DoRequests(requestset);
                    // A missing or empty response list leaves returnvalue false, which sends the
                    // method on to the add.
                    if ((responseset.ResponseList != null) && (responseset.ResponseList.Count > 0))
                    {
                        response = responseset.ResponseList.GetAt(0);
                        if (response.StatusCode == 0)
                        {
                            if (response.Detail != null)
                            {
                                IItemSalesTaxRetList itemtaxcodeset = (IItemSalesTaxRetList)response.Detail;
                                if ((itemtaxcodeset != null) && (itemtaxcodeset.Count > 0))
                                {
                                    // Case-insensitive match on the first returned item only. For
                                    // example, an existing "OOS TAX" satisfies a request for "oos
                                    // tax".
                                    if (itemtaxcodeset.GetAt(0).Name.GetValue().ToUpper() == taxcodeName.ToUpper())
                                    {
                                        returnvalue = true;
                                    }
                                }
                            }
                        }
                    }

                    // Runs only when the lookup did not match. The request set is rebuilt so that
                    // only the add request goes to QuickBooks.
                    if (returnvalue == false)
                    {
                        requestset.ClearRequests();
                        requestset = GetLatestMessageSetRequestInterface(sessionmanager, CommonUtility.BaseVersion.ToInt());
                        requestset.Attributes.OnError = ENRqOnError.roeContinue;
                        // Only the name and tax vendor are set on the new sales tax item. Any
                        // other fields are left for QuickBooks to fill in.
                        IItemSalesTaxAdd itemsalestaxadd = requestset.AppendItemSalesTaxAddRq();
                        itemsalestaxadd.Name.SetValue(taxcodeName);
                        // The vendor is referenced by the first 41 characters of vendorname, the
                        // same name CheckAndAddVendorForTaxCode matches and creates.
                        itemsalestaxadd.TaxVendorRef.FullName.SetValue(Left(vendorname, 41));
                        // Sends the add. Its first response decides success, and that outcome
                        // overwrites any message left by the vendor step.
                        responseset = sessionmanager.DoRequests(requestset);
                        if ((responseset.ResponseList != null) && (responseset.ResponseList.Count > 0))
                        {
                            response = responseset.ResponseList.GetAt(0);
                            if (response.StatusCode == 0)
                            {

                                // On success the message names the tax item and replaces any
                                // vendor message set earlier.
                                message = "Sales tax item " + taxcodeName + " created in QuickBooks";
                                returnvalue = true;
                            }
                            else
                            {
                                // A failed add returns false with the QuickBooks status text. A
                                // vendor that was just created stays in place.
                                message = "Error while creating sales tax item. Error:" + response.StatusMessage;
                            }

                        }

                    }

                }
            }
            catch (Exception ex)
            {
                // Exceptions from the tax item steps are logged and reported as a sales tax item
                // error. The vendor method catches its own exceptions.
                m_Logger.Exception(ex, true);
                message = "Error while creating sales tax item. Error:" + ex.Message;
            }
            finally
            {
                responseset = null;
                response = null;
                requestset = null;
            }
            return returnvalue;
        }

        /// <summary>
        /// Makes sure a vendor named by the first 41 characters of VendorName exists. It returns
        /// true if the vendor is found by a case-insensitive match on the first returned entry, or
        /// if it is added successfully. message is cleared first and stays empty when the vendor
        /// already exists.
        /// </summary>
        private bool CheckAndAddVendorForTaxCode(string VendorName, QBSessionManager sessionmanager, ref string message)
        {
            bool returnvalue = false;
            IMsgSetResponse responseset = null;
            IResponse response = null;
            IMsgSetRequest requestset = null;
            message = "";
            try
            {

                requestset = GetLatestMessageSetRequestInterface(sessionmanager, CommonUtility.BaseVersion.ToInt());
                requestset.Attributes.OnError = ENRqOnError.roeContinue;
                // Queries by the truncated name. For a 50-character name, only the first 41
                // characters are searched, compared and later added.
                requestset.AppendVendorQueryRq().ORVendorListQuery.FullNameList.Add(Left(VendorName, 41));

                responseset = sessionmanager.DoRequests(requestset);
                // The response list is checked for null and emptiness before its first entry is
                // read. A nonzero status skips the match test.
                if ((responseset.ResponseList != null) && (responseset.ResponseList.Count > 0))
                {
                    response = responseset.ResponseList.GetAt(0);
                    if (response.StatusCode == 0)
                    {
                        if (response.Detail != null)
                        {
                            IVendorRetList VendorList = (IVendorRetList)response.Detail;
                            if ((VendorList != null) && (VendorList.Count > 0))
                            {
                                // The stored name and the truncated request are compared
                                // case-insensitively. A match skips the add entirely.
                                if (VendorList.GetAt(0).Name.GetValue().ToUpper() == Left(VendorName, 41).ToUpper())
                                {
                                    returnvalue = true;
                                }
                            }
                        }
                    }
                }

                // No match means an add. The request set is cleared and replaced so the earlier
                // query is not sent again.
                if (returnvalue == false)
                {
                    requestset.ClearRequests();
                    requestset = GetLatestMessageSetRequestInterface(sessionmanager, CommonUtility.BaseVersion.ToInt());
                    requestset.Attributes.OnError = ENRqOnError.roeContinue;
                    // Creates the vendor with only its truncated name. This is the same text the
                    // tax item later uses for TaxVendorRef.
                    requestset.AppendVendorAddRq().Name.SetValue(Left(VendorName, 41));
                    responseset = sessionmanager.DoRequests(requestset);
                    if ((responseset.ResponseList != null) && (responseset.ResponseList.Count > 0))
                    {
                        response = responseset.ResponseList.GetAt(0);
                        if (response.StatusCode == 0)
                        {
                            // Unlike the payment and shipping messages, this one shows the
                            // truncated name that was actually stored.
                            message = "Vendor " + Left(VendorName, 41) + " created in QuickBooks";
                            returnvalue = true;
                        }
                        else
                        {
                            // A failed add returns false, and the caller's tax item step is
                            // skipped.
                            message = "Error while creating Vendor. Error:" + response.StatusMessage;
                        }

                    }

                }
            }
            catch (Exception ex)
            {
                // Logs the exception and returns false with its text. The tax code caller then
                // skips its own steps.
                m_Logger.Exception(ex, true);
                message = "Error while creating Vendor. Error:" + ex.Message;
            }
            finally
            {
                responseset = null;
                response = null;
                requestset = null;
            }
            return returnvalue;
        }

        /// <summary>
        /// Builds a QBDItemResponse from response.Detail using the label crateitemtype[i]:
        /// "Non-Inventory", "Inventory", "Service", "Other Charge" or "Sales Tax Item", matched
        /// exactly and with case. Any other label leaves the result null. A missing key i, or a
        /// Detail that does not cast to the chosen type, throws; the outer catch logs it and
        /// rethrows, except inside the Inventory branch, which has its own fallback.
        /// QtyonsalesOrders is passed by value and is only a default for the available-quantity
        /// calculation.
        /// </summary>
        private QBDItemResponse ParseMissingCreateItemResponse(ref Dictionary<int, string> crateitemtype, int i, IResponse response, double QtyonsalesOrders)
        {
            // Stays null for an unrecognised label, and that null is what the method returns.
            QBDItemResponse qBDItemResponse = null;
            try
            {
                // Reading the dictionary with an indexer throws when i is not a key. The outer
                // catch then logs the exception and rethrows it.
                if (crateitemtype[i] == "Non-Inventory")
                {
                    // The cast throws if Detail is not a non-inventory record, and that exception
                    // propagates out of the method.
                    IItemNonInventoryRet ItemNonInvRet = (IItemNonInventoryRet)response.Detail;
                    qBDItemResponse = new QBDItemResponse();
                    qBDItemResponse.ItemType = "Non-Inventory";
                    // Each optional QBFC field is null when QuickBooks left it out. Every field
                    // copied here is guarded so the matching property keeps its default.
                    if (ItemNonInvRet.FullName != null)
                    {
                        qBDItemResponse.FullyQualifiedName = ItemNonInvRet.FullName.GetValue();
                    }
                    if (ItemNonInvRet.Name != null)
                    {
                        qBDItemResponse.FullName = ItemNonInvRet.Name.GetValue();
                    }
                    if (ItemNonInvRet.ListID != null)
                    {
                        qBDItemResponse.ListID = ItemNonInvRet.ListID.GetValue();
                    }
                    if (ItemNonInvRet.EditSequence != null)
                    {
                        qBDItemResponse.EditSequence = ItemNonInvRet.EditSequence.GetValue();
                    }
                    // The time stamp is the local time of parsing, not a modification time read
                    // from QuickBooks.
                    qBDItemResponse.LastModifiedDate = DateTime.Now;
                    if (ItemNonInvRet.ManufacturerPartNumber != null)
                    {
                        qBDItemResponse.ManufacturersPartName = ItemNonInvRet.ManufacturerPartNumber.GetValue();
                    }
                    // A non-inventory item carries either separate sales and purchase data or one
                    // shared block. This branch reads the separate form, with distinct expense and
                    // income accounts and descriptions.
                    if (ItemNonInvRet.ORSalesPurchase != null && ItemNonInvRet.ORSalesPurchase.SalesAndPurchase != null)
                    {
                        if (ItemNonInvRet.ORSalesPurchase.SalesAndPurchase.ExpenseAccountRef != null && ItemNonInvRet.ORSalesPurchase.SalesAndPurchase.ExpenseAccountRef.ListID != null)
                        {
                            qBDItemResponse.ExpenseAccount = ItemNonInvRet.ORSalesPurchase.SalesAndPurchase.ExpenseAccountRef.ListID.GetValue();
                        }
                        if (ItemNonInvRet.ORSalesPurchase.SalesAndPurchase.IncomeAccountRef != null && ItemNonInvRet.ORSalesPurchase.SalesAndPurchase.IncomeAccountRef.ListID != null)
                        {
                            qBDItemResponse.IncomeAccount = ItemNonInvRet.ORSalesPurchase.SalesAndPurchase.IncomeAccountRef.ListID.GetValue();
                        }
                        if (ItemNonInvRet.ORSalesPurchase.SalesAndPurchase.SalesPrice != null)
                        {
                            qBDItemResponse.SalesPrice = ItemNonInvRet.ORSalesPurchase.SalesAndPurchase.SalesPrice.GetValue();
                        }
                        if (ItemNonInvRet.ORSalesPurchase.SalesAndPurchase.PurchaseCost != null)
                        {
                            qBDItemResponse.Cost = ItemNonInvRet.ORSalesPurchase.SalesAndPurchase.PurchaseCost.GetValue();
                        }
                        if (ItemNonInvRet.ORSalesPurchase.SalesAndPurchase.PurchaseDesc != null)
                        {
                            qBDItemResponse.ItemPurchaseDescription = ItemNonInvRet.ORSalesPurchase.SalesAndPurchase.PurchaseDesc.GetValue();
                        }
                        if (ItemNonInvRet.ORSalesPurchase.SalesAndPurchase.SalesDesc != null)
                        {
                            qBDItemResponse.ItemDescription = ItemNonInvRet.ORSalesPurchase.SalesAndPurchase.SalesDesc.GetValue();
                        }
                    }
                    else
                    {
                        // In the shared form there is a single account, so its ListID fills both
                        // ExpenseAccount and IncomeAccount.
                        if (ItemNonInvRet.ORSalesPurchase != null && ItemNonInvRet.ORSalesPurchase.SalesOrPurchase != null)
                        {
                            if (ItemNonInvRet.ORSalesPurchase.SalesOrPurchase.AccountRef != null && ItemNonInvRet.ORSalesPurchase.SalesOrPurchase.AccountRef.ListID != null)
                            {
                                qBDItemResponse.ExpenseAccount = ItemNonInvRet.ORSalesPurchase.SalesOrPurchase.AccountRef.ListID.GetValue();
                            }
                            if (ItemNonInvRet.ORSalesPurchase.SalesOrPurchase.AccountRef != null && ItemNonInvRet.ORSalesPurchase.SalesOrPurchase.AccountRef.ListID != null)
                            {
                                qBDItemResponse.IncomeAccount = ItemNonInvRet.ORSalesPurchase.SalesOrPurchase.AccountRef.ListID.GetValue();
                            }
                            // Only a fixed price is read. When the item is priced by percent,
                            // ORPrice.Price is null and SalesPrice keeps its default.
                            if (ItemNonInvRet.ORSalesPurchase.SalesOrPurchase.ORPrice != null && ItemNonInvRet.ORSalesPurchase.SalesOrPurchase.ORPrice.Price != null)
                            {
                                qBDItemResponse.SalesPrice = ItemNonInvRet.ORSalesPurchase.SalesOrPurchase.ORPrice.Price.GetValue();
                            }
                            // The single description fills both the purchase and sales description
                            // fields.
                            if (ItemNonInvRet.ORSalesPurchase.SalesOrPurchase.Desc != null)
                            {
                                qBDItemResponse.ItemPurchaseDescription = ItemNonInvRet.ORSalesPurchase.SalesOrPurchase.Desc.GetValue();
                                qBDItemResponse.ItemDescription = ItemNonInvRet.ORSalesPurchase.SalesOrPurchase.Desc.GetValue();
                            }
                        }
                    }
                }
                else
                {
                    // Sales tax items carry no accounts or prices here. Only the name, identifiers
                    // and description are copied.
                    if (crateitemtype[i] == "Sales Tax Item")
                    {
                        IItemSalesTaxRet ItemSaleTaxRet = null;
                        ItemSaleTaxRet = (IItemSalesTaxRet)response.Detail;
                        qBDItemResponse = new QBDItemResponse();
                        qBDItemResponse.LastModifiedDate = DateTime.Now;
                        // The short name fills both FullyQualifiedName and FullName. An empty
                        // value is treated the same as a missing one.
                        if (ItemSaleTaxRet.Name != null && ItemSaleTaxRet.Name.GetValue().ToStr() != "")
                        {
                            qBDItemResponse.FullyQualifiedName = ItemSaleTaxRet.Name.GetValue();
                            qBDItemResponse.FullName = ItemSaleTaxRet.Name.GetValue();
                        }
                        // An empty ListID or EditSequence leaves the target property at its
                        // default instead of storing an empty string.
                        if (ItemSaleTaxRet.ListID != null && ItemSaleTaxRet.ListID.GetValue().ToStr() != "")
                        {
                            qBDItemResponse.ListID = ItemSaleTaxRet.ListID.GetValue().ToStr();
                        }
                        if (ItemSaleTaxRet.EditSequence != null && ItemSaleTaxRet.EditSequence.GetValue().ToStr() != "")
                        {
                            qBDItemResponse.EditSequence = ItemSaleTaxRet.EditSequence.GetValue().ToStr();
                        }
                        if (ItemSaleTaxRet.ItemDesc != null)
                        {
                            qBDItemResponse.ItemDescription = ItemSaleTaxRet.ItemDesc.GetValue().ToStr();
                        }
                        qBDItemResponse.ItemType = "Sales Tax Item";
                    }
                    else
                    {
                        // Inventory parsing has its own try block. If it fails, the same detail is
                        // parsed again as a non-inventory item instead of the error being
                        // rethrown.
                        if (crateitemtype[i] == "Inventory")
                        {
                            try
                            {
                                IItemInventoryRet ItemInvRet = null;
                                // The cast throws if Detail is not an inventory record.
                                // qBDItemResponse is still null at that point, and the catch below
                                // takes over.
                                ItemInvRet = (IItemInventoryRet)response.Detail;
                                qBDItemResponse = new QBDItemResponse();
                                qBDItemResponse.LastModifiedDate = DateTime.Now;
                                if (ItemInvRet.FullName != null && ItemInvRet.FullName.GetValue().ToStr() != "")
                                {
                                    qBDItemResponse.FullyQualifiedName = ItemInvRet.FullName.GetValue().ToStr();
                                }
                                if (ItemInvRet.Name != null && ItemInvRet.Name.GetValue().ToStr() != "")
                                {
                                    qBDItemResponse.FullName = ItemInvRet.Name.GetValue().ToStr();
                                }
                                if (ItemInvRet.ListID != null && ItemInvRet.ListID.GetValue().ToStr() != "")
                                {
                                    qBDItemResponse.ListID = ItemInvRet.ListID.GetValue().ToStr();
                                }
                                if (ItemInvRet.EditSequence != null && ItemInvRet.EditSequence.GetValue().ToStr() != "")
                                {
                                    qBDItemResponse.EditSequence = ItemInvRet.EditSequence.GetValue().ToStr();
                                }
                                // The cost of goods sold account is stored as ExpenseAccount. The
                                // asset account is copied only for inventory items.
                                if (ItemInvRet.COGSAccountRef != null && ItemInvRet.COGSAccountRef.ListID != null && ItemInvRet.COGSAccountRef.ListID.GetValue().ToStr() != "")
                                {
                                    qBDItemResponse.ExpenseAccount = ItemInvRet.COGSAccountRef.ListID.GetValue().ToStr();
                                }
                                if (ItemInvRet.AssetAccountRef != null && ItemInvRet.AssetAccountRef.ListID != null && ItemInvRet.AssetAccountRef.ListID.GetValue().ToStr() != "")
                                {
                                    qBDItemResponse.AssetAccount = ItemInvRet.AssetAccountRef.ListID.GetValue().ToStr();
                                }
                                if (ItemInvRet.IncomeAccountRef != null && ItemInvRet.IncomeAccountRef.ListID != null && ItemInvRet.IncomeAccountRef.ListID.GetValue().ToStr() != "")
                                {
                                    qBDItemResponse.IncomeAccount = ItemInvRet.IncomeAccountRef.ListID.GetValue().ToStr();
                                }
                                qBDItemResponse.ItemType = "Inventory";
                                // SalesPrice, QuantityOnHand and PurchaseCost are read without
                                // null checks. A missing one throws and sends parsing into the
                                // non-inventory fallback below.
                                qBDItemResponse.SalesPrice = ItemInvRet.SalesPrice.GetValue().ToDouble();
                                qBDItemResponse.QtyOnHand = ItemInvRet.QuantityOnHand.GetValue().ToDouble();
                                qBDItemResponse.Cost = ItemInvRet.PurchaseCost.GetValue().ToDouble();
                                // PurchaseDesc fills ItemDescription first. A SalesDesc further
                                // down replaces it when one is present.
                                if (ItemInvRet.PurchaseDesc != null)
                                {
                                    qBDItemResponse.ItemDescription = ItemInvRet.PurchaseDesc.GetValue().ToStr();
                                }
                                if (ItemInvRet.ManufacturerPartNumber != null)
                                {
                                    qBDItemResponse.ManufacturersPartName = ItemInvRet.ManufacturerPartNumber.GetValue().ToStr();
                                }
                                // A quantity on sales orders returned by QuickBooks replaces the
                                // passed-in default. Because the parameter is passed by value, the
                                // caller's variable is not changed.
                                if (ItemInvRet.QuantityOnSalesOrder != null)
                                {
                                    QtyonsalesOrders = ItemInvRet.QuantityOnSalesOrder.GetValue().ToDouble();
                                }
                                if (ItemInvRet.PurchaseDesc != null)
                                {
                                    qBDItemResponse.ItemPurchaseDescription = ItemInvRet.PurchaseDesc.GetValue().ToStr();
                                }
                                // Worked example: 10.456 on hand and 2 on sales orders gives
                                // 8.456, which rounds to 8.46. When QuantityOnSalesOrder is
                                // absent, the passed-in value is subtracted instead.
                                qBDItemResponse.AvailableQty = Math.Round(qBDItemResponse.QtyOnHand - QtyonsalesOrders, 2);
                                // SalesDesc takes priority over the PurchaseDesc written earlier
                                // into ItemDescription.
                                if (ItemInvRet.SalesDesc != null)
                                {
                                    qBDItemResponse.ItemDescription = ItemInvRet.SalesDesc.GetValue();
                                }
                            }
                            catch (Exception ex)
                            {
                                // Any failure in the inventory branch is logged, and the detail is
                                // then retried as a non-inventory record labelled "Non-Inventory".
                                m_Logger.Exception(ex, true);
                                try
                                {
                                    // If this cast fails, qBDItemResponse still holds whatever the
                                    // inventory attempt built: null if the first cast failed, or a
                                    // partly filled object otherwise.
                                    IItemNonInventoryRet ItemNonInvRet = (IItemNonInventoryRet)response.Detail;
                                    qBDItemResponse = new QBDItemResponse();
                                    qBDItemResponse.LastModifiedDate = DateTime.Now;
                                    qBDItemResponse.ItemType = "Non-Inventory";
                                    if (ItemNonInvRet.FullName != null)
                                    {
                                        qBDItemResponse.FullyQualifiedName = ItemNonInvRet.FullName.GetValue();
                                    }
                                    if (ItemNonInvRet.Name != null)
                                    {
                                        qBDItemResponse.FullName = ItemNonInvRet.Name.GetValue();
                                    }
                                    if (ItemNonInvRet.ListID != null)
                                    {
                                        qBDItemResponse.ListID = ItemNonInvRet.ListID.GetValue();
                                    }
                                    if (ItemNonInvRet.EditSequence != null)
                                    {
                                        qBDItemResponse.EditSequence = ItemNonInvRet.EditSequence.GetValue();
                                    }
                                    if (ItemNonInvRet.ManufacturerPartNumber != null)
                                    {
                                        qBDItemResponse.ManufacturersPartName = ItemNonInvRet.ManufacturerPartNumber.GetValue();
                                    }
                                    // Same mapping as the "Non-Inventory" branch: separate
                                    // accounts and descriptions come from SalesAndPurchase.
                                    if (ItemNonInvRet.ORSalesPurchase != null && ItemNonInvRet.ORSalesPurchase.SalesAndPurchase != null)
                                    {
                                        if (ItemNonInvRet.ORSalesPurchase.SalesAndPurchase.ExpenseAccountRef != null && ItemNonInvRet.ORSalesPurchase.SalesAndPurchase.ExpenseAccountRef.ListID != null)
                                        {
                                            qBDItemResponse.ExpenseAccount = ItemNonInvRet.ORSalesPurchase.SalesAndPurchase.ExpenseAccountRef.ListID.GetValue();
                                        }
                                        if (ItemNonInvRet.ORSalesPurchase.SalesAndPurchase.IncomeAccountRef != null && ItemNonInvRet.ORSalesPurchase.SalesAndPurchase.IncomeAccountRef.ListID != null)
                                        {
                                            qBDItemResponse.IncomeAccount = ItemNonInvRet.ORSalesPurchase.SalesAndPurchase.IncomeAccountRef.ListID.GetValue();
                                        }
                                        if (ItemNonInvRet.ORSalesPurchase.SalesAndPurchase.SalesPrice != null)
                                        {
                                            qBDItemResponse.SalesPrice = ItemNonInvRet.ORSalesPurchase.SalesAndPurchase.SalesPrice.GetValue();
                                        }
                                        if (ItemNonInvRet.ORSalesPurchase.SalesAndPurchase.PurchaseCost != null)
                                        {
                                            qBDItemResponse.Cost = ItemNonInvRet.ORSalesPurchase.SalesAndPurchase.PurchaseCost.GetValue();
                                        }
                                        if (ItemNonInvRet.ORSalesPurchase.SalesAndPurchase.PurchaseDesc != null)
                                        {
                                            qBDItemResponse.ItemPurchaseDescription = ItemNonInvRet.ORSalesPurchase.SalesAndPurchase.PurchaseDesc.GetValue();
                                        }
                                        if (ItemNonInvRet.ORSalesPurchase.SalesAndPurchase.SalesDesc != null)
                                        {
                                            qBDItemResponse.ItemDescription = ItemNonInvRet.ORSalesPurchase.SalesAndPurchase.SalesDesc.GetValue();
                                        }
                                    }
                                    else
                                    {
                                        // In the shared form, one account fills both account
                                        // fields and one description fills both description
                                        // fields.
                                        if (ItemNonInvRet.ORSalesPurchase != null && ItemNonInvRet.ORSalesPurchase.SalesOrPurchase != null)
                                        {
                                            if (ItemNonInvRet.ORSalesPurchase.SalesOrPurchase.AccountRef != null && ItemNonInvRet.ORSalesPurchase.SalesOrPurchase.AccountRef.ListID != null)
                                            {
                                                qBDItemResponse.ExpenseAccount = ItemNonInvRet.ORSalesPurchase.SalesOrPurchase.AccountRef.ListID.GetValue();
                                            }
                                            if (ItemNonInvRet.ORSalesPurchase.SalesOrPurchase.AccountRef != null && ItemNonInvRet.ORSalesPurchase.SalesOrPurchase.AccountRef.ListID != null)
                                            {
                                                qBDItemResponse.IncomeAccount = ItemNonInvRet.ORSalesPurchase.SalesOrPurchase.AccountRef.ListID.GetValue();
                                            }
                                            if (ItemNonInvRet.ORSalesPurchase.SalesOrPurchase.ORPrice != null && ItemNonInvRet.ORSalesPurchase.SalesOrPurchase.ORPrice.Price != null)
                                            {
                                                qBDItemResponse.SalesPrice = ItemNonInvRet.ORSalesPurchase.SalesOrPurchase.ORPrice.Price.GetValue();
                                            }
                                            if (ItemNonInvRet.ORSalesPurchase.SalesOrPurchase.Desc != null)
                                            {
                                                qBDItemResponse.ItemPurchaseDescription = ItemNonInvRet.ORSalesPurchase.SalesOrPurchase.Desc.GetValue();
                                                qBDItemResponse.ItemDescription = ItemNonInvRet.ORSalesPurchase.SalesOrPurchase.Desc.GetValue();
                                            }
                                        }
                                    }
                                }
                                catch (Exception ex2)
                                {
                                    // A failure in the fallback is logged and swallowed, so the
                                    // method returns what was built so far instead of throwing.
                                    m_Logger.Exception(ex2, true);
                                }
                            }
                        }
                        else
                        {
                            // Service items use the same either-or layout as non-inventory items,
                            // but only accounts and prices are copied, not descriptions.
                            if (crateitemtype[i] == "Service")
                            {
                                // A failed cast here propagates through the outer catch to the
                                // caller.
                                IItemServiceRet ItemSerRet = (IItemServiceRet)response.Detail;
                                qBDItemResponse = new QBDItemResponse();
                                qBDItemResponse.ItemType = "Service";
                                qBDItemResponse.LastModifiedDate = DateTime.Now;
                                if (ItemSerRet.FullName != null)
                                {
                                    qBDItemResponse.FullyQualifiedName = ItemSerRet.FullName.GetValue();
                                }
                                if (ItemSerRet.Name != null)
                                {
                                    qBDItemResponse.FullName = ItemSerRet.Name.GetValue();
                                }
                                if (ItemSerRet.ListID != null)
                                {
                                    qBDItemResponse.ListID = ItemSerRet.ListID.GetValue();
                                }
                                if (ItemSerRet.EditSequence != null)
                                {
                                    qBDItemResponse.EditSequence = ItemSerRet.EditSequence.GetValue();
                                }
                                // Separate sales and purchase data supply distinct expense and
                                // income accounts, the sales price and the purchase cost.
                                if (ItemSerRet.ORSalesPurchase != null && ItemSerRet.ORSalesPurchase.SalesAndPurchase != null)
                                {
                                    if (ItemSerRet.ORSalesPurchase.SalesAndPurchase.ExpenseAccountRef != null && ItemSerRet.ORSalesPurchase.SalesAndPurchase.ExpenseAccountRef.ListID != null)
                                    {
                                        qBDItemResponse.ExpenseAccount = ItemSerRet.ORSalesPurchase.SalesAndPurchase.ExpenseAccountRef.ListID.GetValue();
                                    }
                                    if (ItemSerRet.ORSalesPurchase.SalesAndPurchase.IncomeAccountRef != null && ItemSerRet.ORSalesPurchase.SalesAndPurchase.IncomeAccountRef.ListID != null)
                                    {
                                        qBDItemResponse.IncomeAccount = ItemSerRet.ORSalesPurchase.SalesAndPurchase.IncomeAccountRef.ListID.GetValue();
                                    }
                                    if (ItemSerRet.ORSalesPurchase.SalesAndPurchase.SalesPrice != null)
                                    {
                                        qBDItemResponse.SalesPrice = ItemSerRet.ORSalesPurchase.SalesAndPurchase.SalesPrice.GetValue();
                                    }
                                    if (ItemSerRet.ORSalesPurchase.SalesAndPurchase.PurchaseCost != null)
                                    {
                                        qBDItemResponse.Cost = ItemSerRet.ORSalesPurchase.SalesAndPurchase.PurchaseCost.GetValue();
                                    }
                                }
                                else
                                {
                                    // In the shared form the single account fills both account
                                    // fields. Only a fixed price is read, so a percent price
                                    // leaves SalesPrice at its default.
                                    if (ItemSerRet.ORSalesPurchase != null && ItemSerRet.ORSalesPurchase.SalesOrPurchase != null)
                                    {
                                        if (ItemSerRet.ORSalesPurchase.SalesOrPurchase.AccountRef != null && ItemSerRet.ORSalesPurchase.SalesOrPurchase.AccountRef.ListID != null)
                                        {
                                            qBDItemResponse.ExpenseAccount = ItemSerRet.ORSalesPurchase.SalesOrPurchase.AccountRef.ListID.GetValue();
                                        }
                                        if (ItemSerRet.ORSalesPurchase.SalesOrPurchase.AccountRef != null && ItemSerRet.ORSalesPurchase.SalesOrPurchase.AccountRef.ListID != null)
                                        {
                                            qBDItemResponse.IncomeAccount = ItemSerRet.ORSalesPurchase.SalesOrPurchase.AccountRef.ListID.GetValue();
                                        }
                                        if (ItemSerRet.ORSalesPurchase.SalesOrPurchase.ORPrice != null && ItemSerRet.ORSalesPurchase.SalesOrPurchase.ORPrice.Price != null)
                                        {
                                            qBDItemResponse.SalesPrice = ItemSerRet.ORSalesPurchase.SalesOrPurchase.ORPrice.Price.GetValue();
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Other charge items are mapped like service items. This is the
                                // last label checked, so any label not matched by now returns
                                // null.
                                if (crateitemtype[i] == "Other Charge")
                                {
                                    // The cast throws if Detail is not an other-charge record, and
                                    // that exception reaches the outer catch.
                                    IItemOtherChargeRet ItemOtherRet = (IItemOtherChargeRet)response.Detail;
                                    qBDItemResponse = new QBDItemResponse();
                                    qBDItemResponse.ItemType = "Other Charge";
                                    qBDItemResponse.LastModifiedDate = DateTime.Now;
                                    if (ItemOtherRet.FullName != null)
                                    {
                                        qBDItemResponse.FullyQualifiedName = ItemOtherRet.FullName.GetValue();
                                    }
                                    if (ItemOtherRet.Name != null)
                                    {
                                        qBDItemResponse.FullName = ItemOtherRet.Name.GetValue();
                                    }
                                    if (ItemOtherRet.ListID != null)
                                    {
                                        qBDItemResponse.ListID = ItemOtherRet.ListID.GetValue();
                                    }
                                    if (ItemOtherRet.EditSequence != null)
                                    {
                                        qBDItemResponse.EditSequence = ItemOtherRet.EditSequence.GetValue();
                                    }
                                    if (ItemOtherRet.ORSalesPurchase != null && ItemOtherRet.ORSalesPurchase.SalesAndPurchase != null)
                                    {
                                        if (ItemOtherRet.ORSalesPurchase.SalesAndPurchase.ExpenseAccountRef != null && ItemOtherRet.ORSalesPurchase.SalesAndPurchase.ExpenseAccountRef.ListID != null)
                                        {
                                            qBDItemResponse.ExpenseAccount = ItemOtherRet.ORSalesPurchase.SalesAndPurchase.ExpenseAccountRef.ListID.GetValue();
                                        }
                                        if (ItemOtherRet.ORSalesPurchase.SalesAndPurchase.IncomeAccountRef != null && ItemOtherRet.ORSalesPurchase.SalesAndPurchase.IncomeAccountRef.ListID != null)
                                        {
                                            qBDItemResponse.IncomeAccount = ItemOtherRet.ORSalesPurchase.SalesAndPurchase.IncomeAccountRef.ListID.GetValue();
                                        }
                                        if (ItemOtherRet.ORSalesPurchase.SalesAndPurchase.SalesPrice != null)
                                        {
                                            qBDItemResponse.SalesPrice = ItemOtherRet.ORSalesPurchase.SalesAndPurchase.SalesPrice.GetValue();
                                        }
                                        if (ItemOtherRet.ORSalesPurchase.SalesAndPurchase.PurchaseCost != null)
                                        {
                                            qBDItemResponse.Cost = ItemOtherRet.ORSalesPurchase.SalesAndPurchase.PurchaseCost.GetValue();
                                        }
                                    }
                                    else
                                    {
                                        if (ItemOtherRet.ORSalesPurchase != null && ItemOtherRet.ORSalesPurchase.SalesOrPurchase != null)
                                        {
                                            // The one shared account is written to both
                                            // ExpenseAccount and IncomeAccount within a single
                                            // guard.
                                            if (ItemOtherRet.ORSalesPurchase.SalesOrPurchase.AccountRef != null && ItemOtherRet.ORSalesPurchase.SalesOrPurchase.AccountRef.ListID != null)
                                            {
                                                qBDItemResponse.ExpenseAccount = ItemOtherRet.ORSalesPurchase.SalesOrPurchase.AccountRef.ListID.GetValue();
                                                qBDItemResponse.IncomeAccount = ItemOtherRet.ORSalesPurchase.SalesOrPurchase.AccountRef.ListID.GetValue();
                                            }
                                            // Only a fixed price is taken. A percent price leaves
                                            // SalesPrice at its default.
                                            if (ItemOtherRet.ORSalesPurchase.SalesOrPurchase.ORPrice != null && ItemOtherRet.ORSalesPurchase.SalesOrPurchase.ORPrice.Price != null)
                                            {
                                                qBDItemResponse.SalesPrice = ItemOtherRet.ORSalesPurchase.SalesOrPurchase.ORPrice.Price.GetValue();
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex3)
            {
                // Logs the exception and rethrows it, so the caller sees failures from every
                // branch except the inventory fallback.
                m_Logger.Exception(ex3, true);
                throw ex3;
            }
            // Returns null when the label matches none of the five types. Otherwise it returns the
            // object built by the chosen branch.
            return qBDItemResponse;
        }
       
    }
}
