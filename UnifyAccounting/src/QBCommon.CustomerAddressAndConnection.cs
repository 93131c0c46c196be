/*
 * Edits an existing QuickBooks customer's billing, shipping and contact details through a
 * CustomerMod request, copies an address DTO into a BillAddress, and tests whether a QuickBooks
 * session can be opened. UpdateCustomerAddress rebuilds the message set and picks which address
 * blocks to write by comparing two setting strings. It then sends the single request and turns its
 * first response into a ResponseStatusDTO. CheckConnectionWithQuickbook creates a session manager,
 * reinstalling the merge module and retrying once after a COM failure, and opens a connection and
 * session. If the session fails to begin, it retries in the other open mode or maps known error
 * texts to message codes. It also shares app_ID, m_Logger and the connectionmsg field.
 */
using System;
using Interop.QBFC16;
using UnifyDTO;
using UnifyDTO.Common;
using UnifyDTO.Request;
using UnifyDTO.Response;
using UnifyUtility.Logging;
using UnifyUtility;
using System.Linq;

namespace UnifyAccounting
{
    internal partial class QBCommon : IAccounting
    {
        #region "Properties"
        
        /// <summary>
        /// Application name passed to both OpenConnection and OpenConnection2, so every connection
        /// made here identifies itself with this one value.
        /// </summary>
        public static String app_ID = "Unify_Extension";
        private static double dbSupportedVersion = 12;
        public static ILogger m_Logger = LogManager.GetLogger(CommonUtility.LoggerNameSystem);
        /// <summary>
        /// Needs ListID and EditSequence from objQBDCustomerResponse. The caller's ListQuerySet is
        /// cleared and then replaced locally by a fresh interface. The ListResponse and response
        /// arguments are overwritten before they are read, so their incoming values never matter.
        /// </summary>
        private ResponseStatusDTO UpdateCustomerAddress(QBSessionManager qbSessionManager, IMsgSetRequest ListQuerySet, CustomerPostSetting objSettingsCustomer, BillAddress BillAddress, ShipAddress ShipAddress, OrderCustomer objOrderCustomer, QBDCustomerResponse objQBDCustomerResponse, IMsgSetResponse ListResponse, IResponse response = null)
        {
            ResponseStatusDTO commonResposeDTO = new ResponseStatusDTO();
            try
            {
                ListQuerySet.ClearRequests();
                // A new request set is built for CommonUtility.BaseVersion, so requests already
                // appended by the caller are not sent with this modify.
                ListQuerySet = GetLatestMessageSetRequestInterface(qbSessionManager, UtilityFunctions.ToInt(CommonUtility.BaseVersion));
                // Only one request is appended, so the outcome is judged solely from the first
                // response's StatusCode below.
                ListQuerySet.Attributes.OnError = ENRqOnError.roeContinue;

                ICustomerMod customerModRq = ListQuerySet.AppendCustomerModRq();
                customerModRq.ListID.SetValue(objQBDCustomerResponse.ListID);
                // QuickBooks accepts a modify only when EditSequence matches the record's current
                // value; a stale one comes back as a nonzero status, not an exception.
                customerModRq.EditSequence.SetValue(objQBDCustomerResponse.EditSequence);

                String StoreAddressField = UtilityFunctions.ToStr(objSettingsCustomer.StoreAddressField);
                String AccAddressField = UtilityFunctions.ToStr(objSettingsCustomer.AccAddressField);

                // Four independent blocks follow. For example, Store "Billing address" with Acc
                // "Billing and Shipping address" runs this block and the billing-to-shipping
                // block, writing the store billing address into both QuickBooks addresses. Store
                // "Billing and Shipping address" with Acc "Billing address" matches no block, so
                // only contact fields change.
                if ((UtilityFunctions.ToEqual(StoreAddressField, "Billing address") && UtilityFunctions.ToEqual(AccAddressField, "Billing address")) ||
                  (UtilityFunctions.ToEqual(StoreAddressField, "Billing and Shipping address") && UtilityFunctions.ToEqual(AccAddressField, "Billing and Shipping address")) ||
              (UtilityFunctions.ToEqual(StoreAddressField, "Billing address") && UtilityFunctions.ToEqual(AccAddressField, "Billing and Shipping address")))
                {
                    // Empty fields are skipped, so the customer's existing QuickBooks value for
                    // that line is left unchanged. Values are cut with Left to 41 for address
                    // lines, 31 for city and country, 21 for state and 13 for postal code.
                    if (UtilityFunctions.ToStr(BillAddress.Addr1) != "")
                        customerModRq.BillAddress.Addr1.SetValue(Left(UtilityFunctions.ToStr(BillAddress.Addr1), 41));

                    if (UtilityFunctions.ToStr(BillAddress.Addr2) != "")
                        customerModRq.BillAddress.Addr2.SetValue(Left(UtilityFunctions.ToStr(BillAddress.Addr2), 41));

                    if (UtilityFunctions.ToStr(BillAddress.Addr3) != "")
                        customerModRq.BillAddress.Addr3.SetValue(Left(UtilityFunctions.ToStr(BillAddress.Addr3), 41));

                    if (UtilityFunctions.ToStr(BillAddress.City) != "")
                        customerModRq.BillAddress.City.SetValue(Left(UtilityFunctions.ToStr(BillAddress.City), 31));

                    if (UtilityFunctions.ToStr(BillAddress.State) != "")
                        customerModRq.BillAddress.State.SetValue(Left(UtilityFunctions.ToStr(BillAddress.State), 21));

                    if (UtilityFunctions.ToStr(BillAddress.Country) != "")
                        customerModRq.BillAddress.Country.SetValue(Left(UtilityFunctions.ToStr(BillAddress.Country), 31));

                    if (UtilityFunctions.ToStr(BillAddress.PostalCode) != "")
                        customerModRq.BillAddress.PostalCode.SetValue(Left(UtilityFunctions.ToStr(BillAddress.PostalCode), 13));
                }
                // Mirror of the billing block. Store "Shipping address" with Acc "Shipping
                // address" runs only this block and copies shipping to shipping.
                if ((UtilityFunctions.ToEqual(StoreAddressField, "Shipping address") && UtilityFunctions.ToEqual(AccAddressField, "Shipping address")) ||
                      (UtilityFunctions.ToEqual(StoreAddressField, "Billing and Shipping address") && UtilityFunctions.ToEqual(AccAddressField, "Billing and Shipping address")) ||
              (UtilityFunctions.ToEqual(StoreAddressField, "Shipping address") && UtilityFunctions.ToEqual(AccAddressField, "Billing and Shipping address")))
                {
                    if (UtilityFunctions.ToStr(ShipAddress.Addr1) != "")
                        customerModRq.ShipAddress.Addr1.SetValue(Left(UtilityFunctions.ToStr(ShipAddress.Addr1), 41));
                    if (UtilityFunctions.ToStr(ShipAddress.Addr2) != "")
                        customerModRq.ShipAddress.Addr2.SetValue(Left(UtilityFunctions.ToStr(ShipAddress.Addr2), 41));
                    if (UtilityFunctions.ToStr(ShipAddress.Addr3) != "")
                        customerModRq.ShipAddress.Addr3.SetValue(Left(UtilityFunctions.ToStr(ShipAddress.Addr3), 41));
                    if (UtilityFunctions.ToStr(ShipAddress.City) != "")
                        customerModRq.ShipAddress.City.SetValue(Left(UtilityFunctions.ToStr(ShipAddress.City), 31));

                    if (UtilityFunctions.ToStr(ShipAddress.State) != "")
                        customerModRq.ShipAddress.State.SetValue(Left(UtilityFunctions.ToStr(ShipAddress.State), 21));

                    if (UtilityFunctions.ToStr(ShipAddress.Country) != "")
                        customerModRq.ShipAddress.Country.SetValue(Left(UtilityFunctions.ToStr(ShipAddress.Country), 31));

                    if (UtilityFunctions.ToStr(ShipAddress.PostalCode) != "")
                        customerModRq.ShipAddress.PostalCode.SetValue(Left(UtilityFunctions.ToStr(ShipAddress.PostalCode), 13));
                }
                // Cross-copy: the store's billing address is written into the QuickBooks shipping
                // address, with the same empty-field skipping and length limits.
                if ((UtilityFunctions.ToEqual(StoreAddressField, "Billing address") && UtilityFunctions.ToEqual(AccAddressField, "Shipping address")) || (UtilityFunctions.ToEqual(StoreAddressField, "Billing address") && UtilityFunctions.ToEqual(AccAddressField, "Billing and Shipping address")))
                {
                    if (UtilityFunctions.ToStr(BillAddress.Addr1) != "")
                        customerModRq.ShipAddress.Addr1.SetValue(Left(UtilityFunctions.ToStr(BillAddress.Addr1), 41));

                    if (UtilityFunctions.ToStr(BillAddress.Addr2) != "")
                        customerModRq.ShipAddress.Addr2.SetValue(Left(UtilityFunctions.ToStr(BillAddress.Addr2), 41));

                    if (UtilityFunctions.ToStr(BillAddress.Addr3) != "")
                        customerModRq.ShipAddress.Addr3.SetValue(Left(UtilityFunctions.ToStr(BillAddress.Addr3), 41));

                    if (UtilityFunctions.ToStr(BillAddress.City) != "")
                        customerModRq.ShipAddress.City.SetValue(Left(UtilityFunctions.ToStr(BillAddress.City), 31));

                    if (UtilityFunctions.ToStr(BillAddress.State) != "")
                        customerModRq.ShipAddress.State.SetValue(Left(UtilityFunctions.ToStr(BillAddress.State), 21));

                    if (UtilityFunctions.ToStr(BillAddress.Country) != "")
                        customerModRq.ShipAddress.Country.SetValue(Left(UtilityFunctions.ToStr(BillAddress.Country), 31));

                    if (UtilityFunctions.ToStr(BillAddress.PostalCode) != "")
                        customerModRq.ShipAddress.PostalCode.SetValue(Left(UtilityFunctions.ToStr(BillAddress.PostalCode), 13));
                }
                // Cross-copy the other way. Store "Shipping address" with Acc "Billing and
                // Shipping address" runs this block and the shipping block, so both QuickBooks
                // addresses get the store shipping address.
                if ((UtilityFunctions.ToEqual(StoreAddressField, "Shipping address") && UtilityFunctions.ToEqual(AccAddressField, "Billing address")) || (UtilityFunctions.ToEqual(StoreAddressField, "Shipping address") && UtilityFunctions.ToEqual(AccAddressField, "Billing and Shipping address")))
                {
                    if (UtilityFunctions.ToStr(ShipAddress.Addr1) != "")
                        customerModRq.BillAddress.Addr1.SetValue(Left(UtilityFunctions.ToStr(ShipAddress.Addr1), 41));

                    if (UtilityFunctions.ToStr(ShipAddress.Addr2) != "")
                        customerModRq.BillAddress.Addr2.SetValue(Left(UtilityFunctions.ToStr(ShipAddress.Addr2), 41));

                    if (UtilityFunctions.ToStr(ShipAddress.Addr3) != "")
                        customerModRq.BillAddress.Addr3.SetValue(Left(UtilityFunctions.ToStr(ShipAddress.Addr3), 41));

                    if (UtilityFunctions.ToStr(ShipAddress.City) != "")
                        customerModRq.BillAddress.City.SetValue(Left(UtilityFunctions.ToStr(ShipAddress.City), 31));

                    if (UtilityFunctions.ToStr(ShipAddress.State) != "")
                        customerModRq.BillAddress.State.SetValue(Left(UtilityFunctions.ToStr(ShipAddress.State), 21));

                    if (UtilityFunctions.ToStr(ShipAddress.Country) != "")
                        customerModRq.BillAddress.Country.SetValue(Left(UtilityFunctions.ToStr(ShipAddress.Country), 31));

                    if (UtilityFunctions.ToStr(ShipAddress.PostalCode) != "")
                        customerModRq.BillAddress.PostalCode.SetValue(Left(UtilityFunctions.ToStr(ShipAddress.PostalCode), 13));
                }

                if (objOrderCustomer != null)
                {
                    // Unlike address fields, contact fields have no empty check, so a blank email,
                    // company, name or phone is still set on the request. The limits are 1023, 41,
                    // 25, 25 and 21 characters.
                    customerModRq.Email.SetValue(Left(UtilityFunctions.ToStr(objOrderCustomer.CustomerEmail), 1023));
                    customerModRq.CompanyName.SetValue(Left(UtilityFunctions.ToStr(objOrderCustomer.CustomerCompanyName), 41));
                    customerModRq.FirstName.SetValue(Left(UtilityFunctions.ToStr(objOrderCustomer.CustomerFirstName), 25));
                    customerModRq.LastName.SetValue(Left(UtilityFunctions.ToStr(objOrderCustomer.CustomerLastName), 25));
                    customerModRq.Phone.SetValue(Left(UtilityFunctions.ToStr(objOrderCustomer.CustomerPhone), 21));
                }

                ListResponse = qbSessionManager.DoRequests(ListQuerySet);
                // Index 0 is the CustomerMod appended above, the only request in the set.
                response = ListResponse.ResponseList.GetAt(0);

                // Zero is the only code treated as success. Any other code becomes StatusCode 1
                // carrying QuickBooks' own status message.
                if (response.StatusCode == 0)
                {
                    commonResposeDTO.StatusCode = 0;
                    // objOrderCustomer may be null here, in which case the name is left blank.
                    commonResposeDTO.Message = "Customer " + objOrderCustomer?.CustomerFullName + " updated in QuickBooks.";
                }
                else
                {

                    commonResposeDTO.StatusCode = 1;
                    commonResposeDTO.Message = response.StatusMessage;
                }
            }
            catch (Exception)
            {
                // The exception detail is discarded and not logged here; callers only see a
                // generic message with StatusCode 1.
                commonResposeDTO.StatusCode = 1;
                commonResposeDTO.Message = "Error While Updating Address.";
            }
            return commonResposeDTO;
        }

