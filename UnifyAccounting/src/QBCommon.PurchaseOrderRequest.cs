/*
 * Builds a QuickBooks Desktop purchase-order add request through the QBFC16 interop from a
 * UnifyDTO request object. It sends the request over the session manager passed in, which this
 * method neither opens nor closes, and turns the outcome into a QBDOrderTransactionResponse.
 * Header fields are copied first, then plain lines, then line groups, and each is set only when
 * its source value is non-blank. Reference ListIDs met along the way are collected in a local
 * dictionary, so that a not-found failure can be traced back to the vendor or item that caused it.
 * Failures, including exceptions caught in the method, are reported through the returned object
 * rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnifyAccounting
{
internal partial class QBCommon : IAccounting
{

    #region[MessageSet]

    #region[Invoice]
    
    #region[Purchase Order]
    /// <summary>
    /// Returns a response whose OrderID, ConsolidateType and OrderSyncType echo the arguments, and
    /// whose IsSynced tells whether QuickBooks accepted the add. sessionmanager must already be
    /// usable for DoRequests. msg is only read here, as the prefix of the success message. A null
    /// p_PurahaseOrderAddRq, or a null PurchaseOrderAdd inside it, throws inside the try and comes
    /// back as a not-synced response carrying the exception message.
    /// </summary>
    private UnifyDTO.Response.QBDOrderTransactionResponse PostPurchaseOrder(string Orderid, ref string msg, string ConsolidateType, string OrdersyncType, Interop.QBFC16.QBSessionManager sessionmanager, UnifyDTO.Request.PurchaseOrderAddRq p_PurahaseOrderAddRq)
    {
        UnifyDTO.Response.QBDOrderTransactionResponse objResponse = null;
        Interop.QBFC16.IMsgSetRequest requestMsgSet = null;
        Interop.QBFC16.IResponse responsemain = null;

        Interop.QBFC16.IPurchaseOrderAdd pPurchaseOrderAdd = null;
        Interop.QBFC16.IPurchaseOrderLineAdd pPurchaseOrderLineAdd = null;
        Interop.QBFC16.IPurchaseOrderLineGroupAdd pPurchaseOrderLineGroupAdd = null;
        // Maps each recorded ListID to a tag for the kind of record it names: "CUSTOMER" for the
        // vendor, "ITEM" for line items and item groups. It is read only when QuickBooks reports a
        // missing reference.
        Dictionary<string, string> _DictionaryRefIDs = new Dictionary<string, string>();
        try
        {
            // Created first in the try, so failures in the later steps still leave an object for
            // the catch block to fill in.
            objResponse = new UnifyDTO.Response.QBDOrderTransactionResponse();
            // The message set is built for the version in CommonUtility.BaseVersion, converted to
            // an integer with ToInt.
            requestMsgSet = GetLatestMessageSetRequestInterface(sessionmanager, UnifyDTO.UtilityFunctions.ToInt(UnifyUtility.CommonUtility.BaseVersion));
            // Sets the set's on-error behaviour to continue; this set holds a single request, so
            // the outcome is read from its one status below.
            requestMsgSet.Attributes.OnError = Interop.QBFC16.ENRqOnError.roeContinue;
            // Appending returns the request object whose fields are filled in below; nothing
            // reaches QuickBooks until DoRequests.
            pPurchaseOrderAdd = requestMsgSet.AppendPurchaseOrderAddRq();
            if (p_PurahaseOrderAddRq.PurchaseOrderAdd.VendorRef != null)
            {
                if (!string.IsNullOrWhiteSpace(p_PurahaseOrderAddRq.PurchaseOrderAdd.VendorRef.FullName))
                {
                    // Header reference values are trimmed before being set; FullName and ListID
                    // are set independently, so both can be sent together.
                    pPurchaseOrderAdd.VendorRef.FullName.SetValue(p_PurahaseOrderAddRq.PurchaseOrderAdd.VendorRef.FullName.Trim());
                }
                if (!string.IsNullOrWhiteSpace(p_PurahaseOrderAddRq.PurchaseOrderAdd.VendorRef.ListID))
                {
                    pPurchaseOrderAdd.VendorRef.ListID.SetValue(p_PurahaseOrderAddRq.PurchaseOrderAdd.VendorRef.ListID.Trim());
                    // Only the trimmed vendor ListID is recorded, so a vendor given by FullName
                    // alone can never be matched in the error path. ContainsKey guards Add, which
                    // would throw on a duplicate key.
                    if (!_DictionaryRefIDs.ContainsKey(p_PurahaseOrderAddRq.PurchaseOrderAdd.VendorRef.ListID.Trim()))
                    {
                        // The vendor is tagged "CUSTOMER", so a missing vendor ListID yields an
                        // ErrorType of "CUSTOMER:" followed by that ListID.
                        _DictionaryRefIDs.Add(p_PurahaseOrderAddRq.PurchaseOrderAdd.VendorRef.ListID.Trim(), "CUSTOMER");
                    }
                }
            }
            // Class, template, terms and ship method references follow the vendor pattern, but
            // none of them is recorded for error matching.
            if (p_PurahaseOrderAddRq.PurchaseOrderAdd.ClassRef != null)
            {
                if (!string.IsNullOrWhiteSpace(p_PurahaseOrderAddRq.PurchaseOrderAdd.ClassRef.FullName))
                {
                    pPurchaseOrderAdd.ClassRef.FullName.SetValue(p_PurahaseOrderAddRq.PurchaseOrderAdd.ClassRef.FullName.Trim());
                }
                if (!string.IsNullOrWhiteSpace(p_PurahaseOrderAddRq.PurchaseOrderAdd.ClassRef.ListID))
                {
                    pPurchaseOrderAdd.ClassRef.ListID.SetValue(p_PurahaseOrderAddRq.PurchaseOrderAdd.ClassRef.ListID.Trim());
                }
            }
            if (p_PurahaseOrderAddRq.PurchaseOrderAdd.TemplateRef != null)
            {
                if (!string.IsNullOrWhiteSpace(p_PurahaseOrderAddRq.PurchaseOrderAdd.TemplateRef.FullName))
                {
                    pPurchaseOrderAdd.TemplateRef.FullName.SetValue(p_PurahaseOrderAddRq.PurchaseOrderAdd.TemplateRef.FullName.Trim());
                }
                if (!string.IsNullOrWhiteSpace(p_PurahaseOrderAddRq.PurchaseOrderAdd.TemplateRef.ListID))
                {
                    pPurchaseOrderAdd.TemplateRef.ListID.SetValue(p_PurahaseOrderAddRq.PurchaseOrderAdd.TemplateRef.ListID.Trim());
                }
            }
            // A date that Convert.ToDateTime cannot parse is swallowed by the empty catch. TxnDate
            // then stays unset and the request is still sent; the parse follows the current
            // culture, so day and month order depends on the machine's locale.
            if (!string.IsNullOrWhiteSpace(p_PurahaseOrderAddRq.PurchaseOrderAdd.TxnDate))
            {
                try
                {
                    pPurchaseOrderAdd.TxnDate.SetValue(Convert.ToDateTime(p_PurahaseOrderAddRq.PurchaseOrderAdd.TxnDate));
                }
                catch (Exception)
                {
                }
            }
            if (!string.IsNullOrWhiteSpace(p_PurahaseOrderAddRq.PurchaseOrderAdd.RefNumber))
            {
                // RefNumber is trimmed and passed through Left with 11; the address parts below
                // use the same pattern with 41, 31, 21 and 13.
                pPurchaseOrderAdd.RefNumber.SetValue(Left(p_PurahaseOrderAddRq.PurchaseOrderAdd.RefNumber.Trim(), 11));
            }
            // Each address part is set only when non-blank, so a blank input leaves the QuickBooks
            // field unset rather than sending an empty string.
            if (p_PurahaseOrderAddRq.PurchaseOrderAdd.VendorAddress != null)
            {
                if (!string.IsNullOrWhiteSpace(p_PurahaseOrderAddRq.PurchaseOrderAdd.VendorAddress.Addr1))
                {
                    pPurchaseOrderAdd.VendorAddress.Addr1.SetValue(Left(p_PurahaseOrderAddRq.PurchaseOrderAdd.VendorAddress.Addr1.Trim(), 41));
                }
                if (!string.IsNullOrWhiteSpace(p_PurahaseOrderAddRq.PurchaseOrderAdd.VendorAddress.Addr2))
                {
                    pPurchaseOrderAdd.VendorAddress.Addr2.SetValue(Left(p_PurahaseOrderAddRq.PurchaseOrderAdd.VendorAddress.Addr2.Trim(), 41));
                }
                if (!string.IsNullOrWhiteSpace(p_PurahaseOrderAddRq.PurchaseOrderAdd.VendorAddress.Addr3))
                {
                    pPurchaseOrderAdd.VendorAddress.Addr3.SetValue(Left(p_PurahaseOrderAddRq.PurchaseOrderAdd.VendorAddress.Addr3.Trim(), 41));
                }
                if (!string.IsNullOrWhiteSpace(p_PurahaseOrderAddRq.PurchaseOrderAdd.VendorAddress.Addr4))
                {
                    pPurchaseOrderAdd.VendorAddress.Addr4.SetValue(Left(p_PurahaseOrderAddRq.PurchaseOrderAdd.VendorAddress.Addr4.Trim(), 41));
                }
                if (!string.IsNullOrWhiteSpace(p_PurahaseOrderAddRq.PurchaseOrderAdd.VendorAddress.Addr5))
                {
                    pPurchaseOrderAdd.VendorAddress.Addr5.SetValue(Left(p_PurahaseOrderAddRq.PurchaseOrderAdd.VendorAddress.Addr5.Trim(), 41));
                }
                if (!string.IsNullOrWhiteSpace(p_PurahaseOrderAddRq.PurchaseOrderAdd.VendorAddress.City))
                {
                    pPurchaseOrderAdd.VendorAddress.City.SetValue(Left(p_PurahaseOrderAddRq.PurchaseOrderAdd.VendorAddress.City.Trim(), 31));
                }
                if (!string.IsNullOrWhiteSpace(p_PurahaseOrderAddRq.PurchaseOrderAdd.VendorAddress.State))
                {
                    pPurchaseOrderAdd.VendorAddress.State.SetValue(Left(p_PurahaseOrderAddRq.PurchaseOrderAdd.VendorAddress.State.Trim(), 21));
                }
                if (!string.IsNullOrWhiteSpace(p_PurahaseOrderAddRq.PurchaseOrderAdd.VendorAddress.PostalCode))
                {
                    pPurchaseOrderAdd.VendorAddress.PostalCode.SetValue(Left(p_PurahaseOrderAddRq.PurchaseOrderAdd.VendorAddress.PostalCode.Trim(), 13));
                }
                if (!string.IsNullOrWhiteSpace(p_PurahaseOrderAddRq.PurchaseOrderAdd.VendorAddress.Country))
                {
                    pPurchaseOrderAdd.VendorAddress.Country.SetValue(Left(p_PurahaseOrderAddRq.PurchaseOrderAdd.VendorAddress.Country.Trim(), 31));
                }
                if (!string.IsNullOrWhiteSpace(p_PurahaseOrderAddRq.PurchaseOrderAdd.VendorAddress.Note))
                {
                    pPurchaseOrderAdd.VendorAddress.Note.SetValue(Left(p_PurahaseOrderAddRq.PurchaseOrderAdd.VendorAddress.Note.Trim(), 41));
                }
            }
            // The ship address mirrors the vendor address field for field, with the same Left
            // lengths.
            if (p_PurahaseOrderAddRq.PurchaseOrderAdd.ShipAddress != null)
            {
                if (!string.IsNullOrWhiteSpace(p_PurahaseOrderAddRq.PurchaseOrderAdd.ShipAddress.Addr1))
                {
                    pPurchaseOrderAdd.ShipAddress.Addr1.SetValue(Left(p_PurahaseOrderAddRq.PurchaseOrderAdd.ShipAddress.Addr1.Trim(), 41));
                }
                if (!string.IsNullOrWhiteSpace(p_PurahaseOrderAddRq.PurchaseOrderAdd.ShipAddress.Addr2))
                {
                    pPurchaseOrderAdd.ShipAddress.Addr2.SetValue(Left(p_PurahaseOrderAddRq.PurchaseOrderAdd.ShipAddress.Addr2.Trim(), 41));
                }
                if (!string.IsNullOrWhiteSpace(p_PurahaseOrderAddRq.PurchaseOrderAdd.ShipAddress.Addr3))
                {
                    pPurchaseOrderAdd.ShipAddress.Addr3.SetValue(Left(p_PurahaseOrderAddRq.PurchaseOrderAdd.ShipAddress.Addr3.Trim(), 41));
                }
                if (!string.IsNullOrWhiteSpace(p_PurahaseOrderAddRq.PurchaseOrderAdd.ShipAddress.Addr4))
                {
                    pPurchaseOrderAdd.ShipAddress.Addr4.SetValue(Left(p_PurahaseOrderAddRq.PurchaseOrderAdd.ShipAddress.Addr4.Trim(), 41));
                }
                if (!string.IsNullOrWhiteSpace(p_PurahaseOrderAddRq.PurchaseOrderAdd.ShipAddress.Addr5))
                {
                    pPurchaseOrderAdd.ShipAddress.Addr5.SetValue(Left(p_PurahaseOrderAddRq.PurchaseOrderAdd.ShipAddress.Addr5.Trim(), 41));
                }
                if (!string.IsNullOrWhiteSpace(p_PurahaseOrderAddRq.PurchaseOrderAdd.ShipAddress.City))
                {
                    pPurchaseOrderAdd.ShipAddress.City.SetValue(Left(p_PurahaseOrderAddRq.PurchaseOrderAdd.ShipAddress.City.Trim(), 31));
                }
                if (!string.IsNullOrWhiteSpace(p_PurahaseOrderAddRq.PurchaseOrderAdd.ShipAddress.State))
                {
                    pPurchaseOrderAdd.ShipAddress.State.SetValue(Left(p_PurahaseOrderAddRq.PurchaseOrderAdd.ShipAddress.State.Trim(), 21));
                }
                if (!string.IsNullOrWhiteSpace(p_PurahaseOrderAddRq.PurchaseOrderAdd.ShipAddress.PostalCode))
                {
                    pPurchaseOrderAdd.ShipAddress.PostalCode.SetValue(Left(p_PurahaseOrderAddRq.PurchaseOrderAdd.ShipAddress.PostalCode.Trim(), 13));
                }
                if (!string.IsNullOrWhiteSpace(p_PurahaseOrderAddRq.PurchaseOrderAdd.ShipAddress.Country))
                {
                    pPurchaseOrderAdd.ShipAddress.Country.SetValue(Left(p_PurahaseOrderAddRq.PurchaseOrderAdd.ShipAddress.Country.Trim(), 31));
                }
                if (!string.IsNullOrWhiteSpace(p_PurahaseOrderAddRq.PurchaseOrderAdd.ShipAddress.Note))
                {
                    pPurchaseOrderAdd.ShipAddress.Note.SetValue(Left(p_PurahaseOrderAddRq.PurchaseOrderAdd.ShipAddress.Note.Trim(), 41));
                }
            }
          
            if (p_PurahaseOrderAddRq.PurchaseOrderAdd.TermsRef != null)
            {
                if (!string.IsNullOrWhiteSpace(p_PurahaseOrderAddRq.PurchaseOrderAdd.TermsRef.FullName))
                {
                    pPurchaseOrderAdd.TermsRef.FullName.SetValue(p_PurahaseOrderAddRq.PurchaseOrderAdd.TermsRef.FullName.Trim());
                }
                if (!string.IsNullOrWhiteSpace(p_PurahaseOrderAddRq.PurchaseOrderAdd.TermsRef.ListID))
                {
                    pPurchaseOrderAdd.TermsRef.ListID.SetValue(p_PurahaseOrderAddRq.PurchaseOrderAdd.TermsRef.ListID.Trim());
                }
            }
            // FOB goes through Left with 13 and the memo below with 4095, both after trimming.
            if (!string.IsNullOrWhiteSpace(p_PurahaseOrderAddRq.PurchaseOrderAdd.FOB))
            {
                pPurchaseOrderAdd.FOB.SetValue(Left(p_PurahaseOrderAddRq.PurchaseOrderAdd.FOB.Trim(), 13));
            }
            if (p_PurahaseOrderAddRq.PurchaseOrderAdd.ShipMethodRef != null)
            {
                if (!string.IsNullOrWhiteSpace(p_PurahaseOrderAddRq.PurchaseOrderAdd.ShipMethodRef.FullName))
                {
                    pPurchaseOrderAdd.ShipMethodRef.FullName.SetValue(p_PurahaseOrderAddRq.PurchaseOrderAdd.ShipMethodRef.FullName.Trim());
                }
                if (!string.IsNullOrWhiteSpace(p_PurahaseOrderAddRq.PurchaseOrderAdd.ShipMethodRef.ListID))
                {
                    pPurchaseOrderAdd.ShipMethodRef.ListID.SetValue(p_PurahaseOrderAddRq.PurchaseOrderAdd.ShipMethodRef.ListID.Trim());
                }
            }
            if (!string.IsNullOrWhiteSpace(p_PurahaseOrderAddRq.PurchaseOrderAdd.Memo))
            {
                pPurchaseOrderAdd.Memo.SetValue(Left(p_PurahaseOrderAddRq.PurchaseOrderAdd.Memo.Trim(), 4095));
            }
            // The flags are strings in the DTO and are converted with ToBoolean; a blank string
            // leaves the flag unset instead of sending false.
            if (!string.IsNullOrWhiteSpace(p_PurahaseOrderAddRq.PurchaseOrderAdd.IsToBeEmailed))
            {
                pPurchaseOrderAdd.IsToBeEmailed.SetValue(UnifyDTO.UtilityFunctions.ToBoolean(p_PurahaseOrderAddRq.PurchaseOrderAdd.IsToBeEmailed.Trim()));
            }
            if (!string.IsNullOrWhiteSpace(p_PurahaseOrderAddRq.PurchaseOrderAdd.IsToBePrinted))
            {
                pPurchaseOrderAdd.IsToBePrinted.SetValue(UnifyDTO.UtilityFunctions.ToBoolean(p_PurahaseOrderAddRq.PurchaseOrderAdd.IsToBePrinted.Trim()));
            }
            // The DoNotUseOtherField setting suppresses only the header Other1; the header Other2
            // and the line-level Other1 and Other2 are still sent.
            if (!UnifyUtility.CommonUtility.DoNotUseOtherField && !string.IsNullOrWhiteSpace(p_PurahaseOrderAddRq.PurchaseOrderAdd.Other1))
            {
                pPurchaseOrderAdd.Other1.SetValue(Left(p_PurahaseOrderAddRq.PurchaseOrderAdd.Other1.Trim(), 29));
            }

            if (!string.IsNullOrWhiteSpace(p_PurahaseOrderAddRq.PurchaseOrderAdd.Other2))
            {
                pPurchaseOrderAdd.Other2.SetValue(Left(p_PurahaseOrderAddRq.PurchaseOrderAdd.Other2.Trim(), 29));
            }
            // Plain lines are appended only when the line list and its PurchaseOrderLineAdd
            // collection exist and hold at least one entry.
            if (p_PurahaseOrderAddRq.PurchaseOrderAdd.PurchaseOrderLineAddList != null && p_PurahaseOrderAddRq.PurchaseOrderAdd.PurchaseOrderLineAddList != null && p_PurahaseOrderAddRq.PurchaseOrderAdd.PurchaseOrderLineAddList.PurchaseOrderLineAdd != null && p_PurahaseOrderAddRq.PurchaseOrderAdd.PurchaseOrderLineAddList.PurchaseOrderLineAdd.Count > 0)
            {
                foreach (var item in p_PurahaseOrderAddRq.PurchaseOrderAdd.PurchaseOrderLineAddList.PurchaseOrderLineAdd)
                {
                    // Append adds one entry to the OR list, and reading PurchaseOrderLineAdd
                    // selects the plain-line branch of that entry. Unlike the header, line values
                    // are not trimmed before they are set.
                    pPurchaseOrderLineAdd = pPurchaseOrderAdd.ORPurchaseOrderLineAddList.Append().PurchaseOrderLineAdd;
                    if (item.ItemRef != null)
                    {
                        if (!string.IsNullOrWhiteSpace(item.ItemRef.FullName))
                        {
                            pPurchaseOrderLineAdd.ItemRef.FullName.SetValue(item.ItemRef.FullName);
                        }
                        if (!string.IsNullOrWhiteSpace(item.ItemRef.ListID))
                        {
                            pPurchaseOrderLineAdd.ItemRef.ListID.SetValue(item.ItemRef.ListID);
                            // The item ListID is recorded untrimmed, so it can match the status
                            // message only as written in the DTO. If the same ListID was recorded
                            // earlier, for example as the vendor, the earlier tag is kept.
                            if (!_DictionaryRefIDs.ContainsKey(item.ItemRef.ListID))
                            {
                                _DictionaryRefIDs.Add(item.ItemRef.ListID, "ITEM");
                            }
                        }
                        
                    }
                    if (!string.IsNullOrWhiteSpace(item.ManufacturerPartNumber))
                    {
                        // The part number goes through Left with 31 and the description with 4095;
                        // the unit of measure is passed on without Left.
                        pPurchaseOrderLineAdd.ManufacturerPartNumber.SetValue(Left(item.ManufacturerPartNumber, 31));
                    }
                    if (!string.IsNullOrWhiteSpace(item.Desc))
                    {
                        pPurchaseOrderLineAdd.Desc.SetValue(Left(item.Desc, 4095));
                    }
                    if (!string.IsNullOrWhiteSpace(item.Quantity))
                    {
                        pPurchaseOrderLineAdd.Quantity.SetValue(UnifyDTO.UtilityFunctions.ToDouble(item.Quantity));
                    }
                    if (!string.IsNullOrWhiteSpace(item.UnitOfMeasure))
                    {
                        pPurchaseOrderLineAdd.UnitOfMeasure.SetValue(item.UnitOfMeasure);
                    }
                    if (!string.IsNullOrWhiteSpace(item.Rate))
                    {
                        pPurchaseOrderLineAdd.Rate.SetValue(UnifyDTO.UtilityFunctions.ToDouble(item.Rate));
                    }
                    if (item.ClassRef != null)
                    {


                        if (!string.IsNullOrWhiteSpace(item.ClassRef.FullName))
                        {
                            pPurchaseOrderLineAdd.ClassRef.FullName.SetValue(item.ClassRef.FullName);
                        }
                        if (!string.IsNullOrWhiteSpace(item.ClassRef.ListID))
                        {
                            pPurchaseOrderLineAdd.ClassRef.ListID.SetValue(item.ClassRef.ListID);
                        }
                    }

                    if (!string.IsNullOrWhiteSpace(item.Amount))
                    {
                        pPurchaseOrderLineAdd.Amount.SetValue(UnifyDTO.UtilityFunctions.ToDouble(item.Amount));
                    }
                    // Site, customer and override-account references on a line set FullName and
                    // ListID independently and are not recorded for error matching.
                    if (item.InventorySiteLocationRef != null)
                    {

                        if (!string.IsNullOrWhiteSpace(item.InventorySiteLocationRef.FullName))
                        {
                            pPurchaseOrderLineAdd.InventorySiteLocationRef.FullName.SetValue(item.InventorySiteLocationRef.FullName);
                        }
                        if (!string.IsNullOrWhiteSpace(item.InventorySiteLocationRef.ListID))
                        {
                            pPurchaseOrderLineAdd.InventorySiteLocationRef.ListID.SetValue(item.InventorySiteLocationRef.ListID);
                        }
                    }
                    if (item.CustomerRef != null)
                    {

                        if (!string.IsNullOrWhiteSpace(item.CustomerRef.FullName))
                        {
                            pPurchaseOrderLineAdd.CustomerRef.FullName.SetValue(item.CustomerRef.FullName);
                        }
                        if (!string.IsNullOrWhiteSpace(item.CustomerRef.ListID))
                        {
                            pPurchaseOrderLineAdd.CustomerRef.ListID.SetValue(item.CustomerRef.ListID);
                        }
                    }
                    if (item.OverrideItemAccountRef != null)
                    {

                        if (!string.IsNullOrWhiteSpace(item.OverrideItemAccountRef.FullName))
                        {
                            pPurchaseOrderLineAdd.OverrideItemAccountRef.FullName.SetValue(item.OverrideItemAccountRef.FullName);
                        }
                        if (!string.IsNullOrWhiteSpace(item.OverrideItemAccountRef.ListID))
                        {
                            pPurchaseOrderLineAdd.OverrideItemAccountRef.ListID.SetValue(item.OverrideItemAccountRef.ListID);
                        }
                    }
                    if (!string.IsNullOrWhiteSpace(item.Other1))
                    {
                        pPurchaseOrderLineAdd.Other1.SetValue(Left(item.Other1, 29));
                    }
                    if (!string.IsNullOrWhiteSpace(item.Other2))
                    {
                        pPurchaseOrderLineAdd.Other2.SetValue(Left(item.Other2, 29));
                    }
                    
                }

            }
            // Group lines are appended after all plain lines, so in the request every group
            // follows every plain line, whatever order the source had.
            if (p_PurahaseOrderAddRq.PurchaseOrderAdd.PurchaseOrderLineAddList != null && p_PurahaseOrderAddRq.PurchaseOrderAdd.PurchaseOrderLineAddList != null && p_PurahaseOrderAddRq.PurchaseOrderAdd.PurchaseOrderLineAddList.PurchaseOrderLineGroupAdd != null && p_PurahaseOrderAddRq.PurchaseOrderAdd.PurchaseOrderLineAddList.PurchaseOrderLineGroupAdd.Count > 0)
            {
                foreach (var item in p_PurahaseOrderAddRq.PurchaseOrderAdd.PurchaseOrderLineAddList.PurchaseOrderLineGroupAdd)
                {
                    // Reading PurchaseOrderLineGroupAdd selects the group branch of the newly
                    // appended OR entry.
                    pPurchaseOrderLineGroupAdd = pPurchaseOrderAdd.ORPurchaseOrderLineAddList.Append().PurchaseOrderLineGroupAdd;
                    if (item.ItemGroupRef != null)
                    {
                        if (!string.IsNullOrWhiteSpace(item.ItemGroupRef.FullName))
                        {
                            pPurchaseOrderLineGroupAdd.ItemGroupRef.FullName.SetValue(item.ItemGroupRef.FullName);
                        }
                        if (!string.IsNullOrWhiteSpace(item.ItemGroupRef.ListID))
                        {
                            pPurchaseOrderLineGroupAdd.ItemGroupRef.ListID.SetValue(item.ItemGroupRef.ListID);
                            // Item group ListIDs share the "ITEM" tag with ordinary items, so
                            // ErrorType does not tell the two apart.
                            if (!_DictionaryRefIDs.ContainsKey(item.ItemGroupRef.ListID))
                            {
                                _DictionaryRefIDs.Add(item.ItemGroupRef.ListID, "ITEM");
                            }
                        }
                       
                    }
                    
                    // A group line carries only its group reference, quantity, unit of measure and
                    // site; the member lines are not filled in here.
                    if (!string.IsNullOrWhiteSpace(item.Quantity))
                    {
                        pPurchaseOrderLineGroupAdd.Quantity.SetValue(UnifyDTO.UtilityFunctions.ToDouble(item.Quantity));
                    }
                    if (!string.IsNullOrWhiteSpace(item.UnitOfMeasure))
                    {
                        pPurchaseOrderLineGroupAdd.UnitOfMeasure.SetValue(item.UnitOfMeasure);
                    }
                    if (item.InventorySiteLocationRef != null)
                    {

                        if (!string.IsNullOrWhiteSpace(item.InventorySiteLocationRef.FullName))
                        {
                            pPurchaseOrderLineGroupAdd.InventorySiteLocationRef.FullName.SetValue(item.InventorySiteLocationRef.FullName);
                        }
                        if (!string.IsNullOrWhiteSpace(item.InventorySiteLocationRef.ListID))
                        {
                            pPurchaseOrderLineGroupAdd.InventorySiteLocationRef.ListID.SetValue(item.InventorySiteLocationRef.ListID);
                        }
                    }
                }

            }
            // Sends the one-request message set and takes the first response, which belongs to the
            // purchase-order add appended above.
            responsemain = sessionmanager.DoRequests(requestMsgSet).ResponseList.GetAt(0);
            // A status code of 0 counts as success; any other code is treated as not synced, and
            // QuickBooks' status message is passed back.
            if (responsemain.StatusCode == 0)
            {
                // On success Detail holds the created purchase order, so this cast relies on the
                // response matching the add request.
                Interop.QBFC16.IPurchaseOrderRet pPurchaseOrderRet = (Interop.QBFC16.IPurchaseOrderRet)responsemain.Detail;
                objResponse.OrderID = Orderid;
                objResponse.ConsolidateType = ConsolidateType;
                objResponse.IsSynced = true;
                // TxnID is read without a null check, while RefNumber below is checked first.
                objResponse.QBDTransactioID = pPurchaseOrderRet.TxnID.GetValue();
                objResponse.QBDTransactionType = "Purchase Order";
                // When RefNumber is null, QBDTransactionNumber keeps its default value, and that
                // default is what follows "no." in the message.
                if (pPurchaseOrderRet.RefNumber != null)
                {
                    objResponse.QBDTransactionNumber = pPurchaseOrderRet.RefNumber.GetValue();
                }
                // msg is prefixed exactly as given, and no space follows "no.". For example, msg
                // "Order 12." with ref number 1045 gives "Order 12. Successfully posted to
                // QuickBooks with Purchase Order no.1045".
                objResponse.QBDTransactionMessage = msg + " Successfully posted to QuickBooks with Purchase Order no." + objResponse.QBDTransactionNumber;
                objResponse.OrderSyncType = OrdersyncType;
            }
            else
            {
                objResponse.OrderID = Orderid;
                objResponse.ConsolidateType = ConsolidateType;
                objResponse.IsSynced = false;
                objResponse.QBDTransactionType = "Purchase Order";
                // The two phrases are matched case-insensitively through ToUpper. Only these
                // not-found errors try to name the missing reference; every other failure leaves
                // ErrorType unset.
                if (responsemain.StatusMessage.ToUpper().Contains("THE SPECIFIED RECORD DOES NOT EXIST IN THE LIST") || responsemain.StatusMessage.ToUpper().Contains("SPECIFIED IN THE REQUEST CANNOT BE FOUND"))
                {
                    if (_DictionaryRefIDs != null && _DictionaryRefIDs.Count > 0)
                    {
                        foreach (var item in _DictionaryRefIDs)
                        {
                            // This Contains is case-sensitive and finds the ListID anywhere in the
                            // message. The first dictionary entry met in enumeration whose key
                            // appears sets ErrorType; for example, item ListID "ABC" in the
                            // message gives "ITEM:ABC".
                            if (responsemain.StatusMessage.Contains(item.Key))
                            {
                                objResponse.ErrorType = item.Value + ":" + item.Key;
                                break;
                            }
                        }
                    }
                }
                // The QuickBooks status text is passed back unchanged, without the msg prefix used
                // on success.
                objResponse.QBDTransactionMessage = responsemain.StatusMessage;
                objResponse.OrderSyncType = OrdersyncType;
            }
        }
        catch (Exception ex)
        {
            // Exceptions from the interop calls, the conversions or a null request end up here.
            // The response gets the exception text and IsSynced false, with no ErrorType or
            // transaction ID set.
            objResponse.OrderID = Orderid;
            objResponse.ConsolidateType = ConsolidateType;
            objResponse.IsSynced = false;
            objResponse.QBDTransactionType = "Purchase Order";
            objResponse.QBDTransactionMessage = ex.Message;
            objResponse.OrderSyncType = OrdersyncType;
        }
        finally
        {
            // Drops the local reference to the dictionary; the returned response keeps only the
            // ErrorType string built from it.
            _DictionaryRefIDs = null;
        }
        // Returned on success, on a QuickBooks error status and after a caught exception alike;
        // callers tell them apart by IsSynced and the message.
        return objResponse;
    }

    #endregion
    #endregion

    #endregion
}
}
