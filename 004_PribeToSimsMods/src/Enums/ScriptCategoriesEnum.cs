/*
 * Script mod categories as single bits, from 32 through 256.
 */
namespace PribeTo.SimsMods.Enums
{
    public enum ScriptCategoriesEnum
    {
        None = 0,
        NormalScript = 32,
        RequiresExtraction = 64,
        IncorrectContents = 128,
        ErrorScript = 256
    }
}
