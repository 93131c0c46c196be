/*
 * Builds and sends one QuickBooks customer-add request through the QBFC session, filling it from
 * the invoice's customer name and bill and ship addresses, from the first matching entry in the
 * supplied customer list, and from the customer post settings. The steps run in a fixed order:
 * clear the caller's message set, get a fresh message set, append the single add request, send it,
 * then read response zero. A successful add is turned into a QBDCustomerResponse, and custom
 * fields are then written with UpdateCustomerCustomField. A failed add becomes a response with
 * Status false. Exceptions are logged, and their message is written to the shared connectionmsg
 * field and to msg.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Interop.QBFC16;
using UnifyDTO;
using UnifyUtility;
using UnifyDTO.Request;
using UnifyDTO.Response;
using UnifyAccounting;
using System.Data;
using System.Data.SqlClient;



namespace UnifyAccounting
{
    partial class QBCommon : IAccounting
    {
        #region Invoice

        //Create invoice - update customer col values
        private Dictionary<string, QBDCustomerResponse> CreateUnfoundCustomerInvoice(ref InvoiceAddRq Invoice, IMsgSetRequest ListQuerySet, CustomerPostSetting objSettingsCustomer, ref string msg, List<OrderCustomer> CreateCustomerList, QBSessionManager qbSessionManager)
        {
            // Returns a dictionary keyed by customer full name that holds the outcome of the
            // single add. It returns null only when an exception is thrown before the dictionary
            // is created. The msg parameter is written on success and on exceptions only.
            IResponse objResponse = null;
            QBDCustomerResponse objCustomer = null;
            Dictionary<string, QBDCustomerResponse> dicCustomers = null;
            try
            {
                // A null list is treated as empty, so every lookup below finds no match and falls
                // through to the settings or leaves the field unset.
                if (CreateCustomerList == null)
                    CreateCustomerList = new List<OrderCustomer>();

                // ClearRequests empties the caller's message set. The parameter is then pointed at
                // a new set built for the base version. It is not passed by ref, so the caller's
                // variable still refers to the cleared set.
                ListQuerySet.ClearRequests();
                ListQuerySet = GetLatestMessageSetRequestInterface(qbSessionManager, UtilityFunctions.ToInt(CommonUtility.BaseVersion));
                // With roeContinue, QuickBooks keeps processing the remaining requests after an
                // error instead of stopping. A failure is therefore reported through the status
                // code of the response rather than as an exception here.
                ListQuerySet.Attributes.OnError = ENRqOnError.roeContinue;

                //Set all parameters and send request to create customer
                dicCustomers = new Dictionary<string, QBDCustomerResponse>();
                // This is the only request appended, so response index zero below always belongs
                // to this add.
                ICustomerAdd add = ListQuerySet.AppendCustomerAddRq();

                // customName serves both as the new customer's Name and as the key for every
                // lookup in CreateCustomerList. Lookups compare against the value Left returns,
                // not the raw invoice name. An entry that holds only the raw name matches only
                // when Left returns it unchanged.
                string customName = Left(UtilityFunctions.ToStr(Invoice.InvoiceAdd.CustomerRef.FullName), 41);
                add.Name.SetValue(customName);


                // Billing Address
                if ((UtilityFunctions.ToStr(Invoice.InvoiceAdd.BillAddress.Addr1) != ""))
                {
                    add.BillAddress.Addr1.SetValue(Left(UtilityFunctions.ToStr(Invoice.InvoiceAdd.BillAddress.Addr1), 41));
                }
                if ((UtilityFunctions.ToStr(Invoice.InvoiceAdd.BillAddress.Addr2) != ""))
                {
                    add.BillAddress.Addr2.SetValue(Left(UtilityFunctions.ToStr(Invoice.InvoiceAdd.BillAddress.Addr2), 41));
                }
                if ((UtilityFunctions.ToStr(Invoice.InvoiceAdd.BillAddress.Addr3) != ""))
                {
                    add.BillAddress.Addr3.SetValue(Left(UtilityFunctions.ToStr(Invoice.InvoiceAdd.BillAddress.Addr3), 41));
                }

                if ((UtilityFunctions.ToStr(Invoice.InvoiceAdd.BillAddress.City) != ""))
                {
                    add.BillAddress.City.SetValue(Left(UtilityFunctions.ToStr(Invoice.InvoiceAdd.BillAddress.City), 31));
                }
                if ((UtilityFunctions.ToStr(Invoice.InvoiceAdd.BillAddress.State) != ""))
                {
                    add.BillAddress.State.SetValue(Left(UtilityFunctions.ToStr(Invoice.InvoiceAdd.BillAddress.State), 21));
                }
                if ((UtilityFunctions.ToStr(Invoice.InvoiceAdd.BillAddress.Country) != ""))
                {
                    add.BillAddress.Country.SetValue(Left(UtilityFunctions.ToStr(Invoice.InvoiceAdd.BillAddress.Country), 31));
                }
                if ((UtilityFunctions.ToStr(Invoice.InvoiceAdd.BillAddress.PostalCode) != ""))
                {
                    add.BillAddress.PostalCode.SetValue(Left(UtilityFunctions.ToStr(Invoice.InvoiceAdd.BillAddress.PostalCode), 13));
                }

                // Shipping Address
                if ((UtilityFunctions.ToStr(Invoice.InvoiceAdd.ShipAddress.Addr1) != ""))
                {
                    add.ShipAddress.Addr1.SetValue(Left(UtilityFunctions.ToStr(Invoice.InvoiceAdd.ShipAddress.Addr1), 41));
                }
                if ((UtilityFunctions.ToStr(Invoice.InvoiceAdd.ShipAddress.Addr2) != ""))
                {
                    add.ShipAddress.Addr2.SetValue(Left(UtilityFunctions.ToStr(Invoice.InvoiceAdd.ShipAddress.Addr2), 41));
                }
                if ((UtilityFunctions.ToStr(Invoice.InvoiceAdd.ShipAddress.Addr3) != ""))
                {
                    add.ShipAddress.Addr3.SetValue(Left(UtilityFunctions.ToStr(Invoice.InvoiceAdd.ShipAddress.Addr3), 41));
                }

                if ((UtilityFunctions.ToStr(Invoice.InvoiceAdd.ShipAddress.City) != ""))
                {
                    add.ShipAddress.City.SetValue(Left(UtilityFunctions.ToStr(Invoice.InvoiceAdd.ShipAddress.City), 31));
                }
                if ((UtilityFunctions.ToStr(Invoice.InvoiceAdd.ShipAddress.State) != ""))
                {
                    add.ShipAddress.State.SetValue(Left(UtilityFunctions.ToStr(Invoice.InvoiceAdd.ShipAddress.State), 21));
                }
                if ((UtilityFunctions.ToStr(Invoice.InvoiceAdd.ShipAddress.Country) != ""))
                {
                    add.ShipAddress.Country.SetValue(Left(UtilityFunctions.ToStr(Invoice.InvoiceAdd.ShipAddress.Country), 31));
                }
                if ((UtilityFunctions.ToStr(Invoice.InvoiceAdd.ShipAddress.PostalCode) != ""))
                {
                    add.ShipAddress.PostalCode.SetValue(Left(UtilityFunctions.ToStr(Invoice.InvoiceAdd.ShipAddress.PostalCode), 13));
                }

                // Currency is chosen in this order: an entry matched on CustomerFullName with a
                // non-empty Currency, then one matched on CustomerNameWithCurrency, then the
                // settings currency; otherwise no currency is sent. For example, with customName
                // "Acme", one entry has CustomerFullName "Acme" with Currency "" and another has
                // CustomerNameWithCurrency "Acme" with Currency "Euro". The first test fails and
                // the second sets "Euro".
                if (CreateCustomerList.Where(dto => dto.CustomerFullName == customName && dto.Currency != null && dto.Currency != "").ToList().Count > 0)
                {
                    add.CurrencyRef.FullName.SetValue((CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList())[0].Currency);
                }
                else if (CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName && dto.Currency != null && dto.Currency != "").ToList().Count > 0)
                {
                    add.CurrencyRef.FullName.SetValue((CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName).ToList())[0].Currency);
                }
                else if (UtilityFunctions.ToStr(objSettingsCustomer.Currency) != "")
                {
                    add.CurrencyRef.FullName.SetValue(objSettingsCustomer.Currency);
                }


                // The tax code is set by full name to the literal "Tax" or "Non", depending only
                // on the settings flag. Both branches set it, so the request always carries a tax
                // code.
                if (objSettingsCustomer.SalesTaxCodeID == true)
                {
                    add.SalesTaxCodeRef.FullName.SetValue("Tax");
                }
                else
                {
                    add.SalesTaxCodeRef.FullName.SetValue("Non");
                }


                // Email, company, first name, last name and phone are each resolved separately.
                // The first CustomerFullName match is used if its value is non-empty; otherwise
                // the first CustomerNameWithCurrency match; otherwise the field is left unset. So
                // with an email only on the full-name entry and a phone only on the currency-name
                // entry, both are sent, each from a different entry.
                if (CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList().Count > 0 && UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList()[0].CustomerEmail).Length > 0)
                {

                    add.Email.SetValue(Left(UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList()[0].CustomerEmail), 1023));
                }
                else if (CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName).ToList().Count > 0 && UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName).ToList()[0].CustomerEmail).Length > 0)
                {
                    add.Email.SetValue(Left(UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName).ToList()[0].CustomerEmail), 1023));
                }


                if (CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList().Count > 0 && UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList()[0].CustomerCompanyName).Length > 0)
                {
                    add.CompanyName.SetValue(Left(UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList()[0].CustomerCompanyName), 41));
                }
                else if (CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName).ToList().Count > 0 && UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName).ToList()[0].CustomerCompanyName).Length > 0)
                {
                    add.CompanyName.SetValue(Left(UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName).ToList()[0].CustomerCompanyName), 41));
                }

                if (CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList().Count > 0 && UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList()[0].CustomerFirstName).Length > 0)
                {
                    add.FirstName.SetValue(Left(UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList()[0].CustomerFirstName), 25));
                }
                else if (CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName).ToList().Count > 0 && UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName).ToList()[0].CustomerFirstName).Length > 0)
                {
                    add.FirstName.SetValue(Left(UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName).ToList()[0].CustomerFirstName), 25));
                }


                if (CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList().Count > 0 && UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList()[0].CustomerLastName).Length > 0)
                {
                    add.LastName.SetValue(Left(UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList()[0].CustomerLastName), 25));
                }
                else if (CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName).ToList().Count > 0 && UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName).ToList()[0].CustomerLastName).Length > 0)
                {
                    add.LastName.SetValue(Left(UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName).ToList()[0].CustomerLastName), 25));
                }


                if (CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList().Count > 0 && UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList()[0].CustomerPhone).Length > 0)
                {
                    add.Phone.SetValue(Left(UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList()[0].CustomerPhone), 21));
                }
                else if (CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName).ToList().Count > 0 && UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName).ToList()[0].CustomerPhone).Length > 0)
                {
                    add.Phone.SetValue(Left(UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName).ToList()[0].CustomerPhone), 21));
                }

                // Terms are referenced by ListID from the settings, not by full name, and only
                // when that setting is non-empty.
                if (UtilityFunctions.ToStr(objSettingsCustomer.SalesTermIDCustomer) != "")
                {

                    add.TermsRef.ListID.SetValue(UtilityFunctions.ToStr(objSettingsCustomer.SalesTermIDCustomer));
                }



                // DoRequests sends the whole message set over the open session and waits for the
                // reply. GetAt(0) takes the result of the single customer add.
                objResponse = qbSessionManager.DoRequests(ListQuerySet).ResponseList.GetAt(0);
                // In QBFC a status code of zero means success. Any other code goes to the else
                // branch without throwing.
                if (objResponse.StatusCode == 0)
                {
                    // Detail is cast to ICustomerRet because the request was a customer add. Each
                    // optional property is copied only when present and non-empty, so missing
                    // values keep the QBDCustomerResponse defaults.
                    ICustomerRet react = (ICustomerRet)objResponse.Detail;
                    objCustomer = new QBDCustomerResponse();
                    // read data
                    if (react.FullName != null && UtilityFunctions.ToStr(react.FullName.GetValue()) != "")
                    {
                        objCustomer.Fullname = UtilityFunctions.ToStr(react.FullName.GetValue());
                    }
                    if (react.ListID != null && UtilityFunctions.ToStr(react.ListID.GetValue()) != "")
                    {
                        objCustomer.ListID = UtilityFunctions.ToStr(react.ListID.GetValue());
                    }
                    if (react.EditSequence != null && UtilityFunctions.ToStr(react.EditSequence.GetValue()) != "")
                    {
                        objCustomer.EditSequence = UtilityFunctions.ToStr(react.EditSequence.GetValue());
                    }
                    if ((react.SalesRepRef != null && react.SalesRepRef.FullName != null && UtilityFunctions.ToStr(react.SalesRepRef.FullName.GetValue()) != ""))
                    {
                        objCustomer.SalesRep = UtilityFunctions.ToStr(react.SalesRepRef.FullName.GetValue());
                    }
                    if ((react.TermsRef != null && react.TermsRef.FullName != null && UtilityFunctions.ToStr(react.TermsRef.FullName.GetValue()) != ""))
                    {
                        objCustomer.Terms = UtilityFunctions.ToStr(react.TermsRef.FullName.GetValue());
                    }

                    if (react.FirstName != null && UtilityFunctions.ToStr(react.FirstName.GetValue()) != "")
                    {
                        objCustomer.FirstName = UtilityFunctions.ToStr(react.FirstName.GetValue());
                    }
                    if (react.LastName != null && UtilityFunctions.ToStr(react.LastName.GetValue()) != "")
                    {
                        objCustomer.LastName = UtilityFunctions.ToStr(react.LastName.GetValue());
                    }
                    if (react.CompanyName != null && UtilityFunctions.ToStr(react.CompanyName.GetValue()) != "")
                    {
                        objCustomer.CompanyName = UtilityFunctions.ToStr(react.CompanyName.GetValue());
                    }
                    if (react.Email != null && UtilityFunctions.ToStr(react.Email.GetValue()) != "")
                    {
                        objCustomer.EmailAddress = UtilityFunctions.ToStr(react.Email.GetValue());
                    }
                    if (react.CurrencyRef != null && react.CurrencyRef.FullName != null && UtilityFunctions.ToStr(react.CurrencyRef.FullName.GetValue()) != "")
                    {
                        objCustomer.Currency = UtilityFunctions.ToStr(react.CurrencyRef.FullName.GetValue());
                    }

                    // IsActive is read without a presence check, unlike the fields above.
                    // ProfileID comes from the settings, not from QuickBooks.
                    objCustomer.IsActive = UtilityFunctions.ToBoolean(react.IsActive.GetValue());
                    objCustomer.ProfileID = objSettingsCustomer.ProfileID;
                    objCustomer.Status = true;

                    // Custom fields are written only for an entry matched on CustomerFullName;
                    // currency-name matches are not used here. This must run after the add
                    // succeeds, because it needs the ListID that QuickBooks returned.
                    if (CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList().Count > 0 && UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList()[0].CustomFieldJason).Length > 0)
                    {
                        this.UpdateCustomerCustomField(UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList()[0].CustomFieldJason), qbSessionManager, objCustomer.ListID);
                    }

                    // The dictionary is created within this call and receives at most one entry.
                    // On success its key is the full name QuickBooks returned.
                    if (!dicCustomers.ContainsKey(objCustomer.Fullname))
                    {
                        dicCustomers.Add(objCustomer.Fullname, objCustomer);

                    }
                    // msg is replaced here on success. In the failure branch below it is left as
                    // the caller passed it.
                    msg = "New Customer " + objCustomer.Fullname + " created in QuickBooks.";
                }
                else
                {
                   // On failure the key is the invoice's CustomerRef full name before Left is
                   // applied, not customName. The QuickBooks status message is kept on the result,
                   // and Status is set to false so callers can tell the outcome apart.
                   objCustomer = new QBDCustomerResponse();
                    objCustomer.ProfileID = objSettingsCustomer.ProfileID;
                    objCustomer.Fullname = UtilityFunctions.ToStr(Invoice.InvoiceAdd.CustomerRef.FullName);
                    
                    objCustomer.Message = objResponse.StatusMessage;
                    objCustomer.Status = false;
                    if (!dicCustomers.ContainsKey(objCustomer.Fullname))
                    {
                       dicCustomers.Add(objCustomer.Fullname, objCustomer);

                    }
                }


            }
            catch (Exception ex)
            {
                // connectionmsg is a class-level field, so other members see this message too. The
                // inner exception's message is preferred because it usually carries the underlying
                // cause.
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
                // The returned dictionary is null if the exception came before it was created.
                // Otherwise it is empty or holds the entry added before the failure.
                return dicCustomers;
            }


            // On normal completion the dictionary holds exactly one entry, marked either success
            // or failure.
            return dicCustomers;
        }
        #endregion

    }
}