        /// <summary>
        /// A null DTO yields an empty BillAddress rather than null, so callers can read its fields
        /// without a null check. All ten fields are copied one to one.
        /// </summary>
        private BillAddress GetBillAddress(QBDAddressDTO objQBDAddressDTO)
        {
            BillAddress BillAddressNew = new BillAddress();

            if (objQBDAddressDTO != null)
            {
                BillAddressNew.Addr1 = objQBDAddressDTO.Addr1;
                BillAddressNew.Addr2 = objQBDAddressDTO.Addr2;
                BillAddressNew.Addr3 = objQBDAddressDTO.Addr3;
                BillAddressNew.Addr4 = objQBDAddressDTO.Addr4;
                BillAddressNew.Addr5 = objQBDAddressDTO.Addr5;
                BillAddressNew.City = objQBDAddressDTO.City;
                BillAddressNew.State = objQBDAddressDTO.State;
                BillAddressNew.PostalCode = objQBDAddressDTO.PostalCode;
                BillAddressNew.Country = objQBDAddressDTO.Country;
                BillAddressNew.Note = objQBDAddressDTO.Note;
            }

            return BillAddressNew;
        }
        #endregion

        #region "Functions"
        #region "CheckConnectionWithQuickbook()"
        /// <summary>
        /// Returns Status true only when a session began, including through the open-mode fallback.
        /// Failure paths that set Status false also put the reason in Message.
        /// </summary>
        public override MessageDTO CheckConnectionWithQuickbook(AccountingSoftwareDTO objAccountingSoftwareDTO)
        {
            MessageDTO objMessageDTO = new MessageDTO();
            Boolean BeginSessionflag = false;

            // Counts merge-module reinstalls; a nonzero value triggers exactly one more attempt to
            // construct the session manager.
            int nFound = 0;
            QBSessionManager sessionManager = null;
            try
            {
                sessionManager = new QBSessionManager();
            }
            catch (Exception ex)
            {
                // The exception's type name is compared, not its type. A COM failure that needs
                // the merge module gets a reinstall and a later retry. Any other failure is logged
                // and returned at once, before any connection is attempted.
                if (ex.GetType().Name.ToUpper() == "COMEXCEPTION" && CommonUtility.RequiersInstallation_MergeModule())
                {
                    nFound = nFound + 1;
                    CommonUtility.ReInstall_MergeModule();
                }
                else
                {
                    if (ex.InnerException != null && ex.InnerException.Message != null)
                    {
                        connectionmsg = ex.InnerException.Message;
                    }
                    else
                    {
                        connectionmsg = ex.Message;
                    }
                    m_Logger.Exception(ex, true);
                    objMessageDTO.Status = false;
                    objMessageDTO.Message = connectionmsg;
                    return objMessageDTO;
                }
            }

            try
            {
                if (nFound > 0)
                {
                    // Retry after the reinstall; if construction fails again, the exception is
                    // handled by the catch below.
                    sessionManager = new QBSessionManager();
                }
                // The QuickBooks 2007 base version uses OpenConnection, which takes no connection
                // type. Every other version parses ENConnectionType from the DTO's string form, so
                // it must match a member of the QBFC enum.
                if (objAccountingSoftwareDTO.BaseVersion == Convert.ToInt32(Enums.AccountingSoftwareVersions.QUICKBOOKS2007))//if Quickbook 2007
                {
                    sessionManager.OpenConnection("", app_ID);
                }
                else
                {
                    sessionManager.OpenConnection2("", app_ID, (ENConnectionType)Enum.Parse(typeof(ENConnectionType), objAccountingSoftwareDTO.ENConnectionType.ToString()));
                }
                // The open mode is parsed the same way from CompanyFileMode. A mismatch with how
                // the file is already open throws, and the catch below handles that.
                sessionManager.BeginSession(objAccountingSoftwareDTO.CompanyFileName, (ENOpenMode)Enum.Parse(typeof(ENOpenMode), objAccountingSoftwareDTO.CompanyFileMode.ToString()));
                // Set only after BeginSession returns. It decides whether EndSession is needed and
                // whether the finally block disconnects.
                BeginSessionflag = true;

                if (objAccountingSoftwareDTO.AuthFlag == true)
                {
                    //Set the Auth QBXMLRP Request Processor Mode flag
                    Int32 FlagToSet = 0;
                    // FlagToSet starts at 0 and 0 / 1L is 0, so PutAuthFlags always receives 0
                    // here.
                    FlagToSet = UtilityFunctions.ToInt(FlagToSet / 1L);
                    sessionManager.QBAuthPreferences.PutAuthFlags(FlagToSet);
                }

            }
            catch (Exception ex)
            {
                // Exact text match on the mode-mismatch error. Retrying with the other mode lets
                // the session open alongside the program that already has the file open.
                if (ex.Message == "The QuickBooks company data file is currently open in a mode other than the one specified by your application.")
                {
                    try
                    {
                        // CompanyFileMode 0 retries with omMultiUser; any other value retries with
                        // omSingleUser.
                        if (objAccountingSoftwareDTO.CompanyFileMode == 0)
                        {
                            sessionManager.BeginSession(objAccountingSoftwareDTO.CompanyFileName, ENOpenMode.omMultiUser);
                            BeginSessionflag = true;
                        }
                        else
                        {
                            sessionManager.BeginSession(objAccountingSoftwareDTO.CompanyFileName, ENOpenMode.omSingleUser);
                            BeginSessionflag = true;
                        }
                    }
                    catch (Exception ex1)
                    {
                        if (ex1.InnerException != null && ex1.InnerException.Message != null)
                        {
                            connectionmsg = ex1.InnerException.Message;
                        }
                        else
                        {
                            connectionmsg = ex1.Message;
                        }
                        m_Logger.Exception(ex1, true);
                        // EndSession is called only when a session actually began, then the
                        // connection is closed and the manager released.
                        if (BeginSessionflag == true)
                        {
                            sessionManager.EndSession();
                        }
                        sessionManager.CloseConnection();
                        sessionManager = null;
                    }
                }
                else
                {
                    // Matching is on uppercased substrings of the message. These three known cases
                    // store an enum name as connectionmsg and close the connection without
                    // logging.
                    if (ex.Message.ToUpper().Contains("A MODAL DIALOG BOX"))
                    {
                        connectionmsg = Enums.ShowMsgComeFromUDE.QUICKBOOKS_CONNECTION_ERROR_MODAL_BOX.ToString();
                        sessionManager.CloseConnection();
                        sessionManager = null;
                    }
                    else if (ex.Message.ToUpper().Contains("THIS APPLICATION IS NOT ALLOWED TO LOG INTO THIS QUICKBOOKS COMPANY DATA FILE AUTOMATICALLY"))
                    {
                        connectionmsg = Enums.ShowMsgComeFromUDE.QUICKBOOKS_CONNECTION_ERROR_DUE_PERMISSION_FOR_AUTOLOGIN.ToString();
                        sessionManager.CloseConnection();
                        sessionManager = null;
                    }
                    else if (ex.Message.ToUpper().Contains("COULD NOT START QUICKBOOKS") || ex.Message.ToUpper().Contains("QBSDKLOG.TXT") || ex.Message.ToUpper().Contains("THE RPC SERVER IS UNAVAILABLE"))
                    {
                        connectionmsg = Enums.ShowMsgComeFromUDE.QUICKBOOKS_CONNECTION_ERROR.ToString();
                        sessionManager.CloseConnection();
                        sessionManager = null;
                    }
                    else
                    {
                        // The inner exception's message is preferred because the outer COM message
                        // is often generic. Unrecognised failures are logged with the full
                        // exception.
                        if (ex.InnerException != null && ex.InnerException.Message != null)
                        {
                            connectionmsg = ex.InnerException.Message;
                        }
                        else
                        {
                            connectionmsg = ex.Message;
                        }
                        m_Logger.Exception(ex, true);
                        //End the session and Close the connection.
                        if (BeginSessionflag == true)
                        {
                            sessionManager.EndSession();
                        }
                        // The merge module is reinstalled for later attempts only; no retry
                        // happens in this call.
                        if (ex.GetType().Name.ToUpper() == "COMEXCEPTION" && CommonUtility.RequiersInstallation_MergeModule())
                        {
                            CommonUtility.ReInstall_MergeModule();
                        }
                        // The null-conditional call tolerates a manager that was never created.
                        sessionManager?.CloseConnection();
                        sessionManager = null;
                    }
                    // Every failure except the open-mode mismatch ends here with Status false and
                    // the reason appended to a fixed prefix.
                    objMessageDTO.Status = false;
                    objMessageDTO.Message = "Connection to QuickBooks failed! Please try again. Possible Reason:" + connectionmsg;
                }
            }
            finally
            {
                // Clearing the local reference does not close the connection. On success the
                // session is ended and the connection closed before the manager is dropped.
                if (BeginSessionflag == true)
                {
                    // Reached on success and after a successful fallback. The manager is handed to
                    // DisconnectFromQuickBooks, so this method only tests a connection and never
                    // returns an open session.
                    DisconnectFromQuickBooks(sessionManager);
                }
                sessionManager = null;
            }
            // BeginSessionflag survives the finally block and is the only condition for reporting
            // success.
            if (BeginSessionflag == true)
            {
                objMessageDTO.Status = true;
            }

            return objMessageDTO;
        }
        #endregion
        #endregion
    }
}
