/*
 * Wraps a downloader and, when constructed, fills its "Pre" event slots with handlers that keep
 * the downloader's Properties up to date: status, start and end times, byte counts and total
 * paused seconds. The pause handler sets the shared fields _pauseTime and _isPause. The resume,
 * stop, error and done handlers then call UpdatePauseTime to add the time spent paused. Each
 * handler ignores its argument d and writes through the stored _downloader instead.
 */
using System;

namespace WelreZa.Download
{
    public class DownloadLeaf<TDownloader> where TDownloader : IDownloadable 
    {
        private TDownloader _downloader;
        /// <summary>
        /// When the last pause finished; it only matters while _isPause is true.
        /// </summary>
        private DateTime _pauseTime;
        private bool _isPause;

        public DownloadLeaf(TDownloader downloader)
        {
            _downloader = downloader;
            _isPause = false;
            // Each assignment replaces any Pre action already set on the downloader's Events.
            BindPreActions();
        }

        #region event

        private void BindPreActions()
        {
            _downloader.Events.PreBeforeStartAction = (d) =>
            {
                _downloader.Properties.Status = DownloadStatus.Downloading;
                _downloader.Properties.StartTime = DateTime.Now;
            };
            _downloader.Events.PreBeforePauseAction = (d) =>
            {
                _downloader.Properties.Status = DownloadStatus.Pausing;
            };
            _downloader.Events.PreAfterPauseAction = (d) =>
            {
                _downloader.Properties.Status = DownloadStatus.Paused;
                // The pause is timed from when it completes, not from when it was requested.
                _pauseTime = DateTime.Now;
                _isPause = true;
            };
            _downloader.Events.PreAfterResumeAction = d =>
            {
                _downloader.Properties.Status = DownloadStatus.Downloading;
                UpdatePauseTime();
            };
            _downloader.Events.PreBeforeStopAction = (d) =>
            {
                _downloader.Properties.Status = DownloadStatus.Stopping;
            };
            _downloader.Events.PreAfterStopAction = (d) =>
            {
                _downloader.Properties.Status = DownloadStatus.Stopped;
                _downloader.Properties.EndTime = DateTime.Now;
                // A stop, error or done that arrives while paused still counts the paused span.
                UpdatePauseTime();
            };
            _downloader.Events.PreErrorAction = (d) =>
            {
                _downloader.Properties.Status = DownloadStatus.Error;
                _downloader.Properties.EndTime = DateTime.Now;
                UpdatePauseTime();
            };
            _downloader.Events.PreDoneAction = (d) =>
            {
                _downloader.Properties.Status = DownloadStatus.Downloaded;
                _downloader.Properties.EndTime = DateTime.Now;
                UpdatePauseTime();
            };
            _downloader.Events.PreProgressChangeAction = (d, arg) =>
            {
                _downloader.Properties.BytesRecived = arg.BytesRecived;
                _downloader.Properties.TotalBytesToRecive = arg.TotalBytesToRecive;
                _downloader.Properties.ProgressPercentage = arg.ProgressPercentage;
            };
        }

        /// <summary>
        /// Whole seconds only, e.g. a pause from 10:00:00 to 10:00:07.9 adds 7. Clearing the flag
        /// keeps a later stop from counting the same pause twice.
        /// </summary>
        private void UpdatePauseTime()
        {
            if (_isPause)
            {
                var second = (int)(DateTime.Now - _pauseTime).TotalSeconds;
                _downloader.Properties.PauseSecond += second;
                _isPause = false;
            }
        }

        #endregion
    }
}
