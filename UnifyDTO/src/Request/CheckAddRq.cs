/*
 * Describes a check-add request as XML-mapped classes: CheckAddRq wraps one CheckAdd, which nests
 * references, an address, a transaction link and one line of each kind. Each element name in the
 * attributes equals its property name, and defMacro and useMacro are written as XML attributes
 * rather than elements. No class here has a constructor, so members start null, and XmlSerializer
 * leaves null reference members out of the output.
 */
using System.Xml.Serialization;
using UnifyDTO.Common;

namespace UnifyDTO.Request
{
    /// <summary>
    /// An XmlRoot name takes effect only when the class is serialized as the document root; nested
    /// inside CheckAdd, the element name comes from the property's XmlElement attribute.
    /// </summary>
    [XmlRoot(ElementName = "Address")]
    public class Address
    {
        [XmlElement(ElementName = "Addr1")]
        public string Addr1 { get; set; }
        [XmlElement(ElementName = "Addr2")]
        public string Addr2 { get; set; }
        [XmlElement(ElementName = "Addr3")]
        public string Addr3 { get; set; }
        [XmlElement(ElementName = "Addr4")]
        public string Addr4 { get; set; }
        [XmlElement(ElementName = "Addr5")]
        public string Addr5 { get; set; }
        [XmlElement(ElementName = "City")]
        public string City { get; set; }
        [XmlElement(ElementName = "State")]
        public string State { get; set; }
        [XmlElement(ElementName = "PostalCode")]
        public string PostalCode { get; set; }
        [XmlElement(ElementName = "Country")]
        public string Country { get; set; }
        [XmlElement(ElementName = "Note")]
        public string Note { get; set; }
    }

    /// <summary>
    /// Written as one TxnID element: Text becomes its inner text and UseMacro its useMacro
    /// attribute, which is omitted while null.
    /// </summary>
    [XmlRoot(ElementName = "TxnID")]
    public class TxnID
    {
        [XmlAttribute(AttributeName = "useMacro")]
        public string UseMacro { get; set; }
        [XmlText]
        public string Text { get; set; }
    }

    [XmlRoot(ElementName = "ApplyCheckToTxnAdd")]
    public class ApplyCheckToTxnAdd
    {
        [XmlElement(ElementName = "TxnID")]
        public TxnID TxnID { get; set; }
        [XmlElement(ElementName = "Amount")]
        public string Amount { get; set; }
    }

    [XmlRoot(ElementName = "PayeeEntityRef")]
    public class PayeeEntityRef
    {
        [XmlElement(ElementName = "ListID")]
        public string ListID { get; set; }
        [XmlElement(ElementName = "FullName")]
        public string FullName { get; set; }
    }

    /// <summary>
    /// Same shape as PayeeEntityRef, two optional strings ListID and FullName, differing only in
    /// the root element name.
    /// </summary>
    [XmlRoot(ElementName = "AccountRef")]
    public class AccountRef
    {
        [XmlElement(ElementName = "ListID")]
        public string ListID { get; set; }
        [XmlElement(ElementName = "FullName")]
        public string FullName { get; set; }
    }

    [XmlRoot(ElementName = "CheckAdd")]
    public class CheckAdd
    {
        [XmlElement(ElementName = "AccountRef")]
        public AccountRef AccountRef { get; set; }
        [XmlElement(ElementName = "PayeeEntityRef")]
        public PayeeEntityRef PayeeEntityRef { get; set; }
        [XmlElement(ElementName = "RefNumber")]
        public string RefNumber { get; set; }
        [XmlElement(ElementName = "TxnDate")]
        public string TxnDate { get; set; }
        [XmlElement(ElementName = "Memo")]
        public string Memo { get; set; }
        [XmlElement(ElementName = "Address")]
        public Address Address { get; set; }
        [XmlElement(ElementName = "IsToBePrinted")]
        public string IsToBePrinted { get; set; }
        [XmlElement(ElementName = "ExchangeRate")]
        public string ExchangeRate { get; set; }
        [XmlElement(ElementName = "ExternalGUID")]
        public string ExternalGUID { get; set; }
        /// <summary>
        /// CheckAdd holds single instances here, not lists, so one check carries at most one
        /// applied transaction and one line of each kind.
        /// </summary>
        [XmlElement(ElementName = "ApplyCheckToTxnAdd")]
        public ApplyCheckToTxnAdd ApplyCheckToTxnAdd { get; set; }
        /// <summary>
        /// ExpenseLineAdds has no XML attributes, so its members are written under their property
        /// names; its constructor fills every member, so once this is set, all of its children are
        /// emitted, empty ones included.
        /// </summary>
        [XmlElement(ElementName = "ExpenseLineAdd")]
        public ExpenseLineAdds ExpenseLineAdd { get; set; }
        [XmlElement(ElementName = "ItemLineAdd")]
        public ItemLineAdds ItemLineAdd { get; set; }
        [XmlElement(ElementName = "ItemGroupLineAdd")]
        public ItemGroupLineAdds ItemGroupLineAdd { get; set; }
        [XmlAttribute(AttributeName = "defMacro")]
        public string DefMacro { get; set; }
    }

    [XmlRoot(ElementName = "CheckAddRq")]
    public class CheckAddRq
    {
        [XmlElement(ElementName = "CheckAdd")]
        public CheckAdd CheckAdd { get; set; }
        [XmlElement(ElementName = "IncludeRetElement")]
        public string IncludeRetElement { get; set; }
    }
}
