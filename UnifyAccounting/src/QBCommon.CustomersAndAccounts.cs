/*
 * Helpers that talk to QuickBooks Desktop through the QBFC session: they look up or create
 * customers, resolve a journal entry's customer and account references to QuickBooks ListIDs, and
 * turn QBFC return objects into the program's response DTOs. ValidateJournalRequest drives the
 * journal path: it resolves the customer by search then create, then hands the lines to
 * ValidateJournalLineItem, which calls SearchAndCreateAccountInQBD for each account that has no
 * ListID. Resolved ListIDs are written back into the caller's request objects in place, so later
 * posting code sees them. Results come back as ResponseStatusDTO, with StatusCode 0 for success
 * and 1 for failure, and the text and payload in Message and Data. Catch blocks read and then
 * reset the shared connectionmsg field, so a stored connection error is reported only once.
 */
#region References

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Xml.Serialization;
using Interop.QBFC16;
using UnifyDTO.Common;
using UnifyDTO.Request;
using UnifyDTO.Response;
using static UnifyUtility.Enums;
using UnifyDTO;
using UnifyUtility;
#endregion

namespace UnifyAccounting
{
    partial class QBCommon : IAccounting
    {

   
       
        #region Customer
        /// <summary>
        /// Fetches one customer by its ListID and returns it parsed into a QBDCustomerResponse in
        /// Data. If the session is null or the ListID is blank, no request is sent and the new
        /// ResponseStatusDTO is returned untouched.
        /// </summary>
        private ResponseStatusDTO SearchCustomerInQBD_byListiD(QBSessionManager qbSessionManager, string ListId, AccountingSoftwareDTO objAccountingSoftwareDTO)
        {
            ResponseStatusDTO response = new ResponseStatusDTO();
            try
            {
                if (qbSessionManager != null && !string.IsNullOrWhiteSpace(ListId))
                {
                    // Takes the version from the supplied DTO, or converts the shared
                    // CommonUtility.BaseVersion when the DTO is null. This lets callers without
                    // account settings still build a request set.
                    int qbversion = (objAccountingSoftwareDTO != null ? objAccountingSoftwareDTO.BaseVersion : UnifyDTO.UtilityFunctions.ToInt(CommonUtility.BaseVersion));
                    IMsgSetRequest requestmsgSet = GetLatestMessageSetRequestInterface(qbSessionManager, qbversion);
                    ICustomerQuery CustomerQueryRq = null;
                    CustomerQueryRq = requestmsgSet.AppendCustomerQueryRq();
                    IMsgSetResponse objresponse = null;
                    IResponse oResponse = null;
                    // roeContinue tells QuickBooks to keep processing the rest of the set after a
                    // failed request. The outcome is read from the first response's StatusCode
                    // below.
                    requestmsgSet.Attributes.OnError = ENRqOnError.roeContinue;
                    CustomerQueryRq.ORCustomerListQuery.ListIDList.Add(ListId);
                    // Limits the returned elements to the ones ParseQBDCustomer reads.
                    AddRetrivalFieldInCustomerSearch(CustomerQueryRq.IncludeRetElementList);
                    objresponse = qbSessionManager.DoRequests(requestmsgSet);
                    // A null or empty response list leaves the result as it was created, with no
                    // status or message set.
                    if (objresponse != null && objresponse.ResponseList != null && objresponse.ResponseList.Count > 0)
                    {
                        oResponse = objresponse.ResponseList.GetAt(0);

                        // A nonzero status or a missing Detail both go to the else branch and
                        // report QuickBooks' own StatusMessage as a failure.
                        if (oResponse.StatusCode == 0 && oResponse.Detail != null)
                        {
                            ICustomerRetList customerListResult = (ICustomerRetList)oResponse.Detail;

                            // A successful query that matches no customer sets nothing here, so
                            // the caller gets the default response rather than an explicit
                            // failure.
                            if (customerListResult != null && customerListResult.Count > 0)
                            {
                                var customer = customerListResult.GetAt(0);
                                response.StatusCode = 0;
                                response.Message = string.Format("Cusomter {0} found in QuickBooks", customer.FullName.GetValue());
                                response.Data = ParseQBDCustomer(customer);
                            }

                        }
                        else
                        {
                            response.StatusCode = 1;
                            response.Message = oResponse.StatusMessage;
                        }

                    }

                }
            }
            catch (Exception ex)
            {
                // COM and cast exceptions become a status 1 result, so this method does not throw
                // to its callers.
                response.StatusCode = 1;
                response.Message = ex.Message;
            }
            return response;
        }

