/*
 * A list stored as a Dictionary keyed by position. Add assigns the next key, Count, and every
 * indexed loop here assumes the keys run from 0 to Count-1 with no gaps.
 */
using System;
using System.Collections.Generic;

namespace PribeTo.Collections
{
    /// <summary>
    /// Список с ключами 0..Count-1
    /// </summary>
    public class DictionaryList<T> : Dictionary<int, T>, IEnumerable<T>
    {
        readonly object locker = new object();

        public void Add(T item)
        {
            // Reading Count and inserting happen under one lock, so concurrent Add calls cannot
            // take the same key.
            lock (locker)
                Add(Count, item);
        }

        public void AddRange(IEnumerable<T> items)
        {
            foreach (var item in items)
                Add(item);
        }

        public bool Exists(Predicate<T> match)
        {
            foreach (var item in Values)
                if (match(item))
                    return true;
            return false;
        }

        public DictionaryList<T> FindAll(Predicate<T> match)
        {
            var res = new DictionaryList<T>();
            for (int i = 0; i < Count; i++)
                if (match(this[i]))
                    res.Add(this[i]);
            return res;
        }

        /// <summary>
        /// This is an explicit implementation. A foreach over a DictionaryList variable binds to
        /// Dictionary's own enumerator and yields key-value pairs. Only use through
        /// IEnumerable&lt;T&gt; yields the items in key order.
        /// </summary>
        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
                yield return this[i];
        }
    }
}
