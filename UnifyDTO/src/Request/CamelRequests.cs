/*
 * Settings and transfer objects used in requests: per-profile posting settings for customers,
 * items, expenses and fees, paid transactions and credit memos, plus item sync, transaction,
 * item-creation and service records. None of these classes has a constructor, so strings start
 * null, bools false, nullable values null and numbers 0. This differs from the Common types, whose
 * strings start empty. The System import is what lets the item settings use DateTime.
 */
using System;

namespace UnifyDTO.Request
{
   /// <summary>
   /// Linked to a profile through ProfileID. With no constructor, every string here is null until
   /// set, so consumers must handle null rather than empty.
   /// </summary>
   public class CustomerPostSetting
    {
        public int ID
        {
            get;
            set;
        }
        public int ProfileID
        {
            get;
            set;
        }
        public string QBFieldName
        {
            get;
            set;
        }
        public string NameFormat
        {
            get;
            set;
        }
        public string DefaultCustomerID
        {
            get;
            set;
        }
        public string SalesTermIDCustomer
        {
            get;
            set;
        }
        public bool SalesTaxCodeID
        {
            get;
            set;
        }
        public string Currency
        {
            get;
            set;
        }
        public bool CustomerCriteria
        {
            get;
            set;
        }
        public string NewCustomerNameFormat
        {
            get;
            set;
        }
        /// <summary>
        /// A plain bool, so a new instance reads false and cannot tell "never set" from an explicit
        /// false.
        /// </summary>
        public bool IsVisited
        {
            get;
            set;
        }
        public string SalesTax
        {
            get;
            set;
        }
        public string PurchaseTax
        {
            get;
            set;
        }
       
        public string CustomerIDForMissingCustomer
        {
            get;
            set;
        }
        public bool SetEmailAddressBlank
        {
            get;
            set;
        }
        public bool UpdateCustomerAddress
        {
            get;
            set;
        }

