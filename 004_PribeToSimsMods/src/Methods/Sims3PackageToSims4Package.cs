/*
 * Conversion rewrites a TS3 or TS3New header in place so that ReadHeader later reports TS4Convert.
 * DeConversion undoes both writes and sets the category to TS3, even for a package that started as
 * TS3New.
 */
using System;
using System.IO;
using PribeTo.SimsMods.Enums;

namespace PribeTo.SimsMods.Methods
{
    // Пакет TS3 помечается как пакет TS4: версия 2.0 -> 2.1 и метка в резервных байтах заголовка
    public static class Sims3PackageToSims4Package
    {
        internal const int MarkerOffset = 0x44;
        internal const uint Marker = 0x43345354; // "TS4C"

        public static bool Conversion(SimsModPackage p)
        {
            if (p.Categories != PackageCategoriesEnum.TS3 && p.Categories != PackageCategoriesEnum.TS3New)
            { return false; }
            Write(p.StreamFile, 1, Marker);
            p.Categories = PackageCategoriesEnum.TS4Convert;
            return true;
        }

        public static bool DeConversion(SimsModPackage p)
        {
            if (p.Categories != PackageCategoriesEnum.TS4Convert)
            { return false; }
            Write(p.StreamFile, 0, 0);
            p.Categories = PackageCategoriesEnum.TS3;
            return true;
        }

        /// <summary>
        /// Overwrites the minor version at offset 8 and the four bytes at MarkerOffset, which
        /// leaves the stream at position 0x48. The stream must be writable and seekable.
        /// </summary>
        private static void Write(Stream s, uint minor, uint marker)
        {
            s.Position = 8;
            s.Write(BitConverter.GetBytes(minor), 0, 4);
            s.Position = MarkerOffset;
            s.Write(BitConverter.GetBytes(marker), 0, 4);
            s.Flush();
        }
    }
}
