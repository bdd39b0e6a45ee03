using System;
using System.Collections.Generic;

namespace WelreZa.UI.Next
{
    public static class ComparisonFactory<T>
    {
        /// <summary>
        /// Compares the keys by their default order; decreasing only negates the result.
        /// </summary>
        public static IComparer<T> CreateComparer<K>(Func<T, K> keySelector, bool increasing)
        {
            var comparer = Comparer<K>.Default;
            return Comparer<T>.Create((x, y) => (increasing ? 1 : -1) * comparer.Compare(keySelector(x), keySelector(y)));
        }
    }
}
