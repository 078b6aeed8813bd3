// Stand-in for the program's web API: the answers, shaped like ModConflictDetector.Web.*Result
// (same member names, so the program's DataContractJsonSerializer reads them).
namespace ApiServer
{
    public class BaseResult
    {
        public string ErrorMessage { get; set; }
    }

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

    public class UpdateResult : BaseResult
    {
        public bool IsNewVersion { get; set; }

        public string Version { get; set; }

        public string URL { get; set; }
    }

    public class ErrorReportingResult : BaseResult
    {
        public int IDReport { get; set; }
    }
}
