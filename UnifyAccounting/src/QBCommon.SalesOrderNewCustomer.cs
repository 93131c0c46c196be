/*
 * Builds a single QuickBooks CustomerAdd request for the customer named on a sales order and sends
 * it. The request is filled from the order's bill and ship addresses, from the first matching
 * entry in CreateCustomerList, and from the customer post settings. The response is turned into a
 * QBDCustomerResponse keyed by full name. On success, any custom-field JSON for that customer is
 * written in a second call with the new ListID. Errors come back through the ref msg and the
 * Status and Message of the returned entry rather than as exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnifyUtility;
using UnifyDTO;
using UnifyUtility.Logging;
using UnifyDTO.Request;
using UnifyDTO.Response;
using Interop.QBFC16;

namespace UnifyAccounting
{
    internal partial class QBCommon : IAccounting
    {
        private Dictionary<string, QBDCustomerResponse> CreateUnfoundCustomerSalesOrder(ref UnifyDTO.Request.SalesOrderAddRq salesOrder, IMsgSetRequest ListQuerySet, UnifyDTO.Request.CustomerPostSetting objSettingsCustomer, ref string msg, List<OrderCustomer> CreateCustomerList, QBSessionManager qbSessionManager)
        {
            IResponse pResponse = null;
            QBDCustomerResponse objCust = null;
            Dictionary<string, QBDCustomerResponse> Customers = null;

            try
            {
                // A null list is replaced with an empty one so that every later Where lookup
                // simply finds no match instead of throwing.
                if (CreateCustomerList == null)
                {
                    CreateCustomerList = new List<OrderCustomer>();
                }
                // The caller's request set is cleared, then the parameter is pointed at a fresh
                // set from GetLatestMessageSetRequestInterface. From here on the caller's object
                // is no longer used.
                ListQuerySet.ClearRequests();
                ListQuerySet = GetLatestMessageSetRequestInterface(qbSessionManager, CommonUtility.BaseVersion.ToInt());
                // roeContinue tells QuickBooks to keep processing after a failed request. The
                // outcome is then read from the StatusCode of the single response rather than from
                // an exception.
                ListQuerySet.Attributes.OnError = ENRqOnError.roeContinue;

                Customers = new Dictionary<string, QBDCustomerResponse>();

                ICustomerAdd newCust = ListQuerySet.AppendCustomerAddRq();
                // customName is the result of Left with 41. It is both the name sent to QuickBooks
                // and the key for every CreateCustomerList lookup below, so list entries must
                // carry the same shortened name to match.
                string customName = Left(salesOrder.SalesOrderAdd.CustomerRef.FullName.ToStr(), 41);
                newCust.Name.SetValue(customName);

                // Each address part is set only when non-empty, so blank order fields leave the
                // QuickBooks field unset. Each value goes through Left with its own length: 41 for
                // address lines, 31 for city and country, 21 for state, 13 for postal code.
                if (salesOrder.SalesOrderAdd.BillAddress.Addr1.ToStr() != "")
                {
                    newCust.BillAddress.Addr1.SetValue(Left(salesOrder.SalesOrderAdd.BillAddress.Addr1.ToStr(), 41));
                }

                if (salesOrder.SalesOrderAdd.BillAddress.Addr2.ToStr() != "")
                {
                    newCust.BillAddress.Addr2.SetValue(Left(salesOrder.SalesOrderAdd.BillAddress.Addr2.ToStr(), 41));
                }
                if (salesOrder.SalesOrderAdd.BillAddress.Addr3.ToStr() != "")
                {
                    newCust.BillAddress.Addr3.SetValue(Left(salesOrder.SalesOrderAdd.BillAddress.Addr3.ToStr(), 41));
                }
                if (salesOrder.SalesOrderAdd.BillAddress.City.ToStr() != "")
                {
                    newCust.BillAddress.City.SetValue(Left(salesOrder.SalesOrderAdd.BillAddress.City.ToStr(), 31));
                }
                if (salesOrder.SalesOrderAdd.BillAddress.State.ToStr() != "")
                {
                    newCust.BillAddress.State.SetValue(Left(salesOrder.SalesOrderAdd.BillAddress.State.ToStr(), 21));
                }
                if (salesOrder.SalesOrderAdd.BillAddress.Country.ToStr() != "")
                {
                    newCust.BillAddress.Country.SetValue(Left(salesOrder.SalesOrderAdd.BillAddress.Country.ToStr(), 31));
                }
                if (salesOrder.SalesOrderAdd.BillAddress.PostalCode.ToStr() != "")
                {
                    newCust.BillAddress.PostalCode.SetValue(Left(salesOrder.SalesOrderAdd.BillAddress.PostalCode.ToStr(), 13));
                }

                //Ship 
                if (salesOrder.SalesOrderAdd.ShipAddress.Addr1.ToStr() != "")
                {
                    newCust.ShipAddress.Addr1.SetValue(Left(salesOrder.SalesOrderAdd.ShipAddress.Addr1.ToStr(), 41));
                }

                if (salesOrder.SalesOrderAdd.ShipAddress.Addr2.ToStr() != "")
                {
                    newCust.ShipAddress.Addr2.SetValue(Left(salesOrder.SalesOrderAdd.ShipAddress.Addr2.ToStr(), 41));
                }
                if (salesOrder.SalesOrderAdd.ShipAddress.Addr3.ToStr() != "")
                {
                    newCust.ShipAddress.Addr3.SetValue(Left(salesOrder.SalesOrderAdd.ShipAddress.Addr3.ToStr(), 41));
                }
                if (salesOrder.SalesOrderAdd.ShipAddress.City.ToStr() != "")
                {
                    newCust.ShipAddress.City.SetValue(Left(salesOrder.SalesOrderAdd.ShipAddress.City.ToStr(), 31));
                }
                if (salesOrder.SalesOrderAdd.ShipAddress.State.ToStr() != "")
                {
                    newCust.ShipAddress.State.SetValue(Left(salesOrder.SalesOrderAdd.ShipAddress.State.ToStr(), 21));
                }
                if (salesOrder.SalesOrderAdd.ShipAddress.Country.ToStr() != "")
                {
                    newCust.ShipAddress.Country.SetValue(Left(salesOrder.SalesOrderAdd.ShipAddress.Country.ToStr(), 31));
                }
                if (salesOrder.SalesOrderAdd.ShipAddress.PostalCode.ToStr() != "")
                {
                    newCust.ShipAddress.PostalCode.SetValue(Left(salesOrder.SalesOrderAdd.ShipAddress.PostalCode.ToStr(), 13));
                }

                // Currency is chosen in priority order. First comes an entry whose
                // CustomerFullName equals customName and has a non-empty Currency. Next comes an
                // entry whose CustomerNameWithCurrency equals customName with a non-empty
                // Currency. Last comes the settings currency. For example, with customName "Acme",
                // one entry of full name "Acme" and no currency, and another of name-with-currency
                // "Acme" and currency "Euro", the first test fails and the second sets "Euro".
                if (CreateCustomerList.Where(dto => dto.CustomerFullName == customName && dto.Currency != null && dto.Currency != "") != null && CreateCustomerList.Where(dto => dto.CustomerFullName == customName && dto.Currency != null && dto.Currency != "").ToList().Count > 0)
                {
                    newCust.CurrencyRef.FullName.SetValue(CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList()[0].Currency);
                }
                else if (CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName && dto.Currency != null && dto.Currency != "") != null && CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName && dto.Currency != null && dto.Currency != "").ToList().Count > 0)
                {
                    newCust.CurrencyRef.FullName.SetValue(CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName).ToList()[0].Currency);
                }
                else if (objSettingsCustomer.Currency.ToStr() != "")
                {
                    newCust.CurrencyRef.FullName.SetValue(objSettingsCustomer.Currency);
                }

                // The SalesTaxCodeID flag only chooses between the two literal tax code names
                // "Tax" and "Non". It does not supply an ID.
                if (objSettingsCustomer.SalesTaxCodeID)
                {
                    newCust.SalesTaxCodeRef.FullName.SetValue("Tax");
                }
                else
                {
                    newCust.SalesTaxCodeRef.FullName.SetValue("Non");
                }
                // Email, company name, first and last name each look only at the first entry
                // matching by CustomerFullName. If that entry's value is empty, the code falls
                // back to the first entry matching by CustomerNameWithCurrency. Otherwise the
                // field is left unset.
                if (CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList().Count > 0 && CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList()[0].CustomerEmail.ToStr().Length > 0)
                {
                    newCust.Email.SetValue(Left(CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList()[0].CustomerEmail.ToStr(), 1023));
                }
                else if (CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName).ToList().Count > 0 && CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName).ToList()[0].CustomerEmail.ToStr().Length > 0)
                {
                    newCust.Email.SetValue(Left(CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName).ToList()[0].CustomerEmail.ToStr(), 1023));
                }

                if (CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList().Count > 0 && CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList()[0].CustomerCompanyName.ToStr().Length > 0)
                {
                    newCust.CompanyName.SetValue(Left(CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList()[0].CustomerCompanyName.ToStr(), 41));
                }
                else if (CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName).ToList().Count > 0 && CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName).ToList()[0].CustomerCompanyName.ToStr().Length > 0)
                {
                    newCust.CompanyName.SetValue(Left(CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName).ToList()[0].CustomerCompanyName.ToStr(), 41));
                }

                if (CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList().Count > 0 && CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList()[0].CustomerFirstName.ToStr().Length > 0)
                {
                    newCust.FirstName.SetValue(Left(CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList()[0].CustomerFirstName.ToStr(), 25));
                }
                else if (CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName).ToList().Count > 0 && CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName).ToList()[0].CustomerFirstName.ToStr().Length > 0)
                {
                    newCust.FirstName.SetValue(Left(CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName).ToList()[0].CustomerFirstName.ToStr(), 25));
                }
                if (CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList().Count > 0 && CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList()[0].CustomerLastName.ToStr().Length > 0)
                {
                    newCust.LastName.SetValue(Left(CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList()[0].CustomerLastName.ToStr(), 25));
                }
                else if (CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName).ToList().Count > 0 && CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName).ToList()[0].CustomerLastName.ToStr().Length > 0)
                {
                    newCust.LastName.SetValue(Left(CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName).ToList()[0].CustomerLastName.ToStr(), 25));
                }
                // The two phone tests are separate ifs, not if/else. When both a CustomerFullName
                // match and a CustomerNameWithCurrency match have a phone, the second assignment
                // is the one sent.
                if (CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList().Count > 0 && CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList()[0].CustomerPhone.ToStr().Length > 0)
                {
                    newCust.Phone.SetValue(Left(CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList()[0].CustomerPhone.ToStr(), 21));
                }
                if (CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName).ToList().Count > 0 && CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName).ToList()[0].CustomerPhone.ToStr().Length > 0)
                {
                    newCust.Phone.SetValue(Left(CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName).ToList()[0].CustomerPhone.ToStr(), 21));
                }


                // Terms are set by ListID taken directly from the settings, and only when that ID
                // is non-empty.
                if (objSettingsCustomer.SalesTermIDCustomer.ToStr() != "")
                {
                    newCust.TermsRef.ListID.SetValue(objSettingsCustomer.SalesTermIDCustomer.ToStr());
                }

                // Only one request was appended to the set, so the response at index 0 is the
                // result of this CustomerAdd.
                pResponse = qbSessionManager.DoRequests(ListQuerySet).ResponseList.GetAt(0);

                // Any nonzero StatusCode, whether a warning or an error, takes the failure branch.
                // No customer data is read in that case.
                if (pResponse.StatusCode == 0)
                {
                    // On success, Detail holds the created customer record.
                    ICustomerRet pCust = (ICustomerRet)pResponse.Detail;

                    objCust = new QBDCustomerResponse();

                    // Each optional field is copied only when QuickBooks returned it non-null and
                    // non-empty. Absent fields keep whatever default QBDCustomerResponse gives
                    // them.
                    if (pCust.FullName != null && pCust.FullName.GetValue().ToStr() != "")
                    {
                        objCust.Fullname = pCust.FullName.GetValue().ToStr();
                    }

                    if (pCust.ListID != null && pCust.ListID.GetValue().ToStr() != "")
                    {
                        objCust.ListID = pCust.ListID.GetValue().ToStr();
                    }

                    if (pCust.EditSequence != null && pCust.EditSequence.GetValue().ToStr() != "")
                    {
                        objCust.EditSequence = pCust.EditSequence.GetValue().ToStr();
                    }

                    if (pCust.SalesRepRef != null && pCust.SalesRepRef.FullName != null && pCust.SalesRepRef.FullName.GetValue().ToStr() != "")
                    {
                        objCust.SalesRep = pCust.SalesRepRef.FullName.GetValue().ToStr();
                    }

                    if (pCust.TermsRef != null && pCust.TermsRef.FullName != null && pCust.TermsRef.FullName.GetValue().ToStr() != "")
                    {
                        objCust.Terms = pCust.TermsRef.FullName.GetValue().ToStr();
                    }

                    if (pCust.FirstName != null && pCust.FirstName.GetValue().ToStr() != "")
                    {
                        objCust.FirstName = pCust.FirstName.GetValue().ToStr();
                    }

                    if (pCust.LastName != null && pCust.LastName.GetValue().ToStr() != "")
                    {
                        objCust.LastName = pCust.LastName.GetValue().ToStr();
                    }
                    if (pCust.CompanyName != null && pCust.CompanyName.GetValue().ToStr() != "")
                    {
                        objCust.CompanyName = pCust.CompanyName.GetValue().ToStr();
                    }
                    if (pCust.Email != null && pCust.Email.GetValue().ToStr() != "")
                    {
                        objCust.EmailAddress = pCust.Email.GetValue().ToStr();
                    }
                    if (pCust.CurrencyRef != null && pCust.CurrencyRef.FullName != null && pCust.CurrencyRef.FullName.GetValue().ToStr() != "")
                    {
                        objCust.Currency = pCust.CurrencyRef.FullName.GetValue().ToStr();
                    }

                    // IsActive is read without a null check, unlike the fields above.
                    objCust.IsActive = pCust.IsActive.GetValue().ToBoolean();

                    // ProfileID is copied from the settings so the caller can tie the result back
                    // to its posting profile.
                    objCust.ProfileID = objSettingsCustomer.ProfileID;
                    objCust.Status = true;
                    // Custom fields are looked up only by CustomerFullName, never by
                    // CustomerNameWithCurrency. They are applied in a separate call that needs the
                    // ListID just returned, so this step must follow the successful add.
                    if (CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList().Count > 0 && CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList()[0].CustomFieldJason.ToStr().Length > 0)
                    {
                        UpdateCustomerCustomField(CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList()[0].CustomFieldJason.ToStr(), qbSessionManager, objCust.ListID);
                    }

                    // The dictionary key on success is the FullName returned by QuickBooks. The
                    // ContainsKey guard keeps Add from throwing on a repeated key.
                    if (!Customers.ContainsKey(objCust.Fullname))
                    {
                        Customers.Add(objCust.Fullname, objCust);
                    }
                    msg = "New Customer " + objCust.Fullname + " created in QuickBooks.";
                }
                else
                {
                    // On a failure status the entry is keyed by the order's untruncated customer
                    // FullName, not customName. Status false and the QuickBooks StatusMessage tell
                    // the caller why the add failed.
                    objCust = new QBDCustomerResponse();
                    objCust.ProfileID = objSettingsCustomer.ProfileID;
                    objCust.Fullname = salesOrder.SalesOrderAdd.CustomerRef.FullName.ToStr();
                    objCust.Message = pResponse.StatusMessage;
                    objCust.Status = false;
                    if (!Customers.ContainsKey(objCust.Fullname))
                    {
                        Customers.Add(objCust.Fullname, objCust);
                    }
                }
            }
            catch (Exception ex)
            {
                // The inner exception's message is preferred when present. It is stored in the
                // shared connectionmsg member as well as msg before the exception is logged.
                if (ex.InnerException != null && ex.InnerException.Message != null)
                {
                    connectionmsg = ex.InnerException.Message;
                }
                else
                {
                    connectionmsg = ex.Message;
                }
                msg = connectionmsg;
                m_Logger.Exception(ex, true);
                // Whatever Customers holds at the moment of the exception is returned, which may
                // be null or empty as described above.
                return Customers;
            }
            return Customers;
        }

    }
}
