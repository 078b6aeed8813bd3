using System;

namespace PribeTo.Enums
{
    /// <summary>
    /// Опции диалогового окна выбора директории
    /// </summary>
    [Flags]
    public enum SelectFolderOptionsEnum
    {
        None = 0,
        ShowNewFolderButton = 1
    }
}