        /// <summary>
        /// Sends one CustomerAdd request and returns the new customer, parsed by ParseQBDCustomer,
        /// in Data. ValidateJournalRequest uses it when a customer name cannot be found.
        /// </summary>
        private ResponseStatusDTO CreateCustomerInQBD(QBSessionManager qbSessionManager, string FullName, ObjectRef currencyRef, AccountingSoftwareDTO objAccountingSoftwareDTO)
        {
            ResponseStatusDTO response = new ResponseStatusDTO();
            try
            {



                if (qbSessionManager != null)
                {


                    // Reads BaseVersion directly, so a null objAccountingSoftwareDTO throws here
                    // and the catch reports it as status 1.
                    IMsgSetRequest requestmsgSet = GetLatestMessageSetRequestInterface(qbSessionManager, objAccountingSoftwareDTO.BaseVersion);
                    IMsgSetResponse objresponse = null;
                    IResponse oResponse = null;
                    requestmsgSet.Attributes.OnError = ENRqOnError.roeContinue;
                    ICustomerAdd CustomerAddRq = requestmsgSet.AppendCustomerAddRq();


                    // With a blank name, no Name is set and the add request is sent anyway, so
                    // QuickBooks decides the result. A supplied currencyRef sets the customer's
                    // currency.
                    if (!string.IsNullOrWhiteSpace(FullName))
                    {
                        CustomerAddRq.Name.SetValue(FullName);
                    }
                    if (currencyRef != null)
                    {
                        // ListID wins over FullName. When both are blank the CurrencyRef is left
                        // unset and QuickBooks applies its own default.
                        if (!string.IsNullOrWhiteSpace(currencyRef.ListID))
                            CustomerAddRq.CurrencyRef.ListID.SetValue(currencyRef.ListID);
                        else if (!string.IsNullOrWhiteSpace(currencyRef.FullName))
                            CustomerAddRq.CurrencyRef.FullName.SetValue(currencyRef.FullName);
                    }
                   
                    objresponse = qbSessionManager.DoRequests(requestmsgSet);
                    if (objresponse != null && objresponse.ResponseList != null && objresponse.ResponseList.Count > 0)
                    {
                        oResponse = objresponse.ResponseList.GetAt(0);
                        // On success Detail is a single ICustomerRet, not a list as in the query
                        // methods. The message repeats the requested name, not the name QuickBooks
                        // stored.
                        if (oResponse.StatusCode == 0 && oResponse.Detail != null)
                        {
                            ICustomerRet customer = (ICustomerRet)oResponse.Detail;
                            response.StatusCode = 0;
                            response.Message = string.Format("Cusomter {0} created successfully.", FullName);
                            response.Data = ParseQBDCustomer(customer);
                        }
                        else
                        {
                            response.StatusCode = 1;
                            response.Message = oResponse.StatusMessage;
                        }


                    }

                }
            }
            catch (Exception ex)
            {
                response.StatusCode = 1;
                response.Message = ex.Message;
            }
            return response;
        }
        #endregion

