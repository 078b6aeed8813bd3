/*
 * Describes the running program as InfoStruct items. These are the WPF resource assembly's name
 * and version, the calling thread's UI culture and the process bitness. ToString stacks them in a
 * fixed order between a header and a dashed line.
 */
using System;
using System.Threading;
using System.Windows;

namespace PribeTo.SystemMethods.SystemInfo
{
    public static class ProgramInfo
    {
        public static InfoStruct Name
        {
            get
            {
                return new InfoStruct
                {
                    Heading = nameof(Name),
                    Value = Application.ResourceAssembly.GetName().Name
                };
            }
        }

        public static InfoStruct Version
        {
            get
            {
                return new InfoStruct
                {
                    Heading = nameof(Version),
                    Value = Application.ResourceAssembly.GetName().Version.ToString()
                };
            }
        }

        public static InfoStruct CultureInfo
        {
            get
            {
                // This is the UI culture of the thread that reads the property, e.g. "ru-RU", and
                // it can differ between threads.
                return new InfoStruct
                {
                    Heading = nameof(CultureInfo),
                    Value = Thread.CurrentThread.CurrentUICulture.ToString()
                };
            }
        }

        public static InfoStruct Architecture
        {
            get
            {
                // This is process bitness, not OS bitness, so a 32-bit build on 64-bit Windows
                // shows "x86" while OSInfo.Bit shows "x64".
                return new InfoStruct
                {
                    Heading = nameof(Architecture),
                    Value = Environment.Is64BitProcess ? "x64" : "x86"
                };
            }
        }

        public static string ToString()
        {
            return $"--Program Information--{Environment.NewLine}" +
                    Name.ToStringNL() +
                    Version.ToStringNL() +
                    CultureInfo.ToStringNL() +
                    Architecture.ToStringNL() +
                    $"-------------------------------{Environment.NewLine}";
        }      
    }
}
