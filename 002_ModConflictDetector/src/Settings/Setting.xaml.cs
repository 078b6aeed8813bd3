/*
 * Settings window whose controls bind two-way to the Setting_* properties, each of which reads and
 * writes ClassSettings directly, so every edit is stored as soon as its binding pushes the value.
 * Some setters also refresh other windows, such as the main window panels and the start-scan
 * window, or this window's Debug tab. Closing only hides the window, so one instance stays alive
 * and reopens showing the current values. Changing the language or resetting all data offers a
 * restart, and App.ThisMutex is closed before that restart.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using PribeTo;
using PribeTo.Controls;
using PribeTo.FileSystem;

namespace ModConflictDetector.Settings {
    public partial class Setting:Window {
        /// <summary>
        /// Maps between the combo box index and the stored culture name. The list is filled in
        /// LanguagesString order, so index 2 picks LanguagesString[2], which becomes both the UI
        /// culture and ClassSettings.Lang. A stored name that is not in the array gives -1, so no
        /// item is selected.
        /// </summary>
        public int Setting_Language { get { return Array.IndexOf(App.Languages.LanguagesString,ClassSettings.Lang); } set { string lang = App.Languages.LanguagesString[value]; App.Languages.Language = new System.Globalization.CultureInfo(lang); ClassSettings.Lang = lang; } }
        public string Setting_HomeDir { get { return ClassSettings.HomeDir; } set { ClassSettings.HomeDir = value; } }
        public bool Setting_SizeAreas { get { return ClassSettings.SizeAreas; } set { ClassSettings.SizeAreas = value; } }
        /// <summary>
        /// Panel setters call SettingThis on the main window so a panel change shows there at once.
        /// </summary>
        public bool Setting_PanelResources { get { return ClassSettings.PanelResources; } set { ClassSettings.PanelResources = value; App.AppMainWindow.SettingThis(); } }
        public bool Setting_UseToolTip { get { return ClassSettings.UseToolTip; } set { ClassSettings.UseToolTip = value; } }
        /// <summary>
        /// The start-scan window reloads its settings so a new mask or game-load choice takes
        /// effect there too.
        /// </summary>
        public string Setting_SearchMask { get { return ClassSettings.SearchMask; } set { ClassSettings.SearchMask = value; App.StartScanWindow.LoadSettings(); } }
        public string Setting_SpeedMultiplier { get { return ClassSettings.SpeedMultiplier.ToString(); } set { ClassSettings.SpeedMultiplier = int.Parse(value); } }
        /// <summary>
        /// Reruns LoadSettings so the Debug tab appears or collapses along with the checkbox.
        /// </summary>
        public bool Setting_TrueDebug { get { return ClassSettings.TrueDebug; } set { ClassSettings.TrueDebug = value; LoadSettings(); } }
        public bool Setting_PanelTree { get { return ClassSettings.PanelTree; } set { ClassSettings.PanelTree = value; App.AppMainWindow.SettingThis(); } }
        public bool Setting_PanelColorsLegend { get { return ClassSettings.PanelСolorsLegend; } set { ClassSettings.PanelСolorsLegend = value; App.AppMainWindow.SettingThis(); } }
        public string Setting_GameDir { get { return ClassSettings.GameDir; } set { ClassSettings.GameDir = value; } }
        public bool Setting_OneProcess { get { return ClassSettings.OneProcess; } set { ClassSettings.OneProcess = value; } }
        public bool Setting_IsGameLoad { get { return ClassSettings.IsGameLoad; } set { ClassSettings.IsGameLoad = value; App.StartScanWindow.LoadSettings(); } }
        public bool Setting_BuiltInBrowser { get { return ClassSettings.BuiltInBrowser; } set { ClassSettings.BuiltInBrowser = value; } }
        public bool Setting_StatisticsAndErrorReporting { get { return ClassSettings.StatisticsAndErrorReporting; } set { ClassSettings.StatisticsAndErrorReporting = value; } }

        /// <summary>
        /// Exposes the panel checkboxes to other code; the constructor assigns them after
        /// InitializeComponent has created the controls.
        /// </summary>
        public CheckBox Public_PanelColorsLegend { get; set; }
        public CheckBox Public_PanelViewer { get; set; }
        public CheckBox Public_PanelTree { get; set; }
        public CheckBox Public_PanelResources { get; set; }

        private void LoadSettings() {
            if(Setting_TrueDebug)
                Debug.Visibility = Visibility.Visible;
            else
                Debug.Visibility = Visibility.Collapsed;

        }
        public Setting() {
            InitializeComponent();

            Public_PanelColorsLegend = PanelColorsLegend;
            Public_PanelViewer = PanelViewer;
            Public_PanelTree = PanelTree;
            Public_PanelResources = PanelResources;
            // Applies the Debug tab visibility once at start, because the TrueDebug setter runs
            // only when the value changes.
            LoadSettings();
            // Each entry reads T_VersionTranslation from that language's own dictionary, so a code
            // X loads Resources/Languages/lang.X.xaml. Items are added in array order, which keeps
            // the index mapping in Setting_Language valid.
            foreach(string lang in App.Languages.LanguagesString) {
                ResourceDictionary res = new ResourceDictionary();
                res.Source = new Uri($@"Resources/Languages/lang.{lang}.xaml",UriKind.Relative);
                LanguagesList.Items.Add($"{lang} ({res["T_VersionTranslation"]})");
            }
        }

        /// <summary>
        /// Cancelling the close and hiding keeps this single instance reusable; Escape in
        /// window_KeyUp also ends up here through Close.
        /// </summary>
        private void Window_Closing(object sender,System.ComponentModel.CancelEventArgs e) {
            e.Cancel = true;
            Hide();
        }
        private void thisHide_Click(object sender,RoutedEventArgs e) {
            Hide();
        }

        private void Dir_SelectHomeDir_Click(object sender,RoutedEventArgs e) {
            // A null or blank result leaves the text box unchanged. Otherwise, setting Text stores
            // the folder at once through the PropertyChanged binding.
            string dir = Folder.SelectFolder(T.String("s_s_s16"));
            if(!string.IsNullOrWhiteSpace(dir))
                HomeDir.Text = dir;
        }

        private void EndUse_Click(object sender,RoutedEventArgs e) {
            if(ExtendedMessageBox.Show(T.String("s_mb_t10"),T.String("s_mb_h6"),MessageBoxButton.YesNo,MessageBoxImage.Warning) == MessageBoxResult.Yes) {
                // After the first confirmation, the whole SystemNames.LocalApp folder is deleted
                // recursively. The second question only chooses between restarting and closing,
                // and both come after the deletion.
                System.IO.Directory.Delete(SystemNames.LocalApp,true);
                if(ExtendedMessageBox.Show(T.String("s_mb_t11"),T.String("s_mb_h6"),MessageBoxButton.YesNo,MessageBoxImage.Warning) == MessageBoxResult.Yes) {
                    App.ThisMutex.Close();
                    ThisProcess.ThisRestart();
                } else
                    ThisProcess.ThisClose();
            }
        }

        private void Dir_SelectGameDir_Click(object sender,RoutedEventArgs e) {
            string dir = Folder.SelectFolder(T.String("s_s_s16"));
            if(!string.IsNullOrWhiteSpace(dir))
                GameDir.Text = dir;
        }

        private void LanguagesList_SelectionChanged(object sender,SelectionChangedEventArgs e) {
            // RemovedItems holds one item only when a language was already selected, so the first
            // selection set by the binding does not prompt.
            if(e.RemovedItems.Count == 1)
                if(ExtendedMessageBox.Show(T.String("U11_s_mb_t2"),T.String("U11_s_mb_h2"),MessageBoxButton.YesNo,MessageBoxImage.Warning) == MessageBoxResult.Yes) {
                    App.ThisMutex.Close();
                    ThisProcess.ThisRestart();
                }
        }

        private void StatisticsAndErrorReporting_Checked(object sender,RoutedEventArgs e) {
            // Authorizes only when not already online, so checking the box again does not repeat
            // the authorization.
            if(!App.Authorize.Online)
                App.Authorize.Authorize();
        }

        private void window_KeyUp(object sender,System.Windows.Input.KeyEventArgs e) {
            if(e.Key == System.Windows.Input.Key.Escape)
                this.Close();
        }
    }
}
