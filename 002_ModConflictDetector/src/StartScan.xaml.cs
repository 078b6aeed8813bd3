/*
 * Runs a scan-setup dialog that is hidden instead of closed, so one instance keeps its inputs
 * between uses. ShowDialog picks the starting tab and blocks until Start_Click checks the active
 * tab and hides the window. It then reads the controls into a Result whose Reply type matches that
 * tab: folder, file list or single file. IsOk is the only link between Start_Click and ShowDialog,
 * and closing the window leaves it false. The mode radio buttons and option checkboxes keep each
 * other consistent through CheckedMode and CheckedCheckBox.
 */
using System;
using System.ComponentModel;
using System.IO;
using PribeTo.Controls;
using PribeTo.Enums;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ModConflictDetector.ModAnalyzer;
using ModConflictDetector.ModAnalyzer.Enums;
using ModConflictDetector.ModAnalyzer.GameAnalyzer;
using ModConflictDetector.Settings;
using ModConflictDetector.ModAnalyzer.Infos;

namespace ModConflictDetector
{
    public partial class StartScan
    {
        /// <summary>
        /// Set only by Start_Click after the active tab passes its check. ShowDialog reads it and
        /// resets it, so the next call starts from false.
        /// </summary>
        public bool IsOk = false;
        /// <summary>
        /// While this is false, Window_Closing cancels the close and only hides the window, so the
        /// instance can be shown again.
        /// </summary>
        public bool CanClose = false;

        public string Setting_SearchMask { get { return ClassSettings.SearchMask; } }
        public bool Setting_IsGameLoad { get { return ClassSettings.IsGameLoad; } }

        FilesList fc = new FilesList();//Файлы пользователя

        /// <summary>
        /// Order matters here. LoadSettings fills the mask list and sets IsScanGame's visibility,
        /// GetDefaultfolder fills empty paths, and CheckedMode then applies the initially checked
        /// Normal mode to the option boxes.
        /// </summary>
        public StartScan()
        {
            InitializeComponent();
            LoadSettings();
            GetDefaultfolder();
            CheckedMode();
        }
        /// <summary>
        /// Replaces an empty or no longer existing path with ClassSettings.HomeDir. It runs on
        /// every ShowDialog, so a folder deleted between uses is reset before the dialog appears.
        /// </summary>
        private void GetDefaultfolder()
        {
            if (string.IsNullOrWhiteSpace(Dir_MainDir.Text) || !Directory.Exists(Dir_MainDir.Text))
            {
                Dir_MainDir.Text = ClassSettings.HomeDir;
            }
            if (string.IsNullOrWhiteSpace(File_Dir.Text) || !Directory.Exists(File_Dir.Text))
            {
                File_Dir.Text = ClassSettings.HomeDir;
            }
        }
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (!CanClose)
            {
                e.Cancel = true;
            }

