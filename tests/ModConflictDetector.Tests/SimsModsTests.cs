/*
 * Runs the package and script readers directly on files that TestFiles writes into temporary
 * folders. SimsModBase.FileOpen gives a mod whose type and category the tests check, and the To*
 * conversions give its package, script or disabled view. Each test checks keys, decompressed
 * bytes, categories, renaming or the viewer's grouping. Payload supplies distinct bytes, Read
 * drains a resource stream and CasPart builds a small resource body for the viewer. Every mod is
 * disposed in its using block before its temporary folder is removed.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using PribeTo.SimsMods;
using PribeTo.SimsMods.Enums;
using PribeTo.SimsMods.Methods;
using PribeTo.SimsViewer;
using Xunit;

namespace ModConflictDetector.Tests
{
    public class SimsModsTests
    {
        /// <summary>
        /// Type of the resources the viewer groups; it has the same value as T in AnalyzerTests.
        /// </summary>
        const uint CASP = 0x034AEECB;

        /// <summary>
        /// Bytes cycle from seed to seed+6, so Payload(9, 1) is 1 to 7 followed by 1, 2. Different
        /// seeds keep the resources apart, so reading the wrong resource makes the comparison fail.
        /// </summary>
        static byte[] Payload(int n, int seed) => Enumerable.Range(0, n).Select(i => (byte)(i % 7 + seed)).ToArray();

        /// <summary>
        /// Copies the stream from its current position to its end.
        /// </summary>
        static byte[] Read(Stream s) { var m = new MemoryStream(); s.CopyTo(m); return m.ToArray(); }

        [Fact]
        public void Ts4PackageGivesKeysAndResourceBytes()
        {
            using (var t = new TestFiles.TempFolder())
            {
                byte[] a = Payload(40, 1), b = Payload(500, 2), c = Payload(250, 3);
                // One resource per compression name, with a group that uses its top bit and
                // instances that use all 64 bits, so both the key formatting and each decoder are
                // exercised.
                TestFiles.Package(t.File("ts4.package"), 1, 0,
                    (CASP, 0x80000000u, 0x0123456789ABCDEFul, a, "raw"),
                    (0x220557DAu, 0u, 0x1ul, b, "zlib"),
                    (0x545AC67Au, 0x0000ABCDu, 0xFFFFFFFF00000002ul, c, "refpack"));
                using (var mod = SimsModBase.FileOpen(t.File("ts4.package")))
                {
                    Assert.Equal(TypeISimsModEnum.Package, mod.TypeISimsMod);
                    Assert.Equal((int)PackageCategoriesEnum.TS4, mod.Categories);
                    var p = mod.ToSimsModPackage();
                    // Keys come back in index order, with the group padded to 8 hex digits and the
                    // instance to 16.
                    Assert.Equal(new[] { "0x034AEECB-0x80000000-0x0123456789ABCDEF", "0x220557DA-0x00000000-0x0000000000000001",
                        "0x545AC67A-0x0000ABCD-0xFFFFFFFF00000002" },
                        Enumerable.Range(0, p.ResourceList.Count).Select(i => p.ResourceList[i].GetResourceString()));
                    // Each stream yields the original bytes, so raw, zlib and refpack data all
                    // decode to the same length and contents.
                    Assert.Equal(a, Read(p.GetStreamResource(p.ResourceList[0])));
                    Assert.Equal(b, Read(p.GetStreamResource(p.ResourceList[1])));
                    Assert.Equal(c, Read(p.GetStreamResource(p.ResourceList[2])));
                }
            }
        }

        [Fact]
        public void RefPackBackReferencesAreCopied()
        {
            // 2-, 3- and 4-byte opcodes, each with literals and an overlapping copy, then the stop opcode
            byte[] rp = { 0x10, 0xFB, 0, 0, 25, 0x1B, 0x02, (byte)'a', (byte)'b', (byte)'c',
                0x81, 0x40, 0x0C, (byte)'x', 0xC2, 0x00, 0x13, 0x00, (byte)'y', (byte)'z', 0xFC };
            // Passes the stream, its length of 21 bytes and the expected output length of 25.
            var rez = Decompressor.UncompressStream(new MemoryStream(rp), rp.Length, 25);
            Assert.Equal("abcabcabcabcxabcabyzabcab", Encoding.ASCII.GetString(rez));
        }

        [Fact]
        public void Dbpf20IsTs3WhenOldAndTs3NewWhenNew()
        {
            using (var t = new TestFiles.TempFolder())
            {
                // Both files use version argument 0; only the modification time set below differs
                // between them.
                TestFiles.Package(t.File("old.package"), 0, 0, (1u, 0u, 1ul, Payload(10, 0), "raw"));
                File.SetLastWriteTime(t.File("old.package"), new DateTime(2014, 1, 1));
                TestFiles.Package(t.File("new.package"), 0, 0, (1u, 0u, 1ul, Payload(10, 0), "raw"));
                using (var old = SimsModBase.FileOpen(t.File("old.package")))
                using (var neu = SimsModBase.FileOpen(t.File("new.package")))
                {
                    // The older file reads as TS3 with no resource list, and
                    // CheckIntegrityResources leaves its category unchanged.
                    Assert.Equal((int)PackageCategoriesEnum.TS3, old.Categories);
                    Assert.Null(old.ToSimsModPackage().ResourceList);
                    old.ToSimsModPackage().CheckIntegrityResources();
                    Assert.Equal((int)PackageCategoriesEnum.TS3, old.Categories);
                    // The newer file gets no category, yet its one resource is still listed.
                    Assert.Equal(Categories.Unknown, neu.Categories);
                    Assert.Single(neu.ToSimsModPackage().ResourceList);
                }
            }
        }

        [Fact]
        public void BrokenPackagesAreErorPackage()
        {
            using (var t = new TestFiles.TempFolder())
            {
                // the last resource runs past the end of the file
                string cut = t.File("cut.package");
                TestFiles.Package(cut, 1, 0, (1u, 0u, 1ul, Payload(20, 0), "raw"), (2u, 0u, 2ul, Payload(20, 0), "raw"));
                var bytes = File.ReadAllBytes(cut);
                // The size word of the last index entry lies 12 bytes from the end, because the
                // entry is 32 bytes long and the size sits 20 bytes into it. It is set to 1020
                // with the top bit set, against the 20 bytes actually written.
                BitConverter.GetBytes(1020u | 0x80000000u).CopyTo(bytes, bytes.Length - 12);
                File.WriteAllBytes(cut, bytes);
                // the index itself is cut off
                string shortFile = t.File("short.package");
                // Keeps 120 bytes, which is the header and the start of the data.
                File.WriteAllBytes(shortFile, bytes.Take(120).ToArray());
                using (var mod = SimsModBase.FileOpen(cut))
                using (var sh = SimsModBase.FileOpen(shortFile))
                {
                    var p = mod.ToSimsModPackage();
                    // Opening does not notice the bad size yet; the category changes only after
                    // CheckIntegrityResources, whereas the file with the cut-off index fails at
                    // open.
                    Assert.Equal(PackageCategoriesEnum.TS4, p.Categories);
                    p.CheckIntegrityResources();
                    Assert.Equal(PackageCategoriesEnum.ErorPackage, p.Categories);
                    Assert.Equal((int)PackageCategoriesEnum.ErorPackage, sh.Categories);
                }
            }
        }

        [Fact]
        public void IndexWithSharedInstanceLowReadsTheRightKeys()
        {
            using (var t = new TestFiles.TempFolder())
            {
                byte[] a = Payload(12, 1), b = Payload(30, 4);
                // The two instances share their low 32 bits 0x89ABCDEF and differ only in the high
                // word. The test expects full keys with groups 5 and 6 and the second resource's
                // zlib bytes intact.
                TestFiles.Package(t.File("f.package"), 1, TestFiles.SharedInstanceLow,
                    (CASP, 5u, 0x0000000189ABCDEFul, a, "raw"), (0x220557DAu, 6u, 0x0000000289ABCDEFul, b, "zlib"));
                using (var mod = SimsModBase.FileOpen(t.File("f.package")))
                {
                    var p = mod.ToSimsModPackage();
                    Assert.Equal(PackageCategoriesEnum.TS4, p.Categories);
                    Assert.Equal("0x034AEECB-0x00000005-0x0000000189ABCDEF", p.ResourceList[0].GetResourceString());
                    Assert.Equal("0x220557DA-0x00000006-0x0000000289ABCDEF", p.ResourceList[1].GetResourceString());
                    Assert.Equal(b, Read(p.GetStreamResource(p.ResourceList[1])));
                }
            }
        }

        [Fact]
        public void Ts4ScriptCategoriesAndExtract()
        {
            using (var t = new TestFiles.TempFolder())
            {
                // A valid package that is stored later inside a ts4script archive.
                TestFiles.Package(t.File("inner.package"), 1, 0, (1u, 0u, 1ul, Payload(10, 0), "raw"));
                byte[] inner = File.ReadAllBytes(t.File("inner.package"));
                // a folder entry and names with several dots
                TestFiles.Zip(t.File("py.ts4script"), ("lib/", new byte[0]), ("main.cpython.py", TestFiles.Bytes("print(1)")));
                // The inner name has two dots, so extraction by the "package" extension is tested
                // against a multi-dot name.
                TestFiles.Zip(t.File("pk.ts4script"), ("lib/", new byte[0]), ("inner.v2.package", inner));
                Directory.CreateDirectory(t.File("out"));
                using (var py = SimsModBase.FileOpen(t.File("py.ts4script")))
                using (var pk = SimsModBase.FileOpen(t.File("pk.ts4script")))
                {
                    Assert.Equal(TypeISimsModEnum.ScriptMod, py.TypeISimsMod);
                    Assert.Equal((int)ScriptCategoriesEnum.NormalScript, py.Categories);
                    // The archive holding only a .py file is NormalScript, while the one holding a
                    // package reads as Evaluated.
                    Assert.Equal(Categories.Evaluated, pk.Categories);
                    // Extracts the package entry into out under its own name; the assertion below
                    // finds its bytes unchanged.
                    pk.ToSimsModScript().SaveExtract(t.File("out"), "package");
                }
                Assert.Equal(inner, File.ReadAllBytes(Path.Combine(t.File("out"), "inner.v2.package")));
            }
        }

        [Fact]
        public void DisablingAndUnDisablingRenameThePackage()
        {
            using (var t = new TestFiles.TempFolder())
            {
                TestFiles.Package(t.File("a.package"), 1, 0, (1u, 0u, 1ul, Payload(10, 0), "raw"));
                using (var mod = SimsModBase.FileOpen(t.File("a.package")))
                {
                    Assert.Equal(TypeISimsModEnum.Package, mod.TypeISimsMod);
                    // Renames the file to a.package.disable, and the using block closes the mod
                    // before the file checks run.
                    mod.Disabling();
                }
                Assert.False(File.Exists(t.File("a.package")));
                using (var dis = SimsModBase.FileOpen(t.File("a.package.disable")))
                {
                    Assert.Equal(TypeISimsModEnum.Disabled, dis.TypeISimsMod);
                    Assert.Equal(Categories.Disabled, dis.Categories);
                    // A disabled mod's ToString gives the full name of SimsModDisabled.
                    Assert.Equal(typeof(SimsModDisabled).FullName, dis.ToString());
                    // Renames the file back, and when it is opened again it reads as TS4.
                    dis.ToSimsModDisabled().UnDisabling();
                }
                Assert.False(File.Exists(t.File("a.package.disable")));
                using (var mod = SimsModBase.FileOpen(t.File("a.package")))
                { Assert.Equal((int)PackageCategoriesEnum.TS4, mod.Categories); }
            }
        }

        /// <summary>
        /// BinaryWriter writes numbers little-endian whatever its encoding. The encoding shapes
        /// only the string, which is a byte-count prefix followed by UTF-16 big-endian characters,
        /// so "top" becomes 6 and then six bytes. After the string come a float, a 16-bit zero, the
        /// property id the viewer groups by and 16 zero bytes.
        /// </summary>
        static byte[] CasPart(string name, uint propertyId)
        {
            var m = new MemoryStream();
            var w = new BinaryWriter(m, Encoding.BigEndianUnicode);
            w.Write(44u); w.Write(0u); w.Write(0u);
            w.Write(name);
            w.Write(1.5f); w.Write((ushort)0); w.Write(propertyId);
            w.Write(new byte[16]);
            w.Flush();
            return m.ToArray();
        }

        [Fact]
        public void ViewerGroupsCasPartsByPropertyId()
        {
            using (var t = new TestFiles.TempFolder())
            {
                // Three CASP resources spread over all three compressions, plus one resource of
                // another type, which the viewer leaves out.
                TestFiles.Package(t.File("cas.package"), 1, 0,
                    (CASP, 0u, 1ul, CasPart("top", 7), "raw"),
                    (0x220557DAu, 0u, 2ul, Payload(30, 0), "raw"),
                    (CASP, 0u, 3ul, CasPart("hat", 9), "zlib"),
                    (CASP, 0u, 4ul, CasPart("shoes", 7), "refpack"));
                using (var mod = SimsModBase.FileOpen(t.File("cas.package")))
                {
                    var v = new ViewerFileContent(mod);
                    // Grouped by property id: 7 holds top and shoes in index order, and 9 holds
                    // hat.
                    Assert.Equal(new uint[] { 7, 9 }, v.DataList.Keys.OrderBy(k => k));
                    Assert.Equal(new[] { "top", "shoes" }, v.DataList[7].Select(x => x.Name));
                    Assert.Equal("hat", v.DataList[9].Single().Name);
                }
            }
        }
    }
}
