/*
 * Coordinates comic downloads through one shared client. Start builds a WelreZaloader for a comic
 * and its episodes, and Stop, Pause and Resume find that loader again by comic. The client
 * subscribes to each loader's events. As the loader adds episode downloaders, and those add image
 * downloaders, it subscribes to theirs too, so start, progress, stop, done and error notifications
 * from all three levels pass through here. Each handler updates the shared monitor counters and
 * re-raises the notification on Events. Comic-level stop, done and error also remove the loader
 * from the collection, which lets that comic be started again.
 */
namespace WelreZa.Download
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using WelreZa.Configuration.Enum;
    using WelreZa.Configuration.Property;
    using WelreZa.Core.Model;
    using WelreZa.Core.Thread;
    using WelreZa.Utilities;

    /// <summary>
    /// Process-wide singleton that owns one WelreZaloader per comic, relays the comic, episode
    /// and image events to Events and counts them in the monitor.
    /// </summary>
    public sealed class WelreZaloadClient : IWelreZaloadClient, IDisposable
    {
        /// <summary>
        /// Set once by Dispose(bool) so that repeated Dispose or Close calls, or a later finalizer
        /// run, do nothing more.
        /// </summary>
        private bool disposed = false;

        private WelreZaloadClientEvent _events;
        private WelreZaloaderCollection _welreZaloaders;
        private WelreZaloadClientMonitor _monitor;
        /// <summary>
        /// DateTime.MinValue marks that QuerySpeed has not been called yet; QuerySpeed's first call
        /// only records the time.
        /// </summary>
        private DateTime _lastSpeedMonitTime = DateTime.MinValue;

        /// <summary>
        /// Passed to CreateWorkItemsGroup for every loader that Start creates, so all comics get
        /// the same group setting.
        /// </summary>
        private const int DEFAULT_PROCESS_INTER = 5;
        private static readonly int _connectionLimit = 512;

        /// <summary>
        /// Static field initializers run before the static constructor body, but nothing reaches
        /// Instance until type initialization has finished, so the connection limit is already set
        /// when callers use it.
        /// </summary>
        public static WelreZaloadClient Instance = new WelreZaloadClient();

        static WelreZaloadClient()
        {
            // Raises the .NET default cap on concurrent connections per host, which affects every
            // ServicePoint the process creates afterwards, not only this client's.
            System.Net.ServicePointManager.DefaultConnectionLimit = _connectionLimit;
        }

        private WelreZaloadClient()
        {
            _welreZaloaders = new WelreZaloaderCollection();
            _monitor = new WelreZaloadClientMonitor();
            _events = new WelreZaloadClientEvent();
            // The monitor is handed the same collection instance the client mutates, so its
            // counters and the client's Start/remove calls see one shared set of loaders.
            _monitor.WelreZaloaders = _welreZaloaders;
        }

        ~WelreZaloadClient()
        {
            // Passes false so the finalizer path skips clearing the collection and only marks the
            // client disposed.
            this.Dispose(false);
        }

        public WelreZaloadClientEvent Events
        {
            get { return _events; }
        }

        public WelreZaloaderCollection WelreZaloaders
        {
            get { return _welreZaloaders; }
        }

        public WelreZaloadClientMonitor Monitor
        {
            get { return _monitor; }
        }

        /// <summary>
        /// Throws ArgumentException when validation fails and a plain Exception when the comic
        /// already has a registered loader, so Resume right after Pause fails until the earlier
        /// loader's AfterStop handler has removed it.
        /// </summary>
        public void Start(Comic comic, IEnumerable<Episode> episodes)
        {
            if (!this.IsValid(comic, episodes))
            {
                throw new ArgumentException(string.Format("Not all episodes belong to comic:{0}", comic.Name));
            }

            if (_welreZaloaders.IsWelreZaloaderExist(comic))
            {
                throw new Exception(string.Format("Comic:{0}正在下载中！", comic.Name));
            }

            // The episodes are copied with ToList so the loader keeps a fixed list even if the
            // caller's sequence changes later; the work-item group comes from the pool field
            // initialized before the constructor ran.
            var welreZaloader = new WelreZaloader(comic, episodes.ToList(), _threadPool.CreateWorkItemsGroup(DEFAULT_PROCESS_INTER));
            // All handlers are attached before the loader is registered and started, so the
            // BeforeStart raised by DownloadStart is not missed. ItemAddedEvent is the hook that
            // wires each new episode downloader, which in turn wires its image downloaders.
            welreZaloader.Branch.ItemAddedEvent += welreZaloader_EpisodeDownloaderAdded;
            welreZaloader.Events.BeforeStartEvent += this.welreZaloader_BeforeStart;
            welreZaloader.Events.ProgressChangedEvent += this.welreZaloader_ProgressChanged;
            welreZaloader.Events.AfterStopEvent += this.welreZaloader_AfterStop;
            welreZaloader.Events.DoneEvent += this.welreZaloader_Done;
            welreZaloader.Events.ErrorEvent += this.welreZaloader_Error;

            _welreZaloaders.AddWelreZaloader(welreZaloader);
            welreZaloader.DownloadStart();
        }

        /// <summary>
        /// Pausing is the same as stopping: the loader is stopped and, once AfterStop fires,
        /// removed, so no paused state is kept here.
        /// </summary>
        public void Pause(Comic comic, IEnumerable<Episode> episodes)
        {
            this.Stop(comic, episodes);
        }

        /// <summary>
        /// Resuming builds a brand-new loader through Start rather than reusing the stopped one.
        /// </summary>
        public void Resume(Comic comic, IEnumerable<Episode> episodes)
        {
            this.Start(comic, episodes);
        }

        public void Stop(Comic comic, IEnumerable<Episode> episodes)
        {
            if (!this.IsValid(comic, episodes))
            {
                throw new ArgumentException(string.Format("Not all episodes belong to comic:{0}", comic.Name));
            }

            WelreZaloader welreZaloader;
            // A comic with no registered loader is ignored silently, so stopping twice or stopping
            // a finished comic does not throw.
            _welreZaloaders.TryGetWelreZaloader(comic, out welreZaloader);
            if (welreZaloader == null)
            {
                return;
            }

            welreZaloader.DownloadStop();
        }

        public void QueryAllCounter(Action<int, int> comicCounter, Action<int, int> episodeCounter, Action<int, int> imageCounter)
        {
            _monitor.QueryAllCounter(comicCounter, episodeCounter, imageCounter);
        }

        public void QueryComicCounter(Comic comic, Action<int, int> episodeCounter, Action<int, int> imageCounter)
        {
            _monitor.QueryComicCounter(comic, episodeCounter, imageCounter);
        }

        public void QueryEpisodeCounter(Episode episode, Action<int, int> imageCounter)
        {
            _monitor.QueryEpisodeCounter(episode, imageCounter);
        }

        public void QueryWelreZaloaderStatus(Comic comic, Action<DownloadStatus> statusCallback)
        {
            _welreZaloaders.QueryWelreZaloaderStatus(comic, statusCallback);
        }

        public void QueryEpisodeDownloaderStatus(Episode episode, Action<DownloadStatus> statusCallback)
        {
            _welreZaloaders.QueryEpisodeDownloaderStatus(episode, statusCallback);
        }

        public void QueryImageDownloaderStatus(Core.Model.Image image, Action<DownloadStatus> statusCallback)
        {
            _welreZaloaders.QueryImageDownloaderStatus(image, statusCallback);
        }

        /// <summary>
        /// Throttles speed reports. The first call only stamps the time. Later calls invoke action
        /// with the collection's current speed when more than `second` seconds have passed since
        /// the last stamp, then restamp; calls inside that window do nothing.
        /// </summary>
        public void QuerySpeed(int second, Action<double> action)
        {
            if (action == null)
            {
                return;
            }

            if (_lastSpeedMonitTime == DateTime.MinValue)
            {
                _lastSpeedMonitTime = DateTime.Now;
                return;
            }

            // Ticks are 100-nanosecond units, so second * 1000 * 10000 converts seconds to ticks:
            // second = 2 gives 20,000,000 ticks, and a call 2.5 s after the last stamp (25,000,000
            // ticks) reports.
            if (DateTime.Now.Ticks - _lastSpeedMonitTime.Ticks > second * 1000 * 10000)
            {
                if (action != null)
                {
                    action(_welreZaloaders.Speed());
                }

                // The stamp moves only when a report was made, so a steady stream of calls reports
                // about once per interval.
                _lastSpeedMonitTime = DateTime.Now;
            }
        }

        public void QueryComicDoneLog(Comic comic, Core.Thread.Delegates.Action<long, long, int, int, int, int> logAction)
        {
            _welreZaloaders.QueryComicDoneLog(comic, logAction);
        }

        public void QueryEpisodeDoneLog(Episode episode, Core.Thread.Delegates.Action<long, long, int, int, int> logAction)
        {
            _welreZaloaders.QueryEpisodeDoneLog(episode, logAction);
        }

        public void Close()
        {
            this.Dispose();
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            // Only an explicit Dispose clears the loader collection; the finalizer path leaves
            // managed objects alone.
            if (disposing)
            {
                _welreZaloaders.Clear();
            }

            this.disposed = true;
        }

        /// <summary>
        /// Returns false for a null comic, a null or empty episode list, or any episode whose Comic
        /// is not this very instance. The check uses reference equality, so an equal but separate
        /// Comic object fails.
        /// </summary>
        private bool IsValid(Comic comic, IEnumerable<Episode> episodes)
        {
            if (comic == null || episodes == null || episodes.Count() == 0)
            {
                Console.WriteLine("False");
                return false;
            }

            if (episodes.Any(episode => !Object.ReferenceEquals(episode.Comic, comic)))
            {
                return false;
            }

            return true;
        }

        #region 事件

        #region Comic下载器事件
        /// <summary>
        /// Runs each time a comic loader adds an episode downloader, hooking that downloader's
        /// events and its own ItemAddedEvent so that image downloaders get wired in turn.
        /// </summary>
        private void welreZaloader_EpisodeDownloaderAdded(EpisodeDownloader episodeDownloader)
        {
            episodeDownloader.Events.BeforeStartEvent += this.episodeDownloader_BeforeStart;
            episodeDownloader.Events.ProgressChangedEvent += this.episodeDownloader_ProgressChange;
            episodeDownloader.Events.AfterStopEvent += this.episodeDownloader_AfterStop;
            episodeDownloader.Events.DoneEvent += this.episodeDownloader_Done;
            episodeDownloader.Events.ErrorEvent += this.episodeDownloader_Error;
            episodeDownloader.Branch.ItemAddedEvent += episodeDownloader_ImageDownloaderAdded;
        }

        /// <summary>
        /// Counts a start, marks the comic Downloading and then notifies subscribers; items that
        /// are not a WelreZaloader are ignored.
        /// </summary>
        private void welreZaloader_BeforeStart(IDownloadable item)
        {
            var welreZaloader = item as WelreZaloader;
            if (welreZaloader == null)
            {
                return;
            }

            _monitor.IncrementWelreZaloader(DownloaderMonitorTag.Started);
            welreZaloader.Comic.SetDownloadStatus(Configuration.Enum.DownloadStatus.Downloading);
            _events.WelreZaloaderBeforeStart(welreZaloader);
        }

        private void welreZaloader_ProgressChanged(IDownloadable item)
        {
            var welreZaloader = item as WelreZaloader;
            if (welreZaloader == null)
            {
                return;
            }

            _events.WelreZaloaderProgressChanged(welreZaloader);
        }

        private void welreZaloader_AfterStop(IDownloadable item)
        {
            var welreZaloader = item as WelreZaloader;
            _monitor.IncrementWelreZaloader(DownloaderMonitorTag.Stopped);
            if (welreZaloader == null)
            {
                return;
            }

            // The finally block ensures the loader leaves the collection even if setting the
            // status or a subscriber throws, which keeps the comic free for a later Start or
            // Resume.
            try
            {
                welreZaloader.Comic.SetDownloadStatus(Configuration.Enum.DownloadStatus.Stopped);
                _events.WelreZaloaderAfterStop(welreZaloader);
            }
            finally
            {
                _welreZaloaders.RemoveWelreZaloader(welreZaloader);
            }
        }

        /// <summary>
        /// Marks the comic Done and raises WelreZaloaderDone. In the finally block it then raises
        /// WelreZaloaderBeforeDone and removes the loader, so WelreZaloaderBeforeDone fires after
        /// WelreZaloaderDone even if a Done subscriber throws.
        /// </summary>
        private void welreZaloader_Done(IDownloadable item)
        {
            var welreZaloader = item as WelreZaloader;
            if (welreZaloader == null)
            {
                return;
            }

            _monitor.IncrementWelreZaloader(DownloaderMonitorTag.Done);
            try
            {
                welreZaloader.Comic.SetDownloadStatus(Configuration.Enum.DownloadStatus.Done);
                _events.WelreZaloaderDone(welreZaloader);
            }
            finally
            {
                _events.WelreZaloaderBeforeDone(welreZaloader);
                _welreZaloaders.RemoveWelreZaloader(welreZaloader);
            }
        }

        /// <summary>
        /// Counts the error and forwards the exception without changing the comic's download
        /// status, then removes the loader in finally so the comic can be started again.
        /// </summary>
        private void welreZaloader_Error(IDownloadable item, Exception err)
        {
            var welreZaloader = item as WelreZaloader;
            if (welreZaloader == null)
            {
                return;
            }

            _monitor.IncrementWelreZaloader(DownloaderMonitorTag.Error);
            try
            {
                _events.WelreZaloaderError(welreZaloader, err);
            }
            finally
            {
                _welreZaloaders.RemoveWelreZaloader(welreZaloader);
            }
        }

        #endregion

        #region Episode下载器事件
        /// <summary>
        /// Wires every handler of one image downloader. Unlike the comic-level handlers, the
        /// episode and image handlers below never remove anything; they only count and forward.
        /// </summary>
        private void episodeDownloader_ImageDownloaderAdded(ImageDownloader imageDownloader)
        {
            imageDownloader.Events.BeforeStartEvent += this.imageDownloader_BeforeStart;
            imageDownloader.Events.ProgressChangedEvent += this.ImageDownloader_ProgressChange;
            imageDownloader.Events.AfterStopEvent += this.imageDownloader_AfterStop;
            imageDownloader.Events.DoneEvent += this.imageDownloader_Done;
            imageDownloader.Events.ErrorEvent += this.imageDownloader_Error;
        }

        private void episodeDownloader_BeforeStart(IDownloadable item)
        {
            var episodeDownloader = item as EpisodeDownloader;
            if (episodeDownloader == null)
            {
                return;
            }

            // Episode counters are keyed by the Episode object, so later per-episode and per-comic
            // counter queries can group them.
            _monitor.IncrementEpisodeDownloader(episodeDownloader.Episode, DownloaderMonitorTag.Started);
            _events.EpisodeDownloaderBeforeStart(episodeDownloader);
        }

        private void episodeDownloader_ProgressChange(IDownloadable item)
        {
            var episodeDownloader = item as EpisodeDownloader;
            if (episodeDownloader == null)
            {
                return;
            }

            _events.EpisodeDownloaderProgressChanged(episodeDownloader);
        }

        private void episodeDownloader_AfterStop(IDownloadable item)
        {
            var episodeDownloader = item as EpisodeDownloader;
            if (episodeDownloader == null)
            {
                return;
            }

            _monitor.IncrementEpisodeDownloader(episodeDownloader.Episode, DownloaderMonitorTag.Stopped);
            _events.EpisodeDownloaderAfterStop(episodeDownloader);
        }

        private void episodeDownloader_Done(IDownloadable item)
        {
            var episodeDownloader = item as EpisodeDownloader;
            if (episodeDownloader == null)
            {
                return;
            }

            _monitor.IncrementEpisodeDownloader(episodeDownloader.Episode, DownloaderMonitorTag.Done);
            _events.EpisodeDownloaderDone(episodeDownloader);
        }

        private void episodeDownloader_Error(IDownloadable item, Exception err)
        {
            var episodeDownloader = item as EpisodeDownloader;
            if (episodeDownloader == null)
            {
                return;
            }

            _monitor.IncrementEpisodeDownloader(episodeDownloader.Episode, DownloaderMonitorTag.Error);
            _events.EpisodeDownloaderError(episodeDownloader, err);
        }
        #endregion

        #region Image下载器事件
        /// <summary>
        /// Image handlers mirror the episode ones: each counts under the downloader's Image and
        /// forwards the event; progress is forwarded without counting.
        /// </summary>
        private void imageDownloader_BeforeStart(IDownloadable item)
        {
            var imageDownloader = item as ImageDownloader;
            if (imageDownloader == null)
            {
                return;
            }

            _monitor.IncrementImageDownloader(imageDownloader.Image, DownloaderMonitorTag.Started);
            _events.ImageDownloaderBeforeStart(imageDownloader);
        }

        private void ImageDownloader_ProgressChange(IDownloadable item)
        {
            var imageDownloader = item as ImageDownloader;
            if (imageDownloader == null)
            {
                return;
            }

            _events.ImageDownloaderProgressChanged(imageDownloader);
        }

        private void imageDownloader_AfterStop(IDownloadable item)
        {
            var imageDownloader = item as ImageDownloader;
            if (imageDownloader == null)
            {
                return;
            }

            _monitor.IncrementImageDownloader(imageDownloader.Image, DownloaderMonitorTag.Stopped);
            _events.ImageDownloaderAfterStop(imageDownloader);
        }

        private void imageDownloader_Done(IDownloadable item)
        {
            var imageDownloader = item as ImageDownloader;
            if (imageDownloader == null)
            {
                return;
            }

            _monitor.IncrementImageDownloader(imageDownloader.Image, DownloaderMonitorTag.Done);
            _events.ImageDownloaderDone(imageDownloader);
        }

        private void imageDownloader_Error(IDownloadable item, Exception err)
        {
            var imageDownloader = item as ImageDownloader;
            if (imageDownloader == null)
            {
                return;
            }

            _monitor.IncrementImageDownloader(imageDownloader.Image, DownloaderMonitorTag.Error);
            _events.ImageDownloaderError(imageDownloader, err);
        }
        #endregion

        #endregion

        /// <summary>
        /// An instance field initializer, so it is assigned before the private constructor body
        /// runs and is ready when Start first calls CreateWorkItemsGroup.
        /// </summary>
        private ThreadPool _threadPool = MultiThreadPool.Instance;
    }
}
