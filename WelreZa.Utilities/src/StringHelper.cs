using System;
using System.Text.RegularExpressions;

namespace WelreZa.Utilities
{
    public static class StringHelper
    {
        /// <summary>
        /// 去掉两端的引号
        /// </summary>
        public static string TakeOffQuote(this string str)
        {
            return str == null ? null : str.Trim('"', '\'');
        }

        /// <summary>
        /// 第一个数字, 没有则为0
        /// </summary>
        public static int GetNumber(string str)
        {
            int number;
            Match match = Regex.Match(str ?? string.Empty, @"\d+");
            return match.Success && int.TryParse(match.Value, out number) ? number : 0;
        }

        /// <summary>
        /// 自1970-01-01 UTC起的毫秒数(JavaScript的时间值)
        /// </summary>
        public static string ToJavaScriptMilliseconds(DateTime time)
        {
            return ((long)(time.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds).ToString();
        }

        /// <summary>
        /// The time as a short date that reads the same in every culture, e.g. 2012-05-31.
        /// </summary>
        public static string ToUniversalShortTimeString(DateTime time)
        {
            return time.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
        }

        public static bool IsNullOrEmpty(this string str)
        {
            return string.IsNullOrEmpty(str);
        }

        /// <summary>
        /// The text's UTF-8 bytes in Base64.
        /// </summary>
        public static string ToBase64(this string str)
        {
            return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(str));
        }
    }
}
