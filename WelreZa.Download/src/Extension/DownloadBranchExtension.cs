/*
 * Gives any IDownloadBranch<P, S> shortcut accessors for the per-state counters held on its Branch
 * object, plus a console report of them. Each accessor reads the counter straight from Branch when
 * called, so nothing is cached or computed here. CountStatistic prints eight of those counters in
 * a magenta framed block headed by the runtime type name. DownloadedWithErrorCount and
 * PausingCount have accessors but are not part of the printout.
 */
using System;
using WelreZa.Utilities;

namespace WelreZa.Download.Extension
{
    public static class DownloadBranchExtension
    {
        /// <summary>
        /// Both type parameters must implement IDownloadable; the methods never touch P or S
        /// themselves and need them only to name the branch type.
        /// </summary>
        public static int ItemCount<P, S>(this IDownloadBranch<P, S> downloader) where P : IDownloadable where S : IDownloadable
        { return downloader.Branch.ItemCount; }
        public static int InitializationCount<P, S>(this IDownloadBranch<P, S> downloader) where P : IDownloadable where S : IDownloadable
        { return downloader.Branch.InitializationCount; }
        public static int DownloadedWithErrorCount<P, S>(this IDownloadBranch<P, S> downloader) where P : IDownloadable where S : IDownloadable
        { return downloader.Branch.DownloadedWithErrorCount; }
        public static int DownloadedCount<P, S>(this IDownloadBranch<P, S> downloader) where P : IDownloadable where S : IDownloadable
        { return downloader.Branch.DownloadedCount; }
        public static int DownloadingCount<P, S>(this IDownloadBranch<P, S> downloader) where P : IDownloadable where S : IDownloadable
        { return downloader.Branch.DownloadingCount; }
        public static int PausingCount<P, S>(this IDownloadBranch<P, S> downloader) where P : IDownloadable where S : IDownloadable
        { return downloader.Branch.PausingCount; }
        /// <summary>
        /// The accessor keeps the StoppingCOunt spelling of the Branch member it forwards to, so
        /// callers must use that name too.
        /// </summary>
        public static int StoppingCOunt<P, S>(this IDownloadBranch<P, S> downloader) where P : IDownloadable where S : IDownloadable
        { return downloader.Branch.StoppingCOunt; }
        public static int ErrorCount<P, S>(this IDownloadBranch<P, S> downloader) where P : IDownloadable where S : IDownloadable
        { return downloader.Branch.ErrorCount; }
        public static int PausedCount<P, S>(this IDownloadBranch<P, S> downloader) where P : IDownloadable where S : IDownloadable
        { return downloader.Branch.PausedCount; }
        public static int StoppedCount<P, S>(this IDownloadBranch<P, S> downloader) where P : IDownloadable where S : IDownloadable
        { return downloader.Branch.StoppedCount; }
        public static void CountStatistic<P, S>(this IDownloadBranch<P, S> downloader) where P : IDownloadable where S : IDownloadable
        {
            // Resetting first, setting magenta, and resetting again at the end confines the colour
            // to this report.
            ConsoleHelper.ResetColor();
            ConsoleHelper.SetColor(ConsoleColor.Magenta);
            Console.Write("\n────────────────────────\n");
            // GetType gives the runtime class, so the header names the concrete downloader rather
            // than the interface.
            Console.Write("★{0}计数统计:", downloader.GetType().FullName);
            Console.Write("\n────────────────────────\n");

            // Each counter is read separately at print time, so the lines are sequential reads
            // rather than one snapshot.
            Console.WriteLine("①ItemCount           :   {0}", downloader.Branch.ItemCount);
            Console.WriteLine("②InitializationCount :   {0}", downloader.Branch.InitializationCount);
            Console.WriteLine("③DownloadingCount    :   {0}", downloader.Branch.DownloadingCount);
            Console.WriteLine("④DownloadedCount     :   {0}", downloader.Branch.DownloadedCount);
            Console.WriteLine("⑤PausedCount         :   {0}", downloader.Branch.PausedCount);
            Console.WriteLine("⑥StoppingCount       :   {0}", downloader.Branch.StoppingCOunt);
            Console.WriteLine("⑦StoppedCount        :   {0}", downloader.Branch.StoppedCount);
            Console.WriteLine("⑧ErrorCount          :   {0}", downloader.Branch.ErrorCount);


            Console.Write("────────────────────────\n");
            ConsoleHelper.ResetColor();
        }
    }
}
