/*
 * Reports the result for one order's transaction: its type, number, total, ID, message and sync
 * flag, plus lists of item, customer and other-data responses.
 */
using System;
using System.Collections.Generic;

namespace UnifyDTO.Response
{
    public class QBDOrderTransactionResponse
    {
        /// <summary>
        /// OrderID starts as the text "0", not empty; the three lists and IsPostedByAutomation are
        /// not set, so the lists stay null until assigned.
        /// </summary>
        public QBDOrderTransactionResponse()
        {
            OrderID = "0";
            QBDTransactionType = "";
            QBDTransactionNumber = "";
            QBDTrasactionTotal = 0.00;
            QBDTransactioID = "";
            QBDTransactionMessage = "";
            IsSynced = false;
            OrderSyncType = "";
            ConsolidateType = "";
            ErrorType = "";
        }

        public string ConsolidateType { get; set; }
        public Boolean IsPostedByAutomation { get; set; } 
        public string OrderID { get; set; }
        public string QBDTransactionType { get; set; }
        public string QBDTransactionNumber { get; set; }
        public double QBDTrasactionTotal { get; set; }
        public string QBDTransactioID { get; set; }
        public string QBDTransactionMessage { get; set; }
        public bool IsSynced { get; set; }
        public string OrderSyncType { get; set; }
        public string ErrorType { get; set; }
        public List<QBDItemResponse> CreatedItemList { get; set; }
        public List<QBDCustomerResponse> CreatedCustomerList { get; set; }
        public List<QBDOtherDataResponse> CreatedAccountList { get; set; }
    }
}
