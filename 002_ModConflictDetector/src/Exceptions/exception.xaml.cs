/*
 * Builds a crash report from OS, processor and program info plus the exception text and sends it
 * through App.Authorize while constructing the window, then shows it modally. NewException runs
 * the dialog on the application dispatcher and returns whether the user chose Exit, Restart or
 * Skip. For an unhandled dispatcher exception, that choice becomes e.Handled.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

using PribeTo;
using SystemInfo = PribeTo.SystemMethods.SystemInfo;

namespace ModConflictDetector.Exceptions {
    public partial class Exception:Window {
        /// <summary>
        /// Set to true by Exit, Restart or Skip; it stays false for Continue or when the window is
        /// closed directly.
        /// </summary>
        private bool res = false;
        public Exception(System.Exception ex) {
            string allInfo = string.Empty;
            allInfo += SystemInfo.OSInfo.ToString();
            allInfo += SystemInfo.ProcessorInfo.ToString();
            allInfo += SystemInfo.ProgramInfo.ToString();
            InitializeComponent();
            // The Continue button is shown only when the command line contains -VS.
            if(Environment.GetCommandLineArgs().Contains("-VS"))
                thisStart.Visibility = Visibility.Visible;
            AllInfoException.Text = allInfo + Environment.NewLine + ex.ToString();
            // The report is sent before the window is shown, so it goes out whichever button is
            // chosen.
            App.Authorize.SendErrorReport(AllInfoException.Text);
        }
        /// <summary>
        /// Hides Window.ShowDialog and returns res instead of the nullable dialog result.
        /// </summary>
        public new bool ShowDialog() {
            base.ShowDialog();
            return res;
        }
        /// <summary>
        /// Обработка исключения
        /// </summary>
        /// <param name="e">Экземпляр исключения</param>
        public static void NewException(DispatcherUnhandledExceptionEventArgs e) {
            e.Handled = NewException(e.Exception);
        }
        /// <summary>
        /// Обработка исключения
        /// </summary>
        /// <param name="e">Экземпляр исключения</param>
        public static bool NewException(System.Exception e) {
            bool response = false;
            // Wait blocks the caller until the queued dialog has closed, so response already holds
            // its result when it is returned.
            App.Current.Dispatcher.BeginInvoke(new Action(() => {
                response = new Exception(e).ShowDialog();
            })).Wait();
            return response;
        }
        private void thisExit_Click(object sender,RoutedEventArgs e) {
            res = true;
            ThisProcess.ThisClose();
        }

        private void thisRestart_Click(object sender,RoutedEventArgs e) {
            res = true;
            App.ThisMutex?.Close();
            ThisProcess.ThisRestart();
        }

        private void thisSkip_Click(object sender,RoutedEventArgs e) {
            res = true;
            Close();
        }

        /// <summary>
        /// Leaves res false, so NewException returns false and the dispatcher exception is not
        /// marked handled.
        /// </summary>
        private void thisStart_Click(object sender,RoutedEventArgs e) {
            Close();
        }
    }
}
