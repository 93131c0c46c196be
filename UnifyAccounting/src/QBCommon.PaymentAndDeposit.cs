/*
 * Posts receive-payment and deposit transactions to QuickBooks, and turns an invoice-add reply
 * into a per-order result that can also record a payment against the new invoice. Both posting
 * methods follow the same path. Each order's JSON is parsed into a request object. Through a QBFC
 * session, every account named only by FullName is looked up and created if missing. Then each
 * order's qbXML goes through a lazily opened request processor, giving one
 * QBDOrderTransactionResponse per order. The class-level rp, ticket and connectionmsg members are
 * shared, so the processor opened for the first order is reused for the rest and is ended, closed
 * and reset to null in finally.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnifyUtility.Logging;
using UnifyDTO.Response;
using UnifyUtility;
using UnifyDTO;
using System.Collections;
using UnifyDTO.Request;
using Interop.QBFC16;
using System.Data; 

namespace UnifyAccounting
{
    partial class QBCommon : IAccounting
    {
        #region "Payment"
        /// <summary>
        /// Posts one receive payment per entry in OrdersToPost.TransactionToCreate, whose
        /// OrderPostDetail is JSON for a ReceivePaymentAddRq. The JSON is parsed in two passes: one
        /// gathers A/R account names for the account check, the other builds the qbXML that is
        /// sent. A failure on one order becomes that order's error result and does not stop the
        /// others. Only a failure outside the per-order loop, such as during the account lookups,
        /// turns the whole return value into the "1"/"Error" form.
        /// </summary>
        public override ArrayList PostToQuickBooks_Payment(QBDPostRequest OrdersToPost, AccountingSoftwareDTO objAccountingSoftwareDTO)
        {
            // Filled in order-processing order, one entry per order, whether the order posted or
            // failed.
            List<QBDOrderTransactionResponse> lstQBDOrderTransactionResponse = null;
            QBDOrderTransactionResponse objQBDOrderTransactionResponse = null;
            GenericXMLSerialization QBXMLMgr = null;
            ArrayList responses = null;
            QBSessionManager qbSessionManager = null;
            // Set by PostDataToQuickBooks for each order and passed on to the reply walker, so it
            // always reflects the most recent post.
            bool IsSuccess = false;
            try
            {
                responses = new ArrayList();
                lstQBDOrderTransactionResponse = new List<QBDOrderTransactionResponse>();
                QBXMLMgr = new GenericXMLSerialization();


                // A null session manager means no connection. The else branch then reports
                // connectionmsg if it holds text, otherwise the generic strErrorConnecttoQB.
                qbSessionManager = ConnectToQuickBooks(objAccountingSoftwareDTO);
                if (qbSessionManager != null)
                {
                    ArrayList alInvoices = new ArrayList();
                    ArrayList arItems = new ArrayList();

                    ArrayList arCustomers = new ArrayList();

                    // A/R account names given only by FullName, one entry per order that names
                    // one, so a name shared by several orders appears several times.
                    ArrayList arCheckBankAccounts = new ArrayList();

                    // The names the lookup below could not confirm; each one is sent for creation.
                    ArrayList arNotFoundCheckBankAccounts = new ArrayList();
                    // First pass only collects names and posts nothing, so missing accounts are
                    // created before any payment refers to them by name.
                    foreach (OrderPostRequest objOrderPostRequest in OrdersToPost.TransactionToCreate)
                    {
                        // A null result, or a missing ReceivePaymentAdd or ARAccountRef, skips the
                        // account check for this order.
                        ReceivePaymentAddRq objReceivePaymentAddRq = UnifyUtility.CommonUtility.convertJsonToObject<ReceivePaymentAddRq>(objOrderPostRequest.OrderPostDetail);
                        string xml = QBXMLMgr.ConvertObjectToXML<ReceivePaymentAddRq>(objReceivePaymentAddRq);
                        // An account is checked only when ListID is empty and FullName is not; a
                        // reference that already carries a ListID is used as given.
                        if (objReceivePaymentAddRq != null && objReceivePaymentAddRq.ReceivePaymentAdd != null && objReceivePaymentAddRq.ReceivePaymentAdd.ARAccountRef != null
                                                          && UnifyDTO.UtilityFunctions.ToStr(objReceivePaymentAddRq.ReceivePaymentAdd.ARAccountRef.ListID) == ""
                                                          && UnifyDTO.UtilityFunctions.ToStr(objReceivePaymentAddRq.ReceivePaymentAdd.ARAccountRef.FullName) != "")
                        {
                            arCheckBankAccounts.Add(UnifyDTO.UtilityFunctions.ToStr(objReceivePaymentAddRq.ReceivePaymentAdd.ARAccountRef.FullName));
                        }        
                    }
                    // Created once here so the first ClearRequests below has an object to act on;
                    // each loop step then replaces it with a fresh message set.
                    IMsgSetRequest requestMsgSet = GetLatestMessageSetRequestInterface(qbSessionManager, objAccountingSoftwareDTO.BaseVersion);
                    IMsgSetResponse responseMsgSet = null;
                    IResponse response = null;
                    #region Add Bank Account ref if not found

                    // Skipped when no order names an A/R account by FullName alone, so no extra
                    // round trips are made.
                    if (arCheckBankAccounts.Count > 0)
                    {
                        // One DoRequests round trip per name. With a single request in each
                        // message set, the reply at index 0 always belongs to the name just
                        // queried.
                        for (Int32 i = 0; i < arCheckBankAccounts.Count; i++)
                        {
                            Boolean IsBankAccountFound = false;
                            requestMsgSet.ClearRequests();
                            requestMsgSet = GetLatestMessageSetRequestInterface(qbSessionManager, objAccountingSoftwareDTO.BaseVersion);
                            // roeContinue asks QuickBooks to report a request error in the reply
                            // status rather than stop the message set.
                            requestMsgSet.Attributes.OnError = ENRqOnError.roeContinue;

                            IAccountQuery accountQuery = requestMsgSet.AppendAccountQueryRq();
                            // Filters the account list by the collected FullName.
                            accountQuery.ORAccountListQuery.AccountListFilter.ORNameFilter.NameFilter.Name.SetValue(UnifyDTO.UtilityFunctions.ToStr(arCheckBankAccounts[i]));

                            responseMsgSet = qbSessionManager.DoRequests(requestMsgSet);

                            if (responseMsgSet.ResponseList != null && responseMsgSet.ResponseList.Count > 0)
                            {
                                response = responseMsgSet.ResponseList.GetAt(0);
                                // A name counts as found only when the reply is an AccountQueryRs
                                // with status 0 and a non-null Detail. Any other reply or status
                                // leaves the flag false and queues the name for creation.
                                if (response.Detail != null && response.StatusCode == 0 && response.Type.GetValue() == (short)ENResponseType.rtAccountQueryRs)
                                {
                                    IsBankAccountFound = true;
                                }
                            }

                            if (!IsBankAccountFound)
                            {
                                arNotFoundCheckBankAccounts.Add(UnifyDTO.UtilityFunctions.ToStr(arCheckBankAccounts[i]));
                            }
                        }

                        // Second phase: each unconfirmed name gets its own AccountAdd request in a
                        // fresh message set.
                        if (arNotFoundCheckBankAccounts.Count > 0)
                        {
                            for (Int32 i = 0; i < arNotFoundCheckBankAccounts.Count; i++)
                            {
                                requestMsgSet.ClearRequests();
                                requestMsgSet = GetLatestMessageSetRequestInterface(qbSessionManager, objAccountingSoftwareDTO.BaseVersion);
                                requestMsgSet.Attributes.OnError = ENRqOnError.roeContinue;

                                IAccountAdd accountRef = requestMsgSet.AppendAccountAddRq();
                                // Every missing account is created as Accounts Receivable,
                                // whatever its name suggests.
                                accountRef.AccountType.SetValue(ENAccountType.atAccountsReceivable);
                                // Only the type and the name are set; the name is the exact string
                                // the orders carry in ARAccountRef.FullName.
                                accountRef.Name.SetValue(UnifyDTO.UtilityFunctions.ToStr(arNotFoundCheckBankAccounts[i]));

                                responseMsgSet = qbSessionManager.DoRequests(requestMsgSet);

                                if (responseMsgSet.ResponseList != null && responseMsgSet.ResponseList.Count > 0)
                                {
                                    response = responseMsgSet.ResponseList.GetAt(0);
                                    // The add's status is read but not acted on. A failed or
                                    // repeated add does not stop the loop, and the payment post
                                    // below runs with the account name as it is.
                                    if (response.Detail != null)
                                    {
                                        Int32 statuscode = response.StatusCode;
                                    }
                                }
                            }
                        }
                    }
                    #endregion Add Bank Account ref if not found

                    // Second pass: posts each order through the qbXML request processor, which is
                    // separate from the QBFC session used for the account checks.
                    foreach (OrderPostRequest objOrderPostRequest in OrdersToPost.TransactionToCreate)
                    {
                        try
                        {
                            // rp is a class member, so the connection and session opened for the
                            // first order serve every later order and are torn down only in
                            // finally.
                            if (rp == null)
                            {
                                // RequestProcessor2 sends qbXML text, while qbSessionManager works
                                // with QBFC objects; both stay open while this loop runs.
                                rp = new Interop.QBXMLRP2.RequestProcessor2();
                                // The DTO's connection type is turned into the QBXMLRP2 enum
                                // through its string form with Enum.Parse, so it must name or
                                // number a member that exists there.
                                rp.OpenConnection2(app_ID, app_ID, (Interop.QBXMLRP2.QBXMLRPConnectionType)Enum.Parse(typeof(Interop.QBXMLRP2.QBXMLRPConnectionType), objAccountingSoftwareDTO.ENConnectionType.ToString()));
                                try
                                {
                                    // ticket, also a class member, identifies the session for
                                    // PostDataToQuickBooks and for EndSession in finally.
                                    ticket = rp.BeginSession(objAccountingSoftwareDTO.CompanyFileName, (Interop.QBXMLRP2.QBFileMode)Enum.Parse(typeof(Interop.QBXMLRP2.QBFileMode), objAccountingSoftwareDTO.CompanyFileMode.ToString()));
                                }
                                catch (Exception ex)
                                {
                                    // Only this exact message triggers a retry in the other file
                                    // mode. Any other BeginSession error is swallowed here, and
                                    // the post below goes ahead with ticket as it stands.
                                    if (ex.Message == "The QuickBooks company data file is currently open in a mode other than the one specified by your application.")
                                    {
                                        try
                                        {
                                            // Mode 0 switches to 1 and any other mode switches to
                                            // 0. For example, a configured mode 0 that clashes
                                            // with the open file retries once with mode 1. If the
                                            // retry fails, the error is rethrown into the
                                            // per-order catch.
                                            if (objAccountingSoftwareDTO.CompanyFileMode == 0)
                                            {
                                                ticket = rp.BeginSession(objAccountingSoftwareDTO.CompanyFileName, (Interop.QBXMLRP2.QBFileMode)Enum.Parse(typeof(Interop.QBXMLRP2.QBFileMode), "1"));
                                            }
                                            else
                                            {
                                                ticket = rp.BeginSession(objAccountingSoftwareDTO.CompanyFileName, (Interop.QBXMLRP2.QBFileMode)Enum.Parse(typeof(Interop.QBXMLRP2.QBFileMode), "0"));
                                            }
                                        }
                                        catch (Exception)
                                        {
                                            throw;
                                        }
                                    }
                                }
                            }

                            // The order JSON is parsed again and serialized to qbXML. Account
                            // references keep their FullName form, now matching an account that
                            // exists or was just added.
                            string strPaymentXML = QBXMLMgr.ConvertObjectToXML<ReceivePaymentAddRq>(CommonUtility.convertJsonToObject<ReceivePaymentAddRq>(objOrderPostRequest.OrderPostDetail));
                            // IsSuccess comes back from the post and is handed to the walker
                            // together with the reply text.
                            string resPaymemt = PostDataToQuickBooks(objAccountingSoftwareDTO,strPaymentXML, ticket, out IsSuccess);

                            lstQBDOrderTransactionResponse.Add(WalkReceivePaymentAddRs(resPaymemt, objOrderPostRequest.OrderID
                                            , OrdersToPost.ExpenseAndFeesSettings, objOrderPostRequest, IsSuccess));
                            // Count - 1 is the entry just added, so the automation flag lands on
                            // this order's result.
                            lstQBDOrderTransactionResponse[lstQBDOrderTransactionResponse.Count - 1].IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                            
                        }
                        catch (Exception ex)
                        {
                            // Any failure for this order, including a rethrown session retry,
                            // becomes an error result carrying the order's ID and consolidate
                            // type. strErrorMessage is formatted with the action and the
                            // transaction kind, then followed by the inner exception's message
                            // when there is one, else the exception's own.
                            objQBDOrderTransactionResponse = new QBDOrderTransactionResponse();
                            objQBDOrderTransactionResponse.OrderID = objOrderPostRequest.OrderID;
                            objQBDOrderTransactionResponse.ConsolidateType = objOrderPostRequest.ConsolidateType;
                            if (ex.InnerException != null && ex.InnerException.Message != null)
                            {
                                objQBDOrderTransactionResponse.QBDTransactionMessage = string.Format(strErrorMessage, "Creating", "Payment") + ex.InnerException.Message;
                            }
                            else
                            {
                                objQBDOrderTransactionResponse.QBDTransactionMessage = string.Format(strErrorMessage, "Creating", "Payment") + ex.Message;
                            }
                            lstQBDOrderTransactionResponse.Add(objQBDOrderTransactionResponse);
                            lstQBDOrderTransactionResponse[lstQBDOrderTransactionResponse.Count - 1].IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                        }

                    }
                    // The batch is reported as "0"/"Success" even when some or all orders failed;
                    // each order's outcome is in the list at index 2.
                    responses.Add("0");
                    responses.Add("Success");
                    responses.Add(lstQBDOrderTransactionResponse);
                }
                else
                {
                    responses.Add("1");
                    responses.Add("Error");
                    // connectionmsg is reset after use so its text is reported once and not
                    // carried into a later call.
                    if (connectionmsg != "")
                    {
                        responses.Add(connectionmsg);
                        connectionmsg = "";
                    }
                    else
                    {
                        responses.Add(strErrorConnecttoQB);
                    }
                }

            }
            catch (Exception ex)
            {
                // Reached when something outside the per-order loop throws, such as the account
                // lookups. It returns the same three-entry error shape as a failed connection, and
                // the exception is logged.
                responses.Add("1");
                responses.Add("Error");
                if (connectionmsg != "")
                {
                    responses.Add(connectionmsg);
                    connectionmsg = "";
                }
                else
                {
                    responses.Add(strErrorConnecttoQB);
                }
                m_Logger.Exception(ex, true);

            }
            finally
            {
                // Both channels are closed whatever happened: the QBFC session from
                // ConnectToQuickBooks and the request processor opened for posting.
                DisconnectFromQuickBooks(qbSessionManager);
                #region "Close QBXML Connection"
                if (rp != null)
                {
                    try
                    {
                        // EndSession and CloseConnection each have their own try, so a failure
                        // ending the session still lets the connection close.
                        rp.EndSession(ticket);
                    }
                    catch (Exception)
                    {
                    }
                    try
                    {
                        rp.CloseConnection();
                    }
                    catch (Exception)
                    {
                    }
                    // Resetting rp makes the next call open a new connection and session.
                    rp = null;
                }
                #endregion "Close QBXML Connection"
            }
            // Layout: index 0 is "0" or "1", index 1 is "Success" or "Error", and index 2 is the
            // per-order list or an error message string.
            return responses;
        }

        #region Deposit

        /// <summary>
        /// Same two-pass flow as the payment method, applied to DepositAddRq and its
        /// DepositToAccountRef. It differs in four ways: missing accounts are created as Other
        /// Current Asset, a failed session retry is logged before being rethrown, cleanup errors
        /// are logged, and the outer catch keeps the exception's message in connectionmsg after the
        /// response is built.
        /// </summary>
        public override ArrayList PostToQuickBooks_Deposit(QBDPostRequest OrdersToPost, AccountingSoftwareDTO objAccountingSoftwareDTO)
        {
            List<QBDOrderTransactionResponse> lstQBDOrderTransactionResponse = null;
            QBDOrderTransactionResponse objQBDOrderTransactionResponse = null; 
            GenericXMLSerialization QBXMLMgr = null;
            ArrayList responses = null;
            QBSessionManager qbSessionManager = null;
            bool IsSuccess = false;
            try
            {
                responses = new ArrayList();
                lstQBDOrderTransactionResponse = new List<QBDOrderTransactionResponse>();
                QBXMLMgr = new GenericXMLSerialization();

                qbSessionManager = ConnectToQuickBooks(objAccountingSoftwareDTO);
                if (qbSessionManager != null)
                {
                    ArrayList alInvoices = new ArrayList();
                    ArrayList arItems = new ArrayList();

                    ArrayList arCustomers = new ArrayList();

                    ArrayList arCheckBankAccounts = new ArrayList();

                    ArrayList arNotFoundCheckBankAccounts = new ArrayList();

                    // Collects DepositToAccountRef names that have a FullName but no ListID; a
                    // name used by several orders is collected once per order.
                    foreach (OrderPostRequest objOrderPostRequest in OrdersToPost.TransactionToCreate)
                    {
                        DepositAddRq objDepositAddRq = UnifyUtility.CommonUtility.convertJsonToObject<DepositAddRq>(objOrderPostRequest.OrderPostDetail);
                        string xml = QBXMLMgr.ConvertObjectToXML<DepositAddRq>(objDepositAddRq);
                        if (objDepositAddRq != null && objDepositAddRq.DepositAdd != null && objDepositAddRq.DepositAdd.DepositToAccountRef != null 
                                                          && UnifyDTO.UtilityFunctions.ToStr(objDepositAddRq.DepositAdd.DepositToAccountRef.ListID) == ""
                                                          && UnifyDTO.UtilityFunctions.ToStr(objDepositAddRq.DepositAdd.DepositToAccountRef.FullName) != "")
                        {
                            arCheckBankAccounts.Add(UnifyDTO.UtilityFunctions.ToStr(objDepositAddRq.DepositAdd.DepositToAccountRef.FullName));
                        }       
                    }

                    IMsgSetRequest requestMsgSet = GetLatestMessageSetRequestInterface(qbSessionManager, objAccountingSoftwareDTO.BaseVersion);
                    IMsgSetResponse responseMsgSet = null;
                    IResponse response = null;

                    #region Add Bank Account ref if not found

                    // Skipped when no deposit names its account by FullName alone.
                    if (arCheckBankAccounts.Count > 0)
                    {
                        for (Int32 i = 0; i < arCheckBankAccounts.Count; i++)
                        {
                            Boolean IsBankAccountFound = false;
                            requestMsgSet.ClearRequests();
                            // A new message set per name keeps the single reply at index 0 tied to
                            // the name just queried.
                            requestMsgSet = GetLatestMessageSetRequestInterface(qbSessionManager, objAccountingSoftwareDTO.BaseVersion);
                            requestMsgSet.Attributes.OnError = ENRqOnError.roeContinue;

                            IAccountQuery accountQuery = requestMsgSet.AppendAccountQueryRq();
                            accountQuery.ORAccountListQuery.AccountListFilter.ORNameFilter.NameFilter.Name.SetValue(UnifyDTO.UtilityFunctions.ToStr(arCheckBankAccounts[i]));

                            responseMsgSet = qbSessionManager.DoRequests(requestMsgSet);

                            if (responseMsgSet.ResponseList != null && responseMsgSet.ResponseList.Count > 0)
                            {
                                response = responseMsgSet.ResponseList.GetAt(0);
                                // Confirmation needs an AccountQueryRs with status 0 and a Detail;
                                // any other outcome queues the name for creation.
                                if (response.Detail != null && response.StatusCode == 0 && response.Type.GetValue() == (short)ENResponseType.rtAccountQueryRs)
                                {
                                    IsBankAccountFound = true;
                                }
                            }

                            if (!IsBankAccountFound)
                            {
                                arNotFoundCheckBankAccounts.Add(UnifyDTO.UtilityFunctions.ToStr(arCheckBankAccounts[i]));
                            }
                        }

                        if (arNotFoundCheckBankAccounts.Count > 0)
                        {
                            for (Int32 i = 0; i < arNotFoundCheckBankAccounts.Count; i++)
                            {
                                // Each missing name is added in its own message set, so one failed
                                // add cannot affect another.
                                requestMsgSet.ClearRequests();
                                requestMsgSet = GetLatestMessageSetRequestInterface(qbSessionManager, objAccountingSoftwareDTO.BaseVersion);
                                requestMsgSet.Attributes.OnError = ENRqOnError.roeContinue;

                                IAccountAdd accountRef = requestMsgSet.AppendAccountAddRq();
                                // Missing deposit accounts are created as Other Current Asset with
                                // only a name, while the payment path creates Accounts Receivable.
                                accountRef.AccountType.SetValue(ENAccountType.atOtherCurrentAsset);
                                accountRef.Name.SetValue(UnifyDTO.UtilityFunctions.ToStr(arNotFoundCheckBankAccounts[i]));

                                responseMsgSet = qbSessionManager.DoRequests(requestMsgSet);

                                if (responseMsgSet.ResponseList != null && responseMsgSet.ResponseList.Count > 0)
                                {
                                    response = responseMsgSet.ResponseList.GetAt(0);
                                    if (response.Detail != null)
                                    {
                                        // The add's status code is read and not acted on, so
                                        // posting continues even if an add fails.
                                        Int32 statuscode = response.StatusCode;
                                    }
                                }
                            }
                        }
                    }
                    #endregion Add Bank Account ref if not found

                    // Deposits are posted one by one through the shared request processor; each
                    // order's failure is caught and recorded without stopping the rest.
                    foreach (OrderPostRequest objOrderPostRequest in OrdersToPost.TransactionToCreate)
                    {
                         try
                        {
                            // Opened on the first order and reused for the rest, because rp and
                            // ticket are class members that outlive a single order.
                            if (rp == null)
                            {
                                rp = new Interop.QBXMLRP2.RequestProcessor2();
                                rp.OpenConnection2(app_ID, app_ID, (Interop.QBXMLRP2.QBXMLRPConnectionType)Enum.Parse(typeof(Interop.QBXMLRP2.QBXMLRPConnectionType), objAccountingSoftwareDTO.ENConnectionType.ToString()));
                                try
                                {
                                    ticket = rp.BeginSession(objAccountingSoftwareDTO.CompanyFileName, (Interop.QBXMLRP2.QBFileMode)Enum.Parse(typeof(Interop.QBXMLRP2.QBFileMode), objAccountingSoftwareDTO.CompanyFileMode.ToString()));
                                }
                                catch (Exception ex)
                                {
                                    // The mode-mismatch message is the only BeginSession error
                                    // that triggers a retry; others are swallowed, and the post
                                    // below uses ticket as it stands.
                                    if (ex.Message == "The QuickBooks company data file is currently open in a mode other than the one specified by your application.")
                                    {
                                        try
                                        {
                                            // Flips between file modes 0 and 1. If the flipped
                                            // mode also fails, the error is logged and rethrown
                                            // into the per-order catch, which records it against
                                            // this order.
                                            if (objAccountingSoftwareDTO.CompanyFileMode == 0)
                                            {
                                                ticket = rp.BeginSession(objAccountingSoftwareDTO.CompanyFileName, (Interop.QBXMLRP2.QBFileMode)Enum.Parse(typeof(Interop.QBXMLRP2.QBFileMode), "1"));
                                            }
                                            else
                                            {
                                                ticket = rp.BeginSession(objAccountingSoftwareDTO.CompanyFileName, (Interop.QBXMLRP2.QBFileMode)Enum.Parse(typeof(Interop.QBXMLRP2.QBFileMode), "0"));
                                            }
                                        }
                                        catch (Exception ex1)
                                        {
                                            m_Logger.Exception(ex1, true);
                                            throw ex1;
                                        }
                                    }
                                }
                            }


                            // The DepositAddRq is rebuilt from the order's JSON and serialized to
                            // qbXML for PostDataToQuickBooks.
                            string strDepositXML = QBXMLMgr.ConvertObjectToXML<DepositAddRq>(CommonUtility.convertJsonToObject<DepositAddRq>(objOrderPostRequest.OrderPostDetail));
                            string resDeposit = PostDataToQuickBooks(objAccountingSoftwareDTO, strDepositXML, ticket, out IsSuccess);

                            // The deposit reply, the order ID, the fee settings, the order and the
                            // success flag go to WalkReceiveDepositAddRs, whose result becomes
                            // this order's entry.
                            lstQBDOrderTransactionResponse.Add(WalkReceiveDepositAddRs(resDeposit, objOrderPostRequest.OrderID
                                            , OrdersToPost.ExpenseAndFeesSettings, objOrderPostRequest, IsSuccess));
                            // The automation flag is copied onto the entry just appended.
                            lstQBDOrderTransactionResponse[lstQBDOrderTransactionResponse.Count - 1].IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;

                        }
                        catch (Exception ex)
                        {
                            // The error text is the formatted "Creating"/"Deposit" prefix plus the
                            // inner exception's message if present, else the exception's own.
                            objQBDOrderTransactionResponse = new QBDOrderTransactionResponse();
                            objQBDOrderTransactionResponse.OrderID = objOrderPostRequest.OrderID;
                            objQBDOrderTransactionResponse.ConsolidateType = objOrderPostRequest.ConsolidateType;
                            if (ex.InnerException != null && ex.InnerException.Message != null)
                            {
                                objQBDOrderTransactionResponse.QBDTransactionMessage = string.Format(strErrorMessage, "Creating", "Deposit") + ex.InnerException.Message;
                            }
                            else
                            {
                                objQBDOrderTransactionResponse.QBDTransactionMessage = string.Format(strErrorMessage, "Creating", "Deposit") + ex.Message;
                            }
                            lstQBDOrderTransactionResponse.Add(objQBDOrderTransactionResponse);
                            lstQBDOrderTransactionResponse[lstQBDOrderTransactionResponse.Count - 1].IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                        }
                    }
                    // As in the payment path, "0"/"Success" describes the batch; per-order
                    // outcomes are in the list.
                    responses.Add("0");
                    responses.Add("Success");
                    responses.Add(lstQBDOrderTransactionResponse);
                }
                else
                {
                    responses.Add("1");
                    responses.Add("Error");
                    // Any pending connectionmsg text is reported and cleared, so it is not shown
                    // twice.
                    if (connectionmsg != "")
                    {
                        responses.Add(connectionmsg);
                        connectionmsg = "";
                    }
                    else
                    {
                        responses.Add(strErrorConnecttoQB);
                    }
                }

            }
            catch (Exception ex)
            {
                responses.Add("1");
                responses.Add("Error");
                if (connectionmsg != "")
                {
                    responses.Add(connectionmsg);
                    connectionmsg = "";
                }
                else
                {
                    responses.Add(strErrorConnecttoQB);
                }
                // This step runs after the response is built, so the message is not part of this
                // result. It stays in connectionmsg for the next call that finds that field
                // non-empty.
                if (ex.InnerException != null && ex.InnerException.Message != null)
                {
                    connectionmsg = ex.InnerException.Message;
                }
                else
                {
                    connectionmsg = ex.Message;
                }
                m_Logger.Exception(ex, true);
            }
            finally
            {
                // Cleanup mirrors the payment path, but failures to end the session or close the
                // connection are logged rather than ignored.
                DisconnectFromQuickBooks(qbSessionManager);
                #region "Close QBXML Connection"
                if (rp != null)
                {
                    try
                    {
                        rp.EndSession(ticket);
                    }
                    catch (Exception ex)
                    {
                        m_Logger.Exception(ex, true);
                    }
                    try
                    {
                        rp.CloseConnection();
                    }
                    catch (Exception ex)
                    {
                        m_Logger.Exception(ex, true);
                    }
                    // Cleared so a later call opens its own connection instead of reusing a closed
                    // one.
                    rp = null;
                }
                #endregion "Close QBXML Connection"
            }
            return responses;
        }
        #endregion
        #endregion "Payment"

        #region "OrderTransactionResponse"

        /// <summary>
        /// Builds one order's result from the qbXML reply to an invoice add. When the
        /// paid-transaction settings ask for it, it also records a receive payment for the new
        /// invoice through the QBFC session. msg is only read here and is prepended to the success
        /// text. Errors in parsing or posting are caught and become an unsynced "Invoice" result.
        /// </summary>
        private QBDOrderTransactionResponse WalkInvoiceAddRs(string response, string Orderid, ref string msg, string ConsolidateType, string OrdersyncType, PaidTransactionSettings objPaidTransactionSettings, InvoiceAddRq invoice, string paymentmethod, QBSessionManager qbSessionManager,bool IsSuccess)
        {
            QBDOrderTransactionResponse objQBDOrderTransactionResponse = null;
            try
            {
                objQBDOrderTransactionResponse = new QBDOrderTransactionResponse();

                // When the post itself failed, response holds error text rather than XML and is
                // copied straight into the message without parsing.
                if(!IsSuccess)
                {
                    objQBDOrderTransactionResponse.OrderID = Orderid;
                    objQBDOrderTransactionResponse.ConsolidateType = ConsolidateType;
                    objQBDOrderTransactionResponse.IsSynced = false;
                    objQBDOrderTransactionResponse.QBDTransactionType = "Invoice";
                    objQBDOrderTransactionResponse.QBDTransactionMessage = response;
                    objQBDOrderTransactionResponse.OrderSyncType = OrdersyncType;
                    return objQBDOrderTransactionResponse;
                }

                XmlDocument xmldoc = new XmlDocument();
                xmldoc.LoadXml(response);

                // Exactly one InvoiceAddRs element is expected; with none or several, nothing is
                // filled in and the bare result object is returned.
                XmlNodeList nodelist = xmldoc.GetElementsByTagName("InvoiceAddRs");
                if (nodelist.Count == 1)
                {
                    XmlNode nodeInvoiceAddRs = nodelist.Item(0);
                    XmlAttributeCollection nodeInvoiceAddRsAtt = nodeInvoiceAddRs.Attributes;
                    // The three status attributes are read up front; if one is missing the read
                    // throws, and the catch below turns the order into an unsynced result.
                    string QBstatuscode = nodeInvoiceAddRsAtt.GetNamedItem("statusCode").Value;
                    string QBstatusseverity = nodeInvoiceAddRsAtt.GetNamedItem("statusSeverity").Value;
                    string QBstatusmessage = nodeInvoiceAddRsAtt.GetNamedItem("statusMessage").Value;
                    // Status 0 leads into reading the created invoice; any other code reports
                    // QBstatusmessage as the order's message.
                    if (Convert.ToInt32(QBstatuscode) == 0)
                    {

                        // The // path searches the whole document, not only this InvoiceAddRs, and
                        // each match overwrites the same result object, so with several InvoiceRet
                        // elements the last one wins.
                        XmlNodeList nodelistInvoiceRet = nodeInvoiceAddRs.SelectNodes("//InvoiceRet");
                        for (int j = 0; j < nodelistInvoiceRet.Count; j++)
                        {
                            XmlNode nodeInvoiceRet = nodelistInvoiceRet.Item(j);
                            if (nodeInvoiceRet == null)
                            {
                                objQBDOrderTransactionResponse.OrderID = Orderid;
                                objQBDOrderTransactionResponse.ConsolidateType = ConsolidateType;
                                objQBDOrderTransactionResponse.IsSynced = false;
                                objQBDOrderTransactionResponse.QBDTransactionType = "Invoice";
                                objQBDOrderTransactionResponse.QBDTransactionMessage = string.Format(strErrorMessage, "Creating", "Invoice");
                                objQBDOrderTransactionResponse.OrderSyncType = OrdersyncType;
                            }
                            else
                            {
                                objQBDOrderTransactionResponse.OrderID = Orderid;
                                objQBDOrderTransactionResponse.ConsolidateType = ConsolidateType;
                                objQBDOrderTransactionResponse.IsSynced = true;
                                // TxnID must be present; if it is missing, the lookup throws and
                                // the catch marks the order unsynced.
                                objQBDOrderTransactionResponse.QBDTransactioID = nodeInvoiceRet.SelectSingleNode("./TxnID").InnerText;
                                objQBDOrderTransactionResponse.QBDTransactionType = "Invoice";
                                if (nodeInvoiceRet.SelectSingleNode("./RefNumber") != null)
                                {
                                    objQBDOrderTransactionResponse.QBDTransactionNumber = nodeInvoiceRet.SelectSingleNode("./RefNumber").InnerText;
                                }
                                // An absent Subtotal or SalesTaxTotal counts as 0.
                                double Subtotal = 0;
                                double SalesTaxTotal = 0;
                                if ((nodeInvoiceRet.SelectSingleNode("./Subtotal") != null))
                                {
                                    Subtotal = UnifyDTO.UtilityFunctions.ToDouble(nodeInvoiceRet.SelectSingleNode("./Subtotal").InnerText);
                                }
                                if ((nodeInvoiceRet.SelectSingleNode("./SalesTaxTotal") != null))
                                {
                                    SalesTaxTotal = UnifyDTO.UtilityFunctions.ToDouble(nodeInvoiceRet.SelectSingleNode("./SalesTaxTotal").InnerText);
                                }
                                // The total is rounded to two places through a "#.00" string: a
                                // Subtotal of 19.999 with no tax gives "20.00", stored as 20.
                                objQBDOrderTransactionResponse.QBDTrasactionTotal = UnifyDTO.UtilityFunctions.ToDouble((Subtotal + SalesTaxTotal).ToString("#.00"));
                                // msg is placed before a sentence that starts with a space; with
                                // an empty msg and RefNumber 1042 this gives " Successfully posted
                                // to QuickBooks with invoice no.1042".
                                objQBDOrderTransactionResponse.QBDTransactionMessage = msg + " Successfully posted to QuickBooks with invoice no." + objQBDOrderTransactionResponse.QBDTransactionNumber;
                                objQBDOrderTransactionResponse.OrderSyncType = OrdersyncType;

                                // A payment is tried only when settings exist with MarkAsPaid set
                                // and the original invoice request is at hand. It runs in its own
                                // try, so a payment failure only adds text to an invoice result
                                // that stays synced.
                                if (objPaidTransactionSettings != null && objPaidTransactionSettings.MarkAsPaid && invoice != null && invoice.InvoiceAdd != null)
                                {
                                    try
                                    {
                                        // The message set version here comes from
                                        // CommonUtility.BaseVersion, not from an
                                        // AccountingSoftwareDTO as in the posting methods.
                                        IMsgSetRequest requestMsgSet = GetLatestMessageSetRequestInterface(qbSessionManager, UnifyDTO.UtilityFunctions.ToInt(CommonUtility.BaseVersion));
                                        requestMsgSet.Attributes.OnError = ENRqOnError.roeContinue;
                                        IResponseList responseList = null;
                                        IResponse paymentResponse = null;
                                        IReceivePaymentAdd receivePaymentAdd = requestMsgSet.AppendReceivePaymentAddRq();
                                        #region "Customer"
                                        // FullName is preferred over ListID for the customer; with
                                        // neither, no customer reference is set on the payment.
                                        if (invoice.InvoiceAdd.CustomerRef != null && UnifyDTO.UtilityFunctions.ToStr(invoice.InvoiceAdd.CustomerRef.FullName) != "")
                                        {
                                            receivePaymentAdd.CustomerRef.FullName.SetValue(UnifyDTO.UtilityFunctions.ToStr(invoice.InvoiceAdd.CustomerRef.FullName));
                                        }
                                        else if (invoice.InvoiceAdd.CustomerRef != null && UnifyDTO.UtilityFunctions.ToStr(invoice.InvoiceAdd.CustomerRef.ListID) != "")
                                        {
                                            receivePaymentAdd.CustomerRef.ListID.SetValue(UnifyDTO.UtilityFunctions.ToStr(invoice.InvoiceAdd.CustomerRef.ListID));
                                        }
                                        #endregion "Customer"
                                        #region "ARAccountRef"
                                        // For the A/R account, the request's FullName wins, then
                                        // its ListID. Only after both comes the account QuickBooks
                                        // put on the created invoice, whose first child element's
                                        // inner XML is sent as the ListID.
                                        if (invoice.InvoiceAdd.ARAccountRef != null && UnifyDTO.UtilityFunctions.ToStr(invoice.InvoiceAdd.ARAccountRef.FullName) != "")
                                        {
                                            receivePaymentAdd.ARAccountRef.FullName.SetValue(UnifyDTO.UtilityFunctions.ToStr(invoice.InvoiceAdd.ARAccountRef.FullName));
                                        }
                                        else if (invoice.InvoiceAdd.ARAccountRef != null && UnifyDTO.UtilityFunctions.ToStr(invoice.InvoiceAdd.ARAccountRef.ListID) != "")
                                        {
                                            receivePaymentAdd.ARAccountRef.ListID.SetValue(UnifyDTO.UtilityFunctions.ToStr(invoice.InvoiceAdd.ARAccountRef.ListID));
                                        }
                                        else if (nodeInvoiceRet.SelectSingleNode("./ARAccountRef") != null && nodeInvoiceRet.SelectSingleNode("./ARAccountRef").ChildNodes != null && nodeInvoiceRet.SelectSingleNode("./ARAccountRef").ChildNodes.Count > 0)
                                        {
                                            receivePaymentAdd.ARAccountRef.ListID.SetValue(UnifyDTO.UtilityFunctions.ToStr(nodeInvoiceRet.SelectSingleNode("./ARAccountRef").ChildNodes[0].InnerXml));
                                        }
                                        #endregion "ARAccountRef"
                                        #region "DepositToAccountRef"
                                        // The deposit account from settings is sent as a ListID,
                                        // not as a name.
                                        if (UnifyDTO.UtilityFunctions.ToStr(objPaidTransactionSettings.DepositToAccount) != "")
                                        {
                                            receivePaymentAdd.DepositToAccountRef.ListID.SetValue(objPaidTransactionSettings.DepositToAccount);
                                        }
                                        #endregion "DepositToAccountRef"
                                        #region "PaymentMethod"
                                        // An explicit method name is used only if
                                        // CheckAndAddPaymentMethod returns true. The settings
                                        // ListID is consulted only when paymentmethod is empty, so
                                        // a rejected name leaves the payment with no method.
                                        if (paymentmethod != "")
                                        {
                                            string strErrorMsg = "";
                                            if (CheckAndAddPaymentMethod(paymentmethod, qbSessionManager, ref strErrorMsg))
                                            {
                                                receivePaymentAdd.PaymentMethodRef.FullName.SetValue(paymentmethod);
                                            }
                                        }
                                        else if (UnifyDTO.UtilityFunctions.ToStr(objPaidTransactionSettings.PaymentMethod) != "")
                                        {
                                            receivePaymentAdd.PaymentMethodRef.ListID.SetValue(objPaidTransactionSettings.PaymentMethod);
                                        }
                                        #endregion "PaymentMethod"
                                        #region "TotalAmount"
                                        // A TotalAmount in settings overrides the invoice total
                                        // computed above.
                                        if (UnifyDTO.UtilityFunctions.ToStr(objPaidTransactionSettings.TotalAmount) != "")
                                        {
                                            receivePaymentAdd.TotalAmount.SetValue(UnifyDTO.UtilityFunctions.ToDouble(objPaidTransactionSettings.TotalAmount));
                                        }
                                        else
                                        {
                                            receivePaymentAdd.TotalAmount.SetValue(objQBDOrderTransactionResponse.QBDTrasactionTotal);
                                        }
                                        #endregion "TotalAmount"
                                        #region "RefNumber"
                                        // The reference number falls back to the invoice's
                                        // RefNumber when settings give none.
                                        if (UnifyDTO.UtilityFunctions.ToStr(objPaidTransactionSettings.RefNumber) != "")
                                        {
                                            receivePaymentAdd.RefNumber.SetValue(objPaidTransactionSettings.RefNumber);
                                        }
                                        else if (objQBDOrderTransactionResponse.QBDTransactionNumber != "")
                                        {
                                            receivePaymentAdd.RefNumber.SetValue(objQBDOrderTransactionResponse.QBDTransactionNumber);
                                        }
                                        #endregion "RefNumber"
                                        #region "Memo"
                                        if (UnifyDTO.UtilityFunctions.ToStr(objPaidTransactionSettings.Memo) != "")
                                        {
                                            string tmpMemo = objPaidTransactionSettings.Memo;
                                            // The literal setting "Invoice #" works as a template:
                                            // with invoice number 1042 the memo becomes "Payment
                                            // for Invoice #1042". Any other memo is copied as is.
                                            if (tmpMemo == "Invoice #")
                                            {
                                                receivePaymentAdd.Memo.SetValue("Payment for Invoice #" + objQBDOrderTransactionResponse.QBDTransactionNumber);
                                            }
                                            else
                                            {
                                                receivePaymentAdd.Memo.SetValue(objPaidTransactionSettings.Memo);
                                            }
                                        }
                                        #endregion "Memo"
                                        #region "TxnDate"
                                        // PaymentDate is compared in upper case, so "Current Date
                                        // + 5 days" selects the five-day offset.
                                        switch (objPaidTransactionSettings.PaymentDate.ToUpper())
                                        {
                                            case "CURRENT DATE":
                                                receivePaymentAdd.TxnDate.SetValue(DateTime.Now);
                                                break;
                                            case "CURRENT DATE + 5 DAYS":
                                                receivePaymentAdd.TxnDate.SetValue(DateTime.Now.AddDays(5));
                                                break;
                                            case "CURRENT DATE + 10 DAYS":
                                                receivePaymentAdd.TxnDate.SetValue(DateTime.Now.AddDays(10));
                                                break;
                                            case "CURRENT DATE + 15 DAYS":
                                                receivePaymentAdd.TxnDate.SetValue(DateTime.Now.AddDays(15));
                                                break;
                                            // Any other setting uses the invoice's own TxnDate; if
                                            // that cannot be converted, the payment is sent with
                                            // no date set.
                                            default:
                                                try
                                                {
                                                    receivePaymentAdd.TxnDate.SetValue(Convert.ToDateTime(invoice.InvoiceAdd.TxnDate));
                                                }
                                                catch (Exception)
                                                {
                                                }
                                                break;
                                        }
                                        #endregion "TxnDate"
                                        // IsAutoApply leaves QuickBooks to apply the amount to the
                                        // customer's open invoices instead of naming this invoice
                                        // explicitly.
                                        receivePaymentAdd.ORApplyPayment.IsAutoApply.SetValue(true);
                                        #region "APPEND"
                                        // The payment is a separate request sent after the invoice
                                        // already exists, so a failure here does not undo the
                                        // invoice.
                                        responseList = qbSessionManager.DoRequests(requestMsgSet).ResponseList;
                                        if (responseList != null)
                                        {
                                            paymentResponse = responseList.GetAt(0);
                                            if (paymentResponse.StatusCode == 0)
                                            {
                                                try
                                                {
                                                    IReceivePaymentRet paymentret = (IReceivePaymentRet)paymentResponse.Detail;
                                                    if (paymentret != null)
                                                    {
                                                        // IDs, types and numbers are joined with ":". For
                                                        // example, invoice TxnID 10-1 and payment TxnID 11-1
                                                        // give "10-1:11-1", and the type becomes
                                                        // "Invoice:Payment".
                                                        objQBDOrderTransactionResponse.QBDTransactioID = objQBDOrderTransactionResponse.QBDTransactioID + ":" + paymentret.TxnID.GetValue();
                                                        objQBDOrderTransactionResponse.QBDTransactionType = objQBDOrderTransactionResponse.QBDTransactionType + ":Payment";
                                                        if (paymentret.RefNumber != null)
                                                        {
                                                            objQBDOrderTransactionResponse.QBDTransactionNumber = objQBDOrderTransactionResponse.QBDTransactionNumber + ":" + paymentret.RefNumber.GetValue();
                                                        }
                                                        // The stored total stays the invoice total, not the
                                                        // payment amount, even when TotalAmount came from
                                                        // settings.
                                                        objQBDOrderTransactionResponse.QBDTrasactionTotal = UnifyDTO.UtilityFunctions.ToDouble((Subtotal + SalesTaxTotal).ToString("#.00"));
                                                        if (paymentret.RefNumber != null)
                                                        {
                                                            objQBDOrderTransactionResponse.QBDTransactionMessage = objQBDOrderTransactionResponse.QBDTransactionMessage + ". Payment # " + paymentret.RefNumber.GetValue() + " created.";
                                                        }
                                                        else
                                                        {
                                                            objQBDOrderTransactionResponse.QBDTransactionMessage = objQBDOrderTransactionResponse.QBDTransactionMessage + ". Payment created for invoice successfully.";
                                                        }
                                                    }
                                                }
                                                catch (Exception)
                                                {
                                                    // A Detail that cannot be read as a payment keeps
                                                    // the invoice result and only appends the reply's
                                                    // status message.
                                                    objQBDOrderTransactionResponse.QBDTransactionMessage = objQBDOrderTransactionResponse.QBDTransactionMessage + ". Error while parse payment response. Error:" + paymentResponse.StatusMessage;
                                                }
                                            }
                                            else
                                            {
                                                // A nonzero payment status also leaves IsSynced
                                                // true; only the message records the failure.
                                                objQBDOrderTransactionResponse.QBDTransactionMessage = objQBDOrderTransactionResponse.QBDTransactionMessage + ". Error while creating payment. Error:" + paymentResponse.StatusMessage;
                                            }
                                        }
                                        #endregion "APPEND"
                                        requestMsgSet.ClearRequests();
                                    }
                                    catch (Exception ex)
                                    {
                                        // Failures while building or sending the payment are
                                        // logged and appended to the message; the invoice result
                                        // itself is kept.
                                        m_Logger.Exception(ex, true);
                                        objQBDOrderTransactionResponse.QBDTransactionMessage = objQBDOrderTransactionResponse.QBDTransactionMessage + ". Error while process payment. Error:" + ex.Message;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // A nonzero InvoiceAddRs status yields an unsynced result carrying the
                        // status message from QuickBooks.
                        objQBDOrderTransactionResponse.OrderID = Orderid;
                        objQBDOrderTransactionResponse.ConsolidateType = ConsolidateType;
                        objQBDOrderTransactionResponse.IsSynced = false;
                        objQBDOrderTransactionResponse.QBDTransactionType = "Invoice";
                        objQBDOrderTransactionResponse.QBDTransactionMessage = QBstatusmessage;
                        objQBDOrderTransactionResponse.OrderSyncType = OrdersyncType;
                    }
                }
            }
            catch (Exception ex)
            {
                // LoadXml reports a missing root element when response has no XML root, for
                // instance an empty string. That case gets a try-again message and is not logged;
                // other errors are logged and their message reported.
                if (ex.Message.ToUpper().Contains("ROOT ELEMENT"))
                {
                    objQBDOrderTransactionResponse.QBDTransactionMessage = "There was some problem at time of post Invoice. Please try again.";
                }
                else
                {
                    m_Logger.Exception(ex, true);
                    objQBDOrderTransactionResponse.QBDTransactionMessage = ex.Message;
                }
                // Whatever the error, the result gets the order's identifiers and IsSynced false,
                // replacing any success flag set before the throw.
                objQBDOrderTransactionResponse.OrderID = Orderid;
                objQBDOrderTransactionResponse.ConsolidateType = ConsolidateType;
                objQBDOrderTransactionResponse.IsSynced = false;
                objQBDOrderTransactionResponse.QBDTransactionType = "Invoice";
                objQBDOrderTransactionResponse.OrderSyncType = OrdersyncType;
            }
            return objQBDOrderTransactionResponse;
        }

        #endregion "OrderTransactionResponse"
    }
}
