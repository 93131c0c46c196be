/*
 * Downloads customer and item lists from QuickBooks Desktop over a QBFC session and probes which
 * qbXML versions the running host supports. Each download follows the same order:
 * ConnectToQuickBooks, build a message set with GetLatestMessageSetRequestInterface at the DTO's
 * BaseVersion, send it with DoRequests, map each returned record into a response DTO, then
 * DisconnectFromQuickBooks in a finally block. Paging is chosen by the shared IsItration flag;
 * when it is set, the same request object is re-sent with the iterator ID from the previous
 * response until nothing remains. Results come back as an ArrayList triplet of status code, status
 * text and payload, with connection failures reported through the shared connectionmsg field.
 * Shared flags in CommonUtility and the IsRunFirsttime field change filtering and retry behavior
 * between calls.
 */
using System;
using System.Collections;
using UnifyDTO.Response;
using System.Linq;
using Interop.QBFC16;
using System.Collections.Generic;
using System.Data;
using System.Linq.Expressions;
using UnifyDTO;
using UnifyUtility;
namespace UnifyAccounting
{
    partial class QBCommon : IAccounting
    {
        /// <summary>
        /// Sends a HostQuery and returns the highest qbXML version in the host's supported list,
        /// also storing it in CommonUtility.QBXMLVerion. For example, a list of "13.0", "14.0",
        /// "16.0" gives 16.0. An empty list leaves the result at 0, and any exception is logged and
        /// also yields 0.
        /// </summary>
        protected double QBFCLatestVersion(QBSessionManager SessionManager)
        {
            double _defaultbaseversion = 0;

            try
            {
                string qbcountry = "US";
                double baseversion = 0;

                IMsgSetRequest requestMsgSet = null;
                // The message set is built at spec version 1.0, so this probe does not depend on a
                // supported version being known yet.
                requestMsgSet = SessionManager.CreateMsgSetRequest(qbcountry, 1, 0);
                requestMsgSet.Attributes.OnError = ENRqOnError.roeContinue;
                requestMsgSet.AppendHostQueryRq();

                // Only one request was appended, so the first response holds the HostRet.
                var hostRet = (IHostRet)SessionManager.DoRequests(requestMsgSet).ResponseList.GetAt(0).Detail;

                IBSTRList bstrList = null;

                bstrList = hostRet.SupportedQBXMLVersionList;
                double version = 0;
                double maxversion = 0;
                // maxversion starts at 0, so the first positive entry always replaces it and later
                // entries win only when strictly larger.
                for (int i = 0; i <= bstrList.Count - 1; i++)
                {
                    version = Convert.ToDouble(bstrList.GetAt(i));
                    if (version > maxversion)
                    {
                        maxversion = version;
                        baseversion = Convert.ToDouble(bstrList.GetAt(i));
                    }
                }
                // Shared state: later code can read the detected version from CommonUtility
                // without repeating this query.
                CommonUtility.QBXMLVerion = baseversion;
                return baseversion;
            }
            catch (Exception ex)
            {
                m_Logger.Exception(ex);

            }
            // Reached only after an exception, so the shared version is reset to 0 rather than
            // left at an earlier value.
            CommonUtility.QBXMLVerion = _defaultbaseversion;

            return _defaultbaseversion;
        }
        /// <summary>
        /// Same HostQuery probe as QBFCLatestVersion but for the Canadian edition. It does not set
        /// OnError and does not write CommonUtility.QBXMLVerion. Failure returns NaN instead of 0,
        /// so callers must test with double.IsNaN, because NaN never compares equal to anything.
        /// </summary>
        protected double QBFCLatestVersionCanada(QBSessionManager SessionManager)
        {
            double _defaultbaseversion = 0;

            try
            {
                string qbcountry = "CA";
                double canadabaseversion = 0;

                IMsgSetRequest requestMsgSet = null;

                requestMsgSet = SessionManager.CreateMsgSetRequest(qbcountry, 1, 0);
                requestMsgSet.AppendHostQueryRq();

                var hostRet = (IHostRet)SessionManager.DoRequests(requestMsgSet).ResponseList.GetAt(0).Detail;

                IBSTRList bstrList = null;
                bstrList = hostRet.SupportedQBXMLVersionList;

                double version = 0;
                double maxversion = 0;
                for (int i = 0; i <= bstrList.Count - 1; i++)
                {
                    version = Convert.ToDouble(bstrList.GetAt(i));
                    if (version > maxversion)
                    {
                        maxversion = version;
                        canadabaseversion = Convert.ToDouble(bstrList.GetAt(i));
                    }
                }
                return canadabaseversion;
            }
            catch (Exception ex)
            {
                // NaN keeps a failed query distinct from an empty supported list, which returns 0.
                _defaultbaseversion = double.NaN;
                m_Logger.Exception(ex);
            }
            return _defaultbaseversion;
        }
        /// <summary>
        /// Ends the session before closing the connection, which is the order QBFC expects. Errors
        /// are logged and not rethrown, so it can run inside finally blocks and can be called more
        /// than once on the same manager.
        /// </summary>
        protected void DisconnectFromQuickBooks(QBSessionManager SessionManager)
        {
            try
            {
                if (SessionManager != null)
                {
                    SessionManager.EndSession();
                    SessionManager.CloseConnection();
                }
            }
            catch (Exception ex)
            {
                m_Logger.Exception(ex);
            }
            finally
            {
                // This only clears the method's own copy of the parameter. Callers clear their own
                // reference, as DownloadCustomers does.
                SessionManager = null;
            }

        }

