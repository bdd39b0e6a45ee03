using System.Collections.Generic;

namespace WelreZa.Core
{
    /// <summary>
    /// 简单的先进先出队列
    /// </summary>
    public sealed class SimpleQueue<T>
    {
        readonly List<T> _list;

        /// <summary>
        /// 初始化队列</summary>
        public SimpleQueue()
        {
            _list = new List<T>();
        }

        public void EnqueueRange(IEnumerable<T> range)
        {
            // New items go to the front and Dequeue takes from the back, which gives first in,
            // first out. Each element of a range goes to the front in turn, so its first element comes out first.
            foreach (var item in range) _list.Insert(0, item);
        }

        /// <summary>
        /// 进列一个新值
        /// </summary>
        /// <param name="value"></param>
        public void Enqueue(T value)
        {
            _list.Insert(0, value);
        }

        /// <summary>
        /// 出列最早进入的项目
        /// </summary>
        /// <returns></returns>
        public T Dequeue()
        {
            // An empty queue returns default(T), so for reference types null cannot be told apart
            // from a stored null.
            if (_list.Count == 0) return default(T);

            int index = _list.Count - 1;
            var ret = _list[index];
            _list.RemoveAt(index);
            _list.TrimExcess();
            return ret;
        }

        public void Clear()
        {
            _list.Clear();
        }
    }
}
