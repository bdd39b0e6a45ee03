/*
 * Turns a stored setting string into a DownloadUnCompleteOpType by exact, case-sensitive match
 * against the enum member names, and falls back to Remind for any other string.
 */
using System.Collections.Generic;

namespace WelreZa.Configuration.Enum
{
    /// <summary>
    /// 描述下载未完成项被遗留后的操作类型
    /// </summary>
    public static class DownloadUnCompleteOpTypeExtension
    {
        /// <summary>
        /// The keys come from nameof, so they are exactly the member names; the default string
        /// comparer makes the lookup ordinal and case-sensitive.
        /// </summary>
        private static readonly Dictionary<string, DownloadUnCompleteOpType> Dict = new Dictionary<string, DownloadUnCompleteOpType>(3)
        {
            { nameof(DownloadUnCompleteOpType.Remind), DownloadUnCompleteOpType.Remind }, 
            { nameof(DownloadUnCompleteOpType.NoRemindButDownload), DownloadUnCompleteOpType.NoRemindButDownload }, 
            { nameof(DownloadUnCompleteOpType.NoRemindAndUnDownload), DownloadUnCompleteOpType.NoRemindAndUnDownload }
        };


        public static DownloadUnCompleteOpType ToUnCompleteOpType(this string key)
        {
            // A null key makes Dictionary.ContainsKey throw ArgumentNullException, so it does not
            // reach the fallback.
            if (Dict.ContainsKey(key))
            {
                return Dict[key];
            }
            else
            {
                // An unknown value, such as "remind" in lower case, gets Remind.
                return DownloadUnCompleteOpType.Remind;
            }
        }
    }
}
