/*
 * Carries the credentials sent to authenticate and the client identifiers and status returned, as
 * plain property bags.
 */
using System.Xml.Serialization;

namespace UnifyDTO
{
    public class AuthenticateRequest
    {
              
        /// <summary>
        /// Credentials start as empty strings, while AuthenticationMode is left at 0.
        /// </summary>
        public AuthenticateRequest()
        {
            this.Username = "";
            this.Password = "";
        }
        public string Username { get; set; }
        public string Password { get; set; }
        public int AuthenticationMode { get; set; }
    }

    public class AuthenticateResponse
    {      
        /// <summary>
        /// Every string starts empty and Status starts at 0, so an unfilled response reads as empty
        /// rather than null.
        /// </summary>
        public AuthenticateResponse()
        {
            this.ClientID = "";
            this.ClientSecret = "";
            this.StoreID = "";            
            this.ResponseMessage = "";
            this.Status = 0;
            this.Error = "";
            this.ResponseTime = "";
        }
        
        public string ClientID { get; set; }
        
        public string ClientSecret { get; set; }
        
        public string StoreID { get; set; }        
        
        public string ResponseMessage { get; set; }
        
        public int Status { get; set; }
        
        public string Error { get; set; }

        public string ResponseTime
        {
            get;
            set;
        }
    }
    /// <summary>
    /// Has no constructor, so its strings stay null and Status 0 until set, unlike
    /// AuthenticateResponse.
    /// </summary>
    public class AuthenticationToken
    {
        public string ClientID { get; set; }
        public string ClientSecret { get; set; }
        public string ResponseMessage { get; set; }
        public int Status { get; set; }
    }
}
