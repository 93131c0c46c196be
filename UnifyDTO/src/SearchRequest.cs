/*
 * Holds a client ID and request time, both empty strings on construction.
 */
namespace UnifyDTO
{
    public class SearchRequest
    {
        public SearchRequest()
        {
            ClientID = "";
            RequestTime = "";
        }
        public string ClientID { get;set;}
        public string RequestTime { get; set; }
    }
}
