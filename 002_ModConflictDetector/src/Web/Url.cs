/*
 * Opens a link either in the built-in browser dialog or, after the user confirms, in the system's
 * default handler.
 */
using PribeTo.Controls;
using ModConflictDetector.Settings;
using ModConflictDetector.Translation;
using System;
using System.Diagnostics;
using System.Windows;

namespace ModConflictDetector.Web
{
    public class Url
    {
        public static void StartUrl(string url, bool useSystemBrowser = false)
        {
            // The built-in browser is used unless the caller forces the system browser.
            if (ClassSettings.BuiltInBrowser && !useSystemBrowser)
            {
                App.BrowserWindow.ShowDialog(url);
                return;
            }

            // Only absolute http or https addresses reach the system. Anything else is dropped
            // without a message.
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri target) ||
                (target.Scheme != Uri.UriSchemeHttp && target.Scheme != Uri.UriSchemeHttps))
            {
                return;
            }
            MessageBoxResult mbresult = ExtendedMessageBox.Show(T.String("s_mb_t9", url), T.String("s_mb_h4"), MessageBoxButton.YesNo, MessageBoxImage.Information);

            if (mbresult == MessageBoxResult.Yes)
            {
                Process.Start(target.AbsoluteUri);
            }
        }
    }
}
