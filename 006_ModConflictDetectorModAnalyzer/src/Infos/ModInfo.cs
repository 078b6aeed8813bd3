/*
 * Wraps one opened mod or game file and holds its analysis state: the files that duplicate it, the
 * resources it shares with other files, and whether it may be changed. Once the collections are
 * filled, FileTypesConflict derives ConflictType, and GetMainFileType folds everything into one
 * classification. Other members act on the file on disk. Membership in the shared
 * ThisTheSims4.FTTS4 set, read by the constructor, decides how a TS3New package is treated.
 */
using FileOperation = PribeTo.API.NativeMethods.FileOperation;
using PribeTo.Collections;
using PribeTo.SimsMods;
using PribeTo.SimsMods.Interfaces;
using PribeTo.SimsMods.Methods;
using PribeTo.SimsMods.Enums;
using ModConflictDetector.ModAnalyzer.ThisIsTheSims4;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using static PribeTo.API.NativeMethods.FileOperation;

namespace ModConflictDetector.ModAnalyzer.Infos
{
    public class ModInfo : IDisposable
    {
        bool disposed = false;

        /// <summary>
        /// Keys are the other files that share resources with this one. They match by reference,
        /// because ModInfo overrides neither Equals(object) nor GetHashCode, so the Equals overload
        /// below is not used here.
        /// </summary>
        public Dictionary<ModInfo, List<TheSims4PackageIndexResource>> FilesConflictsResource { get; set; } = new Dictionary<ModInfo, List<TheSims4PackageIndexResource>>();
        public List<ModInfo> FilesCopies { get; set; } = new List<ModInfo>();

        public ModInfo(string file, bool isGame, bool FullLoad)
        {
            isReadOnly = true;
            isVisible = true;

            SimsMod = SimsModBase.FileOpen(file);

            if (isGame)
            {
                // Game files stay read-only and hidden, and their category is never checked.
                isGameFile = true;
                isVisible = false;
            }
            else
            {
                if(SimsMod.TypeISimsMod == PribeTo.SimsMods.Enums.TypeISimsModEnum.Package)
                {
                    // The file becomes writable only for a TS4 or TS4Convert package, or for a
                    // TS3New package whose file is already in FTTS4; every other category and
                    // every non-package file stays read-only.
                    if ((SimsMod.Categories == (int)PackageCategoriesEnum.TS4 || SimsMod.Categories == (int)PackageCategoriesEnum.TS4Convert || (SimsMod.Categories == (int)PackageCategoriesEnum.TS3New && isThisTS4)))
                    {
                        isReadOnly = false;
                        if (FullLoad)
                        {
                            SimsModPackage tmp = SimsMod.ToSimsModPackage();
                            // With FullLoad set, resource integrity is checked, and a package then
                            // categorised as ErorPackage falls back to read-only.
                            tmp.CheckIntegrityResources();
                            if (tmp.Categories == PackageCategoriesEnum.ErorPackage) isReadOnly = true;
                        }
                    }
                    else isReadOnly = true;
                }
                else isReadOnly = true;
            }
        }

        public ISimsMod SimsMod
        {
            get; set;
        }

        public bool isFilesCopies
        {
            get { return FilesCopies.Count > 0; }
        }

        public bool isFilesConflicts
        {
            get { return FilesConflictsResource.Count > 0; }
        }
        public bool Equals(ModInfo obj)
        {
            return SimsMod.AboutFile.FullName == obj.SimsMod.AboutFile.FullName;
        }
        public bool isReadOnly { get; set; }
        public bool isVisible { get; set; }
        public bool isGameFile { get; set; }
        public bool isThisTS4
        {
            // Read on each access, so ThisTS4 and ThisNoTS4 change it at once, but isReadOnly
            // keeps the value the constructor computed.
            get { return ThisTheSims4.FTTS4.Contains(SimsMod.AboutFile); }
        }
        public ConflictTypeModEnum ConflictType { get; set; }
        public MainModTypeEnum MainFileType
        {
            get { return GetMainFileType(); }
        }
        public void DeleteFile()
        {
            // Game files are never sent; the flags ask for undo support and suppress the
            // confirmation and error dialogs.
            if (!isGameFile)
                FileOperation.Send(SimsMod.AboutFile.FullName, FileOperationFlags.FOF_ALLOWUNDO | FileOperationFlags.FOF_NOCONFIRMATION | FileOperationFlags.FOF_NOERRORUI);
        }
        public void OpenFile()
        {

            // Opens the file with its associated program and blocks until that process exits.
            ProcessStartInfo PSI = new ProcessStartInfo
            {
                FileName = SimsMod.AboutFile.FullName
            };
            // Start is false when the shell hands the file to a program that is already running.
            using (Process PP = new Process { StartInfo = PSI })
            try
            {
                if (PP.Start()) PP.WaitForExit();
            }
            catch
            {
                try
                {
                    // A first failure is retried once with the same start info.
                    if (PP.Start()) PP.WaitForExit();
                }
                catch
                {
                    // As a last resort, shows the shell's Open With dialog for the file and waits
                    // for it to close.
                    ProcessStartInfo p = new ProcessStartInfo();
                    p.FileName = "rundll32.exe";
                    p.Arguments = $"shell32.dll,OpenAs_RunDLL {SimsMod.AboutFile.FullName}";
                    using (Process OpenAs = Process.Start(p)) OpenAs.WaitForExit();
                }
            }
        }
        public void ShowFolder()
        {
            // Runs on a thread-pool thread so the caller returns at once; /select makes Explorer
            // highlight the file, and a failure to start is ignored.
            ThreadPool.QueueUserWorkItem(o =>{
                try
                {
                Process.Start("explorer.exe", "/select, \"" + SimsMod.AboutFile.FullName + "\"");
            }
            catch 
                {
                }
            });
        
        }
        public bool TwoConversion(bool convert)
        {
            // true converts the package and false reverses the conversion; the library's result is
            // returned.
            if (convert) return Sims3PackageToSims4Package.Conversion(SimsMod.ToSimsModPackage());
            return Sims3PackageToSims4Package.DeConversion(SimsMod.ToSimsModPackage());
        }
        public List<TheSims4PackageIndexResource> GetConflictResourceForFile(ModInfo fI)
        {
            if (!FilesConflictsResource.ContainsKey(fI)) return new List<TheSims4PackageIndexResource>();
            return FilesConflictsResource[fI];
        }

