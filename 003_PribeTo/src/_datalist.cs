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
        public class DataList
        {
            public string[] Sections = new string[0];
            public Dictionary<string, Dictionary<string, string>> Content = new Dictionary<string, Dictionary<string, string>>();
            public void Delete(string sect)
            {
                Content.Remove(sect);
            }

            public void Add(string Section, Dictionary<string, string> Col)
            {
                List<string> l1 = new List<string>();
                if (Sections.Length != 0)
                {
                    l1.AddRange(Sections);
                }
                if (false == l1.Contains(Section))
                {
                    l1.Add(Section);
                    Sections = l1.ToArray();
                    Content[Section] = Col;
                }
            }
        }
        public static DataList LoadFile(string file)
        {
            DataList a1 = new DataList();
            if (File.Exists(file))
            {
                string txt = File.ReadAllText(file);
                string[] Head = headlines(txt);
                a1.Sections = Head;
                foreach (var k in Head)
                {
                    string Sect = LoadSect(txt, k);
                    //Getting Key and Values
                    string patternKeyAndValues = "(.*)=\"(.*)\"";
                    MatchCollection mcKeyAndValues = Regex.Matches(Sect, patternKeyAndValues);
                    Dictionary<string, string> D = new Dictionary<string, string>();
                    foreach (Match match in mcKeyAndValues)
                    {
                        D[match.Groups[1].ToString()] = match.Groups[2].ToString();
                    }
                    a1.Content[k] = D;
                }
            }
            return a1;
        }
        public static string LoadSect(string txt, string section)
        {
            //Getting Section to next headline
            string patternSection = "#" + section + "{(.*)#" + section + "}";
            return Regex.Match(txt, patternSection, RegexOptions.Singleline).Groups[1].ToString();
        }
        public static string[] headlines(string txt)
        {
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
            string sea1 = sea + "=\"(.*)\"";
            return Regex.Match(txt, sea1).Groups[1].ToString();
        }
        public static void SaveSection(string file, DataList list, bool t = false)
        {
            DataList l;
            if (t == false)
            {
                l = LoadFile(file);
                foreach (var k in list.Content)
                {
                    Dictionary<string, string> DL2 = new Dictionary<string, string>();
                    foreach (var v in k.Value)
                    {
                        DL2[v.Key] = v.Value;
                    }
                    l.Content[k.Key] = DL2;
                }
            }
            else
            {
                l = list;
            }
            //Запись файла
            string f = string.Empty;
            foreach (var k in l.Content)
            {
                f += "#" + k.Key + "{" + Environment.NewLine;
                foreach (var v in k.Value)
                {
                    f += v.Key + "=\"" + v.Value + "\"" + Environment.NewLine;
                }
                f += "#" + k.Key + "}" + Environment.NewLine;
            }
            File.WriteAllText(file, f);
        }
    }
}
