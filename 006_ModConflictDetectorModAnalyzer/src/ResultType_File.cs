/*
 * Single-file payload; unless Options has NoDir, other files under Dir are loaded hidden.
 */
using ModConflictDetector.ModAnalyzer.Enums;

namespace ModConflictDetector.ModAnalyzer
{
    public class ResultType_File
    {
        public string Dir { get; set; }
        public string File { get; set; }
        public OptionsEnum Options { get; set; }
    }
}
