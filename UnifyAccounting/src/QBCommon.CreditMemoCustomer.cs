/*
 * Resolves the customer referenced by a QuickBooks Desktop credit memo request, setting its ListID
 * and sometimes rewriting its name, and returns whether the customer counts as found. It checks
 * first for a ListID already on the request, then the name-keyed cache listTemp shared across
 * calls, then matching criteria taken from the pending OrderCustomer entries. It then queries
 * QuickBooks by ListID or by name and, if settings ask for it, updates the customer's address.
 * Failure text goes to msg, and StrCreditMemo receives a JSON snapshot of the request when the
 * matching-criteria path rewrites the customer reference.
 */
namespace UnifyAccounting
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnifyDTO;
    using UnifyDTO.Response;
    using UnifyDTO.Request;
    using Interop.QBFC16;
    using UnifyUtility;
    using UnifyUtility.Logging;
    using System.Data;
    using UnifyDTO.Common;

    internal partial class QBCommon : IAccounting
    {
        /// <summary>
        /// Function to Search For the Customer of the CreditMemo
        /// </summary>
        private bool SearchCustomerForCreditMemo(ref CreditMemoAddRq creditmemo, AccountingSoftwareDTO objAccountingSoftwareDTO, CustomerPostSetting objSettingsCustomer, IMsgSetRequest ListQuerySet, ref Dictionary<string, QBDCustomerResponse> listTemp, ref string msg, List<OrderCustomer> CreateCustomerList, ref string StrCreditMemo, QBSessionManager qbSessionManager)
        {
            // Starts as not found; each path below must set it to true explicitly.
            bool IsCustomerSearhced = false;
            // Cleared so the caller sees a non-empty value only when the customer reference is
            // rewritten below.
            StrCreditMemo = "";
            try
            {
                if (CreateCustomerList == null)
                {
                    // The replacement is local only, because the parameter is not passed by ref,
                    // but it lets the later Where calls run on an empty list.
                    CreateCustomerList = new List<OrderCustomer>();
                }
                ListQuerySet.ClearRequests();
                // The cleared set is replaced by a new set built for the base version, and this
                // new set is what UpdateCustomerAddress receives later.
                ListQuerySet = GetLatestMessageSetRequestInterface(qbSessionManager, objAccountingSoftwareDTO.BaseVersion);
                ListQuerySet.Attributes.OnError = ENRqOnError.roeContinue;
                ListQuerySet.AppendCustomerQueryRq();

                IMsgSetResponse responseMsgSet = null;
                IResponse response = null;
                ResponseStatusDTO postResponse;
                // This captures the name before any rewrite, because the OrderCustomer lookup at
                // the address-update step is keyed by the original name.
                string originalCustomerName = UtilityFunctions.ToStr(creditmemo.CreditMemoAdd.CustomerRef.FullName);

                // When a ListID is already supplied and CustomerCriteria is off, no search is
                // needed, and the method continues only so the address can be updated.
                if (objSettingsCustomer != null && !objSettingsCustomer.CustomerCriteria && creditmemo.CreditMemoAdd.CustomerRef != null && UtilityFunctions.ToStr(creditmemo.CreditMemoAdd.CustomerRef.ListID) != "")
                {
                    if (!objSettingsCustomer.UpdateCustomerAddress)
                    {
                        return true;
                    }
                    IsCustomerSearhced = true;
                }
                else if (listTemp.Keys.Contains(UtilityFunctions.ToStr(creditmemo.CreditMemoAdd.CustomerRef.FullName)) && listTemp[UtilityFunctions.ToStr(creditmemo.CreditMemoAdd.CustomerRef.FullName)].ListID != "")
                {
                    // On a cache hit from an earlier call, the cached ListID is reused instead of
                    // querying again.
                    creditmemo.CreditMemoAdd.CustomerRef.ListID = listTemp[creditmemo.CreditMemoAdd.CustomerRef.FullName].ListID;
                    if (objSettingsCustomer == null || !objSettingsCustomer.UpdateCustomerAddress)
                    {
                        return true;
                    }
                    IsCustomerSearhced = true;
                }
                else
                {
                    if (UtilityFunctions.ToStr(creditmemo.CreditMemoAdd.CustomerRef.FullName) == "")
                    {
                        // With no name and no ListID there is nothing to look up, and this counts
                        // as success.
                        return true;
                    }

                    string customName = UtilityFunctions.ToStr(creditmemo.CreditMemoAdd.CustomerRef.FullName);
                    // This looks for a pending customer entry whose full name equals the memo's
                    // customer name, and only the first match is used.
                    if (CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList().Count > 0)
                    {
                        OrderCustomer name = CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList()[0];
                        if (UtilityFunctions.ToStr(name.CustomerMatchingCriteria) != null)
                        {
                            var CustomerListID = "";
                            var CustomerFullName = "";
                            List<OrderCustomerMatchingCriteria> list = name.CustomerMatchingCriteria;
                            if (list != null && list.Count > 0)
                            {
                                List<string> ListTempCustomerName = null;
                                // On success the matched customer's ListID and full name replace
                                // the reference. On failure, ListTempCustomerName may hold
                                // candidate names, which are compared in upper case below.
                                if (SearchCustomerAsPerMatchingCreteria(qbSessionManager, out CustomerListID, out CustomerFullName, list, name, ref ListTempCustomerName))
                                {
                                    creditmemo.CreditMemoAdd.CustomerRef.ListID = CustomerListID;
                                    creditmemo.CreditMemoAdd.CustomerRef.FullName = CustomerFullName;
                                    StrCreditMemo = CommonUtility.covertObjectToJson(creditmemo);
                                    IsCustomerSearhced = true;
                                }
                                else if (ListTempCustomerName != null && ListTempCustomerName.Count > 0 && ListTempCustomerName.Contains(creditmemo.CreditMemoAdd.CustomerRef.FullName.ToUpper()))
                                {
                                    // When the memo's name is among the candidates but the name
                                    // without currency is not, the reference is renamed to the
                                    // name without currency and its ListID is cleared.
                                    if (!ListTempCustomerName.Contains(name.CustomerNameWithOutCurrency.ToUpper()))
                                    {
                                        creditmemo.CreditMemoAdd.CustomerRef.ListID = "";
                                        creditmemo.CreditMemoAdd.CustomerRef.FullName = name.CustomerNameWithOutCurrency;
                                        StrCreditMemo = CommonUtility.covertObjectToJson(creditmemo);
                                        customName = UtilityFunctions.ToStr(name.CustomerNameWithOutCurrency);
                                    }

                                    if (objSettingsCustomer != null && objSettingsCustomer.CustomerCriteria)
                                    {
                                        creditmemo.CreditMemoAdd.CustomerRef.ListID = "";
                                        // With CustomerCriteria on, the bare name is used, limited
                                        // by Left to 41. Unlike the other branch, StrCreditMemo
                                        // and customName are not refreshed here.
                                        creditmemo.CreditMemoAdd.CustomerRef.FullName = Left(name.CustomerNameWithOutCurrency, 41);
                                    }
                                    else
                                    {
                                        creditmemo.CreditMemoAdd.CustomerRef.ListID = "";
                                        // Otherwise the currency code is prefixed, so CurrencyCode
                                        // "EUR" and the name "Acme" give "EUR_Acme" before Left
                                        // limits it to 41.
                                        creditmemo.CreditMemoAdd.CustomerRef.FullName = Left(name.CurrencyCode + "_" + name.CustomerNameWithOutCurrency, 41);
                                        StrCreditMemo = CommonUtility.covertObjectToJson(creditmemo);
                                        customName = UtilityFunctions.ToStr(creditmemo.CreditMemoAdd.CustomerRef.FullName);
                                    }
                                }
                            }
                        }
                    }
                }
                // The cache key is the name after any rewrite. A placeholder with an empty
                // response is added, so the key exists even if the lookup fails.
                string tempCustomerName = UtilityFunctions.ToStr(creditmemo.CreditMemoAdd.CustomerRef.FullName);
                if (!listTemp.Keys.Contains(tempCustomerName))
                {
                    listTemp.Add(tempCustomerName, new QBDCustomerResponse());
                }
                postResponse = null;
                // A known ListID is preferred over a name search.
                if (!string.IsNullOrWhiteSpace(creditmemo.CreditMemoAdd.CustomerRef.ListID))
                {
                    postResponse = SearchCustomerInQBD_byListiD(qbSessionManager, UtilityFunctions.ToStr(creditmemo.CreditMemoAdd.CustomerRef.ListID), objAccountingSoftwareDTO);
                }
                else
                {
                    postResponse = SearchCustomerInQBD(qbSessionManager, tempCustomerName, objAccountingSoftwareDTO);
                }
                // StatusCode 0 means the customer exists. Its response overwrites the placeholder,
                // so later memos for the same name take the cache-hit branch.
                if (postResponse.StatusCode == 0)
                {
                    IsCustomerSearhced = true;
                    QBDCustomerResponse resp = (QBDCustomerResponse)postResponse.Data;
                    creditmemo.CreditMemoAdd.CustomerRef.ListID = resp.ListID;
                    listTemp[tempCustomerName] = resp;
                    if (objSettingsCustomer != null && objSettingsCustomer.UpdateCustomerAddress)
                    {
                        // This may be null when no pending entry carries the original name.
                        OrderCustomer dto = CreateCustomerList.Where(d => d.CustomerFullName == originalCustomerName).FirstOrDefault();
                        postResponse = UpdateCustomerAddress(qbSessionManager, ListQuerySet, objSettingsCustomer, creditmemo.CreditMemoAdd.BillAddress, creditmemo.CreditMemoAdd.ShipAddress, dto, resp, responseMsgSet, response);
                        // Both outcomes pass the update's message back through msg, and neither
                        // changes the search result.
                        if (postResponse.StatusCode == 0)
                        {
                            msg = postResponse.Message;
                        }
                        else
                        {
                            msg = postResponse.Message;
                        }
                    }
                }
                else if (objSettingsCustomer != null && !objSettingsCustomer.CustomerCriteria && string.IsNullOrWhiteSpace(creditmemo.CreditMemoAdd.CustomerRef.ListID))
                {
                    // With CustomerCriteria off, a customer that is not found still counts as
                    // success when no ListID was resolved.
                    IsCustomerSearhced = true;
                }

                // With CustomerCriteria on, the earlier result is overridden: only a resolved
                // ListID counts as found, and otherwise msg names the missing customer.
                if (objSettingsCustomer != null && objSettingsCustomer.CustomerCriteria)
                {
                    if (string.IsNullOrWhiteSpace(creditmemo.CreditMemoAdd.CustomerRef.ListID))
                    {
                        IsCustomerSearhced = false;
                        msg = "Use Standared Customer " + creditmemo.CreditMemoAdd.CustomerRef.FullName + " is not Found";
                    }
                    else
                    {
                        IsCustomerSearhced = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // The inner exception's message is preferred. It is stored in the shared
                // connectionmsg field and also returned through msg.
                if (ex.InnerException != null && ex.InnerException.Message != null)
                {
                    connectionmsg = ex.InnerException.Message;
                }
                else
                {
                    connectionmsg = ex.Message;
                }
                m_Logger.Exception(ex, true);
                msg = connectionmsg;
                IsCustomerSearhced = false;
            }
            // True means the caller may continue with the memo. False means msg explains why not.
            return IsCustomerSearhced;
        }
    }
}
