/*
 * Turns one analysed mod (ModInfo) into the strings a list row binds to: name, folder, date, size,
 * game category and main file type, plus a conflict flag value. Most of the text is fixed in the
 * constructor, while sGroup and sGroup2 are recomputed on each read.
 */
using System;
using ModConflictDetector.ModAnalyzer.Infos;
using ModConflictDetector.Translation;

namespace ModConflictDetector.Controls
{
    public class ContentThis
    {
        /// <summary>
        /// Values combine as bits, so Conflict | Copy is 3.
        /// </summary>
        [Flags]
        public enum VisualGroupConflicts
        {
            none = 0,
            Conflict = 1,
            Copy = 2
        }

        public string Game { get; set; }
        public string Path { get; set; }
        public string Name { get; set; }
        public string Size { get; set; }
        public string Date { get; set; }
        public string Group { get; set; }
        public ModInfo Tag { get; set; }
        public string sGroup { get { return this.Tag.MainFileType.GetStringMainModTypeEnum(); } }
        public string sGroup2 { get { return this.GrInf2.GetStringFileType(); } }
        public VisualGroupConflicts GrInf2 { get; set; }

        public ContentThis()
        {

        }

        public ContentThis(ModInfo finf, VisualGroupConflicts gr2)
        {
            this.Tag = finf;
            // Without an about-file, Name and Path share one translated placeholder, Size is 0 and
            // Date is DateTime(0) formatted in the app language's culture.
            var ai = finf.SimsMod.AboutFile;
            this.Name = (ai == null ? T.String("U11_s_s_s1") : ai.Name);
            this.Group = this.Tag.MainFileType.GetStringMainModTypeEnum();
            this.Path = (ai == null ? T.String("U11_s_s_s1") : ai.DirectoryName);
            this.Date = (ai == null ? new DateTime(0).ToString("yyyy-MM-dd HH:mm:ss", App.Languages.Language) : ai.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss"));
            this.Size = (ai == null ? 0 : ai.Length).GetStringFileSize();
            this.Game = this.Tag.SimsMod.Categories.GetStringTypeModEnum();
            this.GrInf2 = gr2;
        }





    }
}
