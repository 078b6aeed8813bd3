/*
 * Names of the seven registry root hives, preceded by None at 0.
 */
namespace PribeTo.SystemMethods.RegistryMethods
{
    public enum RegistryKeysEnum
    {
        None,
        HKEY_CLASSES_ROOT,
        HKEY_CURRENT_CONFIG,
        HKEY_CURRENT_USER,
        HKEY_DYN_DATA,
        HKEY_LOCAL_MACHINE,
        HKEY_PERFOMANCE_DATA,
        HKEY_USERS
    }
}
