/*
 * Holds an upgrade's version, date and download URL, all as strings.
 */
namespace UnifyDTO
{    
    public class UpgradeRequest
    {
        public string UnifyVersion { get; set; }
        public string UpgradeDate { get; set; }
        public string DownloadURL { get; set; }
    }   
}
