/*
 * Keeps four counters of downloader states: started, error, stopped and done. Increment and
 * Decrement map a tag to its counter and change it atomically with Interlocked, so concurrent
 * callers don't lose updates. The getters read each field separately, so four reads give no
 * consistent snapshot across counters. A tag outside the four cases changes nothing, and nothing
 * stops a counter from dropping below zero.
 */
using System;
using System.Threading;

namespace WelreZa.Download
{
    /// <summary>
    /// Represents a class: downloader monitor.Defines a tool to monitor downloaders count and status.
    /// </summary>
    internal class DownloaderMonitor
    {
        /// <summary>
        /// Each counter starts at zero and is changed only through Interlocked calls.
        /// </summary>
        private Int32 _startedCount;
        private Int32 _errorCount;
        private Int32 _stoppedCount;
        private Int32 _doneCount;

        public Int32 StartedCount { get { return _startedCount; } }
        public Int32 ErrorCount { get { return _errorCount; } }
        public Int32 StoppedCount { get { return _stoppedCount; } }
        public Int32 DoneCount { get { return _doneCount; } }

        internal void Increment(DownloaderMonitorTag tag)
        {
            switch (tag)
            {
                case DownloaderMonitorTag.Started:
                    // Interlocked.Increment wraps from Int32.MaxValue to Int32.MinValue rather
                    // than throwing.
                    Interlocked.Increment(ref _startedCount);
                    break;
                case DownloaderMonitorTag.Error:
                    Interlocked.Increment(ref _errorCount);
                    break;
                case DownloaderMonitorTag.Stopped:
                    Interlocked.Increment(ref _stoppedCount);
                    break;
                case DownloaderMonitorTag.Done:
                    Interlocked.Increment(ref _doneCount);
                    break;
            }
        }

        internal void Decrement(DownloaderMonitorTag tag)
        {
            switch (tag)
            {
                case DownloaderMonitorTag.Started:
                    Interlocked.Decrement(ref _startedCount);
                    break;
                case DownloaderMonitorTag.Error:
                    Interlocked.Decrement(ref _errorCount);
                    break;
                case DownloaderMonitorTag.Stopped:
                    Interlocked.Decrement(ref _stoppedCount);
                    break;
                case DownloaderMonitorTag.Done:
                    Interlocked.Decrement(ref _doneCount);
                    break;
            }
        }

    }
}
