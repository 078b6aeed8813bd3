/*
 * UncompressStream reads filesize bytes from the stream's current position into a result buffer of
 * exactly memsize bytes. It chooses the decoder by the first byte: 0x78 goes to DeflateStream
 * after the two zlib header bytes are skipped, and anything else goes to RefPack. The deflate read
 * loop repeats because Read can return fewer bytes than asked for.
 */
using System;
using System.IO;
using System.IO.Compression;

namespace PribeTo.SimsMods.Methods
{
    // Ресурсы пакета сжаты zlib (0x78 ..) или RefPack (.. 0xFB)
    public static class Decompressor
    {
        public static byte[] UncompressStream(Stream s, int filesize, int memsize)
        {
            byte[] data = new BinaryReader(s).ReadBytes(filesize);
            byte[] rez = new byte[memsize];
            if (data[0] == 0x78)
            {
                using (var ds = new DeflateStream(new MemoryStream(data, 2, data.Length - 2), CompressionMode.Decompress))
                {
                    int n = 0, r;
                    while (n < memsize && (r = ds.Read(rez, n, memsize - n)) > 0) { n += r; }
                }
                return rez;
            }
            return RefPack(data, rez);
        }

        private static byte[] RefPack(byte[] d, byte[] o)
        {
            // Skips the RefPack header. Flag bit 0x80 means 4-byte size fields instead of 3-byte
            // ones, and bit 0x01 means two size fields instead of one. Two more bytes cover the
            // flag and magic bytes, so flags 0x10 make the data start at 5 and flags 0x11 at 8.
            int i = 2 + ((d[0] & 0x80) != 0 ? 4 : 3) * ((d[0] & 0x01) != 0 ? 2 : 1), p = 0;
            while (i < d.Length)
            {
                int b0 = d[i], lit, copy = 0, off = 0;
                if (b0 < 0x80)
                {
                    int b1 = d[i + 1];
                    // Two-byte code: 0 to 3 literals, then a copy of 3 to 10 bytes from up to 1024
                    // back. For example, b0 0x1D with b1 0x05 gives 1 literal, a copy of 10 and an
                    // offset of 6.
                    lit = b0 & 3; copy = ((b0 & 0x1C) >> 2) + 3; off = ((b0 & 0x60) << 3) + b1 + 1; i += 2;
                }
                else if (b0 < 0xC0)
                {
                    int b1 = d[i + 1], b2 = d[i + 2];
                    lit = (b1 >> 6) & 3; copy = (b0 & 0x3F) + 4; off = ((b1 & 0x3F) << 8) + b2 + 1; i += 3;
                }
                else if (b0 < 0xE0)
                {
                    int b1 = d[i + 1], b2 = d[i + 2], b3 = d[i + 3];
                    lit = b0 & 3; copy = ((b0 & 0x0C) << 6) + b3 + 5; off = ((b0 & 0x10) << 12) + (b1 << 8) + b2 + 1; i += 4;
                }
                else if (b0 < 0xFC)
                {
                    // Literal-only run of 4 to 112 bytes in steps of 4: 0xE0 gives 4 and 0xFB
                    // gives 112.
                    lit = ((b0 & 0x1F) << 2) + 4; i += 1;
                }
                else
                {
                    lit = b0 & 3; i += 1;
                    Array.Copy(d, i, o, p, lit);
                    break;
                }
                Array.Copy(d, i, o, p, lit); i += lit; p += lit;
                // Copying one byte at a time lets the copy overlap its own output, so offset 1
                // with copy 5 repeats the last byte five times.
                for (int k = 0; k < copy; k++, p++) { o[p] = o[p - off]; }
            }
            return o;
        }
    }
}
