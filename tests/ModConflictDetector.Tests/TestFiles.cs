/*
 * Builds small on-disk fixtures for tests: DBPF 2.x packages and zip archives. Package encodes
 * each resource by its compression name and builds one index entry per resource. It then writes
 * the 96-byte header, the concatenated data blobs and the index, in that order, so the header's
 * index offset equals 96 plus the data length. Zlib and RefPackLiteral produce the compressed
 * blobs, and TempFolder supplies a unique directory that is deleted recursively.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace ModConflictDetector.Tests
{
    // Writes tiny test files: DBPF 2.x packages and zip archives, into temp folders.
    internal static class TestFiles
    {
        // Index flag bits: the value is shared by all entries and written once after the flags word.
        public const uint SharedType = 1, SharedGroup = 2, SharedInstanceHigh = 4, SharedInstanceLow = 8;

        // compression: "raw", "zlib" or "refpack". Shared values come from the first resource.
        public static void Package(string path, int minor, uint indexFlags, params (uint type, uint group, ulong instance, byte[] data, string compression)[] resources)
        {
            // Resource offsets count from the end of the 96-byte header, so the first blob sits at
            // offset 96.
            var data = new MemoryStream();
            var entries = new List<uint[]>();
            foreach (var r in resources)
            {
                byte[] blob; ushort ct;
                switch (r.compression)
                {
                    case "raw": blob = r.data; ct = 0; break;
                    case "zlib": blob = Zlib(r.data); ct = 0x5A42; break;
                    case "refpack": blob = RefPackLiteral(r.data); ct = 0xFFFF; break;
                    default: throw new ArgumentException(r.compression);
                }
                // Each entry holds eight words: type, group, instance high, instance low, offset,
                // stored size with the top bit set, uncompressed size, and the compression code in
                // the low 16 bits with bit 16 set.
                entries.Add(new uint[] { r.type, r.group, (uint)(r.instance >> 32), (uint)r.instance,
                    (uint)(96 + data.Length), (uint)blob.Length | 0x80000000u, (uint)r.data.Length, (uint)ct | (1u << 16) });
                data.Write(blob, 0, blob.Length);
            }
            var index = new MemoryStream();
            var iw = new BinaryWriter(index);
            iw.Write(indexFlags);
            // Each set flag among the low four bits writes word b of the first entry once. An
            // empty package writes 0 instead.
            for (int b = 0; b < 4; b++)
                if ((indexFlags >> b & 1) != 0) iw.Write(entries.Count > 0 ? entries[0][b] : 0u);
            foreach (var e in entries)
                for (int w = 0; w < e.Length; w++)
                    if (w >= 4 || (indexFlags >> w & 1) == 0) iw.Write(e[w]);
            iw.Flush();

            var h = new byte[96];
            Encoding.ASCII.GetBytes("DBPF").CopyTo(h, 0);
            // Major version 2 goes at 0x04 and the caller's minor version at 0x08.
            Put(h, 0x04, 2); Put(h, 0x08, (uint)minor);
            Put(h, 0x24, (uint)entries.Count); Put(h, 0x2C, (uint)index.Length);
            // The index offset follows the header and all blobs.
            Put(h, 0x3C, 3); Put(h, 0x40, (uint)(96 + data.Length));
            using (var fs = new FileStream(path, FileMode.Create))
            {
                fs.Write(h, 0, h.Length);
                data.WriteTo(fs);
                index.WriteTo(fs);
            }
        }

        // A zip (e.g. .ts4script) holding the given entries.
        public static void Zip(string path, params (string name, byte[] data)[] entries)
        {
            using (var fs = new FileStream(path, FileMode.Create))
            using (var zip = new ZipArchive(fs, ZipArchiveMode.Create))
            {
                foreach (var e in entries)
                    using (var s = zip.CreateEntry(e.name).Open())
                        s.Write(e.data, 0, e.data.Length);
            }
        }

        public static byte[] Bytes(string s) => Encoding.ASCII.GetBytes(s);

        public static byte[] Zlib(byte[] p)
        {
            var o = new MemoryStream();
            // The two-byte zlib header precedes raw deflate output. leaveOpen keeps o usable after
            // the DeflateStream's disposal flushes its final block, so the checksum lands after
            // it.
            o.WriteByte(0x78); o.WriteByte(0x9C);
            using (var d = new DeflateStream(o, CompressionMode.Compress, true))
                d.Write(p, 0, p.Length);
            uint a = 1, b = 0;
            // This computes Adler-32 over the uncompressed bytes and appends it big-endian.
            foreach (var x in p) { a = (a + x) % 65521; b = (b + a) % 65521; }
            uint adler = b << 16 | a;
            o.WriteByte((byte)(adler >> 24)); o.WriteByte((byte)(adler >> 16));
            o.WriteByte((byte)(adler >> 8)); o.WriteByte((byte)adler);
            return o.ToArray();
        }

        // A valid RefPack stream that uses only literal opcodes.
        public static byte[] RefPackLiteral(byte[] b)
        {
            // The header is 0x10 0xFB followed by the uncompressed size in three big-endian bytes.
            var o = new List<byte> { 0x10, 0xFB, (byte)(b.Length >> 16), (byte)(b.Length >> 8), (byte)b.Length };
            int i = 0;
            while (b.Length - i >= 4)
            {
                // Literal runs are multiples of 4 and at most 112 bytes, coded as 0xE0 | (n/4 -
                // 1). For 10 bytes: n=8 gives opcode 0xE1, leaving 2 bytes.
                int n = Math.Min(112, (b.Length - i) / 4 * 4);
                o.Add((byte)(0xE0 | (n / 4 - 1)));
                for (int k = 0; k < n; k++) o.Add(b[i + k]);
                i += n;
            }
            // The stop opcode carries the 0 to 3 leftover bytes; for the 2 leftover bytes above it
            // is 0xFE.
            o.Add((byte)(0xFC | (b.Length - i)));
            for (; i < b.Length; i++) o.Add(b[i]);
            return o.ToArray();
        }

        /// <summary>
        /// BitConverter writes the value in the machine's byte order.
        /// </summary>
        static void Put(byte[] h, int off, uint v) => BitConverter.GetBytes(v).CopyTo(h, off);

        // A fresh temp folder, deleted on Dispose (dispose opened mods first).
        public sealed class TempFolder : IDisposable
        {
            /// <summary>
            /// A GUID in "N" form gives each instance its own folder.
            /// </summary>
            public string Path { get; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "mcd_" + Guid.NewGuid().ToString("N"));
            public TempFolder() { Directory.CreateDirectory(Path); }
            public string File(string name) => System.IO.Path.Combine(Path, name);
            public void Dispose() { Directory.Delete(Path, true); }
        }
    }
}
