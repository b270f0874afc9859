/*
 * Holds a list of items beside a parallel list of loaded flags, and fills a slot by calling the
 * supplied loader with its index the first time that slot is read. SetCount grows the list with
 * empty, unloaded slots or cuts it from the end. Add, Insert and the setter store items already
 * marked loaded, and Unload returns a slot to unloaded. Index reads, enumeration, IndexOf,
 * Contains and CopyTo load slots as they reach them, while GetLoadedItems yields only slots
 * already loaded and never calls the loader.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace PdfiumLite
{
    /// <summary>
    /// The collection use Func pass to constructor for items whose write to.
    /// </summary>
    public sealed class LoadOnAccessItemCollection<T> : IList<T>, IReadOnlyList<T>, IList where T : class
    {
        /// <summary>
        /// Receives the slot index and returns the item for it; it is called again for a slot only
        /// after Unload resets that slot.
        /// </summary>
        private readonly Func<int, T> _itemLoader;

        private readonly List<T> _list;

        /// <summary>
        /// Always the same length as _list; every method that adds, removes or clears changes both
        /// lists together.
        /// </summary>
        private readonly List<bool> _loadedFlagList;

        public LoadOnAccessItemCollection(Func<int, T> itemLoader) : this(new List<T>(), itemLoader)
        {
        }
        public LoadOnAccessItemCollection(int capacity, Func<int, T> itemLoader) : this(new List<T>(capacity), itemLoader)
        {
        }

        private LoadOnAccessItemCollection(List<T> list, Func<int, T> itemLoader)
        {
            _itemLoader = itemLoader;
            _list = list;
            // Both public constructors pass an empty list, so the flags start empty with the same
            // capacity; a list already holding items would have them all marked loaded.
            _loadedFlagList = _list.Any() ? Enumerable.Repeat(true, _list.Count).ToList() : new List<bool>(_list.Capacity);
        }

        public IEnumerable<T> GetLoadedItems()
        {
            for (int i = 0; i < _loadedFlagList.Count; i++)
            {
                if (_loadedFlagList[i])
                {
                    yield return _list[i];
                }
            }
        }

        private void LoadItemIfNeeded(int index)
        {
            // Guards only the upper bound; a negative index fails in the flag list's own indexer.
            if (index >= _list.Count) throw new ArgumentOutOfRangeException(nameof(index));
            if (!_loadedFlagList[index])
            {
                // A null result is stored and still flagged loaded, so that slot is not loaded
                // again.
                _list[index] = _itemLoader.Invoke(index);
                _loadedFlagList[index] = true;
            }
        }

        public T this[int index]
        {
            get
            {
                LoadItemIfNeeded(index);
                return _list[index];
            }
            set
            {
                // Setting never calls the loader and marks the slot loaded, even when it was
                // unloaded.
                _list[index] = value;
                _loadedFlagList[index] = true;
            }
        }

        object? IList.this[int index]
        {
            get => this[index];
            set => this[index] = (T?)value!;
        }

        public int Count { get => _list.Count; }

        /// <summary>
        /// With Count 3, SetCount(5) appends unloaded null slots 3 and 4, SetCount(1) drops slots 1
        /// and 2, and SetCount(3) changes nothing.
        /// </summary>
        public void SetCount(int newCount)
        {
            if (newCount > _list.Count)
            {
                int diff = newCount - _list.Count;
                _list.AddRange(Enumerable.Repeat<T>(null!, diff));
                _loadedFlagList.AddRange(Enumerable.Repeat(false, diff));
            }
            else if (newCount < _list.Count)
            {
                int diff = _list.Count - newCount;
                _list.RemoveRange(newCount, diff);
                _loadedFlagList.RemoveRange(newCount, diff);
            }
        }

        bool IList.IsReadOnly => ((IList)_list).IsReadOnly;

        bool ICollection<T>.IsReadOnly => ((IList)this).IsReadOnly;

        bool IList.IsFixedSize => ((IList)_list).IsFixedSize;

        bool ICollection.IsSynchronized => ((ICollection)_list).IsSynchronized;

        object ICollection.SyncRoot => ((ICollection)_list).SyncRoot;

        int IList.Add(object? value)
        {
            Add((T?)value!);
            // Add appends, so the new item sits at the last index.
            return Count - 1;
        }

        public void Add(T item)
        {
            _list.Add(item);
            _loadedFlagList.Add(true);
        }

        public void Clear()
        {
            _list.Clear();
            _loadedFlagList.Clear();
        }

        bool IList.Contains(object? value) => Contains((T?)value!);

        public bool Contains(T item) => IndexOf(item) != -1;

        void ICollection.CopyTo(Array array, int index)
        {
            LoadAllItems();
            ((ICollection)_list).CopyTo(array, index);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            LoadAllItems();
            _list.CopyTo(array, arrayIndex);
        }

        private void LoadAllItems()
        {
            for (int i = 0; i < _list.Count; i++) LoadItemIfNeeded(i);
        }

        int IList.IndexOf(object? value) => IndexOf((T?)value!);

        public int IndexOf(T? item)
        {
            // Essentially lifted from Array.IndexOf<T>(T[] array, T value)
            var eqComparer = EqualityComparer<T>.Default;
            // Each slot up to the match is loaded on the way, so a search can call the loader for
            // many items, and for all of them when nothing matches.
            for (int i = 0; i < _list.Count; i++)
            {
                // Load item for index
                LoadItemIfNeeded(i);
                if (eqComparer.Equals(_list[i], item!))
                {
                    return i;
                }
            }
            return -1;
        }

        void IList.Insert(int index, object? value) => Insert(index, (T?)value!);

        public void Insert(int index, T item)
        {
            _list.Insert(index, item);
            _loadedFlagList.Insert(index, true);
        }

        void IList.Remove(object? value) => Remove((T?)value!);

        public bool Remove(T? item)
        {
            // Searches the stored items only, without loading unloaded slots.
            int index = _list.IndexOf(item!);
            if (index == -1)
            {
                return false;
            }
            RemoveAt(index);
            return true;
        }

        /// <summary>
        /// Resets the slot that holds item to unloaded, so that its next read calls the loader.
        /// </summary>
        internal void Unload(T item)
        {
            int index = _list.IndexOf(item);
            // An item that is not present is ignored.
            if (index == -1) return;
            _list[index] = null!;
            _loadedFlagList[index] = false;
        }

        public void RemoveAt(int index)
        {
            _list.RemoveAt(index);
            _loadedFlagList.RemoveAt(index);
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public IEnumerator<T> GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
            {
                // Goes through the indexer, so enumerating loads every slot in order.
                yield return this[i];
            }
        }
    }
}
