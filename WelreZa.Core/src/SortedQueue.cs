/*
 * A priority queue backed by a list that is re-sorted, with a comparer built from the less and
 * great delegates, after every Enqueue or EnqueueRange. Dequeue removes the item that sorts last
 * and returns default(T) when the queue is empty.
 */
using System.Collections.Generic;
using System.Linq;
using WelreZa.Utilities;

namespace WelreZa.Core
{
    public sealed class SortedQueue<T>
    {
        readonly List<T> _list;
        readonly IComparer<T> _comparer;

        public SortedQueue(System.Func<T, T, bool> less, System.Func<T, T, bool> great)
        {
            _list = new List<T>();
            _comparer = ComparisonHelper<T>.CreateComparer(t => t, great, less);
        }

        public void EnqueueRange(IEnumerable<T> range)
        {
            // Sorting once after AddRange costs one sort for the whole range. List.Sort is not
            // stable, so equal items may change order.
            _list.AddRange(range);
            _list.Sort(_comparer);
        }

        public void Enqueue(T v)
        {
            _list.Add(v);
            _list.Sort(_comparer);
        }

        public T Dequeue()
        {
            if (_list.Count == 0) return default(T);

            int index = _list.Count - 1;
            var ret = _list[index];
            _list.RemoveAt(index);
            _list.TrimExcess();
            return ret;
        }

        public void Remove(T t)
        {
            _list.Remove(t);
        }

        public T ItemAt(int i)
        {
            return _list[i];
        }

        public int Count
        {
            get { return _list.Count; }
        }

        public void Clear()
        {
            _list.Clear();
        }

        /// <summary>
        /// Returns a copy, so changes made to the queue after the call don't show in the array.
        /// </summary>
        public T[] Items()
        {
            return _list.ToArray();
        }
    }
}
