using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using Xunit;

namespace ModConflictDetector.Tests
{
    // What App(), Application_Startup and the MainWindow ctor load from the built exe and UI assembly, read from their
    // <AssemblyName>.g.resources (names lower-cased, pages as .baml) without WPF.
    public class StartResourcesTests
    {
        static readonly string[] Colours = { "AnotherGame", "CopyFile", "BrokenFile", "NormalFile", "Conflict", "Other", "GameFile", "Disabled", "ProblematicScripts" };

        public static IEnumerable<object[]> Expected() =>
            new[] { "ru-RU", "en-US", "zh-CN", "zh-TW", "es-ES", "fr-FR" }.Select(l => $"resources/languages/lang.{l}.baml")
            .Concat(new[] { "img/icon.ico", "resources/data/resource.cfg", "resources/microsoft.windows.shell.dll" })
            .Concat(Colours.Select(c => $"ui/coloursfiles_{c}.xaml")) // loose XAML: ColoursFiles copies the text out
            .Select(n => new object[] { "ModConflictDetector.exe", n.ToLowerInvariant() })
            .Concat(new[] { 1, 2, 3 }.Select(i => new object[] { "ModConflictDetector.UI.dll", $"taskbar/{i}.png" }));

        static Dictionary<string, byte[]> Resources(string file)
        {
            var dir = Path.GetDirectoryName(new Uri(typeof(StartResourcesTests).Assembly.CodeBase).LocalPath); // CodeBase: xunit may shadow-copy
            var asm = Assembly.LoadFrom(Path.Combine(dir, file));
            using (var reader = new ResourceReader(asm.GetManifestResourceStream(asm.GetName().Name + ".g.resources")))
                return reader.Cast<DictionaryEntry>().ToDictionary(e => (string)e.Key, e =>
                {
                    var m = new MemoryStream();
                    ((Stream)e.Value).CopyTo(m);
                    return m.ToArray();
                });
        }

        [Theory]
        [MemberData(nameof(Expected))]
        public void StartResourceIsInTheAssembly(string file, string name)
        {
            var res = Resources(file);
            Assert.True(res.ContainsKey(name), $"{file} lacks {name}");
            Assert.NotEmpty(res[name]);
        }

        [Fact]
        public void EmbeddedShellLibraryLoadsAsAppDoes()
        {
            // App() reads it and calls Assembly.Load(byte[]); a missing or broken file kills the process before any window.
            Assert.Equal("Microsoft.Windows.Shell", Assembly.Load(Resources("ModConflictDetector.exe")["resources/microsoft.windows.shell.dll"]).GetName().Name);
        }
    }
}
