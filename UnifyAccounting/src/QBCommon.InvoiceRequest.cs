/*
 * Builds one QuickBooks invoice-add request from a request DTO, sends it, and can then record a
 * received payment against the new invoice, with both outcomes reported in one
 * QBDOrderTransactionResponse. PostInvoice copies header fields and references from p_InvoiceAddRq
 * onto a QBFC InvoiceAdd. It hands each line and line group to InvoiceLineItemAdd or
 * InvoiceGroupLineItemAdd, in an order taken from their LineItemSequence values, and sends the
 * request through the caller's session manager. A dictionary of search keys is seeded with the
 * customer ListID and passed to both line helpers; after a failed add it is used to tag the
 * response with the record that the error message names. When the payment settings ask for it, a
 * second message set on the same session posts a receive-payment applied to the invoice's TxnID,
 * and its id and number are appended to the invoice's with colons. Exceptions raised in the body
 * are caught and turned into an unsynced response or extra message text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnifyUtility;
using UnifyDTO;
using UnifyDTO.Request;
using UnifyDTO.Response;
using Interop.QBFC16;
using QBInfo = Interop.QBFC16;

namespace UnifyAccounting
{
    internal partial class QBCommon : IAccounting
    {
        /// <summary>
        /// Returns a response on every path. OrderID, ConsolidateType, QBDTransactionType and
        /// OrderSyncType are filled each time, and IsSynced is true only when the invoice add comes
        /// back with status code 0. msg is read as a prefix for the success message but is never
        /// assigned, so the caller's value stays unchanged. A null objPaidTransactionSettings, or
        /// MarkAsPaid false, skips the payment step. paymentmethod, when not empty, takes priority
        /// over the payment method stored in the settings.
        /// </summary>
        private QBDOrderTransactionResponse PostInvoice(string Orderid, ref string msg, string ConsolidateType, string OrdersyncType, PaidTransactionSettings objPaidTransactionSettings, string paymentmethod, QBSessionManager sessionmanager, InvoiceAddRq p_InvoiceAddRq)
        {
            QBDOrderTransactionResponse objQBDOrderTransactionResponse = null;
            IMsgSetRequest requestMsgSet = null;
            IResponse oResponse = null;
            IInvoiceAdd objInvoiceAdd = null;
            // The counter starts at 0, so the sequenced loop below visits 0 and upward and never
            // reaches a negative sequence number.
            int iLineItemSequenceNumber = 0;
            // Maps a trimmed ListID to a label such as CUSTOMER. The line helpers receive the same
            // instance, and the failure branch reads it to build ErrorType.
            System.Collections.Generic.Dictionary<string, string> dicSearchKeys = new System.Collections.Generic.Dictionary<string, string>();

            try
            {
                // The response is created as the first step inside the try, so the outer catch
                // always has an object to fill.
                objQBDOrderTransactionResponse = new QBDOrderTransactionResponse();
                // The message set is built for this session at the version read from
                // CommonUtility.BaseVersion. The payment step later builds a second set the same
                // way instead of reusing this one.
                requestMsgSet = GetLatestMessageSetRequestInterface(sessionmanager, CommonUtility.BaseVersion.ToInt());
                // roeContinue tells QuickBooks to keep processing later requests in the set if one
                // fails. This set carries only the invoice add.
                requestMsgSet.Attributes.OnError = ENRqOnError.roeContinue;

                // This InvoiceAdd is the only request appended to the set, which is why the
                // response is later read at index 0.
                objInvoiceAdd = requestMsgSet.AppendInvoiceAddRq();

                //Set field value for ARAccountRef
                if (p_InvoiceAddRq.InvoiceAdd.ARAccountRef != null)
                {
                    // FullName and ListID are applied independently, so when both are given both
                    // are sent. Blank or whitespace-only values are skipped, and the others are
                    // trimmed first; every reference block below follows this pattern.
                    if (!string.IsNullOrWhiteSpace(p_InvoiceAddRq.InvoiceAdd.ARAccountRef.FullName))
                    {
                        objInvoiceAdd.ARAccountRef.FullName.SetValue(p_InvoiceAddRq.InvoiceAdd.ARAccountRef.FullName.Trim());
                    }

                    if (!string.IsNullOrWhiteSpace(p_InvoiceAddRq.InvoiceAdd.ARAccountRef.ListID))
                    {
                        objInvoiceAdd.ARAccountRef.ListID.SetValue(p_InvoiceAddRq.InvoiceAdd.ARAccountRef.ListID.Trim());
                    }
                }
                //Set field value for CustomerRef
                if (p_InvoiceAddRq.InvoiceAdd.CustomerRef != null)
                {
                    if (!string.IsNullOrWhiteSpace(p_InvoiceAddRq.InvoiceAdd.CustomerRef.FullName))
                    {
                        objInvoiceAdd.CustomerRef.FullName.SetValue(p_InvoiceAddRq.InvoiceAdd.CustomerRef.FullName.Trim());
                    }

                    if (!string.IsNullOrWhiteSpace(p_InvoiceAddRq.InvoiceAdd.CustomerRef.ListID))
                    {
                        objInvoiceAdd.CustomerRef.ListID.SetValue(p_InvoiceAddRq.InvoiceAdd.CustomerRef.ListID.Trim());

                        // The trimmed customer ListID is registered with the label CUSTOMER. A
                        // not-found error that quotes this id can then be reported as
                        // CUSTOMER:<id>. The ContainsKey check keeps Add from throwing on a key
                        // that is already present.
                        if (!dicSearchKeys.ContainsKey(p_InvoiceAddRq.InvoiceAdd.CustomerRef.ListID.Trim()))
                        {
                            dicSearchKeys.Add(p_InvoiceAddRq.InvoiceAdd.CustomerRef.ListID.Trim(), "CUSTOMER");
                        }
                    }
                }
                //Set field value for ClassRef
                if (p_InvoiceAddRq.InvoiceAdd.ClassRef != null)
                {
                    if (!string.IsNullOrWhiteSpace(p_InvoiceAddRq.InvoiceAdd.ClassRef.FullName))
                    {
                        objInvoiceAdd.ClassRef.FullName.SetValue(p_InvoiceAddRq.InvoiceAdd.ClassRef.FullName.Trim());
                    }

                    if (!string.IsNullOrWhiteSpace(p_InvoiceAddRq.InvoiceAdd.ClassRef.ListID))
                    {
                        objInvoiceAdd.ClassRef.ListID.SetValue(p_InvoiceAddRq.InvoiceAdd.ClassRef.ListID.Trim());
                    }
                }
                //Set field value for TemplateRef
                if (p_InvoiceAddRq.InvoiceAdd.TemplateRef != null)
                {
                    if (!string.IsNullOrWhiteSpace(p_InvoiceAddRq.InvoiceAdd.TemplateRef.FullName))
                    {
                        objInvoiceAdd.TemplateRef.FullName.SetValue(p_InvoiceAddRq.InvoiceAdd.TemplateRef.FullName.Trim());
                    }

                    if (!string.IsNullOrWhiteSpace(p_InvoiceAddRq.InvoiceAdd.TemplateRef.ListID))
                    {
                        objInvoiceAdd.TemplateRef.ListID.SetValue(p_InvoiceAddRq.InvoiceAdd.TemplateRef.ListID.Trim());
                    }
                }
          
                //Set field value for TxnDate
                if (!string.IsNullOrWhiteSpace(p_InvoiceAddRq.InvoiceAdd.TxnDate))
                {
                    try
                    {
                        // Convert.ToDateTime parses with the current culture. A string it cannot
                        // parse is swallowed, which leaves TxnDate unset instead of failing the
                        // whole invoice.
                        objInvoiceAdd.TxnDate.SetValue(Convert.ToDateTime(p_InvoiceAddRq.InvoiceAdd.TxnDate));
                    }
                    catch (Exception) { }
                }
                //Set field value for RefNumber
                if (!string.IsNullOrWhiteSpace(p_InvoiceAddRq.InvoiceAdd.RefNumber))
                {
                    // The trimmed reference number is passed through Left with a limit of 11. The
                    // free-text fields further down go through Left with their own limits.
                    objInvoiceAdd.RefNumber.SetValue(this.Left(p_InvoiceAddRq.InvoiceAdd.RefNumber.Trim(), 11));
                }
                //Set field value for BillAddress
                if (p_InvoiceAddRq.InvoiceAdd.BillAddress != null)
                {
                    //Set field value for Addr1
                    if (!string.IsNullOrWhiteSpace(p_InvoiceAddRq.InvoiceAdd.BillAddress.Addr1))
                    {
                        // Each bill-address value is trimmed and passed to Left with a per-field
                        // limit: 41 for the five address lines and the note, 31 for city and
                        // country, 21 for state and 13 for postal code. A blank value leaves that
                        // field unset.
                        objInvoiceAdd.BillAddress.Addr1.SetValue(this.Left(p_InvoiceAddRq.InvoiceAdd.BillAddress.Addr1.Trim(), 41));
                    }
                    //Set field value for Addr2
                    if (!string.IsNullOrWhiteSpace(p_InvoiceAddRq.InvoiceAdd.BillAddress.Addr2))
                    {
                        objInvoiceAdd.BillAddress.Addr2.SetValue(this.Left(p_InvoiceAddRq.InvoiceAdd.BillAddress.Addr2.Trim(), 41));
                    }
                    //Set field value for Addr3
                    if (!string.IsNullOrWhiteSpace(p_InvoiceAddRq.InvoiceAdd.BillAddress.Addr3))
                    {
                        objInvoiceAdd.BillAddress.Addr3.SetValue(this.Left(p_InvoiceAddRq.InvoiceAdd.BillAddress.Addr3.Trim(), 41));
                    }
                    //Set field value for Addr4
                    if (!string.IsNullOrWhiteSpace(p_InvoiceAddRq.InvoiceAdd.BillAddress.Addr4))
                    {
                        objInvoiceAdd.BillAddress.Addr4.SetValue(this.Left(p_InvoiceAddRq.InvoiceAdd.BillAddress.Addr4.Trim(), 41));
                    }
                    //Set field value for Addr5
                    if (!string.IsNullOrWhiteSpace(p_InvoiceAddRq.InvoiceAdd.BillAddress.Addr5))
                    {
                        objInvoiceAdd.BillAddress.Addr5.SetValue(this.Left(p_InvoiceAddRq.InvoiceAdd.BillAddress.Addr5.Trim(), 41));
                    }
                    //Set field value for City
                    if (!string.IsNullOrWhiteSpace(p_InvoiceAddRq.InvoiceAdd.BillAddress.City))
                    {
                        objInvoiceAdd.BillAddress.City.SetValue(this.Left(p_InvoiceAddRq.InvoiceAdd.BillAddress.City.Trim(), 31));
                    }
                    //Set field value for State
                    if (!string.IsNullOrWhiteSpace(p_InvoiceAddRq.InvoiceAdd.BillAddress.State))
                    {
                        objInvoiceAdd.BillAddress.State.SetValue(this.Left(p_InvoiceAddRq.InvoiceAdd.BillAddress.State.Trim(), 21));
                    }
                    //Set field value for PostalCode
                    if (!string.IsNullOrWhiteSpace(p_InvoiceAddRq.InvoiceAdd.BillAddress.PostalCode))
                    {
                        objInvoiceAdd.BillAddress.PostalCode.SetValue(this.Left(p_InvoiceAddRq.InvoiceAdd.BillAddress.PostalCode.Trim(), 13));
                    }
                    //Set field value for Country
                    if (!string.IsNullOrWhiteSpace(p_InvoiceAddRq.InvoiceAdd.BillAddress.Country))
                    {
                        objInvoiceAdd.BillAddress.Country.SetValue(this.Left(p_InvoiceAddRq.InvoiceAdd.BillAddress.Country.Trim(), 31));
                    }
                    //Set field value for Note
                    if (!string.IsNullOrWhiteSpace(p_InvoiceAddRq.InvoiceAdd.BillAddress.Note))
                    {
                        objInvoiceAdd.BillAddress.Note.SetValue(this.Left(p_InvoiceAddRq.InvoiceAdd.BillAddress.Note.Trim(), 41));
                    }
                }
                //Set field value for ShipAddress
                if (p_InvoiceAddRq.InvoiceAdd.ShipAddress != null)
                {
                    //Set field value for Addr1
                    if (!string.IsNullOrWhiteSpace(p_InvoiceAddRq.InvoiceAdd.ShipAddress.Addr1))
                    {
                        // The ship address uses the same per-field limits as the bill address
                        // above, so changing one set without the other makes the two addresses
                        // behave differently.
                        objInvoiceAdd.ShipAddress.Addr1.SetValue(this.Left(p_InvoiceAddRq.InvoiceAdd.ShipAddress.Addr1.Trim(), 41));
                    }
                    //Set field value for Addr2
                    if (!string.IsNullOrWhiteSpace(p_InvoiceAddRq.InvoiceAdd.ShipAddress.Addr2))
                    {
                        objInvoiceAdd.ShipAddress.Addr2.SetValue(this.Left(p_InvoiceAddRq.InvoiceAdd.ShipAddress.Addr2.Trim(), 41));
                    }
                    //Set field value for Addr3
                    if (!string.IsNullOrWhiteSpace(p_InvoiceAddRq.InvoiceAdd.ShipAddress.Addr3))
                    {
                        objInvoiceAdd.ShipAddress.Addr3.SetValue(this.Left(p_InvoiceAddRq.InvoiceAdd.ShipAddress.Addr3.Trim(), 41));
                    }
                    //Set field value for Addr4
                    if (!string.IsNullOrWhiteSpace(p_InvoiceAddRq.InvoiceAdd.ShipAddress.Addr4))
                    {
                        objInvoiceAdd.ShipAddress.Addr4.SetValue(this.Left(p_InvoiceAddRq.InvoiceAdd.ShipAddress.Addr4.Trim(), 41));
                    }
                    //Set field value for Addr5
                    if (!string.IsNullOrWhiteSpace(p_InvoiceAddRq.InvoiceAdd.ShipAddress.Addr5))
                    {
                        objInvoiceAdd.ShipAddress.Addr5.SetValue(this.Left(p_InvoiceAddRq.InvoiceAdd.ShipAddress.Addr5.Trim(), 41));
                    }
                    //Set field value for City
                    if (!string.IsNullOrWhiteSpace(p_InvoiceAddRq.InvoiceAdd.ShipAddress.City))
                    {
                        objInvoiceAdd.ShipAddress.City.SetValue(this.Left(p_InvoiceAddRq.InvoiceAdd.ShipAddress.City.Trim(), 31));
                    }
                    //Set field value for State
                    if (!string.IsNullOrWhiteSpace(p_InvoiceAddRq.InvoiceAdd.ShipAddress.State))
                    {
                        objInvoiceAdd.ShipAddress.State.SetValue(this.Left(p_InvoiceAddRq.InvoiceAdd.ShipAddress.State.Trim(), 21));
                    }
                    //Set field value for PostalCode
                    if (!string.IsNullOrWhiteSpace(p_InvoiceAddRq.InvoiceAdd.ShipAddress.PostalCode))
                    {
                        objInvoiceAdd.ShipAddress.PostalCode.SetValue(this.Left(p_InvoiceAddRq.InvoiceAdd.ShipAddress.PostalCode.Trim(), 13));
                    }
                    //Set field value for Country
                    if (!string.IsNullOrWhiteSpace(p_InvoiceAddRq.InvoiceAdd.ShipAddress.Country))
                    {
                        objInvoiceAdd.ShipAddress.Country.SetValue(this.Left(p_InvoiceAddRq.InvoiceAdd.ShipAddress.Country.Trim(), 31));
                    }
                    //Set field value for Note
                    if (!string.IsNullOrWhiteSpace(p_InvoiceAddRq.InvoiceAdd.ShipAddress.Note))
                    {
                        objInvoiceAdd.ShipAddress.Note.SetValue(this.Left(p_InvoiceAddRq.InvoiceAdd.ShipAddress.Note.Trim(), 41));
                    }
                }
                //Set field value for IsPending
                if (!string.IsNullOrWhiteSpace(p_InvoiceAddRq.InvoiceAdd.IsPending))
                {
                    // Only a non-blank flag string is converted with UtilityFunctions.ToBoolean
                    // and sent. A blank string leaves the flag unset, and the other boolean flags
                    // below follow the same rule.
                    objInvoiceAdd.IsPending.SetValue(UtilityFunctions.ToBoolean(p_InvoiceAddRq.InvoiceAdd.IsPending.Trim()));
                }
                //Set field value for IsFinanceCharge
                if (!string.IsNullOrWhiteSpace(p_InvoiceAddRq.InvoiceAdd.IsFinanceCharge))
                {
                    objInvoiceAdd.IsFinanceCharge.SetValue(UtilityFunctions.ToBoolean(p_InvoiceAddRq.InvoiceAdd.IsFinanceCharge.Trim()));
                }
                //Set field value for PONumber
                if (!string.IsNullOrWhiteSpace(p_InvoiceAddRq.InvoiceAdd.PONumber))
                {
                    // PONumber is passed through Left with a limit of 25 after trimming.
                    objInvoiceAdd.PONumber.SetValue(this.Left(p_InvoiceAddRq.InvoiceAdd.PONumber.Trim(), 25));
                }
                //Set field value for TermsRef
                if (p_InvoiceAddRq.InvoiceAdd.TermsRef != null)
                {
                    if (!string.IsNullOrWhiteSpace(p_InvoiceAddRq.InvoiceAdd.TermsRef.FullName))
                    {
                        objInvoiceAdd.TermsRef.FullName.SetValue(p_InvoiceAddRq.InvoiceAdd.TermsRef.FullName.Trim());
                    }

                    if (!string.IsNullOrWhiteSpace(p_InvoiceAddRq.InvoiceAdd.TermsRef.ListID))
                    {
                        objInvoiceAdd.TermsRef.ListID.SetValue(p_InvoiceAddRq.InvoiceAdd.TermsRef.ListID.Trim());
                    }
                }
                if (p_InvoiceAddRq.InvoiceAdd.TermsRef != null)
                {
                    if (!string.IsNullOrWhiteSpace(p_InvoiceAddRq.InvoiceAdd.TermsRef.FullName))
                    {
                        objInvoiceAdd.TermsRef.FullName.SetValue(p_InvoiceAddRq.InvoiceAdd.TermsRef.FullName.Trim());
                    }

                    if (!string.IsNullOrWhiteSpace(p_InvoiceAddRq.InvoiceAdd.TermsRef.ListID))
                    {
                        objInvoiceAdd.TermsRef.ListID.SetValue(p_InvoiceAddRq.InvoiceAdd.TermsRef.ListID.Trim());
                    }
                }
                //Set field value for SalesRepRef
                if (p_InvoiceAddRq.InvoiceAdd.SalesRepRef != null)
                {
                    if (!string.IsNullOrWhiteSpace(p_InvoiceAddRq.InvoiceAdd.SalesRepRef.FullName))
                    {
                        objInvoiceAdd.SalesRepRef.FullName.SetValue(p_InvoiceAddRq.InvoiceAdd.SalesRepRef.FullName.Trim());
                    }

                    if (!string.IsNullOrWhiteSpace(p_InvoiceAddRq.InvoiceAdd.SalesRepRef.ListID))
                    {
                        objInvoiceAdd.SalesRepRef.ListID.SetValue(p_InvoiceAddRq.InvoiceAdd.SalesRepRef.ListID.Trim());
                    }
                }
                //Set field value for FOB
                if (!string.IsNullOrWhiteSpace(p_InvoiceAddRq.InvoiceAdd.FOB))
                {
                    // FOB is passed through Left with a limit of 13 after trimming.
                    objInvoiceAdd.FOB.SetValue(this.Left(p_InvoiceAddRq.InvoiceAdd.FOB.Trim(), 13));
                }
                //Set field value for ShipDate
                if (!string.IsNullOrWhiteSpace(p_InvoiceAddRq.InvoiceAdd.ShipDate))
                {
                    try
                    {
                        // An unparsable ship date is swallowed in the same way as TxnDate, so
                        // ShipDate is simply left unset.
                        objInvoiceAdd.ShipDate.SetValue(Convert.ToDateTime(p_InvoiceAddRq.InvoiceAdd.ShipDate));
                    }
                    catch (Exception) { }
                }
                //Set field value for ShipMethodRef
                if (p_InvoiceAddRq.InvoiceAdd.ShipMethodRef != null)
                {
                    if (!string.IsNullOrWhiteSpace(p_InvoiceAddRq.InvoiceAdd.ShipMethodRef.FullName))
                    {
                        objInvoiceAdd.ShipMethodRef.FullName.SetValue(p_InvoiceAddRq.InvoiceAdd.ShipMethodRef.FullName.Trim());
                    }

                    if (!string.IsNullOrWhiteSpace(p_InvoiceAddRq.InvoiceAdd.ShipMethodRef.ListID))
                    {
                        objInvoiceAdd.ShipMethodRef.ListID.SetValue(p_InvoiceAddRq.InvoiceAdd.ShipMethodRef.ListID.Trim());
                    }
                }
                //Set field value for ItemSalesTaxRef
                if (p_InvoiceAddRq.InvoiceAdd.ItemSalesTaxRef != null)
                {
                    if (!string.IsNullOrWhiteSpace(p_InvoiceAddRq.InvoiceAdd.ItemSalesTaxRef.FullName))
                    {
                        objInvoiceAdd.ItemSalesTaxRef.FullName.SetValue(p_InvoiceAddRq.InvoiceAdd.ItemSalesTaxRef.FullName.Trim());
                    }

                    if (!string.IsNullOrWhiteSpace(p_InvoiceAddRq.InvoiceAdd.ItemSalesTaxRef.ListID))
                    {
                        objInvoiceAdd.ItemSalesTaxRef.ListID.SetValue(p_InvoiceAddRq.InvoiceAdd.ItemSalesTaxRef.ListID.Trim());
                    }
                }
                //Set field value for Memo
                if (!string.IsNullOrWhiteSpace(p_InvoiceAddRq.InvoiceAdd.Memo))
                {
                    // Memo is passed through Left with a limit of 4095. Its value later matters
                    // for the payment, because a memo on the returned invoice is copied onto the
                    // payment ahead of any memo in the settings.
                    objInvoiceAdd.Memo.SetValue(this.Left(p_InvoiceAddRq.InvoiceAdd.Memo.Trim(), 4095));
                }
                //Set field value for CustomerMsgRef
                if (p_InvoiceAddRq.InvoiceAdd.CustomerMsgRef != null)
                {
                    if (!string.IsNullOrWhiteSpace(p_InvoiceAddRq.InvoiceAdd.CustomerMsgRef.FullName))
                    {
                        objInvoiceAdd.CustomerMsgRef.FullName.SetValue(p_InvoiceAddRq.InvoiceAdd.CustomerMsgRef.FullName.Trim());
                    }

                    if (!string.IsNullOrWhiteSpace(p_InvoiceAddRq.InvoiceAdd.CustomerMsgRef.ListID))
                    {
                        objInvoiceAdd.CustomerMsgRef.ListID.SetValue(p_InvoiceAddRq.InvoiceAdd.CustomerMsgRef.ListID.Trim());
                    }
                }
                //Set field value for IsToBeEmailed
                if (!string.IsNullOrWhiteSpace(p_InvoiceAddRq.InvoiceAdd.IsToBeEmailed))
                {
                    objInvoiceAdd.IsToBeEmailed.SetValue(UtilityFunctions.ToBoolean(p_InvoiceAddRq.InvoiceAdd.IsToBeEmailed.Trim()));
                }
                //Set field value for IsToBePrinted
                if (!string.IsNullOrWhiteSpace(p_InvoiceAddRq.InvoiceAdd.IsToBePrinted))
                {
                    objInvoiceAdd.IsToBePrinted.SetValue(UtilityFunctions.ToBoolean(p_InvoiceAddRq.InvoiceAdd.IsToBePrinted.Trim()));
                }
                //Set field value for CustomerSalesTaxCodeRef
                if (p_InvoiceAddRq.InvoiceAdd.CustomerSalesTaxCodeRef != null)
                {
                    if (!string.IsNullOrWhiteSpace(p_InvoiceAddRq.InvoiceAdd.CustomerSalesTaxCodeRef.FullName))
                    {
                        objInvoiceAdd.CustomerSalesTaxCodeRef.FullName.SetValue(p_InvoiceAddRq.InvoiceAdd.CustomerSalesTaxCodeRef.FullName.Trim());
                    }

                    if (!string.IsNullOrWhiteSpace(p_InvoiceAddRq.InvoiceAdd.CustomerSalesTaxCodeRef.ListID))
                    {
                        objInvoiceAdd.CustomerSalesTaxCodeRef.ListID.SetValue(p_InvoiceAddRq.InvoiceAdd.CustomerSalesTaxCodeRef.ListID.Trim());
                    }
                }
                //Set field value for Other
                if (!CommonUtility.DoNotUseOtherField && !string.IsNullOrWhiteSpace(p_InvoiceAddRq.InvoiceAdd.Other))
                {
                    // Other is sent only while CommonUtility.DoNotUseOtherField is false, and is
                    // passed through Left with a limit of 29.
                    objInvoiceAdd.Other.SetValue(this.Left(p_InvoiceAddRq.InvoiceAdd.Other.Trim(), 29));
                }

                // Chooses how lines are ordered. Independent mode applies when more than one plain
                // line and more than one of them has sequence 0, or the same holds for groups, or
                // there is exactly one line and one group and both have sequence 0. For example,
                // lines at 0 and 0 select independent mode, while lines at 0 and 1, or a single
                // line with no groups, fall to the sequenced branch.
                if ((p_InvoiceAddRq.InvoiceAdd.InvoiceLineAdd != null && p_InvoiceAddRq.InvoiceAdd.InvoiceLineAdd.Count > 1 && p_InvoiceAddRq.InvoiceAdd.InvoiceLineAdd.Where(objLine => objLine.LineItemSequence == 0).Count() > 1)
                    || (p_InvoiceAddRq.InvoiceAdd.InvoiceLineGroupAdd != null && p_InvoiceAddRq.InvoiceAdd.InvoiceLineGroupAdd.Count > 1 && p_InvoiceAddRq.InvoiceAdd.InvoiceLineGroupAdd.Where(objLine => objLine.LineItemSequence == 0).Count() > 1)
                    || (p_InvoiceAddRq.InvoiceAdd.InvoiceLineAdd != null && p_InvoiceAddRq.InvoiceAdd.InvoiceLineAdd.Count == 1 && p_InvoiceAddRq.InvoiceAdd.InvoiceLineGroupAdd != null && p_InvoiceAddRq.InvoiceAdd.InvoiceLineGroupAdd.Count == 1
                    && p_InvoiceAddRq.InvoiceAdd.InvoiceLineAdd.Where(objLine => objLine.LineItemSequence == 0).Count() == 1 && p_InvoiceAddRq.InvoiceAdd.InvoiceLineGroupAdd.Where(objLine => objLine.LineItemSequence == 0).Count() == 1))
                {
                    //Lines are independent.
                    if (p_InvoiceAddRq.InvoiceAdd.InvoiceLineAdd != null && p_InvoiceAddRq.InvoiceAdd.InvoiceLineAdd.Count > 0)
                    {
                        // In independent mode every plain line is added in list order and then
                        // every group in list order, and sequence values are ignored. With one
                        // line and one group both at 0, the line therefore comes before the group.
                        foreach (InvoiceLineAdds objInvoiceLineAdd in p_InvoiceAddRq.InvoiceAdd.InvoiceLineAdd)
                        {
                            InvoiceLineItemAdd(objInvoiceAdd, dicSearchKeys, objInvoiceLineAdd);
                        }
                    }

                    if (p_InvoiceAddRq.InvoiceAdd.InvoiceLineGroupAdd != null && p_InvoiceAddRq.InvoiceAdd.InvoiceLineGroupAdd.Count > 0)
                    {
                        foreach (InvoiceLineGroupAdds objInvoiceLineAdd in p_InvoiceAddRq.InvoiceAdd.InvoiceLineGroupAdd)
                        {
                            InvoiceGroupLineItemAdd(objInvoiceAdd, dicSearchKeys, objInvoiceLineAdd);
                        }
                    }
                }
                else
                {
                    //Independent lines processed by line item sorting order.
                    int iLineItemMaxSequenceNumber = Math.Max(p_InvoiceAddRq.InvoiceAdd.InvoiceLineAdd != null && p_InvoiceAddRq.InvoiceAdd.InvoiceLineAdd.Count > 0 ? p_InvoiceAddRq.InvoiceAdd.InvoiceLineAdd.Max(objLine => objLine.LineItemSequence) : 0,
                        p_InvoiceAddRq.InvoiceAdd.InvoiceLineGroupAdd != null && p_InvoiceAddRq.InvoiceAdd.InvoiceLineGroupAdd.Count > 0 ? p_InvoiceAddRq.InvoiceAdd.InvoiceLineGroupAdd.Max(objLine => objLine.LineItemSequence) : 0);

                    do
                    {
                        // When groups and lines share a sequence number, every group at that
                        // number is added first and then every line at it, each in list order.
                        if (p_InvoiceAddRq.InvoiceAdd.InvoiceLineGroupAdd != null)
                        {
                            // The Where filter is evaluated again for each sequence number, so
                            // each list is scanned once per number from 0 to the maximum. Items
                            // with equal numbers keep their list order.
                            foreach (InvoiceLineGroupAdds objInvoiceLineGroupAdd in p_InvoiceAddRq.InvoiceAdd.InvoiceLineGroupAdd.Where(objGroupLine => objGroupLine.LineItemSequence == iLineItemSequenceNumber))
                            {
                                InvoiceGroupLineItemAdd(objInvoiceAdd, dicSearchKeys, objInvoiceLineGroupAdd);
                            }
                        }
                        if (p_InvoiceAddRq.InvoiceAdd.InvoiceLineAdd != null)
                        {
                            foreach (InvoiceLineAdds objInvoiceLineAdd in p_InvoiceAddRq.InvoiceAdd.InvoiceLineAdd.Where(objGroupLine => objGroupLine.LineItemSequence == iLineItemSequenceNumber))
                            {
                                InvoiceLineItemAdd(objInvoiceAdd, dicSearchKeys, objInvoiceLineAdd);
                            }
                        }
                        // The increment comes after both groups and lines at the current number
                        // have been added. This keeps the rule that groups precede lines only
                        // within a single sequence number.
                        iLineItemSequenceNumber += 1;
                    } while (iLineItemSequenceNumber <= iLineItemMaxSequenceNumber);

                    // After the loop, only the first line with sequence -1 is appended, then only
                    // the first line with sequence -2, so in this mode these two close the invoice
                    // in that order. Other negative numbers, later lines at -1 or -2, and groups
                    // with negative numbers are not sent in this mode.
                    InvoiceLineAdds objInvoiceNoLineAdd = p_InvoiceAddRq.InvoiceAdd.InvoiceLineAdd != null ? p_InvoiceAddRq.InvoiceAdd.InvoiceLineAdd.Where(objGroupLine => objGroupLine.LineItemSequence == -1).FirstOrDefault() : null;
                    if (objInvoiceNoLineAdd != null)
                    {
                        InvoiceLineItemAdd(objInvoiceAdd, dicSearchKeys, objInvoiceNoLineAdd);
                    }
                    InvoiceLineAdds objInvoiceEndLineAdd = p_InvoiceAddRq.InvoiceAdd.InvoiceLineAdd != null ? p_InvoiceAddRq.InvoiceAdd.InvoiceLineAdd.Where(objGroupLine => objGroupLine.LineItemSequence == -2).FirstOrDefault() : null;
                    if (objInvoiceEndLineAdd != null)
                    {
                        InvoiceLineItemAdd(objInvoiceAdd, dicSearchKeys, objInvoiceEndLineAdd);
                    }
                }

                // DoRequests sends the set through the caller's session. Only the first response
                // is read, which matches the single InvoiceAdd appended above.
                oResponse = sessionmanager.DoRequests(requestMsgSet).ResponseList.GetAt(0);
                // Status code 0 is the only value treated as success. Any other code goes to the
                // else branch and marks the order unsynced.
                if (oResponse.StatusCode == 0)
                {
                    // On success the response Detail carries the created invoice. Its TxnID,
                    // RefNumber, totals, customer, account, memo and date are reused below for the
                    // payment.
                    IInvoiceRet oInvoiceRet = (IInvoiceRet)oResponse.Detail;

                    objQBDOrderTransactionResponse.OrderID = Orderid;
                    objQBDOrderTransactionResponse.ConsolidateType = ConsolidateType;
                    objQBDOrderTransactionResponse.IsSynced = true;
                    // The invoice TxnID is stored alone here. A successful payment later appends
                    // its own TxnID after a colon.
                    objQBDOrderTransactionResponse.QBDTransactioID = oInvoiceRet.TxnID.GetValue();
                    objQBDOrderTransactionResponse.QBDTransactionType = "Invoice";
                    // RefNumber is copied only when the returned invoice carries one. Otherwise
                    // QBDTransactionNumber is not assigned here, and the success message ends
                    // without a number.
                    if (oInvoiceRet.RefNumber != null)
                    {
                        objQBDOrderTransactionResponse.QBDTransactionNumber = oInvoiceRet.RefNumber.GetValue();
                    }

                    double dSubTotal = 0;
                    double dTotalTax = 0;

                    if (oInvoiceRet.Subtotal != null)
                    {
                        dSubTotal = oInvoiceRet.Subtotal.GetValue();
                    }
                    if (oInvoiceRet.SalesTaxTotal != null)
                    {
                        dTotalTax = oInvoiceRet.SalesTaxTotal.GetValue();
                    }
                    // The total is the subtotal plus sales tax, rounded by formatting to two
                    // decimals and parsing back. Example: 10.456 + 0.8 = 11.256, which formats as
                    // "11.26" and becomes 11.26.
                    objQBDOrderTransactionResponse.QBDTrasactionTotal = (dSubTotal + dTotalTax).ToString("#.00").ToDouble();
                    // The caller's msg comes first, followed by the success text and the invoice
                    // number. The payment step may append more text to this message.
                    objQBDOrderTransactionResponse.QBDTransactionMessage = msg + " Successfully posted to QuickBooks with invoice no." + objQBDOrderTransactionResponse.QBDTransactionNumber;
                    objQBDOrderTransactionResponse.OrderSyncType = OrdersyncType;

                    // The payment runs only when settings are given and MarkAsPaid is true. Any
                    // failure inside it is recorded in the message text, and IsSynced stays true
                    // because the invoice was already created.
                    if (objPaidTransactionSettings != null && objPaidTransactionSettings.MarkAsPaid && p_InvoiceAddRq != null && p_InvoiceAddRq.InvoiceAdd != null)
                    {
                        try
                        {
                            // A fresh message set is built on the same session, so the payment add
                            // is the only request in it and its response is read at index 0.
                            requestMsgSet = GetLatestMessageSetRequestInterface(sessionmanager, CommonUtility.BaseVersion.ToInt());
                            requestMsgSet.Attributes.OnError = ENRqOnError.roeContinue;
                            IResponseList oResponseList = null;
                            IResponse oGetResponse = null;
                            IReceivePaymentAdd objReceivePaymentAdd = requestMsgSet.AppendReceivePaymentAddRq();

                            // The customer is taken from the returned invoice, not from the
                            // request. FullName is preferred, with ListID as the fallback, so the
                            // payment names the same customer QuickBooks stored on the invoice.
                            if (oInvoiceRet.CustomerRef != null && oInvoiceRet.CustomerRef.FullName.GetValue().ToStr() != "")
                            {
                                objReceivePaymentAdd.CustomerRef.FullName.SetValue(oInvoiceRet.CustomerRef.FullName.GetValue().ToStr());
                            }
                            else if (oInvoiceRet.CustomerRef != null && oInvoiceRet.CustomerRef.ListID.GetValue().ToStr() != "")
                            {
                                objReceivePaymentAdd.CustomerRef.ListID.SetValue(oInvoiceRet.CustomerRef.ListID.GetValue().ToStr());
                            }

                            if (oInvoiceRet.ARAccountRef != null && oInvoiceRet.ARAccountRef.FullName.GetValue().ToStr() != "")
                            {
                                // The AR account is chosen the same way as the customer,
                                // preferring FullName over ListID from the returned invoice.
                                objReceivePaymentAdd.ARAccountRef.FullName.SetValue(oInvoiceRet.ARAccountRef.FullName.GetValue().ToStr());
                            }
                            else if (oInvoiceRet.ARAccountRef != null && oInvoiceRet.ARAccountRef.ListID.GetValue().ToStr() != "")
                            {
                                objReceivePaymentAdd.ARAccountRef.ListID.SetValue(oInvoiceRet.ARAccountRef.ListID.GetValue().ToStr());
                            }
                            else if (oInvoiceRet.ARAccountRef != null && oInvoiceRet.ARAccountRef.ListID.GetValue() != null)
                            {
                                objReceivePaymentAdd.ARAccountRef.ListID.SetValue(oInvoiceRet.ARAccountRef.ListID.GetValue());
                            }

                            if (objPaidTransactionSettings.DepositToAccount.ToStr() != "")
                            {
                                // The settings' DepositToAccount value is sent as a ListID, not as
                                // a name.
                                objReceivePaymentAdd.DepositToAccountRef.ListID.SetValue(objPaidTransactionSettings.DepositToAccount);
                            }

                            // A non-empty paymentmethod argument wins over the settings. It is
                            // sent by FullName only when CheckAndAddPaymentMethod returns true,
                            // and otherwise no payment method is set. The settings' PaymentMethod
                            // is used as a ListID only when the argument is empty.
                            if (paymentmethod != "")
                            {
                                string strPaymentMethodId = "";
                                if (CheckAndAddPaymentMethod(paymentmethod, sessionmanager, ref strPaymentMethodId))
                                {
                                    objReceivePaymentAdd.PaymentMethodRef.FullName.SetValue(paymentmethod);
                                }
                            }
                            else if (objPaidTransactionSettings.PaymentMethod.ToStr() != "")
                            {
                                objReceivePaymentAdd.PaymentMethodRef.ListID.SetValue(objPaidTransactionSettings.PaymentMethod);
                            }

                            // A non-empty TotalAmount in the settings overrides the invoice total.
                            // Example: with a blank setting and an invoice total of 11.26, the
                            // payment total is 11.26.
                            if (objPaidTransactionSettings.TotalAmount.ToStr() != "")
                            {
                                objReceivePaymentAdd.TotalAmount.SetValue(objPaidTransactionSettings.TotalAmount.ToDouble());
                            }
                            else
                            {
                                objReceivePaymentAdd.TotalAmount.SetValue(objQBDOrderTransactionResponse.QBDTrasactionTotal);
                            }

                            // The settings' RefNumber is used when present. Otherwise the payment
                            // reuses the invoice number, if the invoice had one.
                            if (objPaidTransactionSettings.RefNumber.ToStr() != "")
                            {
                                objReceivePaymentAdd.RefNumber.SetValue(objPaidTransactionSettings.RefNumber);
                            }
                            else if (objQBDOrderTransactionResponse.QBDTransactionNumber != "")
                            {
                                objReceivePaymentAdd.RefNumber.SetValue(objQBDOrderTransactionResponse.QBDTransactionNumber);
                            }

                            // A memo on the returned invoice takes precedence. Otherwise the
                            // settings' memo is used, where the exact text "Invoice #" expands to
                            // "Payment for Invoice #" plus the invoice number, and any other text
                            // is copied as given.
                            if (oInvoiceRet.Memo != null)
                            {
                                objReceivePaymentAdd.Memo.SetValue(oInvoiceRet.Memo.GetValue());
                            }
                            else if (objPaidTransactionSettings.Memo.ToStr() != "")
                            {
                                string strMemo = objPaidTransactionSettings.Memo;
                                if (strMemo == "Invoice #")
                                {
                                    objReceivePaymentAdd.Memo.SetValue("Payment for Invoice #" + objQBDOrderTransactionResponse.QBDTransactionNumber);
                                }
                                else
                                {
                                    objReceivePaymentAdd.Memo.SetValue(objPaidTransactionSettings.Memo);
                                }
                            }

                            // PaymentDate is compared in upper case against four fixed choices,
                            // each relative to the local clock. For example, "current date + 10
                            // days" becomes now plus 10 days.
                            switch (objPaidTransactionSettings.PaymentDate.ToUpper())
                            {
                                case "CURRENT DATE":
                                    objReceivePaymentAdd.TxnDate.SetValue(DateTime.Now);
                                    break;
                                case "CURRENT DATE + 5 DAYS":
                                    objReceivePaymentAdd.TxnDate.SetValue(DateTime.Now.AddDays(5));
                                    break;
                                case "CURRENT DATE + 10 DAYS":
                                    objReceivePaymentAdd.TxnDate.SetValue(DateTime.Now.AddDays(10));
                                    break;
                                case "CURRENT DATE + 15 DAYS":
                                    objReceivePaymentAdd.TxnDate.SetValue(DateTime.Now.AddDays(15));
                                    break;
                                default:
                                    try
                                    {
                                        // Any unrecognised PaymentDate falls back to the invoice's
                                        // own transaction date. If that conversion fails, the
                                        // payment date is left unset.
                                        objReceivePaymentAdd.TxnDate.SetValue(Convert.ToDateTime(oInvoiceRet.TxnDate.GetValue()));
                                    }
                                    catch (Exception) { }

                                    break;
                            }

                            // Linking the payment to the invoice's TxnID applies the payment to
                            // this invoice. The applied amount uses the same override rule as
                            // TotalAmount, so the two values match.
                            IAppliedToTxnAdd ORApplyPaymentLinkedTxn = objReceivePaymentAdd.ORApplyPayment.AppliedToTxnAddList.Append();
                            ORApplyPaymentLinkedTxn.TxnID.SetValue(oInvoiceRet.TxnID.GetValue());
                            if (objPaidTransactionSettings.TotalAmount.ToStr() != "")
                            {
                                ORApplyPaymentLinkedTxn.PaymentAmount.SetValue(objPaidTransactionSettings.TotalAmount.ToDouble());
                            }
                            else
                            {
                                ORApplyPaymentLinkedTxn.PaymentAmount.SetValue(objQBDOrderTransactionResponse.QBDTrasactionTotal);
                            }

                            // The payment set is sent on the same session. A null response list
                            // skips all payment reporting, leaving the message as it was.
                            oResponseList = sessionmanager.DoRequests(requestMsgSet).ResponseList;
                            if (oResponseList != null)
                            {
                                oGetResponse = oResponseList.GetAt(0);

                                if (oGetResponse.StatusCode == 0)
                                {
                                    try
                                    {
                                        IReceivePaymentRet receivePaymentRet = (IReceivePaymentRet)oGetResponse.Detail;
                                        if (receivePaymentRet != null)
                                        {
                                            // Ids, types and numbers are joined with colons.
                                            // Example: invoice TxnID A and payment TxnID B give
                                            // A:B, and the type becomes Invoice:Payment.
                                            objQBDOrderTransactionResponse.QBDTransactioID = objQBDOrderTransactionResponse.QBDTransactioID + ":" + receivePaymentRet.TxnID.GetValue();
                                            objQBDOrderTransactionResponse.QBDTransactionType += ":Payment";
                                            if (receivePaymentRet.RefNumber != null)
                                            {
                                                objQBDOrderTransactionResponse.QBDTransactionNumber = objQBDOrderTransactionResponse.QBDTransactionNumber + ":" + receivePaymentRet.RefNumber.GetValue();
                                            }
                                            // The total is recomputed from the invoice subtotal
                                            // and tax, so it stays the invoice total even when the
                                            // settings overrode the payment amount.
                                            objQBDOrderTransactionResponse.QBDTrasactionTotal = (dSubTotal + dTotalTax).ToString("#.00").ToDouble();
                                            if (receivePaymentRet.RefNumber != null)
                                            {
                                                // The payment number is added to the message when
                                                // QuickBooks returned one. Otherwise a generic
                                                // success sentence is appended.
                                                objQBDOrderTransactionResponse.QBDTransactionMessage = objQBDOrderTransactionResponse.QBDTransactionMessage + ". Payment # " + receivePaymentRet.RefNumber.GetValue() + " created.";
                                            }
                                            else
                                            {
                                                objQBDOrderTransactionResponse.QBDTransactionMessage += ". Payment created for invoice successfully.";
                                            }
                                        }
                                    }
                                    catch (Exception)
                                    {
                                        // If reading the payment result throws, the status message
                                        // is appended. The invoice's ids and numbers are kept as
                                        // they are.
                                        objQBDOrderTransactionResponse.QBDTransactionMessage = objQBDOrderTransactionResponse.QBDTransactionMessage + ". Error while parse payment response. Error:" + oGetResponse.StatusMessage;
                                    }
                                }
                                else
                                {
                                    // A rejected payment only extends the message. IsSynced stays
                                    // true, and the invoice id and number are not changed.
                                    objQBDOrderTransactionResponse.QBDTransactionMessage = objQBDOrderTransactionResponse.QBDTransactionMessage + ". Error while creating payment. Error:" + oGetResponse.StatusMessage;
                                }
                            }

                            // The payment requests are cleared after they have been sent. This
                            // line is skipped when an exception jumps to the catch below.
                            requestMsgSet.ClearRequests();
                        }
                        catch (Exception ex)
                        {
                            // Any exception in the payment step, such as a null PaymentDate, is
                            // appended to the invoice success message instead of failing the
                            // order.
                            objQBDOrderTransactionResponse.QBDTransactionMessage = objQBDOrderTransactionResponse.QBDTransactionMessage + ". Error while process payment. Error:" + ex.Message;
                        }
                    }
                }
                else
                {
                    // The failure branch fills the same identifying fields as the success branch
                    // but marks the order unsynced.
                    objQBDOrderTransactionResponse.OrderID = Orderid;
                    objQBDOrderTransactionResponse.ConsolidateType = ConsolidateType;
                    objQBDOrderTransactionResponse.IsSynced = false;
                    objQBDOrderTransactionResponse.QBDTransactionType = "Invoice";
                    // The two not-found phrases are matched without regard to case. Each key is
                    // then searched for in the original message case-sensitively, and the first
                    // key found, in dictionary order, wins. Example: a message quoting customer id
                    // 80000001 gives ErrorType CUSTOMER:80000001.
                    if (oResponse.StatusMessage.ToUpper().Contains("THE SPECIFIED RECORD DOES NOT EXIST IN THE LIST") || oResponse.StatusMessage.ToUpper().Contains("SPECIFIED IN THE REQUEST CANNOT BE FOUND"))
                    {
                        if (dicSearchKeys != null && dicSearchKeys.Count > 0)
                        {
                            foreach (KeyValuePair<string, string> kvp in dicSearchKeys)
                            {
                                if (oResponse.StatusMessage.Contains(kvp.Key))
                                {
                                    objQBDOrderTransactionResponse.ErrorType = kvp.Value + ":" + kvp.Key;
                                    break;
                                }
                            }
                        }
                    }

                    // On failure the message is replaced by QuickBooks' status text, so the
                    // caller's msg prefix is not used.
                    objQBDOrderTransactionResponse.QBDTransactionMessage = oResponse.StatusMessage;
                    objQBDOrderTransactionResponse.OrderSyncType = OrdersyncType;
                }
            }
            catch (Exception ex)
            {
                // Any exception raised in the invoice part of the body ends here. The response
                // then carries IsSynced false and the exception text as its message.
                objQBDOrderTransactionResponse.OrderID = Orderid;
                objQBDOrderTransactionResponse.ConsolidateType = ConsolidateType;
                objQBDOrderTransactionResponse.IsSynced = false;
                objQBDOrderTransactionResponse.QBDTransactionType = "Invoice";
                objQBDOrderTransactionResponse.QBDTransactionMessage = ex.Message;
                objQBDOrderTransactionResponse.OrderSyncType = OrdersyncType;
            }
            finally
            {
                // The local dictionary reference is dropped after either path. ErrorType already
                // holds its own copied string.
                dicSearchKeys = null;
            }
            // The method has a single return, so every path above, including the catch, returns
            // the same response object.
            return objQBDOrderTransactionResponse;
        }
    }
}
