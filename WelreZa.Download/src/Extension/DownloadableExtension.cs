/*
 * Gives every IDownloadable shortcut accessors for the values in its Properties object and a
 * console report of progress. The accessors forward straight to Properties, so they reflect
 * whatever it holds when called. SpeedStatistic prints byte counts in whole megabytes, elapsed
 * seconds since StartTime, speed and percentage in a gray framed block.
 */
using System;
using WelreZa.Utilities;

namespace WelreZa.Download.Extension
{
    public static class DownloadableExtension
    {

        /// <summary>
        /// The generic T lets value-type implementers be passed without boxing to the interface.
        /// </summary>
        public static DownloadStatus LastStatus<T>(this T downloader) where T : IDownloadable { return downloader.Properties.LastStatus; }
        public static DownloadStatus Status<T>(this T downloader) where T : IDownloadable { return downloader.Properties.Status; }
        public static DateTime StartTime<T>(this T downloader) where T : IDownloadable { return downloader.Properties.StartTime; }
        public static DateTime EndTime<T>(this T downloader) where T : IDownloadable { return downloader.Properties.EndTime; }
        public static int PauseSecond<T>(this T downloader) where T : IDownloadable { return downloader.Properties.PauseSecond; }
        public static long BytesRecived<T>(this T downloader) where T : IDownloadable { return downloader.Properties.BytesRecived; }
        public static long TotalBytesToRecive<T>(this T downloader) where T : IDownloadable { return downloader.Properties.TotalBytesToRecive; }
        public static double ProgressPercantage<T>(this T downloader) where T : IDownloadable { return downloader.Properties.ProgressPercentage; }
        public static double Speed<T>(this T downloader) where T : IDownloadable { return downloader.Properties.Speed; }
        public static bool IsFixed<T>(this T downloader) where T : IDownloadable { return downloader.Properties.IsFixed; }
        public static void SpeedStatistic<T>(this T downloader) where T : IDownloadable
        {
            ConsoleHelper.ResetColor();
            ConsoleHelper.SetColor(ConsoleColor.Gray);
            Console.Write("\n────────────────────────\n");
            Console.Write("★{0}速度统计:", downloader.GetType().FullName);
            Console.Write("\n────────────────────────\n");

            // Two integer divisions truncate: 1,572,864 bytes prints as 1 M, and anything under
            // 1,048,576 prints as 0.
            Console.WriteLine("①Downloaded : {0} M", downloader.Properties.BytesRecived / 1024 / 1024);
            Console.WriteLine("②All        : {0} M", downloader.Properties.TotalBytesToRecive / 1024 / 1024);
            // Elapsed time compares DateTime.Now with StartTime's ticks, and integer division
            // drops the fraction, so 25,000,000 ticks prints as 2 S.
            Console.WriteLine("③Time       : {0} S", (DateTime.Now.Ticks - downloader.Properties.StartTime.Ticks) / TimeSpan.TicksPerSecond);
            // Speed and ProgressPercentage are printed as stored, with no unit conversion here.
            Console.WriteLine("④Speed      : {0} K/S", downloader.Properties.Speed);
            Console.WriteLine("⑤Percentage : {0} %", downloader.Properties.ProgressPercentage);

            Console.Write("────────────────────────\n");
            ConsoleHelper.ResetColor();
        }
    }
}
