/*
 * Builds comparers from a key and two predicates.
 */
using System;
using System.Collections.Generic;

namespace WelreZa.Utilities
{
    public static class ComparisonHelper<T>
    {
        /// <summary>
        /// great(a,b) 为 1, less(a,b) 为 -1, 其余为 0
        /// </summary>
        public static IComparer<T> CreateComparer<K>(Func<T, K> keySelector, Func<K, K, bool> great, Func<K, K, bool> less)
        {
            return Comparer<T>.Create((a, b) =>
            {
                K x = keySelector(a), y = keySelector(b);
                // great is tried first, so a key pair both predicates accept sorts as greater;
                // each call selects both keys anew.
                return great(x, y) ? 1 : less(x, y) ? -1 : 0;
            });
        }
    }
}
