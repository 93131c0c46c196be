/*
 * Builds one QuickBooks Desktop sales-order add request from a SalesOrderAddRq DTO through the
 * QBFC interop, sends it on the caller's session and turns the reply into a
 * QBDOrderTransactionResponse. Header fields are copied only when present and non-blank, trimmed,
 * and most free-text fields are passed through Left with a fixed limit before SetValue. Plain
 * lines and group lines are appended either in list order or by walking LineItemSequence, in which
 * case the -1 and -2 lines go last. A dictionary of ListIDs sent in the request lets a
 * record-not-found error from QuickBooks be traced back to the record that caused it. Failures,
 * including exceptions raised inside the method body, come back as a response object rather than a
 * throw.
 */
using Interop.QBFC16;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using UnifyDTO;
using UnifyDTO.Request;
using UnifyDTO.Response;
using UnifyUtility;

namespace UnifyAccounting
{
    internal partial class QBCommon : IAccounting
    {
        /// <summary>
        /// Orderid, ConsolidateType and OrdersyncType are only echoed into the result. msg is
        /// passed by ref but only read, as the prefix of the success message. sessionmanager is
        /// used as given: this method neither opens nor closes a session on it.
        /// </summary>
        private QBDOrderTransactionResponse PostSalesOrder(string Orderid, ref string msg, string ConsolidateType, string OrdersyncType, QBSessionManager sessionmanager, SalesOrderAddRq p_SalesOrderAddRq)
        {
            // Sequence counter for the ordered walk below. It starts at 0, so lines marked -1 or
            // -2 are never reached by the loop and are appended separately afterwards.
            int iLineItemSequenceNumber = 0;
            QBDOrderTransactionResponse objSalesOrderResponse = null;
            IMsgSetRequest requestSet = null;
            IResponse response = null;
            ISalesOrderAdd objSalesOrderAdd = null;

            // Maps ListIDs sent in the request to a label, here CUSTOMER for the customer ListID.
            // It is also passed into both line-adding helpers, and it is read only when QuickBooks
            // rejects the request for a missing record.
            Dictionary<string, string> de = null;
            de = new Dictionary<string, string>();
            try
            {

                // Created as the first step inside try so the catch block always has an object to
                // fill in.
                objSalesOrderResponse = new QBDOrderTransactionResponse();
                // The message set is created for the version in CommonUtility.BaseVersion.
                // roeContinue tells QuickBooks to keep going after an error, though only one
                // request is appended here.
                requestSet = GetLatestMessageSetRequestInterface(sessionmanager, UtilityFunctions.ToInt(CommonUtility.BaseVersion));
                requestSet.Attributes.OnError = ENRqOnError.roeContinue;

                // This is the only request put in the set, which is why the reply is later read
                // with GetAt(0).
                objSalesOrderAdd = requestSet.AppendSalesOrderAddRq();

                // For this and each later reference, FullName and ListID are set independently, so
                // a DTO carrying both sends both. A null reference, or blank values, leaves the
                // element out of the request.
                if ((p_SalesOrderAddRq.SalesOrderAdd.CustomerRef != null))
                {
                    if ((!string.IsNullOrWhiteSpace(p_SalesOrderAddRq.SalesOrderAdd.CustomerRef.FullName)))
                    {
                        objSalesOrderAdd.CustomerRef.FullName.SetValue(p_SalesOrderAddRq.SalesOrderAdd.CustomerRef.FullName.Trim());
                    }
                    if ((!string.IsNullOrWhiteSpace(p_SalesOrderAddRq.SalesOrderAdd.CustomerRef.ListID)))
                    {
                        objSalesOrderAdd.CustomerRef.ListID.SetValue(p_SalesOrderAddRq.SalesOrderAdd.CustomerRef.ListID.Trim());
                        // The key is the trimmed ListID. The error lookup later searches the
                        // status message for exactly this trimmed form.
                        if (de.ContainsKey(p_SalesOrderAddRq.SalesOrderAdd.CustomerRef.ListID.Trim()) == false)
                        {
                            de.Add(p_SalesOrderAddRq.SalesOrderAdd.CustomerRef.ListID.Trim(), "CUSTOMER");
                        }

                    }
                }

                if ((p_SalesOrderAddRq.SalesOrderAdd.ClassRef != null))
                {
                    if ((!string.IsNullOrWhiteSpace(p_SalesOrderAddRq.SalesOrderAdd.ClassRef.FullName)))
                    {
                        objSalesOrderAdd.ClassRef.FullName.SetValue(p_SalesOrderAddRq.SalesOrderAdd.ClassRef.FullName.Trim());
                    }
                    if ((!string.IsNullOrWhiteSpace(p_SalesOrderAddRq.SalesOrderAdd.ClassRef.ListID)))
                    {
                        objSalesOrderAdd.ClassRef.ListID.SetValue(p_SalesOrderAddRq.SalesOrderAdd.ClassRef.ListID.Trim());
                    }

                }


                if ((p_SalesOrderAddRq.SalesOrderAdd.TemplateRef != null))
                {
                    if ((!string.IsNullOrWhiteSpace(p_SalesOrderAddRq.SalesOrderAdd.TemplateRef.FullName)))
                    {
                        objSalesOrderAdd.TemplateRef.FullName.SetValue(p_SalesOrderAddRq.SalesOrderAdd.TemplateRef.FullName.Trim());
                    }
                    if ((!string.IsNullOrWhiteSpace(p_SalesOrderAddRq.SalesOrderAdd.TemplateRef.ListID)))
                    {
                        objSalesOrderAdd.TemplateRef.ListID.SetValue(p_SalesOrderAddRq.SalesOrderAdd.TemplateRef.ListID.Trim());
                    }

                }
                // A TxnDate that Convert.ToDateTime cannot parse under the current culture is
                // swallowed here. The order is still posted, just without a TxnDate.
                if ((!string.IsNullOrWhiteSpace(p_SalesOrderAddRq.SalesOrderAdd.TxnDate)))
                {
                    try
                    {
                        objSalesOrderAdd.TxnDate.SetValue(Convert.ToDateTime(p_SalesOrderAddRq.SalesOrderAdd.TxnDate.ToString()));
                    }
                    catch (Exception ex)
                    {

                    }
                }
                // RefNumber is trimmed and then passed through Left with a limit of 11 before
                // being set.
                if ((!string.IsNullOrWhiteSpace(p_SalesOrderAddRq.SalesOrderAdd.RefNumber)))
                {
                    objSalesOrderAdd.RefNumber.SetValue(Left(p_SalesOrderAddRq.SalesOrderAdd.RefNumber.Trim(), 11));
                }
                // Bill address parts are trimmed and passed through Left with per-field limits: 41
                // for Addr1 to Addr5 and Note, 31 for City and Country, 21 for State and 13 for
                // PostalCode.
                if ((p_SalesOrderAddRq.SalesOrderAdd.BillAddress != null))
                {
                    if ((!string.IsNullOrWhiteSpace(p_SalesOrderAddRq.SalesOrderAdd.BillAddress.Addr1)))
                    {
                        objSalesOrderAdd.BillAddress.Addr1.SetValue(Left(p_SalesOrderAddRq.SalesOrderAdd.BillAddress.Addr1.Trim(), 41));
                    }
                    if ((!string.IsNullOrWhiteSpace(p_SalesOrderAddRq.SalesOrderAdd.BillAddress.Addr2)))
                    {
                        objSalesOrderAdd.BillAddress.Addr2.SetValue(Left(p_SalesOrderAddRq.SalesOrderAdd.BillAddress.Addr2.Trim(), 41));
                    }
                    if ((!string.IsNullOrWhiteSpace(p_SalesOrderAddRq.SalesOrderAdd.BillAddress.Addr3)))
                    {
                        objSalesOrderAdd.BillAddress.Addr3.SetValue(Left(p_SalesOrderAddRq.SalesOrderAdd.BillAddress.Addr3.Trim(), 41));
                    }
                    if ((!string.IsNullOrWhiteSpace(p_SalesOrderAddRq.SalesOrderAdd.BillAddress.Addr4)))
                    {
                        objSalesOrderAdd.BillAddress.Addr4.SetValue(Left(p_SalesOrderAddRq.SalesOrderAdd.BillAddress.Addr4.Trim(), 41));
                    }
                    if ((!string.IsNullOrWhiteSpace(p_SalesOrderAddRq.SalesOrderAdd.BillAddress.Addr5)))
                    {
                        objSalesOrderAdd.BillAddress.Addr5.SetValue(Left(p_SalesOrderAddRq.SalesOrderAdd.BillAddress.Addr5.Trim(), 41));
                    }
                    if ((!string.IsNullOrWhiteSpace(p_SalesOrderAddRq.SalesOrderAdd.BillAddress.City)))
                    {
                        objSalesOrderAdd.BillAddress.City.SetValue(Left(p_SalesOrderAddRq.SalesOrderAdd.BillAddress.City.Trim(), 31));
                    }
                    if ((!string.IsNullOrWhiteSpace(p_SalesOrderAddRq.SalesOrderAdd.BillAddress.State)))
                    {
                        objSalesOrderAdd.BillAddress.State.SetValue(Left(p_SalesOrderAddRq.SalesOrderAdd.BillAddress.State.Trim(), 21));
                    }
                    if ((!string.IsNullOrWhiteSpace(p_SalesOrderAddRq.SalesOrderAdd.BillAddress.PostalCode)))
                    {
                        objSalesOrderAdd.BillAddress.PostalCode.SetValue(Left(p_SalesOrderAddRq.SalesOrderAdd.BillAddress.PostalCode.Trim(), 13));
                    }
                    if ((!string.IsNullOrWhiteSpace(p_SalesOrderAddRq.SalesOrderAdd.BillAddress.Country)))
                    {
                        objSalesOrderAdd.BillAddress.Country.SetValue(Left(p_SalesOrderAddRq.SalesOrderAdd.BillAddress.Country.Trim(), 31));
                    }
                    if ((!string.IsNullOrWhiteSpace(p_SalesOrderAddRq.SalesOrderAdd.BillAddress.Note)))
                    {
                        objSalesOrderAdd.BillAddress.Note.SetValue(Left(p_SalesOrderAddRq.SalesOrderAdd.BillAddress.Note.Trim(), 41));
                    }

                }
                // Mirrors the bill address block field for field, with the same limits, onto
                // ShipAddress.
                if ((p_SalesOrderAddRq.SalesOrderAdd.ShipAddress != null))
                {
                    if ((!string.IsNullOrWhiteSpace(p_SalesOrderAddRq.SalesOrderAdd.ShipAddress.Addr1)))
                    {
                        objSalesOrderAdd.ShipAddress.Addr1.SetValue(Left(p_SalesOrderAddRq.SalesOrderAdd.ShipAddress.Addr1.Trim(), 41));
                    }
                    if ((!string.IsNullOrWhiteSpace(p_SalesOrderAddRq.SalesOrderAdd.ShipAddress.Addr2)))
                    {
                        objSalesOrderAdd.ShipAddress.Addr2.SetValue(Left(p_SalesOrderAddRq.SalesOrderAdd.ShipAddress.Addr2.Trim(), 41));
                    }
                    if ((!string.IsNullOrWhiteSpace(p_SalesOrderAddRq.SalesOrderAdd.ShipAddress.Addr3)))
                    {
                        objSalesOrderAdd.ShipAddress.Addr3.SetValue(Left(p_SalesOrderAddRq.SalesOrderAdd.ShipAddress.Addr3.Trim(), 41));
                    }
                    if ((!string.IsNullOrWhiteSpace(p_SalesOrderAddRq.SalesOrderAdd.ShipAddress.Addr4)))
                    {
                        objSalesOrderAdd.ShipAddress.Addr4.SetValue(Left(p_SalesOrderAddRq.SalesOrderAdd.ShipAddress.Addr4.Trim(), 41));
                    }
                    if ((!string.IsNullOrWhiteSpace(p_SalesOrderAddRq.SalesOrderAdd.ShipAddress.Addr5)))
                    {
                        objSalesOrderAdd.ShipAddress.Addr5.SetValue(Left(p_SalesOrderAddRq.SalesOrderAdd.ShipAddress.Addr5.Trim(), 41));
                    }
                    if ((!string.IsNullOrWhiteSpace(p_SalesOrderAddRq.SalesOrderAdd.ShipAddress.City)))
                    {
                        objSalesOrderAdd.ShipAddress.City.SetValue(Left(p_SalesOrderAddRq.SalesOrderAdd.ShipAddress.City.Trim(), 31));
                    }
                    if ((!string.IsNullOrWhiteSpace(p_SalesOrderAddRq.SalesOrderAdd.ShipAddress.State)))
                    {
                        objSalesOrderAdd.ShipAddress.State.SetValue(Left(p_SalesOrderAddRq.SalesOrderAdd.ShipAddress.State.Trim(), 21));
                    }
                    if ((!string.IsNullOrWhiteSpace(p_SalesOrderAddRq.SalesOrderAdd.ShipAddress.PostalCode)))
                    {
                        objSalesOrderAdd.ShipAddress.PostalCode.SetValue(Left(p_SalesOrderAddRq.SalesOrderAdd.ShipAddress.PostalCode.Trim(), 13));
                    }
                    if ((!string.IsNullOrWhiteSpace(p_SalesOrderAddRq.SalesOrderAdd.ShipAddress.Country)))
                    {
                        objSalesOrderAdd.ShipAddress.Country.SetValue(Left(p_SalesOrderAddRq.SalesOrderAdd.ShipAddress.Country.Trim(), 31));
                    }
                    if ((!string.IsNullOrWhiteSpace(p_SalesOrderAddRq.SalesOrderAdd.ShipAddress.Note)))
                    {
                        objSalesOrderAdd.ShipAddress.Note.SetValue(Left(p_SalesOrderAddRq.SalesOrderAdd.ShipAddress.Note.Trim(), 41));
                    }

                }
                // Trimming happens before Left with a limit of 25, so surrounding spaces do not
                // count against the limit.
                if ((!string.IsNullOrWhiteSpace(p_SalesOrderAddRq.SalesOrderAdd.PONumber)))
                {
                    objSalesOrderAdd.PONumber.SetValue(Left(p_SalesOrderAddRq.SalesOrderAdd.PONumber.Trim(), 25));
                }
                if ((p_SalesOrderAddRq.SalesOrderAdd.TermsRef != null))
                {
                    if ((!string.IsNullOrWhiteSpace(p_SalesOrderAddRq.SalesOrderAdd.TermsRef.FullName)))
                    {
                        objSalesOrderAdd.TermsRef.FullName.SetValue(p_SalesOrderAddRq.SalesOrderAdd.TermsRef.FullName.Trim());
                    }
                    if ((!string.IsNullOrWhiteSpace(p_SalesOrderAddRq.SalesOrderAdd.TermsRef.ListID)))
                    {
                        objSalesOrderAdd.TermsRef.ListID.SetValue(p_SalesOrderAddRq.SalesOrderAdd.TermsRef.ListID.Trim());
                    }

                }
                if ((p_SalesOrderAddRq.SalesOrderAdd.SalesRepRef != null))
                {
                    if ((!string.IsNullOrWhiteSpace(p_SalesOrderAddRq.SalesOrderAdd.SalesRepRef.FullName)))
                    {
                        objSalesOrderAdd.SalesRepRef.FullName.SetValue(p_SalesOrderAddRq.SalesOrderAdd.SalesRepRef.FullName.Trim());
                    }
                    if ((!string.IsNullOrWhiteSpace(p_SalesOrderAddRq.SalesOrderAdd.SalesRepRef.ListID)))
                    {
                        objSalesOrderAdd.SalesRepRef.ListID.SetValue(p_SalesOrderAddRq.SalesOrderAdd.SalesRepRef.ListID.Trim());
                    }

                }

                // FOB is trimmed and passed through Left with a limit of 13.
                if ((!string.IsNullOrWhiteSpace(p_SalesOrderAddRq.SalesOrderAdd.FOB)))
                {
                    objSalesOrderAdd.FOB.SetValue(Left(p_SalesOrderAddRq.SalesOrderAdd.FOB.Trim(), 13));
                }
                // As with TxnDate, a ShipDate that fails to parse is dropped silently and the rest
                // of the order still goes out.
                if ((!string.IsNullOrWhiteSpace(p_SalesOrderAddRq.SalesOrderAdd.ShipDate)))
                {
                    try
                    {
                        objSalesOrderAdd.ShipDate.SetValue(Convert.ToDateTime(p_SalesOrderAddRq.SalesOrderAdd.ShipDate.ToString()));
                    }
                    catch (Exception ex)
                    {

                    }
                }
                if ((p_SalesOrderAddRq.SalesOrderAdd.ShipMethodRef != null))
                {
                    if ((!string.IsNullOrWhiteSpace(p_SalesOrderAddRq.SalesOrderAdd.ShipMethodRef.FullName)))
                    {
                        objSalesOrderAdd.ShipMethodRef.FullName.SetValue(p_SalesOrderAddRq.SalesOrderAdd.ShipMethodRef.FullName.Trim());
                    }
                    if ((!string.IsNullOrWhiteSpace(p_SalesOrderAddRq.SalesOrderAdd.ShipMethodRef.ListID)))
                    {
                        objSalesOrderAdd.ShipMethodRef.ListID.SetValue(p_SalesOrderAddRq.SalesOrderAdd.ShipMethodRef.ListID.Trim());
                    }

                }
                if ((p_SalesOrderAddRq.SalesOrderAdd.ItemSalesTaxRef != null))
                {
                    if ((!string.IsNullOrWhiteSpace(p_SalesOrderAddRq.SalesOrderAdd.ItemSalesTaxRef.FullName)))
                    {
                        objSalesOrderAdd.ItemSalesTaxRef.FullName.SetValue(p_SalesOrderAddRq.SalesOrderAdd.ItemSalesTaxRef.FullName.Trim());
                    }
                    if ((!string.IsNullOrWhiteSpace(p_SalesOrderAddRq.SalesOrderAdd.ItemSalesTaxRef.ListID)))
                    {
                        objSalesOrderAdd.ItemSalesTaxRef.ListID.SetValue(p_SalesOrderAddRq.SalesOrderAdd.ItemSalesTaxRef.ListID.Trim());
                    }

                }
                // Memo has the largest limit in the header, 4095, applied after trimming.
                if ((!string.IsNullOrWhiteSpace(p_SalesOrderAddRq.SalesOrderAdd.Memo)))
                {
                    objSalesOrderAdd.Memo.SetValue(Left(p_SalesOrderAddRq.SalesOrderAdd.Memo.Trim(), 4095));
                }

                if ((p_SalesOrderAddRq.SalesOrderAdd.CustomerMsgRef != null))
                {
                    if ((!string.IsNullOrWhiteSpace(p_SalesOrderAddRq.SalesOrderAdd.CustomerMsgRef.FullName)))
                    {
                        objSalesOrderAdd.CustomerMsgRef.FullName.SetValue(p_SalesOrderAddRq.SalesOrderAdd.CustomerMsgRef.FullName.Trim());
                    }
                    if ((!string.IsNullOrWhiteSpace(p_SalesOrderAddRq.SalesOrderAdd.CustomerMsgRef.ListID)))
                    {
                        objSalesOrderAdd.CustomerMsgRef.ListID.SetValue(p_SalesOrderAddRq.SalesOrderAdd.CustomerMsgRef.ListID.Trim());
                    }

                }


                // Unlike the other header fields, both flags are set on every request, whatever
                // UtilityFunctions.ToBoolean returns for the DTO value, even when that value is
                // empty.
                objSalesOrderAdd.IsToBeEmailed.SetValue(UnifyDTO.UtilityFunctions.ToBoolean(p_SalesOrderAddRq.SalesOrderAdd.IsToBeEmailed));
                objSalesOrderAdd.IsToBePrinted.SetValue(UnifyDTO.UtilityFunctions.ToBoolean(p_SalesOrderAddRq.SalesOrderAdd.IsToBePrinted));

                if ((p_SalesOrderAddRq.SalesOrderAdd.CustomerSalesTaxCodeRef != null))
                {
                    if ((!string.IsNullOrWhiteSpace(p_SalesOrderAddRq.SalesOrderAdd.CustomerSalesTaxCodeRef.FullName)))
                    {
                        objSalesOrderAdd.CustomerSalesTaxCodeRef.FullName.SetValue(p_SalesOrderAddRq.SalesOrderAdd.CustomerSalesTaxCodeRef.FullName.Trim());
                    }
                    if ((!string.IsNullOrWhiteSpace(p_SalesOrderAddRq.SalesOrderAdd.CustomerSalesTaxCodeRef.ListID)))
                    {
                        objSalesOrderAdd.CustomerSalesTaxCodeRef.ListID.SetValue(p_SalesOrderAddRq.SalesOrderAdd.CustomerSalesTaxCodeRef.ListID.Trim());
                    }

                }

                // Other is sent only when it has text and CommonUtility.DoNotUseOtherField is
                // false. A true setting leaves the field out even when the DTO supplies one. The
                // limit is 29.
                if ((!string.IsNullOrWhiteSpace(p_SalesOrderAddRq.SalesOrderAdd.Other) && (CommonUtility.DoNotUseOtherField) == false))
                {
                    objSalesOrderAdd.Other.SetValue(Left(p_SalesOrderAddRq.SalesOrderAdd.Other.Trim(), 29));
                }
                // ExternalGUID is sent whole, without a length cap.
                if ((p_SalesOrderAddRq.SalesOrderAdd.ExternalGUID != null))
                {
                    if ((!string.IsNullOrWhiteSpace(p_SalesOrderAddRq.SalesOrderAdd.ExternalGUID)))
                    {
                        objSalesOrderAdd.ExternalGUID.SetValue(p_SalesOrderAddRq.SalesOrderAdd.ExternalGUID.Trim());
                    }
                }
                // Decides between list order and sequence order. C# binds && tighter than ||, so
                // this is true in three cases: more than one plain line has sequence 0; more than
                // one group has sequence 0; or there is exactly one plain line and one group and
                // both have sequence 0. For example, plain lines with sequences 0, 0, 3 take this
                // branch even though one line carries 3.
                if ((p_SalesOrderAddRq.SalesOrderAdd.SalesOrderLineAdd != null) && (p_SalesOrderAddRq.SalesOrderAdd.SalesOrderLineAdd.Count > 1) && (p_SalesOrderAddRq.SalesOrderAdd.SalesOrderLineAdd.Where(objLine => objLine.LineItemSequence == 0).Count() > 1)
                    || (p_SalesOrderAddRq.SalesOrderAdd.SalesOrderLineGroupAdd != null) && (p_SalesOrderAddRq.SalesOrderAdd.SalesOrderLineGroupAdd.Count > 1) && (p_SalesOrderAddRq.SalesOrderAdd.SalesOrderLineGroupAdd.Where(objLine => objLine.LineItemSequence == 0).Count() > 1)
                    || (p_SalesOrderAddRq.SalesOrderAdd.SalesOrderLineAdd != null) && (p_SalesOrderAddRq.SalesOrderAdd.SalesOrderLineAdd.Count == 1)
                    && (p_SalesOrderAddRq.SalesOrderAdd.SalesOrderLineGroupAdd != null) && (p_SalesOrderAddRq.SalesOrderAdd.SalesOrderLineGroupAdd.Count == 1) &&
                        (p_SalesOrderAddRq.SalesOrderAdd.SalesOrderLineAdd.Where(objLine => objLine.LineItemSequence == 0).Count() == 1
                        && p_SalesOrderAddRq.SalesOrderAdd.SalesOrderLineGroupAdd.Where(objLine => objLine.LineItemSequence == 0).Count() == 1)
                    )
                {
                    // In this branch every plain line is appended before any group, each list in
                    // its own order. Negative sequences such as -1 and -2 get no special placement
                    // here.
                    if (p_SalesOrderAddRq.SalesOrderAdd.SalesOrderLineAdd != null && p_SalesOrderAddRq.SalesOrderAdd.SalesOrderLineAdd.Count > 0)
                    {
                        foreach (var solineadd in p_SalesOrderAddRq.SalesOrderAdd.SalesOrderLineAdd)
                        {
                            SalesOrderLineItemAdd(objSalesOrderAdd, de, solineadd);
                        }
                    }
                    if (p_SalesOrderAddRq.SalesOrderAdd.SalesOrderLineGroupAdd != null && p_SalesOrderAddRq.SalesOrderAdd.SalesOrderLineGroupAdd.Count > 0)
                    {
                        foreach (var sogrouplineadd in p_SalesOrderAddRq.SalesOrderAdd.SalesOrderLineGroupAdd)
                        {
                            SalesOrderGroupLineItemAdd(objSalesOrderAdd, de, sogrouplineadd);
                        }
                    }
                }
                else
                {
                    #region newwithloop
                    // The walk's upper bound is the largest sequence across both lists. A null or
                    // empty list counts as 0, which also keeps Max from throwing on an empty
                    // sequence. For plain lines at 1 and 3 and a group at 2, the bound is 3.
                    int maxLineItemNumber = Math.Max((p_SalesOrderAddRq.SalesOrderAdd.SalesOrderLineAdd != null && p_SalesOrderAddRq.SalesOrderAdd.SalesOrderLineAdd.Count > 0 ? p_SalesOrderAddRq.SalesOrderAdd.SalesOrderLineAdd.Max(objLine => objLine.LineItemSequence) : 0), (p_SalesOrderAddRq.SalesOrderAdd.SalesOrderLineGroupAdd != null && p_SalesOrderAddRq.SalesOrderAdd.SalesOrderLineGroupAdd.Count > 0 ? p_SalesOrderAddRq.SalesOrderAdd.SalesOrderLineGroupAdd.Max(objLine => objLine.LineItemSequence) : 0));
                    // A do-while, so sequence 0 is visited once even when both lists are empty or
                    // the bound is below 0. Continuing the example, the loop visits 0 (nothing), 1
                    // (the line), 2 (the group) and 3 (the line).
                    do
                    {
                        // Every group with the current sequence is considered, in list order.
                        var salesOrderGroupAdds = p_SalesOrderAddRq.SalesOrderAdd.SalesOrderLineGroupAdd != null ? p_SalesOrderAddRq.SalesOrderAdd.SalesOrderLineGroupAdd.Where(objGroupLine => objGroupLine.LineItemSequence == iLineItemSequenceNumber).ToList() : null;
                        // Every plain line with the current sequence is considered, in list order.
                        var salesOrderLineAdds = p_SalesOrderAddRq.SalesOrderAdd.SalesOrderLineAdd != null ? p_SalesOrderAddRq.SalesOrderAdd.SalesOrderLineAdd.Where(objGroupLine => objGroupLine.LineItemSequence == iLineItemSequenceNumber).ToList() : null;
                        // When a group and a plain line share a sequence number, the group is
                        // added first and then the plain line.
                        if (salesOrderGroupAdds != null)
                        {
                            foreach (var objGroupAdd in salesOrderGroupAdds)
                            {
                                SalesOrderGroupLineItemAdd(objSalesOrderAdd, de, objGroupAdd);
                            }
                        }
                        if (salesOrderLineAdds != null)
                        {
                            foreach (var objLineAdd in salesOrderLineAdds)
                            {
                                SalesOrderLineItemAdd(objSalesOrderAdd, de, objLineAdd);
                            }
                        }

                        // Stepping by one visits each number from 0 to the bound exactly once.
                        // Lines with negative numbers other than -1 and -2 are never added by this
                        // branch.
                        iLineItemSequenceNumber++;
                    }
                    while (iLineItemSequenceNumber <= maxLineItemNumber);
                    // The line marked -1 is appended after all sequenced lines. FirstOrDefault
                    // means only the first plain line carrying -1 is added if several do. Groups
                    // are not searched for -1.
                    var objShippingLineItemAdds = p_SalesOrderAddRq.SalesOrderAdd.SalesOrderLineAdd != null ? p_SalesOrderAddRq.SalesOrderAdd.SalesOrderLineAdd.Where(objGroupLine => objGroupLine.LineItemSequence == -1).FirstOrDefault() : null;
                    if (objShippingLineItemAdds != null)
                    {
                        SalesOrderLineItemAdd(objSalesOrderAdd, de, objShippingLineItemAdds);
                    }
                    // The line marked -2 follows the -1 line, so in this branch it is the last
                    // line of the request. Again only the first match is used.
                    var objSalestaxLineItemAdd = p_SalesOrderAddRq.SalesOrderAdd.SalesOrderLineAdd != null ? p_SalesOrderAddRq.SalesOrderAdd.SalesOrderLineAdd.Where(objGroupLine => objGroupLine.LineItemSequence == -2).FirstOrDefault() : null;
                    if (objSalestaxLineItemAdd != null)
                    {
                        SalesOrderLineItemAdd(objSalesOrderAdd, de, objSalestaxLineItemAdd);
                    }
                    #endregion
                }
                // DoRequests sends the set on the session, and the single reply is taken from
                // position 0 of the response list.
                response = sessionmanager.DoRequests(requestSet).ResponseList.GetAt(0);
                // Status code 0 is treated as success. Any other code is reported as not synced,
                // with the QuickBooks message.
                if (response.StatusCode == 0)
                {
                    // Detail is cast to ISalesOrderRet because the only request in the set was a
                    // sales-order add.
                    ISalesOrderRet objSalesOrderRet = (ISalesOrderRet)response.Detail;
                    objSalesOrderResponse.OrderID = Orderid;
                    objSalesOrderResponse.ConsolidateType = ConsolidateType;
                    // IsSynced set to true, together with the TxnID returned by QuickBooks, marks
                    // the order as posted.
                    objSalesOrderResponse.IsSynced = true;
                    objSalesOrderResponse.QBDTransactioID = objSalesOrderRet.TxnID.GetValue();
                    objSalesOrderResponse.QBDTransactionType = "Sales Order";
                    // RefNumber, Subtotal and SalesTaxTotal are null-checked because QuickBooks
                    // may leave them off the returned object. A missing total counts as 0.
                    if (objSalesOrderRet.RefNumber != null)
                    {
                        objSalesOrderResponse.QBDTransactionNumber = objSalesOrderRet.RefNumber.GetValue();
                    }
                    double SubTotal = 0;
                    double Saletax = 0;
                    if (objSalesOrderRet.Subtotal != null)
                    {
                        SubTotal = objSalesOrderRet.Subtotal.GetValue();
                    }
                    if (objSalesOrderRet.SalesTaxTotal != null)
                    {
                        Saletax = objSalesOrderRet.SalesTaxTotal.GetValue();
                    }
                    // The total is subtotal plus tax, formatted with "#.00" and parsed back, which
                    // rounds it to two decimals. A subtotal of 100.456 with tax of 8 gives
                    // "108.46" and so 108.46.
                    objSalesOrderResponse.QBDTrasactionTotal = UtilityFunctions.ToDouble((SubTotal + Saletax).ToString("#.00"));
                    // The caller's msg is the prefix, and the number shown is the RefNumber read
                    // above.
                    objSalesOrderResponse.QBDTransactionMessage = msg + " Successfully posted to QuickBooks with Sales Order no." + objSalesOrderResponse.QBDTransactionNumber;
                    objSalesOrderResponse.OrderSyncType = OrdersyncType;

                }
                else
                {
                    // These fields are filled the same way on success, failure and exception, so
                    // the caller always gets the order id, consolidation type, type label and sync
                    // type back.
                    objSalesOrderResponse.OrderID = Orderid;
                    objSalesOrderResponse.ConsolidateType = ConsolidateType;
                    objSalesOrderResponse.IsSynced = false;
                    objSalesOrderResponse.QBDTransactionType = "Sales Order";
                    // The phrase check runs on an upper-cased copy, so it ignores case. The ListID
                    // search below uses the original message and is case sensitive.
                    if ((response.StatusMessage).ToUpper().Contains("THE SPECIFIED RECORD DOES NOT EXIST IN THE LIST") || (response.StatusMessage).ToUpper().Contains("SPECIFIED IN THE REQUEST CANNOT BE FOUND"))
                    {
                        if (de != null && de.Count() > 0)
                        {
                            // The first dictionary entry whose key appears in the message wins,
                            // giving an ErrorType such as CUSTOMER followed by a colon and the
                            // ListID. If no key matches, ErrorType is left unset.
                            foreach (KeyValuePair<string, string> tt in de)
                            {
                                if ((response.StatusMessage).Contains(tt.Key))
                                {
                                    objSalesOrderResponse.ErrorType = tt.Value + ":" + tt.Key;
                                    break;
                                }
                            }
                        }
                    }
                    // The raw QuickBooks status message becomes the transaction message, without
                    // the msg prefix used on success.
                    objSalesOrderResponse.QBDTransactionMessage = response.StatusMessage;
                    objSalesOrderResponse.OrderSyncType = OrdersyncType;
                }
                return objSalesOrderResponse;
            }
            catch (Exception ex)
            {
                // Any exception thrown while building, sending or reading the request ends here as
                // an unsynced result carrying the exception text. ErrorType is not set on this
                // path.
                objSalesOrderResponse.OrderID = Orderid;
                objSalesOrderResponse.ConsolidateType = ConsolidateType;
                objSalesOrderResponse.IsSynced = false;
                objSalesOrderResponse.QBDTransactionType = "Sales Order";
                objSalesOrderResponse.QBDTransactionMessage = ex.Message;
                objSalesOrderResponse.OrderSyncType = OrdersyncType;
                return objSalesOrderResponse;
            }
            finally
            {
                // Runs on every exit, whether success, failure or exception, so the dictionary
                // reference is always cleared.
                de = null;
            }
        }
    }
}
