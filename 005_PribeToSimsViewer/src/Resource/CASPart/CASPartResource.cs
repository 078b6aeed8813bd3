/*
 * Parses a CAS part resource stream into header fields, read in fixed order from the stream start.
 */
#region Usings
using System;
using System.IO;
using System.Text;

using PribeTo.SimsViewer.Interfaces;
#endregion

namespace PribeTo.SimsViewer.Resource.CASPart {
    public class CASPartResource : IResourceViewer {
        public uint Version {
            get;
            set;
        }
        public uint TgiOffset {
            get;
            set;
        }
        public uint PresetCount {
            get;
            set;
        }
        public string Name {
            get;
            set;
        }
        float SortPriority {
            get;
            set;
        }
        ushort SecondarySortIndex {
            get;
            set;
        }
        public uint PropertyID {
            get;
            set;
        }
        public ResourceType ResourceType {
            get;
            set;
        }
        #region CASPartResource(Stream rs)
        public CASPartResource(Stream rs) {
            // Any failing read is swallowed, so the fields after it keep defaults and PropertyID
            // can stay 0.
            try {
                // Rewind so reading starts at the header even if the stream was already read.
                rs.Position = 0;
                var br = new BinaryReader(rs);
                Version = br.ReadUInt32();
                // Stored as the read value plus 8, so a raw 100 becomes 108.
                TgiOffset = br.ReadUInt32() + 8;
                PresetCount = br.ReadUInt32();
                // A second reader on the same stream decodes the length-prefixed name as
                // big-endian UTF-16, and br then continues after it.
                var br2 = new BinaryReader(rs, Encoding.BigEndianUnicode);
                Name = br2.ReadString();
                SortPriority = br.ReadSingle();
                SecondarySortIndex = br.ReadUInt16();
                PropertyID = br.ReadUInt32();
            } catch {
            }
        }
        #endregion

        public override string ToString() {
            return string.Format("{0}\n{1}", Version, Name);
        }
    }
}
