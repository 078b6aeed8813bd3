#region

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using PribeTo.API.NativeMethods;
using PribeTo.SimsMods;
using PribeTo.SimsMods.Enums;
using PribeTo.SimsMods.Interfaces;
using PribeTo.SimsMods.Methods;
using ModConflictDetector.ModAnalyzer.ThisIsTheSims4;

#endregion

namespace ModConflictDetector.ModAnalyzer.Infos
{
    /// <summary>
    ///     Данные о файлах модов.
    /// </summary>
    public class ModInfo:IDisposable
    {
        private bool disposed;

        /// <summary>
        ///     Прошёл ли status файловых конфликтов?
        /// </summary>
        public bool isFilesConflicts
        {
            get
            {
                if (FilesConflictsResource.Count > 0)
                {
                    return true;
                }
                return false;
            }
        }


        /// <summary>
        ///     Конфликтующие ресурсы, поыщенный Compare.
        /// </summary>
        public Dictionary<ModInfo, List<ResourceInfo>> FilesConflictsResource { get; set; } =
            new Dictionary<ModInfo, List<ResourceInfo>>();

        /// <summary>
        ///     Копирующийся Mod
        /// </summary>
        public List<ModInfo> FilesCopys { get; set; } = new List<ModInfo>();


        /// <summary>
        ///     Прошёл status копий файлов?
        /// </summary>
        public bool isFilesCopys
        {
            get
            {
                if (FilesCopys.Count > 0)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        ///     Данные о файле
        /// </summary>
        public ISimsMod PC
        {
            get;
            set;
        }

        /// <summary>
        ///     Имфа о файле, тока для чтения?
        /// </summary>
        public bool isReadOnly
        {
            get;
            set;
        }


        /// <summary>
        ///     Это игровой файл?
        /// </summary>
        public bool isGameFile
        {
            get;
            set;
        }

        /// <summary>
        ///     Показывать или скрывать эту информацию.
        /// </summary>
        public bool isVisible
        {
            get;
            set;
        }

        /// <summary>
        ///     Это мод под 4-ку?
        /// </summary>
        public bool isThisTS4
        {
            get
            {
                return ThisTheSims4.FTTS4.Contains(PC.AboutFile);
            }
        }


        /// <summary>
        ///     Тип конфликта файла.
        /// </summary>
        public ConflictTypeModEnum ConflictType
        {
            get;
            set;
        }


        public MainModTypeEnum MainFileType
        {
            get
            {
                return GetMainFileType();
            }
        }

        /// <summary>
        ///     Информция о модах, там где Compare возращает записи, можно выьять инфу о файле.
        /// </summary>
        /// <param name="file">Мод</param>
        /// <param name="isGame">Это игровой файл?</param>
        /// <param name="FullLoad">True, загружать всё содержимое проверяемого пакета.</param>
        public ModInfo(string file, bool isGame,bool FullLoad)
        {
            isReadOnly = true;
            isVisible = false;

            // Every later step reads PC, so the file is opened before any flag is set; isReadOnly
            // starts true and isVisible false until the type checks below change them.
            PC = SimsModBase.FileOpen(file);

            if (isGame)
            {
                isGameFile = true;
            }
            else
            {
                // Only packages of these categories become analysable (isReadOnly false); an
                // InGame package counts only while it is marked as a Sims 4 file, so isThisTS4
                // must be readable at this point.
                if (PC.TypeISimsMod == TypeISimsModEnum.Package)
                {
                    if ((((PC.Categories == PackageCategoriesEnum.ProgramDependency ||
                           PC.Categories == PackageCategoriesEnum.Overrides) || ((PC.Categories == PackageCategoriesEnum.InGame) && isThisTS4))))
                    {
                        isReadOnly = false;
                        isVisible = true;
                    }
                    else
                    {
                        isVisible = true;
                        isReadOnly = true;
                    }
                }
                else if (PC.TypeISimsMod == TypeISimsModEnum.Ts4Script)
                {
                    isVisible = true;
                    isReadOnly = true;
                }
                else if (PC.TypeISimsMod == TypeISimsModEnum.Ts3Script)
                {
                    if (PC.Categories == PackageCategoriesEnum.Import)
                        isVisible = true;

                    isReadOnly = true;
                }
            }

            // A full load reads every resource stream once, only for packages still marked
            // analysable. The first unreadable resource marks the whole package IsError and
            // read-only and ends the scan, so GetMainFileType later reports it as NotAnalyzed.
            if(FullLoad)
                if (PC.TypeISimsMod == TypeISimsModEnum.Package && !isReadOnly)
                {
                    var full_file = PC.ToSimsModPackage();
                    for (int count = 0; count < full_file.ResourceList.Count; count++)
                    {
                        try
                        {
                            full_file.GetStreamResource(full_file.ResourceList[count]).Dispose();
                        }
                        catch
                        {
                            full_file.Categories = PackageCategoriesEnum.IsError;
                            isReadOnly = true;
                            break;
                        }
                    }


                }



        }




        /// <summary>
        ///     Выяснить, какими файлы являются друг для друга
        /// </summary>
        public void FileTypesConflict()
        {
            // ConflictType stays unchanged when there are no conflicts, or when no conflicting
            // file is either analysable or a game file.
            if (isFilesConflicts)
            {
                // An analysable partner counts as a clashing mod, and a game-file partner counts
                // as a game clash; both together set both flags, for example ConflictMod |
                // ConflictGame = 3.
                bool isMode =
                    FilesConflictsResource.Where(x => !x.Key.isReadOnly).Count() > 0;

                bool isGameFiles =
                    FilesConflictsResource.Where(x => x.Key.isGameFile).Count() > 0;


                if (isMode && isGameFiles)
                {
                    ConflictType = ConflictTypeModEnum.ConflictMod | ConflictTypeModEnum.ConflictGame;
                }
                else if (isMode)
                {
                    ConflictType = ConflictTypeModEnum.ConflictMod;
                }
                else if (isGameFiles)
                {
                    ConflictType = ConflictTypeModEnum.ConflictGame;
                }
            }
        }


        /// <summary>
        /// Удалить файл в корзину!
        /// </summary>
        public void DeleteFile()
        {
            // Game files are never removed. The file goes to the recycle bin with no prompt and no
            // error dialog, so a failure shows nothing to the user.
            if (!isGameFile)
                FileOperation.Send(PC.AboutFile.FullName, FileOperation.FileOperationFlags.FOF_ALLOWUNDO | FileOperation.FileOperationFlags.FOF_NOCONFIRMATION | FileOperation.FileOperationFlags.FOF_NOERRORUI);
        }

        /// <summary>
        ///     Открыть файл стандартными проритетами windows
        /// </summary>
        public void OpenFile()
        {
            ProcessStartInfo startInfo = new ProcessStartInfo();

            startInfo.FileName = PC.AboutFile.FullName;

            // The start is tried twice with the same settings. If both attempts throw, the shell's
            // "Open with" dialog is shown instead. Every path that starts a new process waits for it
            // to exit, which blocks the calling thread; Start is false when the shell hands the
            // file to a program that is already running, and then there is nothing to wait for.
            using (Process p = new Process { StartInfo = startInfo })
            try
            {
                if (p.Start())
                    p.WaitForExit();
            }
            catch
            {
                try
                {
                    if (p.Start())
                        p.WaitForExit();
                }
                catch
                {
                    ProcessStartInfo proc = new ProcessStartInfo();
                    proc.FileName = "rundll32.exe";
                    // The path is passed without quotes.
                    proc.Arguments = string.Format("shell32.dll,OpenAs_RunDLL {0}", PC.AboutFile.FullName);
                    using (Process x = Process.Start(proc))
                    {
                        x.WaitForExit();
                    }
                }
            }
        }

        /// <summary>
        ///     Показать в обозревателе файлов
        /// </summary>
        public void ShowFolder()
        {
            // Explorer is started on a pool thread so the caller does not wait, and any failure to
            // start it is ignored.
            ThreadPool.QueueUserWorkItem(a =>
            {
                try
                {
                    Process.Start("explorer.exe", "/select, " + PC.AboutFile.FullName);
                }
                catch
                {
                    return;
                }
            });
        }

        /// <summary>
        ///     Конвертировать файлы или наоборот.
        /// </summary>
        /// <param name="convert">Если true,то  конвертировать, если false - наоборот.</param>
        public bool TwoConversion(bool convert)
        {
            if (convert)
            {
                return Sims3PackageToSims4Package.Conversion(PC.ToSimsModPackage());
            }
            else
            {
                return Sims3PackageToSims4Package.DeConversion(PC.ToSimsModPackage());
            }
        }


        /// <summary>
        ///     Получить оконфликтовавшие ресурсы из конфкретного файла.
        /// </summary>
        /// <param name="fI">Файл мода.</param>
        /// <returns>Конфликтующие ресурсы этого файла; пустой список, если их нет.</returns>
        public List<ResourceInfo> GetConflictResourceFoFile(ModInfo fI)
        {
            // For a file with no conflicts a new empty list is returned, and it is not stored in
            // the dictionary.
            if (!FilesConflictsResource.ContainsKey(fI))
            {
                return new List<ResourceInfo>();
            }
            else
            {
                return FilesConflictsResource[fI];
            }
        }

        /// <summary>
        ///Найти присвоенный тип файлу
        /// </summary>
        /// <returns></returns>
        public MainModTypeEnum GetMainFileType()
        {
            MainModTypeEnum ModType = MainModTypeEnum.None;

            if (PC.TypeISimsMod == TypeISimsModEnum.Package)
            {
                var HelpIsPackage = PC.ToSimsModPackage();

                if (isGameFile)
                {
                    return MainModTypeEnum.GameFile;
                }
                else if (isReadOnly || (PC.Categories == PackageCategoriesEnum.IsError))
                {
                    return MainModTypeEnum.NotAnalyzed;
                }
                else if (((HelpIsPackage.ResourceList.Count == 0) || (HelpIsPackage.AboutFile.Length == 0)))
                {
                    return MainModTypeEnum.Empty;
                }
                else if (!isReadOnly && !isFilesCopys && !isFilesConflicts)
                {
                    return MainModTypeEnum.NormalFile;
                }

                if (isFilesCopys)
                {
                    ModType |= MainModTypeEnum.CopyFile;
                }
                if (ConflictType.HasFlag(ConflictTypeModEnum.ConflictGame))
                {
                    ModType |= MainModTypeEnum.ConflictGame;
                }
                if (((ConflictType.HasFlag(ConflictTypeModEnum.ConflictMod))))
                {
                    ModType |= MainModTypeEnum.ConflictMods;
                }
            }
            // Any file that is not a package, and any package with no flag set, ends up here as
            // NotAnalyzed.
            if (ModType == MainModTypeEnum.None)
            {
                return MainModTypeEnum.NotAnalyzed;
            }
            return ModType;
        }


        /// <summary>
        ///     Сделать файл не читаемый на игру.
        ///     Внимание - файл присоединяевым не является
        /// </summary>
        public void Disabling()
        {
            // The package is closed and PC set to null before the rename, so the open file does
            // not block the move. Afterwards this instance has no PC; only Dispose still works.
            if (PC.ExtType == ExtensionsTypeFile.package &&
                (!isGameFile))
            {
                string oldName = PC.AboutFile.FullName;


                PC.Dispose();
                PC = null;
                File.Move(oldName, oldName + ".disable");


            }
        }

        /// <summary>
        ///     Сделать ранее бывший неактивный файл, активым.
        /// </summary>
        public void UnDisabling()
        {
            if (PC.ExtType == ExtensionsTypeFile.disablefile)
            {
                string name = PC.AboutFile.Name;
                string fullname = PC.AboutFile.FullName;
                string dirname = PC.AboutFile.DirectoryName;

                PC.Dispose();
                PC = null;


                // Both disable suffixes are turned back into ".package"; the longer
                // ".package.conversiondisable" is checked first.
                string theNewName = name.Contains(".package.conversiondisable") ? name.Replace(".package.conversiondisable", ".package") :
                    name.Replace(".package.disable", ".package");

                string theNewFullName = dirname + "\\" + theNewName;


                // A file that already has the target name is sent to the recycle bin first, so
                // that File.Move does not fail because the target exists.
                FileOperation.Send(theNewFullName, FileOperation.FileOperationFlags.FOF_ALLOWUNDO);
                File.Move(fullname, theNewFullName);


            }
        }

        /// <summary>
        /// Вызов Dispose
        /// </summary>
        public void Dispose()
        {
            // A repeated call does nothing, so PC is disposed only once.
            if (disposed)
                return;

            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Явно пометить этот файл как мод для The Sims 4.
        /// </summary>
        public void ThisTS4()
        {
            // This changes shared static state, so isThisTS4 changes for every ModInfo that opened
            // the same file.
            ThisIsTheSims4.ThisTheSims4.FTTS4.Add(PC.AboutFile);
        }

        /// <summary>
        /// Снять ранее поставленную пометку мода для The Sims 4.
        /// </summary>
        public void ThisNoTS4()
        {
            ThisIsTheSims4.ThisTheSims4.FTTS4.Remove(PC.AboutFile);
        }

        /// <summary>
        /// Показать строковую репрезентацию этого класса.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            string TempString = string.Empty;

            TempString += string.Format("ConflictType: {0}{1}", ConflictType.ToString(), Environment.NewLine);
            TempString += string.Format("isFilesConflicts: {0}{1}", isFilesConflicts, Environment.NewLine);
            TempString += string.Format("isFilesCopys: {0}{1}", isFilesCopys, Environment.NewLine);
            TempString += string.Format("isGameFile: {0}{1}", isGameFile, Environment.NewLine);
            TempString += string.Format("isReadOnly: {0}{1}", isReadOnly, Environment.NewLine);

            return TempString;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // FilesConflictsResource is not cleared here; only PC and the copy list are
                // released. PC is already null after Disabling or UnDisabling.
                PC?.Dispose();
                PC = null;
                FilesCopys?.Clear();
                FilesCopys = null;

            }


            disposed = true;
        }
    }



