/*
 * Wraps a List<T> so user code can index it from the front or, as a series, from the end;
 * out-of-range reads return default(T) and out-of-range writes are dropped. The indexer setter
 * keeps the smallest physical position written in MinBarUpdated. Callers reset it with
 * ClearMinValUpdate before a pass and read it afterwards, because the constructors, Clear and Sort
 * leave it at 0, which no write can lower.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GALNOTIA.Interfaces.UserCode
{
    public class Array<T> : IEnumerable<T>
    {
        private readonly List<T> _arr;

        public Array()
        {
            IsSeries = false;
            _arr = new List<T>();
            MinBarUpdated = 0;
        }

        public Array(IEnumerable<T> data)
        {
            IsSeries = false;
            _arr = new List<T>(data);
            MinBarUpdated = 0;
        }

        public Array(int count)
        {
            IsSeries = false;
            _arr = new List<T>();

            for (int i = 0; i < count; i++)
                _arr.Add(default(T));
        }

        public int MinBarUpdated { get; private set; }
        public bool IsSeries { get; set; }

        /// <summary>
        /// reverse is true when IsSeries equals isReverse, and then n counts back from the last
        /// element. Example: with five items and IsSeries true, this[0] reads position 4 and
        /// this[0, false] reads position 0; with IsSeries false, the default form reads position n.
        /// </summary>
        public T this[int n, bool isReverse=true]
        {
            get
            {
                bool reverse = IsSeries && isReverse || !IsSeries && !isReverse;
                int period = reverse ? _arr.Count - n - 1 : n;
                if (period < 0 || period >= _arr.Count)
                    return default(T);
                return _arr[period];
            }
            set
            {
                bool reverse = IsSeries && isReverse || !IsSeries && !isReverse;
                int period = reverse ? _arr.Count - n - 1 : n;
                if (period < 0 || period >= _arr.Count)
                    return;
                _arr[period] = value;
                // Only writes that passed the range check get here, so the tracked minimum is a
                // physical index, not the n the caller passed.
                MinBarUpdated = Math.Min(MinBarUpdated, period);
            }
        }

        public int Count { get { return _arr.Count; } }

        public IEnumerator<T> GetEnumerator()
        {
            return _arr.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _arr.GetEnumerator();
        }

        public void Add(T val)
        {
            _arr.Add(val);
        }

        /// <summary>
        /// end is exclusive, so the range searched runs from start to end minus one. The result
        /// follows List&lt;T&gt;.BinarySearch: the bitwise complement of the insertion point, a
        /// negative number, when the value is not found.
        /// </summary>
        public int BinarySearch(int start, int end, T value, IComparer<T> comparator)
        {
            return _arr.BinarySearch(start, end - start, value, comparator);
        }

        public void ClearMinValUpdate()
        {
            MinBarUpdated = int.MaxValue;
        }

        public void Clear()
        {
            _arr.Clear();
            MinBarUpdated = 0;
        }

        public void Resize(int newSize)
        {
            if (newSize == _arr.Count)
                return;
            
            do
            {
                if (_arr.Count < newSize)
                    _arr.Add(default(T));
                else
                    _arr.RemoveAt(_arr.Count - 1);
            } while (newSize != _arr.Count);
        }

        public void Sort(int count, int start, bool isAscending)
        {
            var comp = new ArrayComparator<T>(isAscending);
            _arr.Sort(start, count, comp);
            MinBarUpdated = 0;
        }

        private class ArrayComparator<U> : IComparer<U>
        {
            private readonly bool _isAscending;

            public ArrayComparator(bool isAscending)
            {
                _isAscending = isAscending;
            }

            /// <summary>
            /// Values that are not IComparable compare as equal, so Sort leaves their relative
            /// order to List&lt;T&gt;.Sort.
            /// </summary>
            public int Compare(U x, U y)
            {
                var cx = x as IComparable;
                var cy = y as IComparable;
                if (cx == null || cy == null)
                    return 0;
                return _isAscending ? cx.CompareTo(cy) : cy.CompareTo(cx);
            }
        }
    }

}
