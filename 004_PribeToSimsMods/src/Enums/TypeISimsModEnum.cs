/*
 * Sequential mod-object kinds from 0 to 4, not bit flags.
 */
namespace PribeTo.SimsMods.Enums
{
    public enum TypeISimsModEnum
    {
        None = 0,
        Package = 1,
        ScriptMod = 2,
        Disabled = 3,
        Other = 4
    }
}
