using System;
using System.Collections;

namespace PribeTo.Handlers
{
    public class NulOrValueItemsSourceChangedEventAtgs : EventArgs
    {
        public NulOrValueItemsSourceChangedEventAtgs(bool isnull, IEnumerable its)
        {
            IsNull = isnull;
            ItemsSource = its;
        }
        public bool IsNull { get; private set; }
        public IEnumerable ItemsSource { get; private set; }
    }
}
