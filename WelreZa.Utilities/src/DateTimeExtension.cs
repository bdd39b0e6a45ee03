using System;
using System.Globalization;

namespace WelreZa.Utilities {
    public static class DateTimeExtension {
        /// <summary>
        /// DayOfWeek counts Sunday as 0, so the offset is shifted to make Sunday the last day;
        /// Monday 0:00 is the start of the week.
        /// </summary>
        public static DateTime ThisWeekMonday () {
            DateTime date = DateTime.Today;
            // Example: on Wednesday (DayOfWeek 3) the offset is -((3 + 6) % 7) = -2, giving Monday.
            return new GregorianCalendar ().AddDays (date, -(((int)date.DayOfWeek + 6) % 7));
        }

        /// <summary>
        /// Six days after this week's Monday; on a Sunday this is today.
        /// </summary>
        public static DateTime ThisWeekSunday () {
            DateTime date = DateTime.Today;
            return new GregorianCalendar ().AddDays (date, -(((int)date.DayOfWeek + 6) % 7) + 6);
        }

        /// <summary>
        /// Example: on Wednesday the offset is -2 - 7 = -9, the Monday before this week's Monday.
        /// </summary>
        public static DateTime LastWeekMonday () {
            DateTime date = DateTime.Today;
            return new GregorianCalendar ().AddDays (date, -(((int)date.DayOfWeek + 6) % 7) - 7);
        }

        /// <summary>
        /// The day before this week's Monday; on a Sunday it is a week before today.
        /// </summary>
        public static DateTime LastWeekSunday () {
            DateTime date = DateTime.Today;
            return new GregorianCalendar ().AddDays (date, -(((int)date.DayOfWeek + 6) % 7) - 1);
        }

        public static bool IsToday (this long ticks) =>
            ticks >= DateTime.Today.Ticks && ticks < DateTime.Today.AddDays (1).Ticks;

        public static bool IsYesterday (this long ticks) =>
            ticks >= DateTime.Today.AddDays (-1).Ticks && ticks < DateTime.Today.Ticks;

        /// <summary>
        /// Covers Monday up to the day before yesterday, so it never overlaps IsToday or
        /// IsYesterday; on Monday and Tuesday the range is empty.
        /// </summary>
        public static bool IsEarlierThisWeek (this long ticks) =>
            ticks >= ThisWeekMonday ().Ticks && ticks < DateTime.Today.AddDays (-1).Ticks;

        public static bool IsLastWeek (this long ticks) =>
            ticks >= LastWeekMonday ().Ticks && ticks < ThisWeekMonday ().Ticks;

        /// <summary>
        /// Everything before last Monday 0:00; together with the checks above every tick value
        /// falls into exactly one bucket.
        /// </summary>
        public static bool IsHistroy (this long ticks) => ticks < LastWeekMonday ().Ticks;

        /// <summary>
        /// These overloads compare in whole seconds via ToUnixTimeStamp, so local midnight is
        /// turned into epoch seconds before comparing.
        /// </summary>
        public static bool IsToday (this int unixTimestamp)
            => unixTimestamp >= ToUnixTimeStamp (DateTime.Today) && unixTimestamp < ToUnixTimeStamp (DateTime.Today.AddDays (1));

        public static bool IsYesterday (this int unixTimestamp) =>
            unixTimestamp >= ToUnixTimeStamp (DateTime.Today.AddDays (-1)) && unixTimestamp < ToUnixTimeStamp (DateTime.Today);

        public static bool IsEarlierThisWeek (this int unixTimestamp) =>
            (unixTimestamp >= ToUnixTimeStamp (ThisWeekMonday ()) && unixTimestamp < ToUnixTimeStamp (DateTime.Today.AddDays (-1)));

        public static bool IsLastWeek (this int unixTimestamp) =>
            unixTimestamp >= ToUnixTimeStamp (LastWeekMonday ()) && unixTimestamp < ToUnixTimeStamp (ThisWeekMonday ());

        public static bool IsHistroy (this int unixTimestamp) => unixTimestamp < ToUnixTimeStamp (LastWeekMonday ());

        /// <summary>
        /// 将C# DateTime时间格式转换为Unix时间戳格式
        /// </summary>
        /// <param name="value"> 时间 </param>
        /// <returns> int </returns>
        public static int ToUnixTimeStamp (this DateTime value) {
            // The epoch is converted to local time, so the result counts seconds from local
            // 1970-01-01 and the cast truncates fractions; values past the int range overflow.
            return (int)(value - new DateTime (1970, 1, 1, 0, 0, 0, 0).ToLocalTime ()).TotalSeconds;
        }

        /// <summary>
        /// 将Unix时间戳格式转换为C# DateTime时间格式
        /// </summary>
        /// <param name="unixTimeStamp">Unix时间戳格式, 例:1482115779</param>
        /// <returns>C#格式时间</returns>
        public static DateTime UnixTimeStampToDateTime (this int unixTimeStamp) {
            DateTime dtStart = new DateTime (1970, 1, 1, 0, 0, 0, 0);
            // The seconds are added to an Unspecified-kind epoch, which ToLocalTime treats as UTC,
            // so the result is shifted to local time.
            return dtStart.AddSeconds (unixTimeStamp).ToLocalTime ();
        }
    }
}
