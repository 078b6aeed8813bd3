/*
 * Sorts a ListView's default collection view by a property name and remembers the last direction
 * per name in a static dictionary. The first call for a name records Ascending and recurses once
 * to add an ascending sort. Later calls flip the direction when Uturn is true and keep it
 * otherwise.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Data;

namespace ModConflictDetector.Controls
{

    /// <summary>
    /// Короче тут делается сортировка
    /// </summary>
    public static class ListViewItemStatic
    {

        /// <summary>
        /// Keyed by property name only, so every list sorting on the same name shares one
        /// remembered direction.
        /// </summary>
        private static Dictionary<string, ListSortDirection> SortingData { get; set; }
            = new Dictionary<string, ListSortDirection>();

        /// <summary>
        /// Сортировка значений в списке
        /// </summary>
        /// <param name="Uturn">Поворот сортировки</param>
        /// <param name="tag">Свойство для сортировка</param>
        /// <param name="lv">Главный список</param>
        public static void Sorting(bool Uturn, string tag, ListView lv, bool clearSort = true)
        {

            // With no ItemsSource nothing is sorted and no direction is recorded.
            if (lv.ItemsSource != null)
            {
                if (SortingData.ContainsKey(tag))
                {
                    var view = CollectionViewSource.GetDefaultView(lv.ItemsSource) as
                    CollectionView;

                    if (clearSort)
                        view.SortDescriptions.Clear();

                    if (SortingData[tag] == ListSortDirection.Ascending)
                    {
                        //нисходящий
                        var direction = Uturn ? ListSortDirection.Descending : ListSortDirection.Ascending;

                        // The lookup uses the stored direction so the description can be replaced
                        // in place, which keeps its position among other sort keys when clearSort
                        // is false; after a clear it is always appended. Example: stored Ascending
                        // with Uturn true gives Descending for the tag.
                        var i = view.SortDescriptions.IndexOf(new SortDescription(tag, ListSortDirection.Ascending));

                        if (i == -1)
                            view.SortDescriptions.Add(new SortDescription(tag, direction));
                        else
                            view.SortDescriptions[i] = new SortDescription(tag, direction);

                        SortingData[tag] = direction;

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

                        SortingData[tag] = direction;

                    }

                    return;
                }
                else
                {
                    // The recursive call passes Uturn false and clearSort true whatever the caller
                    // passed, so a first sort is always a fresh ascending one.
                    SortingData[tag] = ListSortDirection.Ascending;
                    Sorting(false, tag, lv,true);
                }
            }


        }

    }

}
