/*
 * Yields every DownloadStatus value this helper knows, one at a time in a fixed order from
 * Initialization through Error, so callers can iterate over all states.
 */
using System.Collections.Generic;

namespace WelreZa.Download
{
    public static class DownloadStatusHelper
    {
        /// <summary>
        /// Each foreach over the result re-runs the iterator from the first value.
        /// </summary>
        public static IEnumerable<DownloadStatus> GetEnumerator()
        {
            yield return DownloadStatus.Initialization;
            yield return DownloadStatus.Downloading;
            yield return DownloadStatus.Downloaded;
            yield return DownloadStatus.Pausing;
            yield return DownloadStatus.Paused;
            yield return DownloadStatus.Stopping;
            yield return DownloadStatus.Stopped;
            yield return DownloadStatus.Error;
        }
    }
}
