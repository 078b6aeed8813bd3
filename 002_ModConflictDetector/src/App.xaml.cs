/*
 * Boots the WPF application, hosts its shared windows and services as static properties, and adds
 * small WPF and WinForms helpers. Startup picks the UI language, then either opens a .cfg file
 * given on the command line in the editor and shuts down, or runs the normal mode. Normal mode
 * keeps a named mutex for single-instance control, watches for the game process on a pool thread,
 * cleans old data, and builds the splash, tray icon and windows. The static tray icon is created
 * in normal mode only, so BalloonTrayMenu and the authorization handlers that call it depend on
 * LoadTrayMenu having run first.
 */
using PribeTo;
using PribeTo.API.NativeMethods;
using PribeTo.Controls;
using PribeTo.SimsMods;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media;
using ModConflictDetector.UI;
using System.IO;
using System.Linq;
using Exception = ModConflictDetector.Exceptions.Exception;
using ModConflictDetector.Web;
using ModConflictDetector.Handlers;
using System.Xml.Serialization;
using System.Threading;
using ModConflictDetector.Translation;
using System.Globalization;

namespace ModConflictDetector
{
    /// <summary>
    /// Логика взаимодействия для App.xaml
    /// </summary>
    public partial class App : global::System.Windows.Application
    {       
        /// <summary>
        /// Version string of the assembly that contains App, read fresh on each access.
        /// </summary>
        public static string Version
        {
            get
            {
                return Assembly.GetAssembly(typeof(App)).GetName().Version.ToString();
            }
        }

        public static NotifyIcon TrayMenu
        {
            get;
            set;
        }

        public static Loading MainSplashScreen
        {
            get;
            set;
        }

        public static Settings.Setting SettingWindow
        {
            get;
            set;
        }

        public static About AboutWindow
        {
            get;
            set;
        }

        /// <summary>
        /// Wraps Application.Current.MainWindow, so reading it throws an InvalidCastException if
        /// the main window is set to something other than a MainWindow.
        /// </summary>
        public static MainWindow AppMainWindow
        {
            get
            {
                return (MainWindow)global::System.Windows.Application.Current.MainWindow;
            }
            set
            {
                global::System.Windows.Application.Current.MainWindow = value;
            }
        }

        public static StartScan StartScanWindow
        {
            get;
            set;
        }

        public static Web.Browser BrowserWindow
        {
            get;
            set;
        }

        public static cfgEditor cfgEditorWindow
        {
            get;
            set;
        }

        public static WebAuthorize Authorize { get; set; } = new WebAuthorize();

        /// <summary>
        /// Six cultures that SetLanguage can switch between; startup passes it either the -Language
        /// value or the saved setting.
        /// </summary>
        public static LanguageAndCulture Languages { get; set; } = new LanguageAndCulture(new CultureInfo[]
        {
            new CultureInfo("ru-RU"),
            new CultureInfo("en-US"),
            new CultureInfo("zh-CN"),
            new CultureInfo("zh-TW"),
            new CultureInfo("es-ES"),
            new CultureInfo("fr-FR")
        });

        /// <summary>
        /// Set when the user agrees to close after the game was found; ends the polling loop in
        /// BlockingGameThread.
        /// </summary>
        private bool stop = false;

        /// <summary>
        /// Loads an assembly embedded as a WPF resource before any window needs it, then subscribes
        /// to authorization and language events for the app's lifetime.
        /// </summary>
        public App()
        {
            using (var stream = GetResourceStream(new Uri(@"Resources\Microsoft.Windows.Shell.dll", UriKind.Relative)).Stream)
            {
                var ba = new byte[stream.Length];
                stream.Read(ba, 0, ba.Length);
                Assembly.Load(ba);
            }

            Authorize.FailureAuthorization += Authorize_FailureAuthorization;
            Authorize.SuccessfulAuthorization += Authorize_SuccessfulAuthorization;

            Languages.LanguageChanged += Languages_LanguageChanged;
        }

        /// <summary>
        /// Re-applies translated button captions to ExtendedMessageBox after each language change,
        /// so later dialogs match the new language.
        /// </summary>
        private void Languages_LanguageChanged(object sender, Translation.LanguageChangedEventArgs e)
        {
            ExtendedMessageBox.ExtendedMessageBoxTranslator(T.String("U15_s_s_ok"), T.String("U15_s_s_cancel"),
                T.String("U15_s_s_yes"), T.String("U15_s_s_no"), T.String("U15_s_s_retry"), T.String("U15_s_s_abort"), T.String("U15_s_s_ignore"));
        }

