/*
 * Holds an order ID, transaction number, status and message, defaulting to zero and empty text;
 * OrderID is an int here, unlike the string OrderID in QBDOrderTransactionResponse.
 */
namespace UnifyDTO.Response
{
  public  class TransactionDeleteResponse
    {
        public TransactionDeleteResponse()
        {
            OrderID = 0;
            QBDTransactionNumber = "";
            Status = "";
            Message = "";
        }

       public int OrderID { get; set; }
       public string QBDTransactionNumber { get; set; }
       public string Status { get; set; }
       public string Message { get; set; }
    }
}
