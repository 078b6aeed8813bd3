/*
 * Loads mod package files into an in-memory list, indexes their resources by type, and finds
 * duplicates and resource conflicts among them on thread-pool threads. GameAnalyzer finds the game
 * folder and fills a static list of game packages. It tries a registry lookup first, then a saved
 * folder, then one the user picks. LoadFile merges that list into its own when the scan options
 * ask for it. LoadFile runs a whole scan on a BackgroundWorker: it lists files, feeds them to
 * FilesList, merges game data, runs the chosen analysis, reports progress to the window and fills
 * the window when the worker completes. A small wrapper shows message boxes with optional text
 * lookup, and ThisTheSims4 keeps a list of file records persisted as XML in a file it holds open.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms;
using System.Windows.Input;

using ModConflictDetector.Settings;

using T = System.T;

namespace System.Windows
{
    /// <summary>
    /// Static wrapper around the WPF MessageBox whose only addition to MessageBox.Show is an
    /// optional pass of text and caption through T.String.
    /// </summary>
    public class MessageBoxTranslation
    {
        /// <summary>
        /// When Translation is true, text is passed to T.String together with par, and caption is
        /// passed alone; otherwise both are shown as given and par is ignored. Unlike
        /// MessageBox.Show, options default to DefaultDesktopOnly, so callers who omit it get that
        /// option.
        /// </summary>
        public static System.Windows.MessageBoxResult Show(bool Translation,
            string text,
            string caption = "",
            MessageBoxButton button = System.Windows.MessageBoxButton.OK,
            MessageBoxImage icon = System.Windows.MessageBoxImage.None,
            System.Windows.MessageBoxResult result = System.Windows.MessageBoxResult.OK,
            System.Windows.MessageBoxOptions options = /*options:*/(MessageBoxOptions.DefaultDesktopOnly),
            params object[] par)
        {
            if (Translation)
            {
                return System.Windows.MessageBox.Show(T.String(text, par), T.String(caption), button, icon, result, options);
            }
            else
            {
                return System.Windows.MessageBox.Show(text, caption, button, icon, result, options);
            }
        }
    }
}

namespace ModConflictDetector.GameAnalyzer
{
    public class GameAnalyzer
    {
        /// <summary>
        /// Game packages found by the last successful CheckingImageGame; starts empty and is
        /// replaced, not appended to, on each success. LoadFile merges it into its own list when
        /// the game scan option is set.
        /// </summary>
        public static ModConflictDetector.ModAnalyzer.FilesList GameData = new ModConflictDetector.ModAnalyzer.FilesList();

        /// <summary>
        ///     <para>Проверка директории с игрой. Если директория неизвестна, предлагается выбор директории игры.</para>
        /// </summary>
        public static bool CheckingImageGame()
        {
            // With IsGameLoad off nothing is scanned, GameData keeps its old contents and the
            // method returns false.
            if (ClassSettings.IsGameLoad)
            {
                string GameDir = string.Empty;

                try
                {
                    // A null result from the registry lookup is turned into an exception so it
                    // takes the same catch path as a lookup that throws. A registry hit does not
                    // update ClassSettings.GameDir.
                    if (((string)(GameDir = PribeTo.RegisterGame.RegisterGame.InstallDir(/*s*/PribeTo.RegisterGame.RegisterGame.SOFTWARE + "\\Maxis" + "\\The Sims 4", /*t*/PribeTo.RegisterGame.RegisterGame.TypeGame.AmbitionsEA)) == null)) { throw new Exception(/*s*/"No game"); }
                }
                catch
                {
                    // Fallback path: use the saved folder if it still exists; otherwise ask Yes/No
                    // and, on Yes, let the user pick a folder, which is also saved in settings.
                    // Answering No leaves GameDir empty.
                    if (!Directory.Exists(ClassSettings.GameDir))
                    {
                        if (System.Windows.MessageBox.Show(/*s*/T.String("s_mb_t7"),
                                                           /*h*/T.String("s_mb_h2"),
                                                           System.Windows.MessageBoxButton.YesNo,
                                                           MessageBoxImage.Warning) == MessageBoxResult.Yes)
                        {
                            ClassSettings.GameDir = GameDir = StartScan.OpenDir();
                        }
                    }
                    else
                    {
                        GameDir = ClassSettings.GameDir;
                    }
                }

                // An empty or whitespace folder (the user said No, or the picker returned nothing)
                // gives false. Otherwise every .package file in the whole folder tree is loaded
                // with isGame set, which LoadResources always indexes.
                if (!String.IsNullOrWhiteSpace(GameDir))
                {
                    GameData = new ModConflictDetector.ModAnalyzer.FilesList(Directory.GetFiles(GameDir, "*.package", SearchOption.AllDirectories), true);
                    return true;
                }
            }

            return false;
        }
    }
}


