/*
 * Keeps download counters at three levels: comic downloaders overall, episodes per comic and
 * images per episode. Each Increment or Decrement call updates a DownloaderMonitor for the given
 * tag, creating the per-comic or per-episode monitor on first use. All counter access goes through
 * one lock, and the Query methods hand (done, started) pairs to callbacks while still holding it.
 * The speed, log and comic-list queries read the WelreZaloaders collection instead, which must be
 * assigned before they are called, and they do not take the lock.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using WelreZa.Core.Log;
using WelreZa.Core.Model;
using WelreZa.Utilities;

namespace WelreZa.Download
{
    public class WelreZaloadClientMonitor
    {
        /// <summary>
        /// A single lock guards all three counter stores. Callbacks passed to the Query methods run
        /// while it is held, so a slow callback blocks every counter update.
        /// </summary>
        private object _locker = new object();
        private DownloaderMonitor _welreZaloaderCount;
        /// <summary>
        /// Keyed by comic; each monitor counts that comic's episodes.
        /// </summary>
        private Dictionary<ComicHashCode, DownloaderMonitor> _episodeDownloaderCount;
        /// <summary>
        /// Keyed by episode. The key also carries its comic's key, which QueryComicCounter uses to
        /// gather all image monitors of one comic.
        /// </summary>
        private Dictionary<EpisodeHashCode, DownloaderMonitor> _imageDownloaderCount;

        public WelreZaloadClientMonitor()
        {
            _welreZaloaderCount = new DownloaderMonitor();
            _episodeDownloaderCount = new Dictionary<ComicHashCode, DownloaderMonitor>();
            _imageDownloaderCount = new Dictionary<EpisodeHashCode, DownloaderMonitor>();
        }

        #region 统计下载信息

        public void IncrementWelreZaloader(DownloaderMonitorTag tag)
        {
            lock (_locker)
            {
                _welreZaloaderCount.Increment(tag);
            }
        }

        public void DecrementWelreZaloader(DownloaderMonitorTag tag)
        {
            lock (_locker)
            {
                _welreZaloaderCount.Decrement(tag);
            }
        }

        public void IncrementEpisodeDownloader(Episode episode, DownloaderMonitorTag tag)
        {
            lock (_locker)
            {
                DownloaderMonitor monitor;

                // A new ComicHashCode is built on every call, so the lookup relies on the key's
                // equality and hash, not on reference identity.
                ComicHashCode comicHashCode = new ComicHashCode(episode.Comic);
                _episodeDownloaderCount.TryGetValue(comicHashCode, out monitor);

                // TryGetValue leaves monitor null when the key is absent, which triggers creating
                // and storing the entry.
                if (monitor == null)
                {
                    monitor = new DownloaderMonitor();
                    _episodeDownloaderCount.Add(comicHashCode, monitor);
                }

                monitor.Increment(tag);
            }
        }

        public void DecrementEpisodeDownloader(Episode episode, DownloaderMonitorTag tag)
        {
            lock (_locker)
            {
                DownloaderMonitor monitor;

                ComicHashCode comicHashCode = new ComicHashCode(episode.Comic);
                _episodeDownloaderCount.TryGetValue(comicHashCode, out monitor);

                // A decrement for a comic never seen still creates its entry instead of being
                // ignored.
                if (monitor == null)
                {
                    monitor = new DownloaderMonitor();
                    _episodeDownloaderCount.Add(comicHashCode, monitor);
                }

                monitor.Decrement(tag);
            }
        }

        public void IncrementImageDownloader(WelreZa.Core.Model.Image image, DownloaderMonitorTag tag)
        {
            lock (_locker)
            {
                DownloaderMonitor monitor;

                // Same find-or-create pattern as the episode counters, keyed by the image's
                // episode.
                EpisodeHashCode episodeHashCode = new EpisodeHashCode(image.Episode);
                _imageDownloaderCount.TryGetValue(episodeHashCode, out monitor);

                if (monitor == null)
                {
                    monitor = new DownloaderMonitor();
                    _imageDownloaderCount.Add(episodeHashCode, monitor);
                }

                monitor.Increment(tag);
            }
        }

        public void DecrementImageDownloader(WelreZa.Core.Model.Image image, DownloaderMonitorTag tag)
        {
            lock (_locker)
            {
                DownloaderMonitor monitor;

                EpisodeHashCode episodeHashCode = new EpisodeHashCode(image.Episode);
                _imageDownloaderCount.TryGetValue(episodeHashCode, out monitor);

                if (monitor == null)
                {
                    monitor = new DownloaderMonitor();
                    _imageDownloaderCount.Add(episodeHashCode, monitor);
                }

                monitor.Decrement(tag);
            }
        }

        /// <summary>
        /// Each callback gets (done, started), and a null callback is skipped without computing its
        /// totals. Example: two comics whose episode monitors hold done 1/started 3 and done
        /// 2/started 2 give episodeCounter(3, 5).
        /// </summary>
        public void QueryAllCounter(Action<int, int> comicCounter, Action<int, int> episodeCounter, Action<int, int> imageCounter)
        {
            lock (_locker)
            {
                if (comicCounter != null)
                {
                    int comicDoneCount = _welreZaloaderCount.DoneCount;
                    int comicStartedCount = _welreZaloaderCount.StartedCount;
                    comicCounter(comicDoneCount, comicStartedCount);
                }

                if (episodeCounter != null)
                {
                    int episodeDoneCount = _episodeDownloaderCount.Values.Sum(ed => ed.DoneCount);
                    int episodeStartedCount = _episodeDownloaderCount.Values.Sum(ed => ed.StartedCount);
                    episodeCounter(episodeDoneCount, episodeStartedCount);
                }

                if (imageCounter != null)
                {
                    int imageDoneCount = _imageDownloaderCount.Values.Sum(imd => imd.DoneCount);
                    int imageStartedCount = _imageDownloaderCount.Values.Sum(imd => imd.StartedCount);
                    imageCounter(imageDoneCount, imageStartedCount);
                }
            }
        }

        public void QueryComicCounter(Comic comic, Action<int, int> episodeCounter, Action<int, int> imageCounter)
        {
            lock (_locker)
            {
                // A null comic returns without calling either callback.
                if (comic == null)
                    return;

                ComicHashCode comicHashCode = new ComicHashCode(comic);

                if (episodeCounter != null)
                {
                    if (_episodeDownloaderCount.ContainsKey(comicHashCode))
                    {
                        DownloaderMonitor episodeMonitor = _episodeDownloaderCount[comicHashCode];
                        int episodeDoneCount = episodeMonitor.DoneCount;
                        int episodeStartedCount = episodeMonitor.StartedCount;
                        episodeCounter(episodeDoneCount, episodeStartedCount);
                    }
                    else
                    {
                        // A comic that was never counted reports (0, 0) rather than skipping the
                        // callback.
                        episodeCounter(0, 0);
                    }
                }

                if (imageCounter != null)
                {
                    // Matches every episode monitor whose key belongs to this comic. With no match
                    // both sums are 0.
                    var imageMonitors = _imageDownloaderCount.Where(kv => kv.Key.ComicHashCode.Equals(comicHashCode))
                        .Select(kv => kv.Value);
                    int imageDoneCount = imageMonitors.Sum(imd => imd.DoneCount);
                    int imageStartedCount = imageMonitors.Sum(imd => imd.StartedCount);
                    imageCounter(imageDoneCount, imageStartedCount);
                }
            }
        }

        public void QueryEpisodeCounter(Episode episode, Action<int, int> imageCounter)
        {
            lock (_locker)
            {
                if (episode == null)
                    return;

                // As with comics, a null episode calls nothing, and an episode never counted
                // reports (0, 0).
                EpisodeHashCode episodeHashCode = new EpisodeHashCode(episode);

                if (imageCounter != null)
                {
                    if (_imageDownloaderCount.ContainsKey(episodeHashCode))
                    {
                        DownloaderMonitor imageMonitor = _imageDownloaderCount[episodeHashCode];
                        int imageDoneCount = imageMonitor.DoneCount;
                        int imageStartedCount = imageMonitor.StartedCount;
                        imageCounter(imageDoneCount, imageStartedCount);
                    }
                    else
                    {
                        imageCounter(0, 0);
                    }
                }
            }
        }
        #endregion

        #region 查询下载器信息

        /// <summary>
        /// Must be assigned before the query methods below are used; they read it without a null
        /// check.
        /// </summary>
        internal WelreZaloaderCollection WelreZaloaders;

        /// <summary>
        /// Reports the total speed, then each downloading comic's speed and each downloading
        /// episode's speed; null callbacks are skipped.
        /// </summary>
        public void QueryComicSpeed(Action<double> totalSpeedCallback, Action<Comic, double> comicSpeedCallback, Action<Episode, double> episodeSpeedCallback)
        {
            // ToList takes a snapshot first, then only downloaders in Downloading are kept. The
            // total is the sum of their episode speeds, so paused or stopped comics add nothing.
            var downloaders = WelreZaloaders.ToList().Where(d => d.Properties.Status == DownloadStatus.Downloading).ToList();
            totalSpeedCallback.Call(downloaders.Sum(d => d.DownloadingEpisodeTotalSpeed));
            foreach (var downloader in downloaders)
            {
                comicSpeedCallback.Call(downloader.Comic, downloader.DownloadingEpisodeTotalSpeed);
                // Within each comic, only episodes whose own status is Downloading are reported.
                foreach (var ed in downloader.Branch.Where(ed => ed.Properties.Status == DownloadStatus.Downloading))
                {
                    episodeSpeedCallback.Call(ed.Episode, ed.DownloadingImageTotalSpeed);
                }
            }
        }

        public void QueryComicDoneLog(Comic comic, Action<long, long, int, int, int, int> logAction)
        {
            // The lambda forwards all six values unchanged; a null logAction makes this a no-op.
            if (logAction != null)
                WelreZaloaders.QueryComicDoneLog(comic, (a, b, c, d, e, f) => logAction(a, b, c, d, e, f));
        }

        public void QueryEpisodeDoneLog(Episode episode, Action<long, long, int, int, int> logAction)
        {
            if (logAction != null)
                WelreZaloaders.QueryEpisodeDoneLog(episode, (a, b, c, d, e) => logAction(a, b, c, d, e));
        }

        public IEnumerable<string> GetDownloadingSiteNames()
        {
            // Each site appears once even if several of its comics are downloading. The list is
            // built up front, so later changes to the downloaders do not alter it.
            return GetDownloadingComics().Select(c => c.Site.Name).Distinct().ToList();
        }

        public IEnumerable<Comic> GetDownloadingComics()
        {
            // Unlike QueryComicSpeed, this does not filter by status: every downloader's comic is
            // returned.
            return WelreZaloaders.ToList().Select(d => d.Comic).ToList();
        }

        #endregion
    }    
}
