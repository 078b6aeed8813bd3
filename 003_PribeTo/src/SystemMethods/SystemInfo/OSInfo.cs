/*
 * Collects facts about the operating system as InfoStruct items, taken from Environment,
 * SystemNames, BitOS and values in HKLM\SOFTWARE\Microsoft\Windows NT\CurrentVersion. Each
 * property reads its source again on every access. ToString stacks them in a fixed order between a
 * header line and a dashed line.
 */
using System;

namespace PribeTo.SystemMethods.SystemInfo
{
    public static class OSInfo
    {
        /// <summary>
        /// Build is the third part of the OS version, e.g. 6.1.7601 gives "7601".
        /// </summary>
        public static InfoStruct BuildNumber
        {
            get
            {
                return new InfoStruct
                {
                    Heading = nameof(BuildNumber),
                    Value = Environment.OSVersion.Version.Build.ToString()
                };
            }
        }

        public static InfoStruct CurrentVersion
        {
            get
            {
                // "N1" prints one decimal with the current culture's separators, so version 6.1
                // shows as "6.1" or "6,1".
                return new InfoStruct
                {
                    Heading = nameof(CurrentVersion),
                    Value = SystemNames.OSVersion.ToString("N1")
                };
            }
        }

        public static InfoStruct ProductName
        {
            get
            {
                string value;
                // Goes through the string overload, so a missing ProductName gives an empty Value
                // instead of null.
                RegistryMethods.RegistryStatic.GetValue(
                    RegistryMethods.RegistryKeysEnum.HKEY_LOCAL_MACHINE,
                    @"SOFTWARE\Microsoft\Windows NT\CurrentVersion",
                    "ProductName",
                    out value
                    );
                return new InfoStruct
                {
                    Heading = nameof(ProductName),
                    Value = value
                };
            }
        }

        public static InfoStruct Edition
        {
            get
            {
                string value;
                // EditionID is read from the same key; if it is missing, Value is an empty string.
                RegistryMethods.RegistryStatic.GetValue(
                    RegistryMethods.RegistryKeysEnum.HKEY_LOCAL_MACHINE,
                    @"SOFTWARE\Microsoft\Windows NT\CurrentVersion",
                    "EditionID",
                    out value
                    );
                return new InfoStruct
                {
                    Heading = nameof(Edition),
                    Value = value
                };
            }
        }

        public static InfoStruct Bit
        {
            get
            {
                // The heading is "BitOS" rather than the property name, and the value is "x32" or
                // "x64".
                return new InfoStruct
                {
                    Heading = "BitOS",
                    Value = BitOS.BitString
                };
            }
        }

        /// <summary>
        /// A static member named ToString; the output is the header, five lines in the order below,
        /// and a dashed line.
        /// </summary>
        public static string ToString()
        {
            return $"--Operating System Information--{Environment.NewLine}" +
                    BuildNumber.ToStringNL() +
                    CurrentVersion.ToStringNL() +
                    ProductName.ToStringNL() +
                    Edition.ToStringNL() +
                    Bit.ToStringNL() +
                    $"-------------------------------{Environment.NewLine}";
        }
    }
}
