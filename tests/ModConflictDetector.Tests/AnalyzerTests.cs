/*
 * Builds small package files in a temporary folder and checks how the analyzer classifies them.
 * Pkg writes a package whose resources all share type T and group 0 and differ only by instance.
 * Open wraps a file in a ModInfo and records it, and Scan adds ModInfos to a fresh FilesList, on
 * which AnalysisFiles then runs. The tests read the outcome from MainFileType, the per-file
 * conflict map and the copy lists and flags, expecting files that hold the same key to conflict.
 * Dispose closes every opened ModInfo before the folder goes, and one test also writes the TS4
 * data file under the local application data folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using ModConflictDetector.ModAnalyzer;
using ModConflictDetector.ModAnalyzer.Infos;
using ModConflictDetector.ModAnalyzer.ThisIsTheSims4;
using PribeTo;
using PribeTo.SimsMods.Enums;
using Xunit;

namespace ModConflictDetector.Tests
{
    // The analyzer as LoadFile drives it: ModInfo per file, FilesList.Add (indexes the keys),
    // AddRange (merges the game list), AnalysisFiles. FilesList's own loaders name a WPF type and cannot run under Mono.
    public class AnalyzerTests : IDisposable
    {
        /// <summary>
        /// Every resource written here has this type and group 0, so in these tests a shared
        /// instance means a shared key.
        /// </summary>
        const uint T = 0x034AEECB;
        /// <summary>
        /// The key string for instance 1 is type, group and instance in hex, with the group padded
        /// to 8 digits and the instance to 16, which gives 0x0000000000000001 as the last part.
        /// </summary>
        const string Key1 = "0x034AEECB-0x00000000-0x0000000000000001";

        /// <summary>
        /// Holds every package of one test; xunit builds a new instance per test, so each test gets
        /// its own folder.
        /// </summary>
        readonly TestFiles.TempFolder dir = new TestFiles.TempFolder();
        /// <summary>
        /// Every ModInfo a test opens, kept so that Dispose can close them before the folder they
        /// read from is deleted.
        /// </summary>
        readonly List<ModInfo> opened = new List<ModInfo>();

        /// <summary>
        /// Writes one raw resource per instance with version argument 1, and each payload is
        /// TestFiles.Bytes of the name plus the instance: for example, a.package instance 2 gets
        /// Bytes("a.package2"), so no two resources hold the same bytes. It returns the bare name,
        /// which Open resolves inside the folder.
        /// </summary>
        string Pkg(string name, params ulong[] instances)
        {
            TestFiles.Package(dir.File(name), 1, 0, instances.Select(i => (T, 0u, i, TestFiles.Bytes(name + i), "raw")).ToArray());
            return name;
        }

        /// <summary>
        /// Passes isGame and fullLoad through unchanged and records the ModInfo in opened.
        /// </summary>
        ModInfo Open(string name, bool isGame = false, bool fullLoad = false)
        {
            var m = new ModInfo(dir.File(name), isGame, fullLoad);
            opened.Add(m);
            return m;
        }

        /// <summary>
        /// Adds the ModInfos in the order given, and Add indexes their keys; AnalysisFiles still
        /// has to be called on the returned list.
        /// </summary>
        static FilesList Scan(params ModInfo[] mods)
        {
            var l = new FilesList();
            foreach (var m in mods) l.Add(m);
            return l;
        }

        /// <summary>
        /// Closes the ModInfos first and removes the folder after them.
        /// </summary>
        public void Dispose()
        {
            foreach (var m in opened) m.Dispose();
            dir.Dispose();
        }

        [Fact]
        public void ModsSharingAKeyConflictAndAModWithOwnKeysIsNormal()
        {
            // a and b have the same size, so a comparison that does not rewind the streams would take them for copies
            var a = Open(Pkg("a.package", 1, 2));
            var b = Open(Pkg("b.package", 1, 3));
            var c = Open(Pkg("c.package", 4));
            var empty = Open(Pkg("empty.package"));
            // The first argument asks for copies and the second for conflicts, as the later calls
            // with false show. a(1,2) and b(1,3) share only instance 1, c(4) shares nothing and
            // empty has no resource.
            Scan(a, b, c, empty).AnalysisFiles(true, true);

            // The conflict map is keyed by the other ModInfo, so a lists b alone, and Key1 is the
            // only shared key seen from either side.
            Assert.Equal(new[] { b }, a.FilesConflictsResource.Keys);
            Assert.Equal(new[] { Key1 }, a.GetConflictResourceForFile(b).Select(r => r.GetResourceString()));
            Assert.Equal(new[] { Key1 }, b.GetConflictResourceForFile(a).Select(r => r.GetResourceString()));
            Assert.Empty(a.GetConflictResourceForFile(c));
            Assert.False(a.isFilesCopies || b.isFilesCopies);
            Assert.Equal(MainModTypeEnum.ConflictMods, a.MainFileType);
            Assert.Equal(MainModTypeEnum.ConflictMods, b.MainFileType);
            // c holds only keys of its own, and a package with no resource counts as Empty rather
            // than NormalFile.
            Assert.Equal(MainModTypeEnum.NormalFile, c.MainFileType);
            Assert.Equal(MainModTypeEnum.Empty, empty.MainFileType);
        }

        [Fact]
        public void ModSharingAKeyWithTheGameIsConflictGame()
        {
            var game = Open(Pkg("game.package", 1, 2), isGame: true);
            var m1 = Open(Pkg("m1.package", 1));
            var m2 = Open(Pkg("m2.package", 2, 3));
            var m3 = Open(Pkg("m3.package", 3));
            var mods = Scan(m1, m2, m3);
            // The game file is scanned in its own list and merged with AddRange, as LoadFile
            // merges the game list; the count of 4 shows that every entry survives the merge.
            mods.AddRange(Scan(game));
            mods.AnalysisFiles(true, true);

            Assert.Equal(4, mods.Count);
            Assert.Equal(new[] { Key1 }, m1.GetConflictResourceForFile(game).Select(r => r.GetResourceString()));
            // Trace for game(1,2), m1(1), m2(2,3) and m3(3): m1 shares instance 1 with the game
            // only. m2 shares 2 with the game and 3 with m3, so both flags are set. m3 meets only
            // m2, and the game file itself stays GameFile.
            Assert.Equal(MainModTypeEnum.ConflictGame, m1.MainFileType);
            Assert.Equal(MainModTypeEnum.ConflictGame | MainModTypeEnum.ConflictMods, m2.MainFileType);
            Assert.Equal(MainModTypeEnum.ConflictMods, m3.MainFileType);
            Assert.Equal(MainModTypeEnum.GameFile, game.MainFileType);
        }

        [Fact]
        public void IdenticalPackagesAreCopiesOnlyWhenCopiesAreSought()
        {
            Pkg("a.package", 1);
            // A byte-for-byte copy, so both the keys and the contents are the same.
            File.Copy(dir.File("a.package"), dir.File("copy.package"));

            var a = Open("a.package");
            var copy = Open("copy.package");
            Scan(a, copy).AnalysisFiles(true, true);
            // Each copy lists the other, and neither is flagged as a conflict even though every
            // key is shared.
            Assert.Equal(new[] { copy }, a.FilesCopies);
            Assert.Equal(new[] { a }, copy.FilesCopies);
            Assert.False(a.isFilesConflicts || copy.isFilesConflicts);
            Assert.Equal(MainModTypeEnum.CopyFile, a.MainFileType);

            // SearchСonflict only
            a = Open("a.package");
            copy = Open("copy.package");
            Scan(a, copy).AnalysisFiles(false, true);
            Assert.False(a.isFilesCopies || copy.isFilesCopies);
            // With the copy search off, the identical pair shares Key1 and is reported as a mod
            // conflict.
            Assert.Equal(MainModTypeEnum.ConflictMods, a.MainFileType);

            // the same name in another folder, other content: a conflict, not a copy
            Directory.CreateDirectory(dir.File("sub"));
            string other = Path.Combine("sub", "a.package");
            // Uses the same key T/0/1 as a.package but other bytes, so the files differ while
            // their keys collide.
            TestFiles.Package(dir.File(other), 1, 0, (T, 0u, 1ul, TestFiles.Bytes("other"), "raw"));
            a = Open("a.package");
            var sameName = Open(other);
            Scan(a, sameName).AnalysisFiles(true, true);
            Assert.False(a.isFilesCopies || sameName.isFilesCopies);
            Assert.Equal(MainModTypeEnum.ConflictMods, a.MainFileType);
            // Confirms that the two files really differ, so the assertions above turn on content
            // and not on the file name.
            Assert.False(PribeTo.ObvoTra.TwoFiles.IsIdentical(dir.File("a.package"), dir.File(other)));
        }

        [Fact]
        public void ConflictWithAFolderFileHiddenInOneFileModeCountsAsModConflict()
        {
            var file = Open(Pkg("file.package", 1));
            var other = Open(Pkg("other.package", 1));
            var l = Scan(file, other);
            // what LoadFile does to the folder's files when one file is scanned with its folder
            other.isVisible = false;
            other.isReadOnly = true;
            // The hidden, read-only file still gives file a mod conflict.
            l.AnalysisFiles(true, true);
            Assert.Equal(MainModTypeEnum.ConflictMods, file.MainFileType);
        }

        [Fact]
        public void FullLoadLeavesABrokenPackageUnanalyzedAndOutOfTheConflicts()
        {
            string broken = dir.File(Pkg("broken.package", 1));
            using (var fs = new FileStream(broken, FileMode.Open))
            {
                // the entry's on-disk size: header 96 + data + index flags 4 + five words
                fs.Position = fs.Length - 32 + 20;
                // With one resource, the index entry is the file's last 32 bytes, and the word 20
                // bytes into it is overwritten with 1000 plus the top bit.
                new BinaryWriter(fs).Write(1000u | 0x80000000u);
            }
            // With fullLoad the test expects ErorPackage right away, whereas a plain open of such
            // a package reads as TS4 until CheckIntegrityResources runs, as
            // BrokenPackagesAreErorPackage shows.
            var b = Open("broken.package", fullLoad: true);
            var m = Open(Pkg("m.package", 1));
            Scan(b, m).AnalysisFiles(true, true);

            Assert.Equal((int)PackageCategoriesEnum.ErorPackage, b.SimsMod.Categories);
            Assert.Equal(MainModTypeEnum.NotAnalyzed, b.MainFileType);
            // m shares instance 1 with the broken file yet stays NormalFile, so a NotAnalyzed file
            // takes no part in the conflict search.
            Assert.Equal(MainModTypeEnum.NormalFile, m.MainFileType);
        }

        [Fact]
        public void Ts3NewPackageIsAnalyzedOnlyWhileMarkedAsTs4()
        {
            string vendor = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Malfatto Software");
            // The vendor folder and the data file may exist before the test, and these flags let
            // finally remove only what the test created.
            bool vendorExisted = Directory.Exists(vendor);
            // The data file that ThisTS4 and ThisNoTS4 update.
            string data = SystemNames.LocalApp + "\\ThisIsTheSims4_2.data";
            bool dataExisted = File.Exists(data);
            // A random name, so no entry that another run left in the shared data file can match
            // it.
            string name = Guid.NewGuid().ToString("N") + ".package";
            // Version argument 0; the test expects this fresh file to read as TS3New and to stay
            // unanalyzed until it is marked.
            TestFiles.Package(dir.File(name), 0, 0, (T, 0u, 1ul, TestFiles.Bytes("ts3"), "raw"));
            var m = Open(name);
            try
            {
                Assert.Equal((int)PackageCategoriesEnum.TS3New, m.SimsMod.Categories);
                Assert.Equal(MainModTypeEnum.NotAnalyzed, m.MainFileType);

                // ThisTS4 records the name in the data file, and a ModInfo opened after that is
                // analyzed as a normal file.
                m.ThisTS4();
                Assert.Contains(name, DataFile());
                Assert.Equal(MainModTypeEnum.NormalFile, Open(name).MainFileType);

                // ThisNoTS4 removes the entry, and a new ModInfo is back to NotAnalyzed.
                m.ThisNoTS4();
                Assert.DoesNotContain(name, DataFile());
                Assert.Equal(MainModTypeEnum.NotAnalyzed, Open(name).MainFileType);
            }
            finally
            {
                // Runs even when an assertion failed, so the name never stays in the data file.
                // The folder is deleted only if the test made it; otherwise only a data file the
                // test created is removed.
                m.ThisNoTS4();
                if (!vendorExisted) Directory.Delete(vendor, true);
                else if (!dataExisted) File.Delete(data);
            }
        }

        // ThisTheSims4 holds its data file open with FileShare.None: read it through that handle
        static string DataFile()
        {
            // Reads the private static field fs by reflection, because the data file cannot be
            // opened a second time.
            var fs = (FileStream)typeof(ThisTheSims4).GetField("fs", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            // Rewound so that the whole file is read whatever position ThisTheSims4 left. The
            // reader is not disposed, since disposing it would close the handle that ThisTheSims4
            // keeps.
            fs.Position = 0;
            return new StreamReader(fs).ReadToEnd();
        }

        [Fact]
        public void DisablingAndUnDisablingRenameTheFile()
        {
            string p = dir.File(Pkg("p.package", 1));
            // Disabling renames the file by appending .disable to its name.
            Open("p.package").Disabling();
            Assert.False(File.Exists(p));
            Assert.True(File.Exists(p + ".disable"));

            // The renamed file opens as Disabled, and UnDisabling restores the original name.
            var d = Open("p.package.disable");
            Assert.Equal(TypeISimsModEnum.Disabled, d.SimsMod.TypeISimsMod);
            d.UnDisabling();
            Assert.True(File.Exists(p));
            Assert.False(File.Exists(p + ".disable"));
        }
    }
}
