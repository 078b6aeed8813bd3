/*
 * Runs the main window of a mod conflict scanner. It restores the panel layout and window
 * placement from ClassSettings, adds three taskbar thumbnail buttons, and starts a scan once the
 * window has loaded. Each scan goes through a LoadFile instance that Reset recreates and connects
 * to this window's handlers: the worker locks the UI, reports progress, and on completion fills
 * the AllFile list. Picking a file in AllFile fills ConflictsFile, and picking one of those fills
 * ResourceList. Placement changes are written back to ClassSettings, and a window hook tracks size
 * and custom system menu messages.
 */
using PribeTo;
using PribeTo.Collections;
using PribeTo.Controls;
using PribeTo.FileSystem;
using PribeTo.SimsMods;
using ModConflictDetector.Controls;
using ModConflictDetector.Exceptions;
using ModConflictDetector.ModAnalyzer;
using ModConflictDetector.ModAnalyzer.Infos;
using ModConflictDetector.Settings;
using ModConflictDetector.Translation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Shell;

namespace ModConflictDetector
{
   /// <summary>
   /// Interaction logic for MainWindow.xaml
   /// </summary>
   public partial class MainWindow : Window
   {
      /// <summary>
      /// The scan loader in use. Reset replaces it with a new instance, and the instance created in
      /// the constructor has no handlers attached.
      /// </summary>
      public LoadFile MainLoadFile;
      /// <summary>
      /// The last result returned by the scan dialog. A rescan with Reboot: true reuses it instead
      /// of asking again.
      /// </summary>
      private Result OldResult;
      /// <summary>
      /// Taskbar thumbnail buttons. They forward to the same handlers as the start, rescan and
      /// clear controls in the window.
      /// </summary>
      ThumbButtonInfo ThumbButton_start, ThumbButton_restart, ThumbButton_cleaning;

      public MainWindow()
      {
         try
         {
            InitializeComponent();
            // TaskbarItemInfo must exist before the thumb buttons are added. The progress handlers
            // and Window_Activated also dereference it.
            this.TaskbarItemInfo = new TaskbarItemInfo
            {
               Description = $"{"A_NameProgram".String()} {App.Version}"
            };
            this.ThumbButton_start = new ThumbButtonInfo();
            this.ThumbButton_start.Click += ThumbButton_start_Click;
            this.ThumbButton_start.ImageSource = new BitmapImage(new Uri("pack://application:,,,/ModConflictDetector.UI;component/taskbar/1.png"));

            this.ThumbButton_restart = new ThumbButtonInfo();
            this.ThumbButton_restart.Click += ThumbButton_restart_Click;
            this.ThumbButton_restart.ImageSource = new BitmapImage(new Uri("pack://application:,,,/ModConflictDetector.UI;component/taskbar/2.png"));

            this.ThumbButton_cleaning = new ThumbButtonInfo();
            this.ThumbButton_cleaning.Click += ThumbButton_cleaning_Click;
            this.ThumbButton_cleaning.ImageSource = new BitmapImage(new Uri("pack://application:,,,/ModConflictDetector.UI;component/taskbar/3.png"));

            this.TaskbarItemInfo.ThumbButtonInfos = new ThumbButtonInfoCollection { ThumbButton_start, ThumbButton_restart, ThumbButton_cleaning };

            // The minimum width is raised only when the OS version reports 10.
            if (SystemNames.OSVersion == 10)
            {
               this.MinWidth = 500;
            }
            // Panel layout is applied first, then the saved window state and placement, which are
            // read only here at startup.
            this.SettingThis();
            this.SettingThis_LoadOnly();

            // This instance has no event handlers. StartMainLoadFileLoad calls Reset, which swaps
            // in a connected instance before Load runs.
            MainLoadFile = new LoadFile();
            this.Title = $"{"A_NameProgram".String()} {App.Version}";
            // LastScan holds DateTime ticks. A value of zero or less means no scan is recorded,
            // and a fallback text replaces the date formatted in the app language.
            this.LastScan.Content = "U11_s_s_s2".String(ClassSettings.LastScan > 0 ? new DateTime(ClassSettings.LastScan).ToString("d MMMM yyyy, HH:mm:ss", App.Languages.Language) : "U14_s_s_s9".String());

            // The handler is attached before CheckingImageGame, so any directory request raised
            // during that check is answered by Game_GetDirectoryGame.
            ModAnalyzer.GameAnalyzer.Game.GetDirectoryGame += Game_GetDirectoryGame;
            ModAnalyzer.GameAnalyzer.Game.CheckingImageGame();
            // This is set only if every step above succeeded. An exception is shown in a message
            // box and leaves it unset.
            App.AppMainWindow = this;
         }
         catch (System.Exception ex) { ExtendedMessageBox.Show(ex.Message); }
      }

