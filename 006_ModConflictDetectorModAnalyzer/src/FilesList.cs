/*
 * Loads mod files into a list of ModInfo objects and keeps an index, Resources, from each package
 * resource to every mod that contains it. Files are added in parallel through GetNewModInfo, which
 * builds a ModInfo and calls Add; Add stores it and, for packages, records its resources under a
 * lock. Once loading is done, AnalysisFiles walks the index and compares mods that share a
 * resource, recording identical files as copies, other sharers as conflicts, or both. Per-file
 * load errors are raised on the UI dispatcher so a handler can ask for a retry.
 */
using PribeTo.Collections;
using PribeTo.FileSystem;
using PribeTo.SimsMods;
using ModConflictDetector.ModAnalyzer.Handlers;
using ModConflictDetector.ModAnalyzer.Infos;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;


namespace ModConflictDetector.ModAnalyzer
{
    public class FilesList : DictionaryList<ModInfo>, IDisposable
    {
        /// <summary>
        /// Each key maps to the mods that list that resource, in the order they were indexed; a mod
        /// appears once per resource it holds, so a key with two or more mods marks a shared
        /// resource.
        /// </summary>
        public Dictionary<TheSims4PackageIndexResource, DictionaryList<ModInfo>> Resources = new Dictionary<TheSims4PackageIndexResource, DictionaryList<ModInfo>>();       
        /// <summary>
        /// Guards Resources, because LoadResources runs on Parallel.For threads and Dictionary is
        /// not safe for concurrent writes.
        /// </summary>
        private Object LockResources = new object();
        public event GetModInfoExceptionEventHandler GetModInfoExceptionEvent;
        public FilesList(String[] allfile, bool isGame = false, bool fullload = false)
        {
            // One more worker than cores, so on an 8-core machine up to 9 files load at once.
            var op = new ParallelOptions { MaxDegreeOfParallelism = Environment.ProcessorCount + 1 };
            // No handler can be attached to GetModInfoExceptionEvent while the constructor runs,
            // so errors here fire with no listener and the file is dropped unless the event args
            // start out asking for a retry.
            Parallel.For(0, allfile.Length, op, i =>
            {
                GetNewModInfo(allfile[i], fullload, isGame);
            });
        }
        /// <summary>
        /// Adds fls under every resource key it contains; LoadResources is called only from Add.
        /// </summary>
        private void LoadResources(ModInfo fls)
        {
            // Read-only mods that are not game files stay out of the index, so they never show up
            // as copies or conflicts.
            if (fls.isGameFile || !fls.isReadOnly) { 
            if(fls.SimsMod.TypeISimsMod == PribeTo.SimsMods.Enums.TypeISimsModEnum.Package){
            SimsModPackage s = fls.SimsMod.ToSimsModPackage();        
            try {
                var resl = s.ResourceList;
                int length = resl.Count;                
                for (int j = 0; j < length; j++)
                {
                    lock (LockResources)
                    {
                        TheSims4PackageIndexResource r = resl[j];
                        if (Resources.ContainsKey(r))
                        {
                            Resources[r].Add(fls);
                        }
                        else
                        {
                            Resources[r] = new DictionaryList<ModInfo>() { fls };
                        }
                    }
                }
            }
            catch {
                // Any failure while reading or indexing marks the mod read-only; keys already
                // added before the failure stay in Resources.
                fls.isReadOnly = true;
            }
            }
            }
        }
         /// <summary>
         /// LoadFile creates the list this way and then fills it through AddFile.
         /// </summary>
         public FilesList() { }
        /// <summary>
        /// Hides the base Add rather than overriding it, so resources are indexed only when the
        /// call goes through a FilesList reference.
        /// </summary>
        public new void Add(ModInfo obj)
        {
            base.Add(obj);
            LoadResources(obj);
        }        
        public ModInfo AddFile(String file, bool isGame = false, bool fullload = false)
        {            
            return GetNewModInfo(file, fullload, isGame);
        }
        private ModInfo GetNewModInfo(String file, bool FullLoad, bool isGame = false) {
            ModInfo fls = null;
            try
            {
                 fls = new ModInfo(file, isGame, FullLoad);
                Add(fls);
                return fls;
            }
            catch (Exception e)
            {
                var se = new GetModInfoExceptionEventArgs(file, e);
                // Blocks the loader thread until the UI-thread handler has set Retry or Ignore on
                // se.
                Application.Current.Dispatcher.BeginInvoke((Action)(() => GetModInfoExceptionEvent?.Invoke(this, se))).Wait();
                // Retries as many times as the handler asks, one recursive call per attempt.
                if (se.Retry) return GetNewModInfo(file, FullLoad, isGame);
                if (se.Ignore) return null;
            }
            return null;
        }
        public void AddFilesRange(String[] allfile, bool isGame = false, bool DoubleFile = false, bool fullload = false)
        {
            int length = allfile.Length;
            for (var i = 0; i < length; i++)
            {                
                String file = allfile[i];
                // With DoubleFile set, a path already in the list by full name is skipped;
                // otherwise the same file can be loaded twice. Exists scans the whole list for
                // each file.
                if (!DoubleFile || !this.Exists(x => x.SimsMod.AboutFile.FullName == file))
                {
                    GetNewModInfo(file, fullload, isGame);
                }
            }
        }
        /// <summary>
        /// Merges another list, for example the game data in LoadFile, adding its mods and
        /// appending its per-resource mods to this index.
        /// </summary>
        public void AddRange(FilesList list)
        {
            base.AddRange(list);
            foreach (KeyValuePair<TheSims4PackageIndexResource, DictionaryList<ModInfo>> entry in list.Resources)
            {
                int length = entry.Value.Count;
                for (int i = 0; i < length; i++)
                {
                    TheSims4PackageIndexResource r = entry.Key;
                    if (Resources.ContainsKey(r))
                    {
                        Resources[r].Add(entry.Value[i]);
                    }
                    else
                    {
                        Resources[r] = new DictionaryList<ModInfo>() { entry.Value[i] };
                    }
                }
            }
        }
        /// <summary>
        /// For each resource shared by several mods, compares every ordered pair and adds j to i's
        /// FilesCopies when the file contents match.
        /// </summary>
        private void FindDuplicatesOnly()
        {
            foreach (KeyValuePair<TheSims4PackageIndexResource, DictionaryList<ModInfo>> entry in this.Resources)
            {
                if (entry.Value.Count > 1)
                {
                    int length = entry.Value.Count;
                    for (var i = 0; i < length; i++)
                    {
                        for (int j = 0; j < length; j++)
                        {

                            // The FilesCopies check keeps a pair already found identical from
                            // being compared again on the next resource they share, e.g. mods A
                            // and B sharing three resources are compared once for A→B.
                            if (entry.Value[i] != entry.Value[j] && !entry.Value[i].FilesCopies.Contains(entry.Value[j]))
                            {
                                if (Files.IsIdentical(entry.Value[i].SimsMod.StreamFile, entry.Value[j].SimsMod.StreamFile))
                                {
                                    entry.Value[i].FilesCopies.Add(entry.Value[j]);
                                }
                            }
                        }
                        // Runs once per mod for each shared resource it holds, after its row of
                        // comparisons.
                        entry.Value[i].FileTypesConflict();
                    }
                }
            }
        }
        /// <summary>
        /// Records, for each mod, which resources it shares with each other mod, with no content
        /// comparison.
        /// </summary>
        private void SearchConflictOnly()
        {
            // length > 1 по количеству скоиреовванных ресурсов
            foreach (KeyValuePair<TheSims4PackageIndexResource, DictionaryList<ModInfo>> entry in this.Resources)
            {
                if (entry.Value.Count > 1)
                {
                    int length = entry.Value.Count;
                    for (var i = 0; i < length; i++)
                    {
                        for (int j = 0; j < length; j++)
                        {
                            // Both directions are filled because j covers the whole list: if A and
                            // B share R1 and R2, A's entry for B and B's entry for A each end up
                            // as [R1, R2].
                            if (entry.Value[i] != entry.Value[j])
                            {
                                if (entry.Value[i].FilesConflictsResource.ContainsKey(entry.Value[j]))
                                {
                                    entry.Value[i].FilesConflictsResource[entry.Value[j]].Add(entry.Key);
                                }
                                else
                                {
                                    entry.Value[i].FilesConflictsResource[entry.Value[j]] = new List<TheSims4PackageIndexResource>() { entry.Key };
                                }
                            }
                        }
                        entry.Value[i].FileTypesConflict();
                    }
                }
            }
        }
        /// <summary>
        /// Mods with identical contents are recorded only as copies, and any other pair sharing the
        /// resource is recorded as a conflict on that resource.
        /// </summary>
        private void FindDuplicatesAndSearchConflict()
        {
            foreach (KeyValuePair<TheSims4PackageIndexResource, DictionaryList<ModInfo>> entry in this.Resources)
            {
                if (entry.Value.Count > 1)
                {
                    int length = entry.Value.Count;
                    for (var i = 0; i < length; i++)
                    {
                        for (int j = 0; j < length; j++)
                        {
                            // Once a pair is marked identical it is skipped for later shared
                            // resources, so it never gains a conflict entry afterwards.
                            if (entry.Value[i] != entry.Value[j] && !entry.Value[i].FilesCopies.Contains(entry.Value[j]))
                            {
                                if (Files.IsIdentical(entry.Value[i].SimsMod.StreamFile, entry.Value[j].SimsMod.StreamFile))
                                {
                                    entry.Value[i].FilesCopies.Add(entry.Value[j]);
                                }
                                else if (entry.Value[i].FilesConflictsResource.ContainsKey(entry.Value[j]))
                                {
                                    entry.Value[i].FilesConflictsResource[entry.Value[j]].Add(entry.Key);
                                }
                                else
                                {
                                    entry.Value[i].FilesConflictsResource[entry.Value[j]] = new List<TheSims4PackageIndexResource>() { entry.Key };
                                }
                            }
                        }
                        entry.Value[i].FileTypesConflict();
                    }
                }
            }
        }
        /// <summary>
        /// When both flags are false none of the three passes runs and the mods are left
        /// unanalysed.
        /// </summary>
        public void AnalysisFiles(bool FindDuplicates = false, bool SearchConflict = false)
        {
            if (FindDuplicates && !SearchConflict)
            {
                FindDuplicatesOnly();
                return;
            }
            if (!FindDuplicates && SearchConflict)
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
        
        public delegate void FindDuplicatesEventsHandler (int i);
        private bool disposed = false;
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// A second call returns at once; after disposal Resources is null.
        /// </summary>
        protected virtual void Dispose(Boolean disposing)
        {
            if (disposed)
                return;
            if (disposing)
            {
                this.Clear();
                Resources.Clear();
                Resources = null;
            }
            disposed = true;
        }
    }
}
