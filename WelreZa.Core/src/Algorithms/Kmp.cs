using System.Collections.Generic;
using System.Linq;
using WelreZa.Core.Model;

namespace WelreZa.Core.Algorithms
{
    /// <summary>
    /// KMP 字符串匹配
    /// </summary>
    public static class Kmp
    {
        /// <summary>
        /// next[i] is the length of the longest proper prefix of pattern[0..i] that is also its
        /// suffix, e.g. "abab" gives {0,0,1,2}.
        /// </summary>
        public static int[] KmpNextArray(string pattern)
        {
            var next = new int[pattern.Length];
            for (int i = 1, k = 0; i < pattern.Length; i++)
            {
                while (k > 0 && pattern[i] != pattern[k]) k = next[k - 1];
                if (pattern[i] == pattern[k]) k++;
                next[i] = k;
            }
            return next;
        }

        /// <summary>
        /// Comics whose lower-cased name or pinyin contains the (lower-case, non-empty) text.
        /// </summary>
        public static IEnumerable<Comic> SearchKmp(this IEnumerable<Comic> comics, string text, int[] next)
        {
            foreach (var comic in comics)
            {
                if (Contains(comic.Name.Name, text, next) || Contains(comic.Name.Pinyin, text, next))
                    yield return comic;
            }
        }

        /// <summary>
        /// The greatest index of the text in the parts of a pinyin ("haizeiwang_hzw"), -1 if no part holds it.
        /// </summary>
        public static int MaxIndexOf(this string source, string text)
        {
            return source == null ? -1 : source.Split('_').Max(o => o.IndexOf(text));
        }

        private static bool Contains(string source, string text, int[] next)
        {
            if (source == null) return false;
            source = source.ToLower();
            for (int i = 0, k = 0; i < source.Length; i++)
            {
                while (k > 0 && source[i] != text[k]) k = next[k - 1];
                if (source[i] == text[k]) k++;
                if (k == text.Length) return true;
            }
            return false;
        }
    }
}
