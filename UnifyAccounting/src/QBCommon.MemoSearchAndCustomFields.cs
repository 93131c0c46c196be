/*
 * Looks up QuickBooks Desktop transactions through the QBFC session and writes customer custom
 * fields. SearchTransactionByMemo takes the add request built for a sales receipt, invoice or
 * sales order. It queries that customer's transactions on the add request's date and turns the
 * first one whose memo matches the add request's memo into a synced QBDOrderTransactionResponse.
 * UpdateCustomerCustomField sends one data extension modify per JSON entry against a single
 * customer ListID, all in one batch. Both methods use an open session manager supplied by the
 * caller, build their message set through GetLatestMessageSetRequestInterface, and log exceptions
 * through m_Logger instead of throwing them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using UnifyUtility.Logging;
using UnifyDTO.Response;
using UnifyDTO.Request;
using UnifyUtility;
using UnifyDTO;
using Interop.QBFC16;

namespace UnifyAccounting
{
    partial class QBCommon : IAccounting
    {
        /// <summary>
        /// Returns null in these cases: Memo is empty, transactiontype is none of the three keys,
        /// the query status is non-zero, no returned memo matches, or any step throws. steTranObj
        /// must be the add request type that matches transactiontype, otherwise the cast throws and
        /// the logged exception yields null. The Memo argument only decides whether a search runs;
        /// the comparison itself uses the memo stored on the add request.
        /// </summary>
        private QBDOrderTransactionResponse SearchTransactionByMemo(QBSessionManager qbSessionManager, string transactiontype, string Memo, object steTranObj, OrderPostRequest l_OrderPostRequest)
        {
            QBDOrderTransactionResponse l_Response = null;
            IResponse qbXMLRes = null;

            try
            {
                if (UtilityFunctions.ToStr(Memo) != "")
                {
                    IMsgSetRequest requestMsgSet = null;
                    requestMsgSet = GetLatestMessageSetRequestInterface(qbSessionManager, UnifyDTO.UtilityFunctions.ToInt(UnifyUtility.CommonUtility.BaseVersion));
                    // With roeContinue, QuickBooks keeps processing after an error and reports it
                    // in the response status rather than halting. Only one query is appended per
                    // call, so a single response carries the outcome.
                    requestMsgSet.Attributes.OnError = ENRqOnError.roeContinue;
                    // Keys are compared exactly, so they must arrive upper-cased with spaces; any
                    // other value builds the message set but never sends it, and null is returned.
                    switch (transactiontype)
                    {
                        case "SALES RECEIPT":
                            SalesReceiptAddRq l_SalesReceiptAddRq = (SalesReceiptAddRq)steTranObj;
                            ISalesReceiptQuery SRQuery = requestMsgSet.AppendSalesReceiptQueryRq();
                            // The customer filter prefers FullName, and ListID is used only when
                            // FullName is empty. If both are empty, no customer filter is set and
                            // the query is limited only by the date filter, if any.
                            if (UtilityFunctions.ToStr(l_SalesReceiptAddRq.SalesReceiptAdd.CustomerRef.FullName) != "")
                            {
                                SRQuery.ORTxnQuery.TxnFilter.EntityFilter.OREntityFilter.FullNameList.Add(UtilityFunctions.ToStr(l_SalesReceiptAddRq.SalesReceiptAdd.CustomerRef.FullName));
                            }
                            else if (UtilityFunctions.ToStr(l_SalesReceiptAddRq.SalesReceiptAdd.CustomerRef.ListID) != "")
                            {
                                SRQuery.ORTxnQuery.TxnFilter.EntityFilter.OREntityFilter.ListIDList.Add(UtilityFunctions.ToStr(l_SalesReceiptAddRq.SalesReceiptAdd.CustomerRef.ListID));
                            }
                            DateTime transactiondate;
                            // The date filter is applied only when TxnDate parses, and From and To
                            // are the same day, so only transactions dated that day come back. A
                            // missing or unparseable date sets no date limit, so the memo
                            // comparison runs over every transaction the customer filter admits.
                            if (UtilityFunctions.ToStr(l_SalesReceiptAddRq.SalesReceiptAdd.TxnDate) != "" && DateTime.TryParse(UtilityFunctions.ToStr(l_SalesReceiptAddRq.SalesReceiptAdd.TxnDate), out transactiondate))
                            {
                                SRQuery.ORTxnQuery.TxnFilter.ORDateRangeFilter.TxnDateRangeFilter.ORTxnDateRangeFilter.TxnDateFilter.FromTxnDate.SetValue(transactiondate);
                                SRQuery.ORTxnQuery.TxnFilter.ORDateRangeFilter.TxnDateRangeFilter.ORTxnDateRangeFilter.TxnDateFilter.ToTxnDate.SetValue(transactiondate);
                            }
                            // Only one query was appended, so the response at index 0 is its
                            // result; any non-zero status skips the scan and leaves l_Response
                            // null.
                            qbXMLRes = qbSessionManager.DoRequests(requestMsgSet).ResponseList.GetAt(0);
                            if (qbXMLRes.StatusCode == 0)
                            {
                                ISalesReceiptRetList SRRetList = (ISalesReceiptRetList)qbXMLRes.Detail;
                                for (int i = 0; i < SRRetList.Count; i++)
                                {
                                    // The sales receipt memo match is case-sensitive, unlike the
                                    // invoice and sales order branches, which compare upper-cased
                                    // strings. Returned records without a memo are skipped.
                                    if (SRRetList.GetAt(i).Memo != null && UtilityFunctions.ToStr(SRRetList.GetAt(i).Memo.GetValue()) == UtilityFunctions.ToStr(l_SalesReceiptAddRq.SalesReceiptAdd.Memo))
                                    {
                                        // The first matching record wins and the loop breaks, so
                                        // later records carrying the same memo are ignored.
                                        l_Response = new QBDOrderTransactionResponse();
                                        l_Response.OrderID = l_OrderPostRequest.OrderID;
                                        l_Response.ConsolidateType = l_OrderPostRequest.ConsolidateType;
                                        l_Response.IsSynced = true;
                                        l_Response.QBDTransactioID = SRRetList.GetAt(i).TxnID.GetValue();
                                        l_Response.QBDTransactionType = "Sales Receipt";
                                        // RefNumber is copied only when present and non-empty;
                                        // otherwise QBDTransactionNumber is left unset on the new
                                        // response.
                                        if (SRRetList.GetAt(i).RefNumber != null && SRRetList.GetAt(i).RefNumber != null)
                                        {
                                            if (SRRetList.GetAt(i).RefNumber.GetValue() != "")
                                            {
                                                l_Response.QBDTransactionNumber = SRRetList.GetAt(i).RefNumber.GetValue();
                                            }
                                        }
                                        double subtotal = 0;
                                        double salestax = 0;
                                        if (SRRetList.GetAt(i).Subtotal != null)
                                        {
                                            subtotal = UnifyDTO.UtilityFunctions.ToDouble(SRRetList.GetAt(i).Subtotal.GetValue());
                                        }
                                        if (SRRetList.GetAt(i).SalesTaxTotal != null)
                                        {
                                            salestax = UnifyDTO.UtilityFunctions.ToDouble(SRRetList.GetAt(i).SalesTaxTotal.GetValue());
                                        }
                                        // The total is subtotal plus sales tax, with a missing
                                        // part counted as 0. For example, Subtotal 100.00 and
                                        // SalesTaxTotal 8.25 give 108.25, and a record with no
                                        // SalesTaxTotal gives 100.00.
                                        l_Response.QBDTrasactionTotal = subtotal + salestax;
                                        // The message begins with a space, and the reference
                                        // number is appended directly after the text with no
                                        // separator.
                                        l_Response.QBDTransactionMessage = " Successfully posted to QuickBooks with Sales Receipt no." + l_Response.QBDTransactionNumber;
                                        l_Response.OrderSyncType = l_OrderPostRequest.OrderSyncType;
                                        break;
                                    }
                                }
                            }
                            break;
                        case "INVOICE":
                            // Invoices filter through ORInvoiceQuery.InvoiceFilter instead of
                            // ORTxnQuery, but follow the same customer and single-day date rules
                            // as the sales receipt branch.
                            InvoiceAddRq l_InvoiceAddRq = (InvoiceAddRq)steTranObj;
                            IInvoiceQuery InvQuery = requestMsgSet.AppendInvoiceQueryRq();

                            if (UtilityFunctions.ToStr(l_InvoiceAddRq.InvoiceAdd.CustomerRef.FullName) != "")
                            {
                                InvQuery.ORInvoiceQuery.InvoiceFilter.EntityFilter.OREntityFilter.FullNameList.Add(UtilityFunctions.ToStr(l_InvoiceAddRq.InvoiceAdd.CustomerRef.FullName));
                            }
                            else if (UtilityFunctions.ToStr(l_InvoiceAddRq.InvoiceAdd.CustomerRef.ListID) != "")
                            {
                                InvQuery.ORInvoiceQuery.InvoiceFilter.EntityFilter.OREntityFilter.ListIDList.Add(UtilityFunctions.ToStr(l_InvoiceAddRq.InvoiceAdd.CustomerRef.ListID));
                            }
                            DateTime transactiondateinv;
                            if (UtilityFunctions.ToStr(l_InvoiceAddRq.InvoiceAdd.TxnDate) != "" && DateTime.TryParse(UtilityFunctions.ToStr(l_InvoiceAddRq.InvoiceAdd.TxnDate), out transactiondateinv))
                            {
                                InvQuery.ORInvoiceQuery.InvoiceFilter.ORDateRangeFilter.TxnDateRangeFilter.ORTxnDateRangeFilter.TxnDateFilter.FromTxnDate.SetValue(transactiondateinv);
                                InvQuery.ORInvoiceQuery.InvoiceFilter.ORDateRangeFilter.TxnDateRangeFilter.ORTxnDateRangeFilter.TxnDateFilter.ToTxnDate.SetValue(transactiondateinv);
                            }
                            qbXMLRes = qbSessionManager.DoRequests(requestMsgSet).ResponseList.GetAt(0);
                            if (qbXMLRes.StatusCode == 0)
                            {
                                IInvoiceRetList SRRetList = (IInvoiceRetList)qbXMLRes.Detail;
                                for (int i = 0; i < SRRetList.Count; i++)
                                {
                                    // Both sides are upper-cased, so the match ignores case; for
                                    // example, a stored memo "order 42" matches an add request
                                    // memo "ORDER 42".
                                    if (SRRetList.GetAt(i).Memo != null && SRRetList.GetAt(i).Memo.GetValue().ToUpper() == UnifyDTO.UtilityFunctions.ToStr(l_InvoiceAddRq.InvoiceAdd.Memo).ToUpper())
                                    {
                                        l_Response = new QBDOrderTransactionResponse();
                                        l_Response.OrderID = l_OrderPostRequest.OrderID;
                                        l_Response.ConsolidateType = l_OrderPostRequest.ConsolidateType;
                                        l_Response.IsSynced = true;
                                        // TxnID is read without a null check, unlike RefNumber,
                                        // Subtotal and SalesTaxTotal, which are each checked
                                        // first.
                                        l_Response.QBDTransactioID = SRRetList.GetAt(i).TxnID.GetValue();
                                        l_Response.QBDTransactionType = "Invoice";
                                        if (SRRetList.GetAt(i).RefNumber != null && SRRetList.GetAt(i).RefNumber != null)
                                        {
                                            if (SRRetList.GetAt(i).RefNumber.GetValue() != "")
                                            {
                                                l_Response.QBDTransactionNumber = SRRetList.GetAt(i).RefNumber.GetValue();
                                            }
                                        }
                                        double subtotal = 0;
                                        double salestax = 0;
                                        if (SRRetList.GetAt(i).Subtotal != null)
                                        {
                                            subtotal = UnifyDTO.UtilityFunctions.ToDouble(SRRetList.GetAt(i).Subtotal.GetValue());
                                        }
                                        if (SRRetList.GetAt(i).SalesTaxTotal != null)
                                        {
                                            salestax = UnifyDTO.UtilityFunctions.ToDouble(SRRetList.GetAt(i).SalesTaxTotal.GetValue());
                                        }
                                        l_Response.QBDTrasactionTotal = subtotal + salestax;
                                        l_Response.QBDTransactionMessage = " Successfully posted to QuickBooks with Invoice no." + l_Response.QBDTransactionNumber;
                                        l_Response.OrderSyncType = l_OrderPostRequest.OrderSyncType;
                                        break;
                                    }
                                }
                            }
                            break;
                        case "SALES ORDER":
                            SalesOrderAddRq l_SalesOrderAddRq = (SalesOrderAddRq)steTranObj;
                            // Sales orders are non-posting transactions, so their query goes
                            // through ORTxnNoAccountQuery.TxnFilterNoAccount, which has no account
                            // filter; the customer and date rules match the other two branches.
                            ISalesOrderQuery SOQuery = requestMsgSet.AppendSalesOrderQueryRq();

                            if (UtilityFunctions.ToStr(l_SalesOrderAddRq.SalesOrderAdd.CustomerRef.FullName) != "")
                            {
                                SOQuery.ORTxnNoAccountQuery.TxnFilterNoAccount.EntityFilter.OREntityFilter.FullNameList.Add(UtilityFunctions.ToStr(l_SalesOrderAddRq.SalesOrderAdd.CustomerRef.FullName));
                            }
                            else if (UtilityFunctions.ToStr(l_SalesOrderAddRq.SalesOrderAdd.CustomerRef.ListID) != "")
                            {
                                SOQuery.ORTxnNoAccountQuery.TxnFilterNoAccount.EntityFilter.OREntityFilter.ListIDList.Add(UtilityFunctions.ToStr(l_SalesOrderAddRq.SalesOrderAdd.CustomerRef.ListID));
                            }
                            DateTime transactiondateso;
                            if (UtilityFunctions.ToStr(l_SalesOrderAddRq.SalesOrderAdd.TxnDate) != "" && DateTime.TryParse(UtilityFunctions.ToStr(l_SalesOrderAddRq.SalesOrderAdd.TxnDate), out transactiondateso))
                            {
                                SOQuery.ORTxnNoAccountQuery.TxnFilterNoAccount.ORDateRangeFilter.TxnDateRangeFilter.ORTxnDateRangeFilter.TxnDateFilter.FromTxnDate.SetValue(transactiondateso);
                                SOQuery.ORTxnNoAccountQuery.TxnFilterNoAccount.ORDateRangeFilter.TxnDateRangeFilter.ORTxnDateRangeFilter.TxnDateFilter.ToTxnDate.SetValue(transactiondateso);
                            }
                            qbXMLRes = qbSessionManager.DoRequests(requestMsgSet).ResponseList.GetAt(0);
                            if (qbXMLRes.StatusCode == 0)
                            {
                                ISalesOrderRetList SORetList = (ISalesOrderRetList)qbXMLRes.Detail;
                                for (int i = 0; i < SORetList.Count; i++)
                                {
                                    // This is the same case-insensitive memo match as the invoice
                                    // branch, and the first hit again ends the scan.
                                    if (SORetList.GetAt(i).Memo != null && SORetList.GetAt(i).Memo.GetValue().ToUpper() == UnifyDTO.UtilityFunctions.ToStr(l_SalesOrderAddRq.SalesOrderAdd.Memo).ToUpper())
                                    {
                                        l_Response = new QBDOrderTransactionResponse();
                                        l_Response.OrderID = l_OrderPostRequest.OrderID;
                                        l_Response.ConsolidateType = l_OrderPostRequest.ConsolidateType;
                                        l_Response.IsSynced = true;
                                        l_Response.QBDTransactioID = SORetList.GetAt(i).TxnID.GetValue();
                                        l_Response.QBDTransactionType = "Sales Order";
                                        if (SORetList.GetAt(i).RefNumber != null && SORetList.GetAt(i).RefNumber != null)
                                        {
                                            if (SORetList.GetAt(i).RefNumber.GetValue() != "")
                                            {
                                                l_Response.QBDTransactionNumber = SORetList.GetAt(i).RefNumber.GetValue();
                                            }
                                        }
                                        double subtotal = 0;
                                        double salestax = 0;
                                        if (SORetList.GetAt(i).Subtotal != null)
                                        {
                                            subtotal = UnifyDTO.UtilityFunctions.ToDouble(SORetList.GetAt(i).Subtotal.GetValue());
                                        }
                                        if (SORetList.GetAt(i).SalesTaxTotal != null)
                                        {
                                            salestax = UnifyDTO.UtilityFunctions.ToDouble(SORetList.GetAt(i).SalesTaxTotal.GetValue());
                                        }
                                        l_Response.QBDTrasactionTotal = subtotal + salestax;
                                        l_Response.QBDTransactionMessage = " Successfully posted to QuickBooks with Sales Order no." + l_Response.QBDTransactionNumber;
                                        l_Response.OrderSyncType = l_OrderPostRequest.OrderSyncType;
                                        break;
                                    }
                                }
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so callers see only a null result.
                m_Logger.Exception(ex, true);
            }

            // A non-null result always has IsSynced set to true, while null stands for both "no
            // match" and "error", which the caller cannot tell apart.
            return l_Response;
        }
        /// <summary>
        /// Writes each entry of the JSON list as a customer custom field on CustomerListID. All
        /// modifications go in one message set. The method returns true when the JSON is empty,
        /// parses to an empty list, or every response succeeds.
        /// </summary>
        private bool UpdateCustomerCustomField(string customfieldjason, QBSessionManager qbSessionManager, string CustomerListID)
        {
            IMsgSetRequest requestMsgSet = null;
            IMsgSetResponse responseMsgSet = null;
            IResponseList responseList = null;
            // IsUpdated starts true so that empty input and an empty response list count as
            // success; only a non-zero response status or an exception clears it.
            bool IsUpdated = true;
            try
            {
                if (UtilityFunctions.ToStr(customfieldjason) != "")
                {
                    // Each entry's FieldName and FieldValue become one modify request; when
                    // conversion gives null or an empty list, nothing is sent and the method
                    // returns true.
                    List<CustomeFieldDTO> _customfield = UnifyUtility.CommonUtility.convertJsonToObject<List<CustomeFieldDTO>>(customfieldjason);
                    if (_customfield != null && _customfield.Count > 0)
                    {
                        requestMsgSet = GetLatestMessageSetRequestInterface(qbSessionManager, UnifyDTO.UtilityFunctions.ToInt(UnifyUtility.CommonUtility.BaseVersion));
                        // roeContinue lets QuickBooks attempt every modify even after one fails,
                        // so the response list holds one status per appended entry.
                        requestMsgSet.Attributes.OnError = ENRqOnError.roeContinue;
                        foreach (CustomeFieldDTO customfieldvalue in _customfield)
                        {
                            IDataExtMod CustomFieldObj = requestMsgSet.AppendDataExtModRq();
                            // OwnerID 0 addresses the public custom fields that QuickBooks shows
                            // in its own interface, rather than data extensions private to one
                            // application.
                            CustomFieldObj.OwnerID.SetValue("0");
                            // Every modify in the batch targets the same customer ListID and the
                            // customer list data extension type.
                            CustomFieldObj.ORListTxn.ListDataExt.ListObjRef.ListID.SetValue(CustomerListID);
                            CustomFieldObj.ORListTxn.ListDataExt.ListDataExtType.SetValue(ENListDataExtType.ldetCustomer);
                            // FieldName is passed through Left with 31 and FieldValue with 255
                            // before being set; a modify only succeeds for a custom field that
                            // QuickBooks already knows.
                            CustomFieldObj.DataExtName.SetValue(Left(customfieldvalue.FieldName, 31));
                            CustomFieldObj.DataExtValue.SetValue(Left(customfieldvalue.FieldValue, 255));
                        }
                        // The whole batch goes out in one DoRequests call, and the responses come
                        // back in the order the modifies were appended.
                        responseMsgSet = qbSessionManager.DoRequests(requestMsgSet);
                        // A null or empty response list skips the status check entirely and leaves
                        // IsUpdated true.
                        if (responseMsgSet != null && responseMsgSet.ResponseList != null && responseMsgSet.ResponseList.Count > 0)
                        {
                            responseList = responseMsgSet.ResponseList;

                            if (responseList != null)
                            {
                                // Every response is examined: a success moves on to the next one,
                                // and the first failure marks the update as failed and stops the
                                // loop.
                                for (int i = 0; i < responseList.Count; i++)
                                {
                                    IResponse response = responseList.GetAt(i);
                                    if (response.StatusCode == 0)
                                    {
                                        continue;
                                    }
                                    else
                                    {
                                        IsUpdated = false;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_Logger.Exception(ex, true);
                // An exception anywhere, whether from JSON conversion, building the set or the
                // session call, is logged and reported as false.
                IsUpdated = false;
            }
            return IsUpdated;
        }
    }
}
