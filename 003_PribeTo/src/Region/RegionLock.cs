/*
 * Reports whether the name returned by the API.NativeMethods locale lookup is one of the five
 * culture names listed here.
 */
using System.Collections.Generic;
using System.Linq;

namespace PribeTo.Region
{
    public class RegionLock
    {
        static List<string> Regions = new List<string>()
        {
            @"ru-RU",
            @"uk-UA",
            @"ru-UA",
            @"be-BY",
            @"kk-Cyrl-KZ",
        };

        public static bool CheckRegion()
        {
            // List.Contains compares with ordinal, case-sensitive string equality, so the name
            // must match exactly, e.g. "ru-RU".
            return Regions.Contains(API.NativeMethods.GetSystemDefaultLocale.GetSystemDefaultLocaleName(API.OSCategory.AllOS));
        }
    }
}
