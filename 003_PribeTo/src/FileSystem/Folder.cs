using PribeTo.Enums;
using System;
using System.Windows.Forms;

namespace PribeTo.FileSystem
{
    public static class Folder
    {
        /// <summary>
        /// Диалоговое окно, предназначенное для выбора директории
        /// </summary>
        /// <param name="Description">Текст, описывающий цель выбора директории</param>
        /// <param name="RootFolder">Корневая папка, с которой начинается поиск</param>
        /// <param name="option">Опции диалогового окна</param>
        /// <returns></returns>
        public static string SelectFolder(string Description = "", Environment.SpecialFolder RootFolder = Environment.SpecialFolder.Desktop, SelectFolderOptionsEnum option = SelectFolderOptionsEnum.None)
        {
            using (FolderBrowserDialog WF = new FolderBrowserDialog())
            {
                WF.Description = Description;
                WF.RootFolder = RootFolder;
                WF.ShowNewFolderButton = option.HasFlag(SelectFolderOptionsEnum.ShowNewFolderButton);
                if (WF.ShowDialog() == DialogResult.OK)
                {
                    return WF.SelectedPath;
                }
            }
            if (!option.HasFlag(SelectFolderOptionsEnum.ShowNewFolderButton))
            {
                return string.Empty;
            }
            else
            {
                return null;
            }
        }
    }
}
