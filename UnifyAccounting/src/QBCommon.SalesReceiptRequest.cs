/*
 * Builds one QuickBooks Desktop sales receipt add request through QBFC from a sales receipt DTO,
 * sends it over the caller's session, and turns the reply into an order transaction response.
 * Header fields are copied only when they are present and not blank, after trimming. Many text
 * fields are also passed through Left with a per-field limit. Line items are added in one of two
 * ways, chosen by how many lines share sequence 0: ordered by LineItemSequence with fee and
 * discount lines appended last, or in plain list order. The customer ListID is recorded so that a
 * not-found error can be tagged with the record that failed. Exceptions inside the method are
 * caught and returned as a failed response object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using UnifyUtility;
using UnifyDTO.Request;
using Interop.QBFC16;
using UnifyDTO;

namespace UnifyAccounting
{
    partial class QBCommon : IAccounting
    {
        #region :: Sales Receit ::
        /// <summary>
        /// Returns IsSynced true with the TxnID, number and total when the status is 0. Otherwise
        /// it returns IsSynced false with the QuickBooks status message or the exception message.
        /// Orderid, ConsolidateType and OrdersyncType are copied into the response unchanged, and
        /// msg is only read, as the prefix of the success message.
        /// </summary>
        private UnifyDTO.Response.QBDOrderTransactionResponse PostSalesReceipt(string Orderid, ref string msg, string ConsolidateType, string OrdersyncType, QBSessionManager sessionmanager, UnifyDTO.Request.SalesReceiptAddRq p_SalesReceiptAddRq)
        {
            UnifyDTO.Response.QBDOrderTransactionResponse qbdResponse = null;
            IMsgSetRequest requestSet = null;
            IResponse Response = null;
            ISalesReceiptAdd SalesReceiptAdd = null;
            // Current sequence number for the ordered line pass. It starts at 0 and is advanced
            // only at the end of each pass of the do-while loop below.
            int iLineItemSequenceNumber = 0;
            // Maps a ListID sent in the request to the kind of record it names. The customer is
            // added here, and the dictionary is also handed to both line helpers. It is read only
            // when QuickBooks reports a missing record.
            Dictionary<string, string> lstCheckForAccountingSyncingErrors = new Dictionary<string, string>();
            try
            {
                qbdResponse = new UnifyDTO.Response.QBDOrderTransactionResponse();
                // The QBFC message set version comes from CommonUtility.BaseVersion, converted
                // with UtilityFunctions.ToInt.
                requestSet = GetLatestMessageSetRequestInterface(sessionmanager, UtilityFunctions.ToInt(CommonUtility.BaseVersion));
                // roeContinue asks QuickBooks to go on with later requests in the set after a
                // failing one. Here the set holds only the sales receipt add appended next.
                requestSet.Attributes.OnError = ENRqOnError.roeContinue;
                // This is the only request in the set, so its reply is the first entry of the
                // response list read after DoRequests.
                SalesReceiptAdd = requestSet.AppendSalesReceiptAddRq();

                // Every reference below follows the same rule. A null reference object is skipped,
                // and FullName and ListID are each sent, trimmed, only when not blank, so both can
                // go out together.
                if (p_SalesReceiptAddRq.SalesReceiptAdd.DepositToAccountRef != null)
                {
                    if (!string.IsNullOrWhiteSpace(p_SalesReceiptAddRq.SalesReceiptAdd.DepositToAccountRef.FullName))
                    {
                        SalesReceiptAdd.DepositToAccountRef.FullName.SetValue(p_SalesReceiptAddRq.SalesReceiptAdd.DepositToAccountRef.FullName.Trim());
                    }
                    if (!string.IsNullOrWhiteSpace(p_SalesReceiptAddRq.SalesReceiptAdd.DepositToAccountRef.ListID))
                    {
                        SalesReceiptAdd.DepositToAccountRef.ListID.SetValue(p_SalesReceiptAddRq.SalesReceiptAdd.DepositToAccountRef.ListID.Trim());
                    }
                }


                if (p_SalesReceiptAddRq.SalesReceiptAdd.CustomerRef != null)
                {
                    if (!string.IsNullOrWhiteSpace(p_SalesReceiptAddRq.SalesReceiptAdd.CustomerRef.FullName))
                    {
                        SalesReceiptAdd.CustomerRef.FullName.SetValue(p_SalesReceiptAddRq.SalesReceiptAdd.CustomerRef.FullName.Trim());
                    }
                    if (!string.IsNullOrWhiteSpace(p_SalesReceiptAddRq.SalesReceiptAdd.CustomerRef.ListID))
                    {
                        SalesReceiptAdd.CustomerRef.ListID.SetValue(p_SalesReceiptAddRq.SalesReceiptAdd.CustomerRef.ListID.Trim());
                        // Keyed by the trimmed ListID with the value CUSTOMER. The ContainsKey
                        // check keeps Add from throwing on a duplicate key.
                        if (!lstCheckForAccountingSyncingErrors.ContainsKey(p_SalesReceiptAddRq.SalesReceiptAdd.CustomerRef.ListID.Trim()))
                        {
                            lstCheckForAccountingSyncingErrors.Add(p_SalesReceiptAddRq.SalesReceiptAdd.CustomerRef.ListID.Trim(), "CUSTOMER");
                        }
                    }
                }

                if (p_SalesReceiptAddRq.SalesReceiptAdd.ClassRef != null)
                {
                    if (!string.IsNullOrWhiteSpace(p_SalesReceiptAddRq.SalesReceiptAdd.ClassRef.FullName))
                    {
                        SalesReceiptAdd.ClassRef.FullName.SetValue(p_SalesReceiptAddRq.SalesReceiptAdd.ClassRef.FullName.Trim());
                    }
                    if (!string.IsNullOrWhiteSpace(p_SalesReceiptAddRq.SalesReceiptAdd.ClassRef.ListID))
                    {
                        SalesReceiptAdd.ClassRef.ListID.SetValue(p_SalesReceiptAddRq.SalesReceiptAdd.ClassRef.ListID.Trim());
                    }
                }

                if (p_SalesReceiptAddRq.SalesReceiptAdd.TemplateRef != null)
                {
                    if (!string.IsNullOrWhiteSpace(p_SalesReceiptAddRq.SalesReceiptAdd.TemplateRef.FullName))
                    {
                        SalesReceiptAdd.TemplateRef.FullName.SetValue(p_SalesReceiptAddRq.SalesReceiptAdd.TemplateRef.FullName.Trim());
                    }
                    if (!string.IsNullOrWhiteSpace(p_SalesReceiptAddRq.SalesReceiptAdd.TemplateRef.ListID))
                    {
                        SalesReceiptAdd.TemplateRef.ListID.SetValue(p_SalesReceiptAddRq.SalesReceiptAdd.TemplateRef.ListID.Trim());
                    }
                }

                // Convert.ToDateTime parses with the current culture. A string it cannot parse
                // throws, and the empty catch swallows that, so TxnDate is left off the request
                // instead of the whole receipt failing.
                if(!string.IsNullOrWhiteSpace(p_SalesReceiptAddRq.SalesReceiptAdd.TxnDate))
                {
                    try
                    {
                        SalesReceiptAdd.TxnDate.SetValue(Convert.ToDateTime(p_SalesReceiptAddRq.SalesReceiptAdd.TxnDate));
                    }
                    catch (Exception)
                    {

                    }
                }

                if (!string.IsNullOrWhiteSpace(p_SalesReceiptAddRq.SalesReceiptAdd.RefNumber))
                {
                    // RefNumber is trimmed and passed to Left with a limit of 11.
                    SalesReceiptAdd.RefNumber.SetValue(Left(p_SalesReceiptAddRq.SalesReceiptAdd.RefNumber.Trim(),11));
                }

                #region Bill To Address
                // Address fields get these Left limits: Addr1 to Addr5 and Note 41, City 31, State
                // 21, PostalCode 13, Country 31. A null address or a blank field is skipped.
                if (p_SalesReceiptAddRq.SalesReceiptAdd.BillAddress != null)
                {
                    if (!string.IsNullOrWhiteSpace(p_SalesReceiptAddRq.SalesReceiptAdd.BillAddress.Addr1))
                    {
                        SalesReceiptAdd.BillAddress.Addr1.SetValue(Left(p_SalesReceiptAddRq.SalesReceiptAdd.BillAddress.Addr1.Trim(), 41));
                    }

                    if (!string.IsNullOrWhiteSpace(p_SalesReceiptAddRq.SalesReceiptAdd.BillAddress.Addr2))
                    {
                        SalesReceiptAdd.BillAddress.Addr2.SetValue(Left(p_SalesReceiptAddRq.SalesReceiptAdd.BillAddress.Addr2.Trim(), 41));
                    }

                    if (!string.IsNullOrWhiteSpace(p_SalesReceiptAddRq.SalesReceiptAdd.BillAddress.Addr3))
                    {
                        SalesReceiptAdd.BillAddress.Addr3.SetValue(Left(p_SalesReceiptAddRq.SalesReceiptAdd.BillAddress.Addr3.Trim(), 41));
                    }

                    if (!string.IsNullOrWhiteSpace(p_SalesReceiptAddRq.SalesReceiptAdd.BillAddress.Addr4))
                    {
                        SalesReceiptAdd.BillAddress.Addr4.SetValue(Left(p_SalesReceiptAddRq.SalesReceiptAdd.BillAddress.Addr4.Trim(), 41));
                    }

                    if (!string.IsNullOrWhiteSpace(p_SalesReceiptAddRq.SalesReceiptAdd.BillAddress.Addr5))
                    {
                        SalesReceiptAdd.BillAddress.Addr5.SetValue(Left(p_SalesReceiptAddRq.SalesReceiptAdd.BillAddress.Addr5.Trim(), 41));
                    }

                    if (!string.IsNullOrWhiteSpace(p_SalesReceiptAddRq.SalesReceiptAdd.BillAddress.City))
                    {
                        SalesReceiptAdd.BillAddress.City.SetValue(Left(p_SalesReceiptAddRq.SalesReceiptAdd.BillAddress.City.Trim(), 31));
                    }

                    if (!string.IsNullOrWhiteSpace(p_SalesReceiptAddRq.SalesReceiptAdd.BillAddress.State))
                    {
                        SalesReceiptAdd.BillAddress.State.SetValue(Left(p_SalesReceiptAddRq.SalesReceiptAdd.BillAddress.State.Trim(), 21));
                    }

                    if (!string.IsNullOrWhiteSpace(p_SalesReceiptAddRq.SalesReceiptAdd.BillAddress.PostalCode))
                    {
                        SalesReceiptAdd.BillAddress.PostalCode.SetValue(Left(p_SalesReceiptAddRq.SalesReceiptAdd.BillAddress.PostalCode.Trim(), 13));
                    }

                    if (!string.IsNullOrWhiteSpace(p_SalesReceiptAddRq.SalesReceiptAdd.BillAddress.Country))
                    {
                        SalesReceiptAdd.BillAddress.Country.SetValue(Left(p_SalesReceiptAddRq.SalesReceiptAdd.BillAddress.Country.Trim(), 31));
                    }

                    if (!string.IsNullOrWhiteSpace(p_SalesReceiptAddRq.SalesReceiptAdd.BillAddress.Note))
                    {
                        SalesReceiptAdd.BillAddress.Note.SetValue(Left(p_SalesReceiptAddRq.SalesReceiptAdd.BillAddress.Note.Trim(), 41));
                    }
                }
                #endregion

                #region Ship To Address
                // Same skip rules and the same Left limits as the bill-to address above.
                if (p_SalesReceiptAddRq.SalesReceiptAdd.ShipAddress != null)
                {
                    if (!string.IsNullOrWhiteSpace(p_SalesReceiptAddRq.SalesReceiptAdd.ShipAddress.Addr1))
                    {
                        SalesReceiptAdd.ShipAddress.Addr1.SetValue(Left(p_SalesReceiptAddRq.SalesReceiptAdd.ShipAddress.Addr1.Trim(),41));
                    }

                    if (!string.IsNullOrWhiteSpace(p_SalesReceiptAddRq.SalesReceiptAdd.ShipAddress.Addr2))
                    {
                        SalesReceiptAdd.ShipAddress.Addr2.SetValue(Left(p_SalesReceiptAddRq.SalesReceiptAdd.ShipAddress.Addr2.Trim(),41));
                    }

                    if (!string.IsNullOrWhiteSpace(p_SalesReceiptAddRq.SalesReceiptAdd.ShipAddress.Addr3))
                    {
                        SalesReceiptAdd.ShipAddress.Addr3.SetValue(Left(p_SalesReceiptAddRq.SalesReceiptAdd.ShipAddress.Addr3.Trim(),41));
                    }

                    if (!string.IsNullOrWhiteSpace(p_SalesReceiptAddRq.SalesReceiptAdd.ShipAddress.Addr4))
                    {
                        SalesReceiptAdd.ShipAddress.Addr4.SetValue(Left(p_SalesReceiptAddRq.SalesReceiptAdd.ShipAddress.Addr4.Trim(),41));
                    }

                    if (!string.IsNullOrWhiteSpace(p_SalesReceiptAddRq.SalesReceiptAdd.ShipAddress.Addr5))
                    {
                        SalesReceiptAdd.ShipAddress.Addr5.SetValue(Left(p_SalesReceiptAddRq.SalesReceiptAdd.ShipAddress.Addr5.Trim(),41));
                    }

                    if (!string.IsNullOrWhiteSpace(p_SalesReceiptAddRq.SalesReceiptAdd.ShipAddress.City))
                    {
                        SalesReceiptAdd.ShipAddress.City.SetValue(Left(p_SalesReceiptAddRq.SalesReceiptAdd.ShipAddress.City.Trim(),31));
                    }

                    if (!string.IsNullOrWhiteSpace(p_SalesReceiptAddRq.SalesReceiptAdd.ShipAddress.State))
                    {
                        SalesReceiptAdd.ShipAddress.State.SetValue(Left(p_SalesReceiptAddRq.SalesReceiptAdd.ShipAddress.State.Trim(),21));
                    }

                    if (!string.IsNullOrWhiteSpace(p_SalesReceiptAddRq.SalesReceiptAdd.ShipAddress.PostalCode))
                    {
                        SalesReceiptAdd.ShipAddress.PostalCode.SetValue(Left(p_SalesReceiptAddRq.SalesReceiptAdd.ShipAddress.PostalCode.Trim(),13));
                    }

                    if (!string.IsNullOrWhiteSpace(p_SalesReceiptAddRq.SalesReceiptAdd.ShipAddress.Country))
                    {
                        SalesReceiptAdd.ShipAddress.Country.SetValue(Left(p_SalesReceiptAddRq.SalesReceiptAdd.ShipAddress.Country.Trim(),31));
                    }

                    if (!string.IsNullOrWhiteSpace(p_SalesReceiptAddRq.SalesReceiptAdd.ShipAddress.Note))
                    {
                        SalesReceiptAdd.ShipAddress.Note.SetValue(Left(p_SalesReceiptAddRq.SalesReceiptAdd.ShipAddress.Note.Trim(),41));
                    }
                }
                #endregion

                // IsPending arrives as text, is trimmed and is converted by
                // UtilityFunctions.ToBoolean. It is only set when the text is not blank.
                if(!string.IsNullOrWhiteSpace(p_SalesReceiptAddRq.SalesReceiptAdd.IsPending))
                {
                    SalesReceiptAdd.IsPending.SetValue(UtilityFunctions.ToBoolean(p_SalesReceiptAddRq.SalesReceiptAdd.IsPending.Trim()));
                }

                // ExternalGUID is trimmed but not passed through Left.
                if (!string.IsNullOrWhiteSpace(p_SalesReceiptAddRq.SalesReceiptAdd.ExternalGUID))
                {
                    SalesReceiptAdd.ExternalGUID.SetValue(p_SalesReceiptAddRq.SalesReceiptAdd.ExternalGUID.Trim());
                }

                if (p_SalesReceiptAddRq.SalesReceiptAdd.SalesRepRef != null)
                {
                    if (!string.IsNullOrWhiteSpace(p_SalesReceiptAddRq.SalesReceiptAdd.SalesRepRef.FullName))
                    {
                        SalesReceiptAdd.SalesRepRef.FullName.SetValue(p_SalesReceiptAddRq.SalesReceiptAdd.SalesRepRef.FullName.Trim());
                    }

                    if (!string.IsNullOrWhiteSpace(p_SalesReceiptAddRq.SalesReceiptAdd.SalesRepRef.ListID))
                    {
                        SalesReceiptAdd.SalesRepRef.ListID.SetValue(p_SalesReceiptAddRq.SalesReceiptAdd.SalesRepRef.ListID.Trim());
                    }
                }

                // FOB is passed to Left with a limit of 13.
                if (!string.IsNullOrWhiteSpace(p_SalesReceiptAddRq.SalesReceiptAdd.FOB))
                {
                    SalesReceiptAdd.FOB.SetValue(Left(p_SalesReceiptAddRq.SalesReceiptAdd.FOB.Trim(), 13));
                }

                // Same pattern as TxnDate: an unparseable ShipDate is swallowed and the field is
                // left unset.
                if (!string.IsNullOrWhiteSpace(p_SalesReceiptAddRq.SalesReceiptAdd.ShipDate))
                {
                    try
                    {
                        SalesReceiptAdd.ShipDate.SetValue(Convert.ToDateTime(p_SalesReceiptAddRq.SalesReceiptAdd.ShipDate));
                    }
                    catch (Exception)
                    {
                    }
                }

                #region PaymentMethodRef
                if (p_SalesReceiptAddRq.SalesReceiptAdd.PaymentMethodRef != null)
                {
                    if (!string.IsNullOrWhiteSpace(p_SalesReceiptAddRq.SalesReceiptAdd.PaymentMethodRef.FullName))
                    {
                        SalesReceiptAdd.PaymentMethodRef.FullName.SetValue(p_SalesReceiptAddRq.SalesReceiptAdd.PaymentMethodRef.FullName.Trim());
                    }
                    if (!string.IsNullOrWhiteSpace(p_SalesReceiptAddRq.SalesReceiptAdd.PaymentMethodRef.ListID))
                    {
                        SalesReceiptAdd.PaymentMethodRef.ListID.SetValue(p_SalesReceiptAddRq.SalesReceiptAdd.PaymentMethodRef.ListID.Trim());
                    }
                }
                #endregion

                #region shipMethoRef
                if (p_SalesReceiptAddRq.SalesReceiptAdd.ShipMethodRef != null)
                {
                    if (!string.IsNullOrWhiteSpace(p_SalesReceiptAddRq.SalesReceiptAdd.ShipMethodRef.FullName))
                    {
                        SalesReceiptAdd.ShipMethodRef.FullName.SetValue(p_SalesReceiptAddRq.SalesReceiptAdd.ShipMethodRef.FullName.Trim());
                    }
                    if (!string.IsNullOrWhiteSpace(p_SalesReceiptAddRq.SalesReceiptAdd.ShipMethodRef.ListID))
                    {
                        SalesReceiptAdd.ShipMethodRef.ListID.SetValue(p_SalesReceiptAddRq.SalesReceiptAdd.ShipMethodRef.ListID.Trim());
                    }
                }
                #endregion
               
                if (p_SalesReceiptAddRq.SalesReceiptAdd.ItemSalesTaxRef != null)
                {
                    if (!string.IsNullOrWhiteSpace(p_SalesReceiptAddRq.SalesReceiptAdd.ItemSalesTaxRef.FullName))
                    {
                        SalesReceiptAdd.ItemSalesTaxRef.FullName.SetValue(p_SalesReceiptAddRq.SalesReceiptAdd.ItemSalesTaxRef.FullName.Trim());
                    }

                    if (!string.IsNullOrWhiteSpace(p_SalesReceiptAddRq.SalesReceiptAdd.ItemSalesTaxRef.ListID))
                    {
                        SalesReceiptAdd.ItemSalesTaxRef.ListID.SetValue(p_SalesReceiptAddRq.SalesReceiptAdd.ItemSalesTaxRef.ListID.Trim());
                    }
                }

                // Memo is passed to Left with a limit of 4095.
                if (!string.IsNullOrWhiteSpace(p_SalesReceiptAddRq.SalesReceiptAdd.Memo))
                {
                    SalesReceiptAdd.Memo.SetValue(Left(p_SalesReceiptAddRq.SalesReceiptAdd.Memo.Trim(), 4095));
                }

                #region CustomerMsgRef
                if (p_SalesReceiptAddRq.SalesReceiptAdd.CustomerMsgRef != null)
                {
                    if (!string.IsNullOrWhiteSpace(p_SalesReceiptAddRq.SalesReceiptAdd.CustomerMsgRef.FullName))
                    {
                        SalesReceiptAdd.CustomerMsgRef.FullName.SetValue(p_SalesReceiptAddRq.SalesReceiptAdd.CustomerMsgRef.FullName.Trim());
                    }
                    if (!string.IsNullOrWhiteSpace(p_SalesReceiptAddRq.SalesReceiptAdd.CustomerMsgRef.ListID))
                    {
                        SalesReceiptAdd.CustomerMsgRef.ListID.SetValue(p_SalesReceiptAddRq.SalesReceiptAdd.CustomerMsgRef.ListID.Trim());
                    }
                }
                #endregion

                // IsToBeEmailed is sent only when it is true, so false leaves the flag out of the
                // request. IsToBePrinted, on the next step, is always sent, whether true or false.
                if (p_SalesReceiptAddRq.SalesReceiptAdd.IsToBeEmailed == true)
                {
                    SalesReceiptAdd.IsToBeEmailed.SetValue(UtilityFunctions.ToBoolean(p_SalesReceiptAddRq.SalesReceiptAdd.IsToBeEmailed));
                }

                SalesReceiptAdd.IsToBePrinted.SetValue(UtilityFunctions.ToBoolean(p_SalesReceiptAddRq.SalesReceiptAdd.IsToBePrinted));
                
                if (p_SalesReceiptAddRq.SalesReceiptAdd.CustomerSalesTaxCodeRef != null)
                {
                    if (!string.IsNullOrWhiteSpace(p_SalesReceiptAddRq.SalesReceiptAdd.CustomerSalesTaxCodeRef.FullName))
                    {
                        SalesReceiptAdd.CustomerSalesTaxCodeRef.FullName.SetValue(p_SalesReceiptAddRq.SalesReceiptAdd.CustomerSalesTaxCodeRef.FullName.Trim());
                    }
                    if (!string.IsNullOrWhiteSpace(p_SalesReceiptAddRq.SalesReceiptAdd.CustomerSalesTaxCodeRef.ListID))
                    {
                        SalesReceiptAdd.CustomerSalesTaxCodeRef.ListID.SetValue(p_SalesReceiptAddRq.SalesReceiptAdd.CustomerSalesTaxCodeRef.ListID.Trim());
                    }
                }

                // Other is skipped entirely while CommonUtility.DoNotUseOtherField is set.
                // Otherwise it is trimmed and passed to Left with a limit of 29.
                if (!CommonUtility.DoNotUseOtherField && !string.IsNullOrWhiteSpace(p_SalesReceiptAddRq.SalesReceiptAdd.Other))
                {
                    SalesReceiptAdd.Other.SetValue(Left(p_SalesReceiptAddRq.SalesReceiptAdd.Other.Trim(), 29));
                } 

                // Takes the ordered path unless sequence 0 is shared. It falls to the plain list
                // path when more than one plain line has sequence 0, when more than one group has
                // sequence 0, or when there is exactly one plain line and one group and both are
                // at 0. Example: plain lines at 0, 1 and 2 with one group at 3 take the ordered
                // path, while two plain lines at 0 take the list path.
                if ((p_SalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd == null || p_SalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd.Count <= 1 || p_SalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd.Count(objLine => objLine.LineItemSequence == 0) <= 1)
                    && (p_SalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineGroupAdd == null || p_SalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineGroupAdd.Count <= 1 || p_SalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineGroupAdd.Count(objLine => objLine.LineItemSequence == 0) <= 1)
                    && (p_SalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd == null || (p_SalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd.Count != 1 || p_SalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineGroupAdd == null
                    || (p_SalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineGroupAdd.Count != 1 || p_SalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd.Count(objLine => objLine.LineItemSequence == 0) != 1
                    || p_SalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineGroupAdd.Count(objLine => objLine.LineItemSequence == 0) != 1))))
                {
                    // Send line items with Line item sequence

                    #region SalesReceiptLineAdd

                    int iMaxLineItemSequence = Math.Max((p_SalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd == null || p_SalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd.Count <= 0) ? 0 : p_SalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd.Max(objLine => objLine.LineItemSequence)
                        , (p_SalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineGroupAdd == null || p_SalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineGroupAdd.Count <= 0) ? 0 : p_SalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineGroupAdd.Max(objLine => objLine.LineItemSequence));

                    // This walks sequence numbers from 0 up to the highest one in either list. At
                    // each number every group line is sent first and then every plain line, each
                    // in list order. Numbers with no line are skipped. Example: sequences 0, 2 and
                    // 5 give six passes and three lines added.
                    do
                    {
                        // The Where filters use iLineItemSequenceNumber as each foreach starts, so
                        // a pass picks only lines equal to the current number. Lines with negative
                        // sequences are never matched by this loop.
                        if (p_SalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineGroupAdd != null)
                        {
                            foreach (SalesReceiptLineGroupAdds objGroupLineItem in p_SalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineGroupAdd.Where(objGroupLine => objGroupLine.LineItemSequence == iLineItemSequenceNumber))
                            {
                                // The group helper gets the same request object and dictionary, so
                                // its lines are appended to this receipt in call order.
                                SalesReceiptGroupLineItemAdd(SalesReceiptAdd, lstCheckForAccountingSyncingErrors, objGroupLineItem);
                            }
                        }
                        if (p_SalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd != null)
                        {
                            foreach (SalesReceiptLineAdds objLine in p_SalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd.Where(objGroupLine => objGroupLine.LineItemSequence == iLineItemSequenceNumber))
                            {
                                SalesReceiptLineItemAdd(SalesReceiptAdd, lstCheckForAccountingSyncingErrors, objLine);
                            }
                        }

                        // Incremented after both lists are scanned. Because the condition is
                        // tested after the body, the pass for 0 runs even when the highest
                        // sequence is negative. A null or empty list counts as 0 when that highest
                        // value is taken.
                        iLineItemSequenceNumber++;
                    }
                    while (iLineItemSequenceNumber <= iMaxLineItemSequence);

                    // Fee
                    SalesReceiptLineAdds objFeeLine = p_SalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd == null ? null :
                            p_SalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd.Where(objGroupLine => objGroupLine.LineItemSequence == -1).FirstOrDefault();

                    // The fee line is marked by sequence -1 and is appended after all ordered
                    // lines. Only the first such line is sent; further -1 lines are not sent on
                    // this path.
                    if (objFeeLine != null)
                    {
                        SalesReceiptLineItemAdd(SalesReceiptAdd, lstCheckForAccountingSyncingErrors, objFeeLine);
                    }

                    // Discount
                    SalesReceiptLineAdds objDiscountLine = p_SalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd == null ? null :
                            p_SalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd.Where(objGroupLine => objGroupLine.LineItemSequence == -2).FirstOrDefault();

                    // The discount line, sequence -2, comes after the fee, and again only the
                    // first one is sent. Lines with any other negative sequence are not sent on
                    // the ordered path.
                    if (objDiscountLine != null)
                    {
                        SalesReceiptLineItemAdd(SalesReceiptAdd, lstCheckForAccountingSyncingErrors, objDiscountLine);
                    }
                    #endregion
                }

                else
                {
                    #region SalesReceiptLineAdd
                    // On the list path every plain line is sent in list order whatever its
                    // sequence, including -1 and -2 lines. All plain lines go before any group.
                    if (p_SalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd != null && p_SalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd.Count > 0)
                    {
                        foreach (var item in p_SalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd)
                        {
                            SalesReceiptLineItemAdd(SalesReceiptAdd, lstCheckForAccountingSyncingErrors, item);
                        }
                    }
                    #endregion

                    #region SalesReceiptLineGroupAdd

                    // Groups follow after all plain lines, in their list order.
                    if (p_SalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineGroupAdd != null && p_SalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineGroupAdd.Count > 0)
                    {
                        foreach (var item in p_SalesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineGroupAdd)
                        {
                            SalesReceiptGroupLineItemAdd(SalesReceiptAdd, lstCheckForAccountingSyncingErrors, item);
                        }
                    }

                    #endregion
                }

	    // Sends the set over the caller's session. GetAt(0) is the reply to the single sales
	    // receipt add.
	    Response = sessionmanager.DoRequests(requestSet).ResponseList.GetAt(0);

                // A status code of 0 means QuickBooks accepted the request, and Detail holds the
                // created sales receipt.
                if (Response.StatusCode == 0)
                {
                    // The cast relies on the single request being a sales receipt add; if it
                    // fails, the catch below turns that into a failed response.
                    ISalesReceiptRet pSalesReceiptRet = (ISalesReceiptRet)Response.Detail;
                    qbdResponse.OrderID = Orderid;
                    qbdResponse.ConsolidateType = ConsolidateType;
                    qbdResponse.IsSynced = true;
                    qbdResponse.QBDTransactioID = pSalesReceiptRet.TxnID.GetValue();
                    qbdResponse.QBDTransactionType = "Sales Receipt";

                    // When the returned receipt has no RefNumber, QBDTransactionNumber keeps its
                    // default and the success message has nothing after "no.".
                    if (pSalesReceiptRet.RefNumber != null)
                    {
                        qbdResponse.QBDTransactionNumber = pSalesReceiptRet.RefNumber.GetValue();
                    }

                    // Both parts default to 0 when the returned receipt lacks them.
                    double dQBDOrderTransactionTotal = 0;
                    double dQBDOrderTransactionSalesTaxTatal = 0;
                    if (pSalesReceiptRet.Subtotal != null)
                    {
                        dQBDOrderTransactionTotal = pSalesReceiptRet.Subtotal.GetValue();
                    }
                    if (pSalesReceiptRet.SalesTaxTotal !=null)
                    {
                        dQBDOrderTransactionSalesTaxTatal = pSalesReceiptRet.SalesTaxTotal.GetValue();
                    }
                    qbdResponse.QBDTrasactionTotal = UtilityFunctions.ToDouble((dQBDOrderTransactionTotal + dQBDOrderTransactionSalesTaxTatal).ToString("#.00"));
                    // msg is used as a prefix, so an empty msg leaves the text starting with a
                    // space.
                    qbdResponse.QBDTransactionMessage = msg + " Successfully posted to QuickBooks with sales receipt no." + qbdResponse.QBDTransactionNumber;
                    qbdResponse.OrderSyncType = OrdersyncType;
                }
                else
                {
                    // The failure path sets the same identifying fields as success, but with
                    // IsSynced false and no TxnID or total.
                    qbdResponse.OrderID = Orderid;
                    qbdResponse.ConsolidateType = ConsolidateType;
                    qbdResponse.IsSynced = false;

                    // Both phrases are matched after ToUpper, so this test ignores case. Any other
                    // failure leaves ErrorType unset.
                    if (Response.StatusMessage.ToUpper().Contains("THE SPECIFIED RECORD DOES NOT EXIST IN THE LIST")
                        || Response.StatusMessage.ToUpper().Contains("SPECIFIED IN THE REQUEST CANNOT BE FOUND"))
                    {
                        if (lstCheckForAccountingSyncingErrors != null && lstCheckForAccountingSyncingErrors.Count > 0)
                        {
                            foreach (KeyValuePair<string, string> objMisTaggedCheck in lstCheckForAccountingSyncingErrors)
                            {
                                // This Contains runs on the original message and is
                                // case-sensitive. The first recorded ListID found in the message
                                // sets ErrorType to the record kind, a colon and that ListID, and
                                // the loop stops.
                                if (Response.StatusMessage.Contains(objMisTaggedCheck.Key))
                                {
                                    qbdResponse.ErrorType = objMisTaggedCheck.Value + ":" + objMisTaggedCheck.Key;
                                    break;
                                }
                            }
                        }
                    }

                    qbdResponse.QBDTransactionType = "Sales Receipt";
                    // The raw QuickBooks status message is returned as the transaction message.
                    qbdResponse.QBDTransactionMessage = Response.StatusMessage;
                    qbdResponse.OrderSyncType = OrdersyncType;
                }
            }
            catch (Exception ex)
            {
                // Ends here on any exception in the try, whether from building the request, from
                // DoRequests or from reading the reply. The response is marked not synced and
                // carries the exception message, with no ErrorType.
                qbdResponse.OrderID = Orderid;
                qbdResponse.ConsolidateType = ConsolidateType;
                qbdResponse.IsSynced = false;
                qbdResponse.QBDTransactionType = "Sales Receipt";
                qbdResponse.QBDTransactionMessage = ex.Message;
                qbdResponse.OrderSyncType = OrdersyncType;
            }
            finally
            {
                // Drops the local reference to the dictionary. ErrorType already holds its own
                // string built from it.
                lstCheckForAccountingSyncingErrors = null;
            }
            // qbdResponse is created before any other work in the try, so the caller gets a filled
            // response object on both the success and failure paths.
            return qbdResponse;
        }
        #endregion
    }
}
