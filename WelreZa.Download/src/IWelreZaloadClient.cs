/*
 * A disposable client that starts, pauses, resumes and stops downloads for a comic and a set of
 * its episodes. It returns results through callbacks rather than return values. Alongside events,
 * a downloader collection and a monitor, it offers counter, status, speed and done-log queries.
 */
using System;
using System.Collections.Generic;
using WelreZa.Core.Model;

namespace WelreZa.Download
{
    public interface IWelreZaloadClient: IDisposable
    {
        WelreZaloadClientEvent Events { get; }

        WelreZaloaderCollection WelreZaloaders { get; }

        WelreZaloadClientMonitor Monitor { get; }

        #region Operate Downloader

        void Start(Comic comic, IEnumerable<Episode> episodes);

        void Pause(Comic comic, IEnumerable<Episode> episodes);

        void Resume(Comic comic, IEnumerable<Episode> episodes);

        void Stop(Comic comic, IEnumerable<Episode> episodes);

        
        #endregion
        
        #region Query Downloader Info

        /// <summary>
        /// Each level's counts come back as a pair of ints through that level's own callback.
        /// </summary>
        void QueryAllCounter(Action<int, int> comicCounter, Action<int, int> episodeCounter, Action<int, int> imageCounter);

        void QueryComicCounter(Comic comic, Action<int, int> episodeCounter, Action<int, int> imageCounter);

        void QueryEpisodeCounter(Episode episode, Action<int, int> imageCounter); 


        void QueryWelreZaloaderStatus(Comic comic, Action<DownloadStatus> statusCallback);
        void QueryEpisodeDownloaderStatus(Episode episode, Action<DownloadStatus> statusCallback);
        void QueryImageDownloaderStatus(Image image, Action<DownloadStatus> statusCallback);


        void QuerySpeed(int second, Action<double> action);

        /// <summary>
        /// The comic log callback takes two longs and four ints, while the episode one takes one
        /// int fewer.
        /// </summary>
        void QueryComicDoneLog(Comic comic, WelreZa.Core.Thread.Delegates.Action<long, long, int, int, int, int> logAction);
        void QueryEpisodeDoneLog(Episode episode, WelreZa.Core.Thread.Delegates.Action<long, long, int, int, int> logAction);
        #endregion
    }
}