        #region Journal
        /// <summary>
        /// Resolves one account request by searching first and creating only when the search result
        /// allows it. Every branch copies StatusCode and Message onto objAccountAddRq, so the
        /// caller's line item records the outcome.
        /// </summary>
        private ResponseStatusDTO SearchAndCreateAccountInQBD(QBSessionManager qbSessionManager, AccountAddRq objAccountAddRq, AccountingSoftwareDTO objAccountingSoftwareDTO)
        {

            ResponseStatusDTO response = new ResponseStatusDTO();
            StringBuilder strMessage = new StringBuilder("");
            try
            {
                // A result of 0 means the account exists, and its data is returned as is.
                response = SerachAccountInQBD(qbSessionManager, objAccountAddRq, objAccountingSoftwareDTO);
                if (response.StatusCode == 0)
                {
                    objAccountAddRq.StatusCode = response.StatusCode;
                    objAccountAddRq.Message = response.Message;
                    return response;
                }
                else if (response.StatusCode == 2)
                {
                    // Status 2 is returned without trying to create the account. Any other status
                    // falls through to CreateAccountInQBD.
                    objAccountAddRq.StatusCode = response.StatusCode;
                    objAccountAddRq.Message = response.Message;
                    return response;
                }
                else
                {
                    response = CreateAccountInQBD(qbSessionManager, objAccountAddRq, objAccountingSoftwareDTO);
                    objAccountAddRq.StatusCode = response.StatusCode;
                    objAccountAddRq.Message = response.Message;
                    return response;

                }

            }
            catch (Exception ex)
            {
                // A stored connection message takes priority over the exception text and is
                // cleared after use. In this path objAccountAddRq is not updated.
                if (connectionmsg != "")
                {
                    strMessage.Append("Error :" + connectionmsg);
                    connectionmsg = "";
                }
                else
                    strMessage.Append(ex.Message);

                response.StatusCode = 1;
                response.Message = strMessage.ToString();
                // Data is an empty QBDOtherDataResponse instead of null. Callers that cast Data
                // keep working, but they get an object with no ListID.
                response.Data = new QBDOtherDataResponse();
            }
            return response;
        }

