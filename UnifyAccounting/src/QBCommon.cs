/*
 * Connects to a QuickBooks desktop company file through the QBFC session manager, reports whether
 * the connection works along with the company's settings, and picks the qbXML message-set version
 * used for later requests. CheckConnection opens a session via ConnectToQuickBooks, gets a request
 * set from GetLatestMessageSetRequestInterface, sends host, preferences and company queries in one
 * batch, reads the three responses by position into an ArrayList, and always disconnects in its
 * finally block. ConnectToQuickBooks returns null on failure and leaves a readable reason in the
 * connectionmsg field, which CheckConnection reports and then clears. Each country-specific
 * builder asks the host for its highest supported version and maps it to a message-set version. As
 * side effects the builders update the IsItration, IS_Currency and IS_InventorySite flags and, for
 * Australia and the US, dbSupportedVersion, so these fields carry over from earlier sessions on
 * the same instance.
 */
using Interop.QBFC16;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using UnifyDTO;
using UnifyDTO.Common;
using UnifyDTO.Request;
using UnifyUtility.Logging;
using static UnifyUtility.Enums;

namespace UnifyAccounting
{
    partial class QBCommon : IAccounting
    {
        #region private vaiables
        /// <summary>
        /// Starts false and is set true only by the Canada and US builders when the host version is
        /// 10 or higher and the edition matches; nothing shown sets it back to false.
        /// </summary>
        private bool IS_InventorySite = false;
        private Interop.QBXMLRP2.RequestProcessor2 rp;
        private DataTable dtQBCustomers;
        /// <summary>
        /// Starts true and is cleared by the Canada, US and UK builders when the host version is 5
        /// or lower.
        /// </summary>
        private bool IsItration = true;
        /// <summary>
        /// Starts true; the Australia builder clears it every time, and the other builders clear it
        /// when the host version is 9 or lower.
        /// </summary>
        private bool IS_Currency = true;

        private string ticket = "";
        /// <summary>
        /// Holds the last connection failure reason. ConnectToQuickBooks and CheckConnection's
        /// catch block write it. CheckConnection reads and empties it only on the path where the
        /// returned session is null.
        /// </summary>
        private string connectionmsg = "";
        /// <summary>
        /// A composite format string with two placeholders, {0} and {1}, that ends with a label and
        /// no message text after it.
        /// </summary>
        private string strErrorMessage = "Error While {0} {1} in QuickBooks. Error Message :";
        /// <summary>
        /// Used as the fallback reason when the session is null and connectionmsg is empty.
        /// </summary>
        private string strErrorConnecttoQB = "Error While Connecting to QuickBooks. Please check connection.";
        private string groupadjustmentitemname = "Sales Adjustment";
        private bool IsRunFirsttime = true;

        /// <summary>
        /// Built once per instance from the application base directory; the backslashes make it a
        /// Windows-style path.
        /// </summary>
        private string Customer_Csv_fileName_path = AppDomain.CurrentDomain.BaseDirectory + "\\XML\\QBDCustomers.CSV";

        #endregion
        /// <summary>
        /// Constructor
        /// </summary>
        public QBCommon()
        {
            string sMethodName = this.GetType().Name;
        }

        /// <summary>
        /// Sends only the exception to the logger, passing true as the second argument, the same
        /// value every exception log in this file passes.
        /// </summary>
        protected void LogErrorMessage(Exception ccsEx, string msg)
        {
            m_Logger.Exception(ccsEx, true);
        }

        public void Debug(string msg)
        {
            m_Logger.Debug(msg);
        }
        public void Info(string msg)
        {
            m_Logger.Info(msg);
        }

        /// <summary>
        /// Fatal messages are written at the logger's Error level.
        /// </summary>
        public void Fatal(string msg)
        {
            m_Logger.Error(msg);
        }

