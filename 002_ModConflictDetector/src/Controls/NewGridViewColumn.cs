/*
 * Adds a sortable, optionally filterable column to an ExtendedListView, with a header built in
 * code from three text blocks: a sort-direction glyph, the title and a filter glyph. Clicking the
 * header re-sorts the list's default collection view on the property named by TagSorting and flips
 * the direction kept in TypeSorting. When Filtering is on, the header's Loaded event hooks the
 * list's filter and its items-source change. Each new source fills the header's context menu with
 * one checkable item per distinct value, and unchecking an item hides the rows with that value.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PribeTo.Controls;
using System.Windows.Media;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Data;

namespace ModConflictDetector.Controls
{
    public class NewGridViewColumn : GridViewColumn
    {
        /// <summary>
        /// Default is an empty string; the change callback copies each new value into the header's
        /// title text block.
        /// </summary>
        public static readonly DependencyProperty NameColumnProperty =
        DependencyProperty.Register("NameColumn",
                                    typeof(String),
                                    typeof(NewGridViewColumn),
                                    new UIPropertyMetadata("", OnStringValuePropertyChanged));

        private bool _Filtering;
        /// <summary>
        /// Set only in Obj_Loaded, so sorting and filter refresh need the header to have loaded
        /// inside an ExtendedListView.
        /// </summary>
        private ExtendedListView MainListView;
        private ContextMenu ThisContextMenu;

        public delegate bool FilteringHandler(object sender,string tag);

        public event FilteringHandler FilteringEvent;
        
        private static void OnStringValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

            string msg = (string)e.NewValue;
            ((NewGridViewColumn)d).Textblock.Text = msg;

        }

        public string NameColumn
        {
            get { return (string)GetValue(NameColumnProperty); }
            set { SetValue(NameColumnProperty, value); }
        }

        public string TagSorting { get; set; }

        protected TextBlock Textblock = new TextBlock
        {
            Margin = new Thickness(40, 0, 0, 0),
            HorizontalAlignment = HorizontalAlignment.Right,

        };

        protected TextBlock Expander = new TextBlock
        {
           
            Text = "\xE015",
            Margin = new Thickness(18, 0, 0, 0),
            HorizontalAlignment = HorizontalAlignment.Left,
            FontFamily = new FontFamily(new Uri("pack://application:,,,/ModConflictDetector.UI;component/Styles/FutureStyle/Font/#Segoe MDL2 Assets"), "./#Segoe MDL2 Assets"),
        };

        protected TextBlock Filter = new TextBlock
        {
            Text = "\xE16E",
            Margin = new Thickness(3, 0, 0, 0),
            HorizontalAlignment = HorizontalAlignment.Left,
            FontFamily = new FontFamily(new Uri("pack://application:,,,/ModConflictDetector.UI;component/Styles/FutureStyle/Font/#Segoe MDL2 Assets"), "./#Segoe MDL2 Assets"),
        };

        /// <summary>
        /// Only shows or hides the filter glyph; the list filter is hooked in Obj_Loaded, so
        /// Filtering must already be true when the header loads.
        /// </summary>
        public bool Filtering
        {
            get { return _Filtering; }
            set
            {

                if (!value)
                {
                    Filter.Visibility = Visibility.Collapsed;
                }
                else
                {
                    Filter.Visibility = Visibility.Visible;
                }
                _Filtering = value;
            }
        }


        public bool ClearSort { get; set; } = true;

        /// <summary>
        /// Unlike TypeSorting, this setter also swaps the header glyph, which is why Sorting stores
        /// the new direction through it.
        /// </summary>
        public ListSortDirection _TypeSorting
        {
            get { return TypeSorting; }
            set
            {
                Expander.Text
                     = value == ListSortDirection.Ascending ?
                     "\xE010" :
                     "\xE015";
                TypeSorting = value;
            }
        }

        /// <summary>
        /// Starts Descending, matching the glyph the Expander is created with, so the first click
        /// sorts ascending.
        /// </summary>
        public ListSortDirection TypeSorting { get; set; } = ListSortDirection.Descending;

        /// <summary>
        /// Maps each distinct column value to whether its rows stay visible; values missing from it
        /// are never hidden.
        /// </summary>
        private Dictionary<string, bool> DFilter = new Dictionary<string, bool>();


        public NewGridViewColumn()
        {

            // The header owns the context menu and the click handler, and the grid stacks the
            // three text blocks in one cell, placed by their margins and alignments.
            var GH = new GridViewColumnHeader();

            GH.Loaded += Obj_Loaded;

            ThisContextMenu = new ContextMenu();
            GH.ContextMenu = ThisContextMenu;

            GH.Click += Obj_Click;

            var grid = new Grid();
            grid.Children.Add(Expander);
            grid.Children.Add(Textblock);
            grid.Children.Add(Filter);

            GH.Content = grid;

            Header = GH;

        }

        private void Obj_Loaded(object sender, RoutedEventArgs e)
        {
            // Finds the ExtendedListView that contains this header.
            MainListView = (ExtendedListView)LocalExtensions.GetParent<ExtendedListView>(Header as DependencyObject);

            // Loaded comes again each time the list re-enters the visual tree: subscribe once
            MainListView.NullOrValueItemsSourceChanged
                -= MainListView_NullOrValueItemsSourceChanged;
            MainListView.NullOrValueItemsSourceChanged
                += MainListView_NullOrValueItemsSourceChanged;

            if (Filtering)
            {
                 // Removed before adding as well, so the filter runs only once per row however
                 // often the header loads.
                 MainListView.Filter -= MainListView_Filter;
                 MainListView.Filter += MainListView_Filter;
            }
        }

        private bool MainListView_Filter(object sender)
        {
            // Reads the TagSorting property by reflection, so every item must be a ContentThis
            // with a non-null string in that property. A row is hidden only when its value is
            // known and unchecked.
            var fd = sender as ContentThis;
            var val = (string)fd.GetType().GetProperty(this.TagSorting).GetValue(fd, null);
            if(DFilter.ContainsKey(val) && !DFilter[val])
            return false;
            return true;
        }

        private void MainListView_NullOrValueItemsSourceChanged(object sender, PribeTo.Handlers.NullOrValueItemsSourceChangedEventArgs e)
        {
            // A null source clears the menu and the stored values even when Filtering is off.
            if (e.IsNull)
            {
                //Видать нужно всё очистить
                ThisContextMenu.Items.Clear();
                DFilter.Clear();
            }
            else
            {
                //Добавляем фильтр
                LoadFilter(ThisContextMenu,e.ItemsSource);
            }
        }

        private void LoadFilter(ContextMenu cm,IEnumerable its)
        {
            if (this.Filtering)
            {
                // a new list replaces the old one's filter entries
                cm.Items.Clear();
                DFilter.Clear();
                // The source must be exactly a List<ContentThis>, since the as-cast gives null
                // otherwise. Example: values "A", "B", "A" give two entries, both true.
                var il = its as List<ContentThis>;

                for (int i = 0; i < il.Count; i++)
                {
                    var fd = il[i];
                    var val = (string)fd.GetType().GetProperty(this.TagSorting).GetValue(fd, null);
                    if (!DFilter.ContainsKey(val))
                        DFilter[val] = true;
                }

                foreach (var FilterItem in DFilter)
                {
                    var mi = new MenuItem();
                    mi.Header = FilterItem.Key;
                    mi.Tag = FilterItem.Key;
                    // IsChecked is set before the Checked handler is attached, so building the
                    // menu neither changes entries nor refreshes the list.
                    mi.IsChecked = true;
                    mi.IsCheckable = true;
                    mi.Checked += Mi_Checked;
                    mi.Unchecked += Mi_Unchecked;

                    cm.Items.Add(mi);
                }
               
               
            }
        }

        /// <summary>
        /// Marks the value hidden and refreshes the list so the filter is applied with the new
        /// entry.
        /// </summary>
        private void Mi_Unchecked(object sender, RoutedEventArgs e)
        {
            this.DFilter[(sender as MenuItem).Tag.ToString()] = false;
            this.RefreshFilter();
        }

        private void Mi_Checked(object sender, RoutedEventArgs e)
        {
            this.DFilter[(sender as MenuItem).Tag.ToString()] = true;
            this.RefreshFilter();
        }

        private void RefreshFilter()
        {
            MainListView.Refresh();
        }

    private void Obj_Click(object sender, RoutedEventArgs e)
        {
            // Always passes Uturn true, so each click flips the direction.
            Sorting(true, TagSorting, MainListView);
        }

        public void Sorting(bool Uturn, string tag, ListView lv)
        {
            if (lv.ItemsSource != null)
            {
                var view = CollectionViewSource.GetDefaultView(lv.ItemsSource) as
                CollectionView;

                if (ClearSort)
                    view.SortDescriptions.Clear();

                // Example: TypeSorting Descending with Uturn true gives Ascending, and the next
                // click gives Descending. The old description is looked up by tag and current
                // direction, so with ClearSort false it is replaced at its position among the
                // other keys.
                if (TypeSorting == ListSortDirection.Ascending)
                {
                    //нисходящий
                    var direction = Uturn ? ListSortDirection.Descending : ListSortDirection.Ascending;

                    var i = view.SortDescriptions.IndexOf(new SortDescription(tag, ListSortDirection.Ascending));

                    if (i == -1)
                        view.SortDescriptions.Add(new SortDescription(tag, direction));
                    else
                        view.SortDescriptions[i] = new SortDescription(tag, direction);

                    this._TypeSorting = direction;
                }
                else
                {
                    //Висходящий
                    var direction = Uturn ? ListSortDirection.Ascending : ListSortDirection.Descending;

                    var i = view.SortDescriptions.IndexOf(new SortDescription(tag, ListSortDirection.Descending));

                    if (i == -1)
                        view.SortDescriptions.Add(new SortDescription(tag, direction));
                    else
                        view.SortDescriptions[i] = new SortDescription(tag, direction);

                    this._TypeSorting = direction;
                }
            }

            return;
        }

    }


}
