/*
 * Creates a QuickBooks customer through the QBFC16 SDK for a credit memo whose customer was not
 * found, and reports the outcome as a dictionary keyed by customer full name. A single CustomerAdd
 * request is built on a fresh message set. The name and the bill and ship addresses come from the
 * credit memo. Currency, email, company, first and last name and phone come from a matching entry
 * in the supplied customer list when there is one, while currency, tax code and terms fall back to
 * the customer post settings. The request is sent once, the returned customer record or error
 * status is mapped into a QBDCustomerResponse, and thrown failures are logged and reported through
 * msg and the connectionmsg field instead of being rethrown.
 */
namespace UnifyAccounting
{
    using System;
    using System.Collections.Generic;
    using UnifyDTO.Request;
    using UnifyDTO.Response;
    using UnifyUtility;
    using Interop.QBFC16;
    using System.Data;
    using UnifyDTO;
    using System.Xml.XPath;
    using System.Linq;

    internal partial class QBCommon : IAccounting
    {
        #region Main Function

        /// <summary>
        /// On a completed request the dictionary holds one entry, whether the add succeeded or
        /// failed. The key is the name QuickBooks returned on success, or the credit memo's
        /// customer name on failure. msg receives a confirmation only on success and the exception
        /// text only when something throws; a rejected add leaves msg as the caller passed it.
        /// </summary>
        private Dictionary<string, QBDCustomerResponse> CreateUnfoundCustomerCreditmemo(ref CreditMemoAddRq creditmemo, IMsgSetRequest ListQuerySet, CustomerPostSetting objSettingsCustomer, ref string msg, List<OrderCustomer> CreateCustomerList, QBSessionManager qbSessionManager)
        {
            IResponse response = null;
            QBDCustomerResponse result = null;
            // Stays null until the try block creates it, so an exception raised before that point
            // makes the method return null rather than an empty dictionary.
            Dictionary<string, QBDCustomerResponse> dicCustomerResponse = null;

            try
            {
                // A null list is replaced locally by an empty one. Every lookup below then finds
                // no entry, so currency falls back to the settings and the contact fields stay
                // unset.
                if (CreateCustomerList == null)
                {
                    CreateCustomerList = new List<OrderCustomer>();
                }

                // Clears whatever requests the caller queued on the passed set, then works on a
                // new set. Because the parameter is not ref, the new set stays local to this
                // method.
                ListQuerySet.ClearRequests();
                ListQuerySet = GetLatestMessageSetRequestInterface(qbSessionManager, UtilityFunctions.ToInt(CommonUtility.BaseVersion));
                // roeContinue tells QuickBooks to keep processing after a failed request; with
                // only the one add request here, the error is read from its status code below.
                ListQuerySet.Attributes.OnError = ENRqOnError.roeContinue;
                dicCustomerResponse = new Dictionary<string, QBDCustomerResponse>();

                // This is the only request appended, which is why the response is later read at
                // index 0.
                ICustomerAdd customeradd = ListQuerySet.AppendCustomerAddRq();

                // The name is passed through Left with a limit of 41. Every lookup in
                // CreateCustomerList below compares against this result, not against the raw
                // credit memo name.
                string customName = Left(UtilityFunctions.ToStr(creditmemo.CreditMemoAdd.CustomerRef.FullName), 41);
                customeradd.Name.SetValue(customName);

                // Each bill address part is set only when its ToStr value is non-empty, so blank
                // parts are omitted from the request rather than sent as empty strings. Each part
                // goes through Left with its own limit: 41 for address lines, 31 for city and
                // country, 21 for state and 13 for postal code.
                if (UtilityFunctions.ToStr(creditmemo.CreditMemoAdd.BillAddress.Addr1) != "")
                {
                    customeradd.BillAddress.Addr1.SetValue(Left(UtilityFunctions.ToStr(creditmemo.CreditMemoAdd.BillAddress.Addr1), 41));
                }

                if (UtilityFunctions.ToStr(creditmemo.CreditMemoAdd.BillAddress.Addr2) != "")
                {
                    customeradd.BillAddress.Addr2.SetValue(Left(UtilityFunctions.ToStr(creditmemo.CreditMemoAdd.BillAddress.Addr2), 41));
                }

                if (UtilityFunctions.ToStr(creditmemo.CreditMemoAdd.BillAddress.Addr3) != "")
                {
                    customeradd.BillAddress.Addr3.SetValue(Left(UtilityFunctions.ToStr(creditmemo.CreditMemoAdd.BillAddress.Addr3), 41));
                }

                if (UtilityFunctions.ToStr(creditmemo.CreditMemoAdd.BillAddress.City) != "")
                {
                    customeradd.BillAddress.City.SetValue(Left(UtilityFunctions.ToStr(creditmemo.CreditMemoAdd.BillAddress.City), 31));
                }

                if (UtilityFunctions.ToStr(creditmemo.CreditMemoAdd.BillAddress.State) != "")
                {
                    customeradd.BillAddress.State.SetValue(Left(UtilityFunctions.ToStr(creditmemo.CreditMemoAdd.BillAddress.State), 21));
                }

                if (UtilityFunctions.ToStr(creditmemo.CreditMemoAdd.BillAddress.Country) != "")
                {
                    customeradd.BillAddress.Country.SetValue(Left(UtilityFunctions.ToStr(creditmemo.CreditMemoAdd.BillAddress.Country), 31));
                }

                if (UtilityFunctions.ToStr(creditmemo.CreditMemoAdd.BillAddress.PostalCode) != "")
                {
                    customeradd.BillAddress.PostalCode.SetValue(Left(UtilityFunctions.ToStr(creditmemo.CreditMemoAdd.BillAddress.PostalCode), 13));
                }

                // The ship address follows the same rules and limits as the bill address, and it
                // is filled independently of it.
                if (UtilityFunctions.ToStr(creditmemo.CreditMemoAdd.ShipAddress.Addr1) != "")
                {
                    customeradd.ShipAddress.Addr1.SetValue(Left(UtilityFunctions.ToStr(creditmemo.CreditMemoAdd.ShipAddress.Addr1), 41));
                }

                if (UtilityFunctions.ToStr(creditmemo.CreditMemoAdd.ShipAddress.Addr2) != "")
                {
                    customeradd.ShipAddress.Addr2.SetValue(Left(UtilityFunctions.ToStr(creditmemo.CreditMemoAdd.ShipAddress.Addr2), 41));
                }

                if (UtilityFunctions.ToStr(creditmemo.CreditMemoAdd.ShipAddress.Addr3) != "")
                {
                    customeradd.ShipAddress.Addr3.SetValue(Left(UtilityFunctions.ToStr(creditmemo.CreditMemoAdd.ShipAddress.Addr3), 41));
                }

                if (UtilityFunctions.ToStr(creditmemo.CreditMemoAdd.ShipAddress.City) != "")
                {
                    customeradd.ShipAddress.City.SetValue(Left(UtilityFunctions.ToStr(creditmemo.CreditMemoAdd.ShipAddress.City), 31));
                }

                if (UtilityFunctions.ToStr(creditmemo.CreditMemoAdd.ShipAddress.State) != "")
                {
                    customeradd.ShipAddress.State.SetValue(Left(UtilityFunctions.ToStr(creditmemo.CreditMemoAdd.ShipAddress.State), 21));
                }

                if (UtilityFunctions.ToStr(creditmemo.CreditMemoAdd.ShipAddress.Country) != "")
                {
                    customeradd.ShipAddress.Country.SetValue(Left(UtilityFunctions.ToStr(creditmemo.CreditMemoAdd.ShipAddress.Country), 31));
                }

                if (UtilityFunctions.ToStr(creditmemo.CreditMemoAdd.ShipAddress.PostalCode) != "")
                {
                    customeradd.ShipAddress.PostalCode.SetValue(Left(UtilityFunctions.ToStr(creditmemo.CreditMemoAdd.ShipAddress.PostalCode), 13));
                }

                // Currency is chosen in priority order: first an entry whose CustomerFullName
                // equals customName and has a non-empty Currency, then an entry matched the same
                // way on CustomerNameWithCurrency, then the settings currency. If none applies, no
                // CurrencyRef is sent.
                if (CreateCustomerList.Where(dto => dto.CustomerFullName == customName && dto.Currency != null && dto.Currency != "") != null && CreateCustomerList.Where(dto => dto.CustomerFullName == customName && dto.Currency != null && dto.Currency != "").ToList().Count > 0)
                {
                    // The value comes from the first entry with the matching full name, taken
                    // without the currency filter used in the test above.
                    customeradd.CurrencyRef.FullName.SetValue(CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList()[0].Currency);                    
                }
                else if (CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName && dto.Currency != null && dto.Currency != "") != null && CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName && dto.Currency != null && dto.Currency != "").ToList().Count > 0)
                {
                    customeradd.CurrencyRef.FullName.SetValue(CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName).ToList()[0].Currency);
                }
                else if (UtilityFunctions.ToStr(objSettingsCustomer.Currency) != "")
                {
                    customeradd.CurrencyRef.FullName.SetValue(objSettingsCustomer.Currency);
                }