        //check connection
        #region CheckConnection
        public override ArrayList CheckConnection(AccountingSoftwareDTO objAccountingSoftwareDTO)
        {

            // The result is positional, so callers depend on the order of entries. On success it
            // holds true, the success text, the host product name when the first response is a
            // host reply, two booleans for the default item sales tax and for inventory use, and a
            // CompanyDetails. A failed section is simply left out, which shifts the positions of
            // any later entries. On failure it holds false and a reason string.
            ArrayList arrEcheck = new ArrayList();
            // The finally block passes whatever this variable holds to DisconnectFromQuickBooks,
            // and that includes null when ConnectToQuickBooks failed.
            QBSessionManager sessionManager = new QBSessionManager();
            // Values taken from the host and preferences responses. They are copied into
            // CompanyDetails once the company response is read, and they stay empty or false when
            // their response is skipped.
            string Nation = "";
            string strSalesTaxFrequency = "";
            bool haveMultiCurrency = false;
            string strCurrency = "";

            try
            {
                // A null result means the connection failed and connectionmsg explains why; the
                // else branch below reports that reason.
                sessionManager = ConnectToQuickBooks(objAccountingSoftwareDTO);
                //Open connection and begin session
                if (sessionManager != null)
                {
                    arrEcheck.Add(true);
                    arrEcheck.Add("Successfully connected to QuickBooks.");
                    IMsgSetRequest requestMsgSet = null;
                    requestMsgSet = GetLatestMessageSetRequestInterface(sessionManager, objAccountingSoftwareDTO.BaseVersion);
                    // With roeContinue, a failing query does not stop the ones after it, so the
                    // three responses stay at positions 0, 1 and 2 in the order they were
                    // appended.
                    requestMsgSet.Attributes.OnError = ENRqOnError.roeContinue;
                    // The order of these three appends fixes the GetAt(0), GetAt(1) and GetAt(2)
                    // reads below; reordering them breaks every cast.
                    requestMsgSet.AppendHostQueryRq();
                    requestMsgSet.AppendPreferencesQueryRq();
                    requestMsgSet.AppendCompanyQueryRq();
                    //Send request and get the response
                    IMsgSetResponse responseMsgSetIes = sessionManager.DoRequests(requestMsgSet);
                    IResponseList oResponseList = null;
                    oResponseList = responseMsgSetIes.ResponseList;
                    IResponse oResponse = null;
                    oResponse = oResponseList.GetAt(0);
                    // The response type is checked before Detail is cast to IHostRet. If the check
                    // fails, no product name is added and the entries after it move up one
                    // position.
                    if (oResponse.Type.GetValue() == (short)ENResponseType.rtHostQueryRs)
                    {
                        IHostRet oHostRet = null;
                        oHostRet = (IHostRet)oResponse.Detail;
                        arrEcheck.Add(oHostRet.ProductName.GetValue());
                        if (oHostRet.Country != null)
                        {
                            Nation = oHostRet.Country.GetValue();
                        }
                    }
                    // A failure while reading preferences is logged and skipped, so the two
                    // booleans may be missing from the result, while the company section still
                    // runs.
                    try
                    {
                        oResponse = oResponseList.GetAt(1);
                        if (oResponse.Type.GetValue() == (short)ENResponseType.rtPreferencesQueryRs)
                        {
                            IPreferencesRet oPreferencesRet = null;
                            oPreferencesRet = (IPreferencesRet)oResponse.Detail;
                            // Each link in the chain is null-checked before GetValue. The result
                            // is true only when a default item sales tax exists and its full name
                            // is non-empty.
                            if ((oPreferencesRet.SalesTaxPreferences != null) && (oPreferencesRet.SalesTaxPreferences.DefaultItemSalesTaxRef != null) && (oPreferencesRet.SalesTaxPreferences.DefaultItemSalesTaxRef.FullName != null) && (oPreferencesRet.SalesTaxPreferences.DefaultItemSalesTaxRef.FullName.GetValue() != ""))
                            {
                                arrEcheck.Add(true);
                            }
                            else
                            {
                                arrEcheck.Add(false);
                            }

                            // True only when the inventory preference is present and switched on;
                            // an absent preference counts as false.
                            if ((oPreferencesRet.PurchasesAndVendorsPreferences != null) && (oPreferencesRet.PurchasesAndVendorsPreferences.IsUsingInventory != null) && (oPreferencesRet.PurchasesAndVendorsPreferences.IsUsingInventory.GetValue() == true))
                            {
                                arrEcheck.Add(true);
                            }
                            else
                            {
                                arrEcheck.Add(false);
                            }
                            // Multi-currency counts as on only when the flag is true and a home
                            // currency reference with a full name exists.
                            if ((oPreferencesRet.MultiCurrencyPreferences != null) && (oPreferencesRet.MultiCurrencyPreferences.IsMultiCurrencyOn != null) && (oPreferencesRet.MultiCurrencyPreferences.IsMultiCurrencyOn.GetValue() == true) && (oPreferencesRet.MultiCurrencyPreferences.HomeCurrencyRef != null) && (oPreferencesRet.MultiCurrencyPreferences.HomeCurrencyRef.FullName != null))
                            {
                                haveMultiCurrency = true;
                                // Reuses the same session and request set to look up the home
                                // currency by its ListID. Data is taken as the currency text only
                                // when StatusCode is 0; otherwise strCurrency stays empty.
                                ResponseStatusDTO response = DownloadCurrencyByListId(sessionManager, requestMsgSet, oPreferencesRet.MultiCurrencyPreferences.HomeCurrencyRef.ListID.GetValue(),objAccountingSoftwareDTO.BaseVersion);
                                if(response.StatusCode==0){
                                    strCurrency = (string)response.Data;
                                }
                            }
                            // Annual, quarterly and monthly map to text; any other PaySalesTax
                            // value leaves the frequency empty.
                            if ((oPreferencesRet.SalesTaxPreferences != null) && (oPreferencesRet.SalesTaxPreferences.PaySalesTax != null))
                            {
                                if (oPreferencesRet.SalesTaxPreferences.PaySalesTax.GetValue() == ENPaySalesTax.pstAnnually)
                                {
                                    strSalesTaxFrequency = "Annually";
                                }
                                else if (oPreferencesRet.SalesTaxPreferences.PaySalesTax.GetValue() == ENPaySalesTax.pstQuarterly)
                                {
                                    strSalesTaxFrequency = "Quarterly";
                                }
                                else if (oPreferencesRet.SalesTaxPreferences.PaySalesTax.GetValue() == ENPaySalesTax.pstMonthly)
                                {
                                    strSalesTaxFrequency = "Monthly";
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        m_Logger.Exception(ex, true);
                    }
                    // Any exception while building company details is swallowed, and the
                    // CompanyDetails entry is then not added to the list.
                    try
                    {
                        // Currency and tax frequency are set before the company response is read,
                        // so they reach the caller even when that response is not a company reply.
                        CompanyDetails cd = new CompanyDetails();
                        if (haveMultiCurrency)
                        {
                            cd.IsMulticurrencyON = true;
                            cd.HomeCurrency = strCurrency;
                        }
                        else
                        {
                            cd.IsMulticurrencyON = false;
                        }
                        cd.SalesTaxFrequency = strSalesTaxFrequency;

                        // Reads the third response, which belongs to the company query appended
                        // last.
                        oResponse = oResponseList.GetAt(2);
                        if (oResponse.Type.GetValue() == (short)ENResponseType.rtCompanyQueryRs)
                        {
                            // Country comes from the host response and is recorded only when the
                            // company reply is present.
                            cd.Country = Nation;
                            ICompanyRet oCompanyRet = null;
                            oCompanyRet = (ICompanyRet)oResponse.Detail;
                            // Each field is copied only when QuickBooks returned it; otherwise the
                            // CompanyDetails default remains.
                            if (oCompanyRet.IsSampleCompany != null)
                            {
                                cd.IsSampleCompany = oCompanyRet.IsSampleCompany.GetValue();
                            }
                            if (oCompanyRet.CompanyName != null)
                            {
                                cd.CompanyName = oCompanyRet.CompanyName.GetValue();
                            }
                            if (oCompanyRet.LegalCompanyName != null)
                            {
                                cd.LegalCompanyName = oCompanyRet.LegalCompanyName.GetValue();
                            }
                            if (oCompanyRet.Address != null)
                            {
                                // An Address object is created only when QuickBooks returned an
                                // address, so cd.Address stays null otherwise.
                                cd.Address = new UnifyDTO.Request.Address();
                                if (oCompanyRet.Address.Addr1 != null)
                                {
                                    cd.Address.Addr1 = oCompanyRet.Address.Addr1.GetValue();
                                }
                                if (oCompanyRet.Address.Addr2 != null)
                                {
                                    cd.Address.Addr2 = oCompanyRet.Address.Addr2.GetValue();
                                }
                                if (oCompanyRet.Address.Addr3 != null)
                                {
                                    cd.Address.Addr3 = oCompanyRet.Address.Addr3.GetValue();
                                }
                                if (oCompanyRet.Address.Addr4 != null)
                                {
                                    cd.Address.Addr4 = oCompanyRet.Address.Addr4.GetValue();
                                }
                                if (oCompanyRet.Address.Addr5 != null)
                                {
                                    cd.Address.Addr5 = oCompanyRet.Address.Addr5.GetValue();
                                }
                                if (oCompanyRet.Address.City != null)
                                {
                                    cd.Address.City = oCompanyRet.Address.City.GetValue();
                                }
                                if (oCompanyRet.Address.Country != null)
                                {
                                    cd.Address.Country = oCompanyRet.Address.Country.GetValue();
                                }
                                if (oCompanyRet.Address.PostalCode != null)
                                {
                                    cd.Address.PostalCode = oCompanyRet.Address.PostalCode.GetValue();
                                }
                                if (oCompanyRet.Address.State != null)
                                {
                                    cd.Address.State = oCompanyRet.Address.State.GetValue();
                                }
                            }
                            if (oCompanyRet.CompanyAddressForCustomer != null)
                            {
                                // Same pattern as the main address: this is null unless the
                                // customer-facing address was returned, and each line is copied
                                // only when present.
                                cd.CompanyAddressForCustomer = new UnifyDTO.Request.Address();
                                if (oCompanyRet.CompanyAddressForCustomer.Addr1 != null)
                                {
                                    cd.CompanyAddressForCustomer.Addr1 = oCompanyRet.CompanyAddressForCustomer.Addr1.GetValue();
                                }
                                if (oCompanyRet.CompanyAddressForCustomer.Addr2 != null)
                                {
                                    cd.CompanyAddressForCustomer.Addr2 = oCompanyRet.CompanyAddressForCustomer.Addr2.GetValue();
                                }
                                if (oCompanyRet.CompanyAddressForCustomer.Addr3 != null)
                                {
                                    cd.CompanyAddressForCustomer.Addr3 = oCompanyRet.CompanyAddressForCustomer.Addr3.GetValue();
                                }
                                if (oCompanyRet.CompanyAddressForCustomer.Addr4 != null)
                                {
                                    cd.CompanyAddressForCustomer.Addr4 = oCompanyRet.CompanyAddressForCustomer.Addr4.GetValue();
                                }
                                if (oCompanyRet.CompanyAddressForCustomer.Addr5 != null)
                                {
                                    cd.CompanyAddressForCustomer.Addr5 = oCompanyRet.CompanyAddressForCustomer.Addr5.GetValue();
                                }
                                if (oCompanyRet.CompanyAddressForCustomer.City != null)
                                {
                                    cd.CompanyAddressForCustomer.City = oCompanyRet.CompanyAddressForCustomer.City.GetValue();
                                }
                                if (oCompanyRet.CompanyAddressForCustomer.Country != null)
                                {
                                    cd.CompanyAddressForCustomer.Country = oCompanyRet.CompanyAddressForCustomer.Country.GetValue();
                                }
                                if (oCompanyRet.CompanyAddressForCustomer.PostalCode != null)
                                {
                                    cd.CompanyAddressForCustomer.PostalCode = oCompanyRet.CompanyAddressForCustomer.PostalCode.GetValue();
                                }
                                if (oCompanyRet.CompanyAddressForCustomer.State != null)
                                {
                                    cd.CompanyAddressForCustomer.State = oCompanyRet.CompanyAddressForCustomer.State.GetValue();
                                }
                            }
                            if (oCompanyRet.CompanyName != null)
                            {
                                cd.CompanyName = oCompanyRet.CompanyName.GetValue();
                            }
                            if (oCompanyRet.CompanyWebSite != null)
                            {
                                cd.CompanyWebSite = oCompanyRet.CompanyWebSite.GetValue();
                            }
                            if (oCompanyRet.Email != null)
                            {
                                cd.Email = oCompanyRet.Email.GetValue();
                            }
                            if (oCompanyRet.FirstMonthFiscalYear != null)
                            {
                                // The fiscal-month value is turned into text through
                                // UtilityFunctions.ToStr before it is stored.
                                cd.FirstMonthFiscalYear = UtilityFunctions.ToStr(oCompanyRet.FirstMonthFiscalYear.GetValue());
                            }
                            if (oCompanyRet.FirstMonthIncomeTaxYear != null)
                            {
                                cd.FirstMonthIncomeTaxYear = UtilityFunctions.ToStr(oCompanyRet.FirstMonthIncomeTaxYear.GetValue());
                            }
                            if (oCompanyRet.LegalCompanyName != null)
                            {
                                cd.LegalCompanyName = oCompanyRet.LegalCompanyName.GetValue();
                            }
                            if (oCompanyRet.Phone != null)
                            {
                                cd.Phone = oCompanyRet.Phone.GetValue();
                            }
                            // Builds one QBservices entry for each subscribed service. The list is
                            // created only when at least one service exists, so otherwise it stays
                            // unset.
                            if (oCompanyRet.SubscribedServices != null && oCompanyRet.SubscribedServices.ServiceList != null && oCompanyRet.SubscribedServices.ServiceList.Count > 0)
                            {
                                UnifyDTO.Request.QBservices QBservices = null;
                                cd.LstQBservices = new List<UnifyDTO.Request.QBservices>();
                                for (int i = 0; i < oCompanyRet.SubscribedServices.ServiceList.Count; i++)
                                {
                                    QBservices = new UnifyDTO.Request.QBservices();
                                    if (oCompanyRet.SubscribedServices.ServiceList.GetAt(i).Domain != null)
                                    {
                                        QBservices.Domain = oCompanyRet.SubscribedServices.ServiceList.GetAt(i).Domain.GetValue();
                                    }
                                    if (oCompanyRet.SubscribedServices.ServiceList.GetAt(i).Name != null)
                                    {
                                        QBservices.Name = oCompanyRet.SubscribedServices.ServiceList.GetAt(i).Name.GetValue();
                                    }
                                    if (oCompanyRet.SubscribedServices.ServiceList.GetAt(i).ServiceStatus != null)
                                    {
                                        // The service status is stored as the text from
                                        // GetAsString rather than as the enum value.
                                        QBservices.Status = oCompanyRet.SubscribedServices.ServiceList.GetAt(i).ServiceStatus.GetAsString();
                                    }
                                    cd.LstQBservices.Add(QBservices);
                                }
                            }
                        }
                        // Added whether or not the third response matched, so it may carry only
                        // the currency and tax frequency.
                        arrEcheck.Add(cd);
                    }
                    catch (Exception)
                    {

                    }
                }
                else
                {
                    // Failure result: false, then either the stored reason or the generic message.
                    // The stored reason is emptied so a later call does not report it again.
                    arrEcheck.Add(false);
                    if (connectionmsg != "")
                    {
                        arrEcheck.Add(connectionmsg);
                        connectionmsg = "";
                    }
                    else
                    {
                        arrEcheck.Add(strErrorConnecttoQB);
                    }
                }
            }
            catch (Exception ex)
            {
                // Known failures are recognised by searching the upper-cased message text. Each
                // one is mapped to the text of a ShowMsgComeFromUDE value, which is also stored in
                // connectionmsg.
                if (ex.Message.ToUpper().Contains("A MODAL DIALOG BOX"))
                {
                    connectionmsg = ShowMsgComeFromUDE.QUICKBOOKS_CONNECTION_ERROR_MODAL_BOX.ToString();
                    arrEcheck.Add(false);
                    arrEcheck.Add("Connection to QuickBooks failed! Please try again. Possible Reason:" + connectionmsg.ToString());
                }
                else if (ex.Message.ToUpper().Contains("THIS APPLICATION IS NOT ALLOWED TO LOG INTO THIS QUICKBOOKS COMPANY DATA FILE AUTOMATICALLY"))
                {
                    connectionmsg = ShowMsgComeFromUDE.QUICKBOOKS_CONNECTION_ERROR_DUE_PERMISSION_FOR_AUTOLOGIN.ToString();
                    arrEcheck.Add(false);
                    arrEcheck.Add("Connection to QuickBooks failed! Please try again. Possible Reason:" + connectionmsg.ToString());
                }
                else if (ex.Message.ToUpper().Contains("COULD NOT START QUICKBOOKS") || ex.Message.ToUpper().Contains("QBSDKLOG.TXT") || ex.Message.ToUpper().Contains("THE RPC SERVER IS UNAVAILABLE"))
                {
                    connectionmsg = ShowMsgComeFromUDE.QUICKBOOKS_CONNECTION_ERROR.ToString();
                    arrEcheck.Add(false);
                    arrEcheck.Add("Connection to QuickBooks failed! Please try again. Possible Reason:" + connectionmsg.ToString());
                }
                else
                {
                    // For unrecognised failures the inner exception's message is preferred over
                    // the outer one.
                    if (ex.InnerException != null && ex.InnerException.Message != null)
                    {
                        connectionmsg = ex.InnerException.Message;
                    }
                    else
                    {
                        connectionmsg = ex.Message;
                    }
                    m_Logger.Exception(ex, true);
                    arrEcheck.Add(false);
                    arrEcheck.Add("Connection to QuickBooks failed! Please try again. Possible Reason:" + connectionmsg.ToString());
                    // Only an exception whose type name upper-cases to COMEXCEPTION reaches the
                    // caller. The list built so far is then not returned, although the finally
                    // block still disconnects.
                    if (ex.GetType().Name.ToUpper() == "COMEXCEPTION")
                    {
                        throw ex;
                    }
                }
            }
            finally
            {
                // Runs on every path, including the rethrow, so the session is ended whether the
                // checks succeeded or not.
                DisconnectFromQuickBooks(sessionManager);
                sessionManager = null;
            }
            return arrEcheck;                
        }
        #endregion

        /// <summary>
        /// Returns an open session with a begun session on the company file, or null with
        /// connectionmsg set. The Australia edition opens with OpenConnection and no connection
        /// type; every other edition uses OpenConnection2 with a type parsed from the DTO.
        /// </summary>
        public QBSessionManager ConnectToQuickBooks(AccountingSoftwareDTO objAccountingSoftwareDTO)
        {
            Boolean sessionBegun = false;
            QBSessionManager sessionManager = null;
            try
            {
                sessionManager = new QBSessionManager();
                //Open connection and begin session
                if (objAccountingSoftwareDTO.BaseVersion == Convert.ToInt32(AccountingSoftwareVersions.Australia))
                {
                    sessionManager.OpenConnection("", app_ID);
                }
                else
                {
                    // The DTO value is converted to text and parsed by name into ENConnectionType.
                    // Text that matches no member throws and ends up in the general failure
                    // branch.
                    sessionManager.OpenConnection2("", app_ID,
                                              (ENConnectionType)Enum.Parse(typeof(ENConnectionType),
                                                                           objAccountingSoftwareDTO.
                                                                               ENConnectionType.ToString()));
                }
                // The open mode is parsed from CompanyFileMode's text. Enum.Parse accepts either a
                // member name or a numeric string here.
                sessionManager.BeginSession(objAccountingSoftwareDTO.CompanyFileName,
                                            (ENOpenMode)Enum.Parse(typeof(ENOpenMode),
                                                                   objAccountingSoftwareDTO.CompanyFileMode.ToString()));
                // Set only after BeginSession succeeds, so the failure branches know whether
                // EndSession is needed.
                sessionBegun = true;

                // supportFlag starts at 0, and 0 / 1 stays 0, so when AuthFlag is set PutAuthFlags
                // is always called with 0.
                if (objAccountingSoftwareDTO.AuthFlag == true)
                {
                    int supportFlag = 0;
                    supportFlag = UnifyDTO.UtilityFunctions.ToInt(supportFlag / 1);
                    sessionManager.QBAuthPreferences.PutAuthFlags(supportFlag);
                }


            }
            catch (Exception ex)
            {
                // Compared against this exact message text. On a match, the session is retried in
                // the other mode rather than failing.
                if (ex.Message == "The QuickBooks company data file is currently open in a mode other than the one specified by your application.")
                {
                    try
                    {
                        // When the requested mode value was 0 the retry uses multi-user; any other
                        // value retries single-user. If the retry succeeds, the manager is
                        // returned and connectionmsg is left unchanged.
                        if (objAccountingSoftwareDTO.CompanyFileMode == 0)
                        {
                            sessionManager.BeginSession(objAccountingSoftwareDTO.CompanyFileName, ENOpenMode.omMultiUser);
                            sessionBegun = true;
                        }
                        else
                        {
                            sessionManager.BeginSession(objAccountingSoftwareDTO.CompanyFileName, ENOpenMode.omSingleUser);
                            sessionBegun = true;
                        }
                    }
                    catch (Exception ex1)
                    {
                        // The inner exception's message is preferred over the outer one as the
                        // reason for a failed retry.
                        if (ex1.InnerException != null && ex1.InnerException.Message != null)
                        {
                            connectionmsg = ex1.InnerException.Message;
                        }
                        else
                        {
                            connectionmsg = ex1.Message;
                        }
                        m_Logger.Exception(ex1, true);
                        // Ends the session if one was begun and closes the connection before returning null.
                        if (sessionBegun)
                        {
                            sessionManager.EndSession();
                        }
                        sessionManager.CloseConnection();
                        sessionManager = null;
                    }
                }
                else if (ex.Message.ToUpper().Contains("A MODAL DIALOG BOX"))
                {
                    connectionmsg = ShowMsgComeFromUDE.QUICKBOOKS_CONNECTION_ERROR_MODAL_BOX.ToString();
                    sessionManager.CloseConnection();
                    sessionManager = null;
                }
                else if (ex.Message.ToUpper().Contains("THIS APPLICATION IS NOT ALLOWED TO LOG INTO THIS QUICKBOOKS COMPANY DATA FILE AUTOMATICALLY"))
                {
                    connectionmsg = ShowMsgComeFromUDE.QUICKBOOKS_CONNECTION_ERROR_DUE_PERMISSION_FOR_AUTOLOGIN.ToString();
                    sessionManager.CloseConnection();
                    sessionManager = null;
                }
                else if (ex.Message.ToUpper().Contains("COULD NOT START QUICKBOOKS") || ex.Message.ToUpper().Contains("QBSDKLOG.TXT") || ex.Message.ToUpper().Contains("THE RPC SERVER IS UNAVAILABLE"))
                {
                    connectionmsg = ShowMsgComeFromUDE.QUICKBOOKS_CONNECTION_ERROR.ToString();
                    sessionManager.CloseConnection();
                    sessionManager = null;
                }
                else
                {
                    // For any other failure the inner exception's message is preferred as the
                    // reason.
                    if (ex.InnerException != null && ex.InnerException.Message != null)
                    {
                        connectionmsg = ex.InnerException.Message;
                    }
                    else
                    {
                        connectionmsg = ex.Message;
                    }
                    m_Logger.Exception(ex, true);
                    // The exception may come after BeginSession succeeded, for example from
                    // PutAuthFlags, so the session is ended before the connection is closed.
                    if (sessionBegun)
                    {
                        sessionManager.EndSession();
                    }
                    sessionManager.CloseConnection();
                    sessionManager = null;
                }
            }
            // Null here means the caller must read connectionmsg for the reason.
            return sessionManager;
        }
        ///Get the Current supported QBFC Message Set request Interface

        public IMsgSetRequest GetLatestMessageSetRequestInterface(QBSessionManager sessionManager, int accoutingSoftware)
        {
            // Dispatches on the edition value. Any value other than Australia, Canada or United
            // Kingdom, including the USA value, goes to the US builder, which receives the edition
            // so it can decide IS_InventorySite.
            IMsgSetRequest msgSetRequestIestORawRFC;
            if (accoutingSoftware == Convert.ToInt32(AccountingSoftwareVersions.Australia))
            {
                msgSetRequestIestORawRFC = GetLatestMessageSetRequestInterfaceAustralia(sessionManager);
            }
            else if (accoutingSoftware == Convert.ToInt32(AccountingSoftwareVersions.Canada))
            {
                msgSetRequestIestORawRFC = GetLatestMessageSetRequestInterfaceCanada(sessionManager, accoutingSoftware);
            }
            else if (accoutingSoftware == Convert.ToInt32(AccountingSoftwareVersions.UnitedKingdom))
            {
                msgSetRequestIestORawRFC = GetLatestMessageSetRequestInterfaceUK(sessionManager);
            }
            else
            {
                msgSetRequestIestORawRFC = GetLatestMessageSetRequestInterfaceUS(sessionManager, accoutingSoftware);
            }
            return msgSetRequestIestORawRFC;
        }

        /// <summary> 
        /// Get the Current supported QBFC Message Set request Interface
        /// </summary> 
        private IMsgSetRequest GetLatestMessageSetRequestInterfaceAustralia(QBSessionManager SessionManager)
        {
            //Variable Declaration
            IMsgSetRequest msgSetRequestIesOrHaw = null;
            // This country code is passed to every CreateMsgSetRequest call in this method.
            string strCountry = "AU";
            string strLatestVersion = null;

            // The host's highest version comes from a dedicated Australian probe and is turned
            // into text for the exact-match checks below.
            strLatestVersion = UtilityFunctions.ToStr(QBFCLatestVersionAustralia(SessionManager));

            var xmlversions = SessionManager.QBXMLVersionsForSession;

            // Cleared on every Australian request, whatever version the host reports.
            IS_Currency = false;

            // Only the exact texts "12" and "10" select versions 12.1 and 8.1. Any other value of
            // 7 or more falls to 6.1. For example, a host reporting 11 fails both exact checks,
            // passes the test for 7 or more, and gets request version 6.1 with dbSupportedVersion
            // 6.
            if (strLatestVersion == "12")
            {
                dbSupportedVersion = 12;
                msgSetRequestIesOrHaw = SessionManager.CreateMsgSetRequest(strCountry, 12, 1);
            }
            else if (strLatestVersion == "10")
            {
                dbSupportedVersion = 8;
                msgSetRequestIesOrHaw = SessionManager.CreateMsgSetRequest(strCountry, 8, 1);
            }
            else if (UtilityFunctions.ToDouble(strLatestVersion) >= 7)
            {
                dbSupportedVersion = 6;
                msgSetRequestIesOrHaw = SessionManager.CreateMsgSetRequest(strCountry, 6, 1);
            }
            else if (UtilityFunctions.ToDouble(strLatestVersion) >= 6.1)
            {
                dbSupportedVersion = 6;
                msgSetRequestIesOrHaw = SessionManager.CreateMsgSetRequest(strCountry, 6, 1);
            }
            else if (UtilityFunctions.ToDouble(strLatestVersion) >= 6)
            {
                dbSupportedVersion = 6;
                msgSetRequestIesOrHaw = SessionManager.CreateMsgSetRequest(strCountry, 6, 0);
            }
            else if (UtilityFunctions.ToDouble(strLatestVersion) >= 5)
            {
                dbSupportedVersion = 5;
                msgSetRequestIesOrHaw = SessionManager.CreateMsgSetRequest(strCountry, 5, 0);
            }
            else if (UtilityFunctions.ToDouble(strLatestVersion) >= 4)
            {
                dbSupportedVersion = 4;
                msgSetRequestIesOrHaw = SessionManager.CreateMsgSetRequest(strCountry, 4, 0);
            }
            else if (UtilityFunctions.ToDouble(strLatestVersion) >= 3)
            {
                dbSupportedVersion = 3;
                msgSetRequestIesOrHaw = SessionManager.CreateMsgSetRequest(strCountry, 3, 0);
            }
            else if (UtilityFunctions.ToDouble(strLatestVersion) >= 2)
            {
                dbSupportedVersion = 2;
                msgSetRequestIesOrHaw = SessionManager.CreateMsgSetRequest(strCountry, 2, 0);
            }
            else if (strLatestVersion == "1.1")
            {
                dbSupportedVersion = 1;
                msgSetRequestIesOrHaw = SessionManager.CreateMsgSetRequest(strCountry, 1, 1);
            }
            else
            {
                dbSupportedVersion = 1;
                msgSetRequestIesOrHaw = SessionManager.CreateMsgSetRequest(strCountry, 1, 0);
            }
            return msgSetRequestIesOrHaw;
        }

        //////////////////////////

        private IMsgSetRequest GetLatestMessageSetRequestInterfaceCanada(QBSessionManager SessionManager, int accoutingSoftware)
        {
            //Variable Declaration
            IMsgSetRequest msgSetRequestIesOrHaw = null;
            string strCountry = "CA";
            string strLatestVersion = "0";

            // The host's highest version, converted to text so it can be parsed as a whole number
            // below.
            strLatestVersion = UtilityFunctions.ToStr(QBFCLatestVersion(SessionManager));
            try
            {
                int version = 0;
                // Convert.ToInt16 throws on text with a fraction, such as "7.5". The exception is
                // logged and all three flags keep their previous values, while the request version
                // is still chosen below.
                version = Convert.ToInt16(strLatestVersion.ToString());
                // Each condition reduces to a single comparison: 5 or lower clears IsItration, 9
                // or lower clears IS_Currency, and 10 or higher on the Canada edition sets
                // IS_InventorySite.
                if ((version == 5) | (version <= 5))
                {
                    IsItration = false;
                }
                if ((version == 9) | (version <= 9))
                {
                    IS_Currency = false;
                }
                if (((version == 10) | (version >= 10)) && (accoutingSoftware == Convert.ToInt32(AccountingSoftwareVersions.Canada)))
                {
                    IS_InventorySite = true;
                }
            }
            catch (Exception ex)
            {
                m_Logger.Exception(ex, true);
            }

            // Mapping: 12 or higher gives 12.0, 10 to below 12 gives 8.0, and 7 to below 10 gives
            // 7.0. Lower values step down by whole numbers. For example, a host at 11 gets 8.0.
            // This builder does not update dbSupportedVersion.
            if (UtilityFunctions.ToDouble(strLatestVersion) >= 12 || UtilityFunctions.ToDouble(strLatestVersion) >= 12)
            {
                msgSetRequestIesOrHaw = SessionManager.CreateMsgSetRequest(strCountry, 12, 0);
            }
            else if (UtilityFunctions.ToDouble(strLatestVersion) >= 10 || UtilityFunctions.ToDouble(strLatestVersion) >= 10)
            {
                msgSetRequestIesOrHaw = SessionManager.CreateMsgSetRequest(strCountry, 8, 0);
            }
            else if (UtilityFunctions.ToDouble(strLatestVersion) >= 7 || UtilityFunctions.ToDouble(strLatestVersion) >= 7)
            {
                msgSetRequestIesOrHaw = SessionManager.CreateMsgSetRequest(strCountry, 7, 0);
            }
            else if (UtilityFunctions.ToDouble(strLatestVersion) >= 6 || UtilityFunctions.ToDouble(strLatestVersion) == 6)
            {
                msgSetRequestIesOrHaw = SessionManager.CreateMsgSetRequest(strCountry, 6, 0);
            }
            else if (UtilityFunctions.ToDouble(strLatestVersion) >= 5)
            {
                msgSetRequestIesOrHaw = SessionManager.CreateMsgSetRequest(strCountry, 5, 0);
            }
            else if (UtilityFunctions.ToDouble(strLatestVersion) >= 4)
            {
                msgSetRequestIesOrHaw = SessionManager.CreateMsgSetRequest(strCountry, 4, 0);
            }
            else if (UtilityFunctions.ToDouble(strLatestVersion) >= 3)
            {
                msgSetRequestIesOrHaw = SessionManager.CreateMsgSetRequest(strCountry, 3, 0);
            }
            else if (UtilityFunctions.ToDouble(strLatestVersion) >= 2)
            {
                msgSetRequestIesOrHaw = SessionManager.CreateMsgSetRequest(strCountry, 2, 0);
            }
            else if (UtilityFunctions.ToDouble(strLatestVersion) == 1.1)
            {
                msgSetRequestIesOrHaw = SessionManager.CreateMsgSetRequest(strCountry, 1, 1);
            }
            else
            {
                msgSetRequestIesOrHaw = SessionManager.CreateMsgSetRequest(strCountry, 1, 0);
            }
            return msgSetRequestIesOrHaw;
        }

        //////////////////////////


        private IMsgSetRequest GetLatestMessageSetRequestInterfaceUS(QBSessionManager SessionManager, int accoutingSoftware)
        {
            //Variable Declaration
            IMsgSetRequest msgSetRequestIesOrHaw = null;
            string strCountry = "US";
            double strLatestVersion = 0d;
            // Kept as a double, unlike the Canada builder, and converted to text only for the
            // TryParse below.
            strLatestVersion = QBFCLatestVersion(SessionManager);
            try
            {
                double version = 0d;
                // If the text does not parse, the flags are left as they were and only the version
                // mapping below runs.
                if (double.TryParse(strLatestVersion.ToString(),out version))
                {
                    if ((version == 5) | (version <= 5))
                    {
                        IsItration = false;
                    }
                    if ((version == 9) | (version <= 9))
                    {
                        IS_Currency = false;
                    }
                    // IS_InventorySite is set only when the caller passed the USA edition. Other
                    // editions routed here keep their previous value.
                    if (((version == 10) | (version >= 10)) && (accoutingSoftware == Convert.ToInt32(AccountingSoftwareVersions.USA)))
                    {
                        IS_InventorySite = true;
                    }
                }
            }
            catch (Exception ex)
            {
                m_Logger.Exception(ex, true);
            }
            // Mapping: 12, 11 and 10 map to themselves, 8 to below 10 gives 8.0, and 7 gives 7.0.
            // Lower values step down by whole numbers. For example, a host at 9.0 gets request
            // version 8.0 and dbSupportedVersion 8.
            if (UtilityFunctions.ToDouble(strLatestVersion) >= 12 | UtilityFunctions.ToDouble(strLatestVersion) >= 12)
            {
                dbSupportedVersion = 12;
                msgSetRequestIesOrHaw = SessionManager.CreateMsgSetRequest(strCountry, 12, 0);
            }
            else if (UtilityFunctions.ToDouble(strLatestVersion) >= 11 | UtilityFunctions.ToDouble(strLatestVersion) >= 11)
            {
                dbSupportedVersion = 11;
                msgSetRequestIesOrHaw = SessionManager.CreateMsgSetRequest(strCountry, 11, 0);
            }
            else if (UtilityFunctions.ToDouble(strLatestVersion) >= 10 | UtilityFunctions.ToDouble(strLatestVersion) >= 10)
            {
                dbSupportedVersion = 10;
                msgSetRequestIesOrHaw = SessionManager.CreateMsgSetRequest(strCountry, 10, 0);
            }
            else if (UtilityFunctions.ToDouble(strLatestVersion) >= 8 | UtilityFunctions.ToDouble(strLatestVersion) >= 8)
            {
                dbSupportedVersion = 8;
                msgSetRequestIesOrHaw = SessionManager.CreateMsgSetRequest(strCountry, 8, 0);
            }
            else if (UtilityFunctions.ToDouble(strLatestVersion) >= 7 | UtilityFunctions.ToDouble(strLatestVersion) >= 7)
            {
                dbSupportedVersion = 7;
                msgSetRequestIesOrHaw = SessionManager.CreateMsgSetRequest(strCountry, 7, 0);
            }
            else if (UtilityFunctions.ToDouble(strLatestVersion) >= 6 | UtilityFunctions.ToDouble(strLatestVersion) == 6)
            {
                dbSupportedVersion = 6;
                msgSetRequestIesOrHaw = SessionManager.CreateMsgSetRequest(strCountry, 6, 0);
            }
            else if (UtilityFunctions.ToDouble(strLatestVersion) >= 5)
            {
                dbSupportedVersion = 5;
                msgSetRequestIesOrHaw = SessionManager.CreateMsgSetRequest(strCountry, 5, 0);
            }
            else if (UtilityFunctions.ToDouble(strLatestVersion) >= 4)
            {
                dbSupportedVersion = 4;
                msgSetRequestIesOrHaw = SessionManager.CreateMsgSetRequest(strCountry, 4, 0);
            }
            else if (UtilityFunctions.ToDouble(strLatestVersion) >= 3)
            {
                dbSupportedVersion = 3;
                msgSetRequestIesOrHaw = SessionManager.CreateMsgSetRequest(strCountry, 3, 0);
            }
            else if (UtilityFunctions.ToDouble(strLatestVersion) >= 2)
            {
                dbSupportedVersion = 2;
                msgSetRequestIesOrHaw = SessionManager.CreateMsgSetRequest(strCountry, 2, 0);
            }
            else if (UtilityFunctions.ToDouble(strLatestVersion) == 1.1)
            {
                dbSupportedVersion = 1;
                msgSetRequestIesOrHaw = SessionManager.CreateMsgSetRequest(strCountry, 1, 1);
            }
            else
            {
                msgSetRequestIesOrHaw = SessionManager.CreateMsgSetRequest(strCountry, 1, 0);
            }
            return msgSetRequestIesOrHaw;
        }

        private IMsgSetRequest GetLatestMessageSetRequestInterfaceUK(QBSessionManager SessionManager)
        {
            //Variable Declaration
            IMsgSetRequest msgSetRequestIesOrHaw = null;
            string strCountry = "UK";
            double strLatestVersion = 0d;

            // Kept as a double and converted to a whole number through UtilityFunctions.ToInt for
            // the flag checks.
            strLatestVersion = QBFCLatestVersion(SessionManager);

            try
            {
                int version = 0;
                version = UtilityFunctions.ToInt(strLatestVersion);
                // 5 or lower clears IsItration and 9 or lower clears IS_Currency; the UK builder
                // never touches IS_InventorySite.
                if ((version == 5) | (version <= 5))
                {
                    IsItration = false;
                }
                if ((version == 9) | (version <= 9))
                {
                    IS_Currency = false;
                }
            }
            catch (Exception ex)
            {
                m_Logger.Exception(ex, true);
            }
            // Mapping: 12 or higher gives 11.0, 10 to below 12 gives 8.0, and 7 to below 10 gives
            // 7.0. Lower values step down by whole numbers. This builder does not update
            // dbSupportedVersion.
            if (UtilityFunctions.ToDouble(strLatestVersion) >= 12 | UtilityFunctions.ToDouble(strLatestVersion) >= 12)
            {
                // Set the message set request to the highest version supported by both the application and QB
                msgSetRequestIesOrHaw = SessionManager.CreateMsgSetRequest(strCountry, 11, 0);
            }
            else if (UtilityFunctions.ToDouble(strLatestVersion) >= 11 | UtilityFunctions.ToDouble(strLatestVersion) >= 11)
            {
                // Set the message set request to the highest version supported by both the application and QB
                msgSetRequestIesOrHaw = SessionManager.CreateMsgSetRequest(strCountry, 8, 0);
            }
            else if (UtilityFunctions.ToDouble(strLatestVersion) >= 10 | UtilityFunctions.ToDouble(strLatestVersion) >= 10)
            {
                // Set the message set request to the highest version supported by both the application and QB
                msgSetRequestIesOrHaw = SessionManager.CreateMsgSetRequest(strCountry, 8, 0);
            }
            else if (UtilityFunctions.ToDouble(strLatestVersion) >= 7 | UtilityFunctions.ToDouble(strLatestVersion) >= 7)
            {
                // Set the message set request to the highest version supported by both the application and QB
                msgSetRequestIesOrHaw = SessionManager.CreateMsgSetRequest(strCountry, 7, 0);
            }
            else if (UtilityFunctions.ToDouble(strLatestVersion) >= 6 | UtilityFunctions.ToDouble(strLatestVersion) == 6)
            {
                // Set the message set request to the highest version supported by both the application and QB
                msgSetRequestIesOrHaw = SessionManager.CreateMsgSetRequest(strCountry, 6, 0);
            }
            else if (UtilityFunctions.ToDouble(strLatestVersion) >= 5)
            {
                // Set the message set request to the highest version supported by both the application and QB
                msgSetRequestIesOrHaw = SessionManager.CreateMsgSetRequest(strCountry, 5, 0);
            }
            else if (UtilityFunctions.ToDouble(strLatestVersion) >= 4)
            {
                // Set the message set request to the highest version supported by both the application and QB
                msgSetRequestIesOrHaw = SessionManager.CreateMsgSetRequest(strCountry, 4, 0);
            }
            else if (UtilityFunctions.ToDouble(strLatestVersion) >= 3)
            {
                // Set the message set request to the highest version supported by both the application and QB
                msgSetRequestIesOrHaw = SessionManager.CreateMsgSetRequest(strCountry, 3, 0);
            }
            else if (UtilityFunctions.ToDouble(strLatestVersion) >= 2)
            {
                // Set the message set request to the highest version supported by both the application and QB
                msgSetRequestIesOrHaw = SessionManager.CreateMsgSetRequest(strCountry, 2, 0);
            }
            else if (UtilityFunctions.ToDouble(strLatestVersion) == 1.1)
            {
                // Set the message set request to the highest version supported by both the application and QB
                msgSetRequestIesOrHaw = SessionManager.CreateMsgSetRequest(strCountry, 1, 1);
            }
            else
            {
                // Set the message set request to the highest version supported by both the application and QB
                msgSetRequestIesOrHaw = SessionManager.CreateMsgSetRequest(strCountry, 1, 0);
            }

            return msgSetRequestIesOrHaw;
        }

        ///Get the supported Versions by Current QBFC

        public double QBFCLatestVersionAustralia(QBSessionManager SessionManager)
        {
            double functionReturnValue;
            try
            {
                // The probe uses a fixed AU 6.1 request set, because the supported version is not
                // yet known when it runs.
                string country = "AU";
                double strLatestMajorVersion = 0;
                IMsgSetRequest requestMsgSet = null;
                requestMsgSet = SessionManager.CreateMsgSetRequest(country, 6, 1);
                requestMsgSet.AppendHostQueryRq();

                //Send request and get the response
                IMsgSetResponse responseMsgSet;
                // Only the host query is sent; its reply lists every qbXML version the host
                // supports.
                responseMsgSet = SessionManager.DoRequests(requestMsgSet);

                //Get Host response from response list

                IHostRet hostRet = (IHostRet)responseMsgSet.ResponseList.GetAt(0).Detail;
                IBSTRList arr = null;
                //SupportedQBXMLVersionList property is available for QBFC8 OR HIGHER
                arr = hostRet.SupportedQBXMLVersionList;
                //Read version numbers From BSTR collection

                double tempCurVersion = 0;
                double curVersion = 0;
                int i = 0;

                // Keeps the largest value in the list. For example, the entries "2.0", "12.0" and
                // "6.1" yield 12. An empty list leaves the result at 0.
                for (i = 0; i <= (arr.Count - 1); i++)
                {
                    tempCurVersion = System.Convert.ToDouble(arr.GetAt(i));
                    if (tempCurVersion > curVersion)
                    {
                        curVersion = tempCurVersion;
                        strLatestMajorVersion = System.Convert.ToDouble(arr.GetAt(i));
                    }
                }
                // The highest version found, or 0 when none was listed.
                return strLatestMajorVersion;
            }
            catch (Exception ex)
            {
                // Any failure, including a list entry that does not parse, returns NaN after
                // logging. The caller then converts NaN to text and compares it against version
                // numbers.
                functionReturnValue = double.NaN;
                m_Logger.Exception(ex, true);
            }
            return functionReturnValue;
        }
    }
}
