/*
 * Shows the About window with the version from App.Version and a row of translation credit links
 * built from two semicolon-separated translated strings, one for link texts and one for URLs
 * matched by position. Links open through the system, and closing the window, including by Escape,
 * only hides it so the same instance can be shown again.
 */
using PribeTo.SimsViewer;
using ModConflictDetector.Web;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Navigation;
using PribeTo.Enums;
using System.Diagnostics;
using PribeTo.SimsMods.Interfaces;
using ModConflictDetector.Settings;

namespace ModConflictDetector
{
    /// <summary>
    /// Interaction logic for about.xaml
    /// </summary>
    public partial class About : Window
    {
        public string Version
        {
            get
            {
                return App.Version;
            }
        }

        public About()
        {
            this.InitializeComponent();

            // Each text in the first list is paired with the URL at the same index in the second,
            // so "A;B" with "u1;u2" gives the links A→u1 and B→u2.
            string[] linkTexts = T.String("l_l_Translation_t").Split(';');
            string[] linkUrls = T.String("l_l_Translation_u").Split(';');

            for (int a = 0; a < linkTexts.Length; a++)
            {
                Hyperlink link = new Hyperlink(new Run(linkTexts[a]))
                {
                    NavigateUri = new Uri(linkUrls[a])
                };
                link.RequestNavigate += Hyperlink_RequestNavigate;
                TranslationLinks.Inlines.Add(link);

                // A ", " separator goes only between links, never after the last one.
                if (a + 1 < linkTexts.Length)
                {
                    TranslationLinks.Inlines.Add(new TextBlock()
                    {
                        Text = ", "
                    });
                }
            }
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Process.Start receives the full absolute URI of the clicked link.
            System.Diagnostics.Process.Start(e.Uri.AbsoluteUri);
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closing is cancelled and the window is hidden instead, so it can be shown again.
            e.Cancel = true;
            this.Hide();
        }

        private void thisClose_Click(object sender, RoutedEventArgs e)
        {
            this.Hide();
        }

        private void TranslationLink_Click(object sender, RoutedEventArgs e)
        {
            Url.StartUrl(T.String("l_l_Translation_u"), true);
        }

        private void GetSource_Click(object sender, RoutedEventArgs e)
        {
            Url.StartUrl("http://downloads.example/source", false);
        }

        private void window_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Close goes through Window_Closing, so Escape hides the window just like the
                // close button.
                this.Close();
            }
        }
    }
}
