/*
 * Turns the download client's events into calls on overridable visit methods, and supplies the
 * indexes the views use for comics and episodes. AcceptDownloadClient stores the client and
 * attaches fifteen downloader handlers plus one network handler; each forwards the downloader with
 * a DownloaderEventType, so a subclass overrides only the visits it cares about. The base image
 * visit records the episode's downloaded count on Done, so overrides that want that count kept
 * must call base.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using WelreZa.Configuration.Property;
using WelreZa.Core.Extension;
using WelreZa.Core.Model;
using WelreZa.Download;
using WelreZa.Download.Extension;

namespace WelreZa.UI.Controller
{
    /// <summary>
    /// Gives the index the views know a comic or an episode by (the comic's UUID, the episode's
    /// place in its comic); Item1 is false when there is none.
    /// </summary>
    public sealed class WelreZaloadMoitorGetter
    {
        /// <summary>
        /// A null comic gives (false, -1); otherwise (true, comic.UUID), for example UUID 42 gives
        /// (true, 42).
        /// </summary>
        public Tuple<bool, int> GetComicIndexInfo(Comic comic)
        {
            return Tuple.Create(comic != null, comic == null ? -1 : comic.UUID);
        }

        public Tuple<bool, int, int> GetEpisodeIndexInfo(Episode episode)
        {
            // The episode and its Comic are dereferenced without checks, so neither may be null;
            // only a negative index marks "none".
            var index = episode.GetIndexInComic();
            return Tuple.Create(index >= 0, episode.Comic.UUID, index);
        }
    }

    /// <summary>
    /// A visitor of the download client: each event of its comic, episode and image downloaders
    /// visits it, and so does the loss of the network.
    /// </summary>
    public abstract class WelreZaloadVisitorBase : IWelreZaloadVisitor
    {
        /// <summary>
        /// Null until AcceptGetter is called.
        /// </summary>
        protected WelreZaloadMoitorGetter Getter { get; private set; }

        /// <summary>
        /// Null until AcceptDownloadClient is called.
        /// </summary>
        protected IWelreZaloadClient Client { get; private set; }

        public void AcceptGetter(WelreZaloadMoitorGetter getter)
        {
            Getter = getter;
        }

        public void AcceptDownloadClient(IWelreZaloadClient client)
        {
            // Each call stores the client and subscribes again, so calling it twice makes every
            // event visit twice.
            Client = client;
            var events = client.Events;
            events.WelreZaloaderBeforeStartEvent += d => VisitWelreZaloader(d, DownloaderEventType.BeforeStart);
            events.WelreZaloaderProgressChangedEvent += d => VisitWelreZaloader(d, DownloaderEventType.ProgressChange);
            events.WelreZaloaderAfterStopEvent += d => VisitWelreZaloader(d, DownloaderEventType.Stop);
            events.WelreZaloaderDoneEvent += d => VisitWelreZaloader(d, DownloaderEventType.Done);
            // The error argument is dropped; visitors only learn that the type is Error.
            events.WelreZaloaderErrorEvent += (d, e) => VisitWelreZaloader(d, DownloaderEventType.Error);
            events.EpisodeDownloaderBeforeStartEvent += d => VisitEpisodeDownloader(d, DownloaderEventType.BeforeStart);
            events.EpisodeDownloaderProgressChangedEvent += d => VisitEpisodeDownloader(d, DownloaderEventType.ProgressChange);
            events.EpisodeDownloaderAfterStopEvent += d => VisitEpisodeDownloader(d, DownloaderEventType.Stop);
            events.EpisodeDownloaderDoneEvent += d => VisitEpisodeDownloader(d, DownloaderEventType.Done);
            events.EpisodeDownloaderErrorEvent += (d, e) => VisitEpisodeDownloader(d, DownloaderEventType.Error);
            events.ImageDownloaderBeforeStartEvent += d => VisitImageDownloader(d, DownloaderEventType.BeforeStart);
            events.ImageDownloaderProgressChangedEvent += d => VisitImageDownloader(d, DownloaderEventType.ProgressChange);
            events.ImageDownloaderAfterStopEvent += d => VisitImageDownloader(d, DownloaderEventType.Stop);
            events.ImageDownloaderDoneEvent += d => VisitImageDownloader(d, DownloaderEventType.Done);
            events.ImageDownloaderErrorEvent += (d, e) => VisitImageDownloader(d, DownloaderEventType.Error);
            // A static, process-wide event whose handler keeps this client; regaining the network
            // raises no visit.
            NetworkChange.NetworkAvailabilityChanged += (s, e) =>
            {
                // The downloading comics are asked for at the moment the loss is reported.
                if (!e.IsAvailable) VisitNetworkDisabled(client.GetDownloadingComics());
            };
        }

        public virtual void VisitWelreZaloader(WelreZaloader downloader, DownloaderEventType type)
        {
        }

        public virtual void VisitEpisodeDownloader(EpisodeDownloader downloader, DownloaderEventType type)
        {
        }

        /// <summary>
        /// Keeps the episode's count of downloaded images before the visitors report it.
        /// </summary>
        public virtual void VisitImageDownloader(ImageDownloader downloader, DownloaderEventType type)
        {
            // The count is copied from the parent downloader's Branch, not counted up here.
            if (type == DownloaderEventType.Done)
                downloader.Image.Episode.SetDownloadedImageCount(downloader.Parent.Branch.DownloadedCount);
        }

        public virtual void VisitNetworkDisabled(IEnumerable<Comic> comics)
        {
        }
    }
}
