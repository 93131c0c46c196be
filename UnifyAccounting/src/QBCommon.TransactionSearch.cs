/*
 * Finds sales receipts, invoices and sales orders in QuickBooks through the QBFC request/response
 * API, either to remove matching copies or to report one that already exists. Each method builds a
 * message set, sends one query request with DoRequests, reads the first response and walks the
 * returned list. The two removal methods then build a second message set with one request per
 * collected TxnID: a void for sales receipts and invoices, a delete for sales orders. They log a
 * line through WriteToFile. The lookup method instead fills a QBDOrderTransactionResponse from the
 * first record that matches. All three catch every exception into m_Logger, so callers only ever
 * see a missing result or no side effect.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using UnifyUtility.Logging;
using UnifyUtility;
using Interop.QBFC16;

using UnifyDTO;

namespace UnifyAccounting
{
    partial class QBCommon : IAccounting
    {
        #region "Private Function"
        /// <summary>
        /// Removes every transaction of the given type whose reference number equals
        /// transactionnumber. Sales receipts and invoices are voided and sales orders are deleted.
        /// The method works in two round trips: it queries by RefNumber to collect the TxnIDs, then
        /// sends one void or delete request per ID in a single batch. It returns nothing, and
        /// failures reach only the logger.
        /// </summary>
        private void SearchAndDeleteTransaction(QBSessionManager qbSessionManager, string transactiontype, string transactionnumber)
        {
            // Any exception from the COM calls, including a failed cast of response.Detail, is
            // caught below and logged, so the caller carries on as if nothing was removed.
            try
            {
                // A blank reference number is skipped entirely, so no query is sent and nothing is
                // removed.
                if (UtilityFunctions.ToStr(transactionnumber) != "")
                {
                    IMsgSetRequest requestSet = null;
                    // The message set is created for the version in CommonUtility.BaseVersion, so
                    // each request appended below must be supported at that version.
                    requestSet = GetLatestMessageSetRequestInterface(qbSessionManager, UtilityFunctions.ToInt(CommonUtility.BaseVersion));
                    // roeContinue makes QuickBooks keep processing later requests in the set when
                    // one fails, which matters for the multi-request void batch further down.
                    requestSet.Attributes.OnError = ENRqOnError.roeContinue;
                    // Holds the TxnID strings gathered from the query and is shared by whichever
                    // case runs; it stays empty when nothing matches.
                    ArrayList lstTransactionIDs = new ArrayList();
                    IResponse response = null;
                    // The type strings are compared exactly and are case-sensitive; any other
                    // value matches no case, so the method does nothing.
                    switch (transactiontype)
                    {
                        case "SALES RECEIPT":
                            ISalesReceiptQuery SearchSR = requestSet.AppendSalesReceiptQueryRq();
                            // A RefNumber filter can return several transactions, because
                            // reference numbers need not be unique, and each one found is voided.
                            SearchSR.ORTxnQuery.RefNumberList.Add(transactionnumber);
                            // Only one request is in the set, so the first response is the query's
                            // answer.
                            response = qbSessionManager.DoRequests(requestSet).ResponseList.GetAt(0);
                            // Only status 0 goes on to voiding; any other status, including one
                            // reporting no match, leaves the data untouched.
                            if (response.StatusCode == 0)
                            {
                                ISalesReceiptRetList QBTransactions = (ISalesReceiptRetList)response.Detail;
                                for (int itrTransaction = 0; itrTransaction < QBTransactions.Count; itrTransaction++)
                                {
                                    // Collects the TxnID rather than the RefNumber, because the
                                    // void request identifies the record by TxnID.
                                    lstTransactionIDs.Add(QBTransactions.GetAt(itrTransaction).TxnID.GetValue());
                                }
                                if (lstTransactionIDs.Count > 0)
                                {
                                    // A fresh message set is built for the void batch, so the
                                    // query request already sent is not submitted a second time.
                                    requestSet.ClearRequests();
                                    requestSet = GetLatestMessageSetRequestInterface(qbSessionManager, UtilityFunctions.ToInt(CommonUtility.BaseVersion));
                                    requestSet.Attributes.OnError = ENRqOnError.roeContinue;
                                    for (int itrTransaction = 0; itrTransaction < lstTransactionIDs.Count; itrTransaction++)
                                    {
                                        // One void request is appended per TxnID. For example, two
                                        // receipts found with ref 1001 give a batch of two void
                                        // requests.
                                        ITxnVoid qbTAdd = requestSet.AppendTxnVoidRq();
                                        qbTAdd.TxnVoidType.SetValue(ENTxnVoidType.tvtSalesReceipt);
                                        qbTAdd.TxnID.SetValue(UtilityFunctions.ToStr(lstTransactionIDs[itrTransaction]));
                                    }
                                    // The batch is sent only when at least one request was
                                    // appended, which the Count > 0 check above already ensures.
                                    if (requestSet != null && requestSet.RequestList != null && requestSet.RequestList.Count > 0)
                                    {
                                        // Only the first response of the batch is inspected, so
                                        // the outcome of the second and later void requests is not
                                        // checked here.
                                        response = qbSessionManager.DoRequests(requestSet).ResponseList.GetAt(0);
                                        if (response.StatusCode >= 0)
                                        {
                                            // The number logged is how many requests were sent in
                                            // the batch, not how many QuickBooks confirmed.
                                            int count = requestSet.RequestList.Count;
                                            WriteToFile(count.ToString() + " Transaction deleted");
                                        }
                                    }
                                }
                            }
                            break;
                        case "INVOICE":
                            // Same two-step flow as the sales receipt case, but the query uses the
                            // invoice filter and the voids use the invoice void type.
                            IInvoiceQuery SearchInvoice = requestSet.AppendInvoiceQueryRq();
                            SearchInvoice.ORInvoiceQuery.RefNumberList.Add(transactionnumber);
                            response = qbSessionManager.DoRequests(requestSet).ResponseList.GetAt(0);
                            if (response.StatusCode == 0)
                            {
                                IInvoiceRetList QBTransactions = (IInvoiceRetList)response.Detail;
                                for (int itrTransaction = 0; itrTransaction < QBTransactions.Count; itrTransaction++)
                                {
                                    lstTransactionIDs.Add(QBTransactions.GetAt(itrTransaction).TxnID.GetValue());
                                }
                                if (lstTransactionIDs.Count > 0)
                                {
                                    requestSet.ClearRequests();
                                    requestSet = GetLatestMessageSetRequestInterface(qbSessionManager, UtilityFunctions.ToInt(CommonUtility.BaseVersion));
                                    requestSet.Attributes.OnError = ENRqOnError.roeContinue;
                                    for (int itrTransaction = 0; itrTransaction < lstTransactionIDs.Count; itrTransaction++)
                                    {
                                        ITxnVoid qbTAdd = requestSet.AppendTxnVoidRq();
                                        // The void type must match the transaction type for
                                        // QuickBooks to find the TxnID.
                                        qbTAdd.TxnVoidType.SetValue(ENTxnVoidType.tvtInvoice);
                                        qbTAdd.TxnID.SetValue(UtilityFunctions.ToStr(lstTransactionIDs[itrTransaction]));
                                    }
                                    if (requestSet != null && requestSet.RequestList != null && requestSet.RequestList.Count > 0)
                                    {
                                        response = qbSessionManager.DoRequests(requestSet).ResponseList.GetAt(0);
                                        if (response.StatusCode >= 0)
                                        {
                                            int count = requestSet.RequestList.Count;
                                            WriteToFile(count.ToString() + " Transaction deleted");
                                        }
                                    }
                                }
                            }
                            break;
                        case "SALES ORDER":
                            // Sales orders are queried through ORTxnNoAccountQuery instead of
                            // ORTxnQuery, because the QBFC sales order query has that shape.
                            ISalesOrderQuery SearchSO = requestSet.AppendSalesOrderQueryRq();
                            SearchSO.ORTxnNoAccountQuery.RefNumberList.Add(transactionnumber);
                            response = qbSessionManager.DoRequests(requestSet).ResponseList.GetAt(0);
                            if (response.StatusCode == 0)
                            {
                                ISalesOrderRetList QBTransactions = (ISalesOrderRetList)response.Detail;
                                for (int itrTransaction = 0; itrTransaction < QBTransactions.Count; itrTransaction++)
                                {
                                    lstTransactionIDs.Add(QBTransactions.GetAt(itrTransaction).TxnID.GetValue());
                                }
                                if (lstTransactionIDs.Count > 0)
                                {
                                    requestSet.ClearRequests();
                                    requestSet = GetLatestMessageSetRequestInterface(qbSessionManager, UtilityFunctions.ToInt(CommonUtility.BaseVersion));
                                    requestSet.Attributes.OnError = ENRqOnError.roeContinue;
                                    for (int itrTransaction = 0; itrTransaction < lstTransactionIDs.Count; itrTransaction++)
                                    {
                                        // Sales orders are removed with a delete request (TxnDel)
                                        // rather than a void, so they are gone, not kept with zero
                                        // amounts.
                                        ITxnDel qbTAdd = requestSet.AppendTxnDelRq();
                                        qbTAdd.TxnDelType.SetValue(ENTxnDelType.tdtSalesOrder);
                                        qbTAdd.TxnID.SetValue(UtilityFunctions.ToStr(lstTransactionIDs[itrTransaction]));
                                    }
                                    if (requestSet != null && requestSet.RequestList != null && requestSet.RequestList.Count > 0)
                                    {
                                        response = qbSessionManager.DoRequests(requestSet).ResponseList.GetAt(0);
                                        if (response.StatusCode >= 0)
                                        {
                                            int count = requestSet.RequestList.Count;
                                            WriteToFile(count.ToString() + " Transaction deleted");
                                        }
                                    }
                                }
                            }
                            break;
                    }

                }
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so a partly sent batch cannot be told
                // apart from no action at all.
                m_Logger.Exception(ex, true);
            }
        }
        /// <summary>
        /// Removes earlier copies of a transaction that was about to be added, using the add
        /// request in trsansaction to find them. It queries by customer and transaction date, keeps
        /// only results whose memo equals the request's memo, then voids (sales receipts, invoices)
        /// or deletes (sales orders) them in one batch. trsansaction must be the add-request type
        /// that matches transactiontype, or the cast throws and the error is only logged.
        /// </summary>
        private void SearchAndDeleteTransactionByMemo(QBSessionManager qbSessionManager, string transactiontype, string Memo, Object trsansaction, UnifyDTO.Request.OrderPostRequest l_OrderPostRequest)
        {
            IResponse response = null;
            try
            {
                // The memo is the matching key, so an empty memo skips the whole search rather
                // than matching every transaction without a memo.
                if (UtilityFunctions.ToStr(Memo) != "")
                {
                    IMsgSetRequest requestSet = null;
                    requestSet = GetLatestMessageSetRequestInterface(qbSessionManager, UtilityFunctions.ToInt(CommonUtility.BaseVersion));
                    requestSet.Attributes.OnError = ENRqOnError.roeContinue;
                    ArrayList lstTransactionIDs = new ArrayList();
                    switch (transactiontype)
                    {
                        case "SALES RECEIPT":
                            // The cast fails with an exception if the object passed is not a
                            // SalesReceiptAddRq; the catch below logs it.
                            UnifyDTO.Request.SalesReceiptAddRq SalesReceiptRequest = (UnifyDTO.Request.SalesReceiptAddRq)trsansaction;
                            ISalesReceiptQuery SearchSR = requestSet.AppendSalesReceiptQueryRq();

                            // FullName is preferred over ListID. If both are blank, no entity
                            // filter is set and the query spans every customer's sales receipts.
                            if (UtilityFunctions.ToStr(SalesReceiptRequest.SalesReceiptAdd.CustomerRef.FullName) != "")
                            {
                                SearchSR.ORTxnQuery.TxnFilter.EntityFilter.OREntityFilter.FullNameList.Add(UtilityFunctions.ToStr(SalesReceiptRequest.SalesReceiptAdd.CustomerRef.FullName));
                            }
                            else if (UtilityFunctions.ToStr(SalesReceiptRequest.SalesReceiptAdd.CustomerRef.ListID) != "")
                            {
                                SearchSR.ORTxnQuery.TxnFilter.EntityFilter.OREntityFilter.ListIDList.Add(UtilityFunctions.ToStr(SalesReceiptRequest.SalesReceiptAdd.CustomerRef.ListID));
                            }

                            DateTime TxnDate;

                            // A TxnDate that is blank or does not parse leaves the query without a
                            // date filter. Otherwise From and To are the same date, so only that
                            // one day is searched; for example, "2/3/2024" limits the search to
                            // that single date.
                            if (UtilityFunctions.ToStr(SalesReceiptRequest.SalesReceiptAdd.TxnDate) != "" && DateTime.TryParse(UtilityFunctions.ToStr(SalesReceiptRequest.SalesReceiptAdd.TxnDate), out TxnDate))
                            {
                                SearchSR.ORTxnQuery.TxnFilter.ORDateRangeFilter.TxnDateRangeFilter.ORTxnDateRangeFilter.TxnDateFilter.FromTxnDate.SetValue(TxnDate);
                                SearchSR.ORTxnQuery.TxnFilter.ORDateRangeFilter.TxnDateRangeFilter.ORTxnDateRangeFilter.TxnDateFilter.ToTxnDate.SetValue(TxnDate);
                            }

                            // As above, the query is the only request, so its answer is the first
                            // response.
                            response = qbSessionManager.DoRequests(requestSet).ResponseList.GetAt(0);
                            if (response.StatusCode == 0)
                            {
                                ISalesReceiptRetList QBTransactions = (ISalesReceiptRetList)response.Detail;
                                for (int itrTransaction = 0; itrTransaction < QBTransactions.Count; itrTransaction++)
                                {
                                    // Memo comparison here is exact and case-sensitive; receipts
                                    // with no memo are never selected.
                                    if (QBTransactions.GetAt(itrTransaction).Memo != null && UtilityFunctions.ToStr(QBTransactions.GetAt(itrTransaction).Memo.GetValue()) == UtilityFunctions.ToStr(SalesReceiptRequest.SalesReceiptAdd.Memo))
                                    {
                                        lstTransactionIDs.Add(QBTransactions.GetAt(itrTransaction).TxnID.GetValue());
                                    }
                                }
                                if (lstTransactionIDs.Count > 0)
                                {
                                    // The void batch gets its own message set so the query is not
                                    // repeated.
                                    requestSet.ClearRequests();
                                    requestSet = GetLatestMessageSetRequestInterface(qbSessionManager, UtilityFunctions.ToInt(CommonUtility.BaseVersion));
                                    requestSet.Attributes.OnError = ENRqOnError.roeContinue;
                                    for (int itrTransaction = 0; itrTransaction < lstTransactionIDs.Count; itrTransaction++)
                                    {
                                        ITxnVoid qbTAdd = requestSet.AppendTxnVoidRq();
                                        qbTAdd.TxnVoidType.SetValue(ENTxnVoidType.tvtSalesReceipt);
                                        qbTAdd.TxnID.SetValue(UtilityFunctions.ToStr(lstTransactionIDs[itrTransaction]));
                                    }
                                    // Sent only when voids were appended; the first response
                                    // decides whether the log line is written.
                                    if (requestSet != null && requestSet.RequestList != null && requestSet.RequestList.Count > 0)
                                    {
                                        response = qbSessionManager.DoRequests(requestSet).ResponseList.GetAt(0);
                                        if (response.StatusCode >= 0)
                                        {
                                            int count = requestSet.RequestList.Count;
                                            WriteToFile(count.ToString() + " Transaction deleted");
                                        }
                                    }
                                }
                            }
                            break;
                        case "INVOICE":
                            // The cast must match InvoiceAddRq; a different type throws and is
                            // logged.
                            UnifyDTO.Request.InvoiceAddRq InvoiceRequest = (UnifyDTO.Request.InvoiceAddRq)trsansaction;
                            IInvoiceQuery SearchInvoice = requestSet.AppendInvoiceQueryRq();
                            // Same customer filter precedence as the sales receipt case, applied
                            // through InvoiceFilter.
                            if (UtilityFunctions.ToStr(InvoiceRequest.InvoiceAdd.CustomerRef.FullName) != "")
                            {
                                SearchInvoice.ORInvoiceQuery.InvoiceFilter.EntityFilter.OREntityFilter.FullNameList.Add(UtilityFunctions.ToStr(InvoiceRequest.InvoiceAdd.CustomerRef.FullName));
                            }
                            else if (UtilityFunctions.ToStr(InvoiceRequest.InvoiceAdd.CustomerRef.ListID) != "")
                            {
                                SearchInvoice.ORInvoiceQuery.InvoiceFilter.EntityFilter.OREntityFilter.ListIDList.Add(UtilityFunctions.ToStr(InvoiceRequest.InvoiceAdd.CustomerRef.ListID));
                            }

                            DateTime InvoiceTxnDate;

                            // Limits the invoice query to the single parsed date when TxnDate is
                            // usable.
                            if (UtilityFunctions.ToStr(InvoiceRequest.InvoiceAdd.TxnDate) != "" && DateTime.TryParse(UtilityFunctions.ToStr(InvoiceRequest.InvoiceAdd.TxnDate), out InvoiceTxnDate))
                            {
                                SearchInvoice.ORInvoiceQuery.InvoiceFilter.ORDateRangeFilter.TxnDateRangeFilter.ORTxnDateRangeFilter.TxnDateFilter.FromTxnDate.SetValue(InvoiceTxnDate);
                                SearchInvoice.ORInvoiceQuery.InvoiceFilter.ORDateRangeFilter.TxnDateRangeFilter.ORTxnDateRangeFilter.TxnDateFilter.ToTxnDate.SetValue(InvoiceTxnDate);
                            }

                            response = qbSessionManager.DoRequests(requestSet).ResponseList.GetAt(0);
                            if (response.StatusCode == 0)
                            {
                                IInvoiceRetList QBTransactions = (IInvoiceRetList)response.Detail;
                                for (int itrTransaction = 0; itrTransaction < QBTransactions.Count; itrTransaction++)
                                {
                                    // Unlike the sales receipt case, invoice memos are compared
                                    // case-insensitively, so "Order 5" matches "ORDER 5".
                                    if (QBTransactions.GetAt(itrTransaction).Memo != null && QBTransactions.GetAt(itrTransaction).Memo.GetValue().ToUpper() == UtilityFunctions.ToStr(InvoiceRequest.InvoiceAdd.Memo).ToUpper())
                                    {
                                        lstTransactionIDs.Add(QBTransactions.GetAt(itrTransaction).TxnID.GetValue());
                                    }
                                }
                                if (lstTransactionIDs.Count > 0)
                                {
                                    requestSet.ClearRequests();
                                    requestSet = GetLatestMessageSetRequestInterface(qbSessionManager, UtilityFunctions.ToInt(CommonUtility.BaseVersion));
                                    requestSet.Attributes.OnError = ENRqOnError.roeContinue;
                                    for (int itrTransaction = 0; itrTransaction < lstTransactionIDs.Count; itrTransaction++)
                                    {
                                        ITxnVoid qbTAdd = requestSet.AppendTxnVoidRq();
                                        // Invoices found by memo are voided, not deleted.
                                        qbTAdd.TxnVoidType.SetValue(ENTxnVoidType.tvtInvoice);
                                        qbTAdd.TxnID.SetValue(UtilityFunctions.ToStr(lstTransactionIDs[itrTransaction]));
                                    }
                                    if (requestSet != null && requestSet.RequestList != null && requestSet.RequestList.Count > 0)
                                    {
                                        response = qbSessionManager.DoRequests(requestSet).ResponseList.GetAt(0);
                                        if (response.StatusCode >= 0)
                                        {
                                            int count = requestSet.RequestList.Count;
                                            WriteToFile(count.ToString() + " Transaction deleted");
                                        }
                                    }
                                }
                            }
                            break;
                        case "SALES ORDER":
                            // The cast must match SalesOrderAddRq; a different type throws and is
                            // logged.
                            UnifyDTO.Request.SalesOrderAddRq SalesOrderRequest = (UnifyDTO.Request.SalesOrderAddRq)trsansaction;
                            ISalesOrderQuery SearchSO = requestSet.AppendSalesOrderQueryRq();
                            // Sales orders use TxnFilterNoAccount for the customer filter, with
                            // FullName again taking precedence over ListID.
                            if (UtilityFunctions.ToStr(SalesOrderRequest.SalesOrderAdd.CustomerRef.FullName) != "")
                            {
                                SearchSO.ORTxnNoAccountQuery.TxnFilterNoAccount.EntityFilter.OREntityFilter.FullNameList.Add(UtilityFunctions.ToStr(SalesOrderRequest.SalesOrderAdd.CustomerRef.FullName));
                            }
                            else if (UtilityFunctions.ToStr(SalesOrderRequest.SalesOrderAdd.CustomerRef.ListID) != "")
                            {
                                SearchSO.ORTxnNoAccountQuery.TxnFilterNoAccount.EntityFilter.OREntityFilter.ListIDList.Add(UtilityFunctions.ToStr(SalesOrderRequest.SalesOrderAdd.CustomerRef.ListID));
                            }

                            DateTime SaleOrderTxnDate;

                            // The single-day date filter goes under TxnFilterNoAccount for sales
                            // orders.
                            if (UtilityFunctions.ToStr(SalesOrderRequest.SalesOrderAdd.TxnDate) != "" && DateTime.TryParse(UtilityFunctions.ToStr(SalesOrderRequest.SalesOrderAdd.TxnDate), out SaleOrderTxnDate))
                            {
                                SearchSO.ORTxnNoAccountQuery.TxnFilterNoAccount.ORDateRangeFilter.TxnDateRangeFilter.ORTxnDateRangeFilter.TxnDateFilter.FromTxnDate.SetValue(SaleOrderTxnDate);
                                SearchSO.ORTxnNoAccountQuery.TxnFilterNoAccount.ORDateRangeFilter.TxnDateRangeFilter.ORTxnDateRangeFilter.TxnDateFilter.ToTxnDate.SetValue(SaleOrderTxnDate);
                            }
                            response = qbSessionManager.DoRequests(requestSet).ResponseList.GetAt(0);
                            if (response.StatusCode == 0)
                            {
                                ISalesOrderRetList QBTransactions = (ISalesOrderRetList)response.Detail;
                                for (int itrTransaction = 0; itrTransaction < QBTransactions.Count; itrTransaction++)
                                {
                                    // The memo match is case-insensitive, as for invoices.
                                    if (QBTransactions.GetAt(itrTransaction).Memo != null && QBTransactions.GetAt(itrTransaction).Memo.GetValue().ToUpper() == UtilityFunctions.ToStr(SalesOrderRequest.SalesOrderAdd.Memo).ToUpper())
                                    {
                                        lstTransactionIDs.Add(QBTransactions.GetAt(itrTransaction).TxnID.GetValue());
                                    }
                                }
                                if (lstTransactionIDs.Count > 0)
                                {
                                    requestSet.ClearRequests();
                                    requestSet = GetLatestMessageSetRequestInterface(qbSessionManager, UtilityFunctions.ToInt(CommonUtility.BaseVersion));
                                    requestSet.Attributes.OnError = ENRqOnError.roeContinue;
                                    for (int itrTransaction = 0; itrTransaction < lstTransactionIDs.Count; itrTransaction++)
                                    {
                                        // Matching sales orders are deleted outright with TxnDel.
                                        ITxnDel qbTAdd = requestSet.AppendTxnDelRq();
                                        qbTAdd.TxnDelType.SetValue(ENTxnDelType.tdtSalesOrder);
                                        qbTAdd.TxnID.SetValue(UtilityFunctions.ToStr(lstTransactionIDs[itrTransaction]));
                                    }
                                    if (requestSet != null && requestSet.RequestList != null && requestSet.RequestList.Count > 0)
                                    {
                                        response = qbSessionManager.DoRequests(requestSet).ResponseList.GetAt(0);
                                        if (response.StatusCode >= 0)
                                        {
                                            int count = requestSet.RequestList.Count;
                                            WriteToFile(count.ToString() + " Transaction deleted");
                                        }
                                    }
                                }
                            }
                            break;
                    }

                }
            }
            catch (Exception ex)
            {
                // The exception is logged only, and the method returns normally.
                m_Logger.Exception(ex, true);
            }
        }
             /// <summary>
             /// Looks for an existing transaction with the given reference number that belongs to
             /// the given customer, and returns a QBDOrderTransactionResponse describing the first
             /// such record, or null. Results are queried by RefNumber and then filtered in code:
             /// memos containing "VOID:" are skipped (sales receipts and invoices only), the Other
             /// field must match otherfieldvalue when that is non-empty, and the customer must
             /// match by full name or ListID. The response copies order identity fields from
             /// l_OrderPostRequest.
             /// </summary>
             private UnifyDTO.Response.QBDOrderTransactionResponse SearchTransactionByRefNumber(QBSessionManager qbSessionManager, string transactiontype, string transactionnumber, string customerName, string CustomerListID, UnifyDTO.Request.OrderPostRequest l_OrderPostRequest, string otherfieldvalue)
        {

            // Stays null unless a matching record is found, so null covers blank input, an unknown
            // type, a non-zero status, no match and any exception alike.
            UnifyDTO.Response.QBDOrderTransactionResponse l_QBDOrderTransactionResponse = null;
            IResponse response = null;
            try
            {
                // A blank reference number returns null without querying QuickBooks.
                if (UtilityFunctions.ToStr(transactionnumber) != "")
                {
                    IMsgSetRequest requestSet = null;
                    requestSet = GetLatestMessageSetRequestInterface(qbSessionManager, UtilityFunctions.ToInt(CommonUtility.BaseVersion));
                    requestSet.Attributes.OnError = ENRqOnError.roeContinue;
                    ArrayList lstTransactionIDs = new ArrayList();
                    // Only the three exact upper-case type strings are handled; anything else
                    // returns null.
                    switch (transactiontype)
                    {
                        case "SALES RECEIPT":
                            ISalesReceiptQuery SearchSR = requestSet.AppendSalesReceiptQueryRq();

                            // The query is narrowed only by RefNumber; customer and other checks
                            // are done on the returned list below.
                            SearchSR.ORTxnQuery.RefNumberList.Add(transactionnumber);
                            response = qbSessionManager.DoRequests(requestSet).ResponseList.GetAt(0);
                            // A non-zero status leaves the result null.
                            if (response.StatusCode == 0)
                            {
                                ISalesReceiptRetList QBTransactions = (ISalesReceiptRetList)response.Detail;
                                for (int itrTransaction = 0; itrTransaction < QBTransactions.Count; itrTransaction++)
                                {
                                    // A memo containing "VOID:" in any case marks a record to
                                    // ignore, so voided receipts are not reported as existing. A
                                    // record with no memo passes this check.
                                    if (QBTransactions.GetAt(itrTransaction).Memo == null || (!QBTransactions.GetAt(itrTransaction).Memo.GetValue().ToUpper().Contains("VOID:")))
                                    {
                                        // An empty otherfieldvalue turns this check off. Otherwise
                                        // the record must have an Other value equal to it ignoring
                                        // case; for example, "po-77" matches "PO-77".
                                        if (otherfieldvalue == "" || (QBTransactions.GetAt(itrTransaction).Other != null && !(otherfieldvalue.ToUpper() != UtilityFunctions.ToStr(QBTransactions.GetAt(itrTransaction).Other.GetValue().ToUpper()))))
                                        {
                                            // The customer matches if the full name is equal
                                            // ignoring case, or if the ListID is exactly equal.
                                            // Either one is enough, and a record without
                                            // CustomerRef never matches.
                                            if ((QBTransactions.GetAt(itrTransaction).CustomerRef != null && QBTransactions.GetAt(itrTransaction).CustomerRef.FullName != null && QBTransactions.GetAt(itrTransaction).CustomerRef.FullName.GetValue().ToUpper() == UtilityFunctions.ToStr(customerName).ToUpper())
                                                    || (QBTransactions.GetAt(itrTransaction).CustomerRef != null && QBTransactions.GetAt(itrTransaction).CustomerRef.ListID != null && QBTransactions.GetAt(itrTransaction).CustomerRef.ListID.GetValue() == UtilityFunctions.ToStr(CustomerListID)))
                                            {
                                                // A new response object is built only for the first
                                                // record that passes all checks.
                                                l_QBDOrderTransactionResponse = new UnifyDTO.Response.QBDOrderTransactionResponse();
                                                l_QBDOrderTransactionResponse.OrderID = l_OrderPostRequest.OrderID;
                                                l_QBDOrderTransactionResponse.ConsolidateType = l_OrderPostRequest.ConsolidateType;
                                                // IsSynced is set to true because a matching record
                                                // was found in QuickBooks.
                                                l_QBDOrderTransactionResponse.IsSynced = true;
                                                l_QBDOrderTransactionResponse.QBDTransactioID = QBTransactions.GetAt(itrTransaction).TxnID.GetValue();
                                                l_QBDOrderTransactionResponse.QBDTransactionType = "Sales Receipt";
                                                // QBDTransactionNumber is set only when the record
                                                // has a non-empty RefNumber; otherwise the property
                                                // keeps whatever value the new object started with.
                                                if (QBTransactions.GetAt(itrTransaction).RefNumber != null && QBTransactions.GetAt(itrTransaction).RefNumber != null && QBTransactions.GetAt(itrTransaction).RefNumber.GetValue() != "")
                                                {
                                                    l_QBDOrderTransactionResponse.QBDTransactionNumber = QBTransactions.GetAt(itrTransaction).RefNumber.GetValue();
                                                }
                                                // Either amount stays 0.0 when QuickBooks omits it.
                                                double Subtotal = 0.0;
                                                double SalesTaxTotal = 0.0;

                                                if (QBTransactions.GetAt(itrTransaction).Subtotal != null)
                                                {
                                                    Subtotal = UtilityFunctions.ToDouble(QBTransactions.GetAt(itrTransaction).Subtotal.GetValue());
                                                }
                                                if (QBTransactions.GetAt(itrTransaction).SalesTaxTotal != null)
                                                {
                                                    SalesTaxTotal = UtilityFunctions.ToDouble(QBTransactions.GetAt(itrTransaction).SalesTaxTotal.GetValue());
                                                }

                                                // The total is the subtotal plus sales tax. For
                                                // example, a Subtotal of 100.00 and a SalesTaxTotal
                                                // of 8.25 give 108.25.
                                                l_QBDOrderTransactionResponse.QBDTrasactionTotal = Subtotal + SalesTaxTotal;
                                                // The message is built from QBDTransactionNumber, so
                                                // it has to come after that number is set above.
                                                l_QBDOrderTransactionResponse.QBDTransactionMessage = " Successfully posted to QuickBooks with Sales Receipt no." + l_QBDOrderTransactionResponse.QBDTransactionNumber;
                                                l_QBDOrderTransactionResponse.OrderSyncType = l_OrderPostRequest.OrderSyncType;
                                                // This break leaves the for loop only, so later
                                                // records are not examined and the first match wins;
                                                // the break after the loop then leaves the switch.
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                            break;
                        case "INVOICE":
                            // The invoice case applies the same RefNumber query and the same
                            // in-code filters as the sales receipt case.
                            IInvoiceQuery SearchInvoice = requestSet.AppendInvoiceQueryRq();
                            SearchInvoice.ORInvoiceQuery.RefNumberList.Add(transactionnumber);
                            response = qbSessionManager.DoRequests(requestSet).ResponseList.GetAt(0);
                            if (response.StatusCode == 0)
                            {
                                IInvoiceRetList QBTransactions = (IInvoiceRetList)response.Detail;
                                for (int itrTransaction = 0; itrTransaction < QBTransactions.Count; itrTransaction++)
                                {
                                    // Invoices whose memo contains "VOID:" are skipped as well.
                                    if (QBTransactions.GetAt(itrTransaction).Memo == null || (!QBTransactions.GetAt(itrTransaction).Memo.GetValue().ToUpper().Contains("VOID:")))
                                    {
                                        if (otherfieldvalue == "" || (QBTransactions.GetAt(itrTransaction).Other != null && !(otherfieldvalue.ToUpper() != UtilityFunctions.ToStr(QBTransactions.GetAt(itrTransaction).Other.GetValue().ToUpper()))))
                                        {
                                            if ((QBTransactions.GetAt(itrTransaction).CustomerRef != null && QBTransactions.GetAt(itrTransaction).CustomerRef.FullName != null && QBTransactions.GetAt(itrTransaction).CustomerRef.FullName.GetValue().ToUpper() == UtilityFunctions.ToStr(customerName).ToUpper())
                                                || (QBTransactions.GetAt(itrTransaction).CustomerRef != null && QBTransactions.GetAt(itrTransaction).CustomerRef.ListID != null && QBTransactions.GetAt(itrTransaction).CustomerRef.ListID.GetValue() == UtilityFunctions.ToStr(CustomerListID)))
                                            {
                                                l_QBDOrderTransactionResponse = new UnifyDTO.Response.QBDOrderTransactionResponse();
                                                l_QBDOrderTransactionResponse.OrderID = l_OrderPostRequest.OrderID;
                                                l_QBDOrderTransactionResponse.ConsolidateType = l_OrderPostRequest.ConsolidateType;
                                                l_QBDOrderTransactionResponse.IsSynced = true;
                                                l_QBDOrderTransactionResponse.QBDTransactioID = QBTransactions.GetAt(itrTransaction).TxnID.GetValue();
                                                // The type label sent back is "Invoice".
                                                l_QBDOrderTransactionResponse.QBDTransactionType = "Invoice";
                                                if (QBTransactions.GetAt(itrTransaction).RefNumber != null && QBTransactions.GetAt(itrTransaction).RefNumber != null && QBTransactions.GetAt(itrTransaction).RefNumber.GetValue() != "")
                                                {
                                                    l_QBDOrderTransactionResponse.QBDTransactionNumber = QBTransactions.GetAt(itrTransaction).RefNumber.GetValue();
                                                }
                                                double Subtotal = 0.0;
                                                double SalesTaxTotal = 0.0;

                                                if (QBTransactions.GetAt(itrTransaction).Subtotal != null)
                                                {
                                                    Subtotal = UtilityFunctions.ToDouble(QBTransactions.GetAt(itrTransaction).Subtotal.GetValue());
                                                }
                                                if (QBTransactions.GetAt(itrTransaction).SalesTaxTotal != null)
                                                {
                                                    SalesTaxTotal = UtilityFunctions.ToDouble(QBTransactions.GetAt(itrTransaction).SalesTaxTotal.GetValue());
                                                }

                                                // Same subtotal plus tax sum, with a missing part
                                                // counted as 0.
                                                l_QBDOrderTransactionResponse.QBDTrasactionTotal = Subtotal + SalesTaxTotal;

                                                l_QBDOrderTransactionResponse.QBDTransactionMessage = " Successfully posted to QuickBooks with Invoice no." + l_QBDOrderTransactionResponse.QBDTransactionNumber;
                                                l_QBDOrderTransactionResponse.OrderSyncType = l_OrderPostRequest.OrderSyncType;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                            break;
                        case "SALES ORDER":
                            // Sales orders are queried by RefNumber through ORTxnNoAccountQuery.
                            ISalesOrderQuery SearchSO = requestSet.AppendSalesOrderQueryRq();
                            SearchSO.ORTxnNoAccountQuery.RefNumberList.Add(transactionnumber);
                            response = qbSessionManager.DoRequests(requestSet).ResponseList.GetAt(0);
                            if (response.StatusCode == 0)
                            {
                                ISalesOrderRetList QBTransactions = (ISalesOrderRetList)response.Detail;
                                for (int itrTransaction = 0; itrTransaction < QBTransactions.Count; itrTransaction++)
                                {
                                    // Sales orders have no "VOID:" memo check; only the Other and
                                    // customer filters apply.
                                    if (otherfieldvalue == "" || (QBTransactions.GetAt(itrTransaction).Other != null && !(otherfieldvalue.ToUpper() != UtilityFunctions.ToStr(QBTransactions.GetAt(itrTransaction).Other.GetValue().ToUpper()))))
                                    {
                                        if ((QBTransactions.GetAt(itrTransaction).CustomerRef != null && QBTransactions.GetAt(itrTransaction).CustomerRef.FullName != null && QBTransactions.GetAt(itrTransaction).CustomerRef.FullName.GetValue().ToUpper() == UtilityFunctions.ToStr(customerName).ToUpper())
                                        || (QBTransactions.GetAt(itrTransaction).CustomerRef != null && QBTransactions.GetAt(itrTransaction).CustomerRef.ListID != null && QBTransactions.GetAt(itrTransaction).CustomerRef.ListID.GetValue() == UtilityFunctions.ToStr(CustomerListID)))
                                        {
                                            l_QBDOrderTransactionResponse = new UnifyDTO.Response.QBDOrderTransactionResponse();
                                            l_QBDOrderTransactionResponse.OrderID = l_OrderPostRequest.OrderID;
                                            l_QBDOrderTransactionResponse.ConsolidateType = l_OrderPostRequest.ConsolidateType;
                                            l_QBDOrderTransactionResponse.IsSynced = true;
                                            l_QBDOrderTransactionResponse.QBDTransactioID = QBTransactions.GetAt(itrTransaction).TxnID.GetValue();
                                            // The type label sent back is "Sales Order".
                                            l_QBDOrderTransactionResponse.QBDTransactionType = "Sales Order";
                                            if (QBTransactions.GetAt(itrTransaction).RefNumber != null && QBTransactions.GetAt(itrTransaction).RefNumber != null && QBTransactions.GetAt(itrTransaction).RefNumber.GetValue() != "")
                                            {
                                                l_QBDOrderTransactionResponse.QBDTransactionNumber = QBTransactions.GetAt(itrTransaction).RefNumber.GetValue();
                                            }
                                            double Subtotal = 0.0;
                                            double SalesTaxTotal = 0.0;

                                            if (QBTransactions.GetAt(itrTransaction).Subtotal != null)
                                            {
                                                Subtotal = UtilityFunctions.ToDouble(QBTransactions.GetAt(itrTransaction).Subtotal.GetValue());
                                            }
                                            if (QBTransactions.GetAt(itrTransaction).SalesTaxTotal != null)
                                            {
                                                SalesTaxTotal = UtilityFunctions.ToDouble(QBTransactions.GetAt(itrTransaction).SalesTaxTotal.GetValue());
                                            }

                                            // The total is built in the same way as for the other
                                            // two types.
                                            l_QBDOrderTransactionResponse.QBDTrasactionTotal = Subtotal + SalesTaxTotal;
                                            l_QBDOrderTransactionResponse.QBDTransactionMessage = " Successfully posted to QuickBooks with Sales Order no." + l_QBDOrderTransactionResponse.QBDTransactionNumber;
                                            l_QBDOrderTransactionResponse.OrderSyncType = l_OrderPostRequest.OrderSyncType;
                                            // This ends the loop at the first matching sales
                                            // order.
                                            break;
                                        }
                                    }
                                }
                            }
                            break;

                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged, and whatever was in l_QBDOrderTransactionResponse is
                // returned, normally null.
                m_Logger.Exception(ex, true);
            }
            // Null means no matching transaction was confirmed; a non-null value always has
            // IsSynced set to true.
            return l_QBDOrderTransactionResponse;
        }

        #endregion
    }
}
