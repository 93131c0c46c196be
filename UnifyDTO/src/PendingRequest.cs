/*
 * Tracks one request by RequestID with its status and response text.
 */
namespace UnifyDTO
{   
    public class PendingRequest
    {
        public int Id { get; set; }
        public string RequestID { get; set; }
        public string Status { get; set; }
        public string Response { get; set; }
    }
}
