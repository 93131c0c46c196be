/*
 * Posts one credit memo to QuickBooks Desktop through the QBFC interop library, and may then post
 * a refund check against it. PostCreditMemo copies each non-blank field of the incoming
 * CreditMemoAddRq onto a QBFC CreditMemoAdd request, sends it, and turns the first response into a
 * QBDOrderTransactionResponse. When the memo succeeds and
 * CreditmemoPostSettings.IsCreateRefundCheck is set, a second request set adds a check applied to
 * the new memo's TxnID. Results from both are joined into the same response object with ":"
 * separators. Failures are reported in the response instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Interop.QBFC16;
using UnifyDTO;
using UnifyDTO.Response;
using UnifyDTO.Request;
using UnifyUtility.Logging;
using UnifyUtility;
using System.Data.SqlClient;

namespace UnifyAccounting
{
    internal partial class QBCommon : IAccounting
    {
        /// <summary>
        /// QuickBooks CreditMemo Post Calls
        /// </summary>
        /// <param name="Orderid"></param>
        /// <param name="msg"></param>
        /// <param name="ConsolidateType"></param>
        /// <param name="OrdersyncType"></param>
        /// <param name="sessionmanager"></param>
        /// <param name="p_CreditmemoAddRq"></param>
        /// <param name="l_CreditmemoPostSettings"></param>
        /// <returns></returns>
        private QBDOrderTransactionResponse PostCreditMemo(string Orderid, ref string msg, string ConsolidateType, string OrdersyncType, QBSessionManager sessionmanager, CreditMemoAddRq p_CreditmemoAddRq, CreditmemoPostSettings l_CreditmemoPostSettings)
        {
            // Each local is declared outside the try so the catch and finally blocks can reach it.
            // l_QBDOrderTransactionResponse is created as the first step inside the try, so every
            // later failure path has an object to fill.
            QBDOrderTransactionResponse l_QBDOrderTransactionResponse = null;
            IMsgSetRequest l_RequestMsgSet = null;
            IResponse l_Response = null;
            ICreditMemoAdd l_CreditmemoAdd = null;
            ICreditMemoLineAdd l_CreditmemoLineAdd = null;
            ICreditMemoLineGroupAdd l_CreditmemoLineGroupAdd = null;
            // Maps each ListID sent in the request to the kind of record it names, "CUSTOMER" or
            // "ITEM". When QuickBooks rejects the memo because a referenced record is missing,
            // these keys are searched for in the status message to label which record failed.
            // Customer and item ListIDs share one key space; an item ListID equal to the customer
            // ListID keeps the "CUSTOMER" label.
            Dictionary<string, string> lstItems = new Dictionary<string, string>();
            try
            {
                l_QBDOrderTransactionResponse = new QBDOrderTransactionResponse();
                // The request set is built for the version held in CommonUtility.BaseVersion.
                // Every Append call below adds to this one set, and nothing is sent until
                // DoRequests.
                l_RequestMsgSet = GetLatestMessageSetRequestInterface(sessionmanager, CommonUtility.BaseVersion.ToInt());
                // With roeContinue, QuickBooks keeps processing the rest of a request set after an
                // error instead of stopping. This set only ever holds the single CreditMemoAdd, so
                // the setting mainly matters for the check request built the same way further
                // down.
                l_RequestMsgSet.Attributes.OnError = ENRqOnError.roeContinue;
                // Every header and line value below is written onto this one CreditMemoAdd object.
                // It is the only request in the set, which is why the response is later read from
                // index 0.
                l_CreditmemoAdd = l_RequestMsgSet.AppendCreditMemoAddRq();

                // Each header reference follows the same pattern: a null reference object is
                // skipped, and FullName and ListID are each set only when not blank. Both values
                // are trimmed first. When both are supplied, both are sent and QuickBooks receives
                // the pair as given.
                if (p_CreditmemoAddRq.CreditMemoAdd.ARAccountRef != null)
                {
                    if (!string.IsNullOrWhiteSpace(p_CreditmemoAddRq.CreditMemoAdd.ARAccountRef.FullName))
                    {
                        l_CreditmemoAdd.ARAccountRef.FullName.SetValue(p_CreditmemoAddRq.CreditMemoAdd.ARAccountRef.FullName.Trim());
                    }
                    if (!string.IsNullOrWhiteSpace(p_CreditmemoAddRq.CreditMemoAdd.ARAccountRef.ListID))
                    {
                        l_CreditmemoAdd.ARAccountRef.ListID.SetValue(p_CreditmemoAddRq.CreditMemoAdd.ARAccountRef.ListID.Trim());
                    }
                }
                if (p_CreditmemoAddRq.CreditMemoAdd.CustomerRef != null)
                {
                    if (!string.IsNullOrWhiteSpace(p_CreditmemoAddRq.CreditMemoAdd.CustomerRef.FullName))
                    {
                        l_CreditmemoAdd.CustomerRef.FullName.SetValue(p_CreditmemoAddRq.CreditMemoAdd.CustomerRef.FullName.Trim());
                    }
                    if (!string.IsNullOrWhiteSpace(p_CreditmemoAddRq.CreditMemoAdd.CustomerRef.ListID))
                    {
                        // The customer ListID is the first key added to lstItems. Because the
                        // dictionary is still empty at this point, the plain Add cannot collide
                        // with an existing key.
                        l_CreditmemoAdd.CustomerRef.ListID.SetValue(p_CreditmemoAddRq.CreditMemoAdd.CustomerRef.ListID.Trim());
                        lstItems.Add(p_CreditmemoAddRq.CreditMemoAdd.CustomerRef.ListID.Trim(), "CUSTOMER");
                    }
                }
                if (p_CreditmemoAddRq.CreditMemoAdd.ClassRef != null)
                {
                    if (!string.IsNullOrWhiteSpace(p_CreditmemoAddRq.CreditMemoAdd.ClassRef.FullName))
                    {
                        l_CreditmemoAdd.ClassRef.FullName.SetValue(p_CreditmemoAddRq.CreditMemoAdd.ClassRef.FullName.Trim());
                    }
                    if (!string.IsNullOrWhiteSpace(p_CreditmemoAddRq.CreditMemoAdd.ClassRef.ListID))
                    {
                        l_CreditmemoAdd.ClassRef.ListID.SetValue(p_CreditmemoAddRq.CreditMemoAdd.ClassRef.ListID.Trim());
                    }
                }
                if (p_CreditmemoAddRq.CreditMemoAdd.TemplateRef != null)
                {
                    if (!string.IsNullOrWhiteSpace(p_CreditmemoAddRq.CreditMemoAdd.TemplateRef.FullName))
                    {
                        l_CreditmemoAdd.TemplateRef.FullName.SetValue(p_CreditmemoAddRq.CreditMemoAdd.TemplateRef.FullName.Trim());
                    }
                    if (!string.IsNullOrWhiteSpace(p_CreditmemoAddRq.CreditMemoAdd.TemplateRef.ListID))
                    {
                        l_CreditmemoAdd.TemplateRef.ListID.SetValue(p_CreditmemoAddRq.CreditMemoAdd.TemplateRef.ListID.Trim());
                    }
                }
                // A TxnDate that Convert.ToDateTime cannot parse throws inside this inner try and
                // is caught here. The memo is then posted without a TxnDate rather than failing
                // the whole post. Parsing follows the current culture's date rules.
                if (!string.IsNullOrWhiteSpace(p_CreditmemoAddRq.CreditMemoAdd.TxnDate))
                {
                    try
                    {
                        l_CreditmemoAdd.TxnDate.SetValue(Convert.ToDateTime(p_CreditmemoAddRq.CreditMemoAdd.TxnDate));
                    }
                    catch (Exception ex)
                    {
                        ex.ToString();
                    }
                }
                if (!string.IsNullOrWhiteSpace(p_CreditmemoAddRq.CreditMemoAdd.RefNumber))
                {
                    // RefNumber is trimmed and then passed through Left with a limit of 11. Header
                    // text fields below use the same pattern with their own limits: 41 for address
                    // lines and notes, 31 for city and country, 21 for state, 13 for postal code
                    // and FOB, 4095 for Memo and 29 for Other.
                    l_CreditmemoAdd.RefNumber.SetValue(Left(p_CreditmemoAddRq.CreditMemoAdd.RefNumber.Trim(), 11));
                }
                // Bill address fields are copied one by one, and blank ones are left unset. A
                // non-null BillAddress whose fields are all blank therefore sends no bill-address
                // values at all.
                if (p_CreditmemoAddRq.CreditMemoAdd.BillAddress != null)
                {
                    if (!string.IsNullOrWhiteSpace(p_CreditmemoAddRq.CreditMemoAdd.BillAddress.Addr1))
                    {
                        l_CreditmemoAdd.BillAddress.Addr1.SetValue(Left(p_CreditmemoAddRq.CreditMemoAdd.BillAddress.Addr1.Trim(), 41));
                    }
                    if (!string.IsNullOrWhiteSpace(p_CreditmemoAddRq.CreditMemoAdd.BillAddress.Addr2))
                    {
                        l_CreditmemoAdd.BillAddress.Addr2.SetValue(Left(p_CreditmemoAddRq.CreditMemoAdd.BillAddress.Addr2.Trim(), 41));
                    }
                    if (!string.IsNullOrWhiteSpace(p_CreditmemoAddRq.CreditMemoAdd.BillAddress.Addr3))
                    {
                        l_CreditmemoAdd.BillAddress.Addr3.SetValue(Left(p_CreditmemoAddRq.CreditMemoAdd.BillAddress.Addr3.Trim(), 41));
                    }
                    if (!string.IsNullOrWhiteSpace(p_CreditmemoAddRq.CreditMemoAdd.BillAddress.Addr4))
                    {
                        l_CreditmemoAdd.BillAddress.Addr4.SetValue(Left(p_CreditmemoAddRq.CreditMemoAdd.BillAddress.Addr4.Trim(), 41));
                    }
                    if (!string.IsNullOrWhiteSpace(p_CreditmemoAddRq.CreditMemoAdd.BillAddress.Addr5))
                    {
                        l_CreditmemoAdd.BillAddress.Addr5.SetValue(Left(p_CreditmemoAddRq.CreditMemoAdd.BillAddress.Addr5.Trim(), 41));
                    }
                    if (!string.IsNullOrWhiteSpace(p_CreditmemoAddRq.CreditMemoAdd.BillAddress.City))
                    {
                        l_CreditmemoAdd.BillAddress.City.SetValue(Left(p_CreditmemoAddRq.CreditMemoAdd.BillAddress.City.Trim(), 31));
                    }
                    if (!string.IsNullOrWhiteSpace(p_CreditmemoAddRq.CreditMemoAdd.BillAddress.State))
                    {
                        l_CreditmemoAdd.BillAddress.State.SetValue(Left(p_CreditmemoAddRq.CreditMemoAdd.BillAddress.State.Trim(), 21));
                    }
                    if (!string.IsNullOrWhiteSpace(p_CreditmemoAddRq.CreditMemoAdd.BillAddress.PostalCode))
                    {
                        l_CreditmemoAdd.BillAddress.PostalCode.SetValue(Left(p_CreditmemoAddRq.CreditMemoAdd.BillAddress.PostalCode.Trim(), 13));
                    }
                    if (!string.IsNullOrWhiteSpace(p_CreditmemoAddRq.CreditMemoAdd.BillAddress.Country))
                    {
                        l_CreditmemoAdd.BillAddress.Country.SetValue(Left(p_CreditmemoAddRq.CreditMemoAdd.BillAddress.Country.Trim(), 31));
                    }
                    if (!string.IsNullOrWhiteSpace(p_CreditmemoAddRq.CreditMemoAdd.BillAddress.Note))
                    {
                        l_CreditmemoAdd.BillAddress.Note.SetValue(Left(p_CreditmemoAddRq.CreditMemoAdd.BillAddress.Note.Trim(), 41));
                    }
                }
                // Ship address handling mirrors the bill address block above, field for field,
                // with the same trimming and length limits.
                if (p_CreditmemoAddRq.CreditMemoAdd.ShipAddress != null)
                {
                    if (!string.IsNullOrWhiteSpace(p_CreditmemoAddRq.CreditMemoAdd.ShipAddress.Addr1))
                    {
                        l_CreditmemoAdd.ShipAddress.Addr1.SetValue(Left(p_CreditmemoAddRq.CreditMemoAdd.ShipAddress.Addr1.Trim(), 41));
                    }
                    if (!string.IsNullOrWhiteSpace(p_CreditmemoAddRq.CreditMemoAdd.ShipAddress.Addr2))
                    {
                        l_CreditmemoAdd.ShipAddress.Addr2.SetValue(Left(p_CreditmemoAddRq.CreditMemoAdd.ShipAddress.Addr2.Trim(), 41));
                    }
                    if (!string.IsNullOrWhiteSpace(p_CreditmemoAddRq.CreditMemoAdd.ShipAddress.Addr3))
                    {
                        l_CreditmemoAdd.ShipAddress.Addr3.SetValue(Left(p_CreditmemoAddRq.CreditMemoAdd.ShipAddress.Addr3.Trim(), 41));
                    }
                    if (!string.IsNullOrWhiteSpace(p_CreditmemoAddRq.CreditMemoAdd.ShipAddress.Addr4))
                    {
                        l_CreditmemoAdd.ShipAddress.Addr4.SetValue(Left(p_CreditmemoAddRq.CreditMemoAdd.ShipAddress.Addr4.Trim(), 41));
                    }
                    if (!string.IsNullOrWhiteSpace(p_CreditmemoAddRq.CreditMemoAdd.ShipAddress.Addr5))
                    {
                        l_CreditmemoAdd.ShipAddress.Addr5.SetValue(Left(p_CreditmemoAddRq.CreditMemoAdd.ShipAddress.Addr5.Trim(), 41));
                    }
                    if (!string.IsNullOrWhiteSpace(p_CreditmemoAddRq.CreditMemoAdd.ShipAddress.City))
                    {
                        l_CreditmemoAdd.ShipAddress.City.SetValue(Left(p_CreditmemoAddRq.CreditMemoAdd.ShipAddress.City.Trim(), 31));
                    }
                    if (!string.IsNullOrWhiteSpace(p_CreditmemoAddRq.CreditMemoAdd.ShipAddress.State))
                    {
                        l_CreditmemoAdd.ShipAddress.State.SetValue(Left(p_CreditmemoAddRq.CreditMemoAdd.ShipAddress.State.Trim(), 21));
                    }
                    if (!string.IsNullOrWhiteSpace(p_CreditmemoAddRq.CreditMemoAdd.ShipAddress.PostalCode))
                    {
                        l_CreditmemoAdd.ShipAddress.PostalCode.SetValue(Left(p_CreditmemoAddRq.CreditMemoAdd.ShipAddress.PostalCode.Trim(), 13));
                    }
                    if (!string.IsNullOrWhiteSpace(p_CreditmemoAddRq.CreditMemoAdd.ShipAddress.Country))
                    {
                        l_CreditmemoAdd.ShipAddress.Country.SetValue(Left(p_CreditmemoAddRq.CreditMemoAdd.ShipAddress.Country.Trim(), 31));
                    }
                    if (!string.IsNullOrWhiteSpace(p_CreditmemoAddRq.CreditMemoAdd.ShipAddress.Note))
                    {
                        l_CreditmemoAdd.ShipAddress.Note.SetValue(Left(p_CreditmemoAddRq.CreditMemoAdd.ShipAddress.Note.Trim(), 41));
                    }
                }
                // IsPending arrives as text and is converted by UtilityFunctions.ToBoolean.
                // IsToBeEmailed and IsToBePrinted further down are handled the same way. A blank
                // string leaves the flag unset, so QuickBooks applies its own default.
                if (!string.IsNullOrWhiteSpace(p_CreditmemoAddRq.CreditMemoAdd.IsPending))
                {
                    l_CreditmemoAdd.IsPending.SetValue(UtilityFunctions.ToBoolean(p_CreditmemoAddRq.CreditMemoAdd.IsPending.Trim()));
                }
                if (p_CreditmemoAddRq.CreditMemoAdd.TermsRef != null)
                {
                    if (!string.IsNullOrWhiteSpace(p_CreditmemoAddRq.CreditMemoAdd.TermsRef.FullName))
                    {
                        l_CreditmemoAdd.TermsRef.FullName.SetValue(p_CreditmemoAddRq.CreditMemoAdd.TermsRef.FullName.Trim());
                    }
                    if (!string.IsNullOrWhiteSpace(p_CreditmemoAddRq.CreditMemoAdd.TermsRef.ListID))
                    {
                        l_CreditmemoAdd.TermsRef.ListID.SetValue(p_CreditmemoAddRq.CreditMemoAdd.TermsRef.ListID.Trim());
                    }
                }
                // The separate null test is already covered by IsNullOrWhiteSpace. PONumber is
                // trimmed but, unlike most text fields here, not passed through Left.
                if (p_CreditmemoAddRq.CreditMemoAdd.PONumber != null && !string.IsNullOrWhiteSpace(p_CreditmemoAddRq.CreditMemoAdd.PONumber))
                {
                    l_CreditmemoAdd.PONumber.SetValue(p_CreditmemoAddRq.CreditMemoAdd.PONumber.Trim());
                }
                if (p_CreditmemoAddRq.CreditMemoAdd.SalesRepRef != null)
                {
                    if (!string.IsNullOrWhiteSpace(p_CreditmemoAddRq.CreditMemoAdd.SalesRepRef.FullName))
                    {
                        l_CreditmemoAdd.SalesRepRef.FullName.SetValue(p_CreditmemoAddRq.CreditMemoAdd.SalesRepRef.FullName.Trim());
                    }
                    if (!string.IsNullOrWhiteSpace(p_CreditmemoAddRq.CreditMemoAdd.SalesRepRef.ListID))
                    {
                        l_CreditmemoAdd.SalesRepRef.ListID.SetValue(p_CreditmemoAddRq.CreditMemoAdd.SalesRepRef.ListID.Trim());
                    }
                }
                if (!string.IsNullOrWhiteSpace(p_CreditmemoAddRq.CreditMemoAdd.FOB))
                {
                    l_CreditmemoAdd.FOB.SetValue(Left(p_CreditmemoAddRq.CreditMemoAdd.FOB.Trim(), 13));
                }
                // ShipDate uses the same guarded parse as TxnDate. An unparseable value is dropped
                // silently, and the rest of the memo is still posted.
                if (!string.IsNullOrWhiteSpace(p_CreditmemoAddRq.CreditMemoAdd.ShipDate))
                {
                    try
                    {
                        l_CreditmemoAdd.ShipDate.SetValue(Convert.ToDateTime(p_CreditmemoAddRq.CreditMemoAdd.ShipDate));
                    }
                    catch (Exception ex)
                    {
                        ex.ToString();
                    }
                }
                if (p_CreditmemoAddRq.CreditMemoAdd.ShipMethodRef != null)
                {
                    if (!string.IsNullOrWhiteSpace(p_CreditmemoAddRq.CreditMemoAdd.ShipMethodRef.FullName))
                    {
                        l_CreditmemoAdd.ShipMethodRef.FullName.SetValue(p_CreditmemoAddRq.CreditMemoAdd.ShipMethodRef.FullName.Trim());
                    }
                    if (!string.IsNullOrWhiteSpace(p_CreditmemoAddRq.CreditMemoAdd.ShipMethodRef.ListID))
                    {
                        l_CreditmemoAdd.ShipMethodRef.ListID.SetValue(p_CreditmemoAddRq.CreditMemoAdd.ShipMethodRef.ListID.Trim());
                    }
                }
                if (p_CreditmemoAddRq.CreditMemoAdd.ItemSalesTaxRef != null)
                {
                    if (!string.IsNullOrWhiteSpace(p_CreditmemoAddRq.CreditMemoAdd.ItemSalesTaxRef.FullName))
                    {
                        l_CreditmemoAdd.ItemSalesTaxRef.FullName.SetValue(p_CreditmemoAddRq.CreditMemoAdd.ItemSalesTaxRef.FullName.Trim());
                    }
                    if (!string.IsNullOrWhiteSpace(p_CreditmemoAddRq.CreditMemoAdd.ItemSalesTaxRef.ListID))
                    {
                        l_CreditmemoAdd.ItemSalesTaxRef.ListID.SetValue(p_CreditmemoAddRq.CreditMemoAdd.ItemSalesTaxRef.ListID.Trim());
                    }
                }
                if (!string.IsNullOrWhiteSpace(p_CreditmemoAddRq.CreditMemoAdd.Memo))
                {
                    l_CreditmemoAdd.Memo.SetValue(Left(p_CreditmemoAddRq.CreditMemoAdd.Memo.Trim(), 4095));
                }
                if (p_CreditmemoAddRq.CreditMemoAdd.CustomerMsgRef != null)
                {
                    if (!string.IsNullOrWhiteSpace(p_CreditmemoAddRq.CreditMemoAdd.CustomerMsgRef.FullName))
                    {
                        l_CreditmemoAdd.CustomerMsgRef.FullName.SetValue(p_CreditmemoAddRq.CreditMemoAdd.CustomerMsgRef.FullName.Trim());
                    }
                    if (!string.IsNullOrWhiteSpace(p_CreditmemoAddRq.CreditMemoAdd.CustomerMsgRef.ListID))
                    {
                        l_CreditmemoAdd.CustomerMsgRef.ListID.SetValue(p_CreditmemoAddRq.CreditMemoAdd.CustomerMsgRef.ListID.Trim());
                    }
                }
                if (!string.IsNullOrWhiteSpace(p_CreditmemoAddRq.CreditMemoAdd.IsToBeEmailed))
                {
                    l_CreditmemoAdd.IsToBeEmailed.SetValue(UtilityFunctions.ToBoolean(p_CreditmemoAddRq.CreditMemoAdd.IsToBeEmailed.Trim()));
                }
                if (!string.IsNullOrWhiteSpace(p_CreditmemoAddRq.CreditMemoAdd.IsToBePrinted))
                {
                    l_CreditmemoAdd.IsToBePrinted.SetValue(UtilityFunctions.ToBoolean(p_CreditmemoAddRq.CreditMemoAdd.IsToBePrinted.Trim()));
                }
                if (p_CreditmemoAddRq.CreditMemoAdd.CustomerSalesTaxCodeRef != null)
                {
                    if (!string.IsNullOrWhiteSpace(p_CreditmemoAddRq.CreditMemoAdd.CustomerSalesTaxCodeRef.FullName))
                    {
                        l_CreditmemoAdd.CustomerSalesTaxCodeRef.FullName.SetValue(p_CreditmemoAddRq.CreditMemoAdd.CustomerSalesTaxCodeRef.FullName.Trim());
                    }
                    if (!string.IsNullOrWhiteSpace(p_CreditmemoAddRq.CreditMemoAdd.CustomerSalesTaxCodeRef.ListID))
                    {
                        l_CreditmemoAdd.CustomerSalesTaxCodeRef.ListID.SetValue(p_CreditmemoAddRq.CreditMemoAdd.CustomerSalesTaxCodeRef.ListID.Trim());
                    }
                }
                // The header Other field is written only when CommonUtility.DoNotUseOtherField is
                // false. With that switch on, any Other value in the request is ignored entirely.
                if (!CommonUtility.DoNotUseOtherField && !string.IsNullOrWhiteSpace(p_CreditmemoAddRq.CreditMemoAdd.Other))
                {
                    l_CreditmemoAdd.Other.SetValue(Left(p_CreditmemoAddRq.CreditMemoAdd.Other.Trim(), 29));
                }
                // All plain lines are appended before any group lines, because the two loops run
                // one after the other. Input that mixes lines and groups therefore posts with
                // every plain line first, in input order, and then the groups.
                if (p_CreditmemoAddRq.CreditMemoAdd.CreditMemoLineAdd != null && p_CreditmemoAddRq.CreditMemoAdd.CreditMemoLineAdd.Count > 0)
                {
                    foreach (CreditMemoLineAdds l_CreditmemoLineAdds in p_CreditmemoAddRq.CreditMemoAdd.CreditMemoLineAdd)
                    {
                        // Append adds one entry to the OR line list, and reading CreditMemoLineAdd
                        // selects the plain-line variant for that entry. The group loop below
                        // reads CreditMemoLineGroupAdd from its own Append instead. Unlike header
                        // values, line values are sent untrimmed.
                        l_CreditmemoLineAdd = l_CreditmemoAdd.ORCreditMemoLineAddList.Append().CreditMemoLineAdd;
                        if (l_CreditmemoLineAdds.ItemRef != null)
                        {
                            if (!string.IsNullOrWhiteSpace(l_CreditmemoLineAdds.ItemRef.FullName))
                            {
                                l_CreditmemoLineAdd.ItemRef.FullName.SetValue(l_CreditmemoLineAdds.ItemRef.FullName);
                            }
                            if (!string.IsNullOrWhiteSpace(l_CreditmemoLineAdds.ItemRef.ListID))
                            {
                                l_CreditmemoLineAdd.ItemRef.ListID.SetValue(l_CreditmemoLineAdds.ItemRef.ListID);
                                // Item ListIDs are recorded untrimmed, exactly as sent, so they
                                // can match a status message that echoes them. ContainsKey guards
                                // against duplicates, since the same item may appear on several
                                // lines. Only the first label for a key is kept.
                                if (!lstItems.ContainsKey(l_CreditmemoLineAdds.ItemRef.ListID))
                                {
                                    lstItems.Add(l_CreditmemoLineAdds.ItemRef.ListID, "ITEM");
                                }
                            }
                        }
                        if (!string.IsNullOrWhiteSpace(l_CreditmemoLineAdds.Desc))
                        {
                            // Desc goes through Left with a limit of 4095, the same limit as the
                            // header Memo. Other1 and Other2 below use 29.
                            l_CreditmemoLineAdd.Desc.SetValue(Left(l_CreditmemoLineAdds.Desc, 4095));
                        }
                        if (!string.IsNullOrWhiteSpace(l_CreditmemoLineAdds.Quantity))
                        {
                            l_CreditmemoLineAdd.Quantity.SetValue(UtilityFunctions.ToDouble(l_CreditmemoLineAdds.Quantity));
                        }
                        if (!string.IsNullOrWhiteSpace(l_CreditmemoLineAdds.UnitOfMeasure))
                        {
                            l_CreditmemoLineAdd.UnitOfMeasure.SetValue(l_CreditmemoLineAdds.UnitOfMeasure);
                        }
                        if (l_CreditmemoLineAdds.ClassRef != null)
                        {
                            if (!string.IsNullOrWhiteSpace(l_CreditmemoLineAdds.ClassRef.FullName))
                            {
                                l_CreditmemoLineAdd.ClassRef.FullName.SetValue(l_CreditmemoLineAdds.ClassRef.FullName);
                            }
                            if (!string.IsNullOrWhiteSpace(l_CreditmemoLineAdds.ClassRef.ListID))
                            {
                                l_CreditmemoLineAdd.ClassRef.ListID.SetValue(l_CreditmemoLineAdds.ClassRef.ListID);
                            }
                        }
                        if (!string.IsNullOrWhiteSpace(l_CreditmemoLineAdds.Amount))
                        {
                            l_CreditmemoLineAdd.Amount.SetValue(UtilityFunctions.ToDouble(l_CreditmemoLineAdds.Amount));
                        }
                        if (l_CreditmemoLineAdds.InventorySiteRef != null)
                        {
                            if (!string.IsNullOrWhiteSpace(l_CreditmemoLineAdds.InventorySiteRef.FullName))
                            {
                                l_CreditmemoLineAdd.InventorySiteRef.FullName.SetValue(l_CreditmemoLineAdds.InventorySiteRef.FullName);
                            }
                            if (!string.IsNullOrWhiteSpace(l_CreditmemoLineAdds.InventorySiteRef.ListID))
                            {
                                l_CreditmemoLineAdd.InventorySiteRef.ListID.SetValue(l_CreditmemoLineAdds.InventorySiteRef.ListID);
                            }
                        }
                        if (l_CreditmemoLineAdds.InventorySiteLocationRef != null)
                        {
                            if (!string.IsNullOrWhiteSpace(l_CreditmemoLineAdds.InventorySiteLocationRef.FullName))
                            {
                                l_CreditmemoLineAdd.InventorySiteLocationRef.FullName.SetValue(l_CreditmemoLineAdds.InventorySiteLocationRef.FullName);
                            }
                            if (!string.IsNullOrWhiteSpace(l_CreditmemoLineAdds.InventorySiteLocationRef.ListID))
                            {
                                l_CreditmemoLineAdd.InventorySiteLocationRef.ListID.SetValue(l_CreditmemoLineAdds.InventorySiteLocationRef.ListID);
                            }
                        }
                        // PriceLevelRef is set inside the ORRatePriceLevel choice. Setting it
                        // picks the price-level variant of that choice for this line.
                        if (l_CreditmemoLineAdds.PriceLevelRef != null)
                        {
                            if (!string.IsNullOrWhiteSpace(l_CreditmemoLineAdds.PriceLevelRef.FullName))
                            {
                                l_CreditmemoLineAdd.ORRatePriceLevel.PriceLevelRef.FullName.SetValue(l_CreditmemoLineAdds.PriceLevelRef.FullName);
                            }
                            if (!string.IsNullOrWhiteSpace(l_CreditmemoLineAdds.PriceLevelRef.ListID))
                            {
                                l_CreditmemoLineAdd.ORRatePriceLevel.PriceLevelRef.ListID.SetValue(l_CreditmemoLineAdds.PriceLevelRef.ListID);
                            }
                        }
                        // SerialNumber and LotNumber both belong to the ORSerialLotNumber choice
                        // on the line. Each is set only when its source string is not blank.
                        if (!string.IsNullOrWhiteSpace(l_CreditmemoLineAdds.SerialNumber))
                        {
                            l_CreditmemoLineAdd.ORSerialLotNumber.SerialNumber.SetValue(l_CreditmemoLineAdds.SerialNumber);
                        }
                        if (!string.IsNullOrWhiteSpace(l_CreditmemoLineAdds.LotNumber))
                        {
                            l_CreditmemoLineAdd.ORSerialLotNumber.LotNumber.SetValue(l_CreditmemoLineAdds.LotNumber);
                        }
                        if (l_CreditmemoLineAdds.SalesTaxCodeRef != null)
                        {
                            if (!string.IsNullOrWhiteSpace(l_CreditmemoLineAdds.SalesTaxCodeRef.FullName))
                            {
                                l_CreditmemoLineAdd.SalesTaxCodeRef.FullName.SetValue(l_CreditmemoLineAdds.SalesTaxCodeRef.FullName);
                            }
                            if (!string.IsNullOrWhiteSpace(l_CreditmemoLineAdds.SalesTaxCodeRef.ListID))
                            {
                                l_CreditmemoLineAdd.SalesTaxCodeRef.ListID.SetValue(l_CreditmemoLineAdds.SalesTaxCodeRef.ListID);
                            }
                        }
                        if (l_CreditmemoLineAdds.OverrideItemAccountRef != null)
                        {
                            if (!string.IsNullOrWhiteSpace(l_CreditmemoLineAdds.OverrideItemAccountRef.FullName))
                            {
                                l_CreditmemoLineAdd.OverrideItemAccountRef.FullName.SetValue(l_CreditmemoLineAdds.OverrideItemAccountRef.FullName);
                            }
                            if (!string.IsNullOrWhiteSpace(l_CreditmemoLineAdds.OverrideItemAccountRef.ListID))
                            {
                                l_CreditmemoLineAdd.OverrideItemAccountRef.ListID.SetValue(l_CreditmemoLineAdds.OverrideItemAccountRef.ListID);
                            }
                        }
                        if (!string.IsNullOrWhiteSpace(l_CreditmemoLineAdds.Other1))
                        {
                            l_CreditmemoLineAdd.Other1.SetValue(Left(l_CreditmemoLineAdds.Other1, 29));
                        }
                        if (!string.IsNullOrWhiteSpace(l_CreditmemoLineAdds.Other2))
                        {
                            l_CreditmemoLineAdd.Other2.SetValue(Left(l_CreditmemoLineAdds.Other2, 29));
                        }
                    }
                }
                if (p_CreditmemoAddRq.CreditMemoAdd.CreditMemoLineGroupAdd != null && p_CreditmemoAddRq.CreditMemoAdd.CreditMemoLineGroupAdd.Count > 0)
                {
                    foreach (CreditMemoLineGroupAdds l_CreditmemoLineGroupAdds in p_CreditmemoAddRq.CreditMemoAdd.CreditMemoLineGroupAdd)
                    {
                        // Group lines take the group variant of the same OR list that plain lines
                        // use. A group's ItemGroupRef ListID is labelled "ITEM" in lstItems, just
                        // like an ordinary item.
                        l_CreditmemoLineGroupAdd = l_CreditmemoAdd.ORCreditMemoLineAddList.Append().CreditMemoLineGroupAdd;
                        if (l_CreditmemoLineGroupAdds.ItemGroupRef != null)
                        {
                            if (!string.IsNullOrWhiteSpace(l_CreditmemoLineGroupAdds.ItemGroupRef.FullName))
                            {
                                l_CreditmemoLineGroupAdd.ItemGroupRef.FullName.SetValue(l_CreditmemoLineGroupAdds.ItemGroupRef.FullName);
                            }
                            if (!string.IsNullOrWhiteSpace(l_CreditmemoLineGroupAdds.ItemGroupRef.ListID))
                            {
                                l_CreditmemoLineGroupAdd.ItemGroupRef.ListID.SetValue(l_CreditmemoLineGroupAdds.ItemGroupRef.ListID);
                                if (!lstItems.ContainsKey(l_CreditmemoLineGroupAdds.ItemGroupRef.ListID))
                                {
                                    lstItems.Add(l_CreditmemoLineGroupAdds.ItemGroupRef.ListID, "ITEM");
                                }
                            }
                        }
                        if (!string.IsNullOrWhiteSpace(l_CreditmemoLineGroupAdds.Quantity))
                        {
                            l_CreditmemoLineGroupAdd.Quantity.SetValue(UtilityFunctions.ToDouble(l_CreditmemoLineGroupAdds.Quantity));
                        }
                        if (!string.IsNullOrWhiteSpace(l_CreditmemoLineGroupAdds.UnitOfMeasure))
                        {
                            l_CreditmemoLineGroupAdd.UnitOfMeasure.SetValue(l_CreditmemoLineGroupAdds.UnitOfMeasure);
                        }
                        if (l_CreditmemoLineGroupAdds.InventorySiteRef != null)
                        {
                            if (!string.IsNullOrWhiteSpace(l_CreditmemoLineGroupAdds.InventorySiteRef.FullName))
                            {
                                l_CreditmemoLineGroupAdd.InventorySiteRef.FullName.SetValue(l_CreditmemoLineGroupAdds.InventorySiteRef.FullName);
                            }
                            if (!string.IsNullOrWhiteSpace(l_CreditmemoLineGroupAdds.InventorySiteRef.ListID))
                            {
                                l_CreditmemoLineGroupAdd.InventorySiteRef.ListID.SetValue(l_CreditmemoLineGroupAdds.InventorySiteRef.ListID);
                            }
                        }
                        if (l_CreditmemoLineGroupAdds.InventorySiteLocationRef != null)
                        {
                            if (!string.IsNullOrWhiteSpace(l_CreditmemoLineGroupAdds.InventorySiteLocationRef.FullName))
                            {
                                l_CreditmemoLineGroupAdd.InventorySiteLocationRef.FullName.SetValue(l_CreditmemoLineGroupAdds.InventorySiteLocationRef.FullName);
                            }
                            if (!string.IsNullOrWhiteSpace(l_CreditmemoLineGroupAdds.InventorySiteLocationRef.ListID))
                            {
                                l_CreditmemoLineGroupAdd.InventorySiteLocationRef.ListID.SetValue(l_CreditmemoLineGroupAdds.InventorySiteLocationRef.ListID);
                            }
                        }
                    }
                }
                // DoRequests sends the whole request set to QuickBooks in one call. GetAt(0) is
                // the CreditMemoAdd response because that is the only request in the set.
                l_Response = sessionmanager.DoRequests(l_RequestMsgSet).ResponseList.GetAt(0);
                // In QBFC a status code of 0 means the request succeeded. Only then is Detail cast
                // to ICreditMemoRet and read.
                if (l_Response.StatusCode == 0)
                {
                    ICreditMemoRet l_CreditmemoRet = (ICreditMemoRet)l_Response.Detail;
                    l_QBDOrderTransactionResponse.OrderID = Orderid;
                    l_QBDOrderTransactionResponse.ConsolidateType = ConsolidateType;
                    l_QBDOrderTransactionResponse.IsSynced = true;
                    // The TxnID and RefNumber that QuickBooks returns are the values the check
                    // step later applies to and copies. RefNumber may be absent, in which case
                    // QBDTransactionNumber stays unset.
                    l_QBDOrderTransactionResponse.QBDTransactioID = l_CreditmemoRet.TxnID.GetValue();
                    l_QBDOrderTransactionResponse.QBDTransactionType = "CreditMemo";
                    if (l_CreditmemoRet.RefNumber != null)
                    {
                        l_QBDOrderTransactionResponse.QBDTransactionNumber = l_CreditmemoRet.RefNumber.GetValue();
                    }
                    // Each part of the total defaults to 0 when QuickBooks returns no value for
                    // it. The total is the subtotal plus sales tax, rounded by formatting to two
                    // decimals and converting back. For example, 19.999 + 0 formats as "20.00" and
                    // is stored as 20.
                    double V_Subtotal = 0;
                    double V_SalesTaxTotal = 0;
                    if (l_CreditmemoRet.Subtotal != null)
                    {
                        V_Subtotal = l_CreditmemoRet.Subtotal.GetValue();
                    }
                    if (l_CreditmemoRet.SalesTaxTotal != null)
                    {
                        V_SalesTaxTotal = l_CreditmemoRet.SalesTaxTotal.GetValue();
                    }
                    l_QBDOrderTransactionResponse.QBDTrasactionTotal = (V_Subtotal + V_SalesTaxTotal).ToString("#.00").ToDouble();
                    // The caller's msg is placed in front of the success text, and this method
                    // does not reassign it through ref. The text ends with the memo RefNumber, or
                    // with nothing when QuickBooks returned none.
                    l_QBDOrderTransactionResponse.QBDTransactionMessage = msg + " Successfully posted to QuickBooks with Creditmemo no." + l_QBDOrderTransactionResponse.QBDTransactionNumber;
                    l_QBDOrderTransactionResponse.OrderSyncType = OrdersyncType;
                    // The refund check is attempted only when IsCreateRefundCheck is set and the
                    // memo has already posted. It needs the memo's TxnID, RefNumber and totals. A
                    // failure here is caught in its own try, so IsSynced stays true and the memo
                    // result is kept.
                    if (l_CreditmemoPostSettings.IsCreateRefundCheck)
                    {
                        if (l_QBDOrderTransactionResponse.IsSynced)
                        {
                            try
                            {
                            // The check uses a separate request set because it must apply to the
                            // TxnID QuickBooks just assigned to the memo. That TxnID does not
                            // exist until the first DoRequests has returned.
                            IMsgSetRequest l_RequestMsgSet1 = GetLatestMessageSetRequestInterface(sessionmanager, CommonUtility.BaseVersion.ToInt());
                            l_RequestMsgSet1.Attributes.OnError = ENRqOnError.roeContinue;
                            IResponseList l_ResponseList1 = null;
                            IResponse l_Response1 = null;
                            ICheckAdd l_CheckAdd = l_RequestMsgSet1.AppendCheckAddRq();
                            // The check is drawn on the bank account whose ListID comes from the
                            // settings. Its payee is taken from the customer reference that
                            // QuickBooks returned on the memo, rather than from the request that
                            // was sent.
                            l_CheckAdd.AccountRef.ListID.SetValue(l_CreditmemoPostSettings.BankAccount);
                            if (l_CreditmemoRet.CustomerRef.ListID != null)
                            {
                                l_CheckAdd.PayeeEntityRef.ListID.SetValue(l_CreditmemoRet.CustomerRef.ListID.GetValue());
                            }
                            if (l_CreditmemoRet.CustomerRef.FullName != null)
                            {
                                l_CheckAdd.PayeeEntityRef.FullName.SetValue(l_CreditmemoRet.CustomerRef.FullName.GetValue());
                            }
                            // The check reuses the memo's RefNumber when one exists.
                            // ApplyCheckToTxnAdd then links the check to the memo by the memo's
                            // TxnID.
                            if (!string.IsNullOrEmpty(l_QBDOrderTransactionResponse.QBDTransactionNumber))
                            {
                                l_CheckAdd.RefNumber.SetValue(l_QBDOrderTransactionResponse.QBDTransactionNumber);
                            }
                            l_CheckAdd.ApplyCheckToTxnAddList.Append().TxnID.SetValue(l_QBDOrderTransactionResponse.QBDTransactioID);
                            l_CheckAdd.Memo.SetValue(l_CreditmemoPostSettings.Memo);
                            // The check date comes from TxnCheckDate in the original request and
                            // uses the same guarded parse as the memo dates. A value that cannot
                            // be parsed leaves the check date unset.
                            if (!string.IsNullOrWhiteSpace(p_CreditmemoAddRq.CreditMemoAdd.TxnCheckDate))
                            {
                                try
                                {
                                    l_CheckAdd.TxnDate.SetValue(Convert.ToDateTime(p_CreditmemoAddRq.CreditMemoAdd.TxnCheckDate));
                                }
                                catch (Exception ex)
                                {
                                    ex.ToString();
                                }
                            }
                            l_CheckAdd.IsToBePrinted.SetValue(l_CreditmemoPostSettings.ToBePrinted);
                            // The expense line is added only when the returned memo carries an AR
                            // account FullName. It posts to that AR account for the memo's
                            // TotalAmount, and is left without an amount when TotalAmount is
                            // absent.
                            if (l_CreditmemoRet.ARAccountRef.FullName != null)
                            {
                                IExpenseLineAdd l_ExpenseLineAdd = l_CheckAdd.ExpenseLineAddList.Append();
                                l_ExpenseLineAdd.AccountRef.FullName.SetValue(l_CreditmemoRet.ARAccountRef.FullName.GetValue());
                                if (l_CreditmemoRet.TotalAmount != null)
                                {
                                    l_ExpenseLineAdd.Amount.SetValue(l_CreditmemoRet.TotalAmount.GetValue());
                                }
                            }
                            // Unlike the memo response, the check response list is tested for null
                            // before index 0 is read.
                            l_ResponseList1 = sessionmanager.DoRequests(l_RequestMsgSet1).ResponseList;
                            if (l_ResponseList1 != null)
                            {
                                l_Response1 = l_ResponseList1.GetAt(0);
                                // On success, the check's TxnID and type are joined onto the
                                // memo's values with ":". For example, memo TxnID "A" and check
                                // TxnID "B" become "A:B", and the type becomes "CreditMemo:Check".
                                if (l_Response1.StatusCode == 0 && l_Response1.Detail != null)
                                {
                                    try
                                    {
                                        ICheckRet l_CheckRet = (ICheckRet)l_Response1.Detail;
                                        l_QBDOrderTransactionResponse.QBDTransactioID = l_QBDOrderTransactionResponse.QBDTransactioID + ":" + l_CheckRet.TxnID.GetValue();
                                        l_QBDOrderTransactionResponse.QBDTransactionType = l_QBDOrderTransactionResponse.QBDTransactionType + ":Check";

                                        // When the check has its own RefNumber, it is appended to
                                        // the memo number, for example "1001:2002", and named in
                                        // the message.
                                        if (l_CheckRet.RefNumber != null && l_CheckRet.RefNumber.GetValue().ToStr() != "")
                                        {
                                            l_QBDOrderTransactionResponse.QBDTransactionNumber = l_QBDOrderTransactionResponse.QBDTransactionNumber + ":" + l_CheckRet.RefNumber.GetValue();
                                            l_QBDOrderTransactionResponse.QBDTransactionMessage = l_QBDOrderTransactionResponse.QBDTransactionMessage + " Check created successfully. check no." + l_CheckRet.RefNumber.GetValue();
                                        }
                                        else
                                        {
                                            // With no check RefNumber, the message names the memo
                                            // number instead, and the memo number is appended to
                                            // itself. For example, "1001" becomes "1001:1001".
                                            l_QBDOrderTransactionResponse.QBDTransactionMessage = l_QBDOrderTransactionResponse.QBDTransactionMessage + " Check created successfully. check no." + l_QBDOrderTransactionResponse.QBDTransactionNumber;
                                            l_QBDOrderTransactionResponse.QBDTransactionNumber = l_QBDOrderTransactionResponse.QBDTransactionNumber + ":" + l_QBDOrderTransactionResponse.QBDTransactionNumber;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // An error while reading the check result is logged and
                                        // added to the message. The memo fields already recorded
                                        // are kept.
                                        m_Logger.Exception(ex, true);
                                        l_QBDOrderTransactionResponse.QBDTransactionMessage = l_QBDOrderTransactionResponse.QBDTransactionMessage + " " + ex.Message;
                                    }
                                }
                                else
                                {
                                    // A non-zero check status adds QuickBooks' status message to
                                    // the success text. IsSynced stays true because the memo
                                    // itself was posted.
                                    l_QBDOrderTransactionResponse.QBDTransactionMessage = l_QBDOrderTransactionResponse.QBDTransactionMessage + " Error while creating check. Error: " + l_Response1.StatusMessage;
                                }
                            }
                            // The requests are cleared from the check request set once its
                            // response has been handled. Any exception in the check step skips
                            // this and goes straight to the catch below.
                            l_RequestMsgSet1.ClearRequests();
                            }
                            catch (Exception ex)
                            {
                                // This catch covers every failure while building or sending the
                                // check. It logs the error and appends it to the message, so the
                                // already-posted memo is still reported as synced.
                                m_Logger.Exception(ex, true);
                                l_QBDOrderTransactionResponse.QBDTransactionMessage = l_QBDOrderTransactionResponse.QBDTransactionMessage + " Error while creating check. Error: " + ex.Message;
                            }
                        }
                    }
                }
                else
                {
                    // A non-zero memo status is reported with IsSynced false and QuickBooks'
                    // status message as the transaction message. No exception is thrown.
                    l_QBDOrderTransactionResponse.OrderID = Orderid;
                    l_QBDOrderTransactionResponse.ConsolidateType = ConsolidateType;
                    l_QBDOrderTransactionResponse.IsSynced = false;
                    l_QBDOrderTransactionResponse.QBDTransactionType = "CreditMemo";
                    // The two phrases are compared on an upper-cased copy of the message, so their
                    // case does not matter. The ListID search that follows is case-sensitive
                    // against the original message.
                    if (l_Response.StatusMessage.ToUpper().Contains("THE SPECIFIED RECORD DOES NOT EXIST IN THE LIST") || l_Response.StatusMessage.ToUpper().Contains("SPECIFIED IN THE REQUEST CANNOT BE FOUND"))
                    {
                        // ErrorType is set from the first lstItems entry found whose ListID
                        // appears in the status message. For example, a message containing
                        // "80000012-1234" with that key labelled "ITEM" gives
                        // "ITEM:80000012-1234". When nothing matches, ErrorType is left unset.
                        if (lstItems != null && lstItems.Count > 0)
                        {
                            foreach (KeyValuePair<string, string> kvp in lstItems)
                            {
                                if (l_Response.StatusMessage.Contains(kvp.Key))
                                {
                                    l_QBDOrderTransactionResponse.ErrorType = kvp.Value + ":" + kvp.Key;
                                    break;
                                }
                            }
                        }
                    }
                    l_QBDOrderTransactionResponse.QBDTransactionMessage = l_Response.StatusMessage;
                    l_QBDOrderTransactionResponse.OrderSyncType = OrdersyncType;
                }
            }
            catch (Exception ex)
            {
                // Any exception thrown before or while sending the memo lands here. It is reported
                // like a rejected memo, with IsSynced false and the exception text as the message.
                // ErrorType is not set on this path.
                l_QBDOrderTransactionResponse.OrderID = Orderid;
                l_QBDOrderTransactionResponse.ConsolidateType = ConsolidateType;
                l_QBDOrderTransactionResponse.IsSynced = false;
                l_QBDOrderTransactionResponse.QBDTransactionType = "CreditMemo";
                l_QBDOrderTransactionResponse.QBDTransactionMessage = ex.Message;
                l_QBDOrderTransactionResponse.OrderSyncType = OrdersyncType;
            }
            finally
            {
                // Setting lstItems to null in finally only drops this method's reference. It runs
                // on every path, just before the response object is returned.
                lstItems = null;
            }
            // The returned response is never null. Every path, whether success, QuickBooks
            // rejection or exception, fills OrderID, ConsolidateType, IsSynced,
            // QBDTransactionType, QBDTransactionMessage and OrderSyncType before reaching here.
            return l_QBDOrderTransactionResponse;
        }
    }
}
