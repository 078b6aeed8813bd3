/*
 * Parses a package's resource index into a list and rebuilds each entry into a fixed 36-byte form.
 * The list constructor reads a flags word, then the shared header values the flags select, then
 * one entry per resource holding the remaining fields. Each resource merges the shared and
 * per-entry values back into one layout, from which the type, group, instance, offset and sizes
 * are read. Resources compare equal by type, group and instance, and ToString formats that key.
 */
using System;
using System.IO;
using System.Collections.Generic;
using PribeTo.Collections;
using PribeTo.SimsMods.Methods;
using System.Windows;

namespace PribeTo.SimsMods
{
    public class TheSims4PackageIndexResourceList : DictionaryList<TheSims4PackageIndexResource>, IDisposable
    {
        private uint IndexResourceType { get; set; }

        /// <summary>
        /// One slot for the flags word plus one for each set bit among the low four bits, so flags
        /// 0b0101 give 3.
        /// </summary>
        private int HeaderSize
        {
            get
            {
                int rez = 1;
                for (int i = 0; i < 4; i++)
                {
                    if (((IndexResourceType >> i) & 1) != 0) { rez++; }
                }
                return rez;
            }
        }

        public TheSims4PackageIndexResourceList()
        { }

        public TheSims4PackageIndexResourceList(Stream fs, ReadHeader fh)
        {
            // An uninitialized header or a null stream leaves the list empty.
            if (!fh.IsInitialized() || fs == null) { return; }
            BinaryReader br = new BinaryReader(fs);
            fs.Position = fh.IndexResourcePosition;
            IndexResourceType = br.ReadUInt32();
            var head = new int[HeaderSize];
            // Header and entry together always hold nine ints, so flags 1 give a 2-int header and
            // 7 ints per entry.
            var entry = new int[9 - HeaderSize];
            head[0] = (int)IndexResourceType;
            for (int i = 1; i < head.Length; i++)
            { head[i] = br.ReadInt32(); }
            for (int i = 0; i < fh.IndexResourceCount; i++)
            {
                for (int i2 = 0; i2 < entry.Length; i2++)
                {
                    entry[i2] = br.ReadInt32();
                }
                this.Add(new TheSims4PackageIndexResource(head, entry));
            }
        }

        #region Dispose
        private bool disposed = false;

        public void Dispose()
        {
            if (disposed)
            { return; }
            Dispose(true);
            disposed = true;
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                Clear();
            }
        }
        #endregion
    }
    public class TheSims4PackageIndexResource : IDisposable
    {
        public ulong Instance { get; private set; }
        public uint Group { get; private set; }
        public uint Type { get; private set; }
        private uint _StreamOffset = 0;
        private uint _FileSize = 0;
        private uint _MemSize = 0;

        public uint StreamOffset
        {
            get
            {
                // Zero marks the value as unread, so a real offset of zero is read again each
                // time, with the same result.
                if (_StreamOffset == 0) { _StreamOffset = BitConverter.ToUInt32(IndexEntry, 20); }
                return _StreamOffset;
            }
        }
        public uint FileSize
        {
            get
            {
                // Masking with 2147483647 clears the highest bit before the value is used as a
                // size.
                if (_FileSize == 0) { _FileSize = BitConverter.ToUInt32(IndexEntry, 24) & 2147483647; }
                return _FileSize;
            }
        }
        public uint MemSize
        {
            get
            {
                if (_MemSize == 0) { _MemSize = BitConverter.ToUInt32(IndexEntry, 28); }
                return _MemSize;
            }
        }
        private byte[] IndexEntry { get; set; }

        public TheSims4PackageIndexResource(Int32[] header, Int32[] entry)
        {
            // Nine ints become 36 bytes: flags, type, group, instance high and low words, offset,
            // file size, memory size and a final field.
            IndexEntry = new byte[(header.Length + entry.Length) * 4];
            BinaryWriter bw = new BinaryWriter(new MemoryStream(IndexEntry));
            bw.Write(header[0]);
            int i2 = 1, i3 = 0;
            uint k = (UInt32)header[0];
            // When bit n is set, field n is taken from the shared header; otherwise the next
            // per-entry value is used. With flags 1, the type comes from the header and the group
            // from the entry.
            bw.Write((k >> 0 & 1) > 0 ? header[i2++] : entry[i3++]);
            bw.Write((k >> 1 & 1) > 0 ? header[i2++] : entry[i3++]);
            bw.Write((k >> 2 & 1) > 0 ? header[i2++] : entry[i3++]);
            // The remaining header values, from bit 3 on, come next, followed by the remaining
            // entry values, which keeps the field order of the index.
            for (; i2 < header.Length; i2++)
                bw.Write(header[i2]);
            for (; i3 < entry.Length; i3++)
                bw.Write(entry[i3]);
            // The instance joins two 32-bit words, with the word at byte 12 as the high half.
            this.Instance = (UInt64)BitConverter.ToUInt32(IndexEntry, 12) << 32 | BitConverter.ToUInt32(IndexEntry, 16);
            this.Group = BitConverter.ToUInt32(IndexEntry, 8);
            this.Type = BitConverter.ToUInt32(IndexEntry, 4);
        }

        /// <summary>
        /// WPF's Clipboard must be called from an STA thread.
        /// </summary>
        public void CopyResourceKey() { Clipboard.SetText(this.ToString()); }

        /// <summary>
        /// Formats the key as type, group and instance in fixed-width uppercase hex of eight, eight
        /// and sixteen digits.
        /// </summary>
        public string ToString()
        {
            return "0x" + Type.ToString("X8") + "-0x" + Group.ToString("X8") + "-0x" + Instance.ToString("X16");
        }

        #region Dispose
        private bool disposed = false;

        public void Dispose()
        {
            if (disposed)
            { return; }
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                IndexEntry = null;
            }
            disposed = true;
        }
        #endregion

        public override bool Equals(object obj)
        {
            // Delegates to operator ==, so two resources with the same type, group and instance
            // are equal whatever their offsets or sizes.
            return this == (obj as TheSims4PackageIndexResource);
        }

        public override int GetHashCode()
        {
            // The 64-bit XOR is truncated to an int. Equal keys still give equal hashes, as Equals
            // requires.
            return (int)(this.Group ^ this.Instance ^ this.Type);
        }

        public static bool operator ==(TheSims4PackageIndexResource a, TheSims4PackageIndexResource b)
        {
            if (ReferenceEquals(a, b)) { return true; }
            if ((object)a == null || (object)b == null) { return false; }
            return a.Group == b.Group && a.Instance == b.Instance && a.Type == b.Type;
        }

        public static bool operator !=(TheSims4PackageIndexResource a, TheSims4PackageIndexResource b)
        { return !(a == b); }

        public string GetResourceString()
        {
            return this.ToString();
        }
    }

    public class TheSims4PackageIndexResourceComparer : IEqualityComparer<TheSims4PackageIndexResource>
    {
        public bool Equals(TheSims4PackageIndexResource x, TheSims4PackageIndexResource y)
        {
            // Uses the same key as operator ==, so it can serve hashed collections and distinct
            // queries.
            return (x.Instance == y.Instance && x.Type == y.Type && x.Group == y.Group);
        }

        public int GetHashCode(TheSims4PackageIndexResource obj)
        {
            return (obj.Type.GetHashCode() ^ obj.Instance.GetHashCode() ^ obj.Group.GetHashCode());
        }
    }
}
