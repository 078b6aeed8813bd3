/*
 * Returns the system default locale name. For OSLangNameA it asks Windows for the name directly;
 * otherwise, or if that call fails, it converts the default LCID through CultureInfo.
 */
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;

namespace PribeTo.API.NativeMethods
{
    public static class GetSystemDefaultLocale
    {
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        static extern int GetSystemDefaultLocaleName(StringBuilder lpLocaleName, int cchLocaleName);

        [DllImport("kernel32.dll")]
        static extern int GetSystemDefaultLCID();

        /// <summary>
        /// Имя региональных настроек системы по умолчанию ("ll-CC")
        /// </summary>
        public static string GetSystemDefaultLocaleName(OSCategory category)
        {
            if (category == OSCategory.OSLangNameA)
            {
                // 85 characters matches the Windows maximum locale name length. A return of 0
                // means failure and falls through to the LCID path.
                var sb = new StringBuilder(85);
                if (GetSystemDefaultLocaleName(sb, sb.Capacity) > 0)
                    return sb.ToString();
            }
            return new CultureInfo(GetSystemDefaultLCID()).Name;
        }
    }
}
