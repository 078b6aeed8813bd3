/*
 * Explicit file-list payload; LoadFile loads each path with these Options.
 */
using ModConflictDetector.ModAnalyzer.Enums;

namespace ModConflictDetector.ModAnalyzer
{
    public class ResultType_Files
    {
        public string[] Files { get; set; }
        public OptionsEnum Options { get; set; }
    }
}
