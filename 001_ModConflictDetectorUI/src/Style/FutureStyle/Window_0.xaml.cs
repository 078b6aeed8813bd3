/*
 * Click handlers for the caption buttons of a window template in this resource dictionary. Each
 * handler finds the Window whose template holds the button through ForWindowFromTemplate and
 * changes its state, and a button outside a Window template does nothing.
 */
using System.Windows;
using System.Windows.Controls;

namespace ModConflictDetector.UI.Style.FutureStyle
{
    /// <summary>
    /// Interaction logic for Window_0.xaml
    /// </summary>
    public partial class Window_0 : ResourceDictionary
    {
        private void MinButton_Click(object sender, RoutedEventArgs e)
        {
            sender.ForWindowFromTemplate(w =>
            {
                w.WindowState = WindowState.Minimized;
            });
        }

        private void MaxButton_Click(object sender, RoutedEventArgs e)
        {
            sender.ForWindowFromTemplate(w =>
            {
                // A maximized window returns to Normal, while a Normal or Minimized one becomes
                // Maximized.
                if (w.WindowState == WindowState.Maximized)
                {
                    w.WindowState = WindowState.Normal;
                }
                else
                    w.WindowState = WindowState.Maximized;
            });
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            sender.ForWindowFromTemplate(w =>
            {
                // Only the application's main window reaches ThisClose; any other window is
                // hidden, not closed.
                if(Application.Current.MainWindow == w)
                {
                    PribeTo.ThisProcess.ThisClose();
                    return;
                }
                else
                    w.Hide();
            });
        }

        private void HideButton_Click(object sender, RoutedEventArgs e)
        {
            sender.ForWindowFromTemplate(w =>
            {
                w.Hide();
            });
        }
    }
}
