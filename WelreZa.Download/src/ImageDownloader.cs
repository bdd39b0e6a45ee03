/*
 * Downloads one image of an episode to disk, driven by the start, pause, resume and stop requests
 * routed through DownloadEvents. The constructor hooks the four event actions. Start queues a work
 * item on the parent episode's work group, which checks connectivity, earlier results and the
 * image URL, then fetches into a temp path and moves it to the final path. A static connection
 * counter shared by all instances splits the configured speed cap among concurrent transfers.
 * Failures are retried up to Config.RetryTimes and then recorded as a failed-marker file plus an
 * Error event.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using WelreZa.Configuration;
using WelreZa.Utilities;
using WelreZa.Core.Log;
using WelreZa.Core.Model;
using WelreZa.Core.Thread;
using WelreZa.Download.Exceptions;
using WelreZa.Download.Extension;

namespace WelreZa.Download
{
    public sealed class ImageDownloader : IDownloadable, IDisposable, IDownloadLeaf<ImageDownloader>
    {
        private bool disposed;
        private DownloadEvents _events;
        private DownloadProperties _properties;
        private DownloadLeaf<ImageDownloader> _leaf;

        private Image _image;
        private EpisodeDownloader _parent;

        /// <summary>
        /// Static, so one count covers every ImageDownloader in the process; it is changed only
        /// through Interlocked so concurrent work items can update it.
        /// </summary>
        private static int _connectionCount;

        public static int ConnectionCount
        {
            get { return _connectionCount; }
            internal set { _connectionCount = value; }
        }

        /// <summary>
        /// Borrowed from the parent episode, so the parent must be non-null before Start is called.
        /// </summary>
        internal WorkItemsGroup WorkGroup { get { return _parent.WorkGroup; } }

        public Image Image
        {
            get { return _image; }
        }

        public EpisodeDownloader Parent
        {
            get { return _parent; }
        }

        public DownloadProperties Properties
        {
            get { return _properties; }
        }

        public DownloadEvents Events
        {
            get { return _events; }
        }

        public void DownloadStart()
        {
            _events.Start();
        }

        public void DownloadPause()
        {
            _events.Pause();
        }

        public void DownloadResume()
        {
            _events.Resume();
        }

        public void DownloadStop()
        {
            _events.Stop();
        }

        public ImageDownloader(EpisodeDownloader parent, Image image)
        {
            _parent = parent;
            _image = image;
            _retryTimes = 0;

            _properties = new DownloadProperties(this);
            _events = new DownloadEvents(this);

            _leaf = new DownloadLeaf<ImageDownloader>(this);

            // After this wiring, the public Download* methods only reach the download code through
            // these handlers; DownloadEvents decides when each one runs.
            _events.StartAction = _events_StartAction;
            _events.PauseAction = _events_PauseAction;
            _events.ResumeAction = _events_ResumeAction;
            _events.StopAction = _events_StopAction;
        }

        ~ImageDownloader()
        {
            Dispose(false);
        }

        #region Events Action

        /// <summary>
        /// Resetting the retry count here gives every start or resume the full Config.RetryTimes
        /// budget again.
        /// </summary>
        void _events_StartAction(IDownloadable downloader)
        {
            _retryTimes = 0;
            // The checks below run in order and each early return ends the attempt. An already
            // finished or already present image reports 100 percent and Done without touching the
            // network. Any exception that escapes becomes an Error event instead of leaving the
            // work group.
            WorkGroup.QueueWorkItem(() =>
                                        {
                                            try
                                            {
                                                if (!DownloadHelper.IsInternetConnetionAvailable())
                                                {
                                                    _events.Error(new DownloadImageException(Image, new WebException("Web Connection Failed!")));
                                                    return;
                                                }
                                                if (IsLastDone())
                                                {
                                                    _events.ProgressChanged(new DownloadProgressChangeEventArg(0, 0, 100));
                                                    _events.Done();
                                                    return;
                                                }
                                                if (!IsImageValid())
                                                {
                                                    _events.Error(new DownloadImageException(Image, new InvalidDataException("Image Url Invalid!")));
                                                    return;
                                                }
                                                if (IsFileExits())
                                                {
                                                    _events.ProgressChanged(new DownloadProgressChangeEventArg(0, 0, 100));
                                                    _events.Done();
                                                    return;
                                                }
                                                if (IsAsycnDownload())
                                                {
                                                    DownloadImageAsync();
                                                }
                                                else
                                                {
                                                    DownloadImage();
                                                }
                                            }
                                            catch (Exception e)
                                            {
                                                _events.Error(e);
                                            }
                                        });
        }

        /// <summary>
        /// Pause is the same as stop: the current WebClient is cancelled and disposed, and resume
        /// restarts from the full set of checks.
        /// </summary>
        void _events_PauseAction(IDownloadable downloader)
        {
            _events_StopAction(downloader);
        }

        void _events_ResumeAction(IDownloadable downloader)
        {
            _events_StartAction(downloader);
        }

        void _events_StopAction(IDownloadable downloader)
        {
            StopWebClient();
        }

        #endregion

        #region State query

        /// <summary>
        /// 图片是否已经下载完成
        /// </summary>
        /// <returns></returns>
        private bool IsLastDone()
        {
            // 集数文件夹地址
            var path = Image.Episode.GetPath();
            var fileName = Image.GetFileName();
            var invalidFileName = Image.GetFailedFileName();
            // Done means some file containing the image name exists in the episode folder, no
            // matching .cdl file exists, and no failed-marker file exists. The .cdl test is needed
            // because the first pattern also matches .cdl names.
            if (Directory.GetFiles(path, string.Format("*{0}*", fileName)).Length > 0
                && Directory.GetFiles(path, string.Format("*{0}*.cdl", fileName)).Length == 0
                && Directory.GetFiles(path, string.Format("*{0}*",invalidFileName)).Length == 0)
            {
                return true;
            }
            // When the image is not done, leftover .cdl and failed-marker files are removed so the
            // new attempt starts clean and a later check is not misled by them.
            foreach (var f in Directory.GetFiles(path, string.Format("*{0}*.cdl",fileName)))
            {
                if(File.Exists(f))
                    File.Delete(f);
            }
            foreach (var f in Directory.GetFiles(path, string.Format("*{0}*", invalidFileName)))
            {
                if (File.Exists(f))
                    File.Delete(f);
            }
            return false;
        }

        /// <summary>
        /// 图片是否有效
        /// </summary>
        /// <returns></returns>
        private bool IsImageValid()
        {
            // GetData is called before ImageUrl is read; a null URL afterwards marks the image as
            // failed on disk, which IsLastDone will delete on the next start.
            _image.GetData();
            if (Image.ImageUrl == null)
            {
                Image.CreateFailedFile();
                return false;
            }
            return true;
        }

        /// <summary>
        /// 图片文件是否存在
        /// </summary>
        /// <returns></returns>
        private bool IsFileExits()
        {
            // Besides answering the question, this stores the temp and final paths that
            // DownloadImage and DownloadImageAsync rely on, so it must run before either of them.
            _tempFile = Image.GetTempPath();
            _file = Image.GetPath();
            if (File.Exists(_file))
            {
                return true;
            }
            return false;
        }

        private bool IsAsycnDownload()
        {
            // Returns a constant false, so the start action always takes the synchronous
            // DownloadImage path.
            return false;
        }

        #endregion

        #region Download Operation

        private int _retryTimes;
        private string _tempFile;
        private string _file;
        private WebClient _webClient;

        private void DownloadImage()
        {
            // Status is read again on every call, including each retry, so a stop or pause ends
            // the retry chain.
            if (Properties.Status != DownloadStatus.Downloading)
            {
                return;
            }
            try
            {
                Uri imageUri = _image.ImageUrl;
                Uri pageUri = _image.PageUrl;
                if (_image == null || imageUri == null || pageUri == null)
                {
                    DownloadFailed(new ArgumentNullException("Image null or url or PageUrl is null"));
                    return;
                }
                StopWebClient();
                _webClient = DownloadHelper.GetWebClient(imageUri, pageUri);

                Interlocked.Increment(ref _connectionCount);
                // The speed cap is the configured limit times 1024 divided by the live connection
                // count; with a limit of 200 and 4 connections this is 204800 / 4 = 51200 per
                // transfer. The count was just incremented, so it is at least 1 here.
                long limitSpeed = (Convert.ToInt64(Config.ThreadConnectionSpeedLimit)*1024)/ConnectionCount;

                DownloadHelper.DownloadInLimitSpeed(_webClient, imageUri, _tempFile, limitSpeed,
                                                    (bytesReceived, totalBytesToReceive, percentage) => _events.ProgressChanged(new DownloadProgressChangeEventArg(bytesReceived,totalBytesToReceive,percentage)));
                
                // The final path only appears after the transfer finishes, so IsFileExits never
                // sees a partial download.
                File.Move(_tempFile, _file);
                _events.Done();
                Interlocked.Decrement(ref _connectionCount);
            }
            catch (Exception e)
            {
                // When the failure follows a stop or pause, it is dropped without retrying or
                // raising Error.
                if (Properties.Status != DownloadStatus.Downloading)
                {
                    Interlocked.Decrement(ref _connectionCount);
                    return;
                }
                // With RetryTimes 3, the first failure sees 0 and retries, and the fourth failure
                // sees 3 and fails, giving four attempts in total.
                if (Equals(_retryTimes, Config.RetryTimes))
                {
                    Interlocked.Decrement(ref _connectionCount);
                    DownloadFailed(e);
                }
                else
                {
                    Interlocked.Increment(ref _retryTimes);
                    // The count is released before recursing because the next attempt increments
                    // it again.
                    Interlocked.Decrement(ref _connectionCount);
                    DownloadImage();
                }
            }
        }

        private void DownloadImageAsync()
        {
            if (Properties.Status != DownloadStatus.Downloading)
            {
                return;
            }
            Uri imageUri = _image.ImageUrl;
            Uri pageUri = _image.PageUrl;
            bool isWebClientStart = true; //标记WebClient是否已经启动
            StopWebClient();
            _webClient = DownloadHelper.GetWebClient(imageUri, pageUri);
            _webClient.DownloadProgressChanged += (o, e) =>
            {
                // The connection is counted on the first progress event, not when the request is
                // issued, and the flag keeps it to one increment per WebClient.
                if (isWebClientStart)
                {
                    Interlocked.Increment(ref _connectionCount);
                    isWebClientStart = false;
                }
                _events.ProgressChanged(new DownloadProgressChangeEventArg(e.BytesReceived, e.TotalBytesToReceive, e.ProgressPercentage));
            };
            _webClient.DownloadFileCompleted += (o, e) =>
            {
                // Decrements on every completion, including errors and cancellations.
                Interlocked.Decrement(ref _connectionCount);
                if (e.Error == null)
                {
                    File.Move(_tempFile, _file);
                    _events.Done();
                }
                else
                {
                    // Unlike the synchronous path, this does not check Status first, so a
                    // cancelled transfer reaches the retry logic.
                    if (Equals(_retryTimes, Config.RetryTimes))
                    {
                        DownloadFailed(e.Error);
                    }
                    else
                    {
                        Interlocked.Increment(ref _retryTimes);
                        DownloadImageAsync();
                    }
                }
            };
            _webClient.DownloadFileAsync(imageUri, _tempFile);
        }

        private void DownloadFailed(Exception e)
        {
            try
            {
                // Cleanup errors are only logged, so a missing temp file or a failure to write the
                // marker never hides the original error.
                File.Delete(_tempFile);
                _image.CreateFailedFile();
            }
            catch (Exception exception)
            {
                Logger.LogException("DownloadFailed:",exception);
            }
            finally
            {
                // In finally, so Error is raised whether or not the cleanup succeeded.
                _events.Error(e);
            }
        }

        #endregion

        #region IDisposable Members

        public void Close()
        {
            Dispose();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // Only sets the flag; the WebClient is released by StopWebClient, not here.
            if (!disposed)
            {
                disposed = true;
            }
        }

        private void StopWebClient()
        {
            if (_webClient != null)
            {
                // Cancels any async transfer before disposing, and clearing the field makes
                // repeated calls do nothing.
                _webClient.CancelAsync();
                _webClient.Dispose();
                _webClient = null;
            }
        }

        #endregion

        public DownloadLeaf<ImageDownloader> DownloadLeaf
        {
            get { return _leaf; }
        }
    }
}
