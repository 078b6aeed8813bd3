namespace System
{
    public class T
    {
        public static string String(string s, params object[] f)
        {
            if (ModConflictDetector.Translation.Translation.Languages == null)
            {
                return s;
            }
            return ModConflictDetector.Translation.Translation.Languages.GetInLine_string(s, f);
        }
    }
}