        public string StoreAddressField
        {
            get;
            set;
        }
        public string AccAddressField
        {
            get;
            set;
        }
    }
   /// <summary>
   /// Mixes plain bools with nullable ones, so some flags here have a third, unset state.
   /// </summary>
   public class ItemPostSetting
   {
       public int ID
       {
           get;
           set;
       }
       public int ProfileID
       {
           get;
           set;
       }
       public string IdentifyItemsInOnlineStore
       {
           get;
           set;
       }
       public string IdentifyItemInQuickBooks
       {
           get;
           set;
       }
       public string StandardItemID
       {
           get;
           set;
       }
       public string ItemCriteria
       {
           get;
           set;
       }
       public string ExpenseAccount
       {
           get;
           set;
       }
       public string IncomeAccount
       {
           get;
           set;
       }
       public bool IsVisited
       {
           get;
           set;
       }
       /// <summary>
       /// Nullable, so null (never assigned) stays distinct from an explicit false.
       /// </summary>
       public bool? IsConfigured
       {
           get;
           set;
       }
       public string AssetAccountId
       {
           get;
           set;
       }
       public string QBProductType
       {
           get;
           set;
       }
       /// <summary>
       /// Nullable DateTime: null when no date has been recorded, instead of DateTime.MinValue.
       /// </summary>
       public DateTime? LastDownloadDate
       {
           get;
           set;
       }
       public string SalesTaxCriteria
       {
           get;
           set;
       }
       public string SalesTaxRate
       {
           get;
           set;
       }
       public bool IsTrackInventory
       {
           get;
           set;
       }
       public string SetDescriptionAs
       {
           get;
           set;
       }
       public DateTime? InventoryDate
       {
           get;
           set;
       }
       public bool IsTaxable
       {
           get;
           set;
       }
   }
    /// <summary>
    /// BillPaymentDate is held as a string, not a DateTime, so any parsing or format check falls to
    /// the code that reads it.
    /// </summary>
    public  class ExpenseAndFessPostSettings
    {
        public int ID
        {
            get;
            set;
        }
        public int ProfileID
        {
            get;
            set;
        }
        public string VendorName
        {
            get;
            set;
        }
        public string BillPaymentDate
        {
            get;
            set;
        }
        public string BillPaymentMethod
        {
            get;
            set;
        }
        public string DepositFromAccount
        {
            get;
            set;
        }
        public bool MarkBillPaid
        {
            get;
            set;
        }
        /// <summary>
        /// Unlike IsVisited in the customer and item settings, this one is nullable, so null and
        /// false are separate states.
        /// </summary>
        public bool? IsVisited
        {
            get;
            set;
        }


    }
    /// <summary>
    /// TotalAmount and PaymentDate are strings, so callers convert them to numbers and dates
    /// themselves. OrderId ties the settings to one order.
    /// </summary>
    public class PaidTransactionSettings
    {
        public int ID
        {
            get;
            set;
        }
        public int ProfileID
        {
            get;
            set;
        }
        public string PaymentMethod
        {
            get;
            set;
        }
        public string DepositToAccount
        {
            get;
            set;
        }
        public string ARAccount
        {
            get;
            set;
        }
        public string TotalAmount
        {
            get;
            set;
        }
        public string RefNumber
        {
            get;
            set;
        }
        public string PaymentDate
        {
            get;
            set;
        }
        public string Memo
        {
            get;
            set;
        }
        public bool MarkAsPaid
        {
            get;
            set;
        }
        public string OrderId
        {
            get;
            set;
        }
    }
    /// <summary>
    /// Has no ID or ProfileID, unlike the other settings classes, so an instance carries no link to
    /// a profile by itself.
    /// </summary>
    public class CreditmemoPostSettings
    {
        public string Memo
        {
            get;
            set;
        }
        public string BankAccount
        {
            get;
            set;
        }
        public bool IsCreateRefundCheck
        {
            get;
            set;
        }
        public bool ToBePrinted
        {
            get;
            set;
        }
    }
    /// <summary>
    /// Price, Quantity and QBQtyOnHand are double, so amounts carry binary floating-point rounding.
    /// For example, 0.1 + 0.2 does not equal 0.3 exactly. StoreItemPrimaryKey is a long here.
    /// </summary>
    public class QBDSyncItem
    {
        public long StoreItemPrimaryKey { get; set; }
        public string ListID { get; set; }
        public string Editsequence { get; set; }
        public string ExpensessAccount { get; set; }
        public double Price { get; set; }
        public double Quantity { get; set; }
        public double QBQtyOnHand { get; set; }
        public string QtyType { get; set; }
        public string ItemType { get; set; }
        public string ItemOrType { get; set; }
        public string PriceLevel { get; set; }
        public string InventorySiteID { get; set; }

    }
    public class TransactionDetail
    {
        public string OrderID { get; set; }
        public string QBDTransactionNumber { get; set; }
        public string QBDTransactionId { get; set; }
        public string QBDTransactionType { get; set; }

        public string OrderSyncType { get; set; }

    }
    /// <summary>
    /// Rate, Cost and Quantity are strings, and StoreItemPrimaryKey is a string here but a long in
    /// QBDSyncItem. Moving data between the two types needs explicit conversions.
    /// </summary>
    public class CreateItemDetail
    {

        public string ItemFullName { get; set; }

        public string ItemNameComeFromUnify { get; set; }
        public string Rate { get; set; }

        public string Cost { get; set; }

        public string Quantity { get; set; }

        public string VendorName { get; set; }

        public string ItemPurchaseDescription { get; set; }

        public string ItemDescription { get; set; }

        public string InventorySiteId { get; set; }

        public string BinLocation { get; set; }

        public string StoreItemPrimaryKey { get; set; }
        public int ProfileID { get; set; }
    }

    /// <summary>
    /// Pairs a transaction identifier with its type. Both start null.
    /// </summary>
    public class OpenTransaction
    {

        public string TransactionID { get; set; }

        public string TransactionType { get; set; }
    }
 /// <summary>
 /// Numbered from 1, so default(InventorySyncType) is 0 and matches no named member. Both (3)
 /// equals Price (1) plus Quantity (2) numerically, but the enum has no Flags attribute, so 3 is
 /// just another named value.
 /// </summary>
 public enum InventorySyncType
    {
        Price = 1,
        Quantity = 2,
        Both = 3
    }

    /// <summary>
    /// All three fields are free-form strings. Status is not restricted to any fixed set of values.
    /// </summary>
    public class QBservices
    {
      
        public string Name { get; set; }

        public string Domain { get; set; }

        public string Status { get; set; }
    }
}
