/*
 * Builds sales-receipt line entries on a QBFC ISalesReceiptAdd request from DTO input. One method
 * appends an item-group line and the other appends a regular item line. Each one appends a fresh
 * entry to the receipt's line list, copies in only the input fields that are non-null or
 * non-blank, and returns the filled entry. Both record every item ListID they set into a
 * caller-owned dictionary tagged "ITEM", so the caller ends up holding the item ids the request
 * refers to. Lines appear on the receipt in the order these methods are called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Interop.QBXMLRP2;
using UnifyDTO;
using UnifyDTO.Response;
using UnifyUtility.Logging;

using System.Xml.Serialization;
using Interop.QBFC16;
using UnifyDTO.Request;

#pragma warning disable 219

namespace UnifyAccounting
{
  internal partial class QBCommon:IAccounting
  {
    ///<summary>
    ///It add the GroupLineItem
    /// </summary>
    private static ISalesReceiptLineGroupAdd SalesReceiptGroupLineItemAdd(ISalesReceiptAdd objsalesReceipt
      , Dictionary<string, string> lstfailurelistid, SalesReceiptLineGroupAdds salesReciptGroupadd)
    {
      // Append adds a new element at the end of the receipt's line list, so each call adds one
      // line and the call order sets the line order. The element is then used only through its
      // group-line member.
      var objlineGroupsalesReciptlineadd = objsalesReceipt.ORSalesReceiptLineAddList.Append();

      ISalesReceiptLineGroupAdd objsalesReciptGroupLineadd = objlineGroupsalesReciptlineadd.SalesReceiptLineGroupAdd;

      // A null ItemGroupRef leaves the group reference unset. When both FullName and ListID are
      // present, both are written.
      if (salesReciptGroupadd.ItemGroupRef != null)
      {
        if (!string.IsNullOrWhiteSpace(salesReciptGroupadd.ItemGroupRef.FullName))
        {
          objsalesReciptGroupLineadd.ItemGroupRef.FullName.SetValue(salesReciptGroupadd.ItemGroupRef.FullName);
        }

        if (!string.IsNullOrWhiteSpace(salesReciptGroupadd.ItemGroupRef.ListID))
        {
          objsalesReciptGroupLineadd.ItemGroupRef.ListID.SetValue(salesReciptGroupadd.ItemGroupRef.ListID);

          // Dictionary.Add throws on a duplicate key, so this check stops a repeated group ListID
          // from failing. For example, two groups that reference one ListID leave a single entry.
          // The value is always "ITEM", for group and plain item ids alike.
          if (!lstfailurelistid.ContainsKey(salesReciptGroupadd.ItemGroupRef.ListID))
          {
            lstfailurelistid.Add(salesReciptGroupadd.ItemGroupRef.ListID, "ITEM");
          }
        }
      }

      // Quantity is set on a group line only when it is not 0, which is what an omitted
      // quantity reads as. Other optional fields here are only set when present.
      if (salesReciptGroupadd.Quantity != 0)
      {
        objsalesReciptGroupLineadd.Quantity.SetValue(
          UtilityFunctions.ToDouble(salesReciptGroupadd.Quantity));
      }

      if (!string.IsNullOrWhiteSpace(salesReciptGroupadd.UnitOfMeasure))
      {

        // UnitOfMeasure has already been tested as a non-blank string, so Convert.ToString passes
        // the same text through.
        objsalesReciptGroupLineadd.UnitOfMeasure.SetValue(
          Convert.ToString(salesReciptGroupadd.UnitOfMeasure));

      }

      // Site and site-location refs follow the item-ref pattern: null objects are skipped and
      // FullName and ListID are each set on their own. Their ListIDs are not added to the
      // dictionary.
      if (salesReciptGroupadd.InventorySiteRef != null)
      {

        if (!string.IsNullOrWhiteSpace(salesReciptGroupadd.InventorySiteRef.FullName))
        {
          objsalesReciptGroupLineadd.InventorySiteRef.FullName.SetValue(salesReciptGroupadd.InventorySiteRef.FullName);
        }

        if (!string.IsNullOrWhiteSpace(salesReciptGroupadd.InventorySiteRef.ListID))
        {
          objsalesReciptGroupLineadd.InventorySiteRef.ListID.SetValue(salesReciptGroupadd.InventorySiteRef.ListID);
        }
      }

      if (salesReciptGroupadd.InventorySiteLocationRef != null)
      {

        if (!string.IsNullOrWhiteSpace(salesReciptGroupadd.InventorySiteLocationRef.FullName))
        {
          objsalesReciptGroupLineadd.InventorySiteLocationRef.FullName.SetValue(
            salesReciptGroupadd.InventorySiteLocationRef.FullName);
        }

        if (!string.IsNullOrWhiteSpace(salesReciptGroupadd.InventorySiteLocationRef.ListID))
        {
          objsalesReciptGroupLineadd.InventorySiteLocationRef.ListID.SetValue(
            salesReciptGroupadd.InventorySiteLocationRef.ListID);
        }
      }

      // Each input DataExt, in input order, becomes one appended DataExt on the group line with
      // its name and value copied and OwnerID fixed to "0". A null or empty list adds nothing.
      if (salesReciptGroupadd.DataExt != null && salesReciptGroupadd.DataExt.Count > 0)
      {
        foreach (DataExts EachDataExt in salesReciptGroupadd.DataExt)
        {
          IDataExt objDataExt = objsalesReciptGroupLineadd.DataExtList.Append();
          objDataExt.DataExtName.SetValue(EachDataExt.DataExtName);
          objDataExt.DataExtValue.SetValue(EachDataExt.DataExtValue);
          objDataExt.OwnerID.SetValue("0");
        }
      }
      // The returned object is the one reached through the receipt's line list, so any further
      // changes the caller makes land in the same request.
      return objsalesReciptGroupLineadd;
    }

    ///<summary>
    ///It add the LineItem
    ///</summary>
    private ISalesReceiptLineAdd SalesReceiptLineItemAdd(ISalesReceiptAdd objsalesReceipt
      , Dictionary<string, string> lstfailurelistid, SalesReceiptLineAdds salesReciptadd)
    {
      // This is the same append step as the group method, but the new element is used through its
      // plain line member.
      var objlinesalesReciptlineadd = objsalesReceipt.ORSalesReceiptLineAddList.Append();

      ISalesReceiptLineAdd objsalesReciptLineadd = objlinesalesReciptlineadd.SalesReceiptLineAdd;

      if (salesReciptadd.ItemRef != null)
      {
        if (!string.IsNullOrWhiteSpace(salesReciptadd.ItemRef.FullName))
        {
          objsalesReciptLineadd.ItemRef.FullName.SetValue(salesReciptadd.ItemRef.FullName);
        }

        if (!string.IsNullOrWhiteSpace(salesReciptadd.ItemRef.ListID))
        {
          objsalesReciptLineadd.ItemRef.ListID.SetValue(salesReciptadd.ItemRef.ListID);

          // The same duplicate-key guard applies here. Item ListIDs share the dictionary with
          // group ListIDs, so an id already added by a group line is not added again.
          if (!lstfailurelistid.ContainsKey(salesReciptadd.ItemRef.ListID))
          {
            lstfailurelistid.Add(salesReciptadd.ItemRef.ListID, "ITEM");
          }
        }
      }

      if (!string.IsNullOrWhiteSpace(salesReciptadd.Desc))
      {
        // A non-blank Desc is passed through Left with a limit of 4095 before being set, and a
        // whitespace-only description is skipped entirely.
        objsalesReciptLineadd.Desc.SetValue(Left(salesReciptadd.Desc, 4095));
      }

      if (!string.IsNullOrWhiteSpace(salesReciptadd.Quantity))
      {
        // Quantity is set only when text is supplied. An omitted quantity
        // leaves the field unset on the request.
        objsalesReciptLineadd.Quantity.SetValue(
          UtilityFunctions.ToDouble(salesReciptadd.Quantity));
      }

      if (!string.IsNullOrWhiteSpace(salesReciptadd.UnitOfMeasure))
      {

        objsalesReciptLineadd.UnitOfMeasure.SetValue(
          Convert.ToString(salesReciptadd.UnitOfMeasure));

      }

      if (salesReciptadd.ClassRef != null)
      {

        if (!string.IsNullOrWhiteSpace(salesReciptadd.ClassRef.FullName))
        {
          objsalesReciptLineadd.ClassRef.FullName.SetValue(salesReciptadd.ClassRef.FullName);
        }

        if (!string.IsNullOrWhiteSpace(salesReciptadd.ClassRef.ListID))
        {
          objsalesReciptLineadd.ClassRef.ListID.SetValue(salesReciptadd.ClassRef.ListID);
        }

      }

      if (!string.IsNullOrWhiteSpace(salesReciptadd.Amount))
      {
        objsalesReciptLineadd.Amount.SetValue(UtilityFunctions.ToDouble(salesReciptadd.Amount));
      }

      if (salesReciptadd.InventorySiteRef != null)
      {
        if (!string.IsNullOrWhiteSpace(salesReciptadd.InventorySiteRef.FullName))
        {
          objsalesReciptLineadd.InventorySiteRef.FullName.SetValue(salesReciptadd.InventorySiteRef.FullName);
        }

        if (!string.IsNullOrWhiteSpace(salesReciptadd.InventorySiteRef.ListID))
        {
          objsalesReciptLineadd.InventorySiteRef.ListID.SetValue(salesReciptadd.InventorySiteRef.ListID);
        }
      }
      // The site location is handled independently of the site ref above, so either can be set
      // without the other.
      if (salesReciptadd.InventorySiteLocationRef != null)
      {

        if (!string.IsNullOrWhiteSpace(salesReciptadd.InventorySiteLocationRef.FullName))
        {
          objsalesReciptLineadd.InventorySiteLocationRef.FullName.SetValue(
            salesReciptadd.InventorySiteLocationRef.FullName);
        }

        if (!string.IsNullOrWhiteSpace(salesReciptadd.InventorySiteLocationRef.ListID))
        {
          objsalesReciptLineadd.InventorySiteLocationRef.ListID.SetValue(
            salesReciptadd.InventorySiteLocationRef.ListID);
        }
      }

      // The price level is written under the ORRatePriceLevel member, and this method sets no
      // rate.
      if (salesReciptadd.PriceLevelRef != null)
      {

        if (!string.IsNullOrWhiteSpace(salesReciptadd.PriceLevelRef.FullName))
        {
          objsalesReciptLineadd.ORRatePriceLevel.PriceLevelRef.FullName.SetValue(salesReciptadd.PriceLevelRef.FullName);
        }

        if (!string.IsNullOrWhiteSpace(salesReciptadd.PriceLevelRef.ListID))
        {
          objsalesReciptLineadd.ORRatePriceLevel.PriceLevelRef.ListID.SetValue(salesReciptadd.PriceLevelRef.ListID);
        }

      }

      // Serial and lot numbers both sit under the single ORSerialLotNumber member, and each is set
      // only when its text is non-blank.
      if (!string.IsNullOrWhiteSpace(salesReciptadd.SerialNumber))
      {
        objsalesReciptLineadd.ORSerialLotNumber.SerialNumber.SetValue(salesReciptadd.SerialNumber);
      }

      if (!string.IsNullOrWhiteSpace(salesReciptadd.LotNumber))
      {
        objsalesReciptLineadd.ORSerialLotNumber.LotNumber.SetValue(salesReciptadd.LotNumber);
      }

      // SalesTaxCodeRef, like the other refs, writes each of FullName and ListID only when it is
      // non-blank, and a null ref is skipped.
      if (salesReciptadd.SalesTaxCodeRef != null)
      {

        if (!string.IsNullOrWhiteSpace(salesReciptadd.SalesTaxCodeRef.FullName))
        {
          objsalesReciptLineadd.SalesTaxCodeRef.FullName.SetValue(
            salesReciptadd.SalesTaxCodeRef.FullName);
        }

        if (!string.IsNullOrWhiteSpace(salesReciptadd.SalesTaxCodeRef.ListID))
        {
          objsalesReciptLineadd.SalesTaxCodeRef.ListID.SetValue(
            salesReciptadd.SalesTaxCodeRef.ListID);
        }

      }

      // OverrideItemAccountRef uses the same null and blank checks, and its ListID is not recorded
      // in the dictionary.
      if (salesReciptadd.OverrideItemAccountRef != null)
      {
        if (!string.IsNullOrWhiteSpace(salesReciptadd.OverrideItemAccountRef.FullName))
        {
          objsalesReciptLineadd.OverrideItemAccountRef.FullName.SetValue(
            salesReciptadd.OverrideItemAccountRef.FullName);
        }

        if (!string.IsNullOrWhiteSpace(salesReciptadd.OverrideItemAccountRef.ListID))
        {
          objsalesReciptLineadd.OverrideItemAccountRef.ListID.SetValue(
            salesReciptadd.OverrideItemAccountRef.ListID);
        }

      }

      if (!string.IsNullOrWhiteSpace(salesReciptadd.Other1))
      {
        // Other1 and Other2 each go through Left with a limit of 29 and are skipped when blank.
        objsalesReciptLineadd.Other1.SetValue(Left(salesReciptadd.Other1,29));
      }
      if (!string.IsNullOrWhiteSpace(salesReciptadd.Other2))
      {
        objsalesReciptLineadd.Other2.SetValue(Left(salesReciptadd.Other2,29));
      }

      // DataExt entries are copied exactly as on group lines: one appended entry per input item,
      // with OwnerID fixed to "0".
      if (salesReciptadd.DataExt != null && salesReciptadd.DataExt.Count > 0)
      {
        foreach (DataExts EachDataExt in salesReciptadd.DataExt)
        {
          IDataExt objDataExt = objsalesReciptLineadd.DataExtList.Append();
          objDataExt.DataExtName.SetValue(EachDataExt.DataExtName);
          objDataExt.DataExtValue.SetValue(EachDataExt.DataExtValue);
          objDataExt.OwnerID.SetValue("0");
        }
      }
      // The returned line is already part of objsalesReceipt, so the caller can keep filling it in
      // place.
      return objsalesReciptLineadd;
    }
  }
}
