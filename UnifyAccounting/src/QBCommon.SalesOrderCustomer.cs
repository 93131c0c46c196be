/*
 * Resolves the customer on a QuickBooks Desktop sales-order add request, filling in its ListID and
 * sometimes its name before the order is posted. SearchCustomerForSalesOrder picks one of three
 * routes: keep a ListID the order already carries, reuse a ListID cached in listTemp under the
 * customer's full name, or apply the order's matching criteria from the create list, which can
 * rename the customer. It then looks the customer up in QuickBooks by ListID or by name, stores
 * the response in listTemp and can update the customer's addresses. The caller gets results back
 * through ref parameters: the changed request, a message, the request's JSON and the shared cache.
 */
using Interop.QBFC16;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Web;
using UnifyDTO;
using UnifyUtility;
using System.Security.Cryptography;
using Newtonsoft.Json.Linq;
using Interop.QBFC16;
using Newtonsoft.Json;
using UnifyDTO.Common;
using UnifyDTO.Request;
using UnifyDTO.Response;
using System.Data;
using System.Xml.XPath;

namespace UnifyAccounting
{
    internal partial class QBCommon : IAccounting
    {
        #region Customer

        /// <summary>
        /// Returns true when the order may proceed with its customer. The early returns below skip
        /// the QuickBooks lookup, the cache update and the address update.
        /// </summary>
        private bool SearchCustomerForSalesOrder(ref SalesOrderAddRq salesOrder, AccountingSoftwareDTO objAccountingSoftwareDTO, CustomerPostSetting objSettingsCustomer, IMsgSetRequest ListQuerySet, ref Dictionary<string, QBDCustomerResponse> listTemp, ref string msg, List<OrderCustomer> CreateCustomerList, ref string StrSalesORder, QBSessionManager qbSessionManager)
        {
            bool result = false;
            // StrSalesORder stays empty unless the customer's ListID or name is rewritten from
            // matching criteria, which serializes the changed request into it.
            StrSalesORder = "";
            try
            {
                // This replaces only the local reference. The caller's argument is not passed by
                // ref, so it is not changed.
                if (CreateCustomerList == null) CreateCustomerList = new List<OrderCustomer>();

                ListQuerySet.ClearRequests();
                // The fresh request set replaces the argument only inside this method. It is the
                // set later handed to UpdateCustomerAddress, and on error it continues with the
                // remaining requests.
                ListQuerySet = GetLatestMessageSetRequestInterface(qbSessionManager, objAccountingSoftwareDTO.BaseVersion);
                ListQuerySet.Attributes.OnError = ENRqOnError.roeContinue;
                ListQuerySet.AppendCustomerQueryRq();

                IMsgSetResponse myMsgSetResponse = null;
                IResponse myResponse = null;
                string customName = "";
                // The name is read here, before any branch below can overwrite
                // CustomerRef.FullName.
                string originalCustomerName = UtilityFunctions.ToStr(salesOrder.SalesOrderAdd.CustomerRef.FullName);
                // This route applies only when settings exist, CustomerCriteria is off and the
                // order already has a ListID. In that case the ListID is kept as given, with no
                // name matching.
                if (objSettingsCustomer != null && objSettingsCustomer.CustomerCriteria == false && salesOrder.SalesOrderAdd.CustomerRef != null && UtilityFunctions.ToStr(salesOrder.SalesOrderAdd.CustomerRef.ListID) != "")
                {
                    customName = UtilityFunctions.ToStr(salesOrder.SalesOrderAdd.CustomerRef.FullName);

                    // Custom fields are pushed only when the first create-list entry with this
                    // exact full name has non-empty CustomFieldJason.
                    if (CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList().Count > 0 && UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList()[0].CustomFieldJason).Length > 0)
                    {

                        UpdateCustomerCustomField(UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList()[0].CustomFieldJason), qbSessionManager, UtilityFunctions.ToStr(salesOrder.SalesOrderAdd.CustomerRef.ListID));
                    }
                    // When address updates are off, the method returns true without querying
                    // QuickBooks or touching listTemp.
                    if (objSettingsCustomer.UpdateCustomerAddress == false)
                    {
                        return true;
                    }
                    result = true;

                }
                else if (listTemp.Keys.Contains(UtilityFunctions.ToStr(salesOrder.SalesOrderAdd.CustomerRef.FullName)) && listTemp[UtilityFunctions.ToStr(salesOrder.SalesOrderAdd.CustomerRef.FullName)].ListID != "")
                {
                    // This is a cache hit: an earlier call stored a non-empty ListID under this
                    // full name. With no settings, or with address updates off, the cached ListID
                    // is used without a new lookup.
                    salesOrder.SalesOrderAdd.CustomerRef.ListID = listTemp[salesOrder.SalesOrderAdd.CustomerRef.FullName].ListID;
                    if (objSettingsCustomer == null || objSettingsCustomer.UpdateCustomerAddress == false)
                    {
                        return true;
                    }
                    result = true;
                }
                else
                {
                    // An order without a customer name is let through unchanged.
                    if (UtilityFunctions.ToStr(salesOrder.SalesOrderAdd.CustomerRef.FullName) == "")
                    {
                        return true;
                    }
                    customName = UtilityFunctions.ToStr(salesOrder.SalesOrderAdd.CustomerRef.FullName);
                    if (CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList().Count > 0)
                    {
                        OrderCustomer objOrderCustomer = CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList()[0];
                        if (UtilityFunctions.ToStr(objOrderCustomer.CustomerMatchingCriteria) != null)
                        {
                            string qbFoundCustomerName = "";
                            string qbFoundCustomerListID = "";
                            List<OrderCustomerMatchingCriteria> criteriaList = objOrderCustomer.CustomerMatchingCriteria;

                            // Matching criteria are applied only when the create-list entry has at
                            // least one criterion. Otherwise the name stays as it is and goes to
                            // the name lookup below.
                            if (criteriaList != null && criteriaList.Count > 0)
                            {
                                List<string> notFoundcustomerNameList = null;

                                if (SearchCustomerAsPerMatchingCreteria(qbSessionManager, out qbFoundCustomerListID, out qbFoundCustomerName, criteriaList, objOrderCustomer, ref notFoundcustomerNameList) == true)
                                {
                                    // On a match, QuickBooks's ListID and name replace the
                                    // order's, and the changed request is captured as JSON.
                                    salesOrder.SalesOrderAdd.CustomerRef.ListID = qbFoundCustomerListID;
                                    salesOrder.SalesOrderAdd.CustomerRef.FullName = qbFoundCustomerName;
                                    StrSalesORder = UnifyUtility.CommonUtility.covertObjectToJson(salesOrder);
                                    result = true;
                                }
                                else if (notFoundcustomerNameList != null && notFoundcustomerNameList.Count > 0 && notFoundcustomerNameList.Contains(salesOrder.SalesOrderAdd.CustomerRef.FullName.ToUpper()))// not found
                                {
                                    // The not-found route runs only when the upper-cased order
                                    // name appears in notFoundcustomerNameList. The name without
                                    // currency is tried only if it is not in that list too.
                                    if (notFoundcustomerNameList.Contains(objOrderCustomer.CustomerNameWithOutCurrency.ToUpper()) == false)
                                    {
                                        salesOrder.SalesOrderAdd.CustomerRef.ListID = "";
                                        salesOrder.SalesOrderAdd.CustomerRef.FullName = objOrderCustomer.CustomerNameWithOutCurrency;
                                        StrSalesORder = UnifyUtility.CommonUtility.covertObjectToJson(salesOrder);
                                        customName = UtilityFunctions.ToStr(objOrderCustomer.CustomerNameWithOutCurrency);
                                    }
                                    // With CustomerCriteria on, the plain name without currency is
                                    // used. StrSalesORder is not refreshed here, so it keeps any
                                    // JSON written just above.
                                    if (objSettingsCustomer != null && objSettingsCustomer.CustomerCriteria == true)
                                    {
                                        salesOrder.SalesOrderAdd.CustomerRef.ListID = "";
                                        salesOrder.SalesOrderAdd.CustomerRef.FullName = Left(objOrderCustomer.CustomerNameWithOutCurrency, 41); ;
                                    }
                                    else
                                    {
                                        // Without CustomerCriteria, the currency code is prefixed.
                                        // For example, CurrencyCode "USD" and name "Acme" become
                                        // "USD_Acme", passed through Left with 41.
                                        salesOrder.SalesOrderAdd.CustomerRef.ListID = "";
                                        salesOrder.SalesOrderAdd.CustomerRef.FullName = Left(objOrderCustomer.CurrencyCode + "_" + objOrderCustomer.CustomerNameWithOutCurrency, 41); ;
                                        StrSalesORder = UnifyUtility.CommonUtility.covertObjectToJson(salesOrder);
                                        customName = UtilityFunctions.ToStr(salesOrder.SalesOrderAdd.CustomerRef.FullName);
                                    }
                                }
                            }
                        }
                    }

                }
                // The name after any renaming is the cache key. A placeholder entry makes sure the
                // key exists before the lookup result is known.
                string tempCustomerName = UtilityFunctions.ToStr(salesOrder.SalesOrderAdd.CustomerRef.FullName);
                if (!listTemp.Keys.Contains(tempCustomerName))
                {
                    listTemp.Add(tempCustomerName, new QBDCustomerResponse());
                }

