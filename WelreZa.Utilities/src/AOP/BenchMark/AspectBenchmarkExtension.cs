/*
 * Wraps work with measurement through Aspect.Combine, whose lambda receives the work delegate,
 * runs it a set number of times and measures either the change in GC-reported managed memory or
 * the elapsed DateTime ticks across the whole loop. The single-run methods forward to the
 * averaging ones with times = 1. The result goes to the caller's callback when one is given;
 * otherwise DefaultShowResult prints it as a cyan console block.
 */
using System;
using System.Diagnostics;

namespace WelreZa.Utilities.AOP.BenchMark {
    public static class AspectBenchmarkExtension {
        /// <summary>
        /// 内存统计
        /// </summary>
        [DebuggerStepThrough]
        public static Aspect Benchmark_MemoryUsage (this Aspect aspect, bool forceFullCollection = false, Action<long> resolveResult = null) {
            // With times = 1 the printed average equals the total.
            return aspect.Benchmark_AverageMemoryUsage (1, forceFullCollection, resolveResult);
        }

        /// <summary>
        /// 时间统计
        /// </summary>
        [DebuggerStepThrough]
        public static Aspect Benchmark_TimeCost (this Aspect aspect, Action<TimeSpan> resolveResult = null) {
            return aspect.Benchmark_AverageTimeCost (1, resolveResult);
        }

        /// <summary>
        /// 内存统计
        /// </summary>
        [DebuggerStepThrough]
        public static Aspect Benchmark_AverageMemoryUsage (this Aspect aspect, int times, bool forceFullCollection = false, Action<long> resolveResult = null) {
            // The count is checked before Combine is called, so a zero or negative count throws
            // when the aspect is built, not when the work runs.
            if (times <= 0) {
                throw new ArgumentException ("times must > 0");
            }

            return aspect.Combine (work => {
                // The two readings bracket all repetitions, so the difference covers every run and
                // can be negative if a collection frees more than the work allocated;
                // forceFullCollection makes each reading wait for a collection first.
                long start = GC.GetTotalMemory (forceFullCollection);
                for (int i = 0; i < times; i++) {
                    work ();
                }
                long end = GC.GetTotalMemory (forceFullCollection);
                // Example: start 1,000,000 and end 1,204,800 with times 100 give 204,800 bytes,
                // printed as 200Kb total and 2Kb average.
                long total = end - start;
                // The callback gets the raw byte total for all runs, not the average; the caller
                // divides by times.
                if (resolveResult != null) {
                    resolveResult (total);
                } else {
                    DefaultShowResult (
                        $"{work.Method.Name} Memory Usage",
                        $"{start} b",
                        $"{end} b",
                        $"{times}",
                        $"Total Used Memory: {total / 1024.0:0.###}Kb",
                        $"Average Used Memory: {total / 1024.0 / times:0.###}Kb");
                }
            });

        }

        /// <summary>
        /// 时间统计
        /// </summary>
        /// <param name="times">执行次数</param>
        [DebuggerStepThrough]
        public static Aspect Benchmark_AverageTimeCost (this Aspect aspect, int times, Action<TimeSpan> resolveResult = null) {
            if (times <= 0) {
                throw new ArgumentException ("times must > 0");
            }

            return aspect.Combine (work => {
                // Ticks are 100 ns units; the difference becomes a TimeSpan, e.g. 2,500,000 ticks
                // is 250 ms, and with times 10 the printed average is 25 ms.
                long start = DateTime.Now.Ticks;
                for (int i = 0; i < times; i++) {
                    work ();
                }
                long end = DateTime.Now.Ticks;
                TimeSpan total = new TimeSpan (end - start);
                if (resolveResult != null) {
                    // The callback receives the total TimeSpan over all runs.
                    resolveResult (total);
                } else {
                    DefaultShowResult (
                        $"{work.Method.Name} Time Cost",
                        $"{start}",
                        $"{end}",
                        $"{times}",
                        $"Total Cost Time: {total.TotalMilliseconds:0.###}ms",
                        $"Average Cost Time: {total.TotalMilliseconds / times:0.###}ms");
                }
            });
        }

        /// <summary>
        /// Prints a header rule, the name, start and end values and the repeat count, then the
        /// already formatted total and average lines.
        /// </summary>
        private static void DefaultShowResult (string name, string start, string end, string times, string total, string average) {
            ConsoleHelper.WriteLineWithColor (ConsoleColor.Cyan, "\n──────────────────────────────────");
            ConsoleHelper.WriteLineWithColor (ConsoleColor.Cyan, "★{0}", name);
            ConsoleHelper.WriteLineWithColor (ConsoleColor.Cyan, "──────────────────────────────────");
            ConsoleHelper.WriteLineWithColor (ConsoleColor.Cyan, "Start: {0}", start);
            ConsoleHelper.WriteLineWithColor (ConsoleColor.Cyan, "End: {0}", end);
            ConsoleHelper.WriteLineWithColor (ConsoleColor.Cyan, "Repeat Times: {0}", times);
            ConsoleHelper.WriteLineWithColor (ConsoleColor.Cyan, total);
            ConsoleHelper.WriteLineWithColor (ConsoleColor.Cyan, average);
            ConsoleHelper.WriteLineWithColor (ConsoleColor.Cyan, "──────────────────────────────────\n");
        }
    }
}
