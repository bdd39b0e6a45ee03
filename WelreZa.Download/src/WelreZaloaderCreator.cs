/*
 * Builds or reuses the downloader for a comic and wires its events so every level of the download
 * reaches the client. GetWelreZaloader first offers the episodes to a downloader already
 * registered for the comic. Only when there is none, or it refuses them, does it create and
 * register a new one. The wiring cascades: new episode downloaders of a comic downloader get
 * bound, then their new image downloaders. Each handler forwards to the client's Events and
 * detaches on stop, done or error; comic downloaders also leave the client's registry then.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelreZa.Core;
using WelreZa.Core.Model;
using WelreZa.Core.Thread;

namespace WelreZa.Download
{
    /// <summary>
    /// 漫画下载器工厂
    /// 单一职责：
    /// 根据上下文，自动生成所需IWelreZaloader<see cref="IWelreZaloader"/>
    /// </summary>
    internal sealed class WelreZaloaderCreator
    {
        /// <summary>
        /// Gives both the registry of active comic downloaders and the Events sink that every
        /// handler below forwards to.
        /// </summary>
        private readonly IWelreZaloadClient _client;

        /// <summary>
        /// Singleton pool shared by every creator; each new comic downloader gets its own
        /// work-items group from it.
        /// </summary>
        private readonly ThreadPool _threadPool = MultiThreadPool.Instance;

        /// <summary>
        /// 漫画下载器工厂
        /// 单一职责：
        /// 根据上下文，自动生成所需IWelreZaloader<see cref="IWelreZaloader"/>
        /// </summary>
        internal WelreZaloaderCreator(IWelreZaloadClient client)
        {
            _client = client;
        }

        /// <summary>
        /// 获取下载对应漫画以xx章节开始 的下载器
        /// </summary>
        /// <param name="comic">漫画</param>
        /// <param name="episodes">章节集</param>
        internal WelreZaloader GetWelreZaloader(Comic comic, IEnumerable<Episode> episodes)
        {
            // Set when no existing downloader for this comic can take the episodes.
            bool needCreateDownloader = false;

            WelreZaloader downloader;
            // Looks for a downloader already registered for this comic; the outcome is judged by
            // the null check below, not by the return value.
            _client.WelreZaloaders.TryGetWelreZaloader(comic, out downloader);
            if (downloader != null)
            {
                // If the existing downloader refuses the episodes, a new downloader for the same
                // comic is created below instead of reusing it.
                if (!downloader.TryAddEpisodes(episodes))
                {
                    needCreateDownloader = true;
                }
            }
            else
            {
                needCreateDownloader = true;
            }

            if (needCreateDownloader)
            {
                // ToList copies the episodes, so later changes to the caller's sequence do not
                // reach the downloader; the sequence may already have been enumerated once by
                // TryAddEpisodes.
                downloader = new WelreZaloader(comic,
                    episodes.ToList(),
                    _threadPool.CreateWorkItemsGroup(5));
                // Events are bound before the downloader enters the registry, so it is already
                // wired by the time other code can find it there.
                BindWelreZaloaderEvents(downloader);
                _client.WelreZaloaders.AddWelreZaloader(downloader);
            }
            // Returns either the existing downloader that accepted the episodes or the newly
            // created one, so the result is not null.
            return downloader;
        }

        #region WelreZaloader （eventhander）

        /// <summary>
        /// Raised when the comic downloader's Branch gains an episode downloader; this extends the
        /// event wiring one level down.
        /// </summary>
        void welreZaloader_EpisodeDownloaderAdded(EpisodeDownloader episodeDownloader)
        {
            BindEpisodeDownloaderEvents(episodeDownloader);
        }

        void welreZaloader_BeforeStart(IDownloadable item)
        {
            // Like every handler here, a sender of an unexpected type is ignored instead of
            // raising an error.
            var downloader = item as WelreZaloader;
            if (downloader == null)
                return;
            _client.Events.WelreZaloaderBeforeStart(downloader);
        }

        void welreZaloader_ProgressChanged(IDownloadable item)
        {
            var downloader = item as WelreZaloader;
            if (downloader == null)
                return;
            _client.Events.WelreZaloaderProgressChanged(downloader);
        }

        void welreZaloader_AfterStop(IDownloadable item)
        {
            var downloader = item as WelreZaloader;
            if (downloader == null)
                return;
            //先通知客户端，然后客户端可以向ImageDownloaderCreated 中post新的images
            try
            {
                // The finally block removes and unbinds the downloader even if a client handler
                // throws; that exception still propagates afterwards.
                _client.Events.WelreZaloaderAfterStop(downloader);
            }
            finally
            {
                _client.WelreZaloaders.RemoveWelreZaloader(downloader);
                UnBindWelreZaloaderEvents(downloader);
            }
        }

        void welreZaloader_Done(IDownloadable item)
        {
            var downloader = item as WelreZaloader;
            if (downloader == null)
                return;

            // As in AfterStop, removal from the registry and unbinding run in finally, whatever
            // the client handler does.
            try
            {
                _client.Events.WelreZaloaderDone(downloader);
            }
            finally
            {
                _client.Events.WelreZaloaderBeforeDone(downloader);
                _client.WelreZaloaders.RemoveWelreZaloader(downloader);
                UnBindWelreZaloaderEvents(downloader);
            }
        }

        void welreZaloader_Error(IDownloadable item, Exception err)
        {
            var downloader = item as WelreZaloader;
            if (downloader == null)
                return;
            // On error the client is told first; the comic downloader is then dropped from the
            // registry and unbound even if that call throws.
            try
            {
                _client.Events.WelreZaloaderError(downloader, err);
            }
            finally
            {
                _client.WelreZaloaders.RemoveWelreZaloader(downloader);
                UnBindWelreZaloaderEvents(downloader);
            }
        }

        #endregion


        #region EpisodeDownloader （eventhander）

        /// <summary>
        /// Raised when an episode downloader's Branch gains an image downloader; this extends the
        /// wiring to the image level.
        /// </summary>
        void episodeDownloader_ImageDownloaderAdded(ImageDownloader imageDownloader)
        {
            BindImageDownloaderEvents(imageDownloader);
        }

        void episodeDownloader_BeforeStart(IDownloadable item)
        {
            var downloader = item as EpisodeDownloader;
            if (downloader == null)
                return;
            _client.Events.EpisodeDownloaderBeforeStart(downloader);
        }

        void episodeDownloader_ProgressChange(IDownloadable item)
        {
            var downloader = item as EpisodeDownloader;
            if (downloader == null)
                return;
            _client.Events.EpisodeDownloaderProgressChanged(downloader);
        }


        void episodeDownloader_AfterStop(IDownloadable item)
        {
            var downloader = item as EpisodeDownloader;
            if (downloader == null)
                return;
            // The client is notified first, then the handlers are detached so this episode
            // downloader sends nothing more; the unbind here runs only after the client call
            // returns.
            _client.Events.EpisodeDownloaderAfterStop(downloader);

            UnBindEpisodeDownloaderEvents(downloader);
        }

        void episodeDownloader_Done(IDownloadable item)
        {
            var downloader = item as EpisodeDownloader;
            if (downloader == null)
                return;
            _client.Events.EpisodeDownloaderDone(downloader);

            UnBindEpisodeDownloaderEvents(downloader);
        }

        void episodeDownloader_Error(IDownloadable item, Exception err)
        {
            var downloader = item as EpisodeDownloader;
            if (downloader == null)
                return;
            _client.Events.EpisodeDownloaderError(downloader, err);

            UnBindEpisodeDownloaderEvents(downloader);
        }

        #endregion


        #region ImageDownloader （eventhander）


        void imageDownloader_BeforeStart(IDownloadable item)
        {
            var downloader = item as ImageDownloader;
            if (downloader == null)
                return;
            _client.Events.ImageDownloaderBeforeStart(downloader);
        }

        private void ImageDownloader_ProgressChange(IDownloadable item)
        {
            var downloader = item as ImageDownloader;
            if (downloader == null)
                return;
            // Progress is forwarded on every change, so the client handler runs as often as the
            // image downloader raises the event.
            _client.Events.ImageDownloaderProgressChanged(downloader);
        }


        void imageDownloader_AfterStop(IDownloadable item)
        {
            var downloader = item as ImageDownloader;
            if (downloader == null)
                return;
            // Same order as the episode level: notify the client, then detach so no further image
            // events reach it.
            _client.Events.ImageDownloaderAfterStop(downloader);

            UnBindImageDownloaderEvents(downloader);
        }

        void imageDownloader_Done(IDownloadable item)
        {
            var downloader = item as ImageDownloader;
            if (downloader == null)
                return;
            _client.Events.ImageDownloaderDone(downloader);

            UnBindImageDownloaderEvents(downloader);
        }

        void imageDownloader_Error(IDownloadable item, Exception err)
        {
            var downloader = item as ImageDownloader;
            if (downloader == null)
                return;
            _client.Events.ImageDownloaderError(downloader, err);

            UnBindImageDownloaderEvents(downloader);
        }

        #endregion

        #region ImageDownloder 事件绑定

        #region 私有函数
        /// <summary>
        /// 绑定ImageDownloader 事件
        /// </summary>
        private void BindImageDownloaderEvents(ImageDownloader imageDownloader)
        {
            // The five lifecycle subscriptions here are matched one for one in
            // UnBindImageDownloaderEvents; keep the two lists in step so a finished image
            // downloader keeps no reference back to this creator.
            imageDownloader.Events.BeforeStartEvent += imageDownloader_BeforeStart;
            imageDownloader.Events.ProgressChangedEvent += ImageDownloader_ProgressChange;
            imageDownloader.Events.AfterStopEvent += imageDownloader_AfterStop;
            imageDownloader.Events.DoneEvent += imageDownloader_Done;
            imageDownloader.Events.ErrorEvent += imageDownloader_Error;
        }

        /// <summary>
        /// 解除绑定ImageDownloader 事件
        /// </summary>
        private void UnBindImageDownloaderEvents(ImageDownloader imageDownloader)
        {
            imageDownloader.Events.BeforeStartEvent -= imageDownloader_BeforeStart;
            imageDownloader.Events.ProgressChangedEvent -= ImageDownloader_ProgressChange;
            imageDownloader.Events.AfterStopEvent -= imageDownloader_AfterStop;
            imageDownloader.Events.DoneEvent -= imageDownloader_Done;
            imageDownloader.Events.ErrorEvent -= imageDownloader_Error;
        }
        #endregion
        #endregion


        #region EpisodeDownloder 事件绑定

        #region 私有函数

        /// <summary>
        /// 绑定EpisodeDownloader 事件
        /// </summary>
        private void BindEpisodeDownloaderEvents(EpisodeDownloader episodeDownloader)
        {
            // Besides the five lifecycle events, the Branch subscription is what gets image
            // downloaders that are added later wired up.
            episodeDownloader.Events.BeforeStartEvent += episodeDownloader_BeforeStart;
            episodeDownloader.Events.ProgressChangedEvent += episodeDownloader_ProgressChange;
            episodeDownloader.Events.AfterStopEvent += episodeDownloader_AfterStop;
            episodeDownloader.Events.DoneEvent += episodeDownloader_Done;
            episodeDownloader.Events.ErrorEvent += episodeDownloader_Error;
            episodeDownloader.Branch.ItemAddedEvent += episodeDownloader_ImageDownloaderAdded;
        }

        /// <summary>
        /// 解除绑定EpisodeDownloader 事件
        /// </summary>
        private void UnBindEpisodeDownloaderEvents(EpisodeDownloader episodeDownloader)
        {
            // Removes the same six subscriptions made in BindEpisodeDownloaderEvents, including
            // the Branch one, so no more image downloaders get wired from this episode.
            episodeDownloader.Events.BeforeStartEvent -= episodeDownloader_BeforeStart;
            episodeDownloader.Events.ProgressChangedEvent -= episodeDownloader_ProgressChange;
            episodeDownloader.Events.AfterStopEvent -= episodeDownloader_AfterStop;
            episodeDownloader.Events.DoneEvent -= episodeDownloader_Done;
            episodeDownloader.Events.ErrorEvent -= episodeDownloader_Error;
            episodeDownloader.Branch.ItemAddedEvent -= episodeDownloader_ImageDownloaderAdded;
        }
        #endregion
        #endregion


        #region WelreZaloader 事件绑定

        #region 私有函数

        /// <summary>
        /// 绑定WelreZaloader 事件
        /// </summary>
        private void BindWelreZaloaderEvents(WelreZaloader downloader)
        {
            // Every subscription here has a matching removal in UnBindWelreZaloaderEvents; any
            // event added to one method must be added to the other, or the creator stays reachable
            // from finished downloaders.
            downloader.Branch.ItemAddedEvent += welreZaloader_EpisodeDownloaderAdded;
            downloader.Events.BeforeStartEvent += welreZaloader_BeforeStart;
            downloader.Events.ProgressChangedEvent += welreZaloader_ProgressChanged;
            downloader.Events.AfterStopEvent += welreZaloader_AfterStop;
            downloader.Events.DoneEvent += welreZaloader_Done;
            downloader.Events.ErrorEvent += welreZaloader_Error;

        }

        /// <summary>
        /// 解除绑定WelreZaloader 事件
        /// </summary>
        private void UnBindWelreZaloaderEvents(WelreZaloader downloader)
        {
            // Called from the AfterStop, Done and Error handlers. Afterwards the creator receives
            // neither lifecycle events nor new episode downloaders from this comic downloader.
            downloader.Branch.ItemAddedEvent -= welreZaloader_EpisodeDownloaderAdded;
            downloader.Events.BeforeStartEvent -= welreZaloader_BeforeStart;
            downloader.Events.ProgressChangedEvent -= welreZaloader_ProgressChanged;
            downloader.Events.AfterStopEvent -= welreZaloader_AfterStop;
            downloader.Events.DoneEvent -= welreZaloader_Done;
            downloader.Events.ErrorEvent -= welreZaloader_Error;
        }
        #endregion
        #endregion


    }
}