        /// <summary>
        /// Reports authorization results as tray balloons, which requires TrayMenu to exist
        /// already.
        /// </summary>
        private void Authorize_SuccessfulAuthorization(object sender, EventArgs e)
        {
            BalloonTrayMenu(T.String("U14_s_s_s2", T.String("A_NameProgram")), T.String("U14_s_s_s3"), ToolTipIcon.Info);
        }

        private void Authorize_FailureAuthorization(object sender, EventArgs e)
        {
            BalloonTrayMenu(T.String("U14_s_s_s2", T.String("A_NameProgram")), T.String("U14_s_s_s1"), ToolTipIcon.Error);
        }

        /// <summary>
        /// Looks for processes named TS4. With kill set, it ends each one and keeps the main module
        /// path of the last one, so the game can be restarted. With kill false, it only asks the
        /// question and fileName stays empty, so nothing is restarted.
        /// </summary>
        private void BlockingGame(bool kill = true)
        {
            var listTS4 = System.Diagnostics.Process.GetProcessesByName("TS4");
            if (listTS4.Length > 0)
            {
                var fileName = string.Empty;

                if (kill)
                {
                    foreach (var item in listTS4)
                    {
                        fileName = item.Modules[0].FileName;

                        item.Kill();
                    }
                }

                // The prompt is queued to the UI dispatcher because this method also runs on a
                // thread-pool thread from BlockingGameThread.
                Current.Dispatcher.BeginInvoke(new Action(() => {

                    PribeTo.API.NativeMethods.Process.ActiveThisProcess();

                    if (ExtendedMessageBox.Show(T.String("U13_s_mb_t3", T.String("A_NameProgram")), T.String("U13_s_mb_h2"), MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
                    {
                        stop = true;

                        // On Yes, the game is relaunched only in kill mode, and then the current
                        // process is killed outright rather than shut down normally.
                        if (kill && File.Exists(fileName))
                            System.Diagnostics.Process.Start(fileName);

                        System.Diagnostics.Process.GetCurrentProcess().Kill();
                    }
                }));
            }
        }

        /// <summary>
        /// Polls on a pool thread every 100 ms. Each pass kills any running TS4 process and queues
        /// a prompt, until stop becomes true.
        /// </summary>
        private void BlockingGameThread()
        {
            System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback((state) =>
            {
                while (!stop)
                {
                    BlockingGame(true);
                    Thread.Sleep(100);
                }
            }));
        }

        /// <summary>
        /// Named mutex that marks a running instance. It is held in a static field so it lives as
        /// long as the app.
        /// </summary>
        public static Mutex ThisMutex;

        public enum ProgramMode : int
        {
            Normal = 0,
            cfg = 1
        }

        /// <summary>
        /// Startup entry. Command-line arguments decide the language, whether to open a .cfg file,
        /// whether to allow a second instance (-NewProcess), and whether to watch for the game
        /// (-NoBlockingGame).
        /// </summary>
        private void Application_Startup(object sender, global::System.Windows.StartupEventArgs e)
        {
            var mode = ProgramMode.Normal;

            // Only the first argument starting with -Language: counts. For example,
            // -Language:en-US splits on ':' into ["-Language", "en-US"], and en-US is passed on.
            // An empty value after the colon leaves the language unchanged.
            var langArg = e.Args.ToList().Find(x => x.StartsWith("-Language:"));
            if (!string.IsNullOrWhiteSpace(langArg))
            {
                var mass = langArg.Split(':');
                if (!string.IsNullOrWhiteSpace(mass[1]))
                    Languages.SetLanguage(mass[1]);
            }
            else
                Languages.SetLanguage(Settings.ClassSettings.Lang);

            // The first argument that names an existing file with a .cfg extension, matched
            // case-insensitively, switches to cfg mode. Other arguments do not affect this choice.
            var cfgFile = Array.Find(e.Args, s => File.Exists(s) && Path.GetExtension(s).ToLower() == ".cfg");
            if (!string.IsNullOrWhiteSpace(cfgFile))
                mode = ProgramMode.cfg;


            switch (mode)
            {
                // cfg mode opens the file in a fresh editor and then asks the application to shut
                // down. No splash screen, tray icon or mutex is created on this path.
                case ProgramMode.cfg:

                    cfgEditorWindow = new cfgEditor();

                    cfgEditorWindow.Open(cfgFile, false);

                    this.Shutdown();

                    break;

                default:
                    MainSplashScreen = new Loading();
                    bool createdNew;

                    // -NewProcess still takes the mutex but forces createdNew to true, so the
                    // instance check below lets this process continue even when another instance
                    // owns the mutex.
                    if (e.Args.Contains(@"-NewProcess"))
                    {
                        createdNew = true;
                        ThisMutex = new Mutex(true, @"ModConflictDetector_byPribeTo");
                    }
                    else
                    {
                        ThisMutex = new Mutex(true, "ModConflictDetector_byPribeTo", out createdNew);
                    }

                    // The game check happens before the single-instance decision. A first pass
                    // only prompts; the background loop then kills the game if it is running.
                    if (!e.Args.Contains("-NoBlockingGame"))
                    {
                        BlockingGame(false);

                        BlockingGameThread();
                    }

                    // A second instance continues only when the OneProcess setting is off.
                    // Otherwise it activates and then closes itself.
                    if (createdNew || !Settings.ClassSettings.OneProcess)
                    {
                        MainSplashScreen.Show();

                        LoadTrayMenu();

                        var m = string.Empty;

                        // Deletes leftover data under SystemNames.LocalApp and builds one message
                        // line per removed item. The user sees a single dialog only when something
                        // was deleted.
                        if (Directory.Exists(SystemNames.LocalApp + @"\ImageGame"))
                        {
                            Directory.Delete(SystemNames.LocalApp + @"\ImageGame", true);
                            m += T.String("s_mb_t8_1") + Environment.NewLine;
                        }

                        if (File.Exists(SystemNames.LocalApp + @"\ThisIsTheSims4.data"))
                        {
                            File.Delete(SystemNames.LocalApp + @"\ThisIsTheSims4.data");
                            m += T.String("s_mb_t8_2") + "ThisIsTheSims4.data" + Environment.NewLine;
                        }

                        if (!string.IsNullOrWhiteSpace(m))
                        {
                            ExtendedMessageBox.Show(T.String("s_mb_t8", m), T.String("s_mb_h3"), MessageBoxButton.OK, MessageBoxImage.Information);
                        }

                        // Nine file-category names whose colours are loaded before the windows
                        // that show them are created.
                        ColoursFiles.LoadColoursFiles(new string[] { "AnotherGame", "CopyFile", "BrokenFile", "NormalFile", "Conflict", "Other", "GameFile", "Disabled", "ProblematicScripts" });                     

                        SettingWindow = new Settings.Setting();

                        AboutWindow = new About();                       

                        StartScanWindow = new StartScan();

                        BrowserWindow = new Web.Browser();

                        cfgEditorWindow = new cfgEditor();

                        this.MainWindow = new MainWindow();
                        
                        // The main window is assigned but not shown here; only the splash
                        // animation starts.
                        MainSplashScreen.AnimationStart();
                    }
                    else
                    {
                        PribeTo.API.NativeMethods.Process.ActiveThisProcess();

                        ThisProcess.ThisClose();
                    }

                    break;
            }

        }

        private void LoadTrayMenu()
        {
            TrayMenu = new NotifyIcon();
            TrayMenu.Icon = new System.Drawing.Icon(GetResourceStream(new Uri("img/ICON.ico", UriKind.Relative)).Stream);
            TrayMenu.MouseClick += TrayMenu_MouseClick;
            TrayMenu.Visible = true;
        }

        /// <summary>
        /// Shows a tray balloon with a 3000 ms timeout. Handlers from earlier balloons are removed
        /// first, so clicking or closing this balloon runs only the handlers passed in. A null
        /// handler is replaced by an empty one.
        /// </summary>
        public static void BalloonTrayMenu(string BalloonTipTitle, string BalloonTipText, ToolTipIcon BalloonTipIcon,
            EventHandler BalloonTipClicked = null, EventHandler BalloonTipClosed = null)
        {
            TrayMenu.RemoveBalloonTipClickedEvent();

            TrayMenu.RemoveBalloonTipClosedEvent();

            TrayMenu.BalloonTipClicked += BalloonTipClicked ?? new EventHandler((s, ee) => { });

            TrayMenu.BalloonTipClosed += BalloonTipClosed ?? new EventHandler((s, ee) => { });

            TrayMenu.BalloonTipIcon = BalloonTipIcon;
            TrayMenu.BalloonTipText = BalloonTipText;
            TrayMenu.BalloonTipTitle = BalloonTipTitle;
            TrayMenu.ShowBalloonTip(3000);
        }

        private void TrayMenu_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            switch (e.Button)
            {
                case System.Windows.Forms.MouseButtons.Left:
                    // Left click brings back a hidden main window and activates the process. Other
                    // buttons do nothing.
                    if (AppMainWindow is object)
                    {
                        if (!AppMainWindow.IsVisible)
                        {
                            AppMainWindow.Show();
                        }
                        PribeTo.API.NativeMethods.Process.ActiveThisProcess();
                    }
                    break;
            }
        }

