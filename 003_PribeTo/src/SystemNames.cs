/*
 * Static shortcuts to well-known folders, environment values and the OS version. Every property is
 * computed again on each access. LocalApp also creates its folder when it is missing and falls
 * back to a relative folder if that fails.
 */
using System;
using System.Globalization;
using System.IO;

namespace PribeTo
{
    public class SystemNames
    {
        public static string Documents
        {
            get
            {
                // SpecialFolder.Personal is the user's Documents folder.
                return Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }
        }

        public static string ProgramFiles
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            }
        }

        public static string ProgramFilesX86
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);
            }
        }

        public static string DriveSystem
        {
            get
            {
                // Expands to the system drive, e.g. "C:"; an unset variable comes back unchanged
                // as "%SYSTEMDRIVE%".
                return Environment.ExpandEnvironmentVariables("%SYSTEMDRIVE%");
            }
        }

        public static string Roaming
        {
            get
            {
                return Environment.ExpandEnvironmentVariables("%APPDATA%");
            }
        }

        public static double OSVersion
        {
            get
            {
                int major = Environment.OSVersion.Version.Major;
                int minor = Environment.OSVersion.Version.Minor;
                // The text "major,minor" is parsed with ru-RU, whose decimal separator is a comma,
                // so 6 and 1 give 6.1 whatever the current culture is; a minor of 10 would give
                // 6.1 as well.
                return double.Parse($"{major},{minor}", new CultureInfo("ru-RU"));
            }
        }

        public static string Local
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            }
        }

        public static string LocalApp
        {
            get
            {
                try
                {
                    // A fixed two-level subfolder under Local AppData, created if it doesn't
                    // exist; CreateDirectory also creates the missing parent folder.
                    if (!Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\Malfatto Software\Mod Conflict Detector"))
                    {
                        Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\Malfatto Software\Mod Conflict Detector");
                    }
                    return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\Malfatto Software\Mod Conflict Detector";
                }
                catch
                {
                    // On any error the program uses "User\" relative to the current working
                    // directory instead, creating it if needed; errors raised here are not caught.
                    if (!Directory.Exists("User\\"))
                    { Directory.CreateDirectory("User\\"); }
                    return "User\\";

                }
            }
        }
    }
}
