/*
 * Event data for an ItemsSource change. IsNull tells whether the new source is null, and
 * ItemsSource holds the new source.
 */
using System;
using System.Collections;

namespace PribeTo.Handlers
{
    public class NullOrValueItemsSourceChangedEventArgs : EventArgs
    {
        public NullOrValueItemsSourceChangedEventArgs(bool isNull, IEnumerable itemsSource)
        {
            IsNull = isNull;
            ItemsSource = itemsSource;
        }
        public bool IsNull { get; private set; }
        public IEnumerable ItemsSource { get; private set; }
    }
}
