/*
 * Plain data holders describing a sales order to add and the request that wraps it. No member
 * carries logic. Every property is an auto-property with no initializer, so reference-typed
 * members start null and the two bool flags start false until a caller assigns them.
 */
using System.Web;

namespace UnifyDTO.Request
{
    public class SalesOrderAdd
    {
        public UnifyDTO.Request.CustomerRef CustomerRef { get; set; }
        public UnifyDTO.Request.ClassRef ClassRef { get; set; }
        public UnifyDTO.Request.TemplateRef TemplateRef { get; set; }
        /// <summary>
        /// TxnDate, DueDate and ShipDate are plain strings, so this class imposes no date format or
        /// check.
        /// </summary>
        public string TxnDate { get; set; }
        public string RefNumber { get; set; }
        public UnifyDTO.Request.BillAddress BillAddress { get; set; }
        public UnifyDTO.Request.ShipAddress ShipAddress { get; set; }
        public string PONumber { get; set; }
        public UnifyDTO.Request.TermsRef TermsRef { get; set; }
        public string DueDate { get; set; }
        public UnifyDTO.Request.SalesRepRef SalesRepRef { get; set; }
        public string FOB { get; set; }
        public string ShipDate { get; set; }
        public UnifyDTO.Request.ShipMethodRef ShipMethodRef { get; set; }
        public UnifyDTO.Request.ItemSalesTaxRef ItemSalesTaxRef { get; set; }
        public string IsManuallyClosed { get; set; }
        public string Memo { get; set; }
        public UnifyDTO.Request.CustomerMsgRef CustomerMsgRef { get; set; }
        public bool IsToBePrinted { get; set; }
        public bool IsToBeEmailed { get; set; }
        public UnifyDTO.Request.CustomerSalesTaxCodeRef CustomerSalesTaxCodeRef { get; set; }
        public string Other { get; set; }
        public string ExchangeRate { get; set; }
        public string ExternalGUID { get; set; }
        /// <summary>
        /// Item lines and grouped lines are kept in two separate lists, and each stays null until a
        /// caller supplies one, so enumerating code must handle null.
        /// </summary>
        public System.Collections.Generic.List<SalesOrderLineAdds> SalesOrderLineAdd { get; set; }
        public System.Collections.Generic.List<SalesOrderLineGroupAdds> SalesOrderLineGroupAdd { get; set; }
        public string DefMacro { get; set; }
    }
    /// <summary>
    /// Wraps one order together with IncludeRetElement. Unlike the receipt request wrapper, it does
    /// not create its inner order, so SalesOrderAdd reads null until set.
    /// </summary>
    public class SalesOrderAddRq
    {
        public SalesOrderAdd SalesOrderAdd { get; set; }
        public string IncludeRetElement { get; set; }
    }
}
