/*
 * Declares a callback that receives a single boolean result.
 */
namespace ModConflictDetector.ModAnalyzer.Infos
{
    public delegate void AfterDeletionsDelegate(bool result);

}
