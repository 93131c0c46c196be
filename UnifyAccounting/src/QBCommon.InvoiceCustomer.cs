/*
 * Resolves an invoice's customer reference to an existing QuickBooks Desktop customer and fills in
 * its ListID, caching results in listTemp by full name across calls. It tries an existing ListID
 * first, then a cached ListID, then the matching criteria from CreateCustomerList, which may
 * rename the customer. It then searches QuickBooks by ListID or by name. On a match it may push
 * custom fields and the billing and shipping addresses back to the customer. The outcome is
 * reported through the return value and msg, and strInvoice holds the invoice as JSON whenever a
 * criteria step changed the customer reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnifyDTO;
using UnifyDTO.Common;
using UnifyDTO.Request;
using UnifyDTO.Response;
using UnifyUtility;
using Interop.QBFC16;

namespace UnifyAccounting
{
    internal partial class QBCommon : IAccounting
    {
        /// <summary>
        /// Search Customer for Invoice
        /// </summary>
        private bool SearchCustomerForInvoice(ref InvoiceAddRq invoice, AccountingSoftwareDTO objAccountingSoftwareDTO, CustomerPostSetting objSettingsCustomer, IMsgSetRequest ListQuerySet, ref Dictionary<string, QBDCustomerResponse> listTemp, ref string msg, List<OrderCustomer> CreateCustomerList, ref string strInvoice, QBSessionManager qbSessionManager)
        {
            bool result = false;
            // Early returns leave strInvoice empty, so callers only get a re-serialized invoice
            // when a criteria branch rewrites the customer reference.
            strInvoice = "";
            try
            {

                if (CreateCustomerList == null)
                {
                    // Lets the lookups below run without null checks; an empty list simply means
                    // no custom fields and no matching criteria.
                    CreateCustomerList = new List<OrderCustomer>();
                }

                // A fresh request set with OnError continue is built here and carries a customer
                // query, and it is later passed to UpdateCustomerAddress.
                ListQuerySet.ClearRequests();
                ListQuerySet = this.GetLatestMessageSetRequestInterface(qbSessionManager, objAccountingSoftwareDTO.BaseVersion);
                ListQuerySet.Attributes.OnError = ENRqOnError.roeContinue;
                ListQuerySet.AppendCustomerQueryRq();
                IMsgSetResponse responseSet = null;
                IResponse response = null;

                string customName = "";
                // Captured before any renaming, so the later custom-field update still finds the
                // CreateCustomerList entry under the name the invoice arrived with.
                string originalCustomerName = UtilityFunctions.ToStr(invoice.InvoiceAdd.CustomerRef.FullName);
                // First case: criteria matching is off and the invoice already carries a ListID,
                // so no name lookup is needed.
                if (objSettingsCustomer != null && !objSettingsCustomer.CustomerCriteria && invoice.InvoiceAdd.CustomerRef != null
                        && UtilityFunctions.ToStr(invoice.InvoiceAdd.CustomerRef.ListID) != "")
                {

                    customName = UtilityFunctions.ToStr(invoice.InvoiceAdd.CustomerRef.FullName);
                    // Custom fields are pushed only when an entry with this full name exists and
                    // its CustomFieldJason is non-empty; the first matching entry wins.
                    if (CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList().Count > 0
                            && UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList()[0].CustomFieldJason).Length > 0)
                    {
                        UpdateCustomerCustomField(UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList()[0].CustomFieldJason), qbSessionManager, UtilityFunctions.ToStr(invoice.InvoiceAdd.CustomerRef.ListID));
                    }


                    // Without an address update there is nothing more to do; otherwise the flow
                    // continues to the QuickBooks search, which also validates the ListID.
                    if (!objSettingsCustomer.UpdateCustomerAddress)
                    {
                        return true;
                    }
                    else
                    {
                        result = true;
                    }
                }
                else if (listTemp.Keys.Contains(UtilityFunctions.ToStr(invoice.InvoiceAdd.CustomerRef.FullName)) && listTemp[UtilityFunctions.ToStr(invoice.InvoiceAdd.CustomerRef.FullName)].ListID != "")
                {
                    // Second case: an earlier call already resolved this name, so its cached
                    // ListID is reused.
                    invoice.InvoiceAdd.CustomerRef.ListID = listTemp[invoice.InvoiceAdd.CustomerRef.FullName].ListID;
                    if (!objSettingsCustomer.UpdateCustomerAddress)
                    {
                        return true;
                    }
                    else
                    {
                        result = true;
                    }
                }
                else
                {
                    // A blank customer name counts as success with nothing to resolve.
                    if (UtilityFunctions.ToStr(invoice.InvoiceAdd.CustomerRef.FullName) == "")
                    {
                        return true;
                    }
                    customName = UtilityFunctions.ToStr(invoice.InvoiceAdd.CustomerRef.FullName);
                    // Third case: the criteria search runs only when this name has an entry in
                    // CreateCustomerList with a non-empty CustomerMatchingCriteria.
                    if (CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList().Count > 0)
                    {

                        var customerReq = CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList()[0];
                        if (UtilityFunctions.ToStr(customerReq.CustomerMatchingCriteria) != null)
                        {
                            string tempTaxCode = "";
                            string CustomerName = "";
                            var arrCriteria = customerReq.CustomerMatchingCriteria;
                            if (arrCriteria != null && arrCriteria.Count > 0)
                            {
                                List<string> CustomerNameList = null;
                                // On a match, the returned ListID and name replace the invoice's
                                // customer reference, and the changed invoice is serialized into
                                // strInvoice.
                                if (SearchCustomerAsPerMatchingCreteria(qbSessionManager, out tempTaxCode, out CustomerName, arrCriteria, customerReq, ref CustomerNameList))
                                {
                                    invoice.InvoiceAdd.CustomerRef.ListID = tempTaxCode;
                                    invoice.InvoiceAdd.CustomerRef.FullName = CustomerName;
                                    strInvoice = CommonUtility.covertObjectToJson(invoice);
                                    result = true;
                                }
                                else
                                {
                                    // With no match, the reference is rewritten only if the names
                                    // returned by the search include the current name in upper
                                    // case.
                                    if (CustomerNameList != null && CustomerNameList.Count > 0 && CustomerNameList.Contains(invoice.InvoiceAdd.CustomerRef.FullName.ToUpper()))
                                    {
                                        // Switches to the name without currency when that name is
                                        // not among the returned names.
                                        if (!CustomerNameList.Contains(customerReq.CustomerNameWithOutCurrency.ToUpper()))
                                        {
                                            invoice.InvoiceAdd.CustomerRef.ListID = "";
                                            invoice.InvoiceAdd.CustomerRef.FullName = customerReq.CustomerNameWithOutCurrency;
                                            strInvoice = CommonUtility.covertObjectToJson(invoice);
                                            customName = UtilityFunctions.ToStr(customerReq.CustomerNameWithOutCurrency);
                                        }
                                        // With criteria matching on, the bare name is passed
                                        // through Left with 41, and strInvoice is not refreshed
                                        // here.
                                        if (objSettingsCustomer != null && objSettingsCustomer.CustomerCriteria)
                                        {
                                            invoice.InvoiceAdd.CustomerRef.ListID = "";
                                            invoice.InvoiceAdd.CustomerRef.FullName = Left(customerReq.CustomerNameWithOutCurrency, 41);
                                        }
                                        else
                                        {
                                            invoice.InvoiceAdd.CustomerRef.ListID = "";
                                            // Otherwise the currency is prefixed, e.g.
                                            // CurrencyCode "EUR" and name "Acme" give "EUR_Acme",
                                            // passed through Left with 41, and strInvoice and
                                            // customName follow the new name.
                                            invoice.InvoiceAdd.CustomerRef.FullName = Left(customerReq.CurrencyCode + "_" + customerReq.CustomerNameWithOutCurrency, 41);
                                            strInvoice = CommonUtility.covertObjectToJson(invoice);
                                            customName = UtilityFunctions.ToStr(invoice.InvoiceAdd.CustomerRef.FullName);
                                        }
                                    }

                                }
                            }
                        }
                    }

                }
                // This may differ from originalCustomerName after the renaming above, and the
                // cache and name search use it.
                string tempCustomerName = UtilityFunctions.ToStr(invoice.InvoiceAdd.CustomerRef.FullName);

                // Adds an empty placeholder so the assignment below can update this key whether or
                // not it existed.
                if (!listTemp.Keys.Contains(tempCustomerName))
                {
                    listTemp.Add(tempCustomerName, new QBDCustomerResponse());
                }
                ResponseStatusDTO objCustomer = null;
                // A known ListID is searched by ListID; otherwise the search is by full name.
                if (!string.IsNullOrWhiteSpace(invoice.InvoiceAdd.CustomerRef.ListID))
                {
                    objCustomer = SearchCustomerInQBD_byListiD(qbSessionManager, UtilityFunctions.ToStr(invoice.InvoiceAdd.CustomerRef.ListID), objAccountingSoftwareDTO);
                }
                else
                {
                    objCustomer = SearchCustomerInQBD(qbSessionManager, tempCustomerName, objAccountingSoftwareDTO);
                }
                // StatusCode 0 means the customer was found and Data holds a QBDCustomerResponse,
                // which becomes the cached entry for this name.
                if (objCustomer.StatusCode == 0)
                {
                    result = true;
                    QBDCustomerResponse resp2 = (QBDCustomerResponse)objCustomer.Data;
                    invoice.InvoiceAdd.CustomerRef.ListID = resp2.ListID;
                    listTemp[tempCustomerName] = resp2;
                    //Update Customer
                    var CreateCustomerDto = CreateCustomerList.Where(dto => dto.CustomerFullName == originalCustomerName).FirstOrDefault();
                    // The lookup uses originalCustomerName, so custom fields still reach the
                    // customer even after the renaming above.
                    if (CreateCustomerDto != null && !string.IsNullOrWhiteSpace(UtilityFunctions.ToStr(CreateCustomerDto.CustomFieldJason)))
                    {
                        this.UpdateCustomerCustomField(CreateCustomerDto.CustomFieldJason, qbSessionManager, resp2.ListID);
                    }


                    // msg receives the address update's message whether or not that update
                    // succeeded, and the update does not change result.
                    if (objSettingsCustomer.UpdateCustomerAddress)
                    {

                        objCustomer = UpdateCustomerAddress(qbSessionManager, ListQuerySet, objSettingsCustomer, GetBillAddress(invoice.InvoiceAdd.BillAddress), invoice.InvoiceAdd.ShipAddress, CreateCustomerDto, resp2, responseSet, response);

                        if (objCustomer.StatusCode == 0)
                        {
                            msg = objCustomer.Message;
                        }
                        else
                        {
                            msg = objCustomer.Message;
                        }
                    }
                }
                else
                {
                    // Not found while criteria matching is off and no ListID is set is still
                    // reported as success.
                    if (objSettingsCustomer != null && !objSettingsCustomer.CustomerCriteria && string.IsNullOrWhiteSpace(invoice.InvoiceAdd.CustomerRef.ListID))
                    {
                        result = true;
                    }

                }
                // With criteria matching on, success depends only on ending with a ListID, and any
                // earlier result is overridden.
                if (objSettingsCustomer != null && objSettingsCustomer.CustomerCriteria)
                {
                    if (string.IsNullOrWhiteSpace(invoice.InvoiceAdd.CustomerRef.ListID))
                    {
                        result = false;
                        msg = "Use Standared Customer " + invoice.InvoiceAdd.CustomerRef.FullName + "  is not Found";
                    }
                    else
                    {
                        result = true;
                    }

                }
            }
            catch (Exception ex)
            {
                // The inner exception's message is used when present, and it is copied to
                // connectionmsg and msg before false is returned.
                if (ex.InnerException != null && ex.InnerException.Message != null)
                {
                    this.connectionmsg = ex.InnerException.Message;
                }
                else
                {
                    this.connectionmsg = ex.Message;
                }
                m_Logger.Exception(ex, true);
                msg = this.connectionmsg;
                result = false;
            }
            return result;
        }
    }
}