    /// <summary>
    /// Тип конфликта.
    /// </summary>
    [Flags]
    public enum ConflictTypeModEnum
    {
        /// <summary>
        ///     Отсутсвует.
        /// </summary>
        None = 0,

        /// <summary>
        ///     Конфликт Мода, с останными модами.
        /// </summary>
        ConflictMod = 1,

        /// <summary>
        ///     Конфликт Мода, с игровыми файлами.
        /// </summary>
        ConflictGame = 2,
    }

    /// <summary>
    ///     Типы файлов, которые сгенерил ModConflictDetector.
    /// </summary>
    [Flags]
    public enum MainModTypeEnum
    {
        /// <summary>
        ///     Отсутсвует.
        /// </summary>
        None = 0,

        /// <summary>
        ///     Обычный
        /// </summary>
        NormalFile = 1,

        /// <summary>
        /// ModCOnflictDetector не проверял этот файл на наличие конфликтующих ресурсов, возможно, что и нет.
        /// </summary>
        NotAnalyzed = 2,

        /// <summary>
        ///     Копирует тот же код, что и их из других модов.
        /// </summary>
        CopyFile = 4,

        /// <summary>
        ///     Копирует игровой код.
        /// </summary>
        ConflictGame = 8,

        /// <summary>
        ///     Копирует код из других модов.
        /// </summary>
        ConflictMods = 16,

        /// <summary>
        ///     Это игровой ресурс.
        /// </summary>
        GameFile = 32,

        /// <summary>
        ///     Если мод не содержит какие либо ресурсы.
        /// </summary>
        Empty = 64,
    }
}
