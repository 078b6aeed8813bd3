/*
 * Wraps an ExtendedListView of ContentThis items with a toolbar and a context menu that act on the
 * current selection. Two filters judge every item: a case-insensitive search on the file name, and
 * a folder test driven by MainSelectedDir. Each selection change sets which toolbar buttons are
 * enabled, the disable toggle and the three-state select-all box. The IsSelectionChanged flag
 * stops those updates from firing the checkbox actions again. Actions go through each item's Tag.
 * Deletes and opens can run on a thread-pool worker, wrapped by BeforeLongEvents and
 * AfterLongEvents, and most actions end by raising ContextMenuEnd.
 */
namespace ModConflictDetector.Controls
{
    using PribeTo;
    using PribeTo.API.NativeMethods;
    using PribeTo.Controls;
    using PribeTo.Enums;
    using PribeTo.FileSystem;
    using PribeTo.SimsMods.Enums;
    using ModConflictDetector.ModAnalyzer.Infos;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;

    /// <summary>
    /// Логика взаимодействия для FileTS4ListView.xaml
    /// </summary>
    public partial class FileTS4ListView : UserControl
    {
        /// <summary>
        /// True only while FileListView_SelectionChanged runs. The checkbox handlers read it so
        /// that the IsChecked values set there don't select or unselect all items, or disable or
        /// re-enable a mod.
        /// </summary>
        bool IsSelectionChanged;

        /// <summary>
        /// Raised at the end of the internal selection handler with the original sender and args,
        /// after the buttons and checkboxes already match the new selection.
        /// </summary>
        public event SelectionChangedEventHandler ListView_SelectionChanged;
        /// <summary>
        /// Raised after an action that changed files or their state (disable, enable, delete, open,
        /// mark). It is called without a null check, so a handler must be attached before any such
        /// action runs.
        /// </summary>
        public event Action ContextMenuEnd;
        /// <summary>
        /// Raised on the UI thread before work is queued to the thread pool. FilesDeleteCheck calls
        /// it without a null check.
        /// </summary>
        public event Action BeforeLongEvents;
        /// <summary>
        /// Raised through the dispatcher on the UI thread once the background work is done, always
        /// before ContextMenuEnd.
        /// </summary>
        public event Action AfterLongEvents;
        /// <summary>
        /// Forwards to the ByCategory checkbox, so setting it fires the same Checked or Unchecked
        /// handler as a click and adds or clears grouping.
        /// </summary>
        public bool? AutoGrouping
        {
            get
            {
                return ByCategory.IsChecked;
            }
            set
            {
                ByCategory.IsChecked = value;
            }
        }

        /// <summary>
        /// A new non-null source resets the control: the buttons are disabled, the folder filter
        /// goes back to all, select-all is cleared and the grouping choice is applied again. Group
        /// descriptions live on the default view of the old source, so they must be re-added for
        /// the new one. A null source only clears the search text.
        /// </summary>
        public System.Collections.IEnumerable ItemsSource
        {
            get { return FileListView.ItemsSource; }
            set
            {
                FileListView.ItemsSource = value;

                if (value != null)
                {
                    FunctionsGroup_FileOpenDir.IsEnabled = false;
                    FunctionsGroup_FileOpen.IsEnabled = false;
                    FunctionsGroup_FilesDelete.IsEnabled = false;

                    MainSelectedDir = "All|*";
                    // Filter also calls Refresh, so the folder reset and the item refresh happen
                    // together.
                    Filter(MainSelectedDir);

                    All_CheckBox.IsChecked = false;
                    // ByCategory starts as False in markup, so .Value is safe unless a caller
                    // assigns null through AutoGrouping.
                    if (ByCategory.IsChecked.Value)
                        ByCategory_Checked(ByCategory, new RoutedEventArgs());
                    else ByCategory_Unchecked(ByCategory, new RoutedEventArgs());

                }
                else
                    SearchFile.Text = string.Empty;
            }
        }
        public object SelectedItem
        {
            get { return FileListView.SelectedItem; }
            set { FileListView.SelectedItem = value; }
        }
        /// <summary>
        /// The setter is empty, so callers can only read the list's own ItemCollection.
        /// </summary>
        public ItemCollection Items
        {
            get { return FileListView.Items; }
            private set { }
        }
        /// <summary>
        /// Returns the full source list behind the filter, not just the items now shown. It is null
        /// while FileListView or its FilterCollection is null. The cast assumes the source is a
        /// List&lt;ContentThis&gt;.
        /// </summary>
        public List<ContentThis> ItemsWithType
        {
            get { return (List<ContentThis>)FileListView?.FilterCollection?.Source; }
            private set { }
        }
        /// <summary>
        /// Copies SelectedItems into a new list on every read. Each access is a fresh snapshot, and
        /// changing it does not change the selection.
        /// </summary>
        public List<ContentThis> ItemsWithTypeSelected
        {
            get
            {
                ContentThis[] ListSelected = new ContentThis[FileListView.SelectedItems.Count];
                FileListView.SelectedItems.CopyTo(ListSelected, 0);
                return ListSelected.ToList();
            }
            private set { }
        }

