/*
 * Builds pinyin search keys for strings that contain Chinese characters. GetPinyin runs two
 * recursive enumerators over the characters. One yields full toneless spellings and the other
 * yields only their first letters. Both branch on every reading of a polyphonic character and keep
 * non-Chinese characters as they are. PinyinsWithoutSound supplies the deduplicated toneless
 * readings they branch on.
 */
using System;
using System.Collections.Generic;
using Microsoft.International.Converters.PinYinConverter;

namespace WelreZa.Utilities
{
    public static class ChineseCharHelper
    {
        /// <summary>
        /// Characters the converter does not recognise are dropped, so the list can be shorter than
        /// the string.
        /// </summary>
        public static List<ChineseChar> ToChineseChar(string str)
        {
            var list = new List<ChineseChar>();

            foreach (var item in str)
            {
                if (ChineseChar.IsValidChar(item))
                {
                    list.Add(new ChineseChar(item));
                }
            }

            return list;
        }

        public static string GetPinyin(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return string.Empty;
            }

            var pins = new List<string>(GetPinyins(str.ToCharArray(), 0));
            var initial_pins = new List<string>(GetPinyinInitials(str.ToCharArray(), 0));

            // All full spellings come first, then all initials strings, each joined with
            // underscores. A string with no Chinese characters appears twice, so "ab" becomes
            // "ab_ab".
            return string.Join("_", pins.ToArray()) + "_" + string.Join("_", initial_pins.ToArray());
        }

        /// <summary>
        /// Yields every combination of readings from startIndex to the end, with the empty string
        /// as the base case. Two characters with two readings each give four results.
        /// </summary>
        public static IEnumerable<string> GetPinyins(char[] chinese, int startIndex)
        {
            if (startIndex == chinese.Length)
            {
                yield return string.Empty;
            }
            else if (ChineseChar.IsValidChar(chinese[startIndex]))
            {
                foreach (var first in PinyinsWithoutSound(new ChineseChar(chinese[startIndex])))
                {
                    foreach (var second in GetPinyins(chinese, startIndex + 1))
                    {
                        yield return first + second;
                    }
                }
            }
            else
            {
                foreach (var first in GetPinyins(chinese, startIndex + 1))
                {
                    yield return chinese[startIndex] + first;
                }
            }
        }

        public static IEnumerable<string> GetPinyinInitials(char[] chinese, int startIndex)
        {
            if (startIndex == chinese.Length)
            {
                yield return string.Empty;
            }
            else if (ChineseChar.IsValidChar(chinese[startIndex]))
            {
                foreach (var first in PinyinsWithoutSound(new ChineseChar(chinese[startIndex])))
                {
                    foreach (var second in GetPinyinInitials(chinese, startIndex + 1))
                    {
                        // first[0] keeps only the first letter of each reading. Two readings that
                        // start with the same letter therefore produce identical results.
                        yield return first[0] + second;
                    }
                }
            }
            else
            {
                foreach (var first in GetPinyinInitials(chinese, startIndex + 1))
                {
                    yield return chinese[startIndex] + first;
                }
            }
        }

        public static List<string> PinyinsWithoutSound(ChineseChar chineseChar)
        {
            List<string> result = new List<string>();

            foreach (var item in chineseChar.Pinyins)
            {
                // Unused slots in the Pinyins collection are null and are skipped.
                if (item == null)
                {
                    continue;
                }

                // Drops the trailing tone number, then skips repeats so that readings differing
                // only by tone appear once.
                string toneless = item.Substring(0, item.Length - 1);

                if (!result.Contains(toneless))
                {
                    result.Add(toneless);
                }
            }

            return result;
        }
    }
}
