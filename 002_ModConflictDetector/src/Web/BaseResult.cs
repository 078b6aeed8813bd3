/*
 * Shared part of web API replies; a non-blank ErrorMessage marks failure.
 */
namespace ModConflictDetector.Web
{
    public class BaseResult
    {
        public string ErrorMessage { get; set; }
    }
}
