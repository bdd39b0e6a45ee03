/*
 * Keeps a process-wide map from each Episode to the one EpisodeDownloader currently bound to it,
 * offered as internal extension methods on Episode. Bind adds the pair, GetDownloader looks it up
 * and UnBind drops it. All three take the same lock, so threads see a consistent map. An episode
 * left bound makes every later bind of it throw.
 */
using System;
using System.Collections.Generic;
using WelreZa.Core;
using WelreZa.Core.Model;

namespace WelreZa.Download.Extension
{
    /// <summary>
    /// Episode的内部扩展
    /// </summary>
    internal static class EpisodeInternalExtension
    {
        /// <summary>
        /// One lock object guards all three methods, because Dictionary is not safe for concurrent
        /// use on its own.
        /// </summary>
        private static readonly object Locker = new Object();
        private static readonly Dictionary<Episode, EpisodeDownloader> _episodeDownloaders = new Dictionary<Episode, EpisodeDownloader>();

        /// <summary>
        /// 内部使用，不提供给client端调用
        /// </summary>
        internal static void BindDownloader(this Episode episode, EpisodeDownloader downloader)
        {
            lock (Locker)
            {
                // A second bind of the same episode throws instead of replacing the first, so the
                // first binding holds until UnBindDownloader runs.
                if (_episodeDownloaders.ContainsKey(episode))
                {
                    throw new Exception(string.Format("一部章节同时只能绑定一个Downloader！{0}", episode.Name));
                }
                _episodeDownloaders.Add(episode, downloader);
            }
        }

        /// <summary>
        /// 内部使用
        /// </summary>
        internal static void UnBindDownloader(this Episode episode)
        {
            lock (Locker)
            {
                // Unbinding an episode that was never bound, or was already unbound, does nothing.
                if (_episodeDownloaders.ContainsKey(episode))
                {
                    _episodeDownloaders.Remove(episode);
                }
            }
        }

        /// <summary>
        /// 内部使用
        /// </summary>
        internal static EpisodeDownloader GetDownloader(this Episode episode)
        {
            EpisodeDownloader downloader;
            lock (Locker)
            {
                // Returns null instead of throwing when the episode has no downloader. The value
                // is read under the lock but used after the lock is released.
                if (_episodeDownloaders.ContainsKey(episode))
                {
                    downloader = _episodeDownloaders[episode];
                }
                else
                    downloader = null;
            }
            return downloader;
        }
    }
}
