using Interop.QBFC16;
using System;
using System.Collections.Generic;
using UnifyDTO;
using UnifyDTO.Request;

namespace UnifyAccounting
{
    internal partial class QBCommon : IAccounting
    {
        #region InvoiceGroupLineItemAdd

        /// <summary>
        /// This function is for Invoice LineItemGroup Add
        /// </summary>
        /// <param name="objInvoice"></param>
        /// <param name="lstfailurelistid"></param>
        /// <param name="invoiceGroupadd"></param>
        /// <returns></returns>
        private static IInvoiceLineGroupAdd InvoiceGroupLineItemAdd(IInvoiceAdd objInvoice, Dictionary<string, string> lstfailurelistid
            , InvoiceLineGroupAdds invoiceGroupadd)
        {
            // Each call appends one new entry to the invoice's line list, so the order in which
            // callers invoke this method and InvoiceLineItemAdd is the order in which lines are
            // added.
            IInvoiceLineGroupAdd itemGroup = objInvoice.ORInvoiceLineAddList.Append().InvoiceLineGroupAdd;

            //Required only group line items
            if (invoiceGroupadd.ItemGroupRef != null)
            {
                if (!string.IsNullOrWhiteSpace(invoiceGroupadd.ItemGroupRef.FullName))
                {
                    // FullName and ListID are each set independently, so a reference may carry
                    // one, both or neither. A reference object with both values blank sets
                    // nothing.
                    itemGroup.ItemGroupRef.FullName.SetValue(invoiceGroupadd.ItemGroupRef.FullName); //FullName
                }

                if (!string.IsNullOrWhiteSpace(invoiceGroupadd.ItemGroupRef.ListID))
                {
                    itemGroup.ItemGroupRef.ListID.SetValue(invoiceGroupadd.ItemGroupRef.ListID); //ListID

                    //Added in the failure id list for checking if the id existes in error message
                    if (!lstfailurelistid.ContainsKey(invoiceGroupadd.ItemGroupRef.ListID))
                    {
                        // The same item group can appear on several lines, so the key is checked
                        // first because Dictionary.Add throws on a duplicate key. The ListID is
                        // kept so that a failed request's error text can be matched back to an
                        // item.
                        lstfailurelistid.Add(invoiceGroupadd.ItemGroupRef.ListID, "ITEM");
                    }
                }
            }

            //requird only for group line items
            if (!string.IsNullOrWhiteSpace(invoiceGroupadd.Quantity))
            {
                // The group quantity is converted from a string. Whitespace-only input is treated
                // as absent, not as zero.
                itemGroup.Quantity.SetValue(UtilityFunctions.ToDouble(invoiceGroupadd.Quantity));  //InvoiceLineAdd.Quantity ->Type:(numeric), length(13,5)
            }

            //required only for group line items
            if (!string.IsNullOrWhiteSpace(invoiceGroupadd.UnitOfMeasure))
            {
                itemGroup.UnitOfMeasure.SetValue(invoiceGroupadd.UnitOfMeasure);  //InvoiceLineAdd.UnitOfMeasure ->Type:(string), length(31)
            }

            //Required only for group line items
            if (invoiceGroupadd.InventorySiteRef != null)
            {
                if (!string.IsNullOrWhiteSpace(invoiceGroupadd.InventorySiteRef.FullName))
                {
                    itemGroup.InventorySiteRef.FullName.SetValue(invoiceGroupadd.InventorySiteRef.FullName);
                }

                if (!string.IsNullOrWhiteSpace(invoiceGroupadd.InventorySiteRef.ListID))
                {
                    itemGroup.InventorySiteRef.ListID.SetValue(invoiceGroupadd.InventorySiteRef.ListID);
                }
            }

            //Required only for group line items
            if (invoiceGroupadd.InventorySiteLocationRef != null)
            {
                if (!string.IsNullOrWhiteSpace(invoiceGroupadd.InventorySiteLocationRef.FullName))
                {
                    itemGroup.InventorySiteLocationRef.FullName.SetValue(invoiceGroupadd.InventorySiteLocationRef.FullName);
                }

                if (!string.IsNullOrWhiteSpace(invoiceGroupadd.InventorySiteLocationRef.ListID))
                {
                    itemGroup.InventorySiteLocationRef.ListID.SetValue(invoiceGroupadd.InventorySiteLocationRef.ListID);
                }
            }

            // A null or empty DataExt list adds no custom fields to the group line.
            if (invoiceGroupadd.DataExt != null && invoiceGroupadd.DataExt.Count > 0)
            {
                foreach (DataExts itemDataext in invoiceGroupadd.DataExt)
                {
                    // Each DataExts entry becomes its own custom-field entry on this group line,
                    // in list order.
                    IDataExt invdataext = itemGroup.DataExtList.Append();
                    invdataext.DataExtName.SetValue(itemDataext.DataExtName);
                    invdataext.DataExtValue.SetValue(itemDataext.DataExtValue);
                    // Every custom field on group lines gets the same owner ID, matching what
                    // InvoiceLineItemAdd sets.
                    invdataext.OwnerID.SetValue("0");
                }
            }
            // The group line is returned so the caller can keep working with the entry that was
            // just appended.
            return itemGroup;
        }
        #endregion

