/*
 * Models an invoice-add request. InvoiceAddRq owns one InvoiceAdd, which holds header fields and
 * two lists: InvoiceLineAdds for single items and InvoiceLineGroupAdds for item groups. The
 * constructors pre-create the nested objects and lists, so a caller can write fields such as
 * CustomerRef or add lines right after new InvoiceAddRq(). CreditTxnID and SetCredit have no
 * constructors, so their own members start null.
 */
using System.Collections.Generic;
using UnifyDTO.Common;

namespace UnifyDTO.Request
{
    /// <summary>
    /// One invoice line for a single item. The constructor creates every ObjectRef, the LinkToTxn
    /// and the DataExt list, and sets every string to empty.
    /// </summary>
    public class InvoiceLineAdds
    {
        public InvoiceLineAdds()
        {
            this.Desc = "";
            this.Quantity = "";
            this.UnitOfMeasure = "";
            this.Rate = "";
            this.PriceLevelRef = new ObjectRef();
            this.ClassRef = new ObjectRef();
            this.ItemRef = new ObjectRef();
            this.Amount = "";
            this.OptionForPriceRuleConflict = "";
            this.InventorySiteRef = new ObjectRef();
            this.InventorySiteLocationRef = new ObjectRef();
            this.SerialNumber = "";
            this.LotNumber = "";
            this.SalesTaxCodeRef = new ObjectRef();
            this.OverrideItemAccountRef = new ObjectRef();
            this.Other1 = "";
            this.Other2 = "";
            this.LinkToTxn = new LinkToTxn();
            // DataExt starts as an empty list, so extension entries can be appended without
            // creating it first.
            this.DataExt = new List<DataExts>();

            this._defMacro = "";
        }


        public ObjectRef ItemRef { get; set; }
        public string Desc { get; set; }
        public string Quantity { get; set; }
        public string UnitOfMeasure { get; set; }
        public string Rate { get; set; }
        public ObjectRef PriceLevelRef { get; set; }
        public ObjectRef ClassRef { get; set; }
        public string Amount { get; set; }
        public string OptionForPriceRuleConflict { get; set; }
        public ObjectRef InventorySiteRef { get; set; }
        public ObjectRef InventorySiteLocationRef { get; set; }
        public string SerialNumber { get; set; }
        public string LotNumber { get; set; }
        public ObjectRef SalesTaxCodeRef { get; set; }
        public ObjectRef OverrideItemAccountRef { get; set; }
        public string Other1 { get; set; }
        public string Other2 { get; set; }
        public LinkToTxn LinkToTxn { get; set; }
        public List<DataExts> DataExt { get; set; }
        public string _defMacro { get; set; }
        /// <summary>
        /// The constructor does not set this, so it is 0 until assigned. InvoiceLineGroupAdds has
        /// the same property, and because InvoiceAdd keeps single lines and group lines in two
        /// separate lists, this number is the only field here that can relate their order.
        /// </summary>
        public int LineItemSequence { get; set; }
    }

    /// <summary>
    /// An item-group line. It points at the group through ItemGroupRef and carries quantity, unit
    /// and site, but has no rate, amount or description of its own. Its constructor creates every
    /// reference and the DataExt list.
    /// </summary>
    public class InvoiceLineGroupAdds
    {
        public InvoiceLineGroupAdds()
        {
            this.ItemGroupRef = new ObjectRef();
            this.Quantity = "";
            this.UnitOfMeasure = "";
            this.InventorySiteRef = new ObjectRef();
            this.InventorySiteLocationRef = new ObjectRef();
            this.DataExt = new List<DataExts>();

        }

        public ObjectRef ItemGroupRef { get; set; }
        public string Quantity { get; set; }
        public string UnitOfMeasure { get; set; }
        public ObjectRef InventorySiteRef { get; set; }
        public ObjectRef InventorySiteLocationRef { get; set; }
        public List<DataExts> DataExt { get; set; }
        public int LineItemSequence { get; set; }
    }

