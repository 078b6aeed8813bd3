/*
 * Disabled is 512, just above the highest script category, 256.
 */
namespace PribeTo.SimsMods.Enums
{
    public enum DisabledCategoriesEnum
    {
        None = 0,
        Disabled = 512
    }
}
