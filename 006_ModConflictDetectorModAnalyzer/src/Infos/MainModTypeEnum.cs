/*
 * Flag sets that classify a mod. GetMainFileType maps the two ConflictTypeModEnum bits onto
 * ConflictGame and ConflictMods, which can combine with CopyFile.
 */
using System;

namespace ModConflictDetector.ModAnalyzer.Infos
{
    [Flags]
    public enum MainModTypeEnum
    {
        None = 0,
        NormalFile = 1,
        NotAnalyzed = 2,
        CopyFile = 4,
        ConflictGame = 8,
        ConflictMods = 16,        
        GameFile = 32,
        Empty = 64,
    }

    [Flags]
    public enum ConflictTypeModEnum
    {
        None = 0,
        ConflictMod = 1,
        ConflictGame = 2
    }

}
