/*
 * Checks the translation dictionaries against the code that uses them, reading both the sources
 * and the XAML as plain files. RepoRoot finds the solution folder. CodeKeys collects each key
 * passed to T.String( or "Key".String( in the compiled sources of three projects, together with
 * the fewest format arguments any call gives it, and uses Arguments to split a call's top-level
 * arguments. The first test demands that each language dictionary holds exactly those keys and
 * that each text formats with that many arguments, while the others check the translator credits
 * and how LangSlider matches keys containing regex characters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace ModConflictDetector.Tests
{
    // Reads the exe's language dictionaries and the sources that call T.String, as files (no WPF).
    public class LanguageFilesTests
    {
        /// <summary>
        /// Each entry needs a lang.{code}.xaml under Resources/Languages, or Dictionary throws.
        /// </summary>
        static readonly string[] Languages = { "ru-RU", "en-US", "zh-CN", "zh-TW", "es-ES", "fr-FR" };
        /// <summary>
        /// Project folders under the repository root; each is searched through its src folder and
        /// its .csproj files.
        /// </summary>
        static readonly string[] Projects = { "001_ModConflictDetectorUI", "002_ModConflictDetector", "006_ModConflictDetectorModAnalyzer" };

        static string RepoRoot()
        {
            // Climbs from the test assembly's folder until it finds one that holds
            // ModConflictDetector.sln; if no folder does, d becomes null and the loop throws
            // NullReferenceException.
            var d = new DirectoryInfo(Path.GetDirectoryName(new Uri(typeof(LanguageFilesTests).Assembly.CodeBase).LocalPath)); // CodeBase: xunit may shadow-copy
            while (!File.Exists(Path.Combine(d.FullName, "ModConflictDetector.sln"))) d = d.Parent;
            return d.FullName;
        }

        /// <summary>
        /// Maps each top-level element's x:Key to its text; a repeated key makes ToDictionary throw
        /// ArgumentException.
        /// </summary>
        static Dictionary<string, string> Dictionary(string root, string lang)
        {
            XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml";
            return XDocument.Load(Path.Combine(root, "002_ModConflictDetector", "Resources", "Languages", $"lang.{lang}.xaml"))
                .Root.Elements().ToDictionary(e => (string)e.Attribute(x + "Key"), e => e.Value);
        }

        // Key -> fewest format arguments any caller passes, over the files each project compiles.
        static Dictionary<string, int> CodeKeys(string root)
        {
            var keys = new Dictionary<string, int> { ["T_VersionTranslation"] = 0 }; // Setting reads it from each dictionary
            // Keeps the smaller count: a key seen first with 2 arguments and then with 1 ends at
            // 1, so its text is tested against the most sparing caller.
            void Add(string k, int n) => keys[k] = keys.TryGetValue(k, out int o) ? Math.Min(o, n) : n;
            foreach (string project in Projects.Select(p => Path.Combine(root, p)))
            {
                // Files that a .csproj excludes with Compile Remove, split on ';' and resolved
                // against the project folder. Backslashes become '/' so the paths also resolve
                // where '\' is not a separator.
                var removed = new HashSet<string>(Directory.GetFiles(project, "*.csproj")
                    .SelectMany(p => Regex.Matches(File.ReadAllText(p), "<Compile Remove=\"([^\"]+)\"").Cast<Match>())
                    .SelectMany(m => m.Groups[1].Value.Split(';'))
                    .Select(f => Path.GetFullPath(Path.Combine(project, f.Replace('\\', '/')))));
                foreach (string file in Directory.GetFiles(Path.Combine(project, "src"), "*.cs", SearchOption.AllDirectories)
                    .Where(f => !removed.Contains(Path.GetFullPath(f))))
                {
                    string code = File.ReadAllText(file);
                    // Matches two call shapes: T.String(, whose key sits inside the first
                    // argument, and "Key".String(, whose key is the receiver captured in group 1.
                    foreach (Match m in Regex.Matches(code, @"\bT\.String\(|""(\w+)""\.String\("))
                    {
                        var args = Arguments(code, m.Index + m.Length);
                        // In the receiver shape every argument is a format argument. Otherwise the
                        // first argument holds the keys, so the count is one less and each quoted
                        // word in it is a key: T.String(b ? "A" : "B", n) adds A and B with 1.
                        if (m.Groups[1].Success) Add(m.Groups[1].Value, args.Count);
                        else foreach (Match k in Regex.Matches(args[0], @"""(\w+)""")) Add(k.Groups[1].Value, args.Count - 1); // a ternary gives two keys
                    }
                }
            }
            return keys;
        }

        // Top-level arguments of the call whose '(' ends just before start.
        static List<string> Arguments(string code, int start)
        {
            var args = new List<string>();
            // Starts just past '(' and counts brackets opened inside the call. A ',' or ')' at
            // depth 0 ends an argument, and ')' at depth 0 ends the call: in Foo(a, g(b, c)) the
            // inner comma is at depth 1, so the result is "a" and " g(b, c)".
            for (int i = start, from = start, depth = 0; ; i++)
            {
                char c = code[i];
                // Skips a string literal whole, a backslash jumping two characters, so commas,
                // brackets and escaped quotes inside it are not counted.
                if (c == '"') { for (i++; code[i] != '"'; i += code[i] == '\\' ? 2 : 1) { } }
                else if (c == '(' || c == '[' || c == '{') depth++;
                else if (depth > 0 && (c == ')' || c == ']' || c == '}')) depth--;
                else if (c == ',' || c == ')')
                {
                    // Blank pieces are dropped, so a call with no arguments gives an empty list
                    // rather than one empty argument.
                    if (code.Substring(from, i - from).Trim().Length > 0) args.Add(code.Substring(from, i - from));
                    from = i + 1;
                    if (c == ')') return args;
                }
            }
        }

        [Fact]
        public void EachDictionaryHoldsTheCodeKeysWithNoMorePlaceholdersThanEveryCallerPasses()
        {
            string root = RepoRoot();
            var keys = CodeKeys(root);
            var faults = new List<string>();
            foreach (string lang in Languages)
            {
                var dict = Dictionary(root, lang);
                // Reports keys the code uses that the dictionary lacks, and the reverse: keys the
                // code never asks for. T_VersionTranslation counts as used.
                faults.AddRange(keys.Keys.Except(dict.Keys).Select(k => $"{lang}: no {k}"));
                faults.AddRange(dict.Keys.Except(keys.Keys).Select(k => $"{lang}: unused {k}"));
                // Each text is formatted with as many arguments as its most sparing caller passes,
                // so a text holding {1} whose key some caller gives one argument throws
                // FormatException. {nl} is replaced first, because Format would reject it as a
                // placeholder.
                foreach (var k in keys.Where(k => dict.ContainsKey(k.Key)))
                    try { string.Format(dict[k.Key].Replace("{nl}", "\n"), Enumerable.Repeat((object)"x", k.Value).ToArray()); }
                    catch (FormatException) { faults.Add($"{lang}: {k.Key} does not format with {k.Value} argument(s)"); }
            }
            // Faults from every language are gathered before the assertion, so one run reports all
            // of them.
            Assert.True(faults.Count == 0, string.Join("\n", faults));
        }

        [Fact]
        public void AboutTranslatorNamesPairWithAbsoluteLinks()
        {
            string root = RepoRoot();
            foreach (string lang in Languages)
            {
                var dict = Dictionary(root, lang);
                // Translator names and their links are parallel ';'-separated lists, so the counts
                // must match and every link must be an absolute URI.
                string[] names = dict["l_l_Translation_t"].Split(';'), links = dict["l_l_Translation_u"].Split(';');
                Assert.Equal(names.Length, links.Length);
                Assert.All(links, l => Assert.True(Uri.IsWellFormedUriString(l, UriKind.Absolute), $"{lang}: {l}"));
            }
        }

        // PribeTo's .lang lookup (the text Lang loads, set here as Lang would leave it): a key is matched as plain text
        [Fact]
        public void LangSliderKeysWithRegexCharactersMatchThemselves()
        {
            // Sets the private static langText directly. OpenXfile comes before Open.file, so a
            // dot read as "any character" would reach "wrong" first.
            typeof(PribeTo.LangSlider).GetField("langText", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                .SetValue(null, "Open (file)=\"Open {0}\"\nOpenXfile=\"wrong\"\nOpen.file=\"Open file\"");
            // The test expects the key with parentheses to be found as written and its {0} to be
            // filled with a.cfg.
            Assert.Equal("Open a.cfg", PribeTo.LangSlider.T("Open (file)", "a.cfg"));
            Assert.Equal("Open file", PribeTo.LangSlider.T("Open.file"));
        }
    }
}