        /// <summary>
        /// Prepares a journal entry for posting by filling in the missing ListIDs on its customer
        /// and account references. Customers it finds or creates are added to
        /// objQBDOrderTransactionResponse.CreatedCustomerList, and the accounts it resolves go into
        /// CreatedAccountList. The final status comes only from line validation.
        /// </summary>
        private ResponseStatusDTO ValidateJournalRequest(JournalEntryAdd objJournalEntryAdd, QBSessionManager qbSessionManager, AccountingSoftwareDTO objAccountingSoftwareDTO, QBDOrderTransactionResponse objQBDOrderTransactionResponse)
        {
            ResponseStatusDTO objResponse = new ResponseStatusDTO();
            StringBuilder strMessage = new StringBuilder();
            try
            {
                ObjectRef objCustomerRef = objJournalEntryAdd.CustomerRef;
                if (objCustomerRef != null)
                {
                    // A customer that already has a ListID is trusted as is, and QuickBooks is not
                    // queried for it.
                    if (string.IsNullOrWhiteSpace(objCustomerRef.ListID))
                    {

                        // Looks the customer up by FullName. Only a failed search leads to
                        // creation, which prevents duplicate customers.
                        ResponseStatusDTO objResponse_SearchCustomer = SearchCustomerInQBD(qbSessionManager, objCustomerRef.FullName, objAccountingSoftwareDTO);
                        if (objResponse_SearchCustomer.StatusCode == 0)
                        {
                            QBDCustomerResponse objResposne_Customer = (QBDCustomerResponse)objResponse_SearchCustomer.Data;
                            objCustomerRef.ListID = objResposne_Customer.ListID;
                            strMessage.Append(objResponse_SearchCustomer.Message);
                            // A customer that was found, not only one that was created, is also
                            // recorded in CreatedCustomerList. Recording is skipped when the list
                            // or the response object is null.
                            if (objQBDOrderTransactionResponse != null && objQBDOrderTransactionResponse.CreatedCustomerList != null)
                                objQBDOrderTransactionResponse.CreatedCustomerList.Add(objResposne_Customer);
                            objResponse_SearchCustomer = null;
                        }
                        else
                        {
                            // The new customer takes the journal entry's currency, so its currency
                            // matches the entry it will appear on.
                            ResponseStatusDTO objResponse_CreateCustomer = CreateCustomerInQBD(qbSessionManager, objCustomerRef.FullName, objJournalEntryAdd.CurrencyRef, objAccountingSoftwareDTO);
                            if (objResponse_CreateCustomer.StatusCode == 0)
                            {
                                QBDCustomerResponse objResposne_Customer = (QBDCustomerResponse)objResponse_CreateCustomer.Data;
                                objCustomerRef.ListID = objResposne_Customer.ListID;
                                strMessage.Append(objResponse_CreateCustomer.Message);
                                if (objQBDOrderTransactionResponse != null && objQBDOrderTransactionResponse.CreatedCustomerList != null)
                                    objQBDOrderTransactionResponse.CreatedCustomerList.Add(objResposne_Customer);
                            }
                            else
                            {
                                // A failed customer creation only adds to the message. Line
                                // validation still runs, and the method can return status 0 with
                                // the customer ListID still blank.
                                strMessage.Append(objResponse_CreateCustomer.Message);
                            }
                            objResponse_CreateCustomer = null;
                        }
                    }

                }

                // The line item validation result decides the returned status. Its message is
                // appended after any customer messages.
                ResponseStatusDTO objResponse_ValidateItem = ValidateJournalLineItem(objJournalEntryAdd.LineItemList, qbSessionManager, objAccountingSoftwareDTO);

                if (objResponse_ValidateItem.StatusCode == 0)
                {
                    strMessage.Append(objResponse_ValidateItem.Message);
                    objResponse.StatusCode = objResponse_ValidateItem.StatusCode;
                    objResponse.Message = strMessage.ToString();

                    if (objQBDOrderTransactionResponse != null && objResponse_ValidateItem.Data != null)
                    {
                        // Replaces CreatedAccountList with a new list instead of adding to it, so
                        // the list holds only accounts from this request.
                        objQBDOrderTransactionResponse.CreatedAccountList = new List<QBDOtherDataResponse>();
                        objQBDOrderTransactionResponse.CreatedAccountList.AddRange((List<QBDOtherDataResponse>)objResponse_ValidateItem.Data);
                    }
                    objResponse_ValidateItem = null;

                }
                else
                {
                    // On failure the accounts resolved before the failing line are still recorded,
                    // so the caller can see partial progress.
                    strMessage.Append(objResponse_ValidateItem.Message);
                    objResponse.StatusCode = objResponse_ValidateItem.StatusCode;
                    objResponse.Message = strMessage.ToString();
                    if (objQBDOrderTransactionResponse != null && objResponse_ValidateItem.Data != null)
                    {
                        objQBDOrderTransactionResponse.CreatedAccountList = new List<QBDOtherDataResponse>();
                        objQBDOrderTransactionResponse.CreatedAccountList.AddRange((List<QBDOtherDataResponse>)objResponse_ValidateItem.Data);
                    }
                    objResponse_ValidateItem = null;
                    return objResponse;
                }



            }
            catch (Exception ex)
            {
                // The general QuickBooks connection error text is used when no stored connection
                // message exists. Data is cleared in this path.
                if (connectionmsg != "")
                {
                    strMessage.Append("Error :" + connectionmsg);
                    connectionmsg = "";
                }
                else
                    strMessage.Append(strErrorConnecttoQB);

                objResponse.StatusCode = 1;
                objResponse.Data = null;
                objResponse.Message = strMessage.ToString();
            }
            return objResponse;
        }
        /// <summary>
        /// Walks the journal lines and gives each account reference a ListID, by reuse or by search
        /// and create. Data always carries the list of accounts resolved so far, even on failure.
        /// </summary>
        private ResponseStatusDTO ValidateJournalLineItem(List<JournalLineItem> LineItemList, QBSessionManager qbSessionManager, AccountingSoftwareDTO objAccountingSoftwareDTO)
        {
            ResponseStatusDTO objResponseData = new ResponseStatusDTO();

            StringBuilder strMessage = new StringBuilder("");
            List<QBDOtherDataResponse> CreatedAccount = new List<QBDOtherDataResponse>();
            try
            {


                // A null or empty line list is a failure with status 1, so a journal entry with no
                // lines is rejected.
                if (LineItemList != null && LineItemList.Count > 0)
                {
                    foreach (var Model_LineItem in LineItemList)
                    {

                        // Lines with no AccountDetail, or whose account already has a ListID, are
                        // skipped. A null AccountRef throws here and is caught as a failure.
                        if (Model_LineItem.AccountDetail != null && string.IsNullOrWhiteSpace(Model_LineItem.AccountDetail.AccountRef.ListID))
                        {

                            AccountAddRq objAccountAddRq = Model_LineItem.AccountDetail;
                            // Acts as a cache keyed on full name and account type. For example,
                            // two lines both naming an account "Sales" of the same type with blank
                            // ListIDs cause one QuickBooks call: the first line resolves it and
                            // the second copies its ListID.
                            if (CreatedAccount.Exists(x => x.Description == objAccountAddRq.AccountRef.FullName && x.Param == objAccountAddRq.AccountType))
                            {
                                Model_LineItem.AccountDetail.AccountRef.ListID = CreatedAccount.Where(x => x.Description == objAccountAddRq.AccountRef.FullName && x.Param == objAccountAddRq.AccountType).Select(acc => acc.ListID).First();
                            }
                            else
                            {
                                // Also writes StatusCode and Message onto this line's
                                // AccountDetail.
                                ResponseStatusDTO objResponseStatusDTO = SearchAndCreateAccountInQBD(qbSessionManager, Model_LineItem.AccountDetail, objAccountingSoftwareDTO);
                                if (objResponseStatusDTO.StatusCode == 0)
                                {

                                    QBDOtherDataResponse objResponse_Account = (QBDOtherDataResponse)objResponseStatusDTO.Data;
                                    // A success with no Data leaves this line's ListID blank, and
                                    // the loop moves on to the next line.
                                    if (objResponse_Account != null)
                                    {
                                        Model_LineItem.AccountDetail.AccountRef.ListID = objResponse_Account.ListID;
                                        CreatedAccount.Add(objResponse_Account);
                                    }
                                }
                                else
                                {
                                    // The first account that fails stops the loop, and its status
                                    // and message become the result. Later lines are left
                                    // unresolved.
                                    objResponseData.StatusCode = objResponseStatusDTO.StatusCode;
                                    objResponseData.Message = objResponseStatusDTO.Message;
                                    objResponseData.Data = CreatedAccount;
                                    return objResponseData;
                                }

                            }

                        }
                    }

                    objResponseData.StatusCode = 0;
                    objResponseData.Message = " Journal Item List Successfully Validate,";
                    objResponseData.Data = CreatedAccount;


                }
                else
                {

                    // The leading and trailing spaces in these messages are kept because the
                    // caller appends them to other messages without separators.
                    objResponseData.StatusCode = 1;
                    objResponseData.Message = " There is no Line Item in Request. ";
                    objResponseData.Data = CreatedAccount;
                }
            }
            catch (Exception ex)
            {
                // Unlike the other catches, this one appends the exception text after the general
                // connection error.
                if (connectionmsg != "")
                {
                    strMessage.Append("Error :" + connectionmsg);
                    connectionmsg = "";
                }
                else
                {
                    strMessage.Append(strErrorConnecttoQB);
                    strMessage.Append(ex.Message);
                }
                objResponseData.StatusCode = 1;
                objResponseData.Data = CreatedAccount;
                objResponseData.Message = strMessage.ToString();
            }
            return objResponseData;
        }
        #endregion

