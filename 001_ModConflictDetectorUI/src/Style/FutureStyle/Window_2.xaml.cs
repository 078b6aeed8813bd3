/*
 * Caption-button handlers for a second window template, like the first but with a different close
 * rule: minimize, the maximize toggle and hide act on the Window whose template holds the button.
 */
using PribeTo;
using System.Windows;
using System.Windows.Controls;

namespace ModConflictDetector.UI.Style.FutureStyle
{
    /// <summary>
    /// Interaction logic for Window_2.xaml
    /// </summary>
    public partial class Window_2 : ResourceDictionary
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
            // ThisClose runs without finding the window, so closing any window that uses this
            // template goes through it, not only the main window.
            ThisProcess.ThisClose();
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