        /// <summary>
        /// Checks run in order: GameFile; then NotAnalyzed for read-only or ErorPackage; then Empty
        /// for no resources or zero length; then NormalFile when there are no copies or conflicts.
        /// Otherwise the flags combine; for example, copies plus ConflictType
        /// ConflictMod|ConflictGame give CopyFile|ConflictGame|ConflictMods.
        /// </summary>
        public MainModTypeEnum GetMainFileType()
        {
            MainModTypeEnum tmp = MainModTypeEnum.None;
            if (SimsMod.TypeISimsMod== PribeTo.SimsMods.Enums.TypeISimsModEnum.Package)
            {
                SimsModPackage SMP = SimsMod.ToSimsModPackage();
                if (isGameFile) return MainModTypeEnum.GameFile;
                if (isReadOnly|| SimsMod.Categories == (int)PackageCategoriesEnum.ErorPackage) return MainModTypeEnum.NotAnalyzed;
                if (SMP.ResourceList.Count == 0 || SMP.AboutFile.Length == 0) return MainModTypeEnum.Empty;
                if (!isReadOnly && !isFilesCopies && !isFilesConflicts) return MainModTypeEnum.NormalFile;
                if (isFilesCopies) tmp |= MainModTypeEnum.CopyFile;
                if (ConflictType.HasFlag(ConflictTypeModEnum.ConflictGame)) tmp |= MainModTypeEnum.ConflictGame;
                if (ConflictType.HasFlag(ConflictTypeModEnum.ConflictMod)) tmp |= MainModTypeEnum.ConflictMods;
            }
           
            // Non-package files end here, and so does a file with conflicts whose ConflictType was
            // never set, so FileTypesConflict must run first.
            if (tmp == MainModTypeEnum.None) return MainModTypeEnum.NotAnalyzed;
            return tmp;
        }

        public void FileTypesConflict()
        {
            if (isFilesConflicts)
            {
                // Splits the conflicting files by isGameFile; for example, two mod partners and
                // one game partner set both flags. With no conflicts, ConflictType is left
                // unchanged.
                int ConflictMod = (from x in FilesConflictsResource.Keys where !x.isGameFile select x).Count();
                int ConflictGame = (from x in FilesConflictsResource.Keys where x.isGameFile select x).Count();
                if (ConflictMod > 0 && ConflictGame > 0) ConflictType = ConflictTypeModEnum.ConflictMod | ConflictTypeModEnum.ConflictGame;
                else if (ConflictMod > 0) ConflictType = ConflictTypeModEnum.ConflictMod;
                else if (ConflictGame > 0) ConflictType = ConflictTypeModEnum.ConflictGame;
            }

        }

        public void Disabling()
        {
            if(!isGameFile) SimsMod.Disabling();
        }
        public void UnDisabling()
        {
            // Unlike Disabling, this has no game-file check.
            SimsMod.ToSimsModDisabled().UnDisabling();
        }
        public void Dispose()
        {
            if (disposed)
                return;
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void ThisTS4()
        {
            // Adds the file to the shared set read by isThisTS4; this must happen before a ModInfo
            // is constructed for it to affect isReadOnly.
            ThisTheSims4.FTTS4.Add(SimsMod.AboutFile);
        }
        public void ThisNoTS4()
        {
            ThisTheSims4.FTTS4.Remove(SimsMod.AboutFile);
        }

        public override string ToString()
        {
            return string.Empty + $"ConflictType: {ConflictType.ToString()}{Environment.NewLine}" +
                $"isFilesConflicts: {isFilesConflicts}{Environment.NewLine}"+
                $"isFilesCopys: {isFilesCopies}{Environment.NewLine}" +
                $"isGameFile: {isGameFile}{Environment.NewLine}" +
                $"isReadOnly: {isReadOnly}{Environment.NewLine}";
        }

        protected virtual void Dispose(bool disposing)
        {

            if (disposing)
            {
                // Releases the opened file and drops both collections; members that read them,
                // such as isFilesCopies, throw after this.
                SimsMod.Dispose();
                SimsMod = null;

                FilesCopies?.Clear();
                FilesCopies = null;

                FilesConflictsResource.Clear();
                FilesConflictsResource = null;
            }
            disposed = true;
        }
    }

}
