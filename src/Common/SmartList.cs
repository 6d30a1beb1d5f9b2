/*
 * Keeps a list for iteration and a hash set for duplicate checks, and both must always hold the
 * same items. Add and Remove therefore change the list only when the set changes.
 */
using System;
using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// Unordered list without duplicates; Remove swaps the last item into the gap.
    /// </summary>
    public class SmartList<T>
    {
        private readonly List<T> _items;
        private readonly HashSet<T> _set = new HashSet<T>();

        public SmartList(int capacity)
        {
            _items = new List<T>(capacity);
        }

        public int Count
        {
            get { return _items.Count; }
        }

        public void Add(T item)
        {
            if (_set.Add(item))
            {
                _items.Add(item);
            }
        }

        public bool Remove(T item)
        {
            if (!_set.Remove(item))
            {
                return false;
            }
            // IndexOf is a linear search, so Remove takes time proportional to the count.
            var index = _items.IndexOf(item);
            var last = _items.Count - 1;
            // Removing B from [A, B, C] copies C into B's slot and drops the last slot, giving [A,
            // C]; when the removed item is the last one, it is copied onto itself.
            _items[index] = _items[last];
            _items.RemoveAt(last);
            return true;
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            _items.CopyTo(array, arrayIndex);
        }

        public T FindFirst<TState>(Func<T, TState, bool> predicate, TState state)
        {
            foreach (var item in _items)
            {
                if (predicate(item, state))
                {
                    return item;
                }
            }
            // Returns default(T) when nothing matches, which for reference types is null.
            return default(T);
        }
    }
}
