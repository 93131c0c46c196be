/*
 * Turns raw qbXML replies from QuickBooks Desktop for sales receipt, bill, receive payment and
 * deposit adds into a QBDOrderTransactionResponse. That result records the order ID, whether the
 * order synced, and the QuickBooks transaction ID, number, type, total and a user message. Each
 * method first honours the caller's IsSuccess flag, treating the response text as an error when it
 * is false. Otherwise it loads the XML, requires exactly one matching add-response element, checks
 * its statusCode and copies fields from the returned transaction nodes. The bill method can also
 * post a follow-up bill payment, by check or by credit card, through the caller's QuickBooks
 * session and appends that outcome to the bill's fields. All four methods wrap their work in
 * try/catch, turning exceptions into a not-synced result through the strErrorMessage format string
 * and the m_Logger they share with the rest of the partial class.
 */
namespace UnifyAccounting
{
    using Interop.QBFC16;
    using System;
    using System.Xml;
    using UnifyDTO;
    using UnifyDTO.Request;
    using UnifyDTO.Response;
    using UnifyUtility;

    internal partial class QBCommon : IAccounting
    {
        #region Common Methods

        /// <summary>
        /// This Method is used to parse QuickBooks sales receipt post response and create transaction response.
        /// </summary>
        /// <param name="response">This parameter represent Response from QuickBooks after post sales receipt.</param>        
        /// <returns>Returns QBDTransactionResponse object.</returns>
        private QBDOrderTransactionResponse WalkSalesReceiptAddRs(string response, string Orderid, ref string msg, string ConsolidateType, string OrderSynctype, bool IsSuccess)
        {
            // The result starts as null and is created as the first statement of the try, so the
            // catch block below can write to it unless the constructor itself throws.
            QBDOrderTransactionResponse orderTransactionResponse = null;
            try
            {
                orderTransactionResponse = new QBDOrderTransactionResponse();

                // When the caller reports that the request failed, response holds failure text
                // rather than XML. It becomes the message verbatim and no parsing is attempted.
                if (!IsSuccess)
                {
                    orderTransactionResponse.OrderID = Orderid;
                    orderTransactionResponse.ConsolidateType = ConsolidateType;
                    orderTransactionResponse.IsSynced = false;
                    orderTransactionResponse.QBDTransactionType = "Sales Receipt";
                    orderTransactionResponse.QBDTransactionMessage = response;
                    orderTransactionResponse.OrderSyncType = OrderSynctype;
                    return orderTransactionResponse;
                }
                XmlDocument xmlResponsedoc = new XmlDocument();
                // With no resolver, LoadXml does not fetch external DTDs or entities named in the
                // reply, so parsing works only on the text given.
                xmlResponsedoc.XmlResolver = null;
                // An empty or whitespace response makes LoadXml throw an XmlException about a
                // missing root element, which the catch block maps to a generic retry message.
                xmlResponsedoc.LoadXml(response);

                // GetElementsByTagName searches the whole document, so repeated or nested
                // SalesReceiptAddRs elements are all counted.
                XmlNodeList responseNodeList = xmlResponsedoc.GetElementsByTagName("SalesReceiptAddRs");

                // Exactly one add-response element is required. With zero or several, nothing
                // below runs and the caller gets the new object with none of its fields set by
                // this method.
                if (responseNodeList.Count == 1)
                {
                    XmlNode salesReceiptAddRsResultNode = responseNodeList.Item(0);
                    XmlAttributeCollection attCollection = salesReceiptAddRsResultNode.Attributes;
                    // If statusCode, statusSeverity or statusMessage is absent, GetNamedItem
                    // returns null and reading Value throws. The catch then reports not synced
                    // with the exception's own message.
                    var attValue = attCollection.GetNamedItem("statusCode").Value;
                    var severity = attCollection.GetNamedItem("statusSeverity").Value;
                    var statusmsg = attCollection.GetNamedItem("statusMessage").Value;
                    // A non-numeric statusCode makes Convert.ToInt32 throw and lands in the catch.
                    // Only code 0 goes on to read the returned receipt; any other code, positive
                    // ones included, is reported as not synced with statusMessage.
                    if (Convert.ToInt32(attValue) == 0)
                    {
                        // The leading // makes this XPath search from the document root, not just
                        // under this response node, so every SalesReceiptRet in the reply matches.
                        // Each pass of the loop overwrites the same fields, so with two receipts
                        // the second one's values are returned. With none, the loop does not run
                        // and the result keeps no fields set.
                        XmlNodeList customerRetNodeList = salesReceiptAddRsResultNode.SelectNodes("//SalesReceiptRet");
                        for (int count = 0; count < customerRetNodeList.Count; count++)
                        {
                            XmlNode customerRetNode = customerRetNodeList.Item(count);
                            if (customerRetNode == null)
                            {
                                orderTransactionResponse.OrderID = Orderid;
                                orderTransactionResponse.ConsolidateType = ConsolidateType;
                                orderTransactionResponse.IsSynced = false;
                                orderTransactionResponse.QBDTransactionType = "Sales Receipt";
                                orderTransactionResponse.QBDTransactionMessage = string.Format(strErrorMessage, "Creating", "Sales Receipt");
                                orderTransactionResponse.OrderSyncType = OrderSynctype;
                            }
                            else
                            {
                                orderTransactionResponse.OrderID = Orderid;
                                orderTransactionResponse.ConsolidateType = ConsolidateType;
                                orderTransactionResponse.IsSynced = true;
                                // TxnID is read without a null check. A receipt lacking it throws,
                                // and the catch turns the whole result back to not synced even
                                // though IsSynced was just set to true.
                                orderTransactionResponse.QBDTransactioID = customerRetNode.SelectSingleNode("./TxnID").InnerText;
                                orderTransactionResponse.QBDTransactionType = "Sales Receipt";
                                // RefNumber is optional. When it is absent, QBDTransactionNumber
                                // stays unset and the success message ends without a receipt
                                // number.
                                if (customerRetNode.SelectSingleNode("./RefNumber") != null)
                                {
                                    orderTransactionResponse.QBDTransactionNumber = customerRetNode.SelectSingleNode("./RefNumber").InnerText;
                                }
                                // The reported total is Subtotal plus SalesTaxTotal, each counted
                                // as 0 when its element is absent. For example, a Subtotal of
                                // 100.00 and a SalesTaxTotal of 8.25 give 108.25, and a receipt
                                // with only a Subtotal of 50 gives 50.
                                double subtotal = 0;
                                double salestotal = 0;
                                if (customerRetNode.SelectSingleNode("./Subtotal") != null)
                                {
                                    subtotal = UtilityFunctions.ToDouble(customerRetNode.SelectSingleNode("./Subtotal").InnerText);
                                }
                                if (customerRetNode.SelectSingleNode("./SalesTaxTotal") != null)
                                {
                                    salestotal = UtilityFunctions.ToDouble(customerRetNode.SelectSingleNode("./SalesTaxTotal").InnerText);
                                }
                                orderTransactionResponse.QBDTrasactionTotal = subtotal + salestotal;
                                // The caller-supplied msg is placed in front of the fixed success
                                // text and is only read here, so callers see their own prefix
                                // followed by the QuickBooks receipt number.
                                orderTransactionResponse.QBDTransactionMessage = msg + " Successfully posted to QuickBooks with Sales Receipt no." + orderTransactionResponse.QBDTransactionNumber;
                                orderTransactionResponse.OrderSyncType = OrderSynctype;
                            }
                        }
                    }
                    else
                    {
                        // A nonzero status stores QuickBooks's statusMessage as the whole message,
                        // without the strErrorMessage prefix that the other three methods add.
                        orderTransactionResponse.OrderID = Orderid;
                        orderTransactionResponse.ConsolidateType = ConsolidateType;
                        orderTransactionResponse.IsSynced = false;
                        orderTransactionResponse.QBDTransactionType = "Sales Receipt";
                        orderTransactionResponse.QBDTransactionMessage = statusmsg;
                        orderTransactionResponse.OrderSyncType = OrderSynctype;
                    }
                }
            }
            catch (Exception ex)
            {
                // Only exceptions whose message contains "ROOT ELEMENT" in any letter case, as
                // LoadXml raises for an empty reply, get the generic retry text and skip logging.
                // Every other exception is logged and its own message is shown to the user.
                if (ex.Message.ToUpper().Contains("ROOT ELEMENT"))
                {
                    orderTransactionResponse.QBDTransactionMessage = "There was some problem at time of post Sales Receipt. Please try again.";
                }
                else
                {
                    m_Logger.Exception(ex, true);
                    orderTransactionResponse.QBDTransactionMessage = ex.Message;
                }
                // These fields are set after the message so a failure result always carries the
                // order identity and sync type, whichever step threw. Fields such as
                // QBDTransactioID keep any value assigned before the exception.
                orderTransactionResponse.OrderID = Orderid;
                orderTransactionResponse.ConsolidateType = ConsolidateType;
                orderTransactionResponse.IsSynced = false;
                orderTransactionResponse.QBDTransactionType = "Sales Receipt";
                orderTransactionResponse.OrderSyncType = OrderSynctype;
            }
            return orderTransactionResponse;
        }