        /// <summary>
        /// Returns ["0", "Success", List&lt;QBDCustomerResponse&gt;] on success or ["1", "Error",
        /// message] when no session could be opened. Filters are applied in this order: inactive
        /// customers, then the today-only shared flag, then the updated-since date. Some exceptions
        /// return whatever was collected as success, and one error type triggers a single retry.
        /// </summary>
        public override ArrayList DownloadCustomers(AccountingSoftwareDTO objAccountingSoftwareDTO, bool ISDownlaodInActiveCustomer, bool IsDownloadUpdatedCustomer, string UpdatedDate)
        {

            List<QBDCustomerResponse> arrLstCustomers = new List<QBDCustomerResponse>();
            // This instance is replaced by the result of ConnectToQuickBooks, which may be null.
            // The finally block passes whichever value remains to DisconnectFromQuickBooks.
            QBSessionManager SessionManager = new QBSessionManager();
            ArrayList arrLstSoftware = new ArrayList();
            try
            {
                // A batch size of 0 means unset and is replaced by 5000 on the caller's DTO, so
                // the caller sees the new value after this method returns.
                if (objAccountingSoftwareDTO.DownloadCustomerBatch == 0)
                {
                    objAccountingSoftwareDTO.DownloadCustomerBatch = 5000;
                }
                SessionManager = ConnectToQuickBooks(objAccountingSoftwareDTO);

                if (SessionManager != null)
                {
                    IMsgSetRequest requestMsgSet = null;

                    requestMsgSet = GetLatestMessageSetRequestInterface(SessionManager, objAccountingSoftwareDTO.BaseVersion);
                    requestMsgSet.Attributes.OnError = ENRqOnError.roeContinue;

                    ICustomerQuery CustomerQuery = null;

                    CustomerQuery = requestMsgSet.AppendCustomerQueryRq();

                    // asAll adds inactive customers. Otherwise the active-status filter is left
                    // unset.
                    if (ISDownlaodInActiveCustomer)
                    {
                        CustomerQuery.ORCustomerListQuery.CustomerListFilter.ActiveStatus.SetValue(ENActiveStatus.asAll);
                    }

                    // Both ends are set to now with the date-only flag, so only customers modified
                    // today are returned. This shared flag takes precedence over
                    // IsDownloadUpdatedCustomer.
                    if (CommonUtility.IsDownloadCustomerOnlyFromToday)
                    {
                        CustomerQuery.ORCustomerListQuery.CustomerListFilter.FromModifiedDate.SetValue(DateTime.Now, true);
                        CustomerQuery.ORCustomerListQuery.CustomerListFilter.ToModifiedDate.SetValue(DateTime.Now, true);
                    }
                    else
                    {
                        // An empty or unparseable UpdatedDate adds no date filter, so every
                        // customer matching the other filters is returned.
                        if (IsDownloadUpdatedCustomer && UpdatedDate.Trim() != "" && DateTime.TryParse(UpdatedDate, out DateTime dtTempCustomerUpdatedDate))
                        {
                            CustomerQuery.ORCustomerListQuery.CustomerListFilter.FromModifiedDate.SetValue(dtTempCustomerUpdatedDate, true);
                        }
                    }

                    // Fields not in the include list come back null in each CustomerRet and are
                    // mapped to empty strings below.
                    AddRetrivalFieldInCustomerSearch(CustomerQuery.IncludeRetElementList, UnifyUtility.Enums.SearchLocation.Comman);
                    if (IsItration)
                    {
                        // Iteration starts here and returns at most DownloadCustomerBatch records
                        // per response.
                        CustomerQuery.iterator.SetValue(ENiterator.itStart);
                        CustomerQuery.ORCustomerListQuery.CustomerListFilter.MaxReturned.SetValue(objAccountingSoftwareDTO.DownloadCustomerBatch);
                        long itrremainingcout = 0;
                        string customeriteratorID = "";
                        // Each pass sends the same request and reads one page. For example, 12000
                        // matches at a batch size of 5000 report 7000, then 2000, then 0
                        // remaining, so three requests are sent.
                        do
                        {
                            IResponse response = SessionManager.DoRequests(requestMsgSet).ResponseList.GetAt(0);
                            itrremainingcout = response.iteratorRemainingCount;
                            customeriteratorID = response.iteratorID;
                            ICustomerRetList customerRetList = null;
                            // Detail can be null, for example when nothing matches, so the list is
                            // checked before it is read.
                            customerRetList = (ICustomerRetList)response.Detail;
                            if (customerRetList != null)
                            {
                                int i = 0;
                                for (i = 0; i <= customerRetList.Count - 1; i++)
                                {
                                    QBDCustomerResponse objCustomer = new QBDCustomerResponse();
                                    ICustomerRet customerRet = null;
                                    customerRet = customerRetList.GetAt(i);

                                    // Every text field falls back to "" when its element is
                                    // absent. SalesRep and Terms hold the reference's ListID, not
                                    // its name.
                                    if (customerRet.FullName == null)
                                        objCustomer.Fullname = "";
                                    else
                                        objCustomer.Fullname = customerRet.FullName.GetValue().ToString();

                                    if (customerRet.ListID == null)
                                        objCustomer.ListID = "";
                                    else
                                        objCustomer.ListID = customerRet.ListID.GetValue().ToString();

                                    if (customerRet.EditSequence == null)
                                        objCustomer.EditSequence = "";
                                    else
                                        objCustomer.EditSequence = customerRet.EditSequence.GetValue().ToString();

                                    if (customerRet.FirstName == null)
                                        objCustomer.FirstName = "";
                                    else
                                        objCustomer.FirstName = customerRet.FirstName.GetValue().ToString();

                                    if (customerRet.LastName == null)
                                        objCustomer.LastName = "";
                                    else
                                        objCustomer.LastName = customerRet.LastName.GetValue().ToString();

                                    if (customerRet.SalesRepRef == null)
                                        objCustomer.SalesRep = "";
                                    else
                                        objCustomer.SalesRep = customerRet.SalesRepRef.ListID.GetValue().ToString();

                                    if (customerRet.TermsRef == null)
                                        objCustomer.Terms = "";
                                    else
                                        objCustomer.Terms = customerRet.TermsRef.ListID.GetValue().ToString();

                                    // LastModifiedDate and Currency are left at their defaults
                                    // when the element or its name is absent.
                                    if (customerRet.TimeModified != null)
                                        objCustomer.LastModifiedDate = customerRet.TimeModified.GetValue();

                                    if (customerRet.CurrencyRef != null && customerRet.CurrencyRef.FullName != null)
                                        objCustomer.Currency = customerRet.CurrencyRef.FullName.GetValue();

                                    if (customerRet.Email == null)
                                        objCustomer.EmailAddress = "";
                                    else
                                        objCustomer.EmailAddress = customerRet.Email.GetValue().ToString();

                                    if (customerRet.CompanyName == null)
                                        objCustomer.CompanyName = "";
                                    else
                                        objCustomer.CompanyName = customerRet.CompanyName.GetValue().ToString();

                                    arrLstCustomers.Add(objCustomer);
                                    customerRet = null;
                                    objCustomer = null;
                                }
                            }
                            // These must be set before the next DoRequests, or the loop would
                            // restart the iterator and read the first page again.
                            CustomerQuery.iterator.SetValue(ENiterator.itContinue);
                            CustomerQuery.iteratorID.SetValue(customeriteratorID);
                        }
                        while (itrremainingcout > 0);
                    }
                    else
                    {
                        // Without iteration no MaxReturned is set, so all matches come back in one
                        // response.
                        IResponse response = SessionManager.DoRequests(requestMsgSet).ResponseList.GetAt(0);
                        ICustomerRetList customerRetList = null;
                        customerRetList = (ICustomerRetList)response.Detail;
                        if (customerRetList != null)
                        {
                            int i = 0;
                            for (i = 0; i <= customerRetList.Count - 1; i++)
                            {
                                QBDCustomerResponse objCustomer = new QBDCustomerResponse();
                                ICustomerRet customerRet = null;
                                customerRet = customerRetList.GetAt(i);

                                if (customerRet.FullName == null)
                                    objCustomer.Fullname = "";
                                else
                                    objCustomer.Fullname = customerRet.FullName.GetValue().ToString();

                                if (customerRet.ListID == null)
                                    objCustomer.ListID = "";
                                else
                                    objCustomer.ListID = customerRet.ListID.GetValue().ToString();

                                if (customerRet.EditSequence == null)
                                    objCustomer.EditSequence = "";
                                else
                                    objCustomer.EditSequence = customerRet.EditSequence.GetValue().ToString();

                                if (customerRet.Name == null)
                                    objCustomer.Fullname = "";
                                else
                                    objCustomer.Fullname = customerRet.FullName.GetValue().ToString();

                                if (customerRet.FirstName == null)
                                    objCustomer.FirstName = "";
                                else
                                    objCustomer.FirstName = customerRet.FirstName.GetValue().ToString();

                                if (customerRet.LastName == null)
                                    objCustomer.LastName = "";
                                else
                                    objCustomer.LastName = customerRet.LastName.GetValue().ToString();

                                if (customerRet.SalesRepRef == null)
                                    objCustomer.SalesRep = "";
                                else
                                    objCustomer.SalesRep = customerRet.SalesRepRef.ListID.GetValue().ToString();

                                if (customerRet.TermsRef == null)
                                    objCustomer.Terms = "";
                                else
                                    objCustomer.Terms = customerRet.TermsRef.ListID.GetValue().ToString();

                                if (customerRet.TimeModified != null)
                                    objCustomer.LastModifiedDate = customerRet.TimeModified.GetValue();

                                if (customerRet.CurrencyRef != null && customerRet.CurrencyRef.FullName != null)
                                    objCustomer.Currency = customerRet.CurrencyRef.FullName.GetValue();

                                if (customerRet.Email == null)
                                    objCustomer.EmailAddress = "";
                                else
                                    objCustomer.EmailAddress = customerRet.Email.GetValue().ToString();

                                if (customerRet.CompanyName == null)
                                    objCustomer.CompanyName = "";
                                else
                                    objCustomer.CompanyName = customerRet.CompanyName.GetValue().ToString();

                                arrLstCustomers.Add(objCustomer);

                                customerRet = null;
                                objCustomer = null;
                            }
                        }
                    }
                    // Success triplet: code, text, then the customer list.
                    arrLstSoftware.Add("0");
                    arrLstSoftware.Add("Success");
                    arrLstSoftware.Add(arrLstCustomers);

                }
                else
                {
                    // The connection message set during ConnectToQuickBooks is consumed and
                    // cleared, so a later call does not report a stale message. The generic
                    // strErrorConnecttoQB is used when none was set.
                    arrLstSoftware.Add("1");
                    arrLstSoftware.Add("Error");
                    if (connectionmsg != "")
                    {
                        arrLstSoftware.Add(connectionmsg);
                        connectionmsg = "";
                    }
                    else
                    {
                        arrLstSoftware.Add(strErrorConnecttoQB);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception after at least one customer was mapped still returns success with
                // the partial list, and the exception is neither logged nor rethrown.
                if (arrLstCustomers != null && arrLstCustomers.Count > 0)
                {
                    arrLstSoftware = new ArrayList();
                    arrLstSoftware.Add("0");
                    arrLstSoftware.Add("Success");
                    arrLstSoftware.Add(arrLstCustomers);
                }
                else
                {
                    // For errors whose text mentions UTFDATAFORMATEXCEPTION or HRESULT:, the whole
                    // download is retried once. The retry asks for customers updated since today's
                    // date. IsRunFirsttime is cleared first, so the recursive call cannot retry
                    // again. After it returns, this call's finally still runs
                    // DisconnectFromQuickBooks on the first session.
                    if ((ex.InnerException != null && ex.InnerException.Message.ToUpper().Contains("UTFDATAFORMATEXCEPTION")) || (ex.Message != null && (ex.Message.ToUpper().Contains("UTFDATAFORMATEXCEPTION:") || ex.Message.ToUpper().Contains("HRESULT:"))))
                    {
                        if (IsRunFirsttime)
                        {
                            IsRunFirsttime = false;
                            DisconnectFromQuickBooks(SessionManager);
                            return DownloadCustomers(objAccountingSoftwareDTO, ISDownlaodInActiveCustomer, true, DateTime.Now.ToShortDateString());
                        }
                    }


                    // Once the retry has been used, the same error types return success with the
                    // (possibly empty) list instead of throwing.
                    if ((ex.InnerException != null && ex.InnerException.Message.ToUpper().Contains("UTFDATAFORMATEXCEPTION")) || (ex.Message != null && (ex.Message.ToUpper().Contains("UTFDATAFORMATEXCEPTION:") || ex.Message.ToUpper().Contains("HRESULT:"))))
                    {
                        arrLstSoftware.Add("0");
                        arrLstSoftware.Add("Success");
                        arrLstSoftware.Add(arrLstCustomers);
                    }
                    else
                    {
                        // All other errors are logged and rethrown. The finally block still
                        // disconnects.
                        m_Logger.Exception(ex);
                        throw ex;
                    }
                }
            }
            finally
            {
                DisconnectFromQuickBooks(SessionManager);
                SessionManager = null;
            }
            return arrLstSoftware;
        }

        /// <summary>
        /// Downloads the item list with a fixed page size of 5000 and returns the same triplet
        /// shape as DownloadCustomers. Any exception is logged and rethrown, with no partial
        /// result. When InventorySiteID is non-empty, per-site quantities for the ListIDs gathered
        /// during parsing are then attached to the items.
        /// </summary>
        public override ArrayList DownloadAllItems(AccountingSoftwareDTO objAccountingSoftwareDTO, bool IsDownloadInactive, bool isDownloadUpdateddataOnly, string UpdatedDate, string InventorySiteID)
        {
            QBSessionManager SessionManager = new QBSessionManager();
            List<QBDItemResponse> arrLstItem = new List<QBDItemResponse>();
            ArrayList arrLstSoftware = new ArrayList();
            List<string> lstItem = null;
            try
            {
                SessionManager = ConnectToQuickBooks(objAccountingSoftwareDTO);
                if (SessionManager != null)
                {
                    lstItem = new List<string>();
                    IMsgSetRequest requestMsgSet = null;
                    IItemQuery itemQuery = null;
                    IORItemRetList itemRetList = null;
                    long itrRemainingCount = 0;
                    string itertorID = "";
                    // Unlike customers, this page size is fixed and does not come from the DTO.
                    int pageSize = 5000;
                    // Progress counters. For example, with 12000 items the first page reports 7000
                    // remaining, so the total is 12000 and current is 5000. The second page makes
                    // current 10000, and the third reaches the else branch and sets current to
                    // 12000. If the first page already reports 0 remaining, the total is 5000 and
                    // current stays 0.
                    long itrCurrentCount = 0;
                    long itrTotalCount = 0;
                    requestMsgSet = GetLatestMessageSetRequestInterface(SessionManager, objAccountingSoftwareDTO.BaseVersion);
                    requestMsgSet.Attributes.OnError = ENRqOnError.roeContinue;
                    itemQuery = requestMsgSet.AppendItemQueryRq();
                    if (IsItration)
                    {
                        itemQuery.iterator.SetValue(ENiterator.itStart);
                        itemQuery.ORListQuery.ListFilter.MaxReturned.SetValue(pageSize);
                    }
                    if (IsDownloadInactive)
                    {
                        itemQuery.ORListQuery.ListFilter.ActiveStatus.SetValue(ENActiveStatus.asAll);
                    }
                    else
                    {
                        // Unlike customers, the active-only status is set explicitly when inactive
                        // items are not wanted.
                        itemQuery.ORListQuery.ListFilter.ActiveStatus.SetValue(ENActiveStatus.asActiveOnly);
                    }

                    // The updated-since filter applies only when the shared from-scratch flag is
                    // off and UpdatedDate parses. A future date is pulled back to today, so a date
                    // of tomorrow filters from today.
                    if (isDownloadUpdateddataOnly && UpdatedDate.Trim() != "" && CommonUtility.IsDownloadItemsFromScratch == false
                        && DateTime.TryParse(UpdatedDate, out DateTime tsmpPrdUpdatedDate))
                    {
                        if (tsmpPrdUpdatedDate.Date > DateTime.Now.Date)
                        {
                            tsmpPrdUpdatedDate = DateTime.Now.Date;
                        }
                        itemQuery.ORListQuery.ListFilter.FromModifiedDate.SetValue(tsmpPrdUpdatedDate, true);
                    }
                    // Owner ID "0" asks QuickBooks to return each item's public data extensions
                    // (custom fields).
                    itemQuery.OwnerIDList.Add("0");
                    if (IsItration)
                    {
                        int x = 0;
                        do
                        {
                            // Same paging contract as the customer loop: read a page, note the
                            // remaining count and iterator ID, then continue with that ID.
                            IResponse response = SessionManager.DoRequests(requestMsgSet).ResponseList.GetAt(0);
                            itemRetList = (IORItemRetList)response.Detail;
                            itrRemainingCount = response.iteratorRemainingCount;
                            itertorID = response.iteratorID;
                            itrRemainingCount = response.iteratorRemainingCount;
                            if (x == 0)
                            {
                                itrTotalCount = itrRemainingCount + pageSize; //Remain + TopXX
                                if (itrTotalCount > pageSize)
                                {
                                    itrCurrentCount += pageSize;
                                }
                            }
                            else
                            {
                                if (itrTotalCount > itrCurrentCount + pageSize)
                                {
                                    itrCurrentCount += pageSize;
                                }
                                else
                                {
                                    itrCurrentCount = itrTotalCount;
                                }
                            }
                            x++;
                            if (itemRetList != null)
                            {
                                for (int i = 0; i <= itemRetList.Count - 1; i++)
                                {
                                    IORItemRet itemRet = null;
                                    itemRet = itemRetList.GetAt(i);
                                    // A failure while parsing one item skips that item, and the
                                    // rest of the page continues. The non-iterative branch below
                                    // has no such guard, so a failure there goes to the outer
                                    // catch.
                                    try
                                    {
                                        // ParseItemResponse receives lstItem by ref.
                                        // GetInventorySiteDetails later uses that list as the set
                                        // of ListIDs to query, and a null result is not added to
                                        // the item list.
                                        QBDItemResponse objItem = ParseItemResponse(itemRet, ref lstItem);

                                        if (objItem != null)
                                            arrLstItem.Add(objItem);
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                            }
                            //Sets the 'iterator' attribute to 'itContinue'.
                            //Sets the 'iteratorID' attribute to the 'iteratorID' in the previous Response.
                            itemQuery.iterator.SetValue(ENiterator.itContinue);
                            itemQuery.iteratorID.SetValue(itertorID);
                        } while (itrRemainingCount > 0);
                    }
                    else
                    {
                        IResponse response = SessionManager.DoRequests(requestMsgSet).ResponseList.GetAt(0);
                        itemRetList = (IORItemRetList)response.Detail;
                        if (itemRetList != null)
                        {
                            for (int i = 0; i <= itemRetList.Count - 1; i++)
                            {
                                IORItemRet itemRet = null;
                                itemRet = itemRetList.GetAt(i);
                                QBDItemResponse objItem = ParseItemResponse(itemRet, ref lstItem);

                                if (objItem != null)
                                    arrLstItem.Add(objItem);
                            }
                        }

                    }
                    // Only the emptiness of InventorySiteID is checked here. Site details are
                    // fetched only if parsing collected at least one ListID.
                    if (!string.IsNullOrEmpty(InventorySiteID))
                    {
                        if (lstItem != null && lstItem.Count > 0)
                        {
                            arrLstItem = GetInventorySiteDetails(SessionManager, objAccountingSoftwareDTO, lstItem, arrLstItem);
                        }
                    }
                    // Success triplet: code, text, then the item list, which may have been
                    // enriched with site details.
                    arrLstSoftware.Add("0");
                    arrLstSoftware.Add("Success");
                    arrLstSoftware.Add(arrLstItem);
                }
                else
                {
                    arrLstSoftware.Add("1");
                    arrLstSoftware.Add("Error");
                    // As in DownloadCustomers, the stored connection message is reported once and
                    // then cleared.
                    if (connectionmsg != "")
                    {
                        arrLstSoftware.Add(connectionmsg);
                        connectionmsg = "";
                    }
                    else
                    {
                        arrLstSoftware.Add(strErrorConnecttoQB);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one rethrown from GetInventorySiteDetails, is logged and
                // rethrown, and the finally block still disconnects.
                m_Logger.Exception(ex);
                throw ex;
            }
            finally
            {
                DisconnectFromQuickBooks(SessionManager);
                if (SessionManager != null)
                {
                    SessionManager = null;
                }
            }
            return arrLstSoftware;
        }

        /// <summary>
        /// Sends a single ItemSitesQuery for all collected ListIDs on the already open session. It
        /// attaches each site row's quantity, site and optional bin location to the matching
        /// downloaded item. It then turns each item's site list into a JSON string, and returns the
        /// same list instance it was given, modified in place.
        /// </summary>
        private List<QBDItemResponse> GetInventorySiteDetails(QBSessionManager Inventory_SessionManager, AccountingSoftwareDTO objAccountingSoftwareDTO, List<string> lstitemListID, List<QBDItemResponse> arrLst)
        {
            IMsgSetRequest requestMsgSetITEMSITE = null;
            try
            {
                requestMsgSetITEMSITE = GetLatestMessageSetRequestInterface(Inventory_SessionManager, objAccountingSoftwareDTO.BaseVersion);
                requestMsgSetITEMSITE.Attributes.OnError = ENRqOnError.roeContinue;

                IItemSitesQuery ItemSitesQueryRq = null;
                ItemSitesQueryRq = requestMsgSetITEMSITE.AppendItemSitesQueryRq();

                foreach (string strlstListId in lstitemListID)
                {
                    // All ListIDs go into one filter, so a single request covers every item.
                    ItemSitesQueryRq.ORItemSitesQuery.ItemSitesFilter.ORItemSitesFilter.ItemSiteFilter.ItemFilter.ORItemFilter.ListIDList.Add(strlstListId);
                }
                IResponse oRespITEMSITE = Inventory_SessionManager.DoRequests(requestMsgSetITEMSITE).ResponseList.GetAt(0);
                IItemSitesRetList itemSITERetDetailsList = null;
                itemSITERetDetailsList = (IItemSitesRetList)oRespITEMSITE.Detail;

                // When no site rows come back, the items are returned unchanged and their
                // InventorySiteDetails are not set.
                if (itemSITERetDetailsList != null && itemSITERetDetailsList.Count > 0)
                {
                    List<QBDItemResponse> lstFilteredItem = new List<QBDItemResponse>();
                    for (int i = 0; i < itemSITERetDetailsList.Count; i++)
                    {
                        IItemSitesRet orItemSiteRet = null;
                        orItemSiteRet = itemSITERetDetailsList.GetAt(i);
                        // The ortype says which reference carries the item's ListID, either an
                        // inventory item or an inventory assembly.
                        if (orItemSiteRet.ORItemAssemblyORInventory.ortype == ENORItemAssemblyORInventory.oriaoriItemInventoryRef)
                        {
                            // Selects the downloaded items whose ListID matches the item reference
                            // of this site row.
                            lstFilteredItem = arrLst.Where(e => e.ListID.ToUpper() == orItemSiteRet.ORItemAssemblyORInventory.ItemInventoryRef.ListID.GetValue()).ToList();
                        }
                        else if (orItemSiteRet.ORItemAssemblyORInventory.ortype == ENORItemAssemblyORInventory.oriaoriItemInventoryAssemblyRef)
                        {
                            lstFilteredItem = arrLst.Where(e => e.ListID.ToUpper() == orItemSiteRet.ORItemAssemblyORInventory.ItemInventoryAssemblyRef.ListID.GetValue()).ToList();
                        }
                        // A detail entry is added only when a matching item exists and the row has
                        // a non-empty site name and a quantity. It goes on the first matching
                        // item.
                        if (lstFilteredItem.Count > 0)
                        {
                            if (orItemSiteRet.InventorySiteRef != null && orItemSiteRet.InventorySiteRef.FullName != null && orItemSiteRet.QuantityOnHand != null && UtilityFunctions.ToStr(orItemSiteRet.InventorySiteRef.FullName.GetValue()) != "")
                            {
                                InventorySiteDetailDTO objinvSite = new InventorySiteDetailDTO();
                                // The list is created on first use, so an item with several site
                                // rows collects one entry per row.
                                if (lstFilteredItem[0].LstInventorySiteDetails == null)
                                {
                                    lstFilteredItem[0].LstInventorySiteDetails = new List<InventorySiteDetailDTO>();
                                }
                                objinvSite.Quantity = UtilityFunctions.ToDouble(orItemSiteRet.QuantityOnHand.GetValue());
                                objinvSite.InventorySite = UtilityFunctions.ToStr(orItemSiteRet.InventorySiteRef.FullName.GetValue());
                                objinvSite.ItemListID = lstFilteredItem[0].ListID;
                                objinvSite.InventorySite_Id = UtilityFunctions.ToStr(orItemSiteRet.InventorySiteRef.ListID.GetValue());
                                // The bin location is filled only when a location reference with a
                                // non-empty name is present.
                                if (orItemSiteRet.InventorySiteLocationRef != null && orItemSiteRet.InventorySiteLocationRef.FullName != null && UtilityFunctions.ToStr(orItemSiteRet.InventorySiteLocationRef.FullName.GetValue()) != "")
                                {
                                    objinvSite.BinLocation = UtilityFunctions.ToStr(orItemSiteRet.InventorySiteLocationRef.FullName.GetValue());
                                    objinvSite.BinLocationListID = UtilityFunctions.ToStr(orItemSiteRet.InventorySiteLocationRef.ListID.GetValue());
                                }

                                lstFilteredItem[0].LstInventorySiteDetails.Add(objinvSite);
                                objinvSite = null;
                            }
                        }
                    }
                    // Every item, with or without sites, ends with a JSON string or "" in
                    // InventorySiteDetails and a null LstInventorySiteDetails, so the response
                    // carries only the serialized form.
                    foreach (QBDItemResponse objItem in arrLst)
                    {
                        if (objItem.LstInventorySiteDetails != null && objItem.LstInventorySiteDetails.Count > 0)
                        {
                            objItem.InventorySiteDetails = CommonUtility.covertObjectToJson(objItem.LstInventorySiteDetails);
                            objItem.LstInventorySiteDetails = null;
                        }
                        else
                        {
                            objItem.InventorySiteDetails = "";
                            objItem.LstInventorySiteDetails = null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_Logger.Exception(ex);
                // The exception reaches the catch in DownloadAllItems, which logs it again and
                // rethrows it.
                throw ex;
            }
            return arrLst;
        }



    }
}
