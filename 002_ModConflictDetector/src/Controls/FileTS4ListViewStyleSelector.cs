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
            ModInfo modInfo = ((ContentThis)(item)).Tag;

            if (modInfo.SimsMod.TypeISimsMod == TypeISimsModEnum.S4)
            {
                if (modInfo.SimsMod.Categories == (int)PS4CategoriesEnum.BrokenFile) { return BrokenFile; }
                if (modInfo.MainFileType == MainModTypeEnum.Mod) { return NormalFile; }
                if (!(modInfo.SimsMod.Categories == (int)PS4CategoriesEnum.Other || ((modInfo.SimsMod.Categories == (int)PS4CategoriesEnum.DefaultReplacement) && (modInfo.isThisTS4)))) { return AnotherGame; }
                if (modInfo.isFilesConflicts) { return Conflict; }
                if (modInfo.isFilesCopys) { return CopyFile; }
                if (modInfo.MainFileType == MainModTypeEnum.GraphicsCache) { return GameFile; }
            }
            else if (modInfo.SimsMod.TypeISimsMod == TypeISimsModEnum.S3)
            {
                if (modInfo.SimsMod.Categories == (int)PS3CategoriesEnum.BrokenFile) { return BrokenFile; }
                if ((modInfo.SimsMod.Categories == (int)PS3CategoriesEnum.ProblematicModfilesNotInModFolder) ||
                    (modInfo.SimsMod.Categories == (int)PS3CategoriesEnum.ProblematicModfilesDuplicatedRCOLChunkIDsFound)) { return ProblematicScripts; }
                return NormalFile;
            }
            else if (modInfo.SimsMod.TypeISimsMod == TypeISimsModEnum.SCreator)
            {
                if (modInfo.SimsMod.Categories == (int)PSCreatorCategoriesEnum.OtherFileTypes) { return NormalFile; }
                return Other;
            }
            else if (modInfo.SimsMod.TypeISimsMod == TypeISimsModEnum.Disabled)
            {
                return Disabled;
            }


            return NormalFile.BasedOn;
        }
    }
}
