using System;

namespace ModConflictDetector.ModAnalyzer.Enums
{
    /// <summary>
    /// опции анализатора;
    /// </summary>
    [Flags]
    public enum OptionsEnum
    {
        Null = 0,
        /// <summary>
        /// Включить игру при анализе
        /// </summary>
        IsScanGame = 0b_0000_0000_0000_0001,
        /// <summary>
        /// Поиск в дополнительных директориях
        /// </summary>
        RecursiveSearch = 0b_0000_0000_0000_0010,
        /// <summary>
        /// Найти дубликаты файлов
        /// </summary>
        FindDuplicates = 0b_0000_0000_0000_0100,
        /// <summary>
        /// Искать Конфликт модов
        /// </summary>
        SearchСonflict = 0b_0000_0000_0000_1000,
        /// <summary>
        /// Полный режим только при загрузки. Если отключить, то не будет даже ЕА конфликта.
        /// При анализе считается как и обычные файлы.
        /// </summary>
        FullMode = 0b_0000_0000_0001_0000,
        /// <summary>
        /// Можно не указывать директория
        /// </summary>
        NoDir = 0b_0000_0000_0010_0000,
    }

    /// <summary>
    /// типы анализа;
    /// </summary>
    public enum TypesEnum
    {
        /// <summary>
        /// Анализ директории
        /// </summary>
        Dir = 0,
        /// <summary>
        /// Анализ определенных файлов
        /// </summary>
        Files = 1,
        /// <summary>
        /// Анализ 1 файла
        /// </summary>
        File = 2
    }
}
