/*
 * String is an extension method that turns a key into text through the loaded language table; with
 * no table loaded, the key itself is returned, run through string.Format only when arguments are
 * given.
 */
namespace System
{
    public static class T
    {
        public static string String(this string s, params object[] f)
        {
            if (ModConflictDetector.Translation.Translation.Languages == null)
            {
                // For example, with no table loaded, "{0} mods".String(2) gives "2 mods".
                return f.Length == 0 ? s : string.Format(s, f);
            }
            return ModConflictDetector.Translation.Translation.Languages.GetInLine_string(s, f);
        }
    }
}
