/*
 * Reads and changes game entries under HKEY_LOCAL_MACHINE and moves whole registry sections into
 * and out of .reg files. InstallDir, Locale and the Verify methods only read from a subkey path
 * the caller gives, and LangGame writes its Locale value. ExportSections and ImportSection run
 * regedit.exe to dump a section to a file under LocalApp\UP\<g>\ and load it back later. Export
 * deletes the live section once the file exists, and import deletes the file after loading.
 */
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace PribeTo.RegisterGame
{
    public class RegisterGame
    {
        /// <summary>
        /// On a 64-bit OS this gives the Wow6432Node prefix, the branch that holds 32-bit programs'
        /// HKLM\SOFTWARE entries; callers append their own subkey to it.
        /// </summary>
        public static string SOFTWARE
        {
            get
            {
                if (Environment.Is64BitOperatingSystem)
                {
                    return "SOFTWARE\\Wow6432Node\\";
                }
                else
                {
                    return "SOFTWARE\\";
                }
            }
        }

        public enum TypeGame
        {
            TS2,
            Default
        }
        /// <summary>
        /// Returns null when the subkey or the value is missing. TS2 entries keep the folder under
        /// "Folder", all others under "Install Dir".
        /// </summary>
        public static string InstallDir(string key, TypeGame TS = TypeGame.Default)
        {
            RegistryKey gameKey = Registry.LocalMachine.OpenSubKey(key);
            if (gameKey == null)
            {
                return null;
            }
            string install_dir = gameKey.GetValue(TS == TypeGame.TS2 ? "Folder" : "Install Dir")?.ToString();
            gameKey.Close();
            return install_dir;
        }

        /// <summary>
        /// Получение кода языка для определённой игры.
        /// </summary>
        /// <param name="key">Ключ/Секция</param>
        /// <returns>Код языка</returns>
        public string Locale(string key)
        {
            // "0" is returned both when the key is absent and when it has no Locale value.
            RegistryKey gameKey = Registry.LocalMachine.OpenSubKey(key);
            if (gameKey == null)
                return "0";
            string locale = gameKey.GetValue("Locale", "0").ToString();
            gameKey.Close();
            return locale;
        }

        /// <summary>
        /// Установка языка для определённой игры.
        /// </summary>
        /// <param name="key">Ключ/Секция</param>
        /// <param name="lang">Язык на котором будет установлена игра</param>
        public void LangGame(string key, string lang)
        {
            // CreateSubKey opens the key for writing and creates it if absent, so a Locale can be
            // set even for a key not yet present.
            RegistryKey gameKey = Registry.LocalMachine.CreateSubKey(key);
            gameKey.SetValue("Locale", lang);
            gameKey.Close();
        }

        public static void ExportSections(string game, string tip, string g)
        {
            string str = "";
            // russian: Проверяем существование папки базы данных
            string pathgame = "";
            string pathg = "";
            string path = "";
            // tip chooses the target folder: "save" gives _reg and "eror" gives _reg_eror, each
            // created if missing; any other value leaves path empty.
            switch (tip)
            {
                case "save":
                    if (!Directory.Exists(SystemNames.LocalApp + "\\UP\\" + g + "\\_reg"))
                    { Directory.CreateDirectory(SystemNames.LocalApp + "\\UP\\" + g + "\\_reg"); }
                    path = SystemNames.LocalApp + "\\UP\\" + g + "\\_reg";
                    break;
                case "eror":
                    if (!Directory.Exists(SystemNames.LocalApp + "\\UP\\" + g + "\\_reg_eror"))
                    { Directory.CreateDirectory(SystemNames.LocalApp + "\\UP\\" + g + "\\_reg_eror"); }
                    path = SystemNames.LocalApp + "\\UP\\" + g + "\\_reg_eror";
                    break;
            }
            string[] ExportKeys = null;
            string pathReg;
            string _game;
            for (int i = 0; i < ExportKeys.Length; i++)
            {
                // Each entry has the form name$full key path. For the entry named game, pathg
                // keeps the full path for regedit, and pathgame keeps the HKLM-relative path that
                // DeleteSubKeyTree needs.
                string[] key = ExportKeys[i].Split('$');
                string name = key[0];
                string gam = key[1];
                if (name == game)
                {
                    pathg = gam;
                    pathgame = gam.Replace("HKEY_LOCAL_MACHINE\\", "");
                }
            }
            //запись ключей реестра '.reg'
            str = path + @"\" + game + ".reg";
            // Quotes are stripped and the whole path is wrapped in one pair, so spaces don't split
            // regedit's arguments.
            pathReg = "\"" + str.Replace("\"", "") + "\"";
            _game = "\"" + pathg.Replace("\"", "") + "\"";
            // Export runs only when no file exists yet, so an earlier export of the same game is
            // never overwritten.
            if (!File.Exists(str))
            {
                Process p = new Process();
                try
                {
                    p.StartInfo.FileName = "regedit.exe";
                    p.StartInfo.UseShellExecute = false;
                    // regedit /e writes the key named last into the file named first.
                    p = Process.Start("regedit.exe", "/e " + pathReg + " " + _game);
                    // Waiting is required because the file check and the deletion below depend on
                    // the finished export.
                    p.WaitForExit();
                    // the section is removed only once its export is on disk
                    if (pathgame.Length != 0 && File.Exists(str))
                        Registry.LocalMachine.DeleteSubKeyTree(pathgame);
                    return;
                }
                catch
                {
                    // Any failure, including one during deletion, shows a translated error naming
                    // the translated game instead of propagating.
                    MessageBox.Show(LangSlider.T("t.r.EPErrorDisconnection.t", LangSlider.T(game)), LangSlider.T("t.Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                finally
                {
                    if (p != null)
                    { p.Dispose(); }
                }
            }
        }

        public static void ImportSection(string game, string g)
        {
            // Only the _reg folder is read here, so files written with tip "eror" are not
            // imported.
            string PathReg = SystemNames.LocalApp + @"\UP\" + g + @"\_reg\" + game + ".reg";
            if (File.Exists(PathReg))
            {
                Process p = new Process();
                try
                {
                    p.StartInfo.FileName = "regedit.exe";
                    p.StartInfo.UseShellExecute = false;
                    // /s imports the file without regedit's confirmation prompt.
                    p = Process.Start("regedit.exe", "/s \"" + PathReg.Replace("\"", "") + "\"");
                    p.WaitForExit();
                    if (File.Exists(PathReg))
                    {
                        // Removing the file lets a later ExportSections run again, since export
                        // skips when the file is present.
                        File.Delete(PathReg);
                    }
                    return;
                }
                catch
                {
                    MessageBox.Show(LangSlider.T("t.r.EPErrorConnection.t", LangSlider.T(game)), LangSlider.T("t.Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                finally
                {
                    if (p != null)
                    { p.Dispose(); }
                }
            }
        }

        /// <summary>
        /// Проверка существования ключа
        /// </summary>
        /// <param name="game">ключ</param> 
        public static bool VerifyExistenceSection(string game)
        {
            // True whenever the key opens under HKLM, whatever values it has.
            using (RegistryKey gameKey = Registry.LocalMachine.OpenSubKey(game))
                if (gameKey == null)
                    return false;
            return true;
        }

        /// <summary>
        /// Проверка, указанный путь в регистре, в дальнейшем берём папку в которой установлена игра
        /// </summary>
        /// <param name="game">ключ</param>
        public static bool VerifyExePath(string game)
        {
            string path;
            RegistryKey gameKey = Registry.LocalMachine.OpenSubKey(game);
            if (gameKey == null)
                return false;
            // ExePath takes priority: when it is present, only that file is checked and Install
            // Dir is ignored.
            if (gameKey.GetValue("ExePath") != null)
            {
                path = gameKey.GetValue("ExePath").ToString();
                gameKey.Close();
                if (File.Exists(path))
                    return true;
                else
                    return false;
            }
            else if (gameKey.GetValue("Install Dir") != null)
            {
                // Without ExePath, Install Dir must name an existing folder.
                path = gameKey.GetValue("Install Dir").ToString();
                gameKey.Close();
                if (Directory.Exists(path))
                    return true;
                else
                    return false;
            }
            else
            {
                gameKey.Close();
                return false;
            }
        }
    }
}
