namespace PribeTo.SimsMods.Enums
{
    // Значения всех четырёх семейств категорий не пересекаются: ISimsMod.Categories - один int
    public enum PackageCategoriesEnum
    {
        None = 0,
        TS4 = 1,
        TS3 = 2,
        TS3New = 4,
        TS4Convert = 8,
        ErorPackage = 16
    }
}
