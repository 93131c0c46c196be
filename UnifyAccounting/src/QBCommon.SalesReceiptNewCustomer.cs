/*
 * Creates a QuickBooks customer for a sales receipt whose customer is not on file, and reports the
 * outcome as a dictionary keyed by customer name. It builds one CustomerAdd request on a fresh
 * message set. The name and bill/ship addresses come from the receipt. Currency, email, company,
 * first and last name, and phone come from the first CreateCustomerList entry whose
 * CustomerFullName, or else CustomerNameWithCurrency, equals the name sent. Currency falls back to
 * the posting settings, and the tax code and terms come from those settings too. The reply is
 * either mapped into a success response (pushing any custom-field JSON through
 * UpdateCustomerCustomField) or turned into a failure response carrying the QuickBooks status
 * message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnifyUtility;
using UnifyDTO;
using UnifyUtility.Logging;
using UnifyDTO.Request;
using Interop.QBFC16;
namespace UnifyAccounting
{
    partial class QBCommon : IAccounting
    {
        /// <summary>
        /// The method only reads salesrecipt. msg receives a success sentence or an exception
        /// message, but a QuickBooks error status leaves msg untouched and goes into the response's
        /// Message instead. The caller's ListQuerySet is emptied as a side effect, yet the request
        /// is sent on a newly obtained set that the caller never sees. qbSessionManager must
        /// already have an open session, since it is used both to build the set and to send it.
        /// </summary>
        private Dictionary<string, UnifyDTO.Response.QBDCustomerResponse> CreateUnfoundCustomerSalesRecepit(ref UnifyDTO.Request.SalesReceiptAddRq salesrecipt, IMsgSetRequest ListQuerySet, UnifyDTO.Request.CustomerPostSetting objSettingsCustomer, ref string msg, List<OrderCustomer> CreateCustomerList, QBSessionManager qbSessionManager)
        {
            // Holds the first, and only expected, response from the batch sent to QuickBooks.
            IResponse oResponse = null;
            // Filled in either the success branch or the failure branch, and then stored in the
            // dictionary under its Fullname.
            UnifyDTO.Response.QBDCustomerResponse objCustomerResponse = null;
            // Stays null until the dictionary is created below. If an exception is thrown before
            // that point, for example by ClearRequests or by obtaining the new message set, the
            // method returns null rather than an empty dictionary.
            Dictionary<string, UnifyDTO.Response.QBDCustomerResponse> objCustomerResponseList = null;
            // Any exception in the try block is caught and reported through msg and the shared
            // connectionmsg field, so callers never see it thrown.
            try
            {
                // A null list is swapped for an empty one so the name lookups below need no null
                // checks. With an empty list every lookup misses, so currency comes only from
                // settings and email, company, first and last name, and phone are left unset.
                if (CreateCustomerList == null) { CreateCustomerList = new List<OrderCustomer>(); }
                // Requests already queued on the caller's set are discarded before the new set is
                // obtained.
                ListQuerySet.ClearRequests();
                // Replaces only the local reference. From here on, every append and send uses the
                // set built for the base SDK version.
                ListQuerySet = GetLatestMessageSetRequestInterface(qbSessionManager, UnifyDTO.UtilityFunctions.ToInt(UnifyUtility.CommonUtility.BaseVersion));
                // roeContinue lets QuickBooks go on after an error in one request instead of
                // stopping the batch. Success is still judged from the status code of the single
                // response read below.
                ListQuerySet.Attributes.OnError = ENRqOnError.roeContinue;
                objCustomerResponseList = new Dictionary<string, UnifyDTO.Response.QBDCustomerResponse>();
                // This is the only request appended to the set, which is why the response at index
                // 0 below belongs to it. All later lookups compare list entries against
                // customName, the value produced by Left for the Name field, not against the raw
                // CustomerRef FullName. SalesTaxCodeRef is always set, to "Tax" when the
                // SalesTaxCodeID setting is true and to "Non" otherwise.
                ICustomerAdd objCustomerAdd = ListQuerySet.AppendCustomerAddRq();
                //Set field value for Name
                string customName = Left(UnifyDTO.UtilityFunctions.ToStr(salesrecipt.SalesReceiptAdd.CustomerRef.FullName), 41); objCustomerAdd.Name.SetValue(customName);//Max(41)
                //Set field value for BillAddress
                if (UnifyDTO.UtilityFunctions.ToStr(salesrecipt.SalesReceiptAdd.BillAddress.Addr1) != "") { objCustomerAdd.BillAddress.Addr1.SetValue(Left(UnifyDTO.UtilityFunctions.ToStr(salesrecipt.SalesReceiptAdd.BillAddress.Addr1), 41)); }//Max(41) Line1(Max 41)
                // Each address line is checked and set on its own, so an empty Addr2 does not stop
                // Addr3 from being sent. Fields whose ToStr form is empty are simply left unset on
                // the request.
                if (UnifyDTO.UtilityFunctions.ToStr(salesrecipt.SalesReceiptAdd.BillAddress.Addr2) != "") { objCustomerAdd.BillAddress.Addr2.SetValue(Left(UnifyDTO.UtilityFunctions.ToStr(salesrecipt.SalesReceiptAdd.BillAddress.Addr2), 41)); }//Max(41) Line2(Max 41)
                if (UnifyDTO.UtilityFunctions.ToStr(salesrecipt.SalesReceiptAdd.BillAddress.Addr3) != "") { objCustomerAdd.BillAddress.Addr3.SetValue(Left(UnifyDTO.UtilityFunctions.ToStr(salesrecipt.SalesReceiptAdd.BillAddress.Addr3), 41)); }//Max(41) Line3(Max 41)
                // City, state, country and postal code are passed through Left with their own
                // limits (31, 21, 31, 13) instead of the 41 used for address lines.
                if (UnifyDTO.UtilityFunctions.ToStr(salesrecipt.SalesReceiptAdd.BillAddress.City) != "") { objCustomerAdd.BillAddress.City.SetValue(Left(UnifyDTO.UtilityFunctions.ToStr(salesrecipt.SalesReceiptAdd.BillAddress.City), 31)); }//Max(31)
                if (UnifyDTO.UtilityFunctions.ToStr(salesrecipt.SalesReceiptAdd.BillAddress.State) != "") { objCustomerAdd.BillAddress.State.SetValue(Left(UnifyDTO.UtilityFunctions.ToStr(salesrecipt.SalesReceiptAdd.BillAddress.State), 21)); }//Max(21)
                if (UnifyDTO.UtilityFunctions.ToStr(salesrecipt.SalesReceiptAdd.BillAddress.Country) != "") { objCustomerAdd.BillAddress.Country.SetValue(Left(UnifyDTO.UtilityFunctions.ToStr(salesrecipt.SalesReceiptAdd.BillAddress.Country), 31)); }//Max(31)
                // This is the last bill-address field. A receipt without bill-address data
                // produces a customer with no bill address at all.
                if (UnifyDTO.UtilityFunctions.ToStr(salesrecipt.SalesReceiptAdd.BillAddress.PostalCode) != "") { objCustomerAdd.BillAddress.PostalCode.SetValue(Left(UnifyDTO.UtilityFunctions.ToStr(salesrecipt.SalesReceiptAdd.BillAddress.PostalCode), 13)); }//Max(13)
                //Set field value for ShipAddress
                if (UnifyDTO.UtilityFunctions.ToStr(salesrecipt.SalesReceiptAdd.ShipAddress.Addr1) != "") { objCustomerAdd.ShipAddress.Addr1.SetValue(Left(UnifyDTO.UtilityFunctions.ToStr(salesrecipt.SalesReceiptAdd.ShipAddress.Addr1), 41)); }//Max(41) Line1(Max 41)
                // Ship-address fields follow the same skip-if-empty rule as the bill address, read
                // from the receipt's ShipAddress.
                if (UnifyDTO.UtilityFunctions.ToStr(salesrecipt.SalesReceiptAdd.ShipAddress.Addr2) != "") { objCustomerAdd.ShipAddress.Addr2.SetValue(Left(UnifyDTO.UtilityFunctions.ToStr(salesrecipt.SalesReceiptAdd.ShipAddress.Addr2), 41)); }//Max(41) Line2(Max 41)
                if (UnifyDTO.UtilityFunctions.ToStr(salesrecipt.SalesReceiptAdd.ShipAddress.Addr3) != "") { objCustomerAdd.ShipAddress.Addr3.SetValue(Left(UnifyDTO.UtilityFunctions.ToStr(salesrecipt.SalesReceiptAdd.ShipAddress.Addr3), 41)); }//Max(41) Line3(Max 41)
                if (UnifyDTO.UtilityFunctions.ToStr(salesrecipt.SalesReceiptAdd.ShipAddress.City) != "") { objCustomerAdd.ShipAddress.City.SetValue(Left(UnifyDTO.UtilityFunctions.ToStr(salesrecipt.SalesReceiptAdd.ShipAddress.City), 31)); }//Max(31)
                // State uses the 21 limit here as well, keeping ship and bill addresses
                // consistent.
                if (UnifyDTO.UtilityFunctions.ToStr(salesrecipt.SalesReceiptAdd.ShipAddress.State) != "") { objCustomerAdd.ShipAddress.State.SetValue(Left(UnifyDTO.UtilityFunctions.ToStr(salesrecipt.SalesReceiptAdd.ShipAddress.State), 21)); }//Max(21)
                if (UnifyDTO.UtilityFunctions.ToStr(salesrecipt.SalesReceiptAdd.ShipAddress.Country) != "") { objCustomerAdd.ShipAddress.Country.SetValue(Left(UnifyDTO.UtilityFunctions.ToStr(salesrecipt.SalesReceiptAdd.ShipAddress.Country), 31)); }//Max(31)
                // After the addresses, each optional field tries the CustomerFullName match first,
                // then the CustomerNameWithCurrency match, and uses only the first matching entry
                // of each. For currency, an entry counts only if its Currency is non-empty.
                if (UnifyDTO.UtilityFunctions.ToStr(salesrecipt.SalesReceiptAdd.ShipAddress.PostalCode) != "") { objCustomerAdd.ShipAddress.PostalCode.SetValue(Left(UnifyDTO.UtilityFunctions.ToStr(salesrecipt.SalesReceiptAdd.ShipAddress.PostalCode), 13)); }//Max(13)
                //Set Field Value for Currnecy
                if (CreateCustomerList.Where(dto => dto.CustomerFullName == customName && dto.Currency != null && dto.Currency != "") != null && CreateCustomerList.Where(dto => dto.CustomerFullName == customName && dto.Currency != null && dto.Currency != "").ToList().Count > 0)//Check Custome Alreday Exists otherwise Select Currnecy from Settings
                    objCustomerAdd.CurrencyRef.FullName.SetValue(CreateCustomerList.Where(dto => dto.CustomerFullName == customName && dto.Currency != null && dto.Currency != "").ToList()[0].Currency);
                else if (CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName && dto.Currency != null && dto.Currency != "") != null && CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName && dto.Currency != null && dto.Currency != "").ToList().Count > 0)//Check Custome Alreday Exists otherwise Select Currnecy from Settings
                    objCustomerAdd.CurrencyRef.FullName.SetValue(CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName && dto.Currency != null && dto.Currency != "").ToList()[0].Currency);
                else if (UnifyDTO.UtilityFunctions.ToStr(objSettingsCustomer.Currency) != "")
                    objCustomerAdd.CurrencyRef.FullName.SetValue(objSettingsCustomer.Currency);

                //Set Field Value for SalesTex ID
                if (objSettingsCustomer.SalesTaxCodeID) objCustomerAdd.SalesTaxCodeRef.FullName.SetValue("Tax"); else objCustomerAdd.SalesTaxCodeRef.FullName.SetValue("Non");
                //Set field value for Email
                if (CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList().Count > 0
                    && UnifyDTO.UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList()[0].CustomerEmail).Length > 0)
                    objCustomerAdd.Email.SetValue(Left(UnifyDTO.UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList()[0].CustomerEmail), 1023));//Max(1023)
                else if (CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName).ToList().Count > 0
                    && UnifyDTO.UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName).ToList()[0].CustomerEmail).Length > 0)
                    objCustomerAdd.Email.SetValue(Left(UnifyDTO.UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName).ToList()[0].CustomerEmail), 1023));//Max(1023)
                //Set field value for Companyname
                if (CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList().Count > 0
                    && UnifyDTO.UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList()[0].CustomerCompanyName).Length > 0)
                    objCustomerAdd.CompanyName.SetValue(Left(UnifyDTO.UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList()[0].CustomerCompanyName), 41));//Max(41)
                else if (CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName).ToList().Count > 0
                    && UnifyDTO.UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName).ToList()[0].CustomerCompanyName).Length > 0)
                    objCustomerAdd.CompanyName.SetValue(Left(UnifyDTO.UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName).ToList()[0].CustomerCompanyName), 41));//Max(41)
                //Set field value for FirstName
                if (CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList().Count > 0
                    && UnifyDTO.UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList()[0].CustomerFirstName).Length > 0)
                    objCustomerAdd.FirstName.SetValue(Left(UnifyDTO.UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList()[0].CustomerFirstName), 25));//Max(25)
                else if (CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName).ToList().Count > 0
                    && UnifyDTO.UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName).ToList()[0].CustomerFirstName).Length > 0)
                    objCustomerAdd.FirstName.SetValue(Left(UnifyDTO.UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName).ToList()[0].CustomerFirstName), 25));//Max(25)
                //Set field value for LastName
                if (CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList().Count > 0
                    && UnifyDTO.UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList()[0].CustomerLastName).Length > 0)
                    objCustomerAdd.LastName.SetValue(Left(UnifyDTO.UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList()[0].CustomerLastName), 25));//Max(25)
                else if (CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName).ToList().Count > 0
                    && UnifyDTO.UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName).ToList()[0].CustomerLastName).Length > 0)
                    objCustomerAdd.LastName.SetValue(Left(UnifyDTO.UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName).ToList()[0].CustomerLastName), 25));//Max(25)
                //Set field value for Phone
                if (CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList().Count > 0
                    && UnifyDTO.UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList()[0].CustomerPhone).Length > 0)
                    objCustomerAdd.Phone.SetValue(Left(UnifyDTO.UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList()[0].CustomerPhone), 21));//Max(21)
                else if (CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName).ToList().Count > 0
                    && UnifyDTO.UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName).ToList()[0].CustomerPhone).Length > 0)
                    objCustomerAdd.Phone.SetValue(Left(UnifyDTO.UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerNameWithCurrency == customName).ToList()[0].CustomerPhone), 21));//Max(21)
                // Terms are set by ListID taken from the settings, not by name, and only when that
                // setting is non-empty.
                if (UnifyDTO.UtilityFunctions.ToStr(objSettingsCustomer.SalesTermIDCustomer) != "") objCustomerAdd.TermsRef.ListID.SetValue(UnifyDTO.UtilityFunctions.ToStr(objSettingsCustomer.SalesTermIDCustomer));
                // DoRequests sends the set and waits for the reply. GetAt(0) takes the response to
                // the single CustomerAdd appended above.
                oResponse = qbSessionManager.DoRequests(ListQuerySet).ResponseList.GetAt(0);
                // Only status 0 counts as success. Any non-zero status, whether informational,
                // warning or error, goes to the failure branch.
                if (oResponse.StatusCode == 0)
                {
                    // On success the Detail of a CustomerAdd response is cast to ICustomerRet, and
                    // each returned field is copied only if it is present and non-empty.
                    ICustomerRet objRetresult = (ICustomerRet)oResponse.Detail;
                    //Parse newly created Customer values
                    objCustomerResponse = new UnifyDTO.Response.QBDCustomerResponse();
                    //Fullname
                    if (objRetresult.FullName != null && UnifyDTO.UtilityFunctions.ToStr(objRetresult.FullName.GetValue()) != "")
                        objCustomerResponse.Fullname = UnifyDTO.UtilityFunctions.ToStr(objRetresult.FullName.GetValue());
                    //ListID
                    if (objRetresult.ListID != null && UnifyDTO.UtilityFunctions.ToStr(objRetresult.ListID.GetValue()) != "")
                        objCustomerResponse.ListID = UnifyDTO.UtilityFunctions.ToStr(objRetresult.ListID.GetValue());
                    //EditSequance
                    if (objRetresult.EditSequence != null && UnifyDTO.UtilityFunctions.ToStr(objRetresult.EditSequence.GetValue()) != "")
                        objCustomerResponse.EditSequence = UnifyDTO.UtilityFunctions.ToStr(objRetresult.EditSequence.GetValue());
                    //SalesRep
                    if (objRetresult.SalesRepRef != null && objRetresult.SalesRepRef.FullName != null && UnifyDTO.UtilityFunctions.ToStr(objRetresult.SalesRepRef.FullName.GetValue()) != "")
                        objCustomerResponse.SalesRep = UnifyDTO.UtilityFunctions.ToStr(objRetresult.SalesRepRef.FullName.GetValue());
                    //Terms
                    if (objRetresult.TermsRef != null && objRetresult.TermsRef.FullName != null && UnifyDTO.UtilityFunctions.ToStr(objRetresult.TermsRef.FullName.GetValue()) != "")
                        objCustomerResponse.Terms = UnifyDTO.UtilityFunctions.ToStr(objRetresult.TermsRef.FullName.GetValue());
                    //FirstName
                    if (objRetresult.FirstName != null && UnifyDTO.UtilityFunctions.ToStr(objRetresult.FirstName.GetValue()) != "")
                        objCustomerResponse.FirstName = UnifyDTO.UtilityFunctions.ToStr(objRetresult.FirstName.GetValue());
                    //LastName
                    if (objRetresult.LastName != null && UnifyDTO.UtilityFunctions.ToStr(objRetresult.LastName.GetValue()) != "")
                        objCustomerResponse.LastName = UnifyDTO.UtilityFunctions.ToStr(objRetresult.LastName.GetValue());
                    //CompanyName
                    if (objRetresult.CompanyName != null && UnifyDTO.UtilityFunctions.ToStr(objRetresult.CompanyName.GetValue()) != "")
                        objCustomerResponse.CompanyName = UnifyDTO.UtilityFunctions.ToStr(objRetresult.CompanyName.GetValue());
                    //Email
                    if (objRetresult.Email != null && UnifyDTO.UtilityFunctions.ToStr(objRetresult.Email.GetValue()) != "")
                        objCustomerResponse.EmailAddress = UnifyDTO.UtilityFunctions.ToStr(objRetresult.Email.GetValue());
                    //Currency
                    if (objRetresult.CurrencyRef != null && objRetresult.CurrencyRef.FullName != null && UnifyDTO.UtilityFunctions.ToStr(objRetresult.CurrencyRef.FullName.GetValue()) != "")
                        objCustomerResponse.Currency = UnifyDTO.UtilityFunctions.ToStr(objRetresult.CurrencyRef.FullName.GetValue());
                    //Active
                    objCustomerResponse.IsActive = UnifyDTO.UtilityFunctions.ToBoolean(objRetresult.IsActive.GetValue());
                    // ProfileID comes from the posting settings, not from QuickBooks. Once Status
                    // is set, custom-field JSON is pushed through UpdateCustomerCustomField using
                    // the new ListID. That step uses only an entry matched by CustomerFullName; a
                    // CustomerNameWithCurrency match gets no custom fields.
                    objCustomerResponse.ProfileID = objSettingsCustomer.ProfileID;
                    //Status
                    objCustomerResponse.Status = true;
                    //CustomFieldJSON
                    if (CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList().Count > 0
                        && UnifyDTO.UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList()[0].CustomFieldJason).Length > 0)
                        UpdateCustomerCustomField(UnifyDTO.UtilityFunctions.ToStr(CreateCustomerList.Where(dto => dto.CustomerFullName == customName).ToList()[0].CustomFieldJason), qbSessionManager, objCustomerResponse.ListID);
                    // The key is the Fullname that QuickBooks returned, which may differ from the
                    // name sent. If QuickBooks returned no name, Fullname stays null, and
                    // ContainsKey throws ArgumentNullException. The catch block then reports that
                    // exception and the dictionary comes back empty, even though the customer was
                    // created.
                    if (!objCustomerResponseList.ContainsKey(objCustomerResponse.Fullname))
                        objCustomerResponseList.Add(objCustomerResponse.Fullname, objCustomerResponse);
                    // Success is reported through msg only. The failure branch leaves msg as the
                    // caller passed it.
                    msg = "New Customer " + objCustomerResponse.Fullname + " created in QuickBooks.";
                }
                else
                {
                    // On failure a new response is built with no ListID or EditSequence, so
                    // callers can tell it apart only by Status and Message.
                    objCustomerResponse = new UnifyDTO.Response.QBDCustomerResponse();
                    // ProfileID is still copied so the caller can attribute the failure to the
                    // right posting profile.
                    objCustomerResponse.ProfileID = objSettingsCustomer.ProfileID;
                    // The failure key is the receipt's full customer name before Left is applied.
                    // A name longer than 41 characters is therefore stored in full, even though
                    // only the first 41 were sent in the request.
                    objCustomerResponse.Fullname = UnifyDTO.UtilityFunctions.ToStr(salesrecipt.SalesReceiptAdd.CustomerRef.FullName);
                    // The StatusMessage text from QuickBooks is stored here instead of in msg.
                    objCustomerResponse.Message = oResponse.StatusMessage;
                    // Status false marks this entry as a failed creation for whatever reads the
                    // dictionary.
                    objCustomerResponse.Status = false;
                    // The dictionary is created fresh on each call and receives at most one entry,
                    // so this guard only matters if the name were added twice within one call.
                    if (!objCustomerResponseList.ContainsKey(objCustomerResponse.Fullname))
                        objCustomerResponseList.Add(objCustomerResponse.Fullname, objCustomerResponse);
                }
            }
            catch (Exception ex)
            {
                // The inner exception's message is preferred because it is the more specific one
                // when an outer exception wraps it. The text lands in the class-level
                // connectionmsg field, so other members that read that field see this failure too.
                if (ex.InnerException != null && ex.InnerException.Message != null)
                    connectionmsg = ex.InnerException.Message;
                else
                    connectionmsg = ex.Message;
                // msg gets the same text as connectionmsg, so the caller learns of the exception
                // even when the returned dictionary is null or empty.
                msg = connectionmsg;
                // The full exception is logged here, since only its message text reaches the
                // caller.
                m_Logger.Exception(ex, true);
            }
            // The result is null if the exception happened before the dictionary was created. It
            // is empty if the exception came later, and otherwise it holds exactly one success or
            // failure entry.
            return objCustomerResponseList;
        }
    }
}
