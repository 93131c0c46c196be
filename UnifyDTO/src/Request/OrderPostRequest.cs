/*
 * Describes one order to post. OrderPostRequest carries order identifiers and options together
 * with lists of OrderInventoryItem and OrderCustomer entries, and each customer can carry
 * OrderCustomerMatchingCriteria entries, each with an int Priority. None of these classes has a
 * constructor, so the lists, the dictionary and the strings start null, and numbers and flags
 * start at zero or false. QBDPostRequest collects these requests in TransactionToCreate.
 */
using System;
using System.Collections.Generic;

namespace UnifyDTO.Request
{
    public class OrderPostRequest
    {
        public string OrderID { get; set; }
        public string OrderPostDetail { get; set; }
        public string OrderSyncType { get; set; }
        public string ConsolidateType { get; set; }
        public List<OrderInventoryItem> ItemInventory { get; set; }
        public List<OrderCustomer> CustomerInfo { get; set; }
        public bool IsBuildAssembly { get; set; }
        /// <summary>
        /// SpecificLineItems starts null, so a caller has to create the dictionary before adding
        /// entries. Dictionary.Add throws on a duplicate key.
        /// </summary>
        public Dictionary<string, string> SpecificLineItems { get; set; }
        public string PaymentMethod { get; set; }
        public string VendorName { get; set; }
        /// <summary>
        /// GroupItemAmount is a Double, unlike the string amounts in the other request classes, and
        /// is 0 by default.
        /// </summary>
        public Double GroupItemAmount { get; set; }
        public bool IsPostGroupItemsAsIndividual { get; set; }
    }
    public class OrderInventoryItem
    {
        public string ItemFullName { get; set; }
        public int ProfileID { get; set; }
        /// <summary>
        /// StoreQuantity is decimal, so a quantity such as 0.1 is held exactly, unlike the float
        /// quantities on ItemInventoryAdd.
        /// </summary>
        public decimal StoreQuantity { get; set; }
        public string ItemCostPrice { get; set; }
        public string ItemPurchaseDescription { get; set; }
        public string ItemDescription { get; set; }
        /// <summary>
        /// StartDate is a non-nullable DateTime and holds its default until set, whereas
        /// LastDownloadedDate on OrderCustomer is nullable and starts null.
        /// </summary>
        public DateTime StartDate { get; set; }
        public string StoreItemPrimaryKey { get; set; }
        public string ItemNameComeFromUnify { get; set; }
        public ItemPostSetting CreateItemPreferredSetting { get; set; }
    }

    public class OrderCustomer
    {
        public string CustomerFullName { get; set; }
        public string CustomerFirstName { get; set; }
        public string CustomerLastName { get; set; }
        public string CustomerEmail { get; set; }
        public string CustomerPhone { get; set; }
        public string CustomerCompanyName { get; set; }
        public string Currency { get; set; }
        public string CustomerNameWithOutCurrency { get; set; }
        public string CustomerNameWithCurrency { get; set; }
        public string CurrencyCode { get; set; }
        public bool IsMultiCurrencyCheck { get; set; }
        public string CustomFieldJason { get; set; }
        public List<OrderCustomerMatchingCriteria> CustomerMatchingCriteria { get; set; }
        public Nullable<DateTime> LastDownloadedDate { get; set; }


    }

    public class OrderCustomerMatchingCriteria
    {
        public string StoreNameFormat { get; set; }
        public string AccMatchFieldName { get; set; }
        public int Priority { get; set; }
        public string AlternateName { get; set; }
    }
}
