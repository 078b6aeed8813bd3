/*
 * Options for the file open and save dialogs, each a single bit, so several combine with | and
 * None is 0.
 */
using System;

namespace PribeTo.Enums
{
    /// <summary>
    /// Опции диалоговых окон выбора и сохранения файлов
    /// </summary>
    [Flags]
    public enum DialogFilesOptionsEnum
    {
        None = 0,
        AddExtension = 1,
        AutoUpgradeEnabled = 2,
        CheckFileExists = 4,
        CheckPathExists = 8,
        DereferenceLinks = 16,
        Multiselect = 32,
        ReadOnlyChecked = 64,
        RestoreDirectory = 128,
        OverwritePrompt = 256,
        NoCheckPathExists = 512
    }
}