            // Any close attempt, whether from the title bar or from Escape via Close, counts as a
            // cancel. ShowDialog then returns null.
            IsOk = false;
            Hide();
        }
        /// <summary>
        /// Returns null when the dialog was dismissed. It also returns null if the selected index
        /// matches none of the three tab values.
        /// </summary>
        public Result ShowDialog(TypesEnum tps = TypesEnum.Dir)
        {
            GetDefaultfolder();
            // Tab indexes are compared to TypesEnum casts throughout, so the tab order in the XAML
            // must match the enum values Folder, Files and File.
            TabControlMain.SelectedIndex = (int) tps;
            // The modal loop ends when Start_Click or Window_Closing calls Hide, so execution
            // resumes here with IsOk already decided.
            base.ShowDialog();

            if (IsOk)
            {
                IsOk = false;
                // Each checked box contributes its flag. For example, Normal mode with the default
                // boxes gives FindDuplicates | FindConflict. The Folder tab then ORs in
                // RecursiveSearch when "Search in subfolders" is checked.
                OptionsEnum Flag = ((IsScanGame.IsChecked.Value ? OptionsEnum.IsScanGame : 0) | (IsFindDuplicates.IsChecked.Value ? OptionsEnum.FindDuplicates : 0) | (IsSearchConflict.IsChecked.Value ? OptionsEnum.SearchСonflict : 0)
                    | (FullMode.IsChecked.Value ? OptionsEnum.FullMode : 0));

                if (TabControlMain.SelectedIndex == (int)TypesEnum.Dir)//***Локально
                {
                    return new Result()
                    {
                        Type = TypesEnum.Dir,
                        Reply = new ResultType_Dir()
                        {
                            Dir = Dir_MainDir.Text,
                            SearchMask = Dir_SearchMask.Text,
                            Options = (Flag | (Dir_RecursiveSearch.IsChecked.Value ? OptionsEnum.RecursiveSearch : 0))
                        }
                    };

                }
                if (TabControlMain.SelectedIndex == (int)TypesEnum.Files)  //***Группа файлов
                {
                    // Paths are copied into an array before the list is cleared, so the returned
                    // request is not tied to the list view.
                    var files = new string[TabItemFiles_ListView.Items.Count];
                    for (int i = 0; i < TabItemFiles_ListView.Items.Count; i++)
                    {
                        files[i] = (TabItemFiles_ListView.Items[i] as ModInfoPreview).Path;
                    }

                    // Clearing here means the next time the dialog opens, the Files tab starts
                    // empty.
                    TabItemFiles_ListView.Items.Clear();
                    return new Result()
                    {
                        Type = TypesEnum.Files,
                        Reply = new ResultType_Files()
                        {
                            Files = files,
                            Options = Flag
                        }
                    };
                }
                if (TabControlMain.SelectedIndex == (int)TypesEnum.File) //***Один файл
                {
                    return new Result()
                    {
                        Type = TypesEnum.File,
                        Reply = new ResultType_File()
                        {
                            Dir = File_Dir.Text,
                            File = File_MainFile.Text,
                            Options = (Flag | (!File_ScanFolder.IsChecked.Value ? OptionsEnum.NoDir : 0))
                        }
                    };
                }
            }
            return null;
        }