        #region Type To Other Types
        /// <summary>
        /// Copies a QBFC customer record into a QBDCustomerResponse, using empty strings for
        /// optional elements that are null. A null input returns null.
        /// </summary>
        private QBDCustomerResponse ParseQBDCustomer(ICustomerRet objCustomer)
        {
            QBDCustomerResponse objResposne = null;
            try
            {
                if (objCustomer != null)
                {
                    objResposne = new QBDCustomerResponse();
                    objResposne.Fullname = UtilityFunctions.ToStr((objCustomer.FullName != null ? objCustomer.FullName.GetValue() : ""));
                    objResposne.ListID = UtilityFunctions.ToStr((objCustomer.ListID != null ? objCustomer.ListID.GetValue() : ""));
                    objResposne.EditSequence = UtilityFunctions.ToStr((objCustomer.EditSequence != null ? objCustomer.EditSequence.GetValue() : ""));
                    objResposne.SalesRep = UtilityFunctions.ToStr((objCustomer.SalesRepRef != null ? objCustomer.SalesRepRef.FullName.GetValue() : ""));
                    objResposne.Terms = UtilityFunctions.ToStr((objCustomer.TermsRef != null ? objCustomer.TermsRef.FullName.GetValue() : ""));
                    objResposne.Currency = UtilityFunctions.ToStr((objCustomer.CurrencyRef != null ? objCustomer.CurrencyRef.FullName.GetValue() : ""));
                    objResposne.IsActive = UtilityFunctions.ToBoolean(objCustomer.IsActive.GetValue());
                    objResposne.FirstName = UtilityFunctions.ToStr((objCustomer.FirstName != null ? objCustomer.FirstName.GetValue() : ""));
                    objResposne.LastName = UtilityFunctions.ToStr((objCustomer.LastName != null ? objCustomer.LastName.GetValue() : ""));
                    objResposne.CompanyName = UtilityFunctions.ToStr((objCustomer.CompanyName != null ? objCustomer.CompanyName.GetValue() : ""));
                    objResposne.EmailAddress = UtilityFunctions.ToStr((objCustomer.Email != null ? objCustomer.Email.GetValue() : ""));
                }
            }
            catch { }
            // The catch ignores exceptions, so a failure partway through returns the object with
            // only the fields filled before the error.
            return objResposne;
        }
        /// <summary>
        /// Copies a QBFC account record into the shared QBDOtherDataResponse shape. A null input or
        /// an exception gives null or a partly filled object.
        /// </summary>
        private QBDOtherDataResponse ParseQBDAccountResponse(IAccountRet objAccountRet)
        {
            QBDOtherDataResponse objResponse = null;
            try
            {
                if (objAccountRet != null)
                {
                    objResponse = new QBDOtherDataResponse();
                    objResponse.ListID = UtilityFunctions.ToStr(objAccountRet.ListID.GetValue());
                    // The Type tag marks this generic response as an account.
                    objResponse.Type = "ACCOUNT";
                    // Description holds the full name and Param holds the account type.
                    // ValidateJournalLineItem's cache matches on exactly these two fields.
                    objResponse.Description = UtilityFunctions.ToStr(objAccountRet.FullName.GetValue());
                    objResponse.Param = UtilityFunctions.ToStr(objAccountRet.AccountType.GetAsString());
                    objResponse.CategoryType = UtilityFunctions.ToStr(objAccountRet.AccountType.GetAsString());
                    // CurrencyType is empty when the account has no CurrencyRef.
                    objResponse.CurrencyType = UtilityFunctions.ToStr(objAccountRet.CurrencyRef != null ? objAccountRet.CurrencyRef.FullName.GetValue() : string.Empty);
                }
            }
            catch { }
            return objResponse;
        }
        #endregion


