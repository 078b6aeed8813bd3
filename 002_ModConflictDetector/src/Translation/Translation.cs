/*
 * Global slot for the LanguageAndCulture instance, assigned by its constructor.
 */
using System.CodeDom;
using System.Windows;

namespace ModConflictDetector.Translation
{
    public class Translation
    {
        public static LanguageAndCulture Languages { get; internal set; }
    }
}
