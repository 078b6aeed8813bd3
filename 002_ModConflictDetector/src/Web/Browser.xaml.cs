/*
 * Built-in browser dialog reused across calls. Closing only hides it, so ShowDialog(url) can show
 * the same instance again at a new address.
 */
using ModConflictDetector.Settings;
using ModConflictDetector.Translation;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ModConflictDetector.Web
{
    public partial class Browser : Window
    {
        /// <summary>
        /// Setting navigates and fills the address box; getting reads the control's current
        /// address.
        /// </summary>
        public string URL
        {
            get
            {
                return MainBrowser.Url.AbsoluteUri;
            }
            set
            {
                URLBrowser.Text = value;
                MainBrowser.Url = new Uri(value);
            }
        }

        public Browser()
        {
            InitializeComponent();
        }

        public void ShowDialog(string url)
        {
            URL = url;
            ShowDialog();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }

        /// <summary>
        /// Pop-up windows are blocked, and the page currently shown opens in the system browser
        /// instead, bypassing the built-in-browser setting.
        /// </summary>
        private void MainBrowser_NewWindow(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = true;
            Url.StartUrl(URL, true);
        }

        private void MainBrowser_Navigated(object sender, System.Windows.Forms.WebBrowserNavigatedEventArgs e)
        {
            // Reaching this one fixed address ends the dialog.
            if (MainBrowser.Url.AbsoluteUri == "http://thanks.example/")
            {
                Hide();
                return;
            }
            URLBrowser.Text = MainBrowser.Url.AbsoluteUri;
        }
    }
}
