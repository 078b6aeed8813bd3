/*
 * Menu bar control whose handlers forward to the main window's buttons, open app-wide windows or
 * act on the process. Setting_PanelResources writes straight into ClassSettings and then makes the
 * main window re-apply its settings, so a bound menu toggle changes the layout at once.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PribeTo.Controls;
using ModConflictDetector.Settings;
using ModConflictDetector.Web;

namespace ModConflictDetector.Controls
{
    /// <summary>
    /// Interaction logic for MainMenu.xaml
    /// </summary>
    public partial class MainMenu : UserControl
    {

        public bool Setting_PanelResources
        {
            get { return ClassSettings.PanelResources; }
            // The value is stored before SettingThis runs so that the main window reads the new
            // one.
            set

            {
                ClassSettings.PanelResources = value;
                App.AppMainWindow.SettingThis();
            }

        }

        public MainMenu()
        {
            InitializeComponent();
        }

        /// <summary>
        /// PerformClick goes through the main window's own click handling, so the menu item and the
        /// button share one code path.
        /// </summary>
        private void SelectingScan_Click(object sender, RoutedEventArgs e)
        {
            App.AppMainWindow.SelectingScan.PerformClick();
        }

        private void Rescan_Click(object sender, RoutedEventArgs e)
        {
            App.AppMainWindow.Rescan.PerformClick();
        }

        private void Cleaning_Click(object sender, RoutedEventArgs e)
        {
            App.AppMainWindow.Cleaning.PerformClick();
        }

        private void Menu_Restart_Click(object sender, RoutedEventArgs e)
        {
            // The application's mutex handle is closed before the restart call, so this process no
            // longer holds it when the new process starts.
            App.ThisMutex.Close();
            PribeTo.ThisProcess.ThisRestart();
        }

        private void Menu_Exit_Click(object sender, RoutedEventArgs e)
        {
            PribeTo.ThisProcess.ThisClose();
        }

        private void Menu_MainSettingsOpen_Click(object sender, RoutedEventArgs e)
        {
            App.SettingWindow.ShowDialog();
        }


        private void Menu_AboutOpen_Click(object sender, RoutedEventArgs e)
        {
            App.AboutWindow.ShowDialog();
        }

        private void Menu_CheckUpdates_Click(object sender, RoutedEventArgs e)
        {
            App.Authorize.CheckUpdate(true);
        }

        private void Menu_Homepage_Click(object sender, RoutedEventArgs e)
        {
            Url.StartUrl("http://modconflictdetector.example/", false);
        }

        private void Menu_SayThanks_Click(object sender, RoutedEventArgs e)
        {
            App.BrowserWindow.ShowDialog("http://adf.ly/LINK_ID_PLACEHOLDER");

            // The message box is shown after the browser dialog call returns.
            ExtendedMessageBox.Show(T.String("U11_s_mb_t1"), T.String("U11_s_mb_h1"), MessageBoxButton.OK, MessageBoxImage.Information);
        }

        private void NewResourcecfg_Click(object sender, RoutedEventArgs e)
        {
          // Both resource-config items use the same editor window, calling either New or OpenFile
          // on it.
          App.cfgEditorWindow.New();
        }

        private void EditResourcecfg_Click(object sender, RoutedEventArgs e)
        {
           
           App.cfgEditorWindow.OpenFile();
           
        }



       
    }
}
