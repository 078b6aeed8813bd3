/*
 * Sequential file-kind codes from 0 to 5, not bit flags.
 */
namespace PribeTo.SimsMods.Enums
{
    public enum ExtensionsTypeFile
    {
        None = 0,
        Package = 1,
        ScriptMod = 2,
        Disabled = 3,
        cfg = 4,
        Unknown = 5
    }
}
