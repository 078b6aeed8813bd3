/*
 * Folder-load payload; LoadFile scans Dir with SearchMask, recursing when Options has
 * RecursiveSearch.
 */
using ModConflictDetector.ModAnalyzer.Enums;

namespace ModConflictDetector.ModAnalyzer
{
    public class ResultType_Dir
    {
        public string Dir { get; set; }
        public string SearchMask { get; set; }
        public OptionsEnum Options { get; set; }
    }
}
