/*
 * Keeps items in a list in arrival order. Enqueue drops null and any item already present, by
 * Equals. Dequeue scans the whole list for the highest priority. Sort reorders the list so that
 * Find and enumeration meet higher priorities first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using WelreZa.Core.Interfaces;

namespace WelreZa.Core.Thread
{
    /// <summary>
    /// 不含重复项的优先队列: Dequeue 取优先级最高者, 同优先级先进先出. 不加锁, 由调用者锁定.
    /// </summary>
    public class PriorityUniqueQueue<T> : IEnumerable<T> where T : class, IPriority
    {
        private readonly List<T> _list = new List<T>();

        public int Count
        {
            get { return _list.Count; }
        }

        public int PrioritySum
        {
            // Sums the numeric ThreadPriority values, Lowest 0 to Highest 4. Example: two Normal
            // items and one Highest give 2 + 2 + 4 = 8.
            get { return _list.Sum(item => (int)item.Priority); }
        }

        public void Enqueue(T item)
        {
            if (item != null && !_list.Contains(item)) _list.Add(item);
        }

        public T Dequeue()
        {
            // An empty queue returns null rather than throwing.
            if (_list.Count == 0) return null;
            T top = _list[0];
            foreach (T item in _list)
            {
                // The strict comparison keeps the earliest of equal priorities. Example: [A
                // Normal, B Highest, C Highest] yields B.
                if (item.Priority > top.Priority) top = item;
            }
            _list.Remove(top);
            return top;
        }

        public bool Remove(T item)
        {
            return _list.Remove(item);
        }

        public int RemoveAll(Predicate<T> match)
        {
            return _list.RemoveAll(match);
        }

        public T Find(Predicate<T> match)
        {
            return _list.Find(match);
        }

        /// <summary>
        /// 按优先级从高到低排列(稳定), 使 Find 按优先级查找
        /// </summary>
        public void Sort()
        {
            // The sort is stable, so arrival order within a priority is kept and the next Dequeue
            // returns the same item as before.
            List<T> sorted = _list.OrderByDescending(item => item.Priority).ToList();
            _list.Clear();
            _list.AddRange(sorted);
        }

        public void Clear()
        {
            _list.Clear();
        }

        public IEnumerator<T> GetEnumerator()
        {
            // Enumerates a copy, so the queue can be changed while a caller walks it.
            return _list.ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
