/*
 * Resolves the customer named on a QuickBooks Desktop sales receipt to an existing customer ListID
 * before the receipt is added, rewriting the receipt's customer reference in place. It first takes
 * a ListID the caller already supplied, then one cached in a name-keyed dictionary shared across
 * calls, and otherwise tries the customer's matching criteria and a currency-prefixed name. It
 * then queries QuickBooks by ListID or by name, stores the hit in the cache, and can push custom
 * fields and an address update. The CustomerCriteria setting makes a found ListID the sole test of
 * success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using UnifyDTO.Request;
using UnifyDTO.Response;
using UnifyUtility.Logging;
using Interop.QBFC16;
using UnifyDTO;
using UnifyDTO.Common;
using UnifyUtility;

namespace UnifyAccounting
{
    internal partial class QBCommon : IAccounting
    {
        #region AddSalesOrder
        /// <summary>
        /// Returns true when the receipt may proceed. salerecepit is changed in place, and listTemp
        /// carries resolved customers between calls keyed by full name. StrSalesReceipt receives
        /// the receipt as JSON only when its customer reference was rewritten. msg receives an
        /// error or address-update message.
        /// </summary>
        private Boolean SearchCustomerForSalesRecipt(ref SalesReceiptAddRq salerecepit, AccountingSoftwareDTO objAccountingSoftwareDTO, CustomerPostSetting objSettingsCustomer, IMsgSetRequest ListQuerySet, ref Dictionary<String, QBDCustomerResponse> listTemp, ref String msg, List<OrderCustomer> CreateCustomerList, ref String StrSalesReceipt, QBSessionManager qbSessionManager)
        {
            Boolean bRtnStatus = false;
            // Reset so the caller sees an empty string unless one of the rewrite paths below
            // serialises the receipt.
            StrSalesReceipt = "";
            try
            {
                // A null list is replaced locally so the Where lookups below cannot throw; the
                // caller's reference is unchanged.
                if (CreateCustomerList == null)
                {
                    CreateCustomerList = new List<OrderCustomer>();
                }
                ListQuerySet.ClearRequests();
                // The parameter is not ref, so the fresh request set built for the configured
                // BaseVersion lives only in this call; it is later handed to
                // UpdateCustomerAddress.
                ListQuerySet = GetLatestMessageSetRequestInterface(qbSessionManager, objAccountingSoftwareDTO.BaseVersion);
                // roeContinue tells QBFC to keep processing the remaining requests in the set
                // after one fails.
                ListQuerySet.Attributes.OnError = ENRqOnError.roeContinue;
                ListQuerySet.AppendCustomerQueryRq();

                IMsgSetResponse responseMsgSet = null;
                IResponse response = null;
                String customName = "";
                // Captured before the rewrites below change FullName, so the custom-field lookup
                // after a successful search can still find the caller's OrderCustomer entry.
                String originalCustomerName = UtilityFunctions.ToStr(salerecepit.SalesReceiptAdd.CustomerRef.FullName);
               
                ResponseStatusDTO objStatus;
                // Criteria matching is off and the caller already supplied a ListID, so no name
                // resolution is attempted.
                if (objSettingsCustomer != null && !objSettingsCustomer.CustomerCriteria && UtilityFunctions.ToStr(salerecepit.SalesReceiptAdd.CustomerRef.ListID) != "")
                {
                     customName = UtilityFunctions.ToStr(salerecepit.SalesReceiptAdd.CustomerRef.FullName);
                    // Only the first OrderCustomer with this full name is used, and only when its
                    // CustomFieldJason text is non-empty.
                    if (CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList().Count > 0 && UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList()[0].CustomFieldJason).Length > 0)
                    {
                        UpdateCustomerCustomField(UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList()[0].CustomFieldJason), qbSessionManager, UtilityFunctions.ToStr(salerecepit.SalesReceiptAdd.CustomerRef.ListID));
                    }
                    // Without an address update this returns at once and skips the cache; with one
                    // it falls through and re-reads the customer by ListID.
                    if (!objSettingsCustomer.UpdateCustomerAddress)
                    {
                        return true;
                    }
                    else
                    {
                        bRtnStatus = true;
                    }
                }
                else if (listTemp.Keys.Contains(UtilityFunctions.ToStr(salerecepit.SalesReceiptAdd.CustomerRef.FullName)) && UtilityFunctions.ToStr(listTemp[UtilityFunctions.ToStr(salerecepit.SalesReceiptAdd.CustomerRef.FullName)].ListID) != "")
                {
                    // A hit from an earlier receipt in the same run. It needs a non-empty cached
                    // ListID, so the empty placeholders added further down never match here.
                    salerecepit.SalesReceiptAdd.CustomerRef.ListID = UtilityFunctions.ToStr(listTemp[UtilityFunctions.ToStr(salerecepit.SalesReceiptAdd.CustomerRef.FullName)].ListID);
                    if (objSettingsCustomer == null || !objSettingsCustomer.UpdateCustomerAddress)
                    {
                        return true;
                    }
                    else
                    {
                        bRtnStatus = true;
                    }
                }
                else
                {
                  
                    // An empty customer name is treated as success with nothing resolved.
                    if (UtilityFunctions.ToStr(salerecepit.SalesReceiptAdd.CustomerRef.FullName) == "")
                    {
                        return true;
                    }
                    else
                    {
                        customName = UtilityFunctions.ToStr(salerecepit.SalesReceiptAdd.CustomerRef.FullName);
                        // Names not in CreateCustomerList skip matching and go straight to the
                        // plain name search below.
                        if (CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList().Count > 0)
                        {
                            OrderCustomer curObjCustomer = CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList()[0];
                            if (UtilityFunctions.ToStr(curObjCustomer.CustomerMatchingCriteria) != null)
                            {
                                String searchCustomerListID = "";
                                String searchCustomerFullName = "";

                                List<OrderCustomerMatchingCriteria> SearchCreationList = curObjCustomer.CustomerMatchingCriteria;
                                if (SearchCreationList != null && SearchCreationList.Count > 0)
                                {
                                    List<String> NotFoundcustomerList = null;
                                    // On a match both ListID and FullName are taken from the found
                                    // customer, and the rewritten receipt is serialised for the
                                    // caller.
                                    if (SearchCustomerAsPerMatchingCreteria(qbSessionManager, out searchCustomerListID, out searchCustomerFullName, SearchCreationList, curObjCustomer, ref NotFoundcustomerList))
                                    {
                                        salerecepit.SalesReceiptAdd.CustomerRef.ListID = searchCustomerListID;
                                        salerecepit.SalesReceiptAdd.CustomerRef.FullName = searchCustomerFullName;
                                        StrSalesReceipt = CommonUtility.covertObjectToJson(salerecepit);
                                        bRtnStatus = true;
                                    }
                                    else if (NotFoundcustomerList != null && NotFoundcustomerList.Count > 0 && NotFoundcustomerList.Contains(salerecepit.SalesReceiptAdd.CustomerRef.FullName.ToUpper()))
                                    {
                                        // Example: receipt name "USD_ACME", CurrencyCode "USD",
                                        // CustomerNameWithOutCurrency "Acme". If "ACME" is not in
                                        // the not-found list, the name first becomes "Acme". With
                                        // CustomerCriteria off it then becomes Left("USD_Acme",
                                        // 41).
                                        if (!NotFoundcustomerList.Contains(curObjCustomer.CustomerNameWithOutCurrency.ToUpper()))
                                        {
                                            salerecepit.SalesReceiptAdd.CustomerRef.ListID = "";
                                            salerecepit.SalesReceiptAdd.CustomerRef.FullName = curObjCustomer.CustomerNameWithOutCurrency;
                                            StrSalesReceipt = CommonUtility.covertObjectToJson(salerecepit);
                                            customName = UtilityFunctions.ToStr(curObjCustomer.CustomerNameWithOutCurrency);
                                        }

                                        // CustomerCriteria on keeps the bare name; off prefixes
                                        // the currency code and an underscore. In both cases
                                        // ListID is cleared so the search below goes by name.
                                        if (objSettingsCustomer != null && objSettingsCustomer.CustomerCriteria)
                                        {
                                            salerecepit.SalesReceiptAdd.CustomerRef.ListID = "";
                                            salerecepit.SalesReceiptAdd.CustomerRef.FullName = Left(curObjCustomer.CustomerNameWithOutCurrency, 41);
                                        }
                                        else
                                        {
                                            salerecepit.SalesReceiptAdd.CustomerRef.ListID = "";
                                            salerecepit.SalesReceiptAdd.CustomerRef.FullName = Left(curObjCustomer.CurrencyCode + "_" + curObjCustomer.CustomerNameWithOutCurrency, 41);
                                            StrSalesReceipt = CommonUtility.covertObjectToJson(salerecepit);
                                            customName = UtilityFunctions.ToStr(salerecepit.SalesReceiptAdd.CustomerRef.FullName);
                                        }
                                    }
                                }
                            }
                        }
                    }


                }
                // The name left after any rewrite becomes the cache key. A placeholder with an
                // empty ListID is added here and replaced only when the search succeeds.
                String tempCustomerName = UtilityFunctions.ToStr(salerecepit.SalesReceiptAdd.CustomerRef.FullName);
                if (!listTemp.Keys.Contains(tempCustomerName))
                {
                    listTemp.Add(tempCustomerName, new QBDCustomerResponse());
                }
                objStatus = null;
                // A ListID, whether supplied, cached or matched, takes precedence over the name
                // search.
                if (!String.IsNullOrWhiteSpace(salerecepit.SalesReceiptAdd.CustomerRef.ListID))
                {
                    objStatus = SearchCustomerInQBD_byListiD(qbSessionManager, UtilityFunctions.ToStr(salerecepit.SalesReceiptAdd.CustomerRef.ListID), objAccountingSoftwareDTO);
                }
                else
                {
                    objStatus = SearchCustomerInQBD(qbSessionManager, tempCustomerName, objAccountingSoftwareDTO);
                
                }

                // StatusCode 0 means the customer was found, and Data then holds a
                // QBDCustomerResponse.
                if (objStatus.StatusCode == 0)
                {
                    bRtnStatus = true;
                    QBDCustomerResponse retObj = (QBDCustomerResponse)objStatus.Data;
                    salerecepit.SalesReceiptAdd.CustomerRef.ListID = retObj.ListID;
                    listTemp[tempCustomerName] = retObj;

                    // Tries the resolved name first and falls back to the name the receipt arrived
                    // with, since FullName may have been rewritten above.
                    OrderCustomer objcust = CreateCustomerList.Where(dto => dto.CustomerFullName == tempCustomerName).FirstOrDefault() ?? CreateCustomerList.Where(dto => dto.CustomerFullName == originalCustomerName).FirstOrDefault();
                    if (objcust != null && !String.IsNullOrWhiteSpace(UtilityFunctions.ToStr(objcust.CustomFieldJason)))
                    {
                        UpdateCustomerCustomField(objcust.CustomFieldJason, qbSessionManager, retObj.ListID);
                    }
                    // objSettingsCustomer may be null here, as in the other branches.
                    if (objSettingsCustomer != null && objSettingsCustomer.UpdateCustomerAddress)
                    {
                        // The address update's message is copied into msg whatever its status, and
                        // bRtnStatus stays true either way.
                        objStatus = UpdateCustomerAddress(qbSessionManager, ListQuerySet, objSettingsCustomer, GetBillAddress(salerecepit.SalesReceiptAdd.BillAddress), salerecepit.SalesReceiptAdd.ShipAddress, objcust, retObj, responseMsgSet, response);
                        if (objStatus.StatusCode == 0)
                        {
                            msg = objStatus.Message;
                        }
                        else
                        {
                            msg = objStatus.Message;
                        }
                    }
                }
                else if (objSettingsCustomer != null && !objSettingsCustomer.CustomerCriteria && String.IsNullOrWhiteSpace(salerecepit.SalesReceiptAdd.CustomerRef.ListID))
                {
                    // Not found, with criteria off and no ListID, still counts as success, so the
                    // receipt goes on with the name alone.
                    bRtnStatus = true;
                }
                // With CustomerCriteria on, this overrides every earlier outcome: success depends
                // only on whether a ListID was resolved.
                if (objSettingsCustomer != null && objSettingsCustomer.CustomerCriteria)
                {
                    if (String.IsNullOrWhiteSpace(salerecepit.SalesReceiptAdd.CustomerRef.ListID))
                    {
                        bRtnStatus = false;
                        msg = "Use Standared Customer " + salerecepit.SalesReceiptAdd.CustomerRef.FullName + " is not Found";
                    }
                    else
                    {
                        bRtnStatus = true;
                    }
                }
            }
            catch (Exception ex)
            {

                // The inner exception's message is preferred when present. It is stored in the
                // shared connectionmsg field as well as returned through msg.
                if (ex.InnerException != null && ex.InnerException.Message != null)
                {
                    connectionmsg = ex.InnerException.Message;
                }
                else
                {
                    connectionmsg = ex.Message;
                }
                msg = connectionmsg;
                // The exception is logged and the method reports failure rather than rethrowing.
                QBCommon.m_Logger.Exception(ex, true);

                bRtnStatus = false;
            }
            return bRtnStatus;
        }
        #endregion

    }

}
