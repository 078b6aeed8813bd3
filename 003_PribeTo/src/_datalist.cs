/*
 * Reads and writes a plain-text store of named sections. A section starts with a "#Name{" line,
 * holds key="value" lines and ends with a "#Name}" line. LoadFile finds headings with a regex,
 * cuts out each section body and parses its pairs into a DataList. SaveSection merges new sections
 * into what the file already holds, unless asked to overwrite, and then rewrites the whole file.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.IO;

namespace PribeTo
{
    public class _datalist
    {
        /// <summary>
        /// In-memory form of the store: Sections holds section names in order, and Content maps
        /// each section name to its key/value pairs.
        /// </summary>
        public class DataList
        {
            public string[] Sections = new string[0];
            public Dictionary<string, Dictionary<string, string>> Content = new Dictionary<string, Dictionary<string, string>>();
            /// <summary>
            /// Removes only the Content entry; the name stays in Sections.
            /// </summary>
            public void Delete(string sect)
            {
                Content.Remove(sect);
            }

            /// <summary>
            /// A name already in Sections is ignored, so Add never replaces an existing section.
            /// </summary>
            public void Add(string Section, Dictionary<string, string> Col)
            {
                List<string> sectionList = new List<string>();
                if (Sections.Length != 0)
                {
                    sectionList.AddRange(Sections);
                }
                if (false == sectionList.Contains(Section))
                {
                    sectionList.Add(Section);
                    Sections = sectionList.ToArray();
                    Content[Section] = Col;
                }
            }
        }
        public static DataList LoadFile(string file)
        {
            DataList data = new DataList();
            if (File.Exists(file))
            {
                string txt = File.ReadAllText(file);
                // Names in the order their headings appear in the text.
                string[] Head = headlines(txt);
                data.Sections = Head;
                foreach (var k in Head)
                {
                    string Sect = LoadSect(txt, k);
                    //Getting Key and Values
                    string patternKeyAndValues = "(.*)=\"(.*)\"";
                    // Each match covers one line, since . stops at a newline, e.g. name="Bob"
                    // gives key name and value Bob.
                    MatchCollection mcKeyAndValues = Regex.Matches(Sect, patternKeyAndValues);
                    Dictionary<string, string> D = new Dictionary<string, string>();
                    foreach (Match match in mcKeyAndValues)
                    {
                        // With a repeated key, the last line wins.
                        D[match.Groups[1].ToString()] = match.Groups[2].ToString();
                    }
                    data.Content[k] = D;
                }
            }
            return data;
        }
        public static string LoadSect(string txt, string section)
        {
            //Getting Section to next headline
            string patternSection = "#" + section + "{(.*)#" + section + "}";
            // Singleline lets the body span lines; because the match is greedy, it runs to the
            // last "#Name}" in the text.
            return Regex.Match(txt, patternSection, RegexOptions.Singleline).Groups[1].ToString();
        }
        public static string[] headlines(string txt)
        {
            // Only opening lines match, since closing "#Name}" lines contain no "{".
            string patternSection = "#(.*){";
            //Getting Headline
            MatchCollection mcHead = Regex.Matches(txt, patternSection);
            List<string> Section = new List<string>();
            foreach (Match _match in mcHead)
            {
                Section.Add(_match.Groups[1].ToString());
            }
            return Section.ToArray();
        }
        public static string search(string txt, string sea)
        {
            string pattern = sea + "=\"(.*)\"";
            // Returns the value of the first key="value" match anywhere in the text, or "" when
            // nothing matches.
            return Regex.Match(txt, pattern).Groups[1].ToString();
        }
        public static void SaveSection(string file, DataList list, bool overwrite = false)
        {
            DataList l;
            // Merge mode: the file's existing sections are kept, and each section in list replaces
            // its namesake completely with a copy of its pairs.
            if (overwrite == false)
            {
                l = LoadFile(file);
                foreach (var k in list.Content)
                {
                    Dictionary<string, string> values = new Dictionary<string, string>();
                    foreach (var v in k.Value)
                    {
                        values[v.Key] = v.Value;
                    }
                    l.Content[k.Key] = values;
                }
            }
            else
            {
                l = list;
            }
            //Запись файла
            string f = string.Empty;
            // Output is built from Content, not Sections, so sections new to the file are written
            // too.
            foreach (var k in l.Content)
            {
                f += "#" + k.Key + "{" + Environment.NewLine;
                foreach (var v in k.Value)
                {
                    f += v.Key + "=\"" + v.Value + "\"" + Environment.NewLine;
                }
                f += "#" + k.Key + "}" + Environment.NewLine;
            }
            // The whole file is replaced with the rebuilt text.
            File.WriteAllText(file, f);
        }
    }
}
