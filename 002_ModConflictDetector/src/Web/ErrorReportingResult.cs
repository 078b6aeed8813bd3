/*
 * Reply to an error report; an IDReport above zero counts as accepted.
 */
namespace ModConflictDetector.Web
{
    public class ErrorReportingResult : BaseResult
    {
        public int IDReport { get; set; }
    }
}
