/*
 * Holds three parallel groups of notifications, one per downloader type, each a set of delegate
 * fields that outside code subscribes to. Downloaders inside the assembly call the matching
 * internal raiser, which passes the downloader, and for errors the exception, to every current
 * handler. The delegate fields are the only state; nothing here enforces an order between start,
 * progress, stop and done, so each is raised only when its raiser is called.
 */
using System;

namespace WelreZa.Download
{
    /// <summary>
    /// One instance carries the start, progress, stop, done and error notifications for comic,
    /// episode and image downloaders. Code outside the assembly can only add or remove handlers;
    /// only the internal methods below raise them.
    /// </summary>
    public class WelreZaloadClientEvent
    {
        #region Event

        /// <summary>
        /// Of the three groups, only this one also has a BeforeDone event; the episode and image
        /// groups stop at start, progress, stop, done and error.
        /// </summary>
        public event Action<WelreZaloader> WelreZaloaderBeforeStartEvent;
        public event Action<WelreZaloader> WelreZaloaderProgressChangedEvent;
        public event Action<WelreZaloader> WelreZaloaderAfterStopEvent;
        public event Action<WelreZaloader> WelreZaloaderDoneEvent;
        /// <summary>
        /// BeforeDone and Done are independent fields with separate raisers, so a handler on one
        /// never sees calls to the other, and their relative order depends entirely on the caller.
        /// </summary>
        public event Action<WelreZaloader> WelreZaloaderBeforeDoneEvent;
        /// <summary>
        /// Error events pass the exception along with the downloader that hit it; the other events
        /// carry only the downloader.
        /// </summary>
        public event Action<WelreZaloader, Exception> WelreZaloaderErrorEvent;

        /// <summary>
        /// Each raiser invokes only its own event, so subscribing to an episode event gets nothing
        /// when the matching WelreZaloader or image raiser runs.
        /// </summary>
        public event Action<EpisodeDownloader> EpisodeDownloaderBeforeStartEvent;
        public event Action<EpisodeDownloader> EpisodeDownloaderProgressChangedEvent;
        public event Action<EpisodeDownloader> EpisodeDownloaderAfterStopEvent;
        public event Action<EpisodeDownloader> EpisodeDownloaderDoneEvent;
        public event Action<EpisodeDownloader, Exception> EpisodeDownloaderErrorEvent;

        public event Action<ImageDownloader> ImageDownloaderBeforeStartEvent;
        public event Action<ImageDownloader> ImageDownloaderProgressChangedEvent;
        public event Action<ImageDownloader> ImageDownloaderAfterStopEvent;
        public event Action<ImageDownloader> ImageDownloaderDoneEvent;
        public event Action<ImageDownloader, Exception> ImageDownloaderErrorEvent;

        #endregion

        #region Invoke

        internal void WelreZaloaderBeforeStart(WelreZaloader downloader)
        {
            // An event with no subscribers is null, and invoking it would throw a
            // NullReferenceException. So each raiser checks first and does nothing when nobody
            // listens.
            if (WelreZaloaderBeforeStartEvent != null)
                WelreZaloaderBeforeStartEvent(downloader);
        }
        /// <summary>
        /// Invoking a multicast delegate runs the handlers synchronously on the raising thread in
        /// subscription order; if one throws, the later handlers are skipped and the exception
        /// reaches the downloader that raised it.
        /// </summary>
        internal void WelreZaloaderProgressChanged(WelreZaloader downloader)
        {
            if (WelreZaloaderProgressChangedEvent != null)
                WelreZaloaderProgressChangedEvent(downloader);
        }
        internal void WelreZaloaderAfterStop(WelreZaloader downloader)
        {
            if (WelreZaloaderAfterStopEvent != null)
                WelreZaloaderAfterStopEvent(downloader);
        }
        internal void WelreZaloaderDone(WelreZaloader downloader)
        {
            if (WelreZaloaderDoneEvent != null)
                WelreZaloaderDoneEvent(downloader);
        }
        /// <summary>
        /// Takes the same null-check path as the others, so calling it with no BeforeDone
        /// subscribers is a no-op even when Done has subscribers.
        /// </summary>
        internal void WelreZaloaderBeforeDone(WelreZaloader downloader)
        {
            if (WelreZaloaderBeforeDoneEvent != null)
                WelreZaloaderBeforeDoneEvent(downloader);
        }
        /// <summary>
        /// The exception is handed to subscribers as is; nothing here logs, wraps or rethrows it.
        /// </summary>
        internal void WelreZaloaderError(WelreZaloader downloader, Exception e)
        {
            if (WelreZaloaderErrorEvent != null)
                WelreZaloaderErrorEvent(downloader, e);
        }

        internal void EpisodeDownloaderBeforeStart(EpisodeDownloader downloader)
        {
            if (EpisodeDownloaderBeforeStartEvent != null)
                EpisodeDownloaderBeforeStartEvent(downloader);
        }
        internal void EpisodeDownloaderProgressChanged(EpisodeDownloader downloader)
        {
            if (EpisodeDownloaderProgressChangedEvent != null)
                EpisodeDownloaderProgressChangedEvent(downloader);
        }
        internal void EpisodeDownloaderAfterStop(EpisodeDownloader downloader)
        {
            if (EpisodeDownloaderAfterStopEvent != null)
                EpisodeDownloaderAfterStopEvent(downloader);
        }
        internal void EpisodeDownloaderDone(EpisodeDownloader downloader)
        {
            if (EpisodeDownloaderDoneEvent != null)
                EpisodeDownloaderDoneEvent(downloader);
        }
        /// <summary>
        /// Same pattern as the WelreZaloader error raiser: the exception object reaches each
        /// handler unchanged, and the downloader argument is not checked for null before being
        /// passed on.
        /// </summary>
        internal void EpisodeDownloaderError(EpisodeDownloader downloader, Exception e)
        {
            if (EpisodeDownloaderErrorEvent != null)
                EpisodeDownloaderErrorEvent(downloader, e);
        }

        internal void ImageDownloaderBeforeStart(ImageDownloader downloader)
        {
            if (ImageDownloaderBeforeStartEvent != null)
                ImageDownloaderBeforeStartEvent(downloader);
        }
        internal void ImageDownloaderProgressChanged(ImageDownloader downloader)
        {
            if (ImageDownloaderProgressChangedEvent != null)
                ImageDownloaderProgressChangedEvent(downloader);
        }
        internal void ImageDownloaderAfterStop(ImageDownloader downloader)
        {
            if (ImageDownloaderAfterStopEvent != null)
                ImageDownloaderAfterStopEvent(downloader);
        }
        internal void ImageDownloaderDone(ImageDownloader downloader)
        {
            if (ImageDownloaderDoneEvent != null)
                ImageDownloaderDoneEvent(downloader);
        }
        /// <summary>
        /// Last of the image raisers; like every raiser here it returns nothing, so subscribers
        /// cannot report back to the downloader through the event.
        /// </summary>
        internal void ImageDownloaderError(ImageDownloader downloader, Exception e)
        {
            if (ImageDownloaderErrorEvent != null)
                ImageDownloaderErrorEvent(downloader, e);
        }

        #endregion
    }
}