      /// <summary>
      /// Answers the game analyzer's request for the game folder. If the saved folder is missing
      /// and the user answers Yes, a folder picker result replaces the setting. Otherwise the saved
      /// value is returned even when it does not exist.
      /// </summary>
      private string Game_GetDirectoryGame()
      {
         if (!Directory.Exists(ClassSettings.GameDir) && ExtendedMessageBox.Show("s_mb_t7".String(), "s_mb_h2".String(), MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
         {
            ClassSettings.GameDir = Folder.SelectFolder("s_s_s16".String());
         }
         return ClassSettings.GameDir;
      }

      /// <summary>
      /// ThumbButtonInfo.Click passes plain EventArgs, so the cast can yield null. The three
      /// forwarded handlers never read e.
      /// </summary>
      private void ThumbButton_cleaning_Click(object sender, EventArgs e)
      {
         Cleaning_Click(sender, e as RoutedEventArgs);
      }

      private void ThumbButton_restart_Click(object sender, EventArgs e)
      {
         Rescan_Click(sender, e as RoutedEventArgs);
      }

      private void ThumbButton_start_Click(object sender, EventArgs e)
      {
         SelectingScan_Click(sender, e as RoutedEventArgs);
      }

      /// <summary>
      /// Enables or disables the whole root Grid. While it is disabled, the thumbnail buttons are
      /// hidden, but only when the OS version is above 6, so they cannot start other actions
      /// mid-scan.
      /// </summary>
      private void LockingUnlocking(bool f)
      {
         ((Grid)Content).IsEnabled = f;

         if (!f)
         {
            if (SystemNames.OSVersion > 6)
            {
               this.ThumbButton_start.Visibility = Visibility.Collapsed;
               this.ThumbButton_cleaning.Visibility = Visibility.Collapsed;
               this.ThumbButton_restart.Visibility = Visibility.Collapsed;
            }
         }
         else
         {
            if (SystemNames.OSVersion > 6)
            {
               this.ThumbButton_start.Visibility = Visibility.Visible;
               this.ThumbButton_cleaning.Visibility = Visibility.Visible;
               this.ThumbButton_restart.Visibility = Visibility.Visible;
            }
         }
      }

      /// <summary>
      /// Exposes the protected GetTemplateChild to callers outside the window.
      /// </summary>
      public DependencyObject GetTemplateChildPublic(string name)
      {
         return GetTemplateChild(name);
      }

      /// <summary>
      /// With Reboot false the dialog is always shown. With Reboot true it is shown only when no
      /// earlier result exists. For example, F5 before any accepted dialog opens the dialog, and F5
      /// afterwards reloads OldResult directly. A null result leaves the current lists untouched.
      /// </summary>
      public void StartMainLoadFileLoad(bool Reboot = false)
      {
         if (!(Reboot && OldResult != null))
            OldResult = App.StartScanWindow.ShowDialog(ModAnalyzer.Enums.TypesEnum.Dir);

         if (OldResult != null)
         {
            // Reset must run before Load. It clears the old results and supplies a LoadFile with
            // handlers attached, so progress and completion reach the window.
            Reset();

            MainLoadFile.Load(OldResult);
         }
      }

      /// <summary>
      /// Enter in the directory box reruns the stored result. The typed text is not passed along
      /// here.
      /// </summary>
      private void MainDir_KeyUp(object sender, KeyEventArgs e)
      {
         if (e.Key == Key.Enter)
            StartMainLoadFileLoad(Reboot: true);
      }

      private void Cleaning_Click(object sender, RoutedEventArgs e)
      {
         Reset();
      }

      /// <summary>
      /// Clears every list, the tree and the progress bar, disposes the old loader, and builds a
      /// new one. Every scan passes through here, so each loader gets exactly one set of handlers.
      /// </summary>
      public void Reset()
      {
         Progress.Value = 0.0;
         Progress.IsIndeterminate = false;
         this.ResourceList.ItemsSource = null;
         this.ConflictsFile.ItemsSource = null;
         this.AllFile.ItemsSource = null;
         this.TreeDirs.Items.Clear();
         if (this.MainLoadFile != null)
            this.MainLoadFile?.Dispose();

         this.MainLoadFile = new LoadFile();
         this.MainLoadFile.BeforeStartingRunWorkerAsync += this.MainLoadFile_BeforeStartingRunWorkerAsync;
         this.MainLoadFile.ProgressChanged += this.MainLoadFile_ProgressChanged;
         this.MainLoadFile.RunWorkerCompleted += this.MainLoadFile_RunWorkerCompleted;
         this.MainLoadFile.SelectedModeDirectory += this.MainLoadFile_SelectedModeDirectory;
         this.MainLoadFile.ExceptionEvent += this.MainLoadFile_ExceptionEvent;
         this.MainLoadFile.SelectedModeFile += MainLoadFile_SelectedModeFile;
         this.MainLoadFile.SelectedModeFiles += MainLoadFile_SelectedModeFiles;
         this.MainLoadFile.GetModInfoExceptionEvent += MainLoadFile_GetModInfoExceptionEvent;
      }

      /// <summary>
      /// Called when reading a mod fails. Retry sets e.Retry, Ignore sets e.Ignore, and any other
      /// dialog result sets neither flag.
      /// </summary>
      private void MainLoadFile_GetModInfoExceptionEvent(object sender, ModAnalyzer.Handlers.GetModInfoExceptionEventArgs e)
      {
         var xx = ExtendedMessageBox.Show(e.Exception.Message, "s_s_s15".String(), new ExtendedMessageBoxButtons[] {
            new ExtendedMessageBoxButtons("Retry", "U15_s_s_retry".String()),
            new ExtendedMessageBoxButtons("Ignore", "U15_s_s_ignore".String())
            }, System.Windows.Forms.MessageBoxIcon.Error);

         if (xx == System.Windows.Forms.DialogResult.Ignore)
         {
            e.Ignore = true;
            return;
         }

         if (xx == System.Windows.Forms.DialogResult.Retry)
            e.Retry = true;

      }

      /// <summary>
      /// In both file modes the path box becomes read-only and shows a fixed text. Directory mode
      /// makes it editable again.
      /// </summary>
      private void MainLoadFile_SelectedModeFiles(object sender, EventArgs e)
      {
         this.MainTextInfo.IsReadOnly = true;
         this.MainTextInfo.Text = "U13_s_s_s1".String();
      }

      private void MainLoadFile_SelectedModeFile(object sender, EventArgs e)
      {
         this.MainTextInfo.IsReadOnly = true;
         this.MainTextInfo.Text = "U13_s_s_s2".String();
      }

      /// <summary>
      /// Exceptions.Exception.NewException decides the outcome. When it returns true the exception
      /// is rethrown in the raising handler. Otherwise the UI is cleared through the dispatcher.
      /// </summary>
      private void MainLoadFile_ExceptionEvent(object sender, ModAnalyzer.Handlers.ExceptionEventArgs e)
      {
         if (Exceptions.Exception.NewException(e.Exception))
            throw e.Exception;
         else
            Dispatcher.Invoke(Reset); // raised on the scan's worker thread
      }

      /// <summary>
      /// Directory mode shows the scanned path in an editable box and builds the folder tree that
      /// filters AllFile.
      /// </summary>
      private void MainLoadFile_SelectedModeDirectory(object sender, ModAnalyzer.Handlers.SelectedModeDirectoryEventArgs e)
      {
         this.MainTextInfo.IsReadOnly = false;
         this.MainTextInfo.Text = e.Dir;
         TypeDirLoadTree(this.TreeDirs.Items, e.Dir);
      }

      /// <summary>
      /// Builds one row per file whose isVisible is set. When AboutFile is null, the name and path
      /// fall back to a resource text and the size becomes 0. The date becomes new DateTime(0),
      /// which formats as "0001-01-01 00:00:00". Tag keeps the analyzer item for the conflict
      /// lists.
      /// </summary>
      private void MainLoadFile_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
      {
         var items = this.MainLoadFile.FilesList;
         int count = items.Count;
         var ff = new List<ContentThis>();
         for (int z = 0; z < count; z++)
         {
            if (items[z].isVisible)
            {
               var d = items[z].SimsMod.AboutFile;

               ff.Add(new ContentThis
               {
                  Name = d?.Name ?? "U11_s_s_s1".String(),
                  Group = items[z].MainFileType.GetStringMainModTypeEnum(),
                  Path = d?.DirectoryName ?? "U11_s_s_s1".String(),
                  Date = d?.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss") ?? new DateTime(0).ToString("yyyy-MM-dd HH:mm:ss", App.Languages.Language),
                  Size = (d?.Length ?? 0).GetStringFileSize(),
                  Game = items[z].SimsMod.Categories.GetStringTypeModEnum(),
                  Tag = items[z]
               });
            }
         }
         this.AllFile.ItemsSource = ff;

         this.LockingUnlocking(true);
         // The bar is forced to full. The taskbar state is left Indeterminate until
         // Window_Activated sets it back to None.
         this.Progress.Value = this.Progress.Maximum;
         this.Progress.IsIndeterminate = false;
         this.Cursor = Cursors.Arrow;

         if (SystemNames.OSVersion > 6)
            this.TaskbarItemInfo.ProgressState = TaskbarItemProgressState.Indeterminate;

         // The completion time is stored as ticks, the same form the constructor reads on the next
         // start.
         ClassSettings.LastScan = DateTime.Now.Ticks;
         this.LastScan.Content = "U11_s_s_s2".String(ClassSettings.LastScan > 0 ? new DateTime(ClassSettings.LastScan).ToString("d MMMM yyyy, HH:mm:ss", App.Languages.Language) : "U14_s_s_s9".String());
      }

      /// <summary>
      /// Recursively adds a node per directory, tagged "path|-". A directory with subfolders also
      /// gets a leading "*" child tagged "path|*". For example, C:\Mods containing A yields "Mods"
      /// (C:\Mods|-) with children "*" (C:\Mods|*) and "A" (C:\Mods\A|-).
      /// TreeDirs_SelectedItemChanged passes these tags to AllFile.Filter.
      /// </summary>
      private void TypeDirLoadTree(ItemCollection basetree, string dir)
      {
         var tt = new DirectoryInfo(dir);
         var tree = new TreeViewItem
         {
            Header = tt.Name,
            Tag = dir + "|-"
         };
         if (tt.GetDirectories().Length > 0)
         {
            var treesub = new TreeViewItem
            {
               Header = "*",
               Tag = dir + "|*"
            };
            treesub.ToolTip = treesub.Tag.ToString();
            tree.Items.Add(treesub);
         }
         basetree.Add(tree);

         foreach (var d in tt.GetDirectories())
         {
            this.TypeDirLoadTree(tree.Items, d.FullName);
         }
      }

      /// <summary>
      /// ProgressPercentage is used as a stage code, not a percent. UserState is cast to int before
      /// the switch, so every report must carry a boxed int or the cast throws.
      /// </summary>
      private void MainLoadFile_ProgressChanged(object sender, ProgressChangedEventArgs e)
      {
         int total = (int)e.UserState;
         switch (e.ProgressPercentage)
         {
            // Stage 0 sets the total. For example, 200 files make Maximum 200.
            case 0:
               this.Progress.Maximum = total;
               this.TaskbarItemInfo.ProgressState = TaskbarItemProgressState.Normal;
               break;
            // Stage 1 adds one step. With Maximum 200, the 50th step gives a = 0.25, shown as
            // about 25 % in the current culture's percent format. Reset is what brings Value back
            // to 0.
            case 1:
               this.Progress.Value++;
               double a = this.Progress.Value / this.Progress.Maximum;
               this.TaskbarItemInfo.ProgressValue = a;
               this.ProgressPercent.Text = a.ToString("P");
               break;
            // Stage 2 switches the bar to indeterminate for work without a count.
            case 2:
               this.Progress.IsIndeterminate = true;
               break;
         }
      }

      /// <summary>
      /// The UI is locked before the worker starts and unlocked only in RunWorkerCompleted.
      /// </summary>
      private void MainLoadFile_BeforeStartingRunWorkerAsync(object sender, EventArgs e)
      {
         this.LockingUnlocking(false);
      }

      private void Button_Click(object sender, RoutedEventArgs e)
      {
         new StartScan().Show();
      }

      private void SelectingScan_Click(object sender, RoutedEventArgs e)
      {
         this.StartMainLoadFileLoad();
      }

      /// <summary>
      /// CanClose is set before Close so the scan dialog closes together with the main window.
      /// </summary>
      private void Window_Closing(object sender, CancelEventArgs e)
      {
         App.StartScanWindow.CanClose = true;
         App.StartScanWindow.Close();
      }

      public override void OnApplyTemplate()
      {
         base.OnApplyTemplate();
      }

      /// <summary>
      /// Adds system menu item 1000, which WndProc answers by hiding the window. The first scan is
      /// queued with BeginInvoke, so its modal dialog opens after Loaded has finished.
      /// </summary>
      private void Window_Loaded(object sender, RoutedEventArgs e)
      {
         PribeTo.API.NativeMethods.SystemMenu.Add(this, 5, "U6_A_s1".String(), 1000);

         App.MainSplashScreen.Hide();

         this.Dispatcher.BeginInvoke(new Action(() =>
         {
            this.StartMainLoadFileLoad();
         }));


      }

      /// <summary>
      /// Hidden panels get zero height and zero MinHeight so they collapse completely. The tree and
      /// legend blocks both write the shared RP2 row, and the legend block runs last, so its
      /// setting decides RP2. For example, tree on and legend off leaves RP2 at 0.
      /// </summary>
      public void SettingThis()
      {
         // панель 1
         if (ClassSettings.PanelResources)
         {
            ResourceRD1.Height = new GridLength(3);
            ResourceRD2.Height = new GridLength(1, GridUnitType.Star);
            ResourceRD2.MinHeight = 200;
         }
         else
         {
            ResourceRD1.Height = new GridLength(0);
            ResourceRD2.Height = new GridLength(0);
            ResourceRD2.MinHeight = 0;
         }

         // панель 2
         if (ClassSettings.PanelTree)
         {
            RP2.Height = new GridLength(3);
            RP1.Height = new GridLength(2, GridUnitType.Star);
            RP1.MinHeight = 200;
         }
         else
         {
            RP2.Height = new GridLength(0);
            RP1.Height = new GridLength(0);
            RP1.MinHeight = 0;
         }

         // панель 3
         if (ClassSettings.PanelСolorsLegend)
         {
            RP2.Height = new GridLength(3);
            RP3.Height = new GridLength(180);
            RP3.MinHeight = 180;
         }
         else
         {
            RP2.Height = new GridLength(0);
            RP3.Height = new GridLength(0);
            RP3.MinHeight = 0;
         }

         // The left column and its splitter column collapse only when both the tree and the legend
         // are off.
         if (!ClassSettings.PanelСolorsLegend && !ClassSettings.PanelTree)
         {
            CD_01.Width = new GridLength(0);
            CD_01.MinWidth = 0;
            CD_02.Width = new GridLength(0);
         }
         else
         {
            CD_01.Width = new GridLength(0.3, GridUnitType.Star);
            CD_01.MinWidth = 100;
            CD_02.Width = new GridLength(3);
         }
      }

      /// <summary>
      /// Runs only from the constructor. Location and XY use -1 for "not stored", and each pair is
      /// applied only when both values are non-negative. Either pair switches startup to manual
      /// placement.
      /// </summary>
      public void SettingThis_LoadOnly()
      {
         if (ClassSettings.IsMaximized)
            this.WindowState = WindowState.Maximized;
         else
            this.WindowState = WindowState.Normal;

         if (ClassSettings.Location[0] > -1 && ClassSettings.Location[1] > -1)
         {
            this.WindowStartupLocation = WindowStartupLocation.Manual;
            this.Left = ClassSettings.Location[0];
            this.Top = ClassSettings.Location[1];
         }
         if (ClassSettings.XY[0] > -1 && ClassSettings.XY[1] > -1)
         {
            this.WindowStartupLocation = WindowStartupLocation.Manual;
            this.Width = ClassSettings.XY[0];
            this.Height = ClassSettings.XY[1];
         }
      }

      /// <summary>
      /// Closing the main window releases the single-instance mutex and shuts the whole application
      /// down.
      /// </summary>
      private void Window_Closed(object sender, EventArgs e)
      {
         App.ThisMutex.Dispose();
         App.ThisMutex.Close();
         System.Windows.Application.Current.Shutdown();
      }

      private void Menu_CheckUpdates_Click(object sender, RoutedEventArgs e)
      {
         Web.Url.StartUrl("http://www.forum.example/showpost.php?p=3057751", false);
      }

      private void AllFile_End()
      {
         this.StartMainLoadFileLoad(Reboot: true);
      }

      /// <summary>
      /// Lists resource conflicts first, taken from the keys of FilesConflictsResource, then exact
      /// copies from FilesCopies. The group marks which is which. Clearing the selection empties
      /// the list.
      /// </summary>
      private void AllFile_ListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
      {
         var tt = this.AllFile.SelectedItem as ContentThis;
         if (tt != null)
         {
            var freslist = new List<ContentThis>();
            foreach (var z in tt.Tag.FilesConflictsResource)
            {
               freslist.Add(new ContentThis(z.Key, ContentThis.VisualGroupConflicts.Conflict));
            }

            foreach (var z in tt.Tag.FilesCopies)
            {
               freslist.Add(new ContentThis(z, ContentThis.VisualGroupConflicts.Copy));
            }
            this.ConflictsFile.ItemsSource = freslist;
         }
         else
            this.ConflictsFile.ItemsSource = null;
      }

      /// <summary>
      /// ResourceList is cleared first, so a missing selection in either list leaves it empty.
      /// Otherwise it shows the resources the selected main file shares with the selected
      /// conflicting file.
      /// </summary>
      private void ConflictsFile_ListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
      {
         this.ResourceList.ItemsSource = null;
         var tts = this.AllFile.SelectedItem as ContentThis;
         var tt = this.ConflictsFile.SelectedItem as ContentThis;
         if (tt != null && tts != null)
         {
            var freslist = new List<ItemResourceList>();
            foreach (var z in tts.Tag.GetConflictResourceForFile(tt.Tag))
            {
               freslist.Add(new ItemResourceList(z));
            }
            this.ResourceList.ItemsSource = freslist;
         }
      }

      private void Rescan_Click(object sender, RoutedEventArgs e)
      {
         this.StartMainLoadFileLoad(Reboot: true);
      }

      /// <summary>
      /// Reads the items behind ResourceList's filter collection. It returns null when there is no
      /// FilterCollection.
      /// </summary>
      public List<ItemResourceList> ItemsWithType
      {
         get
         {
            return (List<ItemResourceList>)this.ResourceList.FilterCollection?.Source;
         }
         private set
         {

         }
      }

      /// <summary>
      /// FindAll builds a new list on every read, so repeated reads in one handler re-scan all
      /// items.
      /// </summary>
      public List<ItemResourceList> ItemsWithTypeSelected
      {
         get
         {
            if (ItemsWithType == null)
               return null;

            return ItemsWithType.FindAll(x => x.IsSelected);
         }
         private set
         {

         }
      }

      private void All_CheckBox_Checked(object sender, RoutedEventArgs e)
      {
         ((ListBox)this.ResourceList).SelectAll();
      }

      private void All_CheckBox_Unchecked(object sender, RoutedEventArgs e)
      {
         ((ListBox)this.ResourceList).UnselectAll();
      }

      private void Sorting_Click(object sender, RoutedEventArgs e)
      {
         var f = (Expander)sender;
         ListViewItemStatic.Sorting(true, f.Tag.ToString(), this.ResourceList, true);
      }

      private void ResourceList_SelectionChanged(object sender, SelectionChangedEventArgs e)
      {
         // Drives the tri-state "all" box. Some but not all selected gives null (for example, 3 of
         // 5), all selected gives true, and none gives false. An empty list matches the second
         // test (0 == 0), so it gives true.
         if (ItemsWithTypeSelected.Count > 0 && ItemsWithType.Count > ItemsWithTypeSelected.Count)
            All_CheckBox.IsChecked = null;
         else
         if (ItemsWithTypeSelected.Count == ItemsWithType.Count)
            All_CheckBox.IsChecked = true;
         else
         if (ItemsWithTypeSelected.Count == 0)
            All_CheckBox.IsChecked = false;
      }

      /// <summary>
      /// The menu is rebuilt on every open. One selected item copies its key through
      /// CopyResourceKey. Several copy their resource strings joined by "\n", and the click handler
      /// reads the selection at click time, not at open time.
      /// </summary>
      private void ResourceListContextMenu_Opened(object sender, RoutedEventArgs e)
      {
         var xx = sender as ContextMenu;
         xx.Items.Clear();

         if (ItemsWithTypeSelected?.Count == 1)
         { // если один
            var gg = ItemsWithTypeSelected[0];
            var kk = new MenuItem();
            kk.Header = "s_s_s20".String();
            kk.Click += (s, r) =>
            {
               gg.ResInfo.CopyResourceKey();
            };

            xx.Items.Add(kk);
         }
         else
         if (ItemsWithTypeSelected?.Count > 1)
         { // если несколько 
            var zz = new MenuItem();
            zz.Header = "U1_s_s_s1".String("s_s_s20".String());
            zz.Click += (sen, e1) =>
            {
               string f = string.Empty;
               foreach (var z in ItemsWithTypeSelected)
               {
                  f += z.ResInfo.GetResourceString() + "\n";
               }
               Clipboard.SetText(f);
            };

            xx.Items.Add(zz);
         }
         else
         {// все остальные случае
            e.Handled = false;
         }
      }

      /// <summary>
      /// Clears the taskbar indicator left at scan end once the user returns to the window.
      /// Window_MouseUp reuses this handler.
      /// </summary>
      private void Window_Activated(object sender, EventArgs e)
      {
         this.TaskbarItemInfo.ProgressState = TaskbarItemProgressState.None;
      }

      private void Window_MouseUp(object sender, MouseButtonEventArgs e)
      {
         Window_Activated(null, null);
      }

      /// <summary>
      /// Filters AllFile by the "path|-" or "path|*" tag built in TypeDirLoadTree.
      /// </summary>
      private void TreeDirs_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
      {
         var TTreeDirs = (TreeView)sender;
         if (TTreeDirs.SelectedItem != null)
            this.AllFile.Filter(((TreeViewItem)TTreeDirs.SelectedItem).Tag.ToString());
      }

      private void AllFile_ContextMenuEnd()
      {
         this.StartMainLoadFileLoad(Reboot: true);
      }

      /// <summary>
      /// The root grid is disabled while AllFile runs a long operation and re-enabled by
      /// AllFile_AfterLongEvents.
      /// </summary>
      private void AllFile_BeforeLongEvents()
      {
         ((Grid)this.Content).IsEnabled = false;
      }

      private void AllFile_AfterLongEvents()
      {
         ((Grid)this.Content).IsEnabled = true;
      }

      /// <summary>
      /// Shows exactly one of the two items: copy when at least one resource is selected, otherwise
      /// the "not selected" notice.
      /// </summary>
      private void ResourceList_ContextMenuOpening(object sender, ContextMenuEventArgs e)
      {
         MenuItem_CopyResourceKey.Visibility = Visibility.Collapsed;
         MenuItem_NotSelected.Visibility = Visibility.Collapsed;

         if (ItemsWithTypeSelected?.Count >= 1)
         {
            MenuItem_CopyResourceKey.Visibility = Visibility.Visible;
         }
         else
         {// все остальные случае
            MenuItem_NotSelected.Visibility = Visibility.Visible;
         }
      }

      /// <summary>
      /// Puts one resource string per selected item on the clipboard, each ending in "\n".
      /// </summary>
      private void MenuItem_CopyResourceKey_Click(object sender, RoutedEventArgs e)
      {
         string f = string.Empty;
         foreach (var z in ItemsWithTypeSelected)
         {
            f += z.ResInfo.GetResourceString() + "\n";
         }
         Clipboard.SetText(f);
      }

      private void Window_KeyUp(object sender, KeyEventArgs e)
      {
         if (e.Key == Key.F5)
            StartMainLoadFileLoad(Reboot:true);
      }

      /// <summary>
      /// Placement is saved on every move. SettingThis_LoadOnly applies it on the next start.
      /// </summary>
      private void Window_LocationChanged(object sender, EventArgs e)
      {
         ClassSettings.Location = new double[] { this.Left, this.Top };
      }

      /// <summary>
      /// ActualWidth and ActualHeight are saved on every resize, for the same startup restore.
      /// </summary>
      private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
      {
         ClassSettings.XY = new double[] { this.ActualWidth, this.ActualHeight };
      }

      /// <summary>
      /// Opens the settings dialog on tab index 4.
      /// </summary>
      private void Grid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
      {
         ModConflictDetector.App.SettingWindow.MainTabControl.SelectedIndex = 4;
         App.SettingWindow.ShowDialog();
      }


      private HwndSource hwndSource;
      /// <summary>
      /// The hook can be attached only after the HWND exists, which is first guaranteed here.
      /// </summary>
      protected override void OnSourceInitialized(EventArgs e)
      {
         base.OnSourceInitialized(e);
         this.hwndSource = PresentationSource.FromVisual(this) as HwndSource;
         this.hwndSource.AddHook(WndProc);
      }

      /// <summary>
      /// WM_SIZE updates IsMaximized only for maximize and restore, so a minimize keeps the
      /// previous flag. WM_SYSCOMMAND with 1000, the item added in Window_Loaded, hides the window.
      /// handled is never set, so WPF still processes every message.
      /// </summary>
      private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
      {
         if (msg == Low.WM_SIZE)
         {
            if (wParam.ToInt32() == Low.SIZE_MAXIMIZED)
               ClassSettings.IsMaximized = true;
            else
            if (wParam.ToInt32() == Low.SIZE_RESTORED)
               ClassSettings.IsMaximized = false;
         }
         else
         if (msg == Low.WM_SYSCOMMAND && wParam.ToInt32() == 1000)
         {
            this.Hide();
         }

         return IntPtr.Zero;
      }
   }
}