        #region LineItemAdd

        /// <summary>
        /// LineItemAdd
        /// </summary>
        /// <param name="objInvoice"></param>
        /// <param name="lstfailurelistid"></param>
        /// <param name="invoiceadd"></param>
        /// <returns></returns>
        private IInvoiceLineAdd InvoiceLineItemAdd(IInvoiceAdd objInvoice, Dictionary<string, string> lstfailurelistid
             , InvoiceLineAdds invoiceadd)
        {
            IInvoiceLineAdd invlineitem = objInvoice.ORInvoiceLineAddList.Append().InvoiceLineAdd;

            //Required only for item line add
            if (invoiceadd.ItemRef != null)
            {
                if (!string.IsNullOrWhiteSpace(invoiceadd.ItemRef.FullName))
                {
                    invlineitem.ItemRef.FullName.SetValue(invoiceadd.ItemRef.FullName); //FullName
                }

                if (!string.IsNullOrWhiteSpace(invoiceadd.ItemRef.ListID))
                {
                    invlineitem.ItemRef.ListID.SetValue(invoiceadd.ItemRef.ListID); //ListID

                    //Added in the failure id list for checking if the id existes in error message
                    if (!lstfailurelistid.ContainsKey(invoiceadd.ItemRef.ListID))
                    {
                        // Items often repeat across lines, and Dictionary.Add throws on a
                        // duplicate key, so an existing ListID is left as it is. Only item ListIDs
                        // are recorded here; class, site, tax code and account IDs are not.
                        lstfailurelistid.Add(invoiceadd.ItemRef.ListID, "ITEM");
                    }
                }
            }

            //Required only for items and is only used for printing 
            if (!string.IsNullOrWhiteSpace(invoiceadd.Desc))
            {
                // Left bounds the text to the 4095-character field size. For example, a
                // 5000-character description is sent as its first 4095 characters.
                invlineitem.Desc.SetValue(Left(invoiceadd.Desc, 4095)); // InvoiceLineAdd.Desc ->Type:(string 32bit), length(4095)
            }

            //Required only for items and not for any other accounts
            if (!string.IsNullOrWhiteSpace(invoiceadd.Quantity))
            {

                invlineitem.Quantity.SetValue(UtilityFunctions.ToDouble(invoiceadd.Quantity));  //InvoiceLineAdd.Quantity ->Type:(numeric), length(13,5)
            }

            //Required only for items and not for any other accounts
            if (!string.IsNullOrWhiteSpace(invoiceadd.UnitOfMeasure))
            {
                invlineitem.UnitOfMeasure.SetValue(invoiceadd.UnitOfMeasure);  //InvoiceLineAdd.UnitOfMeasure ->Type:(string), length(31)
            }

            if (invoiceadd.ClassRef != null)
            {
                if (!string.IsNullOrWhiteSpace(invoiceadd.ClassRef.FullName))
                {
                    invlineitem.ClassRef.FullName.SetValue(invoiceadd.ClassRef.FullName); //FullName
                }

                if (!string.IsNullOrWhiteSpace(invoiceadd.ClassRef.ListID))
                {
                    invlineitem.ClassRef.ListID.SetValue(invoiceadd.ClassRef.ListID); //ListID
                }
            }

            //Required only for items and not for any other accounts
            if (!string.IsNullOrWhiteSpace(invoiceadd.Amount))
            {
                // Amount arrives as a string and is converted with the same helper as Quantity.
                // Blank input leaves the field unset.
                invlineitem.Amount.SetValue(UtilityFunctions.ToDouble(invoiceadd.Amount)); //InvoiceLineAdd.Amount ->Type:(decimal), length(MAX_MONEY_SIZE)
            }

            //Required only for items and not for any other accounts
            if (invoiceadd.InventorySiteRef != null)
            {
                if (!string.IsNullOrWhiteSpace(invoiceadd.InventorySiteRef.FullName))
                {
                    invlineitem.InventorySiteRef.FullName.SetValue(invoiceadd.InventorySiteRef.FullName);
                }

                if (!string.IsNullOrWhiteSpace(invoiceadd.InventorySiteRef.ListID))
                {
                    invlineitem.InventorySiteRef.ListID.SetValue(invoiceadd.InventorySiteRef.ListID);
                }
            }

            //Required only for items and not for any other accounts
            if (invoiceadd.InventorySiteLocationRef != null)
            {
                if (!string.IsNullOrWhiteSpace(invoiceadd.InventorySiteLocationRef.FullName))
                {
                    invlineitem.InventorySiteLocationRef.FullName.SetValue(invoiceadd.InventorySiteLocationRef.FullName);
                }

                if (!string.IsNullOrWhiteSpace(invoiceadd.InventorySiteLocationRef.ListID))
                {
                    invlineitem.InventorySiteLocationRef.ListID.SetValue(invoiceadd.InventorySiteLocationRef.ListID);
                }
            }

            //Optional only for item lines and not for any other accounts
            if (invoiceadd.PriceLevelRef != null)
            {
                if (!string.IsNullOrWhiteSpace(invoiceadd.PriceLevelRef.FullName))
                {
                    // The price level goes into the ORRatePriceLevel choice. This method never
                    // sets the rate side of that choice.
                    invlineitem.ORRatePriceLevel.PriceLevelRef.FullName.SetValue(invoiceadd.PriceLevelRef.FullName); //FullName
                }

                if (!string.IsNullOrWhiteSpace(invoiceadd.PriceLevelRef.ListID))
                {
                    invlineitem.ORRatePriceLevel.PriceLevelRef.ListID.SetValue(invoiceadd.PriceLevelRef.ListID); //ListID
                }
            }

            //Optional only for item lines and not for any other accounts
            if (!string.IsNullOrWhiteSpace(invoiceadd.SerialNumber))
            {
                // Serial and lot numbers share the ORSerialLotNumber choice. Each is set only when
                // its own input is non-blank.
                invlineitem.ORSerialLotNumber.SerialNumber.SetValue(invoiceadd.SerialNumber);  //InvoiceLineAdd.ORSerialLotNumber.SerialNumber ->Type:(string), length(4095)
            }

            //Optional only for item lines and not for any other accounts
            if (!string.IsNullOrWhiteSpace(invoiceadd.LotNumber))
            {
                invlineitem.ORSerialLotNumber.LotNumber.SetValue(invoiceadd.LotNumber);  //InvoiceLineAdd.ORSerialLotNumber.LotNumber ->Type:(string), length(40)
            }

            //OPTIONAL SO Added safe
            if (invoiceadd.SalesTaxCodeRef != null)
            {
                if (!string.IsNullOrWhiteSpace(invoiceadd.SalesTaxCodeRef.FullName))
                {
                    invlineitem.SalesTaxCodeRef.FullName.SetValue(invoiceadd.SalesTaxCodeRef.FullName);
                }

                if (!string.IsNullOrWhiteSpace(invoiceadd.SalesTaxCodeRef.ListID))
                {
                    invlineitem.SalesTaxCodeRef.ListID.SetValue(invoiceadd.SalesTaxCodeRef.ListID);
                }
            }

            //Required when postingAccountRef param not passed and alter the runtime posting account()
            if (invoiceadd.OverrideItemAccountRef != null)
            {
                // Sets the account reference that is sent with this line in place of the item's
                // own account.
                if (!string.IsNullOrWhiteSpace(invoiceadd.OverrideItemAccountRef.FullName))
                {
                    invlineitem.OverrideItemAccountRef.FullName.SetValue(invoiceadd.OverrideItemAccountRef.FullName);
                }

                if (!string.IsNullOrWhiteSpace(invoiceadd.OverrideItemAccountRef.ListID))
                {
                    invlineitem.OverrideItemAccountRef.ListID.SetValue(invoiceadd.OverrideItemAccountRef.ListID);
                }
            }

            if (!string.IsNullOrWhiteSpace(invoiceadd.Other1))
            {
                // Other1 is capped at 29 characters by the same Left helper. Blank input skips the
                // field rather than sending an empty value.
                invlineitem.Other1.SetValue(Left(invoiceadd.Other1, 29));//Other1
            }

            if (!string.IsNullOrWhiteSpace(invoiceadd.Other2))
            {
                invlineitem.Other2.SetValue(Left(invoiceadd.Other2, 29));//Other 2
            }

            // A null or empty DataExt list adds no custom fields to the line.
            if (invoiceadd.DataExt != null && invoiceadd.DataExt.Count > 0)
            {
                foreach (DataExts itemDataext in invoiceadd.DataExt)
                {
                    IDataExt invdataext = invlineitem.DataExtList.Append();
                    invdataext.DataExtName.SetValue(itemDataext.DataExtName);
                    invdataext.DataExtValue.SetValue(itemDataext.DataExtValue);
                    // Uses the same owner ID as the group-line custom fields.
                    invdataext.OwnerID.SetValue("0");
                }
            }
            // The line is returned so the caller can keep working with the entry that was just
            // appended.
            return invlineitem;
        }
        #endregion
    }
}
