/*
 * Maps a QBXML envelope for XmlSerializer: QBXML wraps QBXMLMsgsRq, which carries a purchase-order
 * add request element, its PurchaseOrderAddRs response and an onError attribute. The response
 * holds the returned PurchaseOrderRet, an ErrorRecovery block and three status attributes.
 */
namespace UnifyDTO.Request
{
    [System.Xml.Serialization.XmlRoot(ElementName = "PurchaseOrderAddRs")]
    public class PurchaseOrderAddRs
    {

        /// <summary>
        /// The PurchaseOrderRet aggregate that contains the element/value pairs 
        /// in the response.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "PurchaseOrderRet")]
        public PurchaseOrderRet PurchaseOrderRet { get; set; }


        [System.Xml.Serialization.XmlElement(ElementName = "ErrorRecovery")]
        public UnifyDTO.Common.ErrorRecovery ErrorRecovery { get; set; }


        /// <summary>
        /// The status values are read from attributes on the PurchaseOrderAddRs element, not from
        /// child elements, and are kept as raw strings with no parsing.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute(AttributeName = "statusCode")]
        public string StatusCode { get; set; }

        [System.Xml.Serialization.XmlAttribute(AttributeName = "statusSeverity")]
        public string StatusSeverity { get; set; }

        [System.Xml.Serialization.XmlAttribute(AttributeName = "statusMessage")]
        public string StatusMessage { get; set; }
    }

    [System.Xml.Serialization.XmlRoot(ElementName = "QBXMLMsgsRq")]
    public class QBXMLMsgsRq
    {
        [System.Xml.Serialization.XmlElement(ElementName = "PurchaseOrderAddRq")]
        public PurchaseOrderLineAddList PurchaseOrderAddRq { get; set; }

        [System.Xml.Serialization.XmlElement(ElementName = "PurchaseOrderAddRs")]
        public PurchaseOrderAddRs PurchaseOrderAddRs { get; set; }

        /// <summary>
        /// Written as the onError attribute of QBXMLMsgsRq, with the string passed through exactly
        /// as set.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute(AttributeName = "onError")]
        public string OnError { get; set; }
    }
    [System.Xml.Serialization.XmlRoot(ElementName = "QBXML")]
    public class QBXML
    {

        [System.Xml.Serialization.XmlElement(ElementName = "QBXMLMsgsRq")]
        public QBXMLMsgsRq QBXMLMsgsRq { get; set; }
    }
}
