/*
 * Parses a DBPF package header and exposes the resource index count and position. GetPackageGame
 * uses the same header to report the game version. A header that fails the checks leaves
 * IsInitialized false and both values zero.
 */
using System;
using System.IO;
using PribeTo.SimsMods.Enums;

namespace PribeTo.SimsMods.Methods
{
    // Заголовок DBPF 2.x (96 байт); поток не закрывается
    public class ReadHeader
    {
        private byte[] Header { get; set; }
        private bool _IsInitialized = false;

        public uint IndexResourcePosition { get; private set; }
        public int IndexResourceCount { get; private set; }

        public ReadHeader(Stream s)
        {
            // The stream is moved to position 0 first, so it must be seekable.
            s.Position = 0;
            Header = new BinaryReader(s).ReadBytes(96);
            if (Header.Length < 96 || Header[0] != 'D' || Header[1] != 'B' || Header[2] != 'P' || Header[3] != 'F'
                || BitConverter.ToUInt32(Header, 4) != 2)
            { return; }
            IndexResourceCount = BitConverter.ToInt32(Header, 0x24);
            IndexResourcePosition = BitConverter.ToUInt32(Header, 0x40);
            if (IndexResourcePosition == 0) { IndexResourcePosition = BitConverter.ToUInt32(Header, 0x28); }
            // The sum is computed as long so that two large uint values cannot wrap. Position
            // 0xFFFFFFF0 plus size 0x20 gives 0x100000010 rather than 0x10, and that fails the
            // length check.
            _IsInitialized = (long)IndexResourcePosition + BitConverter.ToUInt32(Header, 0x2C) <= s.Length;
        }

        public bool IsInitialized()
        {
            return _IsInitialized;
        }

        public PackageCategoriesEnum GetPackageGame()
        {
            if (!IsInitialized())
            { return PackageCategoriesEnum.ErorPackage; }
            uint minor = BitConverter.ToUInt32(Header, 8);
            // Minor version 1 means TS4, or TS4Convert when the marker written by
            // Sims3PackageToSims4Package is present. Minor version 0 means TS3.
            if (minor == 1)
            {
                return BitConverter.ToUInt32(Header, Sims3PackageToSims4Package.MarkerOffset) == Sims3PackageToSims4Package.Marker
                    ? PackageCategoriesEnum.TS4Convert : PackageCategoriesEnum.TS4;
            }
            if (minor == 0)
            { return PackageCategoriesEnum.TS3; }
            return PackageCategoriesEnum.ErorPackage;
        }
    }
}
