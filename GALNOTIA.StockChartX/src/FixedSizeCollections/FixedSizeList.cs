/*
 * Presents an existing array as an IList<T> whose Count never changes. Inserting shifts items
 * right and drops the last one; removing shifts items left and puts default(T) in the freed last
 * slot. Reads, writes, searches and enumeration go straight to the array.
 */
using System.Collections;
using System.Collections.Generic;

namespace FixedSizeCollections
{
    /// <summary>
    /// Fixed-size list over an array.
    /// </summary>
    internal class FixedSizeList<T> : IList<T>
    {
        /// <summary>
        /// The array is stored as given, so changes made through the list are seen by anyone else
        /// holding the array, and the reverse.
        /// </summary>
        private readonly T[] _items;

        public FixedSizeList(T[] items)
        {
            _items = items;
        }

        public bool IsFixedSize
        {
            get { return true; }
        }

        /// <summary>
        /// Removes only the first match found by IndexOf, which compares with the default equality
        /// comparer of T.
        /// </summary>
        public bool Remove(T item)
        {
            var index = IndexOf(item);
            if (index < 0)
            {
                return false;
            }
            RemoveAt(index);
            return true;
        }

        public int Count
        {
            get { return _items.Length; }
        }

        public bool IsReadOnly => _items.IsReadOnly;

        public void Add(T item)
        {
            // Insert at index Count passes the range check but neither of its branches runs, so
            // nothing is stored and the list stays unchanged.
            Insert(Count, item);
        }

        public void Clear()
        {
            // Sets every slot to default(T); Count stays the array length.
            var count = _items.Length;
            for (var i = 0; i < count; i++)
            {
                _items[i] = default(T);
            }
        }

        public bool Contains(T item)
        {
            return IndexOf(item) >= 0;
        }

        public int IndexOf(T item)
        {
            return ((IList<T>)_items).IndexOf(item);
        }

        public void Insert(int index, T item)
        {
            if (index < 0 || index > _items.Length)
            {
                throw new System.ArgumentOutOfRangeException(@"Index was out of range");
            }
            // Example: for [a, b, c], Insert(1, x) first copies b over c to give [a, b, b], then
            // writes x to give [a, x, b]. Insert(2, x) skips the copy and only overwrites c.
            if (index + 1 < _items.Length)
            {
                System.Array.Copy(_items, index, _items, index + 1, _items.Length - index - 1);
            }
            if (index < _items.Length)
            {
                _items[index] = item;
            }
        }

        public void RemoveAt(int index)
        {
            if (index < 0 || index >= _items.Length)
            {
                throw new System.ArgumentOutOfRangeException(@"Index was out of range");
            }
            // Example: for [a, b, c], RemoveAt(0) gives [b, c, c] after the copy and [b, c,
            // default] after the next line.
            if (index < _items.Length - 1)
            {
                System.Array.Copy(_items, index + 1, _items, index, _items.Length - index - 1);
            }
            _items[_items.Length - 1] = default(T);
        }

        public T this[int index]
        {
            get
            {
                if (index < 0 || index >= _items.Length)
                {
                    throw new System.ArgumentOutOfRangeException(@"Index was out of range");
                }
                return _items[index];
            }
            set
            {
                if (index < 0 || index >= _items.Length)
                {
                    throw new System.ArgumentOutOfRangeException(@"Index was out of range");
                }
                _items[index] = value;
            }
        }

        public void CopyTo(T[] array, int index)
        {
            if (array == null)
            {
                throw new System.ArgumentNullException(@"array");
            }
            if (array.Length < _items.Length)
            {
                throw new System.ArgumentException(@"Insufficient available space in the target", @"array");
            }
            if (index < 0 || index >= array.Length)
            {
                throw new System.ArgumentOutOfRangeException(@"Index out of range");
            }
            if (array.Length + index < _items.Length)
            {
                throw new System.ArgumentOutOfRangeException(@"Index out of range");
            }
            // Array.Copy also throws when fewer than Count slots remain after index.
            System.Array.Copy(_items, 0, array, index, _items.Length);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return ((IList<T>)_items).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _items.GetEnumerator();
        }
    }
}