        /// <summary>
        /// The name of the item property used by ByCategory_Checked to group rows. A new value only
        /// takes effect the next time grouping is switched on.
        /// </summary>
        public string GroupTypeIndex { get; set; } = "sGroup";
        /// <summary>
        /// Format is "path|mode". Mode "*" keeps files whose folder contains the path, "-" keeps
        /// only files whose folder is exactly the path, and "All|*" keeps everything. The value
        /// must contain a '|'.
        /// </summary>
        public string MainSelectedDir = "All|*";

        public FileTS4ListView()
        {
            InitializeComponent();
            // Adds the folder filter to the list's Filter handlers, next to the name search wired
            // in markup.
            FileListView.Filter += FileListView_FolderFilter;
        }

        /// <summary>
        /// Compares lower-cased text. Example: with "D:\Mods|*", a file in "d:\mods\cas" passes.
        /// With "D:\Mods|-" only files directly in "d:\mods" pass. Any other mode string rejects
        /// every item.
        /// </summary>
        private bool FileListView_FolderFilter(object obj) {
            if (MainSelectedDir == "All|*") {
                return true;
            }
            string[] SelectedItemForFilter = MainSelectedDir.Split('|');
            string DirOfFile = (obj as ContentThis).Tag.SimsMod.AboutFile.DirectoryName.ToLower();

            if (SelectedItemForFilter[1] == "*" && (DirOfFile + "\\").StartsWith(SelectedItemForFilter[0].ToLower().TrimEnd('\\') + "\\")) {
                return true;
            } else if (SelectedItemForFilter[1] == "-" && DirOfFile == SelectedItemForFilter[0].ToLower()) {
                return true;
            }
            return false;
        }

