/*
 * Loads one language file into a static string and looks up translated text in it by key. Lang
 * must run first. T then finds a line of the form key="value", unescapes the value and fills
 * numbered placeholders, and returns the key itself when nothing matches.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;

namespace PribeTo
{
    public class LangSlider
    {
        /// <summary>
        /// Holds the loaded file with its lines reversed and joined by "\n". It stays empty until
        /// Lang runs, so until then T returns every key unchanged.
        /// </summary>
        static string langText = "";

        /// <summary>
        /// Загрузка языкового файла
        /// </summary>
        /// <param name="lng">Текущий язык</param>
        public static void Lang(string lng)
        {
            string[] lines = File.ReadAllLines(Path.GetDirectoryName(System.Windows.Application.ResourceAssembly.Location) + "\\data\\language\\" + lng + ".lang");
            // Reversing puts the last lines first, so when a key appears twice, the match found is
            // the one nearer the end of the file.
            Array.Reverse(lines);
            langText = string.Join("\n", lines);
        }

        /// <summary>
        /// Распаковка текста
        /// </summary>
        /// <param name="text">текст для перевода</param>
        /// <returns>переведённый текст</returns>
        public static string T(string text, params string[] par)
        {
            string alltext = "";
            // Multiline lets ^ anchor at every line start, and escaping makes dots in keys such as
            // "t.Error" match literally; the greedy group runs to the last quote on the line.
            string pattern = "^" + Regex.Escape(text) + "=\"(.*)\"";
            string value = Regex.Match(langText, pattern, RegexOptions.Multiline).Groups[1].ToString();
            if (value.Length != 0)
            {
                // In the file, &1, &2 and &3 stand for =, a double quote and &&, and a literal \n
                // becomes a real newline.
                alltext = value.Replace("&1", "=").Replace("&2", "\"").Replace("&3", "&&").Replace("\\n", ("\n"));
                if (par.Length > 0)
                {
                    int n = 0;
                    foreach (var p in par)
                    {
                        // Placeholders are filled by position, e.g. T(key, "A") turns "Hi {0}"
                        // into "Hi A".
                        alltext = alltext.Replace("{" + n + "}", p);
                        n++;
                    }
                }
            }
            else
            {
                // A missing key, or one whose value is empty, returns the key text unchanged.
                alltext = text;
            }
            return alltext;
        }
    }
}
