/*
 * Finds the QuickBooks Desktop customer that matches an order's customer, using matching criteria
 * that each carry a field name (email or another field), a store-formatted value and a priority.
 * When email criteria exist, it first tries a lookup in a CSV export through
 * ReadCustomerNameFromDataTable and SearchCustomerInQBD. Otherwise, or as a fallback, it pages
 * through QuickBooks customer queries 500 at a time, collecting candidates in a dictionary keyed
 * by upper-case full name, and then picks one by criterion priority 1, 2 and 3. A single query by
 * full name runs instead when there are no email criteria or when the email block threw. With
 * multi-currency checking on, customers whose currency differs from the order's are kept out of
 * the results and are reported through the caller's list instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Interop.QBFC16;
using UnifyDTO.Request;
using UnifyDTO.Response;
using System.IO;
using System.Collections;
using System.Data;
using UnifyDTO;
using UnifyDTO.Common;
using UnifyUtility;

namespace UnifyAccounting
{
    internal partial class QBCommon : IAccounting
    {
        /// <summary>
        /// Returns true with customerListID and customerName set when a match is chosen. Otherwise
        /// it returns false and both outputs stay empty strings, because they are assigned only
        /// just before a return of true. lstNameOfCustomerFoundWithDifferentCurrency is created on
        /// first use if it is null and is only ever appended to. Names can therefore repeat in it,
        /// and any entries the caller passed in are kept.
        /// </summary>
        private bool SearchCustomerAsPerMatchingCreteria(QBSessionManager qbSessionManager, out string customerListID, out string customerName, List<OrderCustomerMatchingCriteria> lst, OrderCustomer L_OrderCustomer, ref List<string> lstNameOfCustomerFoundWithDifferentCurrency)
        {
            IMsgSetRequest requestMsgSet = null;
            // Only ever assigned false. Every successful match leaves through an explicit return
            // true, so reaching the end of the method means there was no match or an exception was
            // caught.
            bool isSuccess = false;
            customerListID = "";
            customerName = "";
            // Holds the upper-cased StoreNameFormat values of the email criteria. The paged loops
            // test each customer's upper-cased Email against it with ArrayList.Contains, so an
            // email must match exactly apart from case.
            ArrayList arr = new ArrayList();
            List<OrderCustomerMatchingCriteria> lstCriteria = null;
            List<OrderCustomerMatchingCriteria> newlstCriteria = null;
            List<OrderCustomerMatchingCriteria> newlstCriteria_With_Priority = null;
            ICustomerRetList customerList = null;
            ICustomerRet customerRet = null;
            ICustomerQuery customerQuery = null;
            // The key is the customer's FullName in upper case. The value is "ListID:EMAIL" when
            // the customer matched by email, or the bare ListID when it matched by name. The
            // resolution step below tells the two kinds apart by whether the value contains ':'.
            Dictionary<string, string> dictListOfFoundFullName = null;
            // Carries the iterator ID from each page's response into the next itContinue request.
            string iteratorId = "";
            // This is set only by the catch inside the email block. It is read by the name search,
            // which follows that same block.
            bool isAnyExceptionThrown = false;
            // Set as soon as email criteria exist. When it is true and the email block finishes
            // without throwing, the name search at the end is skipped, even if no customer was
            // resolved.
            bool isEmailOnlyMatchingCheck = false;
            try
            {
                #region SEARCH ON EMAIL
                // The message set is built for the version taken from CommonUtility.BaseVersion.
                // The single customer query appended to it is reused for every page of the paged
                // searches.
                requestMsgSet = GetLatestMessageSetRequestInterface(qbSessionManager, UtilityFunctions.ToInt(CommonUtility.BaseVersion));
                // With roeContinue, an error in one request does not stop the rest of the set from
                // being processed.
                requestMsgSet.Attributes.OnError = Interop.QBFC16.ENRqOnError.roeContinue;
                customerQuery = requestMsgSet.AppendCustomerQueryRq();
                // The paged loops read FullName, ListID, Email and CurrencyRef from each returned
                // customer, so the element list filled here has to let those through.
                AddRetrivalFieldInCustomerSearch(customerQuery.IncludeRetElementList, UnifyUtility.Enums.SearchLocation.BillingAndShipping);
                // AccMatchFieldName is compared in upper case, so "Email" and "email" both count.
                // A null AccMatchFieldName would throw here, outside the inner try, and the outer
                // catch would log it.
                lstCriteria = lst.Where(dto => dto.AccMatchFieldName.ToUpper() == "EMAIL").ToList();
                if (lstCriteria != null && lstCriteria.Count > 0)
                {
                    try
                    {
                        // Because this is set before any lookup, even a search that finds nothing
                        // keeps the name search from running. Only an exception inside this try
                        // brings the name search back.
                        isEmailOnlyMatchingCheck = true;
                        #region SEARCHING IN CSV FILE
                        // When a CSV export exists, the customer is looked up in the file first.
                        // The paged QuickBooks search then runs only as a fallback, when that
                        // lookup fails and the order has a LastDownloadedDate.
                        if (File.Exists(Customer_Csv_fileName_path))
                        {
                            /* STEP 1) FIRST WE GET ALL NAME OF CUSTOMER THT NEED TO BE CHECKED TO COMPARED WITH CSV FILE
                                            VALUE.
                             * STEP 2) SO FOR THAT WE CALL ReadCustomerNameFromDataTable() METHOD WITH ARG DataTable AND 
                             *          LIST<string> NAME.
                             * STEP 3)NOW WE CALL SearchCustomerInQBD METHOD WITH ARG FULL NAME.*/
                            ResponseStatusDTO GetResponse = null;
                            //Reads the passed CSV file and returns it as a datatable
                            try
                            {
                                // Any error while reading or scanning the file is swallowed.
                                // GetResponse then stays null, which sends control to the paged
                                // fallback below.
                                DataTable vendor = UnifyUtility.CommonUtility.ReadCsvFile(Customer_Csv_fileName_path);
                                // The email criteria's StoreNameFormat values are passed as the
                                // values to look for in the table.
                                GetResponse = ReadCustomerNameFromDataTable(vendor, lstCriteria.Select(x => x.StoreNameFormat).ToList());
                            }
                            catch (Exception ex1) { }
                            // StatusCode 0 is treated as success, both for the CSV lookup and for
                            // the QuickBooks search that follows it.
                            if (GetResponse != null && GetResponse.StatusCode == 0)
                            {
                                // On success, the CSV lookup's Data is a full customer name, and
                                // that name is used to fetch the customer from QuickBooks.
                                string ExactCustomerNameFull = (string)GetResponse.Data;
                                //do search
                                GetResponse = SearchCustomerInQBD(qbSessionManager, ExactCustomerNameFull, null);
                                if (GetResponse != null && GetResponse.StatusCode == 0)
                                {
                                    QBDCustomerResponse returnDTO = (QBDCustomerResponse)GetResponse.Data;
                                    // When multi-currency checking is on, a currency mismatch is
                                    // recorded, and the customer is not added to the found list
                                    // below, as in the paged searches.
                                    bool isCurrencyMismatch = false;
                                    if (UnifyDTO.UtilityFunctions.ToBoolean(L_OrderCustomer.IsMultiCurrencyCheck))
                                    {
                                        // The currencies are compared ignoring case. The paged
                                        // searches below reach the same rule by upper-casing both
                                        // sides.
                                        if (returnDTO == null || !returnDTO.Currency.Equals(L_OrderCustomer.Currency, StringComparison.OrdinalIgnoreCase))
                                        {
                                            if (lstNameOfCustomerFoundWithDifferentCurrency == null)
                                            {
                                                lstNameOfCustomerFoundWithDifferentCurrency = new List<string>();
                                            }
                                            // Names are recorded in upper case, like every other
                                            // entry added to this list.
                                            lstNameOfCustomerFoundWithDifferentCurrency.Add(returnDTO.Fullname.ToUpper());
                                            isCurrencyMismatch = true;
                                        }
                                    }
                                    if (dictListOfFoundFullName == null)
                                    {
                                        dictListOfFoundFullName = new Dictionary<string, string>();
                                    }
                                    if (!isCurrencyMismatch && !dictListOfFoundFullName.ContainsKey(returnDTO.Fullname.ToUpper()))
                                    {
                                        // The entry is stored with the ":EMAIL" suffix, so the
                                        // resolution step treats this customer as an email match.
                                        dictListOfFoundFullName.Add(returnDTO.Fullname.ToUpper(), returnDTO.ListID + ":" + returnDTO.EmailAddress.ToUpper());
                                    }
                                }
                            }
                            else if (L_OrderCustomer != null && L_OrderCustomer.LastDownloadedDate != null)
                            {
                                // The CSV lookup failed, so the email values are gathered for
                                // matching against each QuickBooks customer's Email field.
                                arr = new ArrayList();
                                foreach (OrderCustomerMatchingCriteria obj in lstCriteria)
                                {
                                    arr.Add(obj.StoreNameFormat.ToUpper());
                                }

                                #region SEARCHING ONLINE QB
                                // From here on, lstCriteria holds only the non-email criteria,
                                // which are matched against FullName. arr must already be built
                                // from the email criteria, because this reassignment drops them.
                                lstCriteria = lst.Where(dto => dto.AccMatchFieldName.ToUpper() != "EMAIL").ToList();
                                // Only customers modified between the order's LastDownloadedDate
                                // and now are requested.
                                customerQuery.ORCustomerListQuery.CustomerListFilter.FromModifiedDate.SetValue(L_OrderCustomer.LastDownloadedDate.Value, true);
                                customerQuery.ORCustomerListQuery.CustomerListFilter.ToModifiedDate.SetValue(DateTime.Now, true);
                                // itStart opens a new iterator. Each later pass switches to
                                // itContinue with the iterator ID returned by the previous
                                // response.
                                customerQuery.iterator.SetValue(ENiterator.itStart);
                                // Pages hold at most 500 customers. For example, 1,200 matching
                                // customers give responses reporting 700, 200 and then 0
                                // remaining, so the loop makes three requests.
                                customerQuery.ORCustomerListQuery.CustomerListFilter.MaxReturned.SetValue(500);
                                Int64 iteratorRemainingCount = 0;
                                do
                                {
                                    // Each pass resends the same message set. Only the iterator
                                    // fields on customerQuery change between passes.
                                    IMsgSetResponse responseMsgSet = qbSessionManager.DoRequests(requestMsgSet);
                                    IResponse iIResponse = responseMsgSet.ResponseList.GetAt(0);
                                    iteratorRemainingCount = iIResponse.iteratorRemainingCount;
                                    iteratorId = iIResponse.iteratorID;
                                    // When Detail is not a customer list holding entries, the page
                                    // is skipped and only the iterator fields are advanced.
                                    customerList = (ICustomerRetList)iIResponse.Detail;
                                    if (customerList != null)
                                    {
                                        for (int i = 0; i <= customerList.Count - 1; i++)
                                        {
                                            customerRet = customerList.GetAt(i);
                                            // A customer whose upper-cased Email equals one of the
                                            // email values is an email match. Any other customer,
                                            // including one with no Email, falls through to the
                                            // name check in the else branch.
                                            if (customerRet != null && customerRet.Email != null && arr.Contains(customerRet.Email.GetValue().ToUpper()))
                                            {
                                                if (UtilityFunctions.ToBoolean(L_OrderCustomer.IsMultiCurrencyCheck))
                                                {
                                                    // With multi-currency checking on, a customer with
                                                    // no currency reference counts as a mismatch.
                                                    if (customerRet.CurrencyRef == null || customerRet.CurrencyRef.FullName == null || customerRet.CurrencyRef.FullName.GetValue().ToUpper() != L_OrderCustomer.Currency.ToUpper())
                                                    {
                                                        if (lstNameOfCustomerFoundWithDifferentCurrency == null)
                                                        {
                                                            lstNameOfCustomerFoundWithDifferentCurrency = new List<string>();
                                                        }
                                                        lstNameOfCustomerFoundWithDifferentCurrency.Add(customerRet.FullName.GetValue().ToUpper());
                                                        // Moves on to the next customer, so a mismatched
                                                        // customer is never added to
                                                        // dictListOfFoundFullName.
                                                        continue;
                                                    }
                                                }
                                                if (dictListOfFoundFullName == null)
                                                {
                                                    dictListOfFoundFullName = new Dictionary<string, string>();
                                                }
                                                if (!dictListOfFoundFullName.ContainsKey(customerRet.FullName.GetValue()))
                                                {
                                                    // Email matches are stored as "ListID:EMAIL".
                                                    dictListOfFoundFullName.Add(customerRet.FullName.GetValue().ToUpper(), customerRet.ListID.GetValue() + ":" + customerRet.Email.GetValue().ToUpper());
                                                }
                                            }
                                            else
                                            {
                                                // Name matching compares each non-email criterion's
                                                // StoreNameFormat with the customer's FullName,
                                                // ignoring case.
                                                IEnumerable<OrderCustomerMatchingCriteria> SearchCriteria = lstCriteria.Where(dto => dto.StoreNameFormat.ToUpper() == customerRet.FullName.GetValue().ToUpper());
                                                if (SearchCriteria != null)
                                                {
                                                    newlstCriteria = SearchCriteria.ToList();
                                                }
                                                if (newlstCriteria != null && newlstCriteria.Count > 0)
                                                {
                                                    if (UtilityFunctions.ToBoolean(L_OrderCustomer.IsMultiCurrencyCheck))
                                                    {
                                                        if (customerRet.CurrencyRef == null || customerRet.CurrencyRef.FullName == null || customerRet.CurrencyRef.FullName.GetValue().ToUpper() != L_OrderCustomer.Currency.ToUpper())
                                                        {
                                                            if (lstNameOfCustomerFoundWithDifferentCurrency == null)
                                                            {
                                                                lstNameOfCustomerFoundWithDifferentCurrency = new List<string>();
                                                            }
                                                            lstNameOfCustomerFoundWithDifferentCurrency.Add(customerRet.FullName.GetValue().ToUpper());

                                                            // Besides the customer's own name, the AlternateName
                                                            // of the first matching criterion is also reported
                                                            // as a different-currency name, when it is
                                                            // non-empty.
                                                            if (UtilityFunctions.ToStr(newlstCriteria[0].AlternateName) != "")
                                                            {
                                                                lstNameOfCustomerFoundWithDifferentCurrency.Add(UtilityFunctions.ToStr(newlstCriteria[0].AlternateName).ToUpper());
                                                            }
                                                            continue;
                                                        }
                                                    }
                                                    if (dictListOfFoundFullName == null)
                                                    {
                                                        dictListOfFoundFullName = new Dictionary<string, string>();
                                                    }
                                                    if (!dictListOfFoundFullName.ContainsKey(customerRet.FullName.GetValue()))
                                                    {
                                                        // Name matches are stored as the bare ListID with no
                                                        // ':', which is how the resolution step tells them
                                                        // from email matches.
                                                        dictListOfFoundFullName.Add(customerRet.FullName.GetValue().ToUpper(), customerRet.ListID.GetValue());
                                                    }
                                                }
                                            }

                                        }
                                    }
                                    // Prepares the next page. The loop condition uses the
                                    // remaining count from the response just read.
                                    customerQuery.iterator.SetValue(ENiterator.itContinue);
                                    customerQuery.iteratorID.SetValue(iteratorId);
                                }
                                while (iteratorRemainingCount > 0);
                                #endregion
                            }
                        }
                        #endregion
                        #region SEARCHING ONLINE QB
                        else
                        {
                            //always fetch data from QB in case of customer not found in the csv file.
                            arr = new ArrayList();
                            // No CSV export exists, so QuickBooks is always searched, with the
                            // email values gathered the same way as in the fallback above.
                            foreach (OrderCustomerMatchingCriteria obj in lstCriteria)
                            {
                                arr.Add(obj.StoreNameFormat.ToUpper());
                            }

                            // As above, the non-email criteria replace lstCriteria only after arr
                            // has been filled.
                            lstCriteria = lst.Where(dto => dto.AccMatchFieldName.ToUpper() != "EMAIL").ToList();
                            // Without a LastDownloadedDate, no modified-date filter is set, so the
                            // iterator walks every customer the query returns.
                            if (L_OrderCustomer != null && L_OrderCustomer.LastDownloadedDate != null)
                            {
                                customerQuery.ORCustomerListQuery.CustomerListFilter.FromModifiedDate.SetValue(L_OrderCustomer.LastDownloadedDate.Value, true);
                                customerQuery.ORCustomerListQuery.CustomerListFilter.ToModifiedDate.SetValue(DateTime.Now, true);
                            }
                            // Paging and per-customer matching below follow the same steps as the
                            // CSV fallback loop. Email matches are stored as "ListID:EMAIL" and
                            // name matches as the bare ListID.
                            customerQuery.iterator.SetValue(ENiterator.itStart);
                            customerQuery.ORCustomerListQuery.CustomerListFilter.MaxReturned.SetValue(500);
                            Int64 iteratorRemainingCount = 0;
                            do
                            {
                                IMsgSetResponse responseMsgSet = qbSessionManager.DoRequests(requestMsgSet);
                                IResponse iIResponse = responseMsgSet.ResponseList.GetAt(0);
                                iteratorRemainingCount = iIResponse.iteratorRemainingCount;
                                iteratorId = iIResponse.iteratorID;
                                customerList = (ICustomerRetList)iIResponse.Detail;
                                if (customerList != null)
                                {
                                    for (int i = 0; i <= customerList.Count - 1; i++)
                                    {
                                        customerRet = customerList.GetAt(i);
                                        if (customerRet != null && customerRet.Email != null && arr.Contains(customerRet.Email.GetValue().ToUpper()))
                                        {
                                            if (UtilityFunctions.ToBoolean(L_OrderCustomer.IsMultiCurrencyCheck))
                                            {
                                                if (customerRet.CurrencyRef == null || customerRet.CurrencyRef.FullName == null || customerRet.CurrencyRef.FullName.GetValue().ToUpper() != L_OrderCustomer.Currency.ToUpper())
                                                {
                                                    if (lstNameOfCustomerFoundWithDifferentCurrency == null)
                                                    {
                                                        lstNameOfCustomerFoundWithDifferentCurrency = new List<string>();
                                                    }
                                                    lstNameOfCustomerFoundWithDifferentCurrency.Add(customerRet.FullName.GetValue().ToUpper());
                                                    continue;
                                                }
                                            }
                                            if (dictListOfFoundFullName == null)
                                            {
                                                dictListOfFoundFullName = new Dictionary<string, string>();
                                            }
                                            if (!dictListOfFoundFullName.ContainsKey(customerRet.FullName.GetValue()))
                                            {
                                                dictListOfFoundFullName.Add(customerRet.FullName.GetValue().ToUpper(), customerRet.ListID.GetValue() + ":" + customerRet.Email.GetValue().ToUpper());
                                            }
                                        }
                                        else
                                        {
                                            IEnumerable<OrderCustomerMatchingCriteria> SearchCriteria = lstCriteria.Where(dto => dto.StoreNameFormat.ToUpper() == customerRet.FullName.GetValue().ToUpper());
                                            if (SearchCriteria != null)
                                            {
                                                newlstCriteria = SearchCriteria.ToList();
                                            }
                                            if (newlstCriteria != null && newlstCriteria.Count > 0)
                                            {
                                                if (UtilityFunctions.ToBoolean(L_OrderCustomer.IsMultiCurrencyCheck))
                                                {
                                                    if (customerRet.CurrencyRef == null || customerRet.CurrencyRef.FullName == null || customerRet.CurrencyRef.FullName.GetValue().ToUpper() != L_OrderCustomer.Currency.ToUpper())
                                                    {
                                                        if (lstNameOfCustomerFoundWithDifferentCurrency == null)
                                                        {
                                                            lstNameOfCustomerFoundWithDifferentCurrency = new List<string>();
                                                        }
                                                        lstNameOfCustomerFoundWithDifferentCurrency.Add(customerRet.FullName.GetValue().ToUpper());

                                                        if (UtilityFunctions.ToStr(newlstCriteria[0].AlternateName) != "")
                                                        {
                                                            lstNameOfCustomerFoundWithDifferentCurrency.Add(UtilityFunctions.ToStr(newlstCriteria[0].AlternateName).ToUpper());
                                                        }
                                                        continue;
                                                    }
                                                }
                                                if (dictListOfFoundFullName == null)
                                                {
                                                    dictListOfFoundFullName = new Dictionary<string, string>();
                                                }
                                                if (!dictListOfFoundFullName.ContainsKey(customerRet.FullName.GetValue()))
                                                {
                                                    dictListOfFoundFullName.Add(customerRet.FullName.GetValue().ToUpper(), customerRet.ListID.GetValue());
                                                }
                                            }
                                        }

                                    }
                                }
                                customerQuery.iterator.SetValue(ENiterator.itContinue);
                                customerQuery.iteratorID.SetValue(iteratorId);
                            }
                            while (iteratorRemainingCount > 0);
                        }
                        #endregion

                        // With more than one candidate, the criteria are tried by Priority 1, then
                        // 2, then 3. Within each priority, criteria are taken in list order and
                        // the first hit returns.
                        if (dictListOfFoundFullName != null && dictListOfFoundFullName.Count > 1)
                        {
                            // Criteria with any other Priority value take no part in choosing
                            // between several candidates.
                            newlstCriteria_With_Priority = lst.Where(dto => dto.Priority == 1).ToList();
                            //first priority search
                            if (newlstCriteria_With_Priority != null && newlstCriteria_With_Priority.Count > 0)
                            {

                                // For each criterion, an exact upper-case name key is checked
                                // before any email-matched candidate.
                                foreach (OrderCustomerMatchingCriteria obj in newlstCriteria_With_Priority)
                                {
                                    // An exact full-name hit returns the ListID part of the
                                    // stored value, without any ":EMAIL" suffix.
                                    if (dictListOfFoundFullName.ContainsKey(obj.StoreNameFormat.ToUpper()))
                                    {
                                        customerListID = dictListOfFoundFullName[obj.StoreNameFormat.ToUpper()].Split(':')[0];
                                        // The name returned is the criterion's value in upper
                                        // case, which equals the dictionary key.
                                        customerName = obj.StoreNameFormat.ToUpper();
                                        return true;
                                    }
                                    else
                                    {
                                        // When this criterion's name is not a candidate, the first
                                        // candidate found by email wins, whatever email it
                                        // matched. If no candidate was found by email, the next
                                        // criterion is tried.
                                        foreach (KeyValuePair<string, string> item in dictListOfFoundFullName)
                                        {
                                            if (item.Value.Contains(":"))
                                            {
                                                string[] vendorSplit = item.Value.Split(new[] { ":" }, StringSplitOptions.RemoveEmptyEntries);
                                                customerListID = vendorSplit[0];
                                                customerName = item.Key;
                                                vendorSplit = null;
                                                return true;
                                            }
                                        }
                                    }
                                }
                            }
                            //second priority search
                            newlstCriteria_With_Priority = lst.Where(dto => dto.Priority == 2).ToList();
                            if (newlstCriteria_With_Priority != null && newlstCriteria_With_Priority.Count > 0)
                            {

                                // Priority 2 criteria follow the same two rules as priority 1: an
                                // exact name key first, and otherwise the first email-matched
                                // candidate.
                                foreach (OrderCustomerMatchingCriteria obj in newlstCriteria_With_Priority)
                                {
                                    if (dictListOfFoundFullName.ContainsKey(obj.StoreNameFormat.ToUpper()))
                                    {
                                        customerListID = dictListOfFoundFullName[obj.StoreNameFormat.ToUpper()].Split(':')[0];
                                        customerName = obj.StoreNameFormat.ToUpper();
                                        return true;
                                    }
                                    else
                                    {
                                        foreach (KeyValuePair<string, string> item in dictListOfFoundFullName)
                                        {
                                            if (item.Value.Contains(":"))
                                            {
                                                string[] vendorSplit = item.Value.Split(new[] { ":" }, StringSplitOptions.RemoveEmptyEntries);
                                                customerListID = vendorSplit[0];
                                                customerName = item.Key;
                                                vendorSplit = null;
                                                return true;
                                            }
                                        }
                                    }
                                }
                            }

                            //third priority search
                            newlstCriteria_With_Priority = lst.Where(dto => dto.Priority == 3).ToList();
                            // Priority 3 has a stricter fallback: only a candidate whose stored
                            // value contains this criterion's own upper-cased value after ':' is
                            // taken.
                            if (newlstCriteria_With_Priority != null && newlstCriteria_With_Priority.Count > 0)
                            {

                                foreach (OrderCustomerMatchingCriteria obj in newlstCriteria_With_Priority)
                                {
                                    if (dictListOfFoundFullName.ContainsKey(obj.StoreNameFormat.ToUpper()))
                                    {
                                        customerListID = dictListOfFoundFullName[obj.StoreNameFormat.ToUpper()].Split(':')[0];
                                        customerName = obj.StoreNameFormat.ToUpper();
                                        return true;
                                    }
                                    else
                                    {
                                        foreach (KeyValuePair<string, string> item in dictListOfFoundFullName)
                                        {
                                            if (item.Value.Contains(":" + obj.StoreNameFormat.ToUpper()))
                                            {
                                                string[] vendorSplit = item.Value.Split(new[] { ":" }, StringSplitOptions.RemoveEmptyEntries);
                                                customerListID = vendorSplit[0];
                                                customerName = item.Key;
                                                vendorSplit = null;
                                                return true;
                                            }
                                        }
                                    }
                                }
                            }

                        }
                        else if (dictListOfFoundFullName != null && dictListOfFoundFullName.Count == 1)
                        {
                            // A single candidate is returned without looking at priorities. An
                            // email-matched value is split down to its ListID, while a
                            // name-matched value is already the ListID.
                            if (dictListOfFoundFullName.First().Value.Contains(":"))
                            {
                                string[] vendorSplit = dictListOfFoundFullName.First().Value.Split(new[] { ":" }, StringSplitOptions.RemoveEmptyEntries);
                                customerListID = vendorSplit[0];
                                customerName = dictListOfFoundFullName.First().Key;
                                vendorSplit = null;
                            }
                            else
                            {
                                // A value with no ':' came from a name match and is the ListID as
                                // stored.
                                customerListID = dictListOfFoundFullName.First().Value;
                                customerName = dictListOfFoundFullName.First().Key;
                            }
                            // The name returned is the upper-cased key, not the FullName as cased
                            // in QuickBooks.
                            return true;
                        }
                    }
                    catch (Exception)
                    {
                        // This marks the email search as failed, so the name search below still
                        // runs in the same call.
                        isAnyExceptionThrown = true;
                    }
                }
                #endregion
                // When the email block found no usable candidate, or no criterion picked one among
                // several, control reaches here without a match. Since the name search runs only
                // when there were no email criteria or that block threw, an email search that
                // simply found nothing ends in false.
                if (isAnyExceptionThrown || isEmailOnlyMatchingCheck == false)
                {
                    #region OTHERWISE CHECK ON NAME
                    //CHECK ON NAME

                    lstCriteria = lst.Where(dto => dto.AccMatchFieldName.ToUpper() != "EMAIL").ToList();
                    if (lstCriteria != null && lstCriteria.Count > 0)
                    {
                        // A fresh message set replaces the one used by the email block, so no
                        // iterator or modified-date filter carries over into this query.
                        requestMsgSet.ClearRequests();
                        requestMsgSet = GetLatestMessageSetRequestInterface(qbSessionManager, UtilityFunctions.ToInt(CommonUtility.BaseVersion));
                        requestMsgSet.Attributes.OnError = Interop.QBFC16.ENRqOnError.roeContinue;
                        customerQuery = requestMsgSet.AppendCustomerQueryRq();
                        AddRetrivalFieldInCustomerSearch(customerQuery.IncludeRetElementList, UnifyUtility.Enums.SearchLocation.BillingAndShipping);

                        // Each non-email criterion's StoreNameFormat is added as-is to
                        // FullNameList. QuickBooks then returns only customers with those full
                        // names, in one request with no paging.
                        foreach (OrderCustomerMatchingCriteria obj in lstCriteria)
                        {
                            customerQuery.ORCustomerListQuery.FullNameList.Add(obj.StoreNameFormat);
                        }

                        // Only the first response is read, matching the single query in the set.
                        IMsgSetResponse responseMsgSet = qbSessionManager.DoRequests(requestMsgSet);
                        IResponse iIResponse = responseMsgSet.ResponseList.GetAt(0);
                        customerList = (ICustomerRetList)iIResponse.Detail;
                        if (customerList != null && customerList.Count > 0)
                        {
                            // Returned customers are taken in response order, not by criterion
                            // priority. The first one with an acceptable currency wins.
                            for (int i = 0; i <= customerList.Count - 1; i++)
                            {
                                customerRet = customerList.GetAt(i);
                                if (UtilityFunctions.ToBoolean(L_OrderCustomer.IsMultiCurrencyCheck))
                                {
                                    if (customerRet.CurrencyRef == null || customerRet.CurrencyRef.FullName == null || customerRet.CurrencyRef.FullName.GetValue().ToUpper() != L_OrderCustomer.Currency.ToUpper())
                                    {
                                        if (lstNameOfCustomerFoundWithDifferentCurrency == null)
                                        {
                                            lstNameOfCustomerFoundWithDifferentCurrency = new List<string>();
                                        }
                                        lstNameOfCustomerFoundWithDifferentCurrency.Add(customerRet.FullName.GetValue().ToUpper());
                                        continue;
                                    }
                                }
                                // Unlike the email path, the name is returned in QuickBooks' own
                                // casing.
                                customerListID = customerRet.ListID.GetValue();
                                customerName = customerRet.FullName.GetValue();
                                return true;
                            }
                        }
                    }
                    #endregion
                }

            }
            catch (Exception ex)
            {
                // Any exception outside the email block's own try, including one from the name
                // search, is logged here and the method returns false.
                m_Logger.Exception(ex, true);
                isSuccess = false;
            }
            finally
            {
                // Drops the local references. The out values set before a return are unaffected.
                requestMsgSet = null;
                arr = null;
                lstCriteria = null;
                customerList = null;
                customerRet = null;
                customerQuery = null;
                newlstCriteria_With_Priority = null;
            }
            // This is always false here, since every match returns earlier.
            return isSuccess;

        }
    }
}