                ResponseStatusDTO objResponseStatusDTO = null;
                // A known ListID is looked up directly. Only without one does the search fall back
                // to the name.
                if (!string.IsNullOrWhiteSpace(salesOrder.SalesOrderAdd.CustomerRef.ListID))
                {
                    objResponseStatusDTO = SearchCustomerInQBD_byListiD(qbSessionManager, UtilityFunctions.ToStr(salesOrder.SalesOrderAdd.CustomerRef.ListID), objAccountingSoftwareDTO);
                }
                else
                {
                    objResponseStatusDTO = SearchCustomerInQBD(qbSessionManager, tempCustomerName, objAccountingSoftwareDTO);
                }
                // On success, the full QuickBooks response replaces the placeholder in listTemp,
                // and its ListID is written back to the order.
                if (objResponseStatusDTO.StatusCode == (int)Enums.StatusCode.Success)
                {
                    result = true;
                    QBDCustomerResponse qBDCustomerResponse = (QBDCustomerResponse)objResponseStatusDTO.Data;
                    salesOrder.SalesOrderAdd.CustomerRef.ListID = qBDCustomerResponse.ListID;
                    listTemp[tempCustomerName] = qBDCustomerResponse;

                    // Address lookup uses the order's own name, which keys its create-list entry
                    // even when the customer was renamed above.
                    if (objSettingsCustomer != null && objSettingsCustomer.UpdateCustomerAddress == true)
                    {
                        OrderCustomer objCustomer = CreateCustomerList.Where(dto => dto.CustomerFullName == originalCustomerName).FirstOrDefault();
                        // The two response variables are still null here. Either outcome only sets
                        // msg, so result stays true even if the address update fails.
                        objResponseStatusDTO = UpdateCustomerAddress(qbSessionManager, ListQuerySet, objSettingsCustomer, salesOrder.SalesOrderAdd.BillAddress, salesOrder.SalesOrderAdd.ShipAddress, objCustomer, qBDCustomerResponse, myMsgSetResponse, myResponse);
                        if (objResponseStatusDTO.StatusCode == (int)Enums.StatusCode.Success)
                        {
                            msg = objResponseStatusDTO.Message;
                        }
                        else
                        {
                            msg = objResponseStatusDTO.Message;
                        }
                    }
                }
                else if (objSettingsCustomer != null && objSettingsCustomer.CustomerCriteria == false && string.IsNullOrWhiteSpace(salesOrder.SalesOrderAdd.CustomerRef.ListID))
                {
                    // The customer was not found and no ListID is set, yet with CustomerCriteria
                    // off the order still proceeds by name.
                    result = true;
                }
                // With CustomerCriteria on, the result depends only on whether a ListID was
                // resolved. This overrides every earlier outcome that reaches this point.
                if (objSettingsCustomer != null && objSettingsCustomer.CustomerCriteria == true)
                {
                    if (string.IsNullOrWhiteSpace(salesOrder.SalesOrderAdd.CustomerRef.ListID))
                    {
                        result = false;
                        msg = "Use Standared Customer " + salesOrder.SalesOrderAdd.CustomerRef.FullName + " is not Found";
                    }
                    else
                    {
                        result = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // The inner exception's message is preferred when present. It is kept in the
                // connectionmsg field, logged, and returned through msg with result false.
                if (ex.InnerException != null && ex.InnerException.Message != null)
                    connectionmsg = ex.InnerException.Message;
                else
                    connectionmsg = ex.Message;
                m_Logger.Exception(ex, true);

                msg = connectionmsg;
                result = false;
            }
            return result;
        }

        #endregion
    }
}
