/*
 * Reads one registry value from a root-hive enum, a subkey path and a value name. The object
 * overload maps the enum to the matching Registry root, opens the subkey read-only and returns its
 * value. It gives null when rke is None or the subkey or value is missing, and the string overload
 * turns that null into an empty string.
 */
using Microsoft.Win32;

namespace PribeTo.SystemMethods.RegistryMethods
{
    public static class RegistryStatic
    {
        public static void GetValue(RegistryKeysEnum rke, string SectionName, string Key, out string result)
        {
            object a;
            GetValue(rke, SectionName, Key, out a);
            // A DWORD 2400 becomes "2400", and a missing value becomes "".
            result = a?.ToString() ?? string.Empty;
        }

        public static void GetValue(RegistryKeysEnum rke, string SectionName, string Key, out object result)
        {
            // None returns null without touching the registry.
            if (rke == RegistryKeysEnum.None)
                result = null;
            else
            {
                RegistryKey section = null;
                switch (rke)
                {
                    case RegistryKeysEnum.HKEY_CLASSES_ROOT:
                        section = Registry.ClassesRoot;
                        break;
                    case RegistryKeysEnum.HKEY_CURRENT_CONFIG:
                        section = Registry.CurrentConfig;
                        break;
                    case RegistryKeysEnum.HKEY_CURRENT_USER:
                        section = Registry.CurrentUser;
                        break;
                    case RegistryKeysEnum.HKEY_DYN_DATA:
                        section = Registry.DynData;
                        break;
                    case RegistryKeysEnum.HKEY_LOCAL_MACHINE:
                        section = Registry.LocalMachine;
                        break;
                    case RegistryKeysEnum.HKEY_PERFOMANCE_DATA:
                        section = Registry.PerformanceData;
                        break;
                    case RegistryKeysEnum.HKEY_USERS:
                        section = Registry.Users;
                        break;
                }
                // false opens the key read-only. The using block disposes it, and ?. yields null
                // when the subkey does not exist.
                using (RegistryKey TheSectionKey = section.OpenSubKey(SectionName, false))
                {
                    result = TheSectionKey?.GetValue(Key);
                }
            }
        }
    }
}