    /// <summary>
    /// Invoice header. Its constructor creates all ten ObjectRef members, both addresses, SetCredit
    /// and both line lists, and empties every string except TxnDate and ShipDate.
    /// </summary>
    public class InvoiceAdd
    {
        public InvoiceAdd()
        {
            this.CustomerRef = new ObjectRef();
            this.ClassRef = new ObjectRef();
            this.ARAccountRef = new ObjectRef();
            this.TemplateRef = new ObjectRef();
            this.RefNumber = "";
            this.BillAddress = new QBDAddressDTO();
            this.ShipAddress = new ShipAddress();
            this.IsPending = "";
            this.IsFinanceCharge = "";
            this.PONumber = "";
            this.TermsRef = new ObjectRef();
            this.SalesRepRef = new ObjectRef();
            this.FOB = "";
            this.ShipMethodRef = new ObjectRef();
            this.ItemSalesTaxRef = new ObjectRef();
            this.Memo = "";
            this.CustomerMsgRef = new ObjectRef();
            this.IsToBePrinted = "";
            this.IsToBeEmailed = "";
            this.CustomerSalesTaxCodeRef = new ObjectRef();
            this.Other = "";
            this.SetCredit = new SetCredit();
            this.InvoiceLineAdd = new List<InvoiceLineAdds>();
            this.InvoiceLineGroupAdd = new List<InvoiceLineGroupAdds>();

            _defMacro = "";
        }

        public ObjectRef CustomerRef { get; set; }
        public ObjectRef ClassRef { get; set; }
        public ObjectRef ARAccountRef { get; set; }
        public ObjectRef TemplateRef { get; set; }
        /// <summary>
        /// TxnDate is not set by the constructor, so it is null until assigned. ShipDate is the
        /// same.
        /// </summary>
        public string TxnDate { get; set; }
        public string RefNumber { get; set; }
        public QBDAddressDTO BillAddress { get; set; }
        public ShipAddress ShipAddress { get; set; }
        /// <summary>
        /// IsPending, IsFinanceCharge, IsToBePrinted and IsToBeEmailed are strings, not bools, so
        /// they can stay empty instead of being forced to true or false.
        /// </summary>
        public string IsPending { get; set; }
        public string IsFinanceCharge { get; set; }
        public string PONumber { get; set; }
        public ObjectRef TermsRef { get; set; }
        public ObjectRef SalesRepRef { get; set; }
        public string FOB { get; set; }
        public string ShipDate { get; set; }
        public ObjectRef ShipMethodRef { get; set; }
        public ObjectRef ItemSalesTaxRef { get; set; }
        public string Memo { get; set; }
        public ObjectRef CustomerMsgRef { get; set; }
        public string IsToBePrinted { get; set; }
        public string IsToBeEmailed { get; set; }
        public ObjectRef CustomerSalesTaxCodeRef { get; set; }
        public string Other { get; set; }
        /// <summary>
        /// SetCredit is created here, but its CreditTxnID is not, so SetCredit.CreditTxnID is null
        /// on a new invoice.
        /// </summary>
        public SetCredit SetCredit { get; set; }
        /// <summary>
        /// Single-item lines and group lines go in separate lists, and both start empty.
        /// </summary>
        public List<InvoiceLineAdds> InvoiceLineAdd { get; set; }
        public List<InvoiceLineGroupAdds> InvoiceLineGroupAdd { get; set; }
        public string _defMacro { get; set; }

    }

    /// <summary>
    /// Request wrapper. Its constructor creates the InvoiceAdd, so one new InvoiceAddRq() builds
    /// the whole nested graph described above.
    /// </summary>
    public class InvoiceAddRq
    {
        public InvoiceAddRq()
        {
            this.InvoiceAdd = new InvoiceAdd();

        }

        public InvoiceAdd InvoiceAdd { get; set; }
    }

    public class CreditTxnID
    {
        public string UseMacro { get; set; }
        public string Text { get; set; }
    }
    /// <summary>
    /// SetCredit has no constructor, so CreditTxnID starts null and AppliedAmount is a string.
    /// AppliedToTxnAdds for received payments uses this same type.
    /// </summary>
    public class SetCredit
    {
        public CreditTxnID CreditTxnID { get; set; }
        public string AppliedAmount { get; set; }
        public string Override { get; set; }
    }
}
