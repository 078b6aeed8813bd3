/*
 * Models one list-view row for a mod file: ContentThis flattens a ModInfo and its conflict
 * grouping into display strings for name, folder, write time, size, game categories and group.
 */
using ModConflictDetector.ModAnalyzer.Infos;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace ModConflictDetector.Controls
{
    #region Visual
    public class FileVisualFileTS4ListViewItem
    {
        public FileVisualFileTS4ListViewItem() { }

        public class ContentThis
        {
            public ContentThis()
            {
            }

            /// <summary>
            /// If the mod has no AboutFile, name and path both get the same translated placeholder,
            /// size becomes zero, and the date becomes DateTime(0) formatted with the app language.
            /// </summary>
            public ContentThis(ModInfo finf, VisualGroupConflicts gr2)
            {
                var fi = finf.SimsMod.AboutFile;
                Name = fi?.Name ?? T.String("U11_s_s_s1");
                Group = Translation.TransferProcessing.GetStringMainModTypeEnum(finf.MainFileType);
                Path = fi?.DirectoryName ?? T.String("U11_s_s_s1");
                Date = fi?.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss") ?? new DateTime(0).ToString("yyyy-MM-dd HH:mm:ss", App.Languages.Language);
                Size = fi?.Length ?? 0;
                Game = Translation.TransferProcessing.GetStringTypeModEnum(finf.SimsMod.Categories);
                Tag = finf;
                GrInf2 = gr2;
            }

            public string Game { get; set; }
            public string Path { get; set; }
            public string Name { get; set; }
            public long Size { get; set; }
            public string Date { get; set; }
            public string Group { get; set; }
            public ModInfo Tag { get; set; }
            /// <summary>
            /// This is recomputed from Tag on every read, so Tag must be set first; the
            /// parameterless constructor leaves it null.
            /// </summary>
            public string sGroup { get { return Translation.TransferProcessing.GetStringMainModTypeEnum(Tag.MainFileType); } }
            public string sGroup2 { get { return Translation.TransferProcessing.GetStringFileType(GrInf2); } }
            public VisualGroupConflicts GrInf2 { get; set; }

            /// <summary>
            /// The values are implicit: none is 0, Conflict is 1 and Copy is 2, so combining
            /// Conflict and Copy gives 3.
            /// </summary>
            [Flags]
            public enum VisualGroupConflicts
            {
                none,
                Conflict,
                Copy,
            }
        }
    }
    #endregion
}
