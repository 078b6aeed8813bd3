/*
 * Two values, x32 and x64, numbered 0 and 1.
 */
namespace PribeTo.SystemMethods
{
    public enum BitOSEnum
    {
        x32,
        x64
    }
}
