/*
 * Holds account and currency references, an account type, and a status code and message, with no
 * defaults set.
 */
using UnifyDTO.Common;


namespace UnifyDTO.Request
{
   public  class AccountAddRq
    {
        public ObjectRef AccountRef { get; set; }
        public ObjectRef CurrencyRef { get; set; }
        public string AccountType { get; set; }
        public int StatusCode { get; set; }
        public string Message { get; set; }
    }


}
