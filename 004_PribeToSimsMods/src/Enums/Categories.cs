/*
 * Int constants taken from four category enums: Disabled is 512, Evaluated 64, ConfigFile 1024 and
 * Unknown 4.
 */
namespace PribeTo.SimsMods.Enums
{
    // Сравниваются напрямую с ISimsMod.Categories (int)
    public static class Categories
    {
        public const int Disabled = (int)DisabledCategoriesEnum.Disabled;
        public const int Evaluated = (int)ScriptCategoriesEnum.RequiresExtraction;
        public const int ConfigFile = (int)OtherCategoriesEnum.Cfg;
        public const int Unknown = (int)PackageCategoriesEnum.TS3New;
    }
}
