/*
 * Before a sales document is added, works out how many units of each inventory assembly item it
 * asks for, compares that with the quantity on hand in the open QuickBooks company file, and
 * builds the shortfall with BuildAssemblyAdd requests. The request JSON is parsed by request type,
 * and quantities are summed per item full name into shared dictionaries; each distinct name goes
 * into a single item query. The query response yields the shortfall per assembly, and one build
 * request is then appended per short item, with site and location taken from the item's first
 * line. The method returns null when nothing had to be built or every build succeeded, and a
 * MessageDTO with Status false and a message on the first failure or exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnifyDTO;
using UnifyDTO.Response;
using DT = UnifyDTO;
using UnifyDTO.Request;

using UnifyUtility.Logging;

namespace UnifyAccounting
{
    internal partial class QBCommon : UnifyAccounting.IAccounting
    {
        #region Common

        /// <summary>
        /// This function builds the assembly request from QB Company file based on given request.
        /// </summary>
        /// <param name="Request">Contains assembly request as JSON string.</param>
        /// <param name="requestType">Contains the type of request.</param>
        /// <param name="sessionmanager">QBSessionManager object which is already open with company file</param>
        /// <returns>If a BuildAssembly request fails returns a message with status code unsuccessful
        /// and related error message; otherwise returns null.</returns>
        private MessageDTO CheckAndBuildAssembly(string Request, string requestType, Interop.QBFC16.QBSessionManager sessionmanager)
        {
            //declaration and initialization
            MessageDTO objMessageDTO = null;
            // Holds the result of whichever DoRequests call ran last, first the item query and
            // then the batch of build requests.
            Interop.QBFC16.IMsgSetResponse responseList = null;
            // First response of the item query, kept so that its status message can stand in if a
            // build response slot comes back null.
            Interop.QBFC16.IResponse responseItem = null;

            // Message set that first carries the item query and is later replaced by a fresh set
            // that carries only build requests.
            Interop.QBFC16.IMsgSetRequest requestList = null;
            // Total quantity requested per item full name, summed over every line that names the
            // item.
            Dictionary<string, double> dictionaryItemQty = null;
            // Quantity to build per assembly item, equal to the requested total minus the quantity
            // on hand, filled only for items that are short.
            Dictionary<string, double> dictionaryItemQtyRequired = null;
            // Site, or "site:location", per item full name, taken from the first line for that
            // item only.
            Dictionary<string, string> dictionaryItemSite = null;

            // Any exception from JSON parsing or from the QuickBooks calls is turned into a
            // failure message by the catch block.
            try
            {
                // Created before any work so the catch block always has an object to fill; Status
                // only becomes false on a path that returns it.
                objMessageDTO = new MessageDTO();
                objMessageDTO.Status = true;

                //this function returns latest available QB request object
                requestList = GetLatestMessageSetRequestInterface(sessionmanager, UtilityFunctions.ToInt(UnifyUtility.CommonUtility.BaseVersion));

                //sets attributes of IMsgSetRequest interface object( .QBFC16)
                requestList.Attributes.OnError = Interop.QBFC16.ENRqOnError.roeContinue;

                //adds ItemQueryRq to a IMsgSetRequest object(.QBFC16)
                Interop.QBFC16.IItemQuery itemQuery = requestList.AppendItemQueryRq();

                // Default string comparer, so keys are case-sensitive: "Widget" and "widget" would
                // be summed and queried as two separate items.
                dictionaryItemQty = new Dictionary<string, double>();
                dictionaryItemQtyRequired = new Dictionary<string, double>();
                dictionaryItemSite = new Dictionary<string, string>();
                // Matching is exact and case-sensitive; any other request type leaves the
                // full-name list empty, so no query is sent and the method returns null.
                switch (requestType)
                {
                    // Invoice lines are read from InvoiceAdd.InvoiceLineAdd; a null parse result
                    // or missing line list skips straight to the empty-query check.
                    case "INVOICE":
                        InvoiceAddRq objInvoiceAdd = UnifyUtility.CommonUtility.convertJsonToObject<InvoiceAddRq>(Request);
                        if (objInvoiceAdd != null && objInvoiceAdd.InvoiceAdd != null && objInvoiceAdd.InvoiceAdd.InvoiceLineAdd != null)
                        {
                            // adds the full name of Item for which quantity is required to Item query,
                            // if the same item occurs more than once its quantities are summed
                            for (int i = 0; i < objInvoiceAdd.InvoiceAdd.InvoiceLineAdd.Count; i++)
                            {

                                // Lines with no item reference or an empty full name, such as
                                // description-only lines, take no part in the check.
                                if (objInvoiceAdd.InvoiceAdd.InvoiceLineAdd[i].ItemRef != null &&
                                    UtilityFunctions.ToStr(objInvoiceAdd.InvoiceAdd.InvoiceLineAdd[i].ItemRef.FullName) != "")
                                {
                                    // A repeated item only adds to the running total; it is not
                                    // queried again, and any site on the later line is ignored.
                                    if (dictionaryItemQty.ContainsKey(UtilityFunctions.ToStr
                                        (objInvoiceAdd.InvoiceAdd.InvoiceLineAdd[i].ItemRef.FullName)))
                                    {
                                        dictionaryItemQty[UtilityFunctions.ToStr(objInvoiceAdd.InvoiceAdd.InvoiceLineAdd[i].ItemRef.FullName)]
                                            += UtilityFunctions.ToDouble(objInvoiceAdd.InvoiceAdd.InvoiceLineAdd[i].Quantity);
                                    }
                                    else
                                    {
                                        // Each distinct full name enters the query once, so the
                                        // response carries at most one entry per item.
                                        itemQuery.ORListQuery.FullNameList.Add(UtilityFunctions.ToStr
                                           (objInvoiceAdd.InvoiceAdd.InvoiceLineAdd[i].ItemRef.FullName));

                                        dictionaryItemQty.Add(UtilityFunctions.ToStr
                                            (objInvoiceAdd.InvoiceAdd.InvoiceLineAdd[i].ItemRef.FullName),
                                            UtilityFunctions.ToDouble(objInvoiceAdd.InvoiceAdd.InvoiceLineAdd[i].Quantity));
                                        // A site is recorded only when the first line for the item
                                        // carries one; without it the build request names no site.
                                        if (objInvoiceAdd.InvoiceAdd.InvoiceLineAdd[i].InventorySiteRef != null
                                            && UtilityFunctions.ToStr(objInvoiceAdd.InvoiceAdd.InvoiceLineAdd[i].InventorySiteRef.FullName) != "")
                                        {
                                            dictionaryItemSite.Add(UtilityFunctions.ToStr
                                            (objInvoiceAdd.InvoiceAdd.InvoiceLineAdd[i].ItemRef.FullName),
                                            UtilityFunctions.ToStr(objInvoiceAdd.InvoiceAdd.InvoiceLineAdd[i].InventorySiteRef.FullName));
                                            // The location is appended to the site with a ":"
                                            // separator so that one string carries both; the build
                                            // step splits it back apart.
                                            if (objInvoiceAdd.InvoiceAdd.InvoiceLineAdd[i].InventorySiteLocationRef != null
                                                && UtilityFunctions.ToStr(objInvoiceAdd.InvoiceAdd.InvoiceLineAdd[i].InventorySiteLocationRef.FullName) != "")
                                            {
                                                // Example: site "Main" and location "Bin1" are
                                                // stored as "Main:Bin1".
                                                dictionaryItemSite[UtilityFunctions.ToStr
                                                (objInvoiceAdd.InvoiceAdd.InvoiceLineAdd[i].ItemRef.FullName)] +=
                                                ":" + UtilityFunctions.ToStr(objInvoiceAdd.InvoiceAdd.InvoiceLineAdd[i].InventorySiteLocationRef.FullName);
                                            }
                                        }

                                    }
                                }
                            }
                        }
                        // Leaving the switch with the query list and dictionaries filled for all
                        // three request types alike.
                        break;

                    // Both spellings of the sales receipt type take the same path.
                    case "SALESRECEIPT":
                    case "SALES RECEIPT":
                        // Same aggregation as the invoice branch, reading
                        // SalesReceiptAdd.SalesReceiptLineAdd instead.
                        SalesReceiptAddRq objSalesReceiptAdd = UnifyUtility.CommonUtility.convertJsonToObject<SalesReceiptAddRq>(Request);
                        if (objSalesReceiptAdd != null && objSalesReceiptAdd.SalesReceiptAdd != null
                            && objSalesReceiptAdd.SalesReceiptAdd.SalesReceiptLineAdd != null)
                        {
                            // adds the full name of Item for which quantity is required to Item query,
                            // if the same item occurs more than once its quantities are summed
                            for (int i = 0; i < objSalesReceiptAdd.SalesReceiptAdd.SalesReceiptLineAdd.Count; i++)
                            {
                                // Lines without a usable item full name are skipped, as for
                                // invoices.
                                if (objSalesReceiptAdd.SalesReceiptAdd.SalesReceiptLineAdd[i].ItemRef != null &&
                                    UtilityFunctions.ToStr(objSalesReceiptAdd.SalesReceiptAdd.SalesReceiptLineAdd[i].ItemRef.FullName) != "")
                                {
                                    // Repeated items add their quantity to the first entry; their
                                    // site is not looked at.
                                    if (dictionaryItemQty.ContainsKey(UtilityFunctions.ToStr(objSalesReceiptAdd.SalesReceiptAdd.SalesReceiptLineAdd[i].ItemRef.FullName)))
                                    {
                                        dictionaryItemQty[UtilityFunctions.ToStr(objSalesReceiptAdd.SalesReceiptAdd.SalesReceiptLineAdd[i].ItemRef.FullName)]
                                            += UtilityFunctions.ToDouble(objSalesReceiptAdd.SalesReceiptAdd.SalesReceiptLineAdd[i].Quantity);
                                    }
                                    else
                                    {
                                        // First occurrence: the name is queried once and its
                                        // quantity starts the total.
                                        itemQuery.ORListQuery.FullNameList.Add(UtilityFunctions.ToStr(objSalesReceiptAdd.SalesReceiptAdd.SalesReceiptLineAdd[i].ItemRef.FullName));

                                        dictionaryItemQty.Add(UtilityFunctions.ToStr(objSalesReceiptAdd.SalesReceiptAdd.SalesReceiptLineAdd[i].ItemRef.FullName)
                                            , UtilityFunctions.ToDouble(objSalesReceiptAdd.SalesReceiptAdd.SalesReceiptLineAdd[i].Quantity));
                                        // Site and optional location come from this first line
                                        // only, joined with ":" when both exist.
                                        if (objSalesReceiptAdd.SalesReceiptAdd.SalesReceiptLineAdd[i].InventorySiteRef != null
                                         && UtilityFunctions.ToStr(objSalesReceiptAdd.SalesReceiptAdd.SalesReceiptLineAdd[i].InventorySiteRef.FullName) != "")
                                        {
                                            dictionaryItemSite.Add(UtilityFunctions.ToStr
                                            (objSalesReceiptAdd.SalesReceiptAdd.SalesReceiptLineAdd[i].ItemRef.FullName),
                                                UtilityFunctions.ToStr(objSalesReceiptAdd.SalesReceiptAdd.SalesReceiptLineAdd[i].InventorySiteRef.FullName));
                                            if (objSalesReceiptAdd.SalesReceiptAdd.SalesReceiptLineAdd[i].InventorySiteLocationRef != null
                                           && UtilityFunctions.ToStr(objSalesReceiptAdd.SalesReceiptAdd.SalesReceiptLineAdd[i].InventorySiteLocationRef.FullName) != "")
                                            {
                                                dictionaryItemSite[UtilityFunctions.ToStr
                                                (objSalesReceiptAdd.SalesReceiptAdd.SalesReceiptLineAdd[i].ItemRef.FullName)] +=
                                                ":" + UtilityFunctions.ToStr(objSalesReceiptAdd.SalesReceiptAdd.SalesReceiptLineAdd[i].InventorySiteLocationRef.FullName);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        
                        break;
                    // Both spellings of the sales order type take the same path.
                    case "SALESORDER":
                    case "SALES ORDER":
                        // Same aggregation again, reading SalesOrderAdd.SalesOrderLineAdd.
                        SalesOrderAddRq objSalesOrderAdd = UnifyUtility.CommonUtility.convertJsonToObject<SalesOrderAddRq>(Request);
                        if (objSalesOrderAdd != null && objSalesOrderAdd.SalesOrderAdd != null && objSalesOrderAdd.SalesOrderAdd.SalesOrderLineAdd != null)
                        {
                            // adds the full name of Item for which quantity is required to Item query,
                            // if the same item occurs more than once its quantities are summed
                            for (int i = 0; i < objSalesOrderAdd.SalesOrderAdd.SalesOrderLineAdd.Count; i++)
                            {
                                // Lines without a usable item full name are skipped here as well.
                                if (objSalesOrderAdd.SalesOrderAdd.SalesOrderLineAdd[i].ItemRef != null &&
                                    UtilityFunctions.ToStr(objSalesOrderAdd.SalesOrderAdd.SalesOrderLineAdd[i].ItemRef.FullName) != "")
                                {
                                    // Repeated items add their quantity to the first entry's
                                    // total.
                                    if (dictionaryItemQty.ContainsKey(UtilityFunctions.ToStr(objSalesOrderAdd.SalesOrderAdd.SalesOrderLineAdd[i].ItemRef.FullName)))
                                    {
                                        dictionaryItemQty[UtilityFunctions.ToStr(objSalesOrderAdd.SalesOrderAdd.SalesOrderLineAdd[i].ItemRef.FullName)]
                                            += UtilityFunctions.ToDouble(objSalesOrderAdd.SalesOrderAdd.SalesOrderLineAdd[i].Quantity);
                                    }
                                    else
                                    {
                                        // First occurrence adds the name to the query and starts
                                        // the quantity total.
                                        itemQuery.ORListQuery.FullNameList.Add(UtilityFunctions.ToStr(objSalesOrderAdd.SalesOrderAdd.SalesOrderLineAdd[i].ItemRef.FullName));

                                        dictionaryItemQty.Add(UtilityFunctions.ToStr(objSalesOrderAdd.SalesOrderAdd.SalesOrderLineAdd[i].ItemRef.FullName)
                                            , UtilityFunctions.ToDouble(objSalesOrderAdd.SalesOrderAdd.SalesOrderLineAdd[i].Quantity));
                                        // Site and optional location come from the first line for
                                        // the item, joined with ":".
                                        if (objSalesOrderAdd.SalesOrderAdd.SalesOrderLineAdd[i].InventorySiteRef != null
                                            && UtilityFunctions.ToStr(objSalesOrderAdd.SalesOrderAdd.SalesOrderLineAdd[i].InventorySiteRef.FullName) != "")
                                        {
                                            dictionaryItemSite.Add(UtilityFunctions.ToStr
                                            (objSalesOrderAdd.SalesOrderAdd.SalesOrderLineAdd[i].ItemRef.FullName),
                                                UtilityFunctions.ToStr(objSalesOrderAdd.SalesOrderAdd.SalesOrderLineAdd[i].InventorySiteRef.FullName));
                                            if (objSalesOrderAdd.SalesOrderAdd.SalesOrderLineAdd[i].InventorySiteLocationRef != null
                                                && UtilityFunctions.ToStr(objSalesOrderAdd.SalesOrderAdd.SalesOrderLineAdd[i].InventorySiteLocationRef.FullName) != "")
                                            {
                                                dictionaryItemSite[UtilityFunctions.ToStr
                                                (objSalesOrderAdd.SalesOrderAdd.SalesOrderLineAdd[i].ItemRef.FullName)] +=
                                                ":" + UtilityFunctions.ToStr(objSalesOrderAdd.SalesOrderAdd.SalesOrderLineAdd[i].InventorySiteLocationRef.FullName);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Unmatched request types fall through with nothing queued.
                        break;

                }

                #region IF ITEMQUERY LIST IS NOT COUNTED AS 0

                // With no item names queued, nothing is sent to QuickBooks and the method falls
                // through to return null.
                if (itemQuery.ORListQuery != null && itemQuery.ORListQuery.FullNameList != null
                    && itemQuery.ORListQuery.FullNameList.Count > 0)
                {
                    //performs request to Quickbooks company file with QBSessionManager object
                    responseList = sessionmanager.DoRequests(requestList);

                    // An empty or missing response list skips the whole check and ends in a null
                    // return.
                    if (responseList != null && responseList.ResponseList != null && responseList.ResponseList.Count > 0)
                    {
                        // The set held a single request, so the first response belongs to the item
                        // query.
                        responseItem = responseList.ResponseList.GetAt(0);

                        // Detail is cast to the item return list; it can be null when the query
                        // matched nothing or failed, and then no build is attempted.
                        Interop.QBFC16.IORItemRetList itemInventoryAssemblyRetList = (Interop.QBFC16.IORItemRetList)responseItem.Detail;

                        //Checks for the value, if not null count it for futher use
                        if (itemInventoryAssemblyRetList != null && itemInventoryAssemblyRetList.Count > 0)
                        {
                            // The returned items may be of any item type, so each one is filtered
                            // by type in the test below.
                            for (int i = 0; i < itemInventoryAssemblyRetList.Count; i++)
                            {
                                //gets IORItemRet object details from itemInventoryAssemblyRetList interface object
                                Interop.QBFC16.IORItemRet itemInventoryAssemblyRet = itemInventoryAssemblyRetList.GetAt(i);

                                //Checks if quantity in the quickbooks is enough to fulfil the desired
                                //quantity, or else it sets the given quantity and add the required amount for
                                //Building Assembly

                                #region item query response
                                if (itemInventoryAssemblyRet.ortype == Interop.QBFC16.ENORItemRet.orirItemInventoryAssemblyRet
                                        && itemInventoryAssemblyRet.ItemInventoryAssemblyRet != null
                                        && itemInventoryAssemblyRet.ItemInventoryAssemblyRet.QuantityOnHand != null
                                        && itemInventoryAssemblyRet.ItemInventoryAssemblyRet.QuantityOnHand.GetValue()
                                        < dictionaryItemQty[(itemInventoryAssemblyRet.ItemInventoryAssemblyRet.FullName.GetValue())]
                                    )
                                {
                                    // Only inventory assembly items whose QuantityOnHand is below
                                    // the requested total get an entry; other item types and
                                    // assemblies with enough stock are left out. Example: 5
                                    // requested and 2 on hand gives a build quantity of 3.
                                    dictionaryItemQtyRequired.Add
                                        (itemInventoryAssemblyRet.ItemInventoryAssemblyRet.FullName.GetValue(),
                                        dictionaryItemQty[(itemInventoryAssemblyRet.ItemInventoryAssemblyRet.FullName.GetValue())]
                                        - itemInventoryAssemblyRet.ItemInventoryAssemblyRet.QuantityOnHand.GetValue()
                                        );
                                }

                                #endregion
                            }
                            // Building starts only if at least one assembly is short.
                            if (dictionaryItemQtyRequired != null && dictionaryItemQtyRequired.Count > 0)
                            {
                                // The item query is dropped and a fresh message set is fetched so
                                // that the next DoRequests sends only build requests.
                                requestList.ClearRequests();

                                //this function returns latest available QB request object
                                requestList = GetLatestMessageSetRequestInterface(sessionmanager, UtilityFunctions.ToInt(UnifyUtility.CommonUtility.BaseVersion));

                                //sets attributes of IMsgSetRequest interface object( .QBFC16)
                                requestList.Attributes.OnError = Interop.QBFC16.ENRqOnError.roeContinue;


                                // To create a BuildAssembly add request i.e. Add a new BuildAssembly to QuickBooks
                                // within IMsgSetRequest object
                                foreach (KeyValuePair<string, double> key in dictionaryItemQtyRequired)
                                {
                                    //creates a IBuildAssemblyAdd object interface object to the latest QB request object
                                    Interop.QBFC16.IBuildAssemblyAdd buildAssemblyAdd = requestList.AppendBuildAssemblyAddRq();


                                    //sets the quantity to build
                                    buildAssemblyAdd.QuantityToBuild.SetValue(key.Value);

                                    //adds item name full name to BuildAssembly request
                                    buildAssemblyAdd.ItemInventoryAssemblyRef.FullName.SetValue(key.Key);

                                    //adds site to BuildAssembly request
                                    if (dictionaryItemSite != null && dictionaryItemSite.Count > 0
                                        && dictionaryItemSite.ContainsKey(key.Key))
                                    {
                                        // A ":" means a location was appended to the site when the
                                        // lines were read.
                                        if (dictionaryItemSite[key.Key].Contains(":"))
                                        {
                                            // Empty pieces are dropped, and only the first two
                                            // pieces are used as site and location.
                                            string[] str = dictionaryItemSite[key.Key].Split(new[] { ":" }, StringSplitOptions.RemoveEmptyEntries);
                                            // When fewer than two non-empty pieces remain, neither
                                            // site nor location is set on this build request.
                                            if (str.Length >= 2)
                                            {
                                                // The first piece is the site and the second is the
                                                // location within it.
                                                buildAssemblyAdd.InventorySiteRef.FullName.SetValue(str[0]);
                                                buildAssemblyAdd.InventorySiteLocationRef.FullName.SetValue(str[1]);
                                            }
                                        }
                                        else
                                        {
                                            // Without a separator the whole string is the site,
                                            // and no location is set.
                                            buildAssemblyAdd.InventorySiteRef.FullName.SetValue(dictionaryItemSite[key.Key]);
                                        }
                                    }
                                }

                                //checks if BuildAssemblyAdd request with new quantity
                                //is not null
                                if (requestList != null && requestList.RequestList != null && requestList.RequestList.Count > 0)
                                {
                                    //performs BuildAssembly request to Quickbooks company file with QBSessionManager object
                                    responseList = sessionmanager.DoRequests(requestList);


                                    // With roeContinue, QuickBooks attempts every build even after
                                    // one fails, and this loop reports the first failing response
                                    // it finds.
                                    if (responseList != null && responseList.ResponseList != null && responseList.ResponseList.Count > 0)
                                    {
                                        //iterate the BuildAssemblyAdd response with all rows
                                        for (int i = 0; i < responseList.ResponseList.Count; i++)
                                        {
                                            //checks if BuildAssemblyAdd response is successful (or) not
                                            if (responseList.ResponseList.GetAt(i) == null || responseList.ResponseList.GetAt(i).StatusCode != 0)
                                            {
                                                // A non-zero StatusCode marks a failed build; the
                                                // message comes from the failing response, or from
                                                // the item query response when that slot is null.
                                                Interop.QBFC16.IResponse buildResponse = responseList.ResponseList.GetAt(i);
                                                // Status goes false only on failure paths like this
                                                // one and the catch block.
                                                objMessageDTO.Status = false;
                                                objMessageDTO.Message = buildResponse != null ? buildResponse.StatusMessage : responseItem.StatusMessage;
                                                // Returns at the first failure, so responses after
                                                // it are not inspected and builds that succeeded
                                                // earlier in the batch are not reported.
                                                return objMessageDTO;
                                            }
                                        }
                                    }
                                }

                            }
                        }
                    }
                }

                #endregion
            }
            catch (Exception ex)
            {
                // The exception is logged before it is turned into a failure message for the
                // caller.
                m_Logger.Exception(ex, true);
                objMessageDTO.Status = false;
                if (ex.InnerException != null && ex.InnerException.Message != "")
                {
                    // A non-empty inner exception message is preferred over the outer one.
                    objMessageDTO.Message = ex.InnerException.Message;
                }
                else
                {
                    // Otherwise the outer exception's own message is reported.
                    objMessageDTO.Message = ex.Message;
                }
                // Returning from the catch still runs the finally block below.
                return objMessageDTO;
            }
            finally
            {
                // Runs on every exit, including the early returns, and drops the references to the
                // QuickBooks request and response objects and the dictionaries.
                responseList = null;
                responseItem = null;

                requestList = null;
                dictionaryItemQty = null;
                dictionaryItemQtyRequired = null;
                dictionaryItemSite = null;
            }

            // Null means either nothing needed building or every build response reported
            // StatusCode 0.
            return null;
        }

        #endregion
    }
}
