/*
 * Describes the CPU as InfoStruct items. Name and clock speed come from the first processor's HKLM
 * hardware key, the architecture comes from the machine environment variables key, and the count
 * comes from Environment. Missing registry values give empty strings through RegistryStatic.
 * ToString stacks the four items in a fixed order between a header and a dashed line.
 */
using System;

namespace PribeTo.SystemMethods.SystemInfo
{
    public static class ProcessorInfo
    {
        public static InfoStruct Name
        {
            get
            {
                string value;
                // Only processor 0 is read, so that one entry stands for every core.
                RegistryMethods.RegistryStatic.GetValue(
                    RegistryMethods.RegistryKeysEnum.HKEY_LOCAL_MACHINE, 
                    @"HARDWARE\DESCRIPTION\System\CentralProcessor\0", 
                    "ProcessorNameString", 
                    out value
                    );
                return new InfoStruct
                {
                    Heading = nameof(Name),
                    Value = value
                };
            }
        }

        public static InfoStruct MHz
        {
            get
            {
                string value;
                // "~MHz" is stored as a number and reaches here as its decimal text, e.g. "3400".
                RegistryMethods.RegistryStatic.GetValue(
                    RegistryMethods.RegistryKeysEnum.HKEY_LOCAL_MACHINE,
                    @"HARDWARE\DESCRIPTION\System\CentralProcessor\0",
                    "~MHz",
                    out value
                    );
                return new InfoStruct
                {
                    Heading = "MHz",
                    Value = value
                };
            }
        }

        public static InfoStruct Architecture
        {
            get
            {
                string value;
                // Reads the machine-wide PROCESSOR_ARCHITECTURE variable, e.g. "AMD64" or "x86".
                RegistryMethods.RegistryStatic.GetValue(
                    RegistryMethods.RegistryKeysEnum.HKEY_LOCAL_MACHINE,
                    @"SYSTEM\CurrentControlSet\Control\Session Manager\Environment",
                    "PROCESSOR_ARCHITECTURE",
                    out value
                    );
                return new InfoStruct
                {
                    Heading = "ProcessorArchitecture",
                    Value = value
                };
            }
        }

        public static InfoStruct Count
        {
            get
            {
                // Environment.ProcessorCount counts the logical processors this process can see.
                return new InfoStruct
                {
                    Heading = nameof(Count),
                    Value = Environment.ProcessorCount.ToString()
                };
            }
        }

        /// <summary>
        /// Output is the header, then Name, MHz, Architecture and Count, then a dashed line.
        /// </summary>
        public static string ToString()
        {
            return $"--Processor Information--{Environment.NewLine}" +
                    Name.ToStringNL() +
                    MHz.ToStringNL() +
                    Architecture.ToStringNL() +
                    Count.ToStringNL() +
                    $"-------------------------------{Environment.NewLine}";
        }
    }
}
