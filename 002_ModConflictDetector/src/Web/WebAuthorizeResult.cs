/*
 * Server reply to Authorize, stored in WebAuthorize.WebInfo; SendErrorReport sends IDUser back
 * with each report.
 */
namespace ModConflictDetector.Web
{
    public class WebAuthorizeResult : BaseResult
    {
        public int IDUser { get; set; }
        public string IDMAC { get; set; }
        public string OSVersion { get; set; }
        public string SWVersion { get; set; }
        public string OSLanguage { get; set; }
        public string SWLanguage { get; set; }
        public int IPAddress { get; set; }
        public int NumberConnect { get; set; }
        public string DateFirst { get; set; }
        public string DateLast { get; set; }
    }
}
