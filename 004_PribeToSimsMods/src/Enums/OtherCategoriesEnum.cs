/*
 * Cfg is 1024 and Unknown is 2048, both above Disabled at 512.
 */
namespace PribeTo.SimsMods.Enums
{
    public enum OtherCategoriesEnum
    {
        None = 0,
        Cfg = 1024,
        Unknown = 2048
    }
}
