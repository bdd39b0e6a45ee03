/*
 * Turns download-client callbacks and comic-controller actions into view events keyed by comic
 * index. Each Visit override runs the base visit first. It then maps the comic to its index with
 * Getter.GetComicIndexInfo and drops comics whose Item1 is false. The observer hooks act only
 * after an action: one comic gets its status re-read and sent by index, and a batch from the
 * dustbin gets one list event. No Before hook does anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelreZa.Configuration.Property;
using WelreZa.Core.Extension;
using WelreZa.Core.Model;
using WelreZa.Download;
using WelreZa.Utilities;

namespace WelreZa.UI.Controller
{
    /// <summary>
    /// Tells the views how whole comics fare: their status, idleness, progress and the end of their
    /// downloads, from the download client and from what the comic controller does to them.
    /// </summary>
    public sealed class ComicVisitor : WelreZaloadVisitorBase, IComicControllerObserver
    {
        public event Action<int, bool> ComicIdleChange;
        public event Action<int, double> WelreZaloadPercentChange;
        public event Action<int, string> ComicEpisodeProgressChange;
        public event Action<int, string> ComicImageProgressChange;
        /// <summary>
        /// (comic index, episodes in the download), site name, comic name, episodes done, images done.
        /// </summary>
        public event Action<Tuple<int, int>, string, string, int, int> WelreZaloadDone;
        public event Action<int, string, string> ComicStatusChange;
        public event Action<List<ComicBehaviorStatus>> ComicsStatusChange;

        /// <summary>
        /// Whole-comic downloader events send status, idleness and, on Done, the summary of the
        /// finished download.
        /// </summary>
        public override void VisitWelreZaloader(WelreZaloader downloader, DownloaderEventType type)
        {
            base.VisitWelreZaloader(downloader, type);

            var comic = downloader.Comic;
            var indexInfo = Getter.GetComicIndexInfo(comic);
            // Progress ticks of the whole download are ignored here; only its state changes go on.
            if (!indexInfo.Item1 || type == DownloaderEventType.ProgressChange)
            {
                return;
            }

            OnComicStatusChange(comic);
            // The flag is false only for BeforeStart, so a starting download reports the comic
            // busy and every later state reports it idle.
            ComicIdleChange.Call(indexInfo.Item2, type != DownloaderEventType.BeforeStart);
            if (type == DownloaderEventType.Done)
            {
                // The tuple pairs the comic index with the download's item count, so a view can
                // compare it with the episode count done.
                WelreZaloadDone.Call(Tuple.Create(indexInfo.Item2, downloader.Branch.ItemCount), comic.Site.Name, comic.Name.Name,
                    downloader.DoneEpisodeCount, downloader.DoneImageCount);
            }
        }

        /// <summary>
        /// Every episode event except a progress tick re-reads the owning comic's status.
        /// </summary>
        public override void VisitEpisodeDownloader(EpisodeDownloader downloader, DownloaderEventType type)
        {
            base.VisitEpisodeDownloader(downloader, type);

            if (type != DownloaderEventType.ProgressChange)
            {
                OnComicStatusChange(downloader.Episode.Comic);
            }
        }

        /// <summary>
        /// Only a finished image updates the percent and the episode and image progress texts.
        /// </summary>
        public override void VisitImageDownloader(ImageDownloader downloader, DownloaderEventType type)
        {
            base.VisitImageDownloader(downloader, type);

            var comic = downloader.Image.Episode.Comic;
            var indexInfo = Getter.GetComicIndexInfo(comic);
            if (!indexInfo.Item1 || type != DownloaderEventType.Done)
            {
                return;
            }

            // The share of the images of the download's episodes that are on disk.
            var episodes = downloader.Parent.Parent.Episodes.ToList();
            // Example: episodes holding 40 images in all with 10 on disk give 25.0. A total of 0
            // gives 0 instead of dividing by zero, which would yield NaN.
            var total = episodes.Sum(e => e.GetTotalImageCount());
            WelreZaloadPercentChange.Call(indexInfo.Item2, total == 0 ? 0 : episodes.Sum(e => e.GetDownloadedImageCount()) * 100.0 / total);
            ComicEpisodeProgressChange.Call(indexInfo.Item2, comic.GetEpisodeProgress());
            ComicImageProgressChange.Call(indexInfo.Item2, comic.GetImageProgress());
        }

        /// <summary>
        /// Re-reads the comic's status and sends its download and task parts as strings; comics
        /// without an index are skipped.
        /// </summary>
        private void OnComicStatusChange(Comic comic)
        {
            var indexInfo = Getter.GetComicIndexInfo(comic);
            if (!indexInfo.Item1)
            {
                return;
            }

            var status = comic.GetBehaviorStatusWithRefresh();
            ComicStatusChange.Call(indexInfo.Item2, status.DownloadStatus.ToString(), status.TaskStatus.ToString());
        }

        /// <summary>
        /// Used for dustbin batches: one event carries the refreshed statuses of all the comics,
        /// with no index lookup.
        /// </summary>
        private void OnComicsStatusChange(IEnumerable<Comic> comics)
        {
            ComicsStatusChange.Call(comics.GetBehaviorStatusesWithRefresh().ToList());
        }

        #region IComicControllerObserver

        public void OnBeforeCancelComic(Comic comic)
        {
        }

        public void OnAfterCancelComic(Comic comic)
        {
            OnComicStatusChange(comic);
        }

        public void OnBeforeDownloadComic(Comic comic)
        {
        }

        public void OnAfterDownloadComic(Comic comic)
        {
            OnComicStatusChange(comic);
        }

        public void OnBeforePauseComic(Comic comic)
        {
        }

        public void OnAfterPauseComic(Comic comic)
        {
            OnComicStatusChange(comic);
        }

        public void OnBeforeMoveComicToDustbin(Comic comic)
        {
        }

        public void OnAfterMoveComicToDustbin(Comic comic)
        {
            OnComicStatusChange(comic);
        }

        public void OnBeforeDeleteComicsFromDustbin(IEnumerable<Comic> comics)
        {
        }

        public void OnAfterDeleteComicsFromDustbin(IEnumerable<Comic> comics)
        {
            OnComicsStatusChange(comics);
        }

        public void OnBeforeRestoreComicsFromDustbin(IEnumerable<Comic> comics)
        {
        }

        public void OnAfterRestoreComicsFromDustbin(IEnumerable<Comic> comics)
        {
            OnComicsStatusChange(comics);
        }

        #endregion
    }
}
