/*
 * Defines the line types used when adding bills, checks and credit memos, plus the credit-memo
 * request itself. ExpenseLineAdds is a plain class whose constructor fills every member. The
 * credit-memo classes carry XML mapping attributes and have no constructors, so their members stay
 * null until set. CreditMemoAddRq wraps one CreditMemoAdd, which holds customer, account, address
 * and shipping fields and two lists of lines: single item lines and item-group lines.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnifyDTO.Common;
namespace UnifyDTO.Request
{
    /// <summary>
    /// One expense line whose account, customer, class and sales rep are given as ObjectRef values;
    /// Amount is text, so any number formatting is left to whoever fills it.
    /// </summary>
    public class ExpenseLineAdds
    {
        /// <summary>
        /// Every member is set, references to new empty ObjectRef and DataExts instances and
        /// strings to empty text, so consumers can read nested fields without null checks.
        /// </summary>
        public ExpenseLineAdds()
        {
            AccountRef = new ObjectRef();
            Amount = "";
            Memo = "";
            ClassRef = new ObjectRef();
            CustomerRef = new ObjectRef();
            BillableStatus = "";
            SalesRepRef = new ObjectRef();
            DataExt = new DataExts();
            defMacro = "";
        }
        public ObjectRef AccountRef { get; set; }
        public string Amount { get; set; }
        public string Memo { get; set; }
        public ObjectRef CustomerRef { get; set; }
        public ObjectRef ClassRef { get; set; }
        public string BillableStatus { get; set; }
        public ObjectRef SalesRepRef { get; set; }
        public DataExts DataExt { get; set; }
        /// <summary>
        /// A plain property here; in the XML-mapped classes the same value is marked as a defMacro
        /// attribute.
        /// </summary>
        public string defMacro { get; set; }
    }


    /// <summary>
    /// One credit-memo line. Quantity, Rate, RatePercent and Amount are strings, so values pass
    /// through unparsed; no member is initialized, so XmlSerializer writes only the members a
    /// caller sets.
    /// </summary>
    [XmlRoot(ElementName = "CreditMemoLineAdd")]
    public class CreditMemoLineAdds
    {
        [XmlElement(ElementName = "ItemRef")]
        public ItemRef ItemRef { get; set; }
        [XmlElement(ElementName = "Desc")]
        public string Desc { get; set; }
        [XmlElement(ElementName = "Quantity")]
        public string Quantity { get; set; }
        [XmlElement(ElementName = "UnitOfMeasure")]
        public string UnitOfMeasure { get; set; }
        [XmlElement(ElementName = "Rate")]
        public string Rate { get; set; }
        [XmlElement(ElementName = "RatePercent")]
        public string RatePercent { get; set; }
        [XmlElement(ElementName = "PriceLevelRef")]
        public PriceLevelRef PriceLevelRef { get; set; }
        [XmlElement(ElementName = "ClassRef")]
        public ClassRef ClassRef { get; set; }
        [XmlElement(ElementName = "Amount")]
        public string Amount { get; set; }
        [XmlElement(ElementName = "InventorySiteRef")]
        public InventorySiteRef InventorySiteRef { get; set; }
        [XmlElement(ElementName = "InventorySiteLocationRef")]
        public InventorySiteLocationRef InventorySiteLocationRef { get; set; }
        [XmlElement(ElementName = "SerialNumber")]
        public string SerialNumber { get; set; }
        [XmlElement(ElementName = "LotNumber")]
        public string LotNumber { get; set; }
        [XmlElement(ElementName = "ServiceDate")]
        public string ServiceDate { get; set; }
        [XmlElement(ElementName = "SalesTaxCodeRef")]
        public SalesTaxCodeRef SalesTaxCodeRef { get; set; }
        [XmlElement(ElementName = "OverrideItemAccountRef")]
        public OverrideItemAccountRef OverrideItemAccountRef { get; set; }
        [XmlElement(ElementName = "Other1")]
        public string Other1 { get; set; }
        [XmlElement(ElementName = "Other2")]
        public string Other2 { get; set; }
        [XmlElement(ElementName = "CreditCardTxnInfo")]
        public CreditCardTxnInfo CreditCardTxnInfo { get; set; }
        /// <summary>
        /// Uses the same DataExts type as the expense, item and item-group line classes.
        /// </summary>
        [XmlElement(ElementName = "DataExt")]
        public DataExts DataExt { get; set; }
        /// <summary>
        /// Written as a defMacro attribute on the line's element, not as a child element.
        /// </summary>
        [XmlAttribute(AttributeName = "defMacro")]
        public string DefMacro { get; set; }
    }


    /// <summary>
    /// A credit-memo line that adds an item group by reference with quantity, unit and site; unlike
    /// CreditMemoLineAdds it has no defMacro attribute.
    /// </summary>
    [XmlRoot(ElementName = "CreditMemoLineGroupAdd")]
    public class CreditMemoLineGroupAdds
    {
        [XmlElement(ElementName = "ItemGroupRef")]
        public ItemGroupRef ItemGroupRef { get; set; }
        [XmlElement(ElementName = "Quantity")]
        public string Quantity { get; set; }
        [XmlElement(ElementName = "UnitOfMeasure")]
        public string UnitOfMeasure { get; set; }
        [XmlElement(ElementName = "InventorySiteRef")]
        public InventorySiteRef InventorySiteRef { get; set; }
        [XmlElement(ElementName = "InventorySiteLocationRef")]
        public InventorySiteLocationRef InventorySiteLocationRef { get; set; }
        [XmlElement(ElementName = "DataExt")]
        public DataExts DataExt { get; set; }
    }

    /// <summary>
    /// Same ListID and FullName pair as AccountRef, under the ARAccountRef element name.
    /// </summary>
    [XmlRoot(ElementName = "ARAccountRef")]
    public class ARAccountRef
    {
        [XmlElement(ElementName = "ListID")]
        public string ListID { get; set; }
        [XmlElement(ElementName = "FullName")]
        public string FullName { get; set; }
    }

    /// <summary>
    /// No constructor, so both line lists start null and must be created before lines are added.
    /// </summary>
    [XmlRoot(ElementName = "CreditMemoAdd")]
    public class CreditMemoAdd
    {
        [XmlElement(ElementName = "CustomerRef")]
        public CustomerRef CustomerRef { get; set; }
        [XmlElement(ElementName = "ClassRef")]
        public ClassRef ClassRef { get; set; }
        [XmlElement(ElementName = "ARAccountRef")]
        public ARAccountRef ARAccountRef { get; set; }
        [XmlElement(ElementName = "TemplateRef")]
        public TemplateRef TemplateRef { get; set; }
        [XmlElement(ElementName = "TxnDate")]
        public string TxnDate { get; set; }
        [XmlElement(ElementName = "RefNumber")]
        public string RefNumber { get; set; }
        [XmlElement(ElementName = "BillAddress")]
        public BillAddress BillAddress { get; set; }
        [XmlElement(ElementName = "ShipAddress")]
        public ShipAddress ShipAddress { get; set; }
        [XmlElement(ElementName = "IsPending")]
        public string IsPending { get; set; }
        [XmlElement(ElementName = "PONumber")]
        public string PONumber { get; set; }
        [XmlElement(ElementName = "TermsRef")]
        public TermsRef TermsRef { get; set; }
        [XmlElement(ElementName = "DueDate")]
        public string DueDate { get; set; }
        [XmlElement(ElementName = "SalesRepRef")]
        public SalesRepRef SalesRepRef { get; set; }
        [XmlElement(ElementName = "FOB")]
        public string FOB { get; set; }
        [XmlElement(ElementName = "ShipDate")]
        public string ShipDate { get; set; }
        [XmlElement(ElementName = "ShipMethodRef")]
        public ShipMethodRef ShipMethodRef { get; set; }
        [XmlElement(ElementName = "ItemSalesTaxRef")]
        public ItemSalesTaxRef ItemSalesTaxRef { get; set; }
        [XmlElement(ElementName = "Memo")]
        public string Memo { get; set; }
        [XmlElement(ElementName = "CustomerMsgRef")]
        public CustomerMsgRef CustomerMsgRef { get; set; }
        [XmlElement(ElementName = "IsToBePrinted")]
        public string IsToBePrinted { get; set; }
        [XmlElement(ElementName = "IsToBeEmailed")]
        public string IsToBeEmailed { get; set; }
        [XmlElement(ElementName = "CustomerSalesTaxCodeRef")]
        public CustomerSalesTaxCodeRef CustomerSalesTaxCodeRef { get; set; }
        [XmlElement(ElementName = "Other")]
        public string Other { get; set; }
        [XmlElement(ElementName = "ExchangeRate")]
        public string ExchangeRate { get; set; }
        [XmlElement(ElementName = "ExternalGUID")]
        public string ExternalGUID { get; set; }
        /// <summary>
        /// These two lists have no XmlElement attribute, so XmlSerializer writes each one as a
        /// wrapper element named after the property, holding one child per entry, rather than
        /// repeating the entries inline.
        /// </summary>
        public List<CreditMemoLineAdds> CreditMemoLineAdd { get; set; }
        public List<CreditMemoLineGroupAdds> CreditMemoLineGroupAdd { get; set; }
        /// <summary>
        /// Serialized as an attribute of the CreditMemoAdd element.
        /// </summary>
        [XmlAttribute(AttributeName = "defMacro")]
        public string DefMacro { get; set; }
        [XmlElement(ElementName = "TxnCheckDate")]
        public string TxnCheckDate { get; set; }
    }

    /// <summary>
    /// Pairs one CreditMemoAdd with an IncludeRetElement string; both start null.
    /// </summary>
    [XmlRoot(ElementName = "CreditMemoAddRq")]
    public class CreditMemoAddRq
    {
        [XmlElement(ElementName = "CreditMemoAdd")]
        public CreditMemoAdd CreditMemoAdd { get; set; }
        [XmlElement(ElementName = "IncludeRetElement")]
        public string IncludeRetElement { get; set; }
    }
}
