/*
 * Chooses a row style for each mod in a list view from the mod's file type and category, taking
 * the styles from the nine settable properties. Within each type branch the checks run in a fixed
 * order and the first match wins, so reordering them changes which style a mod gets.
 */
using PribeTo.SimsMods.Enums;
using ModConflictDetector.ModAnalyzer.Infos;
using System.Windows;
using System.Windows.Controls;

namespace ModConflictDetector.Controls
{
    public class FileTS4ListViewStyleSelector : StyleSelector
    {
        public Style NormalFile { get; set; }
        public Style AnotherGame { get; set; }
        public Style BrokenFile { get; set; }
        public Style CopyFile { get; set; }
        public Style Conflict { get; set; }
        public Style Other { get; set; }
        public Style GameFile { get; set; }
        public Style Disabled { get; set; }
        public Style ProblematicScripts { get; set; }

        public override Style SelectStyle(object item, DependencyObject container)
        {
            // The item must be a ContentThis; any other object makes the cast throw.
            ModInfo modInfo = ((ContentThis)(item)).Tag;

            if (modInfo.SimsMod.TypeISimsMod == TypeISimsModEnum.Package)
            {
                // A broken package is flagged before any other check, even if it is also a normal
                // file.
                if (modInfo.SimsMod.Categories == (int)PackageCategoriesEnum.ErorPackage) { return BrokenFile; }
                if (modInfo.MainFileType == MainModTypeEnum.NormalFile) { return NormalFile; }
                // Counts as another game unless the category is TS4, or TS3New with isThisTS4 set.
                if (!(modInfo.SimsMod.Categories == (int)PackageCategoriesEnum.TS4 || ((modInfo.SimsMod.Categories == (int)PackageCategoriesEnum.TS3New) && (modInfo.isThisTS4)))) { return AnotherGame; }
                if (modInfo.isFilesConflicts) { return Conflict; }
                if (modInfo.isFilesCopies) { return CopyFile; }
                if (modInfo.MainFileType == MainModTypeEnum.GameFile) { return GameFile; }
            }
            else if (modInfo.SimsMod.TypeISimsMod == TypeISimsModEnum.ScriptMod)
            {
                if (modInfo.SimsMod.Categories == (int)ScriptCategoriesEnum.ErrorScript) { return BrokenFile; }
                if ((modInfo.SimsMod.Categories == (int)ScriptCategoriesEnum.RequiresExtraction) ||
                    (modInfo.SimsMod.Categories == (int)ScriptCategoriesEnum.IncorrectContents)) { return ProblematicScripts; }
                return NormalFile;
            }
            else if (modInfo.SimsMod.TypeISimsMod == TypeISimsModEnum.Other)
            {
                if (modInfo.SimsMod.Categories == (int)OtherCategoriesEnum.Cfg) { return NormalFile; }
                return Other;
            }
            else if (modInfo.SimsMod.TypeISimsMod == TypeISimsModEnum.Disabled)
            {
                return Disabled;
            }


            // Packages that match no check above, and any other type, get the style NormalFile is
            // based on, which may be null.
            return NormalFile.BasedOn;
        }
    }
}