namespace ModConflictDetector.ModAnalyzer
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Threading;

    using PribeTo.ObvoTra;
    using PribeTo.SimsMods;
    using PribeTo.SimsMods.Enums;

    using ModConflictDetector.ModAnalyzer.Infos;
    using ModConflictDetector.ModAnalyzer.ThisIsTheSims4;
    using ModConflictDetector.Settings;

    /// <summary>
    /// Список файлов.
    /// </summary>
    public class FilesList : List<ModInfo>, IDisposable
    {
        // не удалять!
        public volatile Dictionary<uint, List<ResourceInfo>> Resources = new Dictionary<uint, List<ResourceInfo>>();

        /// <summary>
        /// Loads each path in array order through GetNewModInfo with no duplicate-path check,
        /// unlike AddFilesRange with DoubleFile set.
        /// </summary>
        public FilesList(string[] allfile, bool isGame = false, bool fullload = false) : base()
        {
            int _z = allfile.Length;
            for (int i = 0; i < _z; i++)
            {
                GetNewModInfo(allfile[i], fullload, isGame);
            }
        }

        /// <summary>
        /// Сбор обобщенной информации
        /// </summary>
        /// <param name="fls"></param>
        private void LoadResources(ModInfo fls)
        {
            // Only game files and files not already marked read-only are indexed, and only when
            // their container is a package; any other file still joins the list but adds nothing
            // to Resources, so no other file can match a resource against it.
            if ((fls.isGameFile) || (!fls.isReadOnly))
            {
                if (fls.PC.TypeISimsMod == PribeTo.SimsMods.Enums.TypeISimsModEnum.ClassSimsModPackage)
                {
                    var t = fls.PC.ToSimsModPackage();
                    try
                    {
                        var RL = t.ResourceList;

                        // An empty resource list leaves Resources untouched.
                        if (RL.Count == 0)
                        {
                            return;
                        }

                        // Each resource is appended to the bucket for its Type, and the bucket is
                        // created on first use. For example, files A and B that each hold one
                        // resource of type 5 end with Resources[5] holding A's entry then B's
                        // entry.
                        for (int i0 = RL.Count, i1 = 0; i1 < i0; i1++)
                        {
                            var item = RL[i1];

                            if (Resources.ContainsKey(item.Type))
                            {
                                Resources[item.Type].Add(new ResourceInfo { File = fls, Resource = item });
                            }
                            else
                            {
                                var Temp = new List<ResourceInfo>();
                                Temp.Add(new ResourceInfo { File = fls, Resource = item });
                                Resources[item.Type] = Temp;
                            }
                        }
                    }
                    catch
                    {
                        // Any failure while reading the resource list marks the file read-only,
                        // which drops it from the sets the analysis methods work on; entries added
                        // before the failure stay in Resources.
                        fls.isReadOnly = true;
                    }
                }
            }
        }

        /// <summary>
        /// With DoubleFile set, a path already in the list is skipped, matched as an exact,
        /// case-sensitive string against each file's full name; without it the same file can be
        /// added twice.
        /// </summary>
        public void AddFile(string file, bool isGame = false, bool DoubleFile = false, bool fullload = false)
        {
            if (DoubleFile)
            {
                if (this.Exists(x => x.PC.AboutFile.FullName == file)) { return; }
            }

            GetNewModInfo(file, fullload, isGame);
        }

        /// <summary>
        /// Empty list with an empty index; LoadFile.Reset starts each scan from one, and GameData
        /// starts as one.
        /// </summary>
        public FilesList()
        {

        }

        /// <summary>
        /// The ModInfo is indexed before it is appended, so its resources are already in Resources
        /// when the file joins the list.
        /// </summary>
        private void GetNewModInfo(string file, bool FullLoad, bool isGame = false)
        {
            var mmm = new ModInfo(file, isGame, FullLoad);
            LoadResources(mmm);
            this.Add(mmm);
        }

        /// <summary>
        /// Same per-path rule as AddFile; the duplicate check also sees paths added earlier in this
        /// same call.
        /// </summary>
        public void AddFilesRange(string[] allfile, bool isGame = false, bool DoubleFile = false, bool fullload = false)
        {
            int _z = allfile.Length;
            for (int i = 0; i < _z; i++)
            {
                if (DoubleFile)
                {
                    if (this.Exists(x => x.PC.AboutFile.FullName == allfile[i])) { continue; }
                }

                GetNewModInfo(allfile[i], fullload, isGame);
            }
        }

        /// <summary>
        /// Appends the other list's files and merges its resource buckets type by type, creating
        /// any missing buckets; entries are reused, not read again from disk. There is no duplicate
        /// check, so merging the same list twice indexes its entries twice.
        /// </summary>
        public void AddRange(FilesList list)
        {
            base.AddRange(list);

            foreach (var group in list.Resources)
            {
                foreach (var item in group.Value)
                {
                    if (Resources.ContainsKey(group.Key))
                    {
                        Resources[group.Key].Add(item);
                    }
                    else
                    {
                        var Temp = new List<ResourceInfo>();
                        Temp.Add(item);
                        Resources[group.Key] = Temp;
                    }
                }
            }
        }

        /// <summary>
        /// Compares pairs of files not marked read-only with TwoFiles.IsIdentical and links
        /// identical ones both ways in FilesCopys; read-only files are neither compared nor
        /// processed.
        /// </summary>
        private void FindDuplicatesOnly()
        {
            List<ModInfo> FS = this.FindAll(x => !x.isReadOnly);

            int TBegin = 0,
                TEnd = FS.Count,
                to = TEnd - TBegin; // интервал
            // Work is split into thr contiguous slices of FS, one per thread-pool item, and the
            // last slice also takes the remainder. For example, 4 processors and SpeedMultiplier 2
            // give thr = 8; with 20 files si = 2, so the slices are 0–2, 2–4, … 12–14 and the last
            // is 14–20. With fewer files than thr, si is 0 and the last item does all the work.
            int thr = System.Environment.ProcessorCount * ClassSettings.SpeedMultiplier;
            int si = to / thr; // шаг

            // rez counts the read-only files skipped here, so reported progress starts past them
            // and done + rez reaches this.Count once every slice finishes. r1 counts work items
            // still running.
            int rez = this.Count - FS.Count,
                r1 = thr,
                repo = 0;

            // The calling thread blocks on mre until the last work item finishes, so the method
            // returns only after all results are recorded.
            using (ManualResetEvent mre = new ManualResetEvent(false))
            {
                for (int k = 0; k < thr; k++)
                {
                    int start = k * si + TBegin;
                    int end = k == thr - 1 ? TEnd : start + si;

                    ThreadPool.QueueUserWorkItem((a) =>
                    {
                        for (int i1 = start; i1 < end; i1++)
                        {
                            for (int i = start; i < FS.Count; i++)
                            {
                                if ((FS[i1] != FS[i]) &&
                                    (!FS[i1].FilesCopys.Contains(FS[i1])) &&
                                    (!FS[i].FilesCopys.Contains(FS[i1])) &&
                                    (TwoFiles.IsIdentical(FS[i1].PC.AboutFile.FullName, FS[i].PC.AboutFile.FullName, FS[i1].PC.StreamFile, FS[i].PC.StreamFile))
                                   )
                                {
                                    FS[i1].FilesCopys.Add(FS[i]);
                                    FS[i].FilesCopys.Add(FS[i1]);
                                }
                            }

                            // FileTypesConflict is called on each file after its own search; the
                            // other two analysis methods end each file the same way.
                            FS[i1].FileTypesConflict();

                            // Interlocked keeps the shared counter exact across pool threads. The
                            // event fires on those pool threads, not on the caller's thread.
                            int done = Interlocked.Increment(ref repo);
                            FindDuplicatesReportEvent?.Invoke(done + rez);

                        }

                        // Each item decrements r1 as it exits, and the one that brings it to zero
                        // releases the waiting caller.
                        if (Interlocked.Decrement(ref r1) == 0)
                        {
                            mre.Set();
                        }
                    });
                }
                mre.WaitOne();
            }
        }

        /// <summary>
        /// For each file not marked read-only, looks up each of its resources in Resources and
        /// records every other file holding a resource with the same Type, Group and Instance in
        /// FilesConflictsResource, keyed by that other file. Threading and progress work as in
        /// FindDuplicatesOnly.
        /// </summary>
        private void SearchConflictOnly()
        {
            List<ModInfo> FS = this.FindAll(x => !x.isReadOnly);

            int TBegin = 0,
                TEnd = FS.Count,
                to = TEnd - TBegin; // интервал
            int thr = System.Environment.ProcessorCount * ClassSettings.SpeedMultiplier;
            int si = to / thr; // шаг

            int rez = this.Count - FS.Count,
                r1 = thr,
                repo = 0;

            using (ManualResetEvent mre = new ManualResetEvent(false))
            {
                for (int k = 0; k < thr; k++)
                {
                    int start = k * si + TBegin;
                    int end = k == thr - 1 ? TEnd : start + si;

                    ThreadPool.QueueUserWorkItem((a) =>
                    {
                        for (int i1 = start; i1 < end; i1++)
                        {
                            // This side's resources are read from the file itself; the index
                            // supplies only the other side of each match.
                            var RL1 = FS[i1].PC.ToSimsModPackage().ResourceList;
                            for (int ii1 = 0; ii1 < RL1.Count; ii1++)
                            {
                                // The Type bucket narrows the search, and a Type found in no
                                // indexed file is skipped. For example, A's resource with type 5,
                                // group 0 and instance 9 matches B's entry with the same three
                                // values, so A's FilesConflictsResource[B] gets B's entry; B gets
                                // A's entry when B's own loop reaches that resource.
                                if (Resources.ContainsKey(RL1[ii1].Type))
                                {
                                    var conflicts = Resources[RL1[ii1].Type].FindAll(x => x.Resource.Instance == RL1[ii1].Instance &&
                                                                                          x.Resource.Group == RL1[ii1].Group &&
                                                                                          x.Resource.Type == RL1[ii1].Type &&
                                                                                          x.File != FS[i1]);
                                    if (conflicts.Count > 0)
                                    {
                                        foreach (var item in conflicts)
                                        {
                                            // Several resources shared with the same other file
                                            // collect in one list under that file.
                                            if (FS[i1].FilesConflictsResource.ContainsKey(item.File))
                                            {
                                                FS[i1].FilesConflictsResource[item.File].Add(item);
                                            }
                                            else
                                            {
                                                var newBaseList = new List<ResourceInfo>();
                                                newBaseList.Add(item);
                                                FS[i1].FilesConflictsResource[item.File] = newBaseList;

                                            }
                                        }
                                    }
                                }
                            }

                            FS[i1].FileTypesConflict();

                            int done = Interlocked.Increment(ref repo);
                            FindDuplicatesReportEvent?.Invoke(done + rez);

                        }

                        if (Interlocked.Decrement(ref r1) == 0)
                        {
                            mre.Set();
                        }
                    });
                }
                mre.WaitOne();
            }
        }

        /// <summary>
        /// Same as SearchConflictOnly, except that two files found sharing a resource are first
        /// checked for being identical. Identical files are recorded as copies instead of
        /// conflicts.
        /// </summary>
        private void FindDuplicatesAndSearchConflict()
        {
            // Only pairs that share a resource are tested for identity, unlike FindDuplicatesOnly,
            // which compares every pair; files that share no resource are never linked as copies
            // here.
            List<ModInfo> FS = this.FindAll(x => !x.isReadOnly);

            int TBegin = 0,
                TEnd = FS.Count,
                to = TEnd - TBegin; // интервал
            int thr = System.Environment.ProcessorCount * ClassSettings.SpeedMultiplier;
            int si = to / thr; // шаг

            int rez = this.Count - FS.Count,
                r1 = thr,
                repo = 0;

            using (ManualResetEvent mre = new ManualResetEvent(false))
            {
                for (int k = 0; k < thr; k++)
                {
                    int start = k * si + TBegin;
                    int end = k == thr - 1 ? TEnd : start + si;

                    ThreadPool.QueueUserWorkItem((a) =>
                    {
                        for (int i1 = start; i1 < end; i1++)
                        {
                            var RL1 = FS[i1].PC.ToSimsModPackage().ResourceList;
                            for (int ii1 = 0; ii1 < RL1.Count; ii1++)
                            {
                                if (Resources.ContainsKey(RL1[ii1].Type))
                                {
                                    var conflicts = Resources[RL1[ii1].Type].FindAll(x => x.Resource.Instance == RL1[ii1].Instance &&
                                                                                          x.Resource.Group == RL1[ii1].Group &&
                                                                                          x.Resource.Type == RL1[ii1].Type &&
                                                                                          x.File != FS[i1]);
                                    if (conflicts.Count > 0)
                                    {
                                        foreach (var item in conflicts)
                                        {
                                            // Once a pair is linked as copies, the other file's
                                            // loop skips it instead of comparing the two again.
                                            if ((!FS[i1].FilesCopys.Contains(item.File)) &&
                                                (!item.File.FilesCopys.Contains(FS[i1])))
                                            {
                                                if (TwoFiles.IsIdentical(FS[i1].PC.AboutFile.FullName,
                                                                         item.File.PC.AboutFile.FullName,
                                                                         FS[i1].PC.StreamFile,
                                                                         item.File.PC.StreamFile))
                                                {
                                                    // Identical files are linked in both directions and
                                                    // are not recorded as conflicting with each other.
                                                    FS[i1].FilesCopys.Add(item.File);
                                                    item.File.FilesCopys.Add(FS[i1]);
                                                }
                                                else
                                                {
                                                    if (FS[i1].FilesConflictsResource.ContainsKey(item.File))
                                                    {
                                                        FS[i1].FilesConflictsResource[item.File].Add(item);
                                                    }
                                                    else
                                                    {
                                                        var newBaseList = new List<ResourceInfo>();
                                                        newBaseList.Add(item);
                                                        FS[i1].FilesConflictsResource[item.File] = newBaseList;

                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            FS[i1].FileTypesConflict();

                            int done = Interlocked.Increment(ref repo);
                            FindDuplicatesReportEvent?.Invoke(done + rez);

                        }

                        if (Interlocked.Decrement(ref r1) == 0)
                        {
                            mre.Set();
                        }
                    });
                }
                mre.WaitOne();
            }
        }

        #region Events

        /// <summary>
        /// Receives the running count of processed files, with the skipped read-only files included
        /// (done + rez).
        /// </summary>
        public delegate void FindDuplicatesEventsHandler(int i);

        public event FindDuplicatesEventsHandler FindDuplicatesReportEvent;

        #endregion

        #region For Event All

        /// <summary>
        /// These three hooks are stored here and nothing else in this class reads them; LoadFile
        /// assigns them before analysis.
        /// </summary>
        public AfterDeletionsDelegate AfterDeletionsEventAll
        {
            get;
            set;
        }

        public Action BeforeEventAll
        {
            get;
            set;
        }

        public Action AfterEventAll
        {
            get;
            set;
        }


        #endregion

        /// <summary>
        /// Chooses one analysis method from the two flags; with both false nothing runs and no
        /// progress is reported.
        /// </summary>
        public void AnalysisFiles(bool FindDuplicates = false, bool SearchConflict = false)
        {
            if (FindDuplicates && (!SearchConflict))
            {
                FindDuplicatesOnly();
                return;
            }
            
            if ((!FindDuplicates) && SearchConflict)
            {
                SearchConflictOnly();
                return;
            }

            if (FindDuplicates && SearchConflict)
            {
                FindDuplicatesAndSearchConflict();
                return;
            }
        }

        #region IDisposable Support

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// After disposal the list is empty, Resources is null and progress subscribers are gone,
        /// so the instance must not be loaded again; LoadFile.Reset creates a new one instead. A
        /// second Dispose call does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposed) { return; }
            if (disposing)
            {
                this.Clear();
                Resources.Clear();
                Resources = null;
                FindDuplicatesReportEvent = null;
            }
            disposed = true;
        }
        private bool disposed = false;

        #endregion

    }

}


namespace ModConflictDetector.ModAnalyzer
{
    using ModConflictDetector.Controls;
    using ModConflictDetector.ModAnalyzer;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    /// <summary>
    /// Загрузка файлов.
    /// </summary>
    public class LoadFile : IDisposable
    {

        /// <summary>
        /// Created only in Reset, so Reset must run at least once before Load, or Load fails on a
        /// null worker.
        /// </summary>
        public System.ComponentModel.BackgroundWorker worker;
        /// <summary>
        /// The list one scan fills; Reset replaces it with a new, empty one.
        /// </summary>
        private FilesList fillis;
        private MainWindow Main;
        /// <summary>
        /// Cleared when a scan starts and set once its results are shown; it is static, so every
        /// LoadFile instance shares it.
        /// </summary>
        public static bool IsLoad;

        /// <summary>
        ///     Опции программы.
        /// </summary>
        [Flags]
        enum Options
        {
            /// <summary>
            ///     Опций нет.
            /// </summary>
            Null = /*00000*/ 0,

            /// <summary>
            ///     Включает сканирование игры.
            /// </summary>
            IsScanGame = /*00001*/ 1,

            /// <summary>
            ///     Включает рекурсивный поиск файлов в директории.
            /// </summary>
            RecursiveSearch = /*00010*/ 2,

            /// <summary>
            ///     Включает поиск дубликатов.
            /// </summary>
            FindDuplicates = /*00100*/ 4,

            /// <summary>
            ///     Включает поиск конфликтов.
            /// </summary>
            SearchСonflict = /*01000*/ 8,

            /// <summary>
            ///     Включает полную загрузку файлов.
            /// </summary>
            FullMode = 16
        }

        /// <summary>
        /// Signature of LockingControl and UnlockingControl, raised at the start and end of a scan
        /// so the window can disable and re-enable its controls.
        /// </summary>
        public delegate void LockingUnlockingControlDelegate(LoadFile sender);

        public event LockingUnlockingControlDelegate LockingControl;

        public event LockingUnlockingControlDelegate UnlockingControl;

        public LoadFile(MainWindow main)
        {
            Main = main;
        }

        /// <summary>
        ///     <para>Загрузить файлы из директории с возможностью доп. опций!</para>
        /// </summary>
        public void Load(StartScan.Result result)
        {
            // Clears IsLoad, shows the chosen folder and locks the controls. It then sets the wait
            // cursor and starts the worker with the window and the scan request.
            LoadFile.IsLoad = false;

            if (result.Type == StartScan.Types.Dir)
            {
                var r = result.Reply as StartScan.Result.ResultType_Dir;
                Main.MainDir.Text = r.Dir;
            }

            // Raised without a null check, so a handler must be attached before Load is called.
            LockingControl(this);
            Main.Cursor = System.Windows.Input.Cursors.Wait;

            // Calling Load again while the worker is still busy makes RunWorkerAsync throw
            // InvalidOperationException.
            worker.RunWorkerAsync(new object[] { Main, result });
        }

        #region BGW
        /// <summary>
        /// ProgressPercentage serves as a command code, not a percentage: 0 sets the bar's maximum
        /// from UserState and 1 sets its value.
        /// </summary>
        private void worker_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            int y = (int)e.UserState;

            if (e.ProgressPercentage == 0)
            {
                Main.Progress.Maximum = y;
                Main.TaskbarItemInfo.ProgressState = System.Windows.Shell.TaskbarItemProgressState.Normal;
            }
            else if (e.ProgressPercentage == 1)
            {
                Main.Progress.Value = y;
                // The taskbar needs a fraction, for example value 5 over maximum 20 gives 0.25.
                Main.TaskbarItemInfo.ProgressValue = Main.Progress.Value / Main.Progress.Maximum;
            }
        }

        /// <summary>
        /// Runs on the UI thread after DoWork ends, also after a failure DoWork handled; in that
        /// case Reset has already replaced fillis, so the list shown is empty. Only files with
        /// isVisible are shown, each with no conflict grouping.
        /// </summary>
        private void worker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            var FL = fillis.FindAll(x => x.isVisible);
            int count = FL.Count;

            var temp = new List<FileVisualFileTS4ListViewItem>();

            for (int i = 0; i < count; i++)
            {
                temp.Add(new FileVisualFileTS4ListViewItem(FL[i], FileVisualFileTS4ListViewItem.ContentThis.VisualGroupConflicts.none));
            }

            Main.AllFile.ItemsSource = temp;

            IsLoad = true;
            UnlockingControl(this);
            Main.Progress.Value = Main.Progress.Maximum;
            Main.Cursor = System.Windows.Input.Cursors.Arrow;
            Main.TaskbarItemInfo.ProgressState = System.Windows.Shell.TaskbarItemProgressState.Indeterminate;
        }

        /// <summary>
        ///     Поток заполнения дерева директорий(работы со сканированием дерева)
        /// </summary>
        /// <param name="basetree">Основа.</param>
        /// <param name="dir">Очередная ветка.</param>
        private void TypeDirLoadTree(ItemCollection basetree, string dir)
        {
            // Adds a node for dir to basetree and then recurses into every subfolder, so the whole
            // tree is built in one pass. A folder with subfolders first gets a child "*" whose tag
            // and tooltip are the path plus "|*"; its own tag is the path plus "|-". The method
            // creates WPF items, so it must run on the UI thread.
            DirectoryInfo di = new DirectoryInfo(dir);

            TreeViewItem ti = new TreeViewItem()
            {
                Header = di.Name,
                Tag = (dir + /*special*/ "|" + "-"),
            };

            if (di.GetDirectories().Length != 0)
            {
                TreeViewItem ti2 = new TreeViewItem()
                {
                    Header = /*t*/ "*",
                    Tag = (dir + /*special*/ "|" + "*"),
                };

                ti2.ToolTip = ti2.Tag.ToString();

                ti.Items.Add(ti2);
            }

            basetree.Add(ti);

            // Читаем количество папок.
            foreach (var _xD in di.GetDirectories())
            {
                // Recursion depth equals folder depth, and GetDirectories is called twice for each
                // folder.
                TypeDirLoadTree(ti.Items, _xD.FullName);
            }
        }

        /// <summary>
        /// Runs on the worker thread. It lists the files and adds them one at a time, reporting
        /// progress. It merges game data if asked, then runs the chosen analysis, whose progress
        /// continues past the loading phase.
        /// </summary>
        private void worker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                BackgroundWorker self = (BackgroundWorker)sender;

                var ags = e.Argument as object[];

                // The window comes from the argument array; it is the same object Load stored in
                // the Main field.
                MainWindow Main = (MainWindow)ags[0];
                StartScan.Result result = (StartScan.Result)ags[1];

                string[] files = new string[0];
                Options o = Options.Null;

                if (result.Type == StartScan.Types.Dir)
                {
                    var r = result.Reply as StartScan.Result.ResultType_Dir;

                    // The request's options are read as Options flags; for a request that is not a
                    // folder, o stays Null, files stays empty and only game data can be added.
                    o = (Options)r.Options;

                    // The tree is filled through BeginInvoke because its items must be created on
                    // the window's thread; that call does not wait, so tree building overlaps file
                    // loading.
                    Main.AllFile.Dispatcher.BeginInvoke((ThreadStart)delegate ()
                    {
                        // Заполняем дерево директорий.
                        TypeDirLoadTree(Main.TreeDirs.Items, r.Dir);
                    });

                    files = Directory.GetFiles(r.Dir, r.SearchMask, o.HasFlag((Options.RecursiveSearch)) ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
                }

                // The maximum is twice the file count: the first half covers loading and the
                // second half covers analysis. For example, 10 files give a maximum of 20; loading
                // reports 0 to 9, and analysis reports 10 plus the processed count.
                self.ReportProgress(/*0*/0, files.Length * 2);

                #region Event Create 
                fillis.AfterEventAll = () =>
                {
                    Main.IsEnabled = true;
                    Main.StartMainLoadFileLoad(true);
                };

                fillis.AfterDeletionsEventAll = LoadFile_AfterDeletionsEvent;

                fillis.BeforeEventAll = () =>
                {
                    Main.IsEnabled = false;
                };
                #endregion

                for (int i1 = 0; i1 < files.Length; i1++)
                {
                    // Each path is added as a non-game file with no duplicate-path check, and full
                    // loading follows the FullMode flag.
                    fillis.AddFile(files[i1], false,
                                   false,
                                   o.HasFlag((Options.FullMode)));
                    self.ReportProgress(/*1*/1, i1);
                }

                // Game data is merged after the folder's files from GameAnalyzer's static list,
                // which CheckingImageGame must have filled beforehand.
                if (o.HasFlag(Options.IsScanGame))
                {
                    fillis.AddRange(GameAnalyzer.GameAnalyzer.GameData);
                }

                // Subscribed only after loading, so analysis reports land in the second half of
                // the bar. The handler runs on pool threads, and ReportProgress passes each value
                // on to ProgressChanged.
                fillis.FindDuplicatesReportEvent += new ModAnalyzer.FilesList.FindDuplicatesEventsHandler((rep) =>
                {
                    self.ReportProgress(/*1*/1, files.Length + rep);
                });

                // Blocks this worker thread until the chosen analysis has finished.
                fillis.AnalysisFiles(o.HasFlag((Options.FindDuplicates)), o.HasFlag((Options.SearchСonflict)));
            }
            catch (Exception exc)
            {
                // NewException decides whether the exception is rethrown. If it is not, the window
                // state is reset on the window's thread.
                if (ModConflictDetector.Exceptions.Exception.NewException(exc)) { throw; };
                // Invoke waits, so Reset has finished replacing the worker's list before
                // RunWorkerCompleted reads it.
                Main.Dispatcher.Invoke((Action)Reset);

            }
        }

        /// <summary>
        /// Returns the full paths of files directly inside basedir that match mask.
        /// </summary>
        private List<string> GetFiles(string basedir, string mask = "*", SearchOption opt = SearchOption.TopDirectoryOnly)
        {
            var ret = new List<string>();
            DirectoryInfo dir = new DirectoryInfo(basedir);
            var file = dir.GetFiles(mask);
            for (int i = 0; i < file.Length; i++)
            {
                ret.Add(file[i].FullName);
            }

            return ret;
        }

        private void fillis_FindDuplicatesReportEvent(double i)
        {

        }

        /// <summary>
        /// Reloads the window on success; otherwise shows an error box.
        /// </summary>
        private void LoadFile_AfterDeletionsEvent(bool result)
        {
            if (result)
            {
                Main.StartMainLoadFileLoad(true);
            }
            else
            {
                MessageBox.Show(/*s*/ System.T.String("s_mb_t6"), /*h*/System.T.String("s_mb_h1"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        #endregion

        #region IDisposable Support

        /// <summary>
        /// Clears the window's lists, tree and bar, then disposes the old worker and list. It then
        /// clears disposed so a later Dispose works again, builds a fresh worker wired to the three
        /// handlers, and creates an empty list. It touches controls, so it must run on the UI
        /// thread.
        /// </summary>
        public void Reset()
        {
            Main.Progress.Value = 0;
            Main.ResourceList.ItemsSource = null;
            Main.ConflictsFile.ItemsSource = null;
            Main.AllFile.ItemsSource = null;
            Main.TreeDirs.Items.Clear();

            Dispose();
            disposed = false;

            worker = new System.ComponentModel.BackgroundWorker();
            worker.WorkerSupportsCancellation = true;
            worker.WorkerReportsProgress = true;
            worker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.worker_DoWork);
            worker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.worker_RunWorkerCompleted);
            worker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.worker_ProgressChanged);

            fillis = new FilesList();
        }

        /// <summary>
        /// A second call returns early until Reset clears the flag.
        /// </summary>
        public void Dispose()
        {
            if (disposed) { return; }

            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool disposed = false;

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (worker != null)
                {
                    worker.Dispose();
                }
                if (fillis != null)
                {
                    fillis.Dispose();
                }
            }

            disposed = true;
        }
        #endregion
    }
}

namespace ModConflictDetector.ModAnalyzer.ThisIsTheSims4
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Xml.Serialization;

    using PribeTo;

    /// <summary>
    /// Static store of file records (name, creation time, length) persisted as XML. The file is
    /// opened when the type is first used and kept open with FileShare.None, so other attempts to
    /// open it fail while the stream is held.
    /// </summary>
    public class ThisTheSims4
    {
        [Serializable()]
        public class FileThisTheSims4 : List<FileThisTheSims4.FileInfo>
        {
            [Serializable()]
            public class FileInfo
            {
                /// <summary>
                /// The public parameterless constructor and settable properties let XmlSerializer
                /// create and fill records.
                /// </summary>
                public FileInfo()
                {

                }

                public string Name
                {
                    get;
                    set;
                }

                /// <summary>
                /// Holds the file's creation time.
                /// </summary>
                public DateTime Date
                {
                    get;
                    set;
                }

                public long Length
                {
                    get;
                    set;
                }
            }

            /// <summary>
            /// Raised by Add and Remove to persist the list; it is invoked without a null check, so
            /// they work only on a list with a handler, such as the one FTTS4 returns.
            /// </summary>
            public event Action Save;

            /// <summary>
            /// Overload taking a System.IO.FileInfo; List's own Add of a ready record remains
            /// callable and does not save.
            /// </summary>
            public void Add(System.IO.FileInfo fi)
            {
                base.Add(new
                            FileInfo()
                {
                    Date = fi.CreationTime,
                    Length = fi.Length,
                    Name = fi.Name
                });
                this.Save();
            }

            /// <summary>
            /// A record matches only when name, creation time and length all agree; the folder is
            /// not compared, so a same-named file elsewhere with equal time and size also matches.
            /// </summary>
            public bool Contains(System.IO.FileInfo fi)
            {
                return this.Exists(z => (z.Date == fi.CreationTime) && (z.Length == fi.Length) && (z.Name == fi.Name));
            }

            /// <summary>
            /// Removes every matching record, then saves even when nothing matched.
            /// </summary>
            public void Remove(System.IO.FileInfo fi)
            {
                var fff = FindAll(z => (z.Date == fi.CreationTime) && (z.Length == fi.Length) && (z.Name == fi.Name));
                foreach (var item in fff)
                {
                    base.Remove(item);
                }
                this.Save();
            }
        }

        private static FileThisTheSims4 _FTTS4;

        private static XmlSerializer serializer = new XmlSerializer(typeof(FileThisTheSims4));

        private static FileStream fs = new FileStream(SystemNames.LocalApp + "\\" + "ThisIsTheSims4" + ".data", FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);

        /// <summary>
        /// Loaded on first access. An empty file gives a new list, and so does content that
        /// Deserialize rejects with InvalidOperationException. The Save handler is attached once,
        /// to whichever list results.
        /// </summary>
        public static FileThisTheSims4 FTTS4
        {
            get
            {
                if (_FTTS4 == null)
                { // если объект не создан

                    if (fs.Length == 0)
                    {
                        _FTTS4 = new FileThisTheSims4();
                    }
                    else
                    {
                        try
                        {
                            _FTTS4 = (FileThisTheSims4)serializer.Deserialize(fs);
                        }
                        catch (InvalidOperationException)
                        {
                            _FTTS4 = new FileThisTheSims4();
                        }
                    }


                    _FTTS4.Save += _FTTS4_Save;
                }

                return _FTTS4; // возвращем объект
            }
        }

        /// <summary>
        /// Truncates the file so no old content remains and writes the whole list. It then closes
        /// the stream and reopens it, so the next save works on a new stream.
        /// </summary>
        private static void _FTTS4_Save()
        {
            fs.SetLength(0);
            serializer.Serialize(fs, FTTS4); // сериализуем

            fs.Dispose();
            fs.Close();
            fs = new FileStream(SystemNames.LocalApp + "\\" + "ThisIsTheSims4" + ".data", FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
        }

    }
}
