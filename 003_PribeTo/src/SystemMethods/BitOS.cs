/*
 * Reports bitness in two ways: Bit and BitString describe the operating system, and Is64Bit and
 * Is32Bit describe the current process by its pointer size. A 32-bit process on 64-bit Windows
 * therefore gives Bit x64 but Is32Bit true.
 */
using System;
using System.Runtime.InteropServices;

namespace PribeTo.SystemMethods
{
    public static class BitOS
    {
        public static BitOSEnum Bit
        {
            get
            {
                if (!Environment.Is64BitOperatingSystem)
                    return BitOSEnum.x32;
                return
                    BitOSEnum.x64;
            }
        }

        public static string BitString
        {
            get
            {
                // The enum member's name, e.g. "x64".
                return Bit.ToString();
            }
        }

        public static bool Is64Bit
        {
            get
            {
                // IntPtr is 8 bytes only in a 64-bit process.
                return Marshal.SizeOf(typeof(IntPtr)) == 8;
            }
        }

        public static bool Is32Bit
        {
            get
            {
                return Marshal.SizeOf(typeof(IntPtr)) == 4;
            }
        }
    }
}
