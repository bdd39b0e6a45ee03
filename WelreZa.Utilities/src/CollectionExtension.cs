/*
 * Small LINQ helpers for sequences, and a text dump of an exception with its inner exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WelreZa.Utilities
{
    public static class CollectionExtension
    {
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> source)
        {
            // Any stops at the first element, so only one is read.
            return source == null || !source.Any();
        }

        public static bool ContainsAny<T>(this IEnumerable<T> source, params T[] values)
        {
            // True when some element of source is among values; no values gives false.
            return source.Any(values.Contains);
        }

        /// <summary>
        /// 去重后元素相同(不计顺序)
        /// </summary>
        public static bool DistinctEquals<T>(this IEnumerable<T> source, IEnumerable<T> other)
        {
            // Duplicates don't count: {1, 1, 2} equals {2, 1}; a null other gives false.
            return other != null && new HashSet<T>(source).SetEquals(other);
        }

        public static void ForEachInParallel<T>(this IEnumerable<T> source, Action<T> action)
        {
            System.Threading.Tasks.Parallel.ForEach(source, action);
        }
    }

    public static class ExceptionExtension
    {
        /// <summary>
        /// 异常类型与消息(含内部异常), 可带调用栈
        /// </summary>
        public static string ReadableException(this Exception e, bool withStackTrace)
        {
            string text = string.Empty;
            // Outermost exception first, one line per level; a null exception gives an empty
            // string.
            for (; e != null; e = e.InnerException)
            {
                text += string.Format("{0}: {1}\n", e.GetType().FullName, e.Message);
                if (withStackTrace) text += e.StackTrace + "\n";
            }
            return text;
        }
    }
}
