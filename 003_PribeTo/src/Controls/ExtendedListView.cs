using System;
using System.Collections;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using PribeTo.Handlers;

namespace PribeTo.Controls
{
    /// <summary>
    /// ListView с фильтрами: элемент виден, только если его пропускают все обработчики Filter
    /// </summary>
    public class ExtendedListView : ListView
    {
        public event Predicate<object> Filter;
        public event EventHandler<NullOrValueItemsSourceChangedEventArgs> NullOrValueItemsSourceChanged;

        /// <summary>
        /// Source - исходный список; null, пока источника нет
        /// </summary>
        public CollectionViewSource FilterCollection { get; private set; }

        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            FilterCollection = newValue == null ? null : new CollectionViewSource { Source = newValue };
            // Фильтр ставится на показываемое представление (GetDefaultView(ItemsSource))
            if (newValue != null)
                Items.Filter = o => Filter == null || Filter.GetInvocationList().All(h => ((Predicate<object>)h)(o));
            NullOrValueItemsSourceChanged?.Invoke(this, new NullOrValueItemsSourceChangedEventArgs(newValue == null, newValue));
        }

        /// <summary>
        /// Заново применяет фильтры; без источника ничего не делает
        /// </summary>
        public void Refresh()
        {
            if (FilterCollection != null)
                Items.Refresh();
        }
    }
}
