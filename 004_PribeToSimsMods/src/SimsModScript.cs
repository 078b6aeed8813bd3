/*
 * Treats .zip, .rar and .ts4script mods as archives, opened with SharpCompress on the base stream.
 * Entry names are cached in Files and used to classify the archive: packages inside mean it needs
 * extraction, and Python files mean it is a normal script. SaveExtract copies the entries that
 * have one given extension into a directory.
 */
using System;
using System.IO;
using PribeTo.SimsMods.Enums;
using SharpCompress.Archives;
using SharpCompress.Readers;
using System.Collections.Generic;

namespace PribeTo.SimsMods
{
    public class SimsModScript : SimsModBase
    {
        IArchive _Archive = null;
        List<String> _Files = null;
        ScriptCategoriesEnum _Categories = ScriptCategoriesEnum.None;

        internal SimsModScript(string file) : base(file)
        {
        }

        public IArchive Archive
        {
            get
            {
                if (_Archive == null)
                {
                    // LeaveStreamOpen keeps the base stream alive when the archive is disposed;
                    // the base Dispose closes it.
                    _Archive = ArchiveFactory.Open(StreamFile, new ReaderOptions { LeaveStreamOpen = true });
                }
                return _Archive;
            }
        }

        public List<String> Files
        {
            get
            {
                if (_Files == null)
                {
                    _Files = new List<string>();
                    foreach (var item in Archive.Entries)
                    {
                        _Files.Add(item.Key);
                    }
                }
                return _Files;
            }
        }

        public ScriptCategoriesEnum Categories
        {
            get
            {
                if (_Categories == ScriptCategoriesEnum.None)
                {
                    try
                    {
                        // Packages are checked first, so an archive holding both .package and .py
                        // files counts as RequiresExtraction.
                        if (Files.Exists(x => Path.GetExtension(x).ToLower() == ".package"))
                        {
                            _Categories = ScriptCategoriesEnum.RequiresExtraction;
                        }
                        else if (Files.Exists(x => Path.GetExtension(x).ToLower() == ".pyo" || Path.GetExtension(x).ToLower() == ".py"))
                        {
                            _Categories = ScriptCategoriesEnum.NormalScript;
                        }
                        else
                        {
                            _Categories = ScriptCategoriesEnum.IncorrectContents;
                        }
                    }
                    catch
                    {
                        // Any failure while opening or listing the archive lands here and gives
                        // ErrorScript.
                        _Categories = ScriptCategoriesEnum.ErrorScript;
                    }
                }
                return _Categories;
            }
            internal set { _Categories = value; }
        }

        public string SaveExtract(string dir, string extension)
        {
            var entries = Archive.Entries;
            // The trailing separator makes the prefix check below match only paths inside dir, not
            // a sibling such as "dir2".
            string baseDir = Path.GetFullPath(dir + '\\');
            foreach (var item in entries)
            {
                // The extension is passed without its dot, so "package" matches "x.package" in any
                // letter case.
                if (Path.GetExtension(item.Key).ToLower() == "." + extension)
                {
                    string target = Path.GetFullPath(dir + '\\' + item.Key);
                    // Entries whose resolved path leaves dir, such as "..\\x.package", are
                    // skipped.
                    if (!target.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
                    { continue; }
                    // FileMode.Create overwrites any existing file with the same name.
                    using (FileStream fs = new FileStream(target, FileMode.Create))
                    using (Stream entry = item.OpenEntryStream())
                    {
                        entry.CopyTo(fs);
                    }
                }
            }
            // Returns the archive's own path, not the extraction directory.
            return AboutFile.FullName;
        }

        internal void Dispose()
        {
            _Archive?.Dispose();
        }
    }
}
