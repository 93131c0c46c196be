/*
 * Groups six string settings for one API call: URL, auth type and data, content type, method and
 * posted body. The constructor starts each at an empty string rather than null.
 */
using System.Web;


namespace UnifyDTO.Request
{
    public class APIRequestDTO
    {
        public APIRequestDTO()
        {
            APIURL = "";
            AuthData = "";
            AuthType = "";
            ContentType = "";
            MethodType = "";
            PostData = "";
        }

        public string APIURL { get; set; }
        public string AuthData { get; set; }
        public string AuthType { get; set; }
        public string ContentType { get; set; }
        public string MethodType { get; set; }
        public string PostData { get; set; }
    }
}
