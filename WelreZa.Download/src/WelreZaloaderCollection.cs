/*
 * Keeps at most one downloader per comic in a dictionary keyed by Comic. Status, log and speed
 * queries go from that downloader through its Branch of episode downloaders down to image
 * downloaders. Every dictionary read or write locks the dictionary itself, and the query methods
 * fetch the downloader through TryGetWelreZaloader before walking Branch. Removing a stored
 * downloader and Clear both close what they drop. A null callback, or a missing downloader,
 * episode or image, makes a query return without calling back.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using WelreZa.Core.Model;
using WelreZa.Download.Extension;
using WelreZa.Core.Thread;

namespace WelreZa.Download
{
    /// <summary>
    /// Represents a class: download colletion.
    /// </summary>
    public class WelreZaloaderCollection
    {
        /// <summary>
        /// The dictionary also serves as the lock object, and its keys use Comic's own equality.
        /// </summary>
        private Dictionary<Comic, WelreZaloader> _welreZaloaders;

        internal WelreZaloaderCollection()
        {
            _welreZaloaders = new Dictionary<Comic, WelreZaloader>();
        }

        #region Collection operators

        /// <summary>
        /// The answer can change as soon as the lock is released, for example after a later Add or
        /// Remove.
        /// </summary>
        internal bool IsWelreZaloaderExist(Comic comic)
        {
            lock (_welreZaloaders)
            {
                return _welreZaloaders.ContainsKey(comic);
            }
        }

        /// <summary>
        /// Leaves downloader null when the comic has no entry, and each query below checks for
        /// that.
        /// </summary>
        internal void TryGetWelreZaloader(Comic comic, out WelreZaloader downloader)
        {
            lock (_welreZaloaders)
            {
                _welreZaloaders.TryGetValue(comic, out downloader);
            }
        }

        /// <summary>
        /// Removes a downloader from collection.
        /// </summary>
        internal void RemoveWelreZaloader(WelreZaloader downloader)
        {
            lock (_welreZaloaders)
            {
                // ContainsValue scans every entry. A downloader that isn't stored is neither
                // removed nor closed, and removal goes by downloader.Comic, the same key
                // AddWelreZaloader uses.
                if (_welreZaloaders.ContainsValue(downloader))
                {
                    _welreZaloaders.Remove(downloader.Comic);
                    // A removed downloader is never started again (a resume builds a new one).
                    downloader.Close();
                }
            }
        }

        /// <summary>
        /// Adds a new downloader into collect.
        /// </summary>
        internal void AddWelreZaloader(WelreZaloader downloader)
        {
            lock (_welreZaloaders)
            {
                // A second downloader for the same comic overwrites the first, and the replaced
                // one is not closed here.
                if (!_welreZaloaders.ContainsKey(downloader.Comic))
                {
                    _welreZaloaders.Add(downloader.Comic, downloader);
                }
                else
                {
                    _welreZaloaders[downloader.Comic] = downloader;
                }
            }
        }

        #endregion

        #region Query status

        internal void QueryWelreZaloaderStatus(Comic comic, Action<DownloadStatus> statusCallback)
        {
            if (statusCallback == null) return;

            WelreZaloader downloader;
            // Like the collection operators, this read goes through the locked getter.
            TryGetWelreZaloader(comic, out downloader);
            if (downloader != null)
            {
                statusCallback(downloader.Properties.Status);
            }
        }

        internal void QueryEpisodeDownloaderStatus(Episode episode, Action<DownloadStatus> statusCallback)
        {
            if (statusCallback == null) return;

            WelreZaloader welreZaloader;
            TryGetWelreZaloader(episode.Comic, out welreZaloader);

            if (welreZaloader != null)
            {
                // Matches with ==, and FirstOrDefault gives null when no episode downloader
                // matches, so no callback is made.
                EpisodeDownloader episodeDownloader = welreZaloader.Branch.FirstOrDefault(ed => ed.Episode == episode);

                if (episodeDownloader != null)
                {
                    statusCallback(episodeDownloader.Properties.Status);
                }
            }
        }

        internal void QueryImageDownloaderStatus(Image image, Action<DownloadStatus> statusCallback)
        {
            if (statusCallback == null) return;

            WelreZaloader welreZaloader;
            TryGetWelreZaloader(image.Episode.Comic, out welreZaloader);

            if (welreZaloader != null)
            {
                EpisodeDownloader episodeDownloader = welreZaloader.Branch.FirstOrDefault(ed => ed.Episode == image.Episode);

                if (episodeDownloader != null)
                {
                    // The image is matched the same way inside the episode downloader's own
                    // Branch.
                    ImageDownloader imageDownloader = episodeDownloader.Branch.FirstOrDefault(imd => imd.Image == image);

                    if (imageDownloader != null)
                    {
                        statusCallback(imageDownloader.Properties.Status);
                    }
                }
            }
        }

        #endregion

        #region Query log

        /// <summary>
        /// Passes, in order: start time in whole seconds, elapsed seconds, done episode count,
        /// episode speed, done image count and bytes received.
        /// </summary>
        internal void QueryComicDoneLog(Comic comic, WelreZa.Core.Thread.Delegates.Action<Int64, Int64, Int32, Int32, Int32, Int32> logAction)
        {
            if (logAction == null) return;

            WelreZaloader downloader;
            TryGetWelreZaloader(comic, out downloader);

            if (downloader != null)
            {
                // Ticks are 100 ns units, so dividing by TicksPerSecond (10,000,000) gives whole
                // seconds since DateTime's zero point.
                var doneTime = downloader.Properties.StartTime.Ticks / TimeSpan.TicksPerSecond;
                // Integer division truncates: a run of 905,000,000 ticks (90.5 s) logs 90.
                var totalTime = (downloader.Properties.EndTime.Ticks - downloader.Properties.StartTime.Ticks) / TimeSpan.TicksPerSecond;
                var doneEpisode = downloader.DoneEpisodeCount;
                // Convert.ToInt32 throws OverflowException when the value lies outside Int32's
                // range.
                var avgSpeed = Convert.ToInt32(downloader.DownloadingEpisodeTotalSpeed);
                var doneImage = downloader.DoneImageCount;
                // A total above Int32.MaxValue (2,147,483,647 bytes) makes this conversion throw.
                var allSize = Convert.ToInt32(downloader.Properties.BytesRecived);

                logAction(doneTime, totalTime, doneEpisode, avgSpeed, doneImage, allSize);
            }
        }

        internal void QueryEpisodeDoneLog(Episode episode, WelreZa.Core.Thread.Delegates.Action<Int64, Int64, Int32, Int32, Int32> logAction)
        {
            if (logAction == null) return;

            WelreZaloader welreZaloader;
            TryGetWelreZaloader(episode.Comic, out welreZaloader);

            if (welreZaloader != null)
            {
                var episodeDownloader = welreZaloader.Branch.FirstOrDefault(ed => ed.Episode == episode);
                if (episodeDownloader != null)
                {
                    var doneTime = episodeDownloader.Properties.StartTime.Ticks / TimeSpan.TicksPerSecond;
                    var totalTime = (episodeDownloader.Properties.EndTime.Ticks - episodeDownloader.Properties.StartTime.Ticks) / TimeSpan.TicksPerSecond;
                    var avgSpeed = Convert.ToInt32(episodeDownloader.DownloadingImageTotalSpeed);
                    // Counts every image downloader in Branch, whatever its status.
                    var doneImage = episodeDownloader.Branch.Count();
                    // Sums bytes received over the episode's image downloaders before narrowing to
                    // Int32, which throws above Int32.MaxValue.
                    var allSize = Convert.ToInt32(episodeDownloader.Branch.Sum(imd => imd.Properties.BytesRecived));

                    logAction(doneTime, totalTime, avgSpeed, doneImage, allSize);
                }
            }
        }

        #endregion

        #region Query features

        internal void Clear()
        {
            // Every downloader is closed before the entries are dropped; this runs under the
            // lock.
            lock (_welreZaloaders)
            {
                // Calls waiting on the lock, such as Add or Remove, go ahead only after every
                // Close call has returned.
                foreach (var downloader in _welreZaloaders.Values)
                {
                    downloader.Close();
                }
                _welreZaloaders.Clear();
            }
        }

        /// <summary>
        /// Returns a new list copied under the lock, so callers can enumerate it while the
        /// collection changes, though the downloaders in it are shared.
        /// </summary>
        internal List<WelreZaloader> ToList()
        {
            lock (_welreZaloaders)
            {
                return _welreZaloaders.Values.ToList();
            }
        }

        /// <summary>
        /// Sums DownloadingEpisodeTotalSpeed over downloaders whose status is Downloading, and an
        /// empty match gives 0. For example, two downloading at 100 and 50 plus one in another
        /// status give 150.
        /// </summary>
        internal double Speed()
        {
            lock (_welreZaloaders)
            {
                return _welreZaloaders.Where(cd => cd.Value.Properties.Status == DownloadStatus.Downloading)
                    .Sum(d => d.Value.DownloadingEpisodeTotalSpeed);
            }
        }

        #endregion

    }
}
