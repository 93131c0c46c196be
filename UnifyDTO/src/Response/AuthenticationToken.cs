/*
 * Pairs a client ID with its secret; both start as empty strings, never null.
 */
namespace UnifyDTO.Response
{
    public class AuthenticationToken
    {
        public AuthenticationToken()
        {
            ClientID = "";
            ClientSecret = "";
        }
        public string ClientID { get; set; }
        public string ClientSecret { get; set; }
    }
}
