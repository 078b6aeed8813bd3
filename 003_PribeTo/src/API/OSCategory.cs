/*
 * Selects which lookup GetSystemDefaultLocaleName uses. Only OSLangNameA asks for the name
 * directly.
 */
namespace PribeTo.API
{
    public enum OSCategory
    {
        AllOS,
        OSLangNameA
    }
}
