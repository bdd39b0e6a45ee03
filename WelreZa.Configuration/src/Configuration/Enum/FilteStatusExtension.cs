/*
 * Converts exact status names to FilteStatus through a dictionary filled once in the static
 * constructor, and adds two membership tests on FilteStatus values that take any number of
 * candidates.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace WelreZa.Configuration.Enum
{
    public static class FilteStatusExtension
    {
        private static readonly Dictionary<string, FilteStatus> Dict;

        static FilteStatusExtension()
        {
            Dict = new Dictionary<string, FilteStatus>(6)
                {
                   { "All",FilteStatus.All},
                   { "NotStarted", FilteStatus.NotStarted }, 
                   { "Starting", FilteStatus.Starting }, 
                   { "Downloading", FilteStatus.Downloading }, 
                   { "Stopped", FilteStatus. Stopped },
                   { "Done", FilteStatus.Done }
                };
        }

        /// <summary>
        /// An unknown or differently cased key throws ArgumentException instead of falling back to
        /// a default value.
        /// </summary>
        public static FilteStatus ToFilteStatus(this string key)
        {
            if (Dict.ContainsKey(key))
            {
                return Dict[key];
            }

            throw new ArgumentException("试图将字符串{0}转换成DownloadStatus失败!", key);
        }

        /// <summary>
        /// True when s equals at least one listed value, so calling it with no values always
        /// returns false.
        /// </summary>
        public static bool IsAny(this FilteStatus s, params FilteStatus[] range)
        {
            return range.Any(v => s == v);
        }

        /// <summary>
        /// True when s equals none of the listed values, so an empty list gives true; for the same
        /// arguments it is always the negation of IsAny.
        /// </summary>
        public static bool IsNot(this FilteStatus s, params FilteStatus[] range)
        {
            return range.All(v => s != v);
        }
    }
}