        /// <summary>
        /// This Method is used to parse QuickBooks bill post response and create transaction response.
        /// </summary>
        /// <param name="response">This parameter represent Response from QuickBooks after post bill.</param>        
        /// <returns>Returns QBDTransactionResponse object.</returns>
        private QBDOrderTransactionResponse WalkBillAddRs(string response, string Orderid, ExpenseAndFessPostSettings ExpenseesSettings, OrderPostRequest objPostrequect, QBSessionManager qbSessionManager, bool IsSuccess, string dueDate)
        {
            QBDOrderTransactionResponse orderTransactionResponse = null;
            try
            {
                orderTransactionResponse = new QBDOrderTransactionResponse();
                // A failed request yields the strErrorMessage text followed by the raw response.
                // No path of this method sets OrderSyncType; instead, the sync type is folded into
                // QBDTransactionType as "Bill-" plus the request's OrderSyncType, for example
                // "Bill-" followed by whatever objPostrequect carries.
                if (!IsSuccess)
                {
                    orderTransactionResponse.OrderID = Orderid;
                    orderTransactionResponse.ConsolidateType = objPostrequect.ConsolidateType;
                    orderTransactionResponse.IsSynced = false;
                    orderTransactionResponse.QBDTransactionType = "Bill-" + objPostrequect.OrderSyncType;
                    orderTransactionResponse.QBDTransactionMessage = string.Format(strErrorMessage, "Creating", "Bill") + response;
                    return orderTransactionResponse;
                }
                XmlDocument xmlResponsedoc = new XmlDocument();
                xmlResponsedoc.XmlResolver = null;
                xmlResponsedoc.LoadXml(response);

                // As in the sales receipt method, exactly one BillAddRs element is required; with
                // zero or several, the bare object is returned.
                XmlNodeList responseNodeList = xmlResponsedoc.GetElementsByTagName("BillAddRs");

                if (responseNodeList.Count == 1)
                {
                    XmlNode billAddRsResultNode = responseNodeList.Item(0);
                    XmlAttributeCollection attCollection = billAddRsResultNode.Attributes;
                    var attValue = attCollection.GetNamedItem("statusCode").Value;
                    var severity = attCollection.GetNamedItem("statusSeverity").Value;
                    var statusmsg = attCollection.GetNamedItem("statusMessage").Value;
                    // Here any status code of 0 or above is accepted, so a positive code still
                    // goes on to read the bill. A negative code has no else branch and leaves the
                    // result with no fields set by this method.
                    if (Convert.ToInt32(attValue) >= 0)
                    {
                        // The // XPath matches every BillRet in the whole reply. When there are
                        // none, the result is marked not synced with the status message appended
                        // to the error text. When there are several, each pass overwrites the
                        // fields and, with MarkBillPaid on, posts a payment for each bill.
                        XmlNodeList customerRetNodeList = billAddRsResultNode.SelectNodes("//BillRet");
                        if (customerRetNodeList.Count <= 0)
                        {
                            orderTransactionResponse.OrderID = Orderid;
                            orderTransactionResponse.ConsolidateType = objPostrequect.ConsolidateType;
                            orderTransactionResponse.IsSynced = false;
                            orderTransactionResponse.QBDTransactionType = "Bill-" + objPostrequect.OrderSyncType;
                            orderTransactionResponse.QBDTransactionMessage = string.Format(strErrorMessage, "Creating", "Bill") + statusmsg;
                        }
                        for (int count = 0; count < customerRetNodeList.Count; count++)
                        {
                            XmlNode customerRetNode = customerRetNodeList.Item(count);
                            if (customerRetNode == null)
                            {
                                orderTransactionResponse.OrderID = Orderid;
                                orderTransactionResponse.ConsolidateType = objPostrequect.ConsolidateType;
                                orderTransactionResponse.IsSynced = false;
                                orderTransactionResponse.QBDTransactionType = "Bill-" + objPostrequect.OrderSyncType;
                                orderTransactionResponse.QBDTransactionNumber = customerRetNode.SelectSingleNode("./TxnID").InnerText;
                                orderTransactionResponse.QBDTransactionMessage = string.Format(strErrorMessage, "Creating", "Bill") + statusmsg;
                            }
                            else
                            {
                                orderTransactionResponse.OrderID = Orderid;
                                orderTransactionResponse.ConsolidateType = objPostrequect.ConsolidateType;
                                // From here on the bill counts as synced. A failure in the
                                // optional payment step below only appends to the message and
                                // leaves IsSynced true, while an exception outside the inner try,
                                // such as a missing TxnID, still sends the whole result to the
                                // outer catch.
                                orderTransactionResponse.IsSynced = true;
                                orderTransactionResponse.QBDTransactioID = customerRetNode.SelectSingleNode("./TxnID").InnerText;
                                orderTransactionResponse.QBDTransactionType = "Bill-" + objPostrequect.OrderSyncType;
                                if (customerRetNode.SelectSingleNode("./RefNumber") != null)
                                {
                                    orderTransactionResponse.QBDTransactionNumber = customerRetNode.SelectSingleNode("./RefNumber").InnerText;
                                }
                                // This message is the base that the payment step extends with a
                                // check or payment number, or with an error note.
                                orderTransactionResponse.QBDTransactionMessage = "Bill created successfully. Bill no. " + orderTransactionResponse.QBDTransactionNumber;
                                // ExpenseesSettings must be non-null at this point. A null
                                // settings object throws outside the inner try, so the outer catch
                                // reports the bill as not synced.
                                if (ExpenseesSettings.MarkBillPaid)
                                {
                                    // Failures anywhere in the payment step are caught here,
                                    // logged and appended to the bill message. These include an
                                    // unparsable date, a missing AmountDue, a null setting string
                                    // or a failed cast.
                                    try
                                    {
                                        // Call Bill Payment along with Bill
                                        IMsgSetRequest requestSet = GetLatestMessageSetRequestInterface(qbSessionManager, UtilityFunctions.ToInt(CommonUtility.BaseVersion));
                                        // roeContinue asks QuickBooks to keep processing later
                                        // requests in the set after an error. This set holds a
                                        // single request, so its reply is read at index 0.
                                        requestSet.Attributes.OnError = ENRqOnError.roeContinue;
                                        IResponseList resputil = null;
                                        IResponse paymentResponse = null;
                                        // The method is compared in upper case, so "bank", "Bank"
                                        // and "BANK" all post a bill payment by check. Any other
                                        // value posts a credit card bill payment, and a null value
                                        // throws into the inner catch.
                                        if (ExpenseesSettings.BillPaymentMethod.ToUpper() == "BANK")
                                        {
                                            IBillPaymentCheckAdd billpaycheck = requestSet.AppendBillPaymentCheckAddRq();
                                            // The payee and the accounts-payable account are
                                            // copied from the bill just returned, each part only
                                            // when present, so the payment targets the same vendor
                                            // and AP account as the bill.
                                            if (customerRetNode.SelectSingleNode("./VendorRef/ListID") != null)
                                            {
                                                billpaycheck.PayeeEntityRef.ListID.SetValue(customerRetNode.SelectSingleNode("./VendorRef/ListID").InnerText);
                                            }
                                            if (customerRetNode.SelectSingleNode("./VendorRef/FullName") != null)
                                            {
                                                billpaycheck.PayeeEntityRef.FullName.SetValue(customerRetNode.SelectSingleNode("./VendorRef/FullName").InnerText);
                                            }
                                            if (customerRetNode.SelectSingleNode("./APAccountRef") != null)
                                            {
                                                if (customerRetNode.SelectSingleNode("./APAccountRef/ListID") != null)
                                                {
                                                    billpaycheck.APAccountRef.ListID.SetValue(customerRetNode.SelectSingleNode("./APAccountRef/ListID").InnerText);
                                                }
                                                if (customerRetNode.SelectSingleNode("./APAccountRef/FullName") != null)
                                                {
                                                    billpaycheck.APAccountRef.FullName.SetValue(customerRetNode.SelectSingleNode("./APAccountRef/FullName").InnerText);
                                                }
                                            }
                                            // dueDate is parsed before the option is examined. An
                                            // unparsable value therefore throws even when the
                                            // chosen option uses the current date, and the check
                                            // is not created.
                                            DateTime dt = Convert.ToDateTime(dueDate);


                                            // Option names are matched in upper case. The
                                            // current-date choices use the local clock, and both
                                            // the settlement end and invoice date choices use
                                            // dueDate. For example, "Settlement End Date + 10
                                            // Days" dates the check ten days after dueDate. Any
                                            // unlisted option falls back to the bill's own
                                            // TxnDate, which throws if that element is absent.
                                            switch (ExpenseesSettings.BillPaymentDate.ToUpper())
                                            {
                                                case "CURRENT DATE":
                                                    billpaycheck.TxnDate.SetValue(DateTime.Now);
                                                    break;
                                                case "CURRENT DATE + 5 DAYS":
                                                    billpaycheck.TxnDate.SetValue(DateTime.Now.AddDays(5));
                                                    break;
                                                case "CURRENT DATE + 10 DAYS":
                                                    billpaycheck.TxnDate.SetValue(DateTime.Now.AddDays(10));
                                                    break;
                                                case "CURRENT DATE + 15 DAYS":
                                                    billpaycheck.TxnDate.SetValue(DateTime.Now.AddDays(15));
                                                    break;
                                                case "SETTLEMENT END DATE":
                                                case "INVOICE DATE":
                                                    billpaycheck.TxnDate.SetValue(dt);
                                                    break;
                                                case "SETTLEMENT END DATE + 5 DAYS":
                                                    billpaycheck.TxnDate.SetValue(dt.AddDays(5));
                                                    break;
                                                case "SETTLEMENT END DATE + 10 DAYS":
                                                    billpaycheck.TxnDate.SetValue(dt.AddDays(10));
                                                    break;
                                                case "SETTLEMENT END DATE + 15 DAYS":
                                                    billpaycheck.TxnDate.SetValue(dt.AddDays(15));
                                                    break;
                                                default:
                                                    billpaycheck.TxnDate.SetValue(Convert.ToDateTime(customerRetNode.SelectSingleNode("./TxnDate").InnerText));
                                                    break;
                                            }

                                            // The check is flagged to be printed and is drawn on
                                            // the bank account whose ListID is stored in the
                                            // DepositFromAccount setting.
                                            billpaycheck.ORCheckPrint.IsToBePrinted.SetValue(true);
                                            billpaycheck.BankAccountRef.ListID.SetValue(ExpenseesSettings.DepositFromAccount);

                                            // One applied-transaction line links the check to the
                                            // bill by the bill's TxnID and pays the bill's full
                                            // AmountDue. For example, a bill with AmountDue 250.00
                                            // gets a check for 250.00; a missing AmountDue throws
                                            // into the inner catch.
                                            IAppliedToTxnAdd appliedToTxnAdd = billpaycheck.AppliedToTxnAddList.Append();
                                            appliedToTxnAdd.TxnID.SetValue(orderTransactionResponse.QBDTransactioID);
                                            appliedToTxnAdd.PaymentAmount.SetValue(UtilityFunctions.ToDouble(customerRetNode.SelectSingleNode("./AmountDue").InnerText));

                                            // DoRequests sends the set and waits for the reply.
                                            // When a response list comes back, its first entry
                                            // answers this single check request; a null list adds
                                            // nothing to the message.
                                            resputil = qbSessionManager.DoRequests(requestSet).ResponseList;
                                            if (resputil != null)
                                            {
                                                paymentResponse = resputil.GetAt(0);
                                                // Status 0 is the only success case. Any other code
                                                // appends QuickBooks's status message to the bill
                                                // message without throwing, and the bill stays
                                                // synced.
                                                if (paymentResponse.StatusCode == 0)
                                                {
                                                    try
                                                    {
                                                        // On success, the check's TxnID and RefNumber are
                                                        // appended after colons to the bill's values. For
                                                        // example, bill TxnID "T1" paid by check "T2" is
                                                        // stored as "T1:T2", and the type gains ":Check". If
                                                        // Detail is not a check reply, the cast throws into
                                                        // the catch below.
                                                        IBillPaymentCheckRet billpayment = (IBillPaymentCheckRet)paymentResponse.Detail;
                                                        if (billpayment != null)
                                                        {
                                                            orderTransactionResponse.QBDTransactioID += (":" + billpayment.TxnID.GetValue());
                                                            orderTransactionResponse.QBDTransactionType += ":Check";
                                                            if (billpayment.RefNumber != null)
                                                            {
                                                                orderTransactionResponse.QBDTransactionNumber += (":" + billpayment.RefNumber.GetValue());
                                                            }
                                                            if (billpayment.RefNumber != null)
                                                            {
                                                                orderTransactionResponse.QBDTransactionMessage += (". Check # " + billpayment.RefNumber.GetValue() + " created.");
                                                            }
                                                        }

                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        m_Logger.Exception(ex, true);
                                                        orderTransactionResponse.QBDTransactionMessage += (". Error while parse check response. Error:" + paymentResponse.StatusMessage);
                                                    }
                                                }
                                                else
                                                {
                                                    orderTransactionResponse.QBDTransactionMessage += (". Error while creating check response. Error:" + paymentResponse.StatusMessage);
                                                }
                                            }
                                            // The set is cleared only when the steps above finish
                                            // without throwing.
                                            requestSet.ClearRequests();
                                        }
                                        else
                                        {
                                            // The credit card path mirrors the check path. It
                                            // draws on the credit card account given by
                                            // DepositFromAccount, sets no print flag, and tags its
                                            // results ":CreditCard" and "Payment #".
                                            IBillPaymentCreditCardAdd creditCardPay = requestSet.AppendBillPaymentCreditCardAddRq();
                                            if (customerRetNode.SelectSingleNode("./VendorRef/ListID") != null)
                                            {
                                                creditCardPay.PayeeEntityRef.ListID.SetValue(customerRetNode.SelectSingleNode("./VendorRef/ListID").InnerText);
                                            }
                                            if (customerRetNode.SelectSingleNode("./VendorRef/FullName") != null)
                                            {
                                                creditCardPay.PayeeEntityRef.FullName.SetValue(customerRetNode.SelectSingleNode("./VendorRef/FullName").InnerText);
                                            }
                                            if (customerRetNode.SelectSingleNode("./APAccountRef") != null)
                                            {
                                                if (customerRetNode.SelectSingleNode("./APAccountRef/ListID") != null)
                                                {
                                                    creditCardPay.APAccountRef.ListID.SetValue(customerRetNode.SelectSingleNode("./APAccountRef/ListID").InnerText);
                                                }
                                                if (customerRetNode.SelectSingleNode("./APAccountRef/FullName") != null)
                                                {
                                                    creditCardPay.APAccountRef.FullName.SetValue(customerRetNode.SelectSingleNode("./APAccountRef/FullName").InnerText);
                                                }
                                            }

                                            // As on the check path, dueDate is parsed first, so an
                                            // unparsable value stops the payment even for the
                                            // current-date options.
                                            DateTime dt = Convert.ToDateTime(dueDate);
                                            switch (ExpenseesSettings.BillPaymentDate.ToUpper())
                                            {
                                                case "CURRENT DATE":
                                                    creditCardPay.TxnDate.SetValue(DateTime.Now);
                                                    break;
                                                case "CURRENT DATE + 5 DAYS":
                                                    creditCardPay.TxnDate.SetValue(DateTime.Now.AddDays(5));
                                                    break;
                                                case "CURRENT DATE + 10 DAYS":
                                                    creditCardPay.TxnDate.SetValue(DateTime.Now.AddDays(10));
                                                    break;
                                                case "CURRENT DATE + 15 DAYS":
                                                    creditCardPay.TxnDate.SetValue(DateTime.Now.AddDays(15));
                                                    break;
                                                case "SETTLEMENT END DATE":
                                                case "INVOICE DATE":
                                                    creditCardPay.TxnDate.SetValue(dt);
                                                    break;
                                                case "SETTLEMENT END DATE + 5 DAYS":
                                                    creditCardPay.TxnDate.SetValue(dt.AddDays(5));
                                                    break;
                                                case "SETTLEMENT END DATE + 10 DAYS":
                                                    creditCardPay.TxnDate.SetValue(dt.AddDays(10));
                                                    break;
                                                case "SETTLEMENT END DATE + 15 DAYS":
                                                    creditCardPay.TxnDate.SetValue(dt.AddDays(15));
                                                    break;
                                                default:
                                                    creditCardPay.TxnDate.SetValue(Convert.ToDateTime(customerRetNode.SelectSingleNode("./TxnDate").InnerText));
                                                    break;
                                            }

                                            creditCardPay.CreditCardAccountRef.ListID.SetValue(ExpenseesSettings.DepositFromAccount);

                                            // Links the payment to the bill by its TxnID and pays
                                            // the bill's full AmountDue, exactly as the check path
                                            // does.
                                            IAppliedToTxnAdd appliedToTxnAdd = creditCardPay.AppliedToTxnAddList.Append();
                                            appliedToTxnAdd.TxnID.SetValue(orderTransactionResponse.QBDTransactioID);
                                            appliedToTxnAdd.PaymentAmount.SetValue(UtilityFunctions.ToDouble(customerRetNode.SelectSingleNode("./AmountDue").InnerText));

                                            // The single credit card request's reply is the first
                                            // entry of the returned list.
                                            resputil = qbSessionManager.DoRequests(requestSet).ResponseList;
                                            if (resputil != null)
                                            {
                                                paymentResponse = resputil.GetAt(0);
                                                if (paymentResponse.StatusCode == 0)
                                                {
                                                    try
                                                    {
                                                        // A Detail that is not a credit card payment reply
                                                        // makes this cast throw into the catch below, which
                                                        // keeps the bill synced.
                                                        IBillPaymentCreditCardRet billpayment = (IBillPaymentCreditCardRet)paymentResponse.Detail;
                                                        if (billpayment != null)
                                                        {
                                                            orderTransactionResponse.QBDTransactioID += (":" + billpayment.TxnID.GetValue());
                                                            orderTransactionResponse.QBDTransactionType += ":CreditCard";
                                                            if (billpayment.RefNumber != null)
                                                            {
                                                                orderTransactionResponse.QBDTransactionNumber += (":" + billpayment.RefNumber.GetValue());
                                                            }
                                                            if (billpayment.RefNumber != null)
                                                            {
                                                                orderTransactionResponse.QBDTransactionMessage += (". Payment # " + billpayment.RefNumber.GetValue() + " created.");
                                                            }
                                                        }

                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        m_Logger.Exception(ex, true);
                                                        orderTransactionResponse.QBDTransactionMessage += (". Error while parse payment response. Error:" + paymentResponse.StatusMessage);
                                                    }
                                                }
                                                else
                                                {
                                                    orderTransactionResponse.QBDTransactionMessage += (". Error while creating payment response. Error:" + paymentResponse.StatusMessage);
                                                }
                                            }
                                            requestSet.ClearRequests();
                                        }

                                    }
                                    catch (Exception ex)
                                    {
                                        // This catch covers both payment paths. The bill stays
                                        // synced and only the message grows, for example "Bill
                                        // created successfully. Bill no. 12. Error while parse
                                        // payment response. Error:" followed by the exception
                                        // text.
                                        m_Logger.Exception(ex, true);
                                        orderTransactionResponse.QBDTransactionMessage += (". Error while parse payment response. Error:" + ex.Message );
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An empty reply again gets a retry message. In this path the type is plain
                // "Bill", without the sync-type suffix the other paths use.
                if (ex.Message.ToUpper().Contains("ROOT ELEMENT"))
                {
                    orderTransactionResponse.QBDTransactionMessage = "There was some problem at time of post Bill. Please try again.";
                }
                else
                {
                    m_Logger.Exception(ex, true);
                    orderTransactionResponse.QBDTransactionMessage = ex.Message;
                }
                orderTransactionResponse.OrderID = Orderid;
                orderTransactionResponse.ConsolidateType = objPostrequect.ConsolidateType;
                orderTransactionResponse.IsSynced = false;
                orderTransactionResponse.QBDTransactionType = "Bill";
            }
            return orderTransactionResponse;
        }

        /// <summary>
        /// This Method is used to parse QuickBooks Receive Payment post response and create transaction response.
        /// </summary>
        /// <param name="response">This parameter represent Response from QuickBooks after post Receive Payment.</param>        
        /// <returns>Returns QBDTransactionResponse object.</returns>
        private QBDOrderTransactionResponse WalkReceivePaymentAddRs(string response, string Orderid, ExpenseAndFessPostSettings ExpenseesSettings, OrderPostRequest objPostrequect, bool IsSuccess)
        {
            QBDOrderTransactionResponse orderTransactionResponse = null;
            try
            {
                orderTransactionResponse = new QBDOrderTransactionResponse();
                // A failed request produces strErrorMessage formatted for "Payment" followed by
                // the raw response, with OrderSyncType copied from the request.
                if (!IsSuccess)
                {
                    orderTransactionResponse.OrderID = Orderid;
                    orderTransactionResponse.ConsolidateType = objPostrequect.ConsolidateType;
                    orderTransactionResponse.IsSynced = false;
                    orderTransactionResponse.OrderSyncType = objPostrequect.OrderSyncType;
                    orderTransactionResponse.QBDTransactionType = "Payment";
                    orderTransactionResponse.QBDTransactionMessage = string.Format(strErrorMessage, "Creating", "Payment") + response;
                    return orderTransactionResponse;
                }
                XmlDocument xmlResponsedoc = new XmlDocument();
                xmlResponsedoc.XmlResolver = null;
                xmlResponsedoc.LoadXml(response);

                // Exactly one ReceivePaymentAddRs element is required; with zero or several, the
                // caller gets the object with no fields set by this method.
                XmlNodeList responseNodeList = xmlResponsedoc.GetElementsByTagName("ReceivePaymentAddRs");

                if (responseNodeList.Count == 1)
                {
                    XmlNode txnInvoiceAddRsResultNode = responseNodeList.Item(0);
                    XmlAttributeCollection attCollection = txnInvoiceAddRsResultNode.Attributes;
                    // A missing status attribute makes Value throw, and the catch reports the
                    // payment as not synced with the exception message.
                    var attValue = attCollection.GetNamedItem("statusCode").Value;
                    var severity = attCollection.GetNamedItem("statusSeverity").Value;
                    var statusmsg = attCollection.GetNamedItem("statusMessage").Value;
                    // Only status code 0 is read; any other code, warnings included, is recorded
                    // as not synced with the status message.
                    if (Convert.ToInt32(attValue) == 0)
                    {
                        // The // XPath matches every ReceivePaymentRet in the reply, and the last
                        // one's values win. When there are none, the payment is marked not synced
                        // with the status message appended.
                        XmlNodeList customerRetNodeList = txnInvoiceAddRsResultNode.SelectNodes("//ReceivePaymentRet");
                        if (customerRetNodeList.Count <= 0)
                        {
                            orderTransactionResponse.OrderID = Orderid;
                            orderTransactionResponse.ConsolidateType = objPostrequect.ConsolidateType;
                            orderTransactionResponse.IsSynced = false;
                            orderTransactionResponse.OrderSyncType = objPostrequect.OrderSyncType;
                            orderTransactionResponse.QBDTransactionType = "Payment";
                            orderTransactionResponse.QBDTransactionMessage = string.Format(strErrorMessage, "Creating", "Payment") + statusmsg;
                        }
                        for (int count = 0; count < customerRetNodeList.Count; count++)
                        {
                            XmlNode customerRetNode = customerRetNodeList.Item(count);
                            if (customerRetNode == null)

                            {
                                orderTransactionResponse.OrderID = Orderid;
                                orderTransactionResponse.ConsolidateType = objPostrequect.ConsolidateType;
                                orderTransactionResponse.IsSynced = false;
                                orderTransactionResponse.OrderSyncType = objPostrequect.OrderSyncType;
                                orderTransactionResponse.QBDTransactionType = "Payment";
                                orderTransactionResponse.QBDTransactionNumber = customerRetNode.SelectSingleNode("./TxnID").InnerText;
                                orderTransactionResponse.QBDTransactionMessage = string.Format(strErrorMessage, "Creating", "Payment") + statusmsg;
                            }
                            else
                            {
                                orderTransactionResponse.OrderID = Orderid;
                                orderTransactionResponse.ConsolidateType = objPostrequect.ConsolidateType;
                                orderTransactionResponse.IsSynced = true;
                                orderTransactionResponse.OrderSyncType = objPostrequect.OrderSyncType;
                                // TxnID and TotalAmount are both required, so a reply lacking
                                // either throws into the catch. The reported total is TotalAmount
                                // alone, with no tax added as in the sales receipt method.
                                orderTransactionResponse.QBDTransactioID = customerRetNode.SelectSingleNode("./TxnID").InnerText;
                                orderTransactionResponse.QBDTrasactionTotal = UtilityFunctions.ToDouble(customerRetNode.SelectSingleNode("./TotalAmount").InnerText);
                                orderTransactionResponse.QBDTransactionType = "Payment";
                                // RefNumber is optional; without it, the success message ends with
                                // no payment number.
                                if (customerRetNode.SelectSingleNode("./RefNumber") != null)
                                {
                                    orderTransactionResponse.QBDTransactionNumber = customerRetNode.SelectSingleNode("./RefNumber").InnerText;
                                }
                                orderTransactionResponse.QBDTransactionMessage = "Payment created successfully. Payment no." + orderTransactionResponse.QBDTransactionNumber;
                            }
                        }
                    }
                    else
                    {
                        // A nonzero status puts the strErrorMessage text in front of QuickBooks's
                        // status message, unlike the sales receipt method, which shows the status
                        // message alone.
                        orderTransactionResponse.OrderID = Orderid;
                        orderTransactionResponse.ConsolidateType = objPostrequect.ConsolidateType;
                        orderTransactionResponse.IsSynced = false;
                        orderTransactionResponse.OrderSyncType = objPostrequect.OrderSyncType;
                        orderTransactionResponse.QBDTransactionType = "Payment";
                        orderTransactionResponse.QBDTransactionMessage = string.Format(strErrorMessage, "Creating", "Payment") + statusmsg;
                    }
                }
            }
            catch (Exception ex)
            {
                // In this catch OrderSyncType is not assigned, although the early-failure and
                // status paths above do set it.
                if (ex.Message.ToUpper().Contains("ROOT ELEMENT"))
                {
                    orderTransactionResponse.QBDTransactionMessage = "There was some problem at time of post Payment. Please try again.";
                }
                else
                {
                    m_Logger.Exception(ex, true);
                    orderTransactionResponse.QBDTransactionMessage = ex.Message;
                }
                orderTransactionResponse.OrderID = Orderid;
                orderTransactionResponse.ConsolidateType = objPostrequect.ConsolidateType;
                orderTransactionResponse.IsSynced = false;
                orderTransactionResponse.QBDTransactionType = "Payment";
            }
            return orderTransactionResponse;
        }

        /// <summary>
        /// This Method is used to parse QuickBooks Receive Deposit post response and create transaction response.
        /// </summary>
        /// <param name="response">This parameter represent Response from QuickBooks after post Receive Deposit.</param>        
        /// <returns>Returns QBDTransactionResponse object.</returns>
        private QBDOrderTransactionResponse WalkReceiveDepositAddRs(string response, string Orderid, ExpenseAndFessPostSettings ExpenseesSettings, OrderPostRequest objPostrequect, bool IsSuccess)
        {
            QBDOrderTransactionResponse orderTransactionResponse = null;
            try
            {
                orderTransactionResponse = new QBDOrderTransactionResponse();
                // A failed request produces strErrorMessage formatted for "Deposit" followed by
                // the raw response, with OrderSyncType copied from the request.
                if (!IsSuccess)
                {
                    orderTransactionResponse.OrderID = Orderid;
                    orderTransactionResponse.ConsolidateType = objPostrequect.ConsolidateType;
                    orderTransactionResponse.IsSynced = false;
                    orderTransactionResponse.OrderSyncType = objPostrequect.OrderSyncType;
                    orderTransactionResponse.QBDTransactionType = "Deposit";
                    orderTransactionResponse.QBDTransactionMessage = string.Format(strErrorMessage, "Creating", "Deposit") + response;
                    return orderTransactionResponse;
                }
                XmlDocument xmlResponsedoc = new XmlDocument();
                xmlResponsedoc.XmlResolver = null;
                xmlResponsedoc.LoadXml(response);

                // Exactly one DepositAddRs element is required; with zero or several, nothing
                // below runs and the object comes back with no fields set by this method.
                XmlNodeList responseNodeList = xmlResponsedoc.GetElementsByTagName("DepositAddRs");

                if (responseNodeList.Count == 1)
                {
                    XmlNode txnInvoiceAddRsResultNode = responseNodeList.Item(0);
                    XmlAttributeCollection attCollection = txnInvoiceAddRsResultNode.Attributes;
                    var attValue = attCollection.GetNamedItem("statusCode").Value;
                    var severity = attCollection.GetNamedItem("statusSeverity").Value;
                    var statusmsg = attCollection.GetNamedItem("statusMessage").Value;
                    // Only status code 0 is read; any other code is recorded as not synced with
                    // the status message.
                    if (Convert.ToInt32(attValue) == 0)
                    {
                        // The // XPath matches every DepositRet in the reply, and the last one's
                        // values win. When there are none, the deposit is marked not synced with
                        // the status message appended.
                        XmlNodeList customerRetNodeList = txnInvoiceAddRsResultNode.SelectNodes("//DepositRet");
                        if (customerRetNodeList.Count <= 0)
                        {
                            orderTransactionResponse.OrderID = Orderid;
                            orderTransactionResponse.ConsolidateType = objPostrequect.ConsolidateType;
                            orderTransactionResponse.IsSynced = false;
                            orderTransactionResponse.OrderSyncType = objPostrequect.OrderSyncType;
                            orderTransactionResponse.QBDTransactionType = "Deposit";
                            orderTransactionResponse.QBDTransactionMessage = string.Format(strErrorMessage, "Creating", "Deposit") + statusmsg;
                        }
                        for (int count = 0; count < customerRetNodeList.Count; count++)
                        {
                            XmlNode customerRetNode = customerRetNodeList.Item(count);
                            if (customerRetNode == null)
                            {
                                orderTransactionResponse.OrderID = Orderid;
                                orderTransactionResponse.ConsolidateType = objPostrequect.ConsolidateType;
                                orderTransactionResponse.IsSynced = false;
                                orderTransactionResponse.OrderSyncType = objPostrequect.OrderSyncType;
                                orderTransactionResponse.QBDTransactionType = "Despoit";
                                orderTransactionResponse.QBDTransactionNumber = customerRetNode.SelectSingleNode("./TxnID").InnerText;
                                orderTransactionResponse.QBDTransactionMessage = string.Format(strErrorMessage, "Creating", "Deposit") + statusmsg;
                            }
                            else
                            {
                                orderTransactionResponse.OrderID = Orderid;
                                orderTransactionResponse.ConsolidateType = objPostrequect.ConsolidateType;
                                orderTransactionResponse.IsSynced = true;
                                // TxnID and DepositTotal are both required, so a reply lacking
                                // either throws into the catch. The reported total is DepositTotal
                                // as QuickBooks returned it.
                                orderTransactionResponse.QBDTransactioID = customerRetNode.SelectSingleNode("./TxnID").InnerText;
                                orderTransactionResponse.QBDTrasactionTotal = UtilityFunctions.ToDouble(customerRetNode.SelectSingleNode("./DepositTotal").InnerText);
                                orderTransactionResponse.OrderSyncType = objPostrequect.OrderSyncType;
                                orderTransactionResponse.QBDTransactionType = "Deposit";
                                // RefNumber is optional; without it, the success message ends with
                                // no deposit number.
                                if (customerRetNode.SelectSingleNode("./RefNumber") != null)
                                {
                                    orderTransactionResponse.QBDTransactionNumber = customerRetNode.SelectSingleNode("./RefNumber").InnerText;
                                }
                                orderTransactionResponse.QBDTransactionMessage = "Deposit created successfully. Deposit no." + orderTransactionResponse.QBDTransactionNumber;
                            }
                        }
                    }
                    else
                    {
                        // A nonzero status puts the strErrorMessage text in front of QuickBooks's
                        // status message and records the deposit as not synced.
                        orderTransactionResponse.OrderID = Orderid;
                        orderTransactionResponse.ConsolidateType = objPostrequect.ConsolidateType;
                        orderTransactionResponse.IsSynced = false;
                        orderTransactionResponse.OrderSyncType = objPostrequect.OrderSyncType;
                        orderTransactionResponse.QBDTransactionType = "Deposit";
                        orderTransactionResponse.QBDTransactionMessage = string.Format(strErrorMessage, "Creating", "Deposit") + statusmsg;
                    }
                }
            }
            catch (Exception ex)
            {
                // An empty reply gets the deposit retry text. Other errors are logged and shown as
                // is, and OrderSyncType is not assigned in this path.
                if (ex.Message.ToUpper().Contains("ROOT ELEMENT"))
                {
                    orderTransactionResponse.QBDTransactionMessage = "There was some problem at time of post Deposit. Please try again.";
                }
                else
                {
                    m_Logger.Exception(ex, true);
                    orderTransactionResponse.QBDTransactionMessage = ex.Message;
                }
                orderTransactionResponse.OrderID = Orderid;
                orderTransactionResponse.ConsolidateType = objPostrequect.ConsolidateType;
                orderTransactionResponse.IsSynced = false;
                orderTransactionResponse.QBDTransactionType = "Deposit";
            }
            return orderTransactionResponse;
        }
        #endregion
    }
}
