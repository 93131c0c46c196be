/*
 * Carries a request identifier, method, QBType, batch size and response body as strings, plus a
 * compression flag. The constructor empties every string, while ShouldCompress keeps its default
 * of false.
 */
namespace UnifyDTO.Request
{
    public class ExtensionRequest
    {
        public ExtensionRequest()
        {
            RequestID = "";
            Method = "";
            QBType = "";
            BatchSize = "";
            ResponseBody = "";
        }

        public string RequestID { get; set; }
        public string Method { get; set; }
        public bool ShouldCompress { get; set; }
        public string QBType { get; set; }
        public string BatchSize { get; set; }
        public string ResponseBody { get; set; }

    }
}