        /// <summary>
        /// Every unhandled exception on the UI dispatcher is passed to the project's own Exception
        /// type, imported under that alias.
        /// </summary>
        private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            Exception.NewException(e);
        }
    }

    /// <summary>
    /// Extension helpers for walking the WPF visual tree, simulating clicks, and clearing
    /// NotifyIcon balloon handlers.
    /// </summary>
    internal static class LocalExtensions
    {
        /// <summary>
        /// Starts from the element's parent, so the element itself is never matched even if it is a
        /// Window. Runs the action once on the nearest Window ancestor. Objects that are not
        /// DependencyObjects, or that have no Window above them, do nothing.
        /// </summary>
        public static void ForWindowFromChild(this object childDependencyObject, Action<Window> action)
        {
            var dependencyObject = childDependencyObject as DependencyObject;

            while (dependencyObject != null)
            {
                dependencyObject = VisualTreeHelper.GetParent(dependencyObject);

                if (dependencyObject is Window)
                {
                    action.Invoke(dependencyObject as Window);
                    return;
                }
            }
        }

        /// <summary>
        /// Expects a FrameworkElement and runs the action only when its TemplatedParent is a
        /// Window, as with parts of a window template.
        /// </summary>
        public static void ForWindowFromTemplate(this object templateFrameworkElement, Action<Window> action)
        {
            if ((templateFrameworkElement as FrameworkElement).TemplatedParent is Window window) action.Invoke(window);
        }

        /// <summary>
        /// Native window handle. It is IntPtr.Zero while the window's native window has not yet
        /// been created.
        /// </summary>
        public static IntPtr GetWindowHandle(this Window window)
        {
            return new System.Windows.Interop.WindowInteropHelper(window).Handle;
        }

        /// <summary>
        /// Raises the Click routed event directly, so Click handlers run without user input.
        /// </summary>
        public static void PerformClick(this System.Windows.Controls.Button btn)
        {
            btn.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        public static void PerformClick(this System.Windows.Documents.Hyperlink btn)
        {
            btn.RaiseEvent(new RoutedEventArgs(System.Windows.Documents.Hyperlink.ClickEvent));
        }

        /// <summary>
        /// NotifyIcon has no public way to clear handlers. This reads the private static key of the
        /// event, then removes the delegate stored under that key in the component's protected
        /// Events list.
        /// </summary>
        public static void RemoveBalloonTipClickedEvent(this NotifyIcon nf)
        {
            // If the private field is not found, the method leaves the handlers in place without
            // failing.
            var field = typeof(NotifyIcon).GetField("EVENT_BALLOONTIPCLICKED", BindingFlags.Static | BindingFlags.NonPublic);
            if (field is object)
            {
                var val = field.GetValue(nf);
                var evt = (EventHandlerList)nf.GetType().GetProperty("Events", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(nf, null);
                evt.RemoveHandler(val, evt[val]);
            }
        }

        public static void RemoveBalloonTipClosedEvent(this NotifyIcon nf)
        {
            var field = typeof(NotifyIcon).GetField("EVENT_BALLOONTIPCLOSED", BindingFlags.Static | BindingFlags.NonPublic);
            if (field is object)
            {
                var val = field.GetValue(nf);
                var evt = (EventHandlerList)nf.GetType().GetProperty("Events", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(nf, null);
                evt.RemoveHandler(val, evt[val]);
            }
        }

        /// <summary>
        /// Walks up the visual tree from the parent of obj and returns the first ancestor whose
        /// short type name equals T's. A different type with the same short name also matches.
        /// Returns null when the root is reached.
        /// </summary>
        public static object GetParent<T>(this DependencyObject obj)
        {
            var parent = obj;
            while (parent is object)
            {
                parent = System.Windows.Media.VisualTreeHelper.GetParent(parent);
                if (parent is object && parent.GetType().Name == typeof(T).Name)
                    return parent;
            }
            return null;
        }
    }
}
