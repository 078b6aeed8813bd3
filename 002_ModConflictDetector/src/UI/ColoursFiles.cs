/*
 * Manages editable colour themes. Each theme ID has a XAML resource file in the local app folder,
 * seeded from the packaged copy on first use, merged into application resources and kept in dicts
 * so Save and Reset can change it later. LoadColoursFiles must run for an ID before Save or Reset,
 * which index dicts by ID and throw otherwise.
 */
using PribeTo;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;

namespace ModConflictDetector.UI
{
    public class ColoursFiles
    {
        /// <summary>
        /// Maps each theme ID to the dictionary currently merged for it.
        /// </summary>
        static Dictionary<string, ResourceDictionary> dicts = new Dictionary<string, ResourceDictionary>();

        public static void LoadColoursFiles(params string[] strs)
        {
            if (!Directory.Exists(SystemNames.LocalApp + @"\ColoursFiles"))
            {
                Directory.CreateDirectory(SystemNames.LocalApp + @"\ColoursFiles");
            }

            for (int i = 0; i < strs.Length; i++)
            {
                // Only a missing file is seeded, so colours the user saved earlier survive
                // restarts.
                if (!File.Exists(SystemNames.LocalApp + @"\ColoursFiles\" + $"ColoursFiles_{strs[i]}.xaml"))
                {
                    using (var stream = Application.GetResourceStream(new Uri($"/UI/ColoursFiles_{strs[i]}.xaml", UriKind.Relative)).Stream)
                    {
                        StreamReader reader = new StreamReader(stream);
                        File.WriteAllText(SystemNames.LocalApp + @"\ColoursFiles\" + $"ColoursFiles_{strs[i]}.xaml", reader.ReadToEnd());
                    }
                }

                ResourceDictionary dictionary = new ResourceDictionary();
                dictionary.Source = new Uri(SystemNames.LocalApp + @"\ColoursFiles\" + $"ColoursFiles_{strs[i]}.xaml", UriKind.Absolute);

                Application.Current.Resources.MergedDictionaries.Add(dictionary);

                dicts[strs[i]] = dictionary;
            }
        }

        public static void Save(string ID, string Part, string Colour)
        {
            // Keys follow ID_Part. The colour string is anything BrushConverter accepts, such as
            // "#FF0000" or "Red", and the whole dictionary is then rewritten to the file.
            dicts[ID][$"{ID}_{Part}"] = (SolidColorBrush)new BrushConverter().ConvertFrom(Colour);

            using (StreamWriter writer = new StreamWriter(SystemNames.LocalApp + @"\ColoursFiles\" + $"ColoursFiles_{ID}.xaml"))
            {
                System.Windows.Markup.XamlWriter.Save(dicts[ID], writer);
            }
        }

        /// <summary>
        /// Swaps the user dictionary for the packaged one and overwrites the file with it,
        /// discarding the saved colours.
        /// </summary>
        public static void Reset(string ID)
        {
            Application.Current.Resources.MergedDictionaries.Remove(dicts[ID]);

            dicts.Remove(ID);

            dicts[ID] = new ResourceDictionary()
            {
                Source = new Uri($"/UI/ColoursFiles_{ID}.xaml", UriKind.Relative)
            };

            Application.Current.Resources.MergedDictionaries.Add(dicts[ID]);

            using (StreamWriter writer = new StreamWriter(SystemNames.LocalApp + @"\ColoursFiles\" + $"ColoursFiles_{ID}.xaml"))
            {
                System.Windows.Markup.XamlWriter.Save(dicts[ID], writer);
            }
        }
    }
}