        /// <summary>
        /// Only the active tab is checked. On failure a message box is shown and the dialog stays
        /// open with IsOk still false.
        /// </summary>
        private void Start_Click(object sender, RoutedEventArgs e)
        {
            #region Локально
            if (TabControlMain.SelectedIndex == (int)TypesEnum.Dir)//***Локально
            {
                if (Directory.Exists(Dir_MainDir.Text))
                {
                    IsOk = true;
                    Hide();
                }
                else
                {
                    ExtendedMessageBox.Show(T.String("U11_s_mb_t3"), T.String("s_mb_h5"),
                        MessageBoxButton.OK, MessageBoxImage.Hand);

                }
            }
            #endregion Локально
            #region Группа файлов
            if (TabControlMain.SelectedIndex == (int)TypesEnum.Files)//***Группа файлов
            {
                if (TabItemFiles_ListView.Items.Count > 0)
                {
                    IsOk = true;
                    Hide();
                }
                else
                {
                    ExtendedMessageBox.Show(T.String("U12_s_mb_t1"), T.String("s_mb_h5"),
                        MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
            #endregion Группа файлов
            #region Один файл
            if (TabControlMain.SelectedIndex == (int)TypesEnum.File)//***Один файл
            {
                // The folder must exist only when "Scan folder" is checked, but the package file
                // must always exist.
                if ((!File_ScanFolder.IsChecked.Value || Directory.Exists(File_Dir.Text)) && File.Exists(File_MainFile.Text))
                {
                    IsOk = true;
                    Hide();
                }
                else
                {
                    ExtendedMessageBox.Show(T.String("U13_s_mb_t2"), T.String("s_mb_h5"),
                        MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
            #endregion Один файл
        }
        private void Dir_SelectDir_Click(object sender, RoutedEventArgs e)
        {
            var folder = PribeTo.FileSystem.Folder.SelectFolder(T.String("s_s_s16"), Environment.SpecialFolder.Desktop);
            if (folder != null)
            {
                Dir_MainDir.Text = folder;
            }
        }
        /// <summary>
        /// Files gets a larger window, and the other tabs get 500 by 300. The window is then
        /// centred on the primary screen. SelectionChanged is a routed event, so selection changes
        /// in the file list and the mask combo box bubble up to this handler too; those are ignored.
        /// </summary>
        private void TabControlMain_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.OriginalSource != sender) return;
            var tb = sender as TabControl;
            if (tb.SelectedIndex == (int)TypesEnum.Dir)
            {
                Width = 500;
                Height = 300;
            }
            else if (tb.SelectedIndex == (int)TypesEnum.Files)
            {
                Width = 1100;
                Height = 700;
            }
            else if (tb.SelectedIndex == (int)TypesEnum.File)
            {
                Width = 500;
                Height = 300;
            }
            double fheight = SystemParameters.FullPrimaryScreenHeight; // Высота
            double fwidth = SystemParameters.FullPrimaryScreenWidth;   // Ширина
            Top = (fheight - Height) / 2;
            Left = (fwidth - Width) / 2;
        }
        #region Группа файлов
        /// <summary>
        /// Row object for the Files list. The GridView columns bind Name and Path, and ShowDialog
        /// reads Path back.
        /// </summary>
        private class ModInfoPreview
        {
            public string Name { get; set; }
            public string Path { get; set; }
        }
        /// <summary>
        /// Each chosen path becomes one row showing the file name and the full path.
        /// </summary>
        private void TabItemFiles_AddFiles_Click(object sender, RoutedEventArgs e)
        {
            foreach (var sl in PribeTo.FileSystem.Files.SelectFiles("The Sims Package (*.package)|*.package|All files (*.*)|*.*", DialogFilesOptionsEnum.Multiselect))
            {
                new ModInfo(sl, false, false);
                TabItemFiles_ListView.Items.Add(new ModInfoPreview()
                {
                    Path = sl,
                    Name = System.IO.Path.GetFileName(sl)
                });
            }
        }
        #endregion Группа файлов
        private void label1_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            App.SettingWindow.MainTabControl.SelectedIndex = 2;
            App.SettingWindow.ShowDialog();
        }
        /// <summary>
        /// Splits the mask setting on ';' and skips blank pieces, so "a;;b" gives the items "a" and
        /// "b". The first item becomes the default mask.
        /// </summary>
        public void LoadSettings()
        {
            Dir_SearchMask.Items.Clear();
            foreach (var ss in Setting_SearchMask.Split(';'))
            {
                if (!string.IsNullOrWhiteSpace(ss))
                {
                    Dir_SearchMask.Items.Add(ss);
                }
            }
            Dir_SearchMask.SelectedIndex = 0;

            // When the setting is off, the game-comparison box is collapsed. It can still be
            // checked in code, as in the Normal branch of CheckedMode.
            if (Setting_IsGameLoad)
            {
                IsScanGame.Visibility = Visibility.Visible;
            }
            else
            {
                IsScanGame.Visibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Game data is loaded only the first time the box is checked. If Game.CheckingImageGame
        /// fails, the box that raised the event is unchecked again.
        /// </summary>
        private void IsScanGame_Checked(object sender, RoutedEventArgs e)
        {
            if (Game.GameData.Count == 0)
            {
                App.MainSplashScreen.Show();
                if (!Game.CheckingImageGame())
                {
                    (e.OriginalSource as CheckBox).IsChecked = false;
                }
            }
            App.MainSplashScreen.Hide();
        }
        /// <summary>
        /// Surface clears and disables all three options. Normal checks conflicts and duplicates
        /// and leaves game comparison off but available. Full clears all three and disables only
        /// game comparison.
        /// </summary>
        private void CheckedMode()
        {
            if (SurfaceMode?.IsChecked == true)
            {
                IsSearchConflict.IsChecked = false;
                IsScanGame.IsChecked = false;
                IsFindDuplicates.IsChecked = false;

                IsSearchConflict.IsEnabled = false;
                IsScanGame.IsEnabled = false;
                IsFindDuplicates.IsEnabled = false;
            }
            else if (NormalMode?.IsChecked == true)
            {
                IsSearchConflict.IsChecked = true;
                IsScanGame.IsChecked = false;
                IsFindDuplicates.IsChecked = true;

                IsSearchConflict.IsEnabled = true;
                IsScanGame.IsEnabled = true;
                IsFindDuplicates.IsEnabled = true;
            }
            else if (FullMode?.IsChecked == true)
            {
                IsSearchConflict.IsChecked = false;
                IsScanGame.IsChecked = false;
                IsFindDuplicates.IsChecked = false;

                IsSearchConflict.IsEnabled = true;
                IsScanGame.IsEnabled = false;
                IsFindDuplicates.IsEnabled = true;
            }
        }
        /// <summary>
        /// Game comparison stays enabled only while conflict search is checked, and unchecking
        /// conflicts also clears it. When all three boxes end up unchecked, the dialog falls back
        /// to Surface mode. For example, in Normal mode, unchecking duplicates and then conflicts
        /// selects Surface and disables all three.
        /// </summary>
        private void CheckedCheckBox()
        {
            if (IsSearchConflict.IsChecked == true)
            {
                IsScanGame.IsEnabled = true;
            }
            else
            {
                IsScanGame.IsEnabled = false;
                IsScanGame.IsChecked = false;
            }
            if (IsFindDuplicates.IsChecked != true)
            {
                if (IsScanGame.IsChecked != true)
                {
                    if (IsSearchConflict.IsChecked != true)
                    {
                        SurfaceMode.IsChecked = true;
                        CheckedMode();
                    }
                }
            }
        }
        #region Режимы
        private void AllMode_Click(object sender, RoutedEventArgs e)
        {
            CheckedMode();
        }
        #endregion Режимы
        private void AllCheckBox(object sender, RoutedEventArgs e)
        {
            CheckedCheckBox();
        }
        /// <summary>
        /// Each removal also drops the item from SelectedItems, so the loop removes every selected
        /// row and stops. It does nothing when no row is selected.
        /// </summary>
        private void TabItemFiles_RemoveAllFile_Click(object sender, RoutedEventArgs e)
        {
            while (TabItemFiles_ListView.SelectedItems.Count != 0)
            {
                TabItemFiles_ListView.Items.Remove(TabItemFiles_ListView.SelectedItem);
            }
        }
        private void All_CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            TabItemFiles_ListView.SelectAll();
        }
        private void All_CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            TabItemFiles_ListView.UnselectAll();
        }
        /// <summary>
        /// Keeps "Select all" three-state: true when every row is selected, null when some are, and
        /// false when none are. Setting true or false fires its Checked or Unchecked handler, whose
        /// SelectAll or UnselectAll matches the selection that is already there.
        /// </summary>
        private void TabItemFiles_ListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (TabItemFiles_ListView.SelectedItems.Count > 0 && TabItemFiles_ListView.SelectedItems.Count == TabItemFiles_ListView.Items.Count)
            {
                All_CheckBox.IsChecked = true;
            }
            else if (TabItemFiles_ListView.SelectedItems.Count > 0)
            {
                All_CheckBox.IsChecked = null;
            }
            else
            {
                All_CheckBox.IsChecked = false;
            }
        }
        private void File_SelectFile_Click(object sender, RoutedEventArgs e)
        {
            var file = PribeTo.FileSystem.Files.SelectFile("The Sims Package (*.package)|*.package|All files (*.*)|*.*");
            if (!string.IsNullOrWhiteSpace(file))
            {
                File_MainFile.Text = file;
            }
        }
        private void File_SelectDir_Click(object sender, RoutedEventArgs e)
        {
            var folder = PribeTo.FileSystem.Folder.SelectFolder(T.String("s_s_s16"), Environment.SpecialFolder.Desktop);
            if (folder != null)
            {
                File_Dir.Text = folder;
            }
        }
        /// <summary>
        /// Escape takes the same path as the title-bar close button, so ShowDialog returns null.
        /// </summary>
        private void Window_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
            }
            else if (e.Key == Key.Return)
            {
                Start.PerformClick();
            }
        }
    }
}