                // The boolean setting selects between the tax code names "Tax" and "Non"; one of
                // the two is always sent.
                if (objSettingsCustomer.SalesTaxCodeID)
                {
                    customeradd.SalesTaxCodeRef.FullName.SetValue("Tax");
                }
                else
                {
                    customeradd.SalesTaxCodeRef.FullName.SetValue("Non");
                }

                // Each contact field is chosen on its own. The first CustomerFullName match is
                // used when its value is non-empty, otherwise the first CustomerNameWithCurrency
                // match when its value is non-empty. For example, if the full-name entry has no
                // email but the currency-name entry has one, the latter's email is sent, while the
                // company name may still come from the full-name entry. The Left limit is 1023 for
                // email.
                if (CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList().Count > 0 && UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList()[0].CustomerEmail).Length > 0)
                {
                    customeradd.Email.SetValue(Left(UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList()[0].CustomerEmail), 1023));
                }
                else if (CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName).ToList().Count > 0 && UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName).ToList()[0].CustomerEmail).Length > 0)
                {
                    customeradd.Email.SetValue(Left(UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName).ToList()[0].CustomerEmail), 1023));
                }

                // Company name uses the same two-step lookup, with a Left limit of 41.
                if (CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList().Count > 0 && UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList()[0].CustomerCompanyName).Length > 0)
                {
                    customeradd.CompanyName.SetValue(Left(UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList()[0].CustomerCompanyName), 41));
                }
                else if (CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName).ToList().Count > 0 && UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName).ToList()[0].CustomerCompanyName).Length > 0)
                {
                    customeradd.CompanyName.SetValue(Left(UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName).ToList()[0].CustomerCompanyName), 41));
                }

                // First name uses the same lookup with a limit of 25, and last name below uses the
                // same limit.
                if (CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList().Count > 0 && UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList()[0].CustomerFirstName).Length > 0)
                {
                    customeradd.FirstName.SetValue(Left(UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList()[0].CustomerFirstName), 25));
                }
                else if (CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName).ToList().Count > 0 && UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName).ToList()[0].CustomerFirstName).Length > 0)
                {
                    customeradd.FirstName.SetValue(Left(UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName).ToList()[0].CustomerFirstName), 25));
                }

                if (CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList().Count > 0 && UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList()[0].CustomerLastName).Length > 0)
                {
                    customeradd.LastName.SetValue(Left(UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList()[0].CustomerLastName), 25));
                }
                else if (CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName).ToList().Count > 0 && UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName).ToList()[0].CustomerLastName).Length > 0)
                {
                    customeradd.LastName.SetValue(Left(UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName).ToList()[0].CustomerLastName), 25));
                }

                // Phone uses the same lookup with a limit of 21. When neither match has a phone,
                // none is sent.
                if (CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList().Count > 0 && UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList()[0].CustomerPhone).Length > 0)
                {
                    customeradd.Phone.SetValue(Left(UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList()[0].CustomerPhone), 21));
                }
                else if (CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName).ToList().Count > 0 && UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName).ToList()[0].CustomerPhone).Length > 0)
                {
                    customeradd.Phone.SetValue(Left(UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName).ToList()[0].CustomerPhone), 21));
                }

                // Terms are referenced by ListID from the settings, not by name; an empty setting
                // leaves terms unset.
                if (UtilityFunctions.ToStr(objSettingsCustomer.SalesTermIDCustomer) != "")
                {
                    customeradd.TermsRef.ListID.SetValue(UtilityFunctions.ToStr(objSettingsCustomer.SalesTermIDCustomer));
                }

                // The request is sent synchronously on the given session. The single response sits
                // at index 0 because only one request was appended.
                IMsgSetResponse responseSet = qbSessionManager.DoRequests(ListQuerySet);
                response = responseSet.ResponseList.GetAt(0);

                // A status code of 0 means QuickBooks accepted the add; any other code goes to the
                // failure branch with its status message.
                if (response.StatusCode == 0)
                {
                    // On success Detail carries the new customer record, so the cast to
                    // ICustomerRet matches the CustomerAdd request sent above.
                    Interop.QBFC16.ICustomerRet customerRet = (Interop.QBFC16.ICustomerRet)response.Detail;
                    result = new QBDCustomerResponse();

                    // Each optional element is copied only when it is present and non-empty, so
                    // absent values keep the QBDCustomerResponse defaults.
                    if (customerRet.FullName != null && UtilityFunctions.ToStr(customerRet.FullName.GetValue()) != "")
                    {
                        result.Fullname = UtilityFunctions.ToStr(customerRet.FullName.GetValue());
                    }

                    if (customerRet.ListID != null && UtilityFunctions.ToStr(customerRet.ListID.GetValue()) != "")
                    {
                        result.ListID = UtilityFunctions.ToStr(customerRet.ListID.GetValue());
                    }

                    if (customerRet.EditSequence != null && UtilityFunctions.ToStr(customerRet.EditSequence.GetValue()) != "")
                    {
                        result.EditSequence = UtilityFunctions.ToStr(customerRet.EditSequence.GetValue());
                    }

                    if (customerRet.SalesRepRef != null && customerRet.SalesRepRef.FullName != null && UtilityFunctions.ToStr(customerRet.SalesRepRef.FullName.GetValue()) != "")
                    {
                        result.SalesRep = UtilityFunctions.ToStr(customerRet.SalesRepRef.FullName.GetValue());
                    }

                    if (customerRet.TermsRef != null && customerRet.TermsRef.FullName != null && UtilityFunctions.ToStr(customerRet.TermsRef.FullName.GetValue()) != "")
                    {
                        result.Terms = UtilityFunctions.ToStr(customerRet.TermsRef.FullName.GetValue());
                    }

                    if (customerRet.FirstName != null && UtilityFunctions.ToStr(customerRet.FirstName.GetValue()) != "")
                    {
                        result.FirstName = UtilityFunctions.ToStr(customerRet.FirstName.GetValue());
                    }

                    if (customerRet.LastName != null && UtilityFunctions.ToStr(customerRet.LastName.GetValue()) != "")
                    {
                        result.LastName = UtilityFunctions.ToStr(customerRet.LastName.GetValue());
                    }

                    if (customerRet.CompanyName != null && UtilityFunctions.ToStr(customerRet.CompanyName.GetValue()) != "")
                    {
                        result.CompanyName = UtilityFunctions.ToStr(customerRet.CompanyName.GetValue());
                    }

                    if (customerRet.Email != null && UtilityFunctions.ToStr(customerRet.Email.GetValue()) != "")
                    {
                        result.EmailAddress = UtilityFunctions.ToStr(customerRet.Email.GetValue());
                    }

                    if (customerRet.CurrencyRef != null && customerRet.CurrencyRef.FullName != null && UtilityFunctions.ToStr(customerRet.CurrencyRef.FullName.GetValue()) != "")
                    {
                        result.Currency = UtilityFunctions.ToStr(customerRet.CurrencyRef.FullName.GetValue());
                    }

                    // IsActive is read directly, without the presence check used for the fields
                    // above.
                    result.IsActive = UtilityFunctions.ToBoolean(customerRet.IsActive.GetValue());
                    result.ProfileID = objSettingsCustomer.ProfileID;
                    result.Status = true;

                    // The dictionary was created in this call and receives at most one entry,
                    // keyed by the full name QuickBooks returned.
                    if (!dicCustomerResponse.ContainsKey(result.Fullname))
                    {
                        dicCustomerResponse.Add(result.Fullname, result);
                    }

                    // msg is only set in this branch, so the caller sees a confirmation naming the
                    // created customer only when the add succeeded.
                    msg = "New Customer " + result.Fullname + " created in QuickBooks.";
                }
                else
                {
                    // The failure result is keyed by the credit memo's customer name as given, not
                    // the Left result sent in the request. It carries QuickBooks' status message
                    // and Status false, and msg is not updated here.
                    result = new QBDCustomerResponse();
                    result.ProfileID = objSettingsCustomer.ProfileID;
                    result.Fullname = UtilityFunctions.ToStr(creditmemo.CreditMemoAdd.CustomerRef.FullName);
                    result.Message = response.StatusMessage;
                    result.Status = false;

                    if (!dicCustomerResponse.ContainsKey(result.Fullname))
                    {
                        dicCustomerResponse.Add(result.Fullname, result);
                    }
                }
            }
            catch (Exception ex)
            {
                // The inner exception's message is preferred when present, since it usually holds
                // the more specific cause of the failure.
                if (ex.InnerException != null && ex.InnerException.Message != null)
                {
                    this.connectionmsg = ex.InnerException.Message;
                }
                else
                {
                    this.connectionmsg = ex.Message;
                }
                
                // The same text is stored on the instance field and returned through msg, then the
                // exception is logged.
                msg = this.connectionmsg;
                m_Logger.Exception(ex, true);
                // Returns the dictionary in its current state: null if the failure came before it
                // was created, otherwise empty or holding the entry already added.
                return dicCustomerResponse;
            }

            // Normal path: one entry describing either the created customer or the rejection.
            return dicCustomerResponse;
        }
        #endregion
    }
}