        private void All_CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            All_CheckBox_CheckedUnchecked(true);
        }
        private void All_CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            All_CheckBox_CheckedUnchecked(false);
        }
        /// <summary>
        /// Skipped while a selection change is running, so setting IsChecked from
        /// FileListView_SelectionChanged never selects or clears the list. SelectAll and
        /// UnselectAll raise SelectionChanged themselves, so the button states set after them here
        /// have the final say.
        /// </summary>
        private void All_CheckBox_CheckedUnchecked(bool check)
        {
            if (!IsSelectionChanged)
            {
                if (check)
                {
                    FileListView.SelectAll();

                    FunctionsGroup_FileOpenDir.IsEnabled = false;
                    FunctionsGroup_FileOpen.IsEnabled = false;
                    FunctionsGroup_FilesDelete.IsEnabled = true;
                }
                else
                {
                    FileListView.UnselectAll();

                    FunctionsGroup_FileOpenDir.IsEnabled = false;
                    FunctionsGroup_FileOpen.IsEnabled = false;
                    FunctionsGroup_FilesDelete.IsEnabled = false;
                }
            }
        }
        void FileListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Set first so the IsChecked changes below reach the checkbox handlers as no-ops.
            IsSelectionChanged = true;

            // Если что-то выбрано и ListView инициализировано
            if (ItemsWithTypeSelected != null && ItemsWithType != null)
            {
                // Если выбран один элемент
                if (ItemsWithTypeSelected.Count == 1)
                {
                    FunctionsGroup_FileOpenDir.IsEnabled = true;
                    FunctionsGroup_FileOpen.IsEnabled = true;
                    FunctionsGroup_FilesDelete.IsEnabled = true;

                    // A disabled mod shows the toggle as checked so the user can uncheck it to
                    // enable the mod again. An unknown-type .package that is not a game file shows
                    // it as unchecked so it can be disabled. Any other single item gets a
                    // disabled, unchecked toggle.
                    if (ItemsWithTypeSelected[0].Tag.SimsMod.Categories == Categories.Disabled)
                    {
                        FunctionsGroup_Disabling.IsEnabled = true;
                        FunctionsGroup_Disabling.IsChecked = true;
                    }
                    else if (ItemsWithTypeSelected[0].Tag.SimsMod.TypeISimsMod == TypeISimsModEnum.Package &&
                        ItemsWithTypeSelected[0].Tag.SimsMod.ExtType == ExtensionsTypeFile.Package && !ItemsWithTypeSelected[0].Tag.isGameFile)
                    {
                        FunctionsGroup_Disabling.IsEnabled = true;
                        FunctionsGroup_Disabling.IsChecked = false;
                    }
                    else
                    {
                        FunctionsGroup_Disabling.IsEnabled = false;
                        FunctionsGroup_Disabling.IsChecked = false;
                    }

                }
                // Если выбрано несколько элементов
                else if (ItemsWithTypeSelected.Count > 1)
                {
                    FunctionsGroup_FileOpenDir.IsEnabled = false;
                    FunctionsGroup_FileOpen.IsEnabled = false;
                    FunctionsGroup_Disabling.IsEnabled = false;
                    FunctionsGroup_FilesDelete.IsEnabled = true;
                }
                // Если выбрано 0 элементов
                else
                {
                    FunctionsGroup_FileOpenDir.IsEnabled = false;
                    FunctionsGroup_FileOpen.IsEnabled = false;
                    FunctionsGroup_FilesDelete.IsEnabled = false;

                    FunctionsGroup_Disabling.IsEnabled = false;
                }

                // Counts compare against the whole source, not the filtered view. Example: with 10
                // items and 2 selected the box becomes indeterminate (null). With all 10 selected
                // it becomes checked. If a filter hides some items, selecting every visible one
                // still leaves the box indeterminate.
                if (ItemsWithTypeSelected.Count > 0 && ItemsWithType.Count > ItemsWithTypeSelected.Count)
                {
                    All_CheckBox.IsChecked = null;
                }
                else if (ItemsWithTypeSelected.Count == ItemsWithType.Count)
                {
                    All_CheckBox.IsChecked = true;
                }
                else if (ItemsWithTypeSelected.Count == 0)
                {
                    All_CheckBox.IsChecked = false;
                }
            }
            else
            {
                FunctionsGroup_FileOpenDir.IsEnabled = false;
                FunctionsGroup_FileOpen.IsEnabled = false;
                FunctionsGroup_FilesDelete.IsEnabled = false;
                FunctionsGroup_Disabling.IsEnabled = false;
            }
            this.ListView_SelectionChanged?.Invoke(sender, e);
            IsSelectionChanged = false;
        }
        private void FunctionsGroup_FileOpenDir_Click(object sender, RoutedEventArgs e)
        {
            // Reads the first selected item. The button is enabled only when exactly one item is
            // selected.
            ItemsWithTypeSelected[0].Tag.ShowFolder();
        }
        private void FunctionsGroup_FileOpen_Click(object sender, RoutedEventArgs e)
        {
            // Shares the context-menu path, including the background run when both long-event
            // handlers are attached.
            MenuItem_OpenFile_Click(sender, e);
        }
        private void FunctionsGroup_FilesDelete_Click(object sender, RoutedEventArgs e)
        {
            this.FilesDeleteCheck(FileOperation.FileOperationFlags.FOF_ALLOWUNDO);
        }
        /// <summary>
        /// Gathers the full paths of the selected items that are not game files, so game files are
        /// never passed on even when the menu shows delete. An item without AboutFile adds an empty
        /// path. The count in the prompt is this filtered count. The prompt text changes on
        /// FOF_ALLOWUNDO: recycle bin versus permanent delete.
        /// </summary>
        private void FilesDeleteCheck(FileOperation.FileOperationFlags FileOperationFlag)
        {
            List<string> FileDelete = new List<string>();

            int count = FileListView.SelectedItems.Count;
            for (int i = 0; i < count; i++)
            {
                ContentThis element = FileListView.SelectedItems[i] as ContentThis;
                if (!element.Tag.isGameFile)
                {
                    FileDelete.Add(element.Tag.SimsMod.AboutFile?.FullName ?? string.Empty);
                }
            }

            if (PribeTo.Controls.ExtendedMessageBox.Show(
                T.String(
                    FileOperationFlag.HasFlag(FileOperation.FileOperationFlags.FOF_ALLOWUNDO)?
                    "s_mb_t1":
                    "U10_s_mb_t1",
                    FileDelete.Count), 
                T.String("s_mb_h1"), 
                MessageBoxButton.OKCancel, 
                MessageBoxImage.Warning) == MessageBoxResult.OK
            )
            {
                // FileDelete is built on the UI thread before the worker starts. The worker only
                // touches that list and never the controls.
                this.BeforeLongEvents();
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    // Runs without shell confirmation or error dialogs, since this method already
                    // asked and reports the result itself. The returned array holds entries to
                    // report: any entry is shown as a failure list, one per line.
                    var res = FileOperation.SendAll(FileDelete.ToArray(),
                      FileOperationFlag | FileOperation.FileOperationFlags.FOF_NOCONFIRMATION | FileOperation.FileOperationFlags.FOF_NOERRORUI);

                    // Goes back through this control's dispatcher because message boxes and the
                    // long-event handlers need the UI thread.
                    Dispatcher.BeginInvoke(new System.Action(() =>
                    {
                        if (res.Length > 0)
                        {
                            ExtendedMessageBox.Show(T.String("s_mb_t2", string.Join("\n", res)), T.String("s_mb_h1"), MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                        else
                        {
                            ExtendedMessageBox.Show(T.String("s_mb_t3"), T.String("s_mb_h1"), MessageBoxButton.OK, MessageBoxImage.Information);
                        }

                        this.AfterLongEvents();
                        this.ContextMenuEnd();

                    }));
                });
            }
        }

        /// <summary>
        /// Unchecking the toggle by hand enables the single selected mod again. During a selection
        /// update the guard skips it.
        /// </summary>
        private void FunctionsGroup_Disabling_Unchecked(object sender, RoutedEventArgs e)
        {
            if (!IsSelectionChanged)
            {
                ItemsWithTypeSelected[0].Tag.UnDisabling();
                this.ContextMenuEnd();
            }
        }
        /// <summary>
        /// Checking the toggle by hand disables the single selected mod. The toggle is enabled only
        /// when exactly one item is selected.
        /// </summary>
        private void FunctionsGroup_Disabling_Checked(object sender, RoutedEventArgs e)
        {
            if (!IsSelectionChanged)
            {
                ItemsWithTypeSelected[0].Tag.Disabling();
                this.ContextMenuEnd();
            }
        }
        /// <summary>
        /// Groups the default view of the current source by the property named in GroupTypeIndex,
        /// default "sGroup". With no source yet, nothing happens. The ItemsSource setter applies
        /// grouping again later.
        /// </summary>
        private void ByCategory_Checked(object sender, RoutedEventArgs e)
        {
            if (FileListView != null && FileListView.ItemsSource != null)
            {
                CollectionView view = (CollectionView)CollectionViewSource.GetDefaultView(FileListView.ItemsSource);
                PropertyGroupDescription groupDescription = new PropertyGroupDescription(GroupTypeIndex);
                view.GroupDescriptions.Add(groupDescription);
            }
        }
        /// <summary>
        /// Removes every group description from the default view, not only the one added by
        /// ByCategory_Checked.
        /// </summary>
        private void ByCategory_Unchecked(object sender, RoutedEventArgs e)
        {
            if (FileListView != null && FileListView.ItemsSource != null)
            {
                CollectionView view = (CollectionView)CollectionViewSource.GetDefaultView(FileListView.ItemsSource);
                view.GroupDescriptions.Clear();
            }
        }

        /// <summary>
        /// Refreshes on every keystroke so FileListView_Filter runs again against the new text.
        /// </summary>
        private void SearchFile_TextChanged(object sender, TextChangedEventArgs e)
        {
            FileListView.Refresh();
        }
        /// <summary>
        /// Takes the same "path|mode" format as MainSelectedDir and applies it at once.
        /// </summary>
        public void Filter(String textDir)
        {
            MainSelectedDir = textDir;
            FileListView.Refresh();
        }

        /// <summary>
        /// Opens the clicked button's own context menu on a left click. The button must have a
        /// ContextMenu assigned.
        /// </summary>
        private void Filtering_Click(object sender, RoutedEventArgs e)
        {
            (sender as Button).ContextMenu.IsOpen = true;
        }
        /// <summary>
        /// Builds a menu item with the given header and click handler, ready to add to a menu.
        /// </summary>
        private MenuItem GetContextMenuItem(String Header, RoutedEventHandler Click)
        {
            MenuItem item = new MenuItem()
            {
                Header = Header
            };
            item.Click += Click;
            return item;
        }

        /// <summary>
        /// Hides every entry first, then shows only what fits the selection, so nothing is left
        /// over from the last time the menu opened.
        /// </summary>
        private void FileListView_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            MenuItem_NotSelected.Visibility = Visibility.Collapsed;
            MenuItem_Deactivate.Visibility = Visibility.Collapsed;
            MenuItem_Activate.Visibility = Visibility.Collapsed;
            Separator_Deactivate.Visibility = Visibility.Collapsed;
            MenuItem_OpenFile.Visibility = Visibility.Collapsed;
            MenuItem_ShowFolder.Visibility = Visibility.Collapsed;
            MenuItem_DeleteFile.Visibility = Visibility.Collapsed;
            Separator_isThisTS4.Visibility = Visibility.Collapsed;
            MenuItem_ThisTS4.Visibility = Visibility.Collapsed;
            MenuItem_ThisNoTS4.Visibility = Visibility.Collapsed;
            MenuItem_Extract.Visibility = Visibility.Collapsed;
            MenuItem_Editcfg.Visibility = Visibility.Collapsed;

            if (ItemsWithTypeSelected?.Count == 1)
            {
                ContentThis item = ItemsWithTypeSelected[0];
                int category = item.Tag.SimsMod.Categories;

                // Deactivate appears for any enabled non-game item of any type. Activate, Extract
                // and Edit are exclusive, chosen by category.
                if (item.Tag.SimsMod.Categories != Categories.Disabled && !item.Tag.isGameFile)
                {
                    MenuItem_Deactivate.Visibility = Visibility.Visible;
                    Separator_Deactivate.Visibility = Visibility.Visible;
                }
                if (item.Tag.SimsMod.Categories == Categories.Disabled)
                {
                    MenuItem_Activate.Visibility = Visibility.Visible;
                    Separator_Deactivate.Visibility = Visibility.Visible;
                }
                else if (item.Tag.SimsMod.Categories == Categories.Evaluated)
                {
                    MenuItem_Extract.Visibility = Visibility.Visible;
                    Separator_Deactivate.Visibility = Visibility.Visible;
                }
                else if (item.Tag.SimsMod.Categories == Categories.ConfigFile)
                {
                    MenuItem_Editcfg.Visibility = Visibility.Visible;
                    Separator_Deactivate.Visibility = Visibility.Visible;
                }

                MenuItem_OpenFile.Visibility = Visibility.Visible;
                MenuItem_ShowFolder.Visibility = Visibility.Visible;

                if (!item.Tag.isGameFile)
                {
                    MenuItem_DeleteFile.Visibility = Visibility.Visible;
                }

                // The game-content marks are offered only for the Unknown category, and only one
                // of them at a time. Example: an Unknown item already marked as game content gets
                // only "not game content".
                if (category == Categories.Unknown && !item.Tag.isThisTS4)
                {
                    Separator_isThisTS4.Visibility = Visibility.Visible;
                    MenuItem_ThisTS4.Visibility = Visibility.Visible;
                }
                else if (category == Categories.Unknown && item.Tag.isThisTS4)
                {
                    Separator_isThisTS4.Visibility = Visibility.Visible;
                    MenuItem_ThisNoTS4.Visibility = Visibility.Visible;
                }
            }
            else if (ItemsWithTypeSelected?.Count > 1)
            {
                // With several items, each action shows if at least one selected item qualifies.
                // Activate needs a disabled item, and Deactivate needs a non-game .package.
                List<ContentThis> arrActivate = ItemsWithTypeSelected.FindAll(x => x.Tag.SimsMod.Categories == Categories.Disabled);
                List<ContentThis> arrDeactivate = ItemsWithTypeSelected.FindAll(x => x.Tag.SimsMod.ExtType == ExtensionsTypeFile.Package && !x.Tag.isGameFile);

                if (arrDeactivate.Count > 0)
                {
                    MenuItem_Deactivate.Visibility = Visibility.Visible;
                }
                if (arrActivate.Count > 0)
                {
                    MenuItem_Activate.Visibility = Visibility.Visible;
                }
                if (arrDeactivate.Count > 0 || arrActivate.Count > 0)
                {
                    Separator_Deactivate.Visibility = Visibility.Visible;
                }

                // Shown for any multi-selection. FilesDeleteCheck later drops game files from the
                // list it deletes.
                MenuItem_DeleteFile.Visibility = Visibility.Visible;

                // Both marks can show at once when the selection mixes Unknown items that are and
                // aren't marked as game content.
                List<ContentThis> arrThisNoTS4 = ItemsWithTypeSelected.FindAll(x => x.Tag.SimsMod.Categories == Categories.Unknown && x.Tag.isThisTS4);
                List<ContentThis> arrThisIsTS4 = ItemsWithTypeSelected.FindAll(x => x.Tag.SimsMod.Categories == Categories.Unknown && !x.Tag.isThisTS4);
                if (arrThisIsTS4.Count > 0)
                {
                    Separator_isThisTS4.Visibility = Visibility.Visible;
                    MenuItem_ThisTS4.Visibility = Visibility.Visible;
                }
                if (arrThisNoTS4.Count > 0)
                {
                    Separator_isThisTS4.Visibility = Visibility.Visible;
                    MenuItem_ThisNoTS4.Visibility = Visibility.Visible;
                }
            }
            else
            {
                MenuItem_NotSelected.Visibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// A single item is disabled whatever its type, since the menu offers it only for enabled
        /// non-game items. With several items, only non-game .package files are disabled, the same
        /// set the menu counted.
        /// </summary>
        private void MenuItem_Deactivate_Click(object sender, RoutedEventArgs e)
        {
            if (ItemsWithTypeSelected != null)
            {
                if (ItemsWithTypeSelected.Count == 1)
                {
                    ItemsWithTypeSelected[0].Tag.Disabling();
                    this.ContextMenuEnd();
                }
                else if (ItemsWithTypeSelected.Count > 1)
                {
                    foreach (var item in ItemsWithTypeSelected)
                    {
                        if (item.Tag.SimsMod.ExtType == ExtensionsTypeFile.Package && !item.Tag.isGameFile)
                            item.Tag.Disabling();
                    }
                    this.ContextMenuEnd();
                }

            }
        }
        /// <summary>
        /// A single item is enabled directly. With several items, only those in the Disabled
        /// category are enabled.
        /// </summary>
        private void MenuItem_Activate_Click(object sender, RoutedEventArgs e)
        {
            if (ItemsWithTypeSelected != null)
            {
                if (ItemsWithTypeSelected.Count == 1)
                {
                    ItemsWithTypeSelected[0].Tag.UnDisabling();
                    this.ContextMenuEnd();
                }
                else if (ItemsWithTypeSelected.Count > 1)
                {
                    foreach (var item in ItemsWithTypeSelected)
                    {
                        if (item.Tag.SimsMod.Categories == Categories.Disabled)
                            item.Tag.UnDisabling();
                    }
                    this.ContextMenuEnd();
                }
            }
        }
        /// <summary>
        /// With both long-event handlers attached, the file is opened on a worker thread between
        /// BeforeLongEvents and AfterLongEvents. Otherwise it opens at once on the UI thread. The
        /// Tag is read before queuing so the worker never reads the selection.
        /// </summary>
        private void MenuItem_OpenFile_Click(object sender, RoutedEventArgs e)
        {
            if (ItemsWithTypeSelected != null && ItemsWithTypeSelected.Count == 1)
            {
                if (this.AfterLongEvents != null && this.BeforeLongEvents != null)
                {
                    this.BeforeLongEvents();
                    var fi = ItemsWithTypeSelected[0].Tag;

                    ThreadPool.QueueUserWorkItem(_ => {

                        fi.OpenFile();

                        Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                        {
                            this.AfterLongEvents();
                            this.ContextMenuEnd();
                        }));
                    });
                }
                else
                {
                    ItemsWithTypeSelected[0].Tag.OpenFile();
                    this.ContextMenuEnd();
                }
            }
        }
        private void MenuItem_ShowFolder_Click(object sender, RoutedEventArgs e)
        {
            if (ItemsWithTypeSelected != null && ItemsWithTypeSelected.Count == 1)
            {
                ItemsWithTypeSelected[0].Tag.ShowFolder();
            }
        }
        /// <summary>
        /// Passing no flags leaves out FOF_ALLOWUNDO, which picks the permanent-delete prompt and
        /// deletes without the recycle bin.
        /// </summary>
        private void MenuItem_DeleteFile_Completely_Click(object sender, RoutedEventArgs e)
        {
            this.FilesDeleteCheck(0);
        }
        /// <summary>
        /// With several items, ThisTS4 is called only on the unmarked Unknown items the menu
        /// counted.
        /// </summary>
        private void MenuItem_ThisTS4_Click(object sender, RoutedEventArgs e)
        {
            if (ItemsWithTypeSelected != null)
            {
                if (ItemsWithTypeSelected.Count == 1)
                {
                    ItemsWithTypeSelected[0].Tag.ThisTS4();
                    this.ContextMenuEnd();
                }
                else if (ItemsWithTypeSelected.Count > 1)
                {
                    foreach (var item in ItemsWithTypeSelected)
                    {
                        if (item.Tag.SimsMod.Categories == Categories.Unknown && !item.Tag.isThisTS4)
                            item.Tag.ThisTS4();
                    }
                    this.ContextMenuEnd();
                }
            }
        }
        /// <summary>
        /// With several items, ThisNoTS4 is called only on the marked Unknown items the menu
        /// counted.
        /// </summary>
        private void MenuItem_ThisNoTS4_Click(object sender, RoutedEventArgs e)
        {
            if (ItemsWithTypeSelected != null)
            {
                if (ItemsWithTypeSelected.Count == 1)
                {
                    ItemsWithTypeSelected[0].Tag.ThisNoTS4();
                    this.ContextMenuEnd();
                }
                else if (ItemsWithTypeSelected.Count > 1)
                {
                    foreach (var item in ItemsWithTypeSelected)
                    {
                        if (item.Tag.SimsMod.Categories == Categories.Unknown && item.Tag.isThisTS4)
                            item.Tag.ThisNoTS4();
                    }
                    this.ContextMenuEnd();
                }
            }
        }
        /// <summary>
        /// Asks for a target folder, starting at the Desktop. An empty or blank result means the
        /// user cancelled and nothing is written. After saving, it asks whether to delete the
        /// source. Yes goes through FilesDeleteCheck with the recycle bin, which asks once more. No
        /// just raises ContextMenuEnd.
        /// </summary>
        private void MenuItem_Extract_Click(object sender, RoutedEventArgs e)
        {
            if (ItemsWithTypeSelected != null && ItemsWithTypeSelected.Count == 1)
            {
                string path = Folder.SelectFolder(T.String("s_s_s16"), Environment.SpecialFolder.Desktop, SelectFolderOptionsEnum.None);
                if (!string.IsNullOrWhiteSpace(path))
                {
                    ItemsWithTypeSelected[0].Tag.SimsMod.ToSimsModScript().SaveExtract(path, "package");

                    if (ExtendedMessageBox.Show(
                            T.String("U13_s_mb_t1"),
                            T.String("U13_s_mb_h1"),
                            MessageBoxButton.YesNo,
                            MessageBoxImage.Question) == MessageBoxResult.Yes
                    )
                        FilesDeleteCheck(FileOperation.FileOperationFlags.FOF_ALLOWUNDO);
                    else
                        this.ContextMenuEnd();
                }
            }
        }

        /// <summary>
        /// Opens the shared config editor window with the selected mod. ContextMenuEnd is not
        /// raised here.
        /// </summary>
        private void MenuItem_Editcfg_Click(object sender, RoutedEventArgs e)
        {
            if (ItemsWithTypeSelected != null && ItemsWithTypeSelected.Count == 1)
                App.cfgEditorWindow.Open(ItemsWithTypeSelected[0].Tag.SimsMod);
        }

        /// <summary>
        /// Lower-cases both sides for a case-insensitive substring match on the file name only.
        /// Empty search text matches every file. Example: "hair" matches "CAS_Hair_01.package".
        /// </summary>
        private bool FileListView_Filter(object sender)
        {
            return
                (sender as ContentThis).Tag.SimsMod.AboutFile.Name.ToLower()
                .Contains(SearchFile.Text.ToLower());
        }
    }
}
