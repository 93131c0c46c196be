/*
 * Rewrites a serialized add request for an invoice, sales order, sales receipt or credit memo so
 * that its item-group lines come to a caller-supplied group total. A first pass deserializes the
 * request and sums quantities per group ListID. These feed either GetGroupItemPrice, which returns
 * a price map and a net price through a ref argument, or GetGroupLineIndividualItems, which
 * returns the component items. A second pass deserializes the request again, either appends one
 * adjustment line for the difference or replaces the group lines with component lines that share
 * the total evenly, and serializes the result. An empty string signals failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnifyUtility;
using Interop.QBFC16;
using UnifyDTO;
using UnifyDTO.Common;
using Microsoft.VisualBasic;
using UnifyDTO.Request;
using System.Data.SqlClient;
using System.Data;
using System.Security.Cryptography;
using System.Web.Services.Protocols;
using UnifyDTO.Response;
using System.Collections;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace UnifyAccounting
{
    partial class QBCommon : IAccounting
    {
               /// <summary>
               /// Returns one of three things: the updated JSON request; the input unchanged when
               /// the type is not one of the four handled strings or the request has no group
               /// lines; or an empty string when pricing returns no map or any step throws. The
               /// type match is exact and case-sensitive, so "Invoice" falls through every branch
               /// and leaves the request as it came. totalAmountofGroup is the amount the group
               /// lines should come to as a whole. isPostGroupItemsAsIndividualItems picks between
               /// adding an adjustment line and expanding the groups into their components.
               /// </summary>
               private string UpdateTransactionRequestForGroupItemprice(string postrequest, string type, QBSessionManager sessionmanger, double totalAmountofGroup, bool isPostGroupItemsAsIndividualItems)
        {
            // Distinct group ListIDs in order of first appearance, paired with the summed
            // quantities in dictionaryGroupQuantity. Both stay null unless the request has at
            // least one group line, and that null is what later skips all rewriting.
            List<string> lstGroupNames = null;
            Dictionary<string, double> dictionaryGroupQuantity = null;
            // Below, this map is checked only for null, as the sign that GetGroupItemPrice
            // produced a result. lstGroupLineIndividualItems holds the components in the other
            // mode.
            Dictionary<string, double> dictGroupItemPrice = null;
            IList<QBDItemResponse> lstGroupLineIndividualItems = null;

            // Any exception thrown in either pass is caught below, logged and turned into an empty
            // return value.
            try
            {
                // First pass: collect the groups and their quantities. Each of the four branches
                // deserializes into its own request type and walks its own group-line list in the
                // same way.
                if (type == "INVOICE")
                {
                    // This object is only read. The second pass deserializes postrequest again, so
                    // nothing done to this instance reaches the output.
                    InvoiceAddRq invoiceAddRq = CommonUtility.convertJsonToObject<InvoiceAddRq>(postrequest);

                    // With no group lines, or a request that deserialized to null, the lists stay
                    // null and the method returns postrequest as given.
                    if (invoiceAddRq != null && invoiceAddRq.InvoiceAdd != null && invoiceAddRq.InvoiceAdd.InvoiceLineGroupAdd != null && invoiceAddRq.InvoiceAdd.InvoiceLineGroupAdd.Count > 0)
                    {
                        lstGroupNames = new List<string>();
                        dictionaryGroupQuantity = new Dictionary<string, double>();

                        for (int i = 0; i < invoiceAddRq.InvoiceAdd.InvoiceLineGroupAdd.Count; i++)
                        {
                            // Group lines without an ItemGroupRef or with an empty ListID are
                            // skipped and add no name and no quantity. They still count toward the
                            // Count check above, so the lists can end up created but empty.
                            if (invoiceAddRq.InvoiceAdd.InvoiceLineGroupAdd[i].ItemGroupRef != null && UtilityFunctions.ToStr(invoiceAddRq.InvoiceAdd.InvoiceLineGroupAdd[i].ItemGroupRef.ListID) != "")
                            {
                                // Repeated groups are merged: two lines for the same ListID with
                                // quantities 2 and 3 leave one entry in lstGroupNames and a
                                // quantity of 5.
                                if (dictionaryGroupQuantity.ContainsKey(UtilityFunctions.ToStr(invoiceAddRq.InvoiceAdd.InvoiceLineGroupAdd[i].ItemGroupRef.ListID)))
                                {
                                    dictionaryGroupQuantity[UtilityFunctions.ToStr(invoiceAddRq.InvoiceAdd.InvoiceLineGroupAdd[i].ItemGroupRef.ListID)] += UtilityFunctions.ToDouble(invoiceAddRq.InvoiceAdd.InvoiceLineGroupAdd[i].Quantity);
                                }
                                else
                                {
                                    // The name list and the quantity map are updated together only
                                    // on first sight of a ListID, which keeps the list free of
                                    // duplicates and in step with the map's keys.
                                    lstGroupNames.Add(UtilityFunctions.ToStr(invoiceAddRq.InvoiceAdd.InvoiceLineGroupAdd[i].ItemGroupRef.ListID));
                                    dictionaryGroupQuantity.Add(UtilityFunctions.ToStr(invoiceAddRq.InvoiceAdd.InvoiceLineGroupAdd[i].ItemGroupRef.ListID), UtilityFunctions.ToDouble(invoiceAddRq.InvoiceAdd.InvoiceLineGroupAdd[i].Quantity)
                                        );
                                }
                            }
                        } 
                    }
                }
                else if (type == "SALES ORDER")
                {
                    // Same collection as the invoice branch, over sales-order group lines.
                    SalesOrderAddRq salesOrderAddRq = CommonUtility.convertJsonToObject<SalesOrderAddRq>(postrequest);

                    if (salesOrderAddRq != null && salesOrderAddRq.SalesOrderAdd != null && salesOrderAddRq.SalesOrderAdd.SalesOrderLineGroupAdd != null && salesOrderAddRq.SalesOrderAdd.SalesOrderLineGroupAdd.Count > 0)
                    {
                        lstGroupNames = new List<string>();
                        dictionaryGroupQuantity = new Dictionary<string, double>();

                        for (int i = 0; i < salesOrderAddRq.SalesOrderAdd.SalesOrderLineGroupAdd.Count; i++)
                        {
                            if (salesOrderAddRq.SalesOrderAdd.SalesOrderLineGroupAdd[i].ItemGroupRef != null && UtilityFunctions.ToStr(salesOrderAddRq.SalesOrderAdd.SalesOrderLineGroupAdd[i].ItemGroupRef.ListID) != "")
                            {
                                if (dictionaryGroupQuantity.ContainsKey(UtilityFunctions.ToStr(salesOrderAddRq.SalesOrderAdd.SalesOrderLineGroupAdd[i].ItemGroupRef.ListID)))
                                {
                                    dictionaryGroupQuantity[UtilityFunctions.ToStr(salesOrderAddRq.SalesOrderAdd.SalesOrderLineGroupAdd[i].ItemGroupRef.ListID)] += UtilityFunctions.ToDouble(salesOrderAddRq.SalesOrderAdd.SalesOrderLineGroupAdd[i].Quantity);
                                }
                                else
                                {
                                    lstGroupNames.Add(UtilityFunctions.ToStr(salesOrderAddRq.SalesOrderAdd.SalesOrderLineGroupAdd[i].ItemGroupRef.ListID));
                                    dictionaryGroupQuantity.Add(UtilityFunctions.ToStr(salesOrderAddRq.SalesOrderAdd.SalesOrderLineGroupAdd[i].ItemGroupRef.ListID), UtilityFunctions.ToDouble(salesOrderAddRq.SalesOrderAdd.SalesOrderLineGroupAdd[i].Quantity)
                                        );
                                }
                            }
                        } 
                    }
                }
                else if (type == "SALES RECEIPT")
                {
                    // Same collection as the invoice branch, over sales-receipt group lines.
                    SalesReceiptAddRq salesReceiptAddRq = CommonUtility.convertJsonToObject<SalesReceiptAddRq>(postrequest);

                    if (salesReceiptAddRq != null && salesReceiptAddRq.SalesReceiptAdd != null && salesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineGroupAdd != null && salesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineGroupAdd.Count > 0)
                    {
                        lstGroupNames = new List<string>();
                        dictionaryGroupQuantity = new Dictionary<string, double>();

                        for (int i = 0; i < salesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineGroupAdd.Count; i++)
                        {
                            if (salesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineGroupAdd[i].ItemGroupRef != null && UtilityFunctions.ToStr(salesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineGroupAdd[i].ItemGroupRef.ListID) != "")
                            {
                                if (dictionaryGroupQuantity.ContainsKey(salesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineGroupAdd[i].ItemGroupRef.ListID))
                                {
                                    dictionaryGroupQuantity[UtilityFunctions.ToStr(salesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineGroupAdd[i].ItemGroupRef.ListID)] += UtilityFunctions.ToDouble(salesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineGroupAdd[i].Quantity);
                                }
                                else
                                {
                                    // Map entry and list entry are added in the reverse order of
                                    // the invoice branch. The result is the same because both
                                    // happen for the same new ListID.
                                    dictionaryGroupQuantity.Add(UtilityFunctions.ToStr(salesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineGroupAdd[i].ItemGroupRef.ListID), UtilityFunctions.ToDouble(salesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineGroupAdd[i].Quantity));

                                    lstGroupNames.Add(UtilityFunctions.ToStr(salesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineGroupAdd[i].ItemGroupRef.ListID));
                                }
                            }
                        }
                    }
                }
                else if (type == "CREDIT MEMO")
                {
                    // Same collection as the invoice branch, over credit-memo group lines.
                    CreditMemoAddRq creditMemoAddRq = CommonUtility.convertJsonToObject<CreditMemoAddRq>(postrequest);

                    if (creditMemoAddRq != null && creditMemoAddRq.CreditMemoAdd != null && creditMemoAddRq.CreditMemoAdd.CreditMemoLineGroupAdd != null && creditMemoAddRq.CreditMemoAdd.CreditMemoLineGroupAdd.Count > 0)
                    {
                        lstGroupNames = new List<string>();
                        dictionaryGroupQuantity = new Dictionary<string, double>();

                        for (int i = 0; i < creditMemoAddRq.CreditMemoAdd.CreditMemoLineGroupAdd.Count; i++)
                        {
                            if (creditMemoAddRq.CreditMemoAdd.CreditMemoLineGroupAdd[i].ItemGroupRef != null && UtilityFunctions.ToStr(creditMemoAddRq.CreditMemoAdd.CreditMemoLineGroupAdd[i].ItemGroupRef.ListID) != "")
                            {
                                if (dictionaryGroupQuantity.ContainsKey(creditMemoAddRq.CreditMemoAdd.CreditMemoLineGroupAdd[i].ItemGroupRef.ListID))
                                {
                                    dictionaryGroupQuantity[UtilityFunctions.ToStr(creditMemoAddRq.CreditMemoAdd.CreditMemoLineGroupAdd[i].ItemGroupRef.ListID)] += UtilityFunctions.ToDouble(creditMemoAddRq.CreditMemoAdd.CreditMemoLineGroupAdd[i].Quantity);
                                }
                                else
                                {
                                    dictionaryGroupQuantity.Add(UtilityFunctions.ToStr(creditMemoAddRq.CreditMemoAdd.CreditMemoLineGroupAdd[i].ItemGroupRef.ListID), UtilityFunctions.ToDouble(creditMemoAddRq.CreditMemoAdd.CreditMemoLineGroupAdd[i].Quantity));

                                    lstGroupNames.Add(UtilityFunctions.ToStr(creditMemoAddRq.CreditMemoAdd.CreditMemoLineGroupAdd[i].ItemGroupRef.ListID));
                                }
                            }
                        }
                    }
                }

                /*START-MONDAY - RELEASE #3 - Unify 2016 Bug #39765*/
                if (lstGroupNames != null)
                {
                    // Filled through the ref argument of GetGroupItemPrice. It stays 0 in
                    // component mode, where it is not read.
                    double groupNetPrice = 0;

                    // Exactly one of the two lookups runs, so in each mode only one of
                    // dictGroupItemPrice and lstGroupLineIndividualItems is set. Both lookups
                    // receive the deduplicated names and summed quantities from the first pass.
                    if (!isPostGroupItemsAsIndividualItems)
                    {
                        dictGroupItemPrice = GetGroupItemPrice(sessionmanger, lstGroupNames, dictionaryGroupQuantity, ref groupNetPrice);
                    }
                    else
                    {
                        lstGroupLineIndividualItems = GetGroupLineIndividualItems(sessionmanger, lstGroupNames, dictionaryGroupQuantity);
                    }

                    // lastSequence is the running LineItemSequence for appended lines.
                    // lastSequenceFound records whether the request's existing sequences were
                    // trusted. iShiftedSequenceStartedNo is the lowest sequence moved up when
                    // components are inserted, and it stays 0 in every branch.
                    int lastSequence = 0;
                    bool lastSequenceFound = false;

                    int iShiftedSequenceStartedNo = 0;
                    // Second pass: deserialize again into a fresh object, edit it and serialize it
                    // back into postrequest.
                    if (type == "INVOICE")
                    {
                        InvoiceAddRq invoiceAddRq = CommonUtility.convertJsonToObject<InvoiceAddRq>(postrequest);
                        // An order with only group lines has no plain line list yet.
                        if (invoiceAddRq.InvoiceAdd.InvoiceLineAdd == null)
                        {
                            invoiceAddRq.InvoiceAdd.InvoiceLineAdd = new List<InvoiceLineAdds>();
                        }

                        // The request's sequences are used only when they look assigned. They
                        // count as unassigned when more than one plain line has sequence 0, when
                        // more than one group line has sequence 0, or when there is exactly one
                        // line of each kind and both are 0. Plain lines at 1 and 3 with a group
                        // line at 2 pass the test, and so does one plain line at 0 with one group
                        // line at 4. Two plain lines both at 0 fail it.
                        if (!(((invoiceAddRq.InvoiceAdd.InvoiceLineAdd != null && invoiceAddRq.InvoiceAdd.InvoiceLineAdd.Count > 1) && (invoiceAddRq.InvoiceAdd.InvoiceLineAdd.Where(objLine => objLine.LineItemSequence == 0).Count() > 1))
                            || ((invoiceAddRq.InvoiceAdd.InvoiceLineGroupAdd != null && invoiceAddRq.InvoiceAdd.InvoiceLineGroupAdd.Count > 1) && (invoiceAddRq.InvoiceAdd.InvoiceLineGroupAdd.Where(objLine => objLine.LineItemSequence == 0).Count() > 1))
                            || ((invoiceAddRq.InvoiceAdd.InvoiceLineAdd != null && invoiceAddRq.InvoiceAdd.InvoiceLineAdd.Count == 1)
                                && (invoiceAddRq.InvoiceAdd.InvoiceLineGroupAdd != null && invoiceAddRq.InvoiceAdd.InvoiceLineGroupAdd.Count == 1)
                                && (invoiceAddRq.InvoiceAdd.InvoiceLineAdd.Where(objLine => objLine.LineItemSequence == 0).Count() == 1)
                                && (invoiceAddRq.InvoiceAdd.InvoiceLineGroupAdd.Where(objLine => objLine.LineItemSequence == 0).Count() == 1))))
                        {
                            // The base for appended lines is the highest sequence across both
                            // lists: plain lines at 1 and 3 with a group line at 2 give 3. The
                            // null test on the plain list always holds here because the list was
                            // created above when missing, and an empty list contributes 0.
                            lastSequence = Math.Max(((invoiceAddRq.InvoiceAdd.InvoiceLineAdd != null && invoiceAddRq.InvoiceAdd.InvoiceLineAdd.Count > 0) ? invoiceAddRq.InvoiceAdd.InvoiceLineAdd.Max(objLine => objLine.LineItemSequence) : 0
                                        ), ((invoiceAddRq.InvoiceAdd.InvoiceLineGroupAdd != null && invoiceAddRq.InvoiceAdd.InvoiceLineGroupAdd.Count > 0) ? invoiceAddRq.InvoiceAdd.InvoiceLineGroupAdd.Max(objLine => objLine.LineItemSequence) : 0)
                                    );

                            lastSequenceFound = true;
                            iShiftedSequenceStartedNo = 0;
                        }
                        else
                        {
                            // With unassigned sequences the base is 0 and lastSequenceFound stays
                            // false.
                            lastSequence = 0;
                        }

                        // Adjustment mode: the group lines stay in the request, and at most one
                        // extra plain line makes up the difference between the requested total and
                        // the net price.
                        if (!isPostGroupItemsAsIndividualItems)
                        {
                            if (dictGroupItemPrice != null) //condition if postrequest is empty in getprice function
                            {
                                if (totalAmountofGroup != groupNetPrice) //condition if adjust item toggle is on or off
                                {
                                    // The adjustment line goes after every existing line. With a
                                    // base of 3 it gets sequence 4, and with unassigned sequences
                                    // it gets 1.
                                    lastSequence += 1;

                                    InvoiceLineAdds invoiceLineAdd = new InvoiceLineAdds();

                                    // Amount and rate are both the difference, since the quantity
                                    // is 1. A total of 100 against a net price of 92.5 gives
                                    // "7.50" for both, and a total below the net price gives a
                                    // negative line such as "-7.50". The "#.00" format drops the
                                    // leading zero, so a difference of 0.5 is written as ".50".
                                    invoiceLineAdd.Amount = UtilityFunctions.ToStr((totalAmountofGroup - groupNetPrice).ToString("#.00"));
                                    invoiceLineAdd.Rate = UtilityFunctions.ToStr((totalAmountofGroup - groupNetPrice).ToString("#.00"));

                                    // The adjustment item is referenced by full name through
                                    // groupadjustmentitemname, not by ListID.
                                    invoiceLineAdd.ItemRef = new ObjectRef() { FullName = groupadjustmentitemname };
                                    invoiceLineAdd.Quantity = "1";

                                    invoiceLineAdd.LineItemSequence = lastSequence;

                                    invoiceAddRq.InvoiceAdd.InvoiceLineAdd.Add(invoiceLineAdd);
                                }
                            }
                            else
                            {
                                // A null price map stops the whole rewrite, and the caller
                                // receives an empty string rather than the unmodified request.
                                return "";
                            }
                        }
                        else
                        {
                            // Component mode: the group lines are replaced by one plain line per
                            // component. When no components come back, nothing is added, the group
                            // lines are kept and the request is re-serialized as it is.
                            if (lstGroupLineIndividualItems != null && lstGroupLineIndividualItems.Count > 0)
                            {
                                // The total is split evenly across components regardless of their
                                // quantities or prices: 90 over three components gives 30 per
                                // line.
                                double invlinetotal = totalAmountofGroup / lstGroupLineIndividualItems.Count;

                                // Component lines are numbered from iShiftedSequenceStartedNo,
                                // which is 0 at this point.
                                lastSequence = iShiftedSequenceStartedNo;
                                if (lastSequenceFound == true)
                                {
                                    // The shift happens once, before the loop, moving every
                                    // existing plain line up by the component count. The
                                    // components take the freed sequences through the increment
                                    // after each add.
                                    invoiceAddRq.InvoiceAdd.InvoiceLineAdd.Where(objsalesLine => objsalesLine.LineItemSequence >= iShiftedSequenceStartedNo).ToList().ForEach(objsalesLine =>
                                       {
                                           objsalesLine.LineItemSequence = objsalesLine.LineItemSequence + lstGroupLineIndividualItems.Count;
                                       });
                                }

                                // With trusted sequences and existing plain lines at 1 and 3,
                                // three components take sequences 0, 1 and 2, while the plain
                                // lines have already moved to 4 and 6.
                                foreach (QBDItemResponse objLine in lstGroupLineIndividualItems)
                                {
                                    // The rate is the line amount per unit of the component's
                                    // quantity in the group, so a line of 30 for a component with
                                    // quantity 2 has rate 15.00. A quantity of 0 or less is
                                    // replaced by 1 for this division only.
                                    double itemprice = invlinetotal / ((objLine.QuantityInGroupItem > 0 ? objLine.QuantityInGroupItem : 1));

                                    InvoiceLineAdds invoiceLineAdd = new InvoiceLineAdds() { Amount = UtilityFunctions.ToStr(invlinetotal.ToString("#.00")), Rate = UtilityFunctions.ToStr(itemprice.ToString("#.00")) };

                                    invoiceLineAdd.ItemRef = new ObjectRef() { ListID = objLine.ListID };
                                    // The quantity is written as the group defines it, so 2
                                    // becomes "2.00".
                                    invoiceLineAdd.Quantity = UtilityFunctions.ToStr((objLine.QuantityInGroupItem).ToString("#.00"));
                                    
                                    // Without trusted sequences lastSequence stays 0, so every
                                    // component line gets sequence 0.
                                    invoiceLineAdd.LineItemSequence = lastSequence;

                                    invoiceAddRq.InvoiceAdd.InvoiceLineAdd.Add(invoiceLineAdd);

                                    if (lastSequenceFound == true)
                                    {
                                        lastSequence += 1;
                                    }
                                }

                                // Clearing the group lines keeps the group from being posted
                                // alongside its components. This happens only when components were
                                // found.
                                if (invoiceAddRq.InvoiceAdd.InvoiceLineGroupAdd != null)
                                {
                                    invoiceAddRq.InvoiceAdd.InvoiceLineGroupAdd.Clear();
                                }
                            }
                        }
                        // The edited second-pass object, not the first-pass one, becomes the
                        // result.
                        postrequest = CommonUtility.covertObjectToJson(invoiceAddRq);
                    }
                    else if (type == "SALES ORDER")
                    {
                        // Sales-order counterpart of the invoice branch, with the same sequence
                        // test, adjustment line and component expansion over sales-order line
                        // types.
                        SalesOrderAddRq salesOrderAddRq = CommonUtility.convertJsonToObject<SalesOrderAddRq>(postrequest);
                        // An order with only group lines has no plain line list yet.
                        if (salesOrderAddRq.SalesOrderAdd.SalesOrderLineAdd == null)
                        {
                            salesOrderAddRq.SalesOrderAdd.SalesOrderLineAdd = new List<SalesOrderLineAdds>();
                        }

                        if (!(((salesOrderAddRq.SalesOrderAdd.SalesOrderLineAdd != null && salesOrderAddRq.SalesOrderAdd.SalesOrderLineAdd.Count > 1) && (salesOrderAddRq.SalesOrderAdd.SalesOrderLineAdd.Where(objLine => objLine.LineItemSequence == 0).Count() > 1))
                            || ((salesOrderAddRq.SalesOrderAdd.SalesOrderLineGroupAdd != null && salesOrderAddRq.SalesOrderAdd.SalesOrderLineGroupAdd.Count > 1) && (salesOrderAddRq.SalesOrderAdd.SalesOrderLineGroupAdd.Where(objLine => objLine.LineItemSequence == 0).Count() > 1))
                            || ((salesOrderAddRq.SalesOrderAdd.SalesOrderLineAdd != null && salesOrderAddRq.SalesOrderAdd.SalesOrderLineAdd.Count == 1)
                                && (salesOrderAddRq.SalesOrderAdd.SalesOrderLineGroupAdd != null && salesOrderAddRq.SalesOrderAdd.SalesOrderLineGroupAdd.Count == 1)
                                && (salesOrderAddRq.SalesOrderAdd.SalesOrderLineAdd.Where(objLine => objLine.LineItemSequence == 0).Count() == 1)
                                && (salesOrderAddRq.SalesOrderAdd.SalesOrderLineGroupAdd.Where(objLine => objLine.LineItemSequence == 0).Count() == 1))))
                        {
                            lastSequence = Math.Max(((salesOrderAddRq.SalesOrderAdd.SalesOrderLineAdd != null && salesOrderAddRq.SalesOrderAdd.SalesOrderLineAdd.Count > 0) ? salesOrderAddRq.SalesOrderAdd.SalesOrderLineAdd.Max(objLine => objLine.LineItemSequence) : 0
                                        ), ((salesOrderAddRq.SalesOrderAdd.SalesOrderLineGroupAdd != null && salesOrderAddRq.SalesOrderAdd.SalesOrderLineGroupAdd.Count > 0) ? salesOrderAddRq.SalesOrderAdd.SalesOrderLineGroupAdd.Max(objLine => objLine.LineItemSequence) : 0)
                                    );

                            lastSequenceFound = true;
                            iShiftedSequenceStartedNo = 0;
                        }
                        else
                        {
                            lastSequence = 0;
                        }

                        if (!isPostGroupItemsAsIndividualItems)
                        {
                            if (dictGroupItemPrice != null) //condition if postrequest is empty in getprice function
                            {
                                if (totalAmountofGroup != groupNetPrice) //condition if adjust item toggle is on or off
                                {
                                    // As for invoices, the adjustment takes the next sequence
                                    // after the highest existing one, or 1 when sequences are
                                    // unassigned.
                                    lastSequence += 1;

                                    SalesOrderLineAdds salesOrderLineAdd = new SalesOrderLineAdds();

                                    // Amount and rate hold the same signed difference, formatted
                                    // with "#.00".
                                    salesOrderLineAdd.Amount = UtilityFunctions.ToStr((totalAmountofGroup - groupNetPrice).ToString("#.00"));
                                    salesOrderLineAdd.Rate = UtilityFunctions.ToStr((totalAmountofGroup - groupNetPrice).ToString("#.00"));

                                    salesOrderLineAdd.ItemRef = new ItemRef() { FullName = groupadjustmentitemname };
                                    salesOrderLineAdd.Quantity = "1";

                                    salesOrderLineAdd.LineItemSequence = lastSequence;

                                    salesOrderAddRq.SalesOrderAdd.SalesOrderLineAdd.Add(salesOrderLineAdd);
                                }
                            }
                            else
                            {
                                // A null price map gives an empty result here, as it does for
                                // invoices.
                                return "";
                            }
                        }
                        else
                        {
                            if (lstGroupLineIndividualItems != null && lstGroupLineIndividualItems.Count > 0)
                            {
                                // The total is split evenly across components, as for invoices.
                                double salesLinetotal = totalAmountofGroup / lstGroupLineIndividualItems.Count;

                                lastSequence = iShiftedSequenceStartedNo;
                                if (lastSequenceFound == true)
                                {
                                    // Each existing plain line with sequence 0 or more moves up by
                                    // the component count: with two components, lines at 1 and 2
                                    // become 3 and 4.
                                    salesOrderAddRq.SalesOrderAdd.SalesOrderLineAdd.Where(objsalesLine => objsalesLine.LineItemSequence >= iShiftedSequenceStartedNo).ToList().ForEach(objsalesLine =>
                                    {
                                        objsalesLine.LineItemSequence = objsalesLine.LineItemSequence + lstGroupLineIndividualItems.Count;
                                    });
                                }

                                foreach (QBDItemResponse objLine in lstGroupLineIndividualItems)
                                {
                                    // The per-unit rate comes from the even share, and a
                                    // non-positive quantity divides by 1.
                                    double itemprice = salesLinetotal / ((objLine.QuantityInGroupItem > 0 ? objLine.QuantityInGroupItem : 1));

                                    SalesOrderLineAdds salesOrderLineAdd = new SalesOrderLineAdds() { Amount = UtilityFunctions.ToStr(salesLinetotal.ToString("#.00")), Rate = UtilityFunctions.ToStr(itemprice.ToString("#.00")) };

                                    salesOrderLineAdd.ItemRef = new ItemRef() { ListID = objLine.ListID };
                                    salesOrderLineAdd.Quantity = UtilityFunctions.ToStr((objLine.QuantityInGroupItem).ToString("#.00"));

                                    salesOrderLineAdd.LineItemSequence = lastSequence;

                                    salesOrderAddRq.SalesOrderAdd.SalesOrderLineAdd.Add(salesOrderLineAdd);

                                    // The sequence advances only when sequences are trusted;
                                    // otherwise all components share 0.
                                    if (lastSequenceFound == true)
                                    {
                                        lastSequence += 1;
                                    }
                                }

                                if (salesOrderAddRq.SalesOrderAdd.SalesOrderLineGroupAdd != null)
                                {
                                    // The group lines are removed once their components are in
                                    // place.
                                    salesOrderAddRq.SalesOrderAdd.SalesOrderLineGroupAdd.Clear();
                                }
                            }
                        }
                        // The edited sales order becomes the result.
                        postrequest = CommonUtility.covertObjectToJson(salesOrderAddRq);
                    }
                    else if (type == "SALES RECEIPT")
                    {
                        // Sales-receipt counterpart of the invoice branch, with the same sequence
                        // handling and both modes.
                        SalesReceiptAddRq salesReceiptAddRq = CommonUtility.convertJsonToObject<SalesReceiptAddRq>(postrequest);
                        // An order with only group lines has no plain line list yet.
                        if (salesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd == null)
                        {
                            salesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd = new List<SalesReceiptLineAdds>();
                        }

                        if (!(((salesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd != null && salesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd.Count > 1) && (salesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd.Where(objLine => objLine.LineItemSequence == 0).Count() > 1))
                            || ((salesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineGroupAdd != null && salesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineGroupAdd.Count > 1) && (salesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineGroupAdd.Where(objLine => objLine.LineItemSequence == 0).Count() > 1))
                            || ((salesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd != null && salesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd.Count == 1)
                                    && (salesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineGroupAdd != null && salesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineGroupAdd.Count == 1)
                                    && (salesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd.Where(objLine => objLine.LineItemSequence == 0).Count() == 1)
                                    && (salesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineGroupAdd.Where(objLine => objLine.LineItemSequence == 0).Count() == 1))))
                        {
                            lastSequence = Math.Max(((salesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd != null && salesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd.Count > 0) ? salesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd.Max(objLine => objLine.LineItemSequence) : 0
                                        ), ((salesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineGroupAdd != null && salesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineGroupAdd.Count > 0) ? salesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineGroupAdd.Max(objLine => objLine.LineItemSequence) : 0)
                                    );
                            lastSequenceFound = true;
                            iShiftedSequenceStartedNo = 0;
                        }
                        else
                        {
                            lastSequence = 0;
                        }

                        if (!isPostGroupItemsAsIndividualItems)
                        {
                            if (dictGroupItemPrice != null) //condition if postrequest is empty in getprice function
                            {
                                if (totalAmountofGroup != groupNetPrice) //condition if adjust item toggle is on or off
                                {
                                    // The adjustment takes the next sequence after the highest
                                    // existing one, or 1 when sequences are unassigned.
                                    lastSequence += 1;

                                    SalesReceiptLineAdds salesReceipLineAdd = new SalesReceiptLineAdds();

                                    // Amount and rate are the signed difference between the
                                    // requested total and the net price, for example "7.50" for
                                    // 100 against 92.5.
                                    salesReceipLineAdd.Amount = UtilityFunctions.ToStr((totalAmountofGroup - groupNetPrice).ToString("#.00"));
                                    salesReceipLineAdd.Rate = UtilityFunctions.ToStr((totalAmountofGroup - groupNetPrice).ToString("#.00"));

                                    salesReceipLineAdd.ItemRef = new ObjectRef() { FullName = groupadjustmentitemname };
                                    salesReceipLineAdd.Quantity = "1";

                                    salesReceipLineAdd.LineItemSequence = lastSequence;

                                    salesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd.Add(salesReceipLineAdd);

                                }
                            }
                            else
                            {
                                // A null price map gives an empty result, as in the other
                                // branches.
                                return "";
                            }
                        }
                        else
                        {
                            if (lstGroupLineIndividualItems != null && lstGroupLineIndividualItems.Count > 0)
                            {
                                // The total is split evenly across components: 90 over three gives
                                // 30 each.
                                double salesLinetotal = totalAmountofGroup / lstGroupLineIndividualItems.Count;

                                lastSequence = iShiftedSequenceStartedNo;
                                if (lastSequenceFound == true)
                                {
                                    // This works the same way as the invoice branch. The shift
                                    // happens once, before the loop, and the components take the
                                    // freed sequences through the increment after each add.
                                    salesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd.Where(objsalesLine => objsalesLine.LineItemSequence >= iShiftedSequenceStartedNo).ToList().ForEach(objsalesLine =>
                                    {
                                        objsalesLine.LineItemSequence = objsalesLine.LineItemSequence + lstGroupLineIndividualItems.Count;
                                    });
                                }

                                foreach (QBDItemResponse objLine in lstGroupLineIndividualItems)
                                {
                                    // The per-unit rate comes from the even share, and a
                                    // non-positive quantity divides by 1.
                                    double itemprice = salesLinetotal / ((objLine.QuantityInGroupItem > 0 ? objLine.QuantityInGroupItem : 1));

                                    SalesReceiptLineAdds salesRecLineAdd = new SalesReceiptLineAdds() { Amount = UtilityFunctions.ToStr(salesLinetotal.ToString("#.00")), Rate = UtilityFunctions.ToStr(itemprice.ToString("#.00")) };

                                    salesRecLineAdd.ItemRef = new ObjectRef() { ListID = objLine.ListID };
                                    salesRecLineAdd.Quantity = UtilityFunctions.ToStr((objLine.QuantityInGroupItem).ToString("#.00"));

                                    salesRecLineAdd.LineItemSequence = lastSequence;
                                    salesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineAdd.Add(salesRecLineAdd);

                                    // The sequence advances only when sequences are trusted;
                                    // otherwise all components share 0.
                                    if (lastSequenceFound == true)
                                    {
                                        lastSequence += 1;
                                    }
                                }

                                if (salesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineGroupAdd != null)
                                {
                                    // The group lines are removed once their components are in
                                    // place.
                                    salesReceiptAddRq.SalesReceiptAdd.SalesReceiptLineGroupAdd.Clear();
                                }
                            }
                        }

                        // The edited sales receipt becomes the result.
                        postrequest = CommonUtility.covertObjectToJson(salesReceiptAddRq);
                    }
                    else if (type == "CREDIT MEMO")
                    {
                        // Credit memos get the same two modes without any sequence handling: no
                        // LineItemSequence is assigned to added lines, and existing lines are
                        // never renumbered.
                        CreditMemoAddRq creditMemoAddRq = CommonUtility.convertJsonToObject<CreditMemoAddRq>(postrequest);
                        // An order with only group lines has no plain line list yet.
                        if (creditMemoAddRq.CreditMemoAdd.CreditMemoLineAdd == null)
                        {
                            creditMemoAddRq.CreditMemoAdd.CreditMemoLineAdd = new List<CreditMemoLineAdds>();
                        }

                        // Component mode is tested first here, the reverse of the other branches'
                        // order, but each mode produces the same kind of lines as elsewhere.
                        if (isPostGroupItemsAsIndividualItems)
                        {
                            if (lstGroupLineIndividualItems != null && lstGroupLineIndividualItems.Count > 0)
                            {
                                // The total is split evenly across components, as for invoices: 90
                                // over three gives 30 each.
                                double invlinetotal = totalAmountofGroup / lstGroupLineIndividualItems.Count;

                                foreach (QBDItemResponse objLine in lstGroupLineIndividualItems)
                                {
                                    // The rate is the share per unit of the component's quantity,
                                    // and a non-positive quantity divides by 1.
                                    double itemprice = invlinetotal / ((objLine.QuantityInGroupItem > 0 ? objLine.QuantityInGroupItem : 1));

                                    CreditMemoLineAdds creditMemoLineAdd = new CreditMemoLineAdds() { Amount = UtilityFunctions.ToStr(invlinetotal.ToString("#.00")), Rate = UtilityFunctions.ToStr(itemprice.ToString("#.00")) };

                                    creditMemoLineAdd.ItemRef = new ItemRef() { ListID = objLine.ListID };
                                    creditMemoLineAdd.Quantity = UtilityFunctions.ToStr((objLine.QuantityInGroupItem).ToString("#.00"));

                                    // Component lines are appended after the existing plain lines,
                                    // in the order GetGroupLineIndividualItems returned them.
                                    creditMemoAddRq.CreditMemoAdd.CreditMemoLineAdd.Add(creditMemoLineAdd);
                                }
                                // The group lines are removed only after components were added, so
                                // an empty component list leaves them in place.
                                if (creditMemoAddRq.CreditMemoAdd.CreditMemoLineGroupAdd != null)
                                {
                                    creditMemoAddRq.CreditMemoAdd.CreditMemoLineGroupAdd.Clear();
                                }
                            }
                        }
                        else
                        {
                            if (dictGroupItemPrice != null) //condition if postrequest is empty in getprice function
                            {
                                // The comparison is exact on doubles, so only a difference of
                                // exactly zero skips the adjustment line.
                                if (totalAmountofGroup != groupNetPrice) //condition if adjust item toggle is on or off
                                {
                                    CreditMemoLineAdds creditMemoLineAdd = new CreditMemoLineAdds();

                                    // A single line of quantity 1 carries the signed difference as
                                    // both amount and rate, for example "7.50" for 100 against
                                    // 92.5.
                                    creditMemoLineAdd.Amount = UtilityFunctions.ToStr((totalAmountofGroup - groupNetPrice).ToString("#.00"));
                                    creditMemoLineAdd.Rate = UtilityFunctions.ToStr((totalAmountofGroup - groupNetPrice).ToString("#.00"));

                                    creditMemoLineAdd.ItemRef = new ItemRef() { FullName = groupadjustmentitemname };
                                    creditMemoLineAdd.Quantity = "1";

                                    creditMemoAddRq.CreditMemoAdd.CreditMemoLineAdd.Add(creditMemoLineAdd);
                                }
                            }
                            else
                            {
                                // A null price map gives an empty result, as in the other
                                // branches.
                                return "";
                            }
                        }

                        // The edited credit memo becomes the result.
                        postrequest = CommonUtility.covertObjectToJson(creditMemoAddRq);
                    }
                }

                /*END-MONDAY - RELEASE #3 - Unify 2016 Bug #39765*/
            }
            catch (Exception ex)
            {
                // The exception is logged through m_Logger before the request is discarded.
                m_Logger.Exception(ex, true);
                // An empty string marks failure for the caller, the same value that is returned
                // when pricing yields no map.
                postrequest = "";
            }

            // This is reached on success, after a caught exception, and with the original input
            // unchanged when no type branch matched or no group lines were found.
            return postrequest;
        }
    }
}