        #region Sync Methods

        #endregion

        #region Other Method
        /// <summary>
        /// Returns in Data the Customer value of the first row whose Main Email is one of the given
        /// emails. The rows come from a table with Main Email and Customer columns, and no match is
        /// reported as status 1.
        /// </summary>
        private ResponseStatusDTO ReadCustomerNameFromDataTable(DataTable CustomerListDataTable, List<string> emailToBeSearch)
        {
            ResponseStatusDTO objResponse = new ResponseStatusDTO();
            // Column names are tried first with embedded double quotes, for headers that were read
            // with their quotes kept.
            string main_email = "\"Main Email\"";
            string customer = "\"Customer\"";
            try
            {
                if (CustomerListDataTable != null && CustomerListDataTable.Rows.Count > 0)
                {
                    // Only the Main Email column is checked. If the quoted form is missing, both
                    // names switch to the unquoted form.
                    if (!CustomerListDataTable.Columns.Contains(main_email))
                    {
                        main_email = "Main Email";
                        customer = "Customer";

                    }

                    // Field<string> throws when a column is missing or not a string, and a null
                    // emailToBeSearch throws here too. The catch turns both into status 1.
                    List<string> custmoerListDB = (from x in CustomerListDataTable.AsEnumerable()
                                                   where (emailToBeSearch.Contains(x.Field<string>(main_email)))
                                                   select (x.Field<string>(customer))).ToList();

                    if (custmoerListDB != null && custmoerListDB.Count > 0)
                    {
                        objResponse.StatusCode = 0;
                        objResponse.Message = "Customer found with this matching criteria in csv file.";
                        // With several matches, only the first Customer value in row order is
                        // returned.
                        objResponse.Data = custmoerListDB.First();
                    }
                    else
                    {
                        objResponse.StatusCode = 1;
                        objResponse.Message = "No Customer found with this matching criteria.";
                    }
                }
                else
                {
                    objResponse.StatusCode = 1;
                    objResponse.Message = "No Customer found in csv file..";
                }
            }
            catch (Exception ex)
            {
                objResponse.StatusCode = 1;
                objResponse.Message = ex != null ? ex.Message : "Exception in Search Customer from CSV file.";
            }
            return objResponse;
        }
        /// <summary>
        /// Queries one currency by ListID and returns its currency code string in Data. A blank
        /// ListID returns status 1 without contacting QuickBooks.
        /// </summary>
        private ResponseStatusDTO DownloadCurrencyByListId(QBSessionManager qbSessionManager, IMsgSetRequest requestMsgSet, string listId, int qboVersion)
        {
            ResponseStatusDTO objResponse = new ResponseStatusDTO();
            try
            {
                if (!string.IsNullOrWhiteSpace(listId))
                {
                    // Clears the requests on the caller's message set, which the caller still
                    // holds. The local variable is then pointed at a new set, so the caller's
                    // reference does not change.
                    requestMsgSet.ClearRequests();
                    requestMsgSet = GetLatestMessageSetRequestInterface(qbSessionManager, qboVersion);
                    IMsgSetResponse objresponse = null;
                    IResponse oResponse = null;
                    requestMsgSet.Attributes.OnError = ENRqOnError.roeContinue;
                    // The query filters by this single ListID, so GetAt(0) below is the matching
                    // currency.
                    requestMsgSet.AppendCurrencyQueryRq().ORListQuery.ListIDList.Add(listId);
                    objresponse = qbSessionManager.DoRequests(requestMsgSet);
                    if (objresponse != null && objresponse.ResponseList != null && objresponse.ResponseList.Count > 0)
                    {
                        oResponse = objresponse.ResponseList.GetAt(0);

                        if (oResponse.StatusCode == 0 && oResponse.Detail != null)
                        {
                            ICurrencyRetList objCurrencyRetList = (ICurrencyRetList)oResponse.Detail;

                            if (objCurrencyRetList != null && objCurrencyRetList.Count > 0)
                            {
                                objResponse.StatusCode = 0;
                                objResponse.Message = oResponse.StatusMessage;
                                // Data is the currency code, not a currency object.
                                objResponse.Data = objCurrencyRetList.GetAt(0).CurrencyCode.GetValue();
                            }
                            else
                            {
                                objResponse.StatusCode = 1;
                                objResponse.Message = "No Currency Available In QuickBooks.";
                            }

                        }
                        else
                        {
                            objResponse.StatusCode = 1;
                            objResponse.Message = oResponse.StatusMessage;
                        }

                    }
                    else
                    {
                        objResponse.StatusCode = 1;
                        objResponse.Message = "No Response From QuickBooks.";
                    }
                }
                else
                {
                    objResponse.StatusCode = 1;
                    objResponse.Message = "ListId Not Found";
                }
            }
            catch (Exception ex)
            {
                objResponse.StatusCode = 1;
                objResponse.Message = ex != null ? ex.Message : "Error In Download Currency.";
            }
            return objResponse;
        }
        /// <summary>
        /// Adds the customer element names that QuickBooks should return to a query's
        /// IncludeRetElementList. For All and UnifySolution it adds the fields ParseQBDCustomer
        /// reads, plus TimeModified.
        /// </summary>
        private void AddRetrivalFieldInCustomerSearch(IBSTRList objIncludeRetElementList, SearchLocation SearchLocation = SearchLocation.All)
        {
            try
            {
                switch (SearchLocation)
                {
                    case SearchLocation.UnifySolution:
                    case SearchLocation.All:
                        objIncludeRetElementList.Add("CompanyName");
                        objIncludeRetElementList.Add("CurrencyRef");
                        objIncludeRetElementList.Add("EditSequence");
                        objIncludeRetElementList.Add("Email");
                        objIncludeRetElementList.Add("FirstName");
                        objIncludeRetElementList.Add("LastName");
                        objIncludeRetElementList.Add("FullName");
                        objIncludeRetElementList.Add("ListID");
                        objIncludeRetElementList.Add("SalesRepRef");
                        objIncludeRetElementList.Add("TermsRef");
                        objIncludeRetElementList.Add("TimeModified");
                        objIncludeRetElementList.Add("IsActive");
                        objIncludeRetElementList.Add("TermsRef");
                        break;
                    // Any other location adds nothing and leaves the list as it was. Exceptions in
                    // this method are ignored, so the query is still sent.
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {

            }
        }
        #endregion
    }
}
