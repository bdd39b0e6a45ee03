/*
 * Download task for one comic, holding one EpisodeDownloader per episode. It runs on the shared
 * SystemData thread pool, but its work goes to the work group given at construction. DownloadStart
 * queues the base start on that group, and OnDownloadStart starts each episode downloader in
 * order. Pause stops the group the same way Stop does, and resume starts every episode again
 * instead of continuing from where it stopped.
 */
using System.Collections.Generic;
using WelreZa.Core.Interfaces;
using WelreZa.Core.Model;
using WelreZa.Core.Thread;
using WelreZa.UI.Controllers;
using WelreZa.UI.Extension;
using WelreZa.Utilities;

namespace WelreZa.UI.Download
{
    /// <summary>
    /// 漫画类的下载器。
    /// 用来包含章节下载器
    /// </summary>
    public sealed class WelreZaloader : DownloadTask
    {
        internal override IThreadPool ThreadPool
        {
            get
            {
                return SystemData.ThreadPool;
            }
        }

        /// <summary>
        /// 用于当前漫画下载的工作组
        /// </summary>
        internal override WorkItemsGroup WorkGroup
        {
            get { return _workGroup; }
        }

        /// <summary>
        /// Set only in the constructor; episode and image downloaders reach it through their
        /// parents.
        /// </summary>
        WorkItemsGroup _workGroup;

        /// <summary>
        /// 漫画
        /// </summary>
        public Comic Comic { get; set; }

        /// <summary>
        /// 漫画下载器
        /// </summary>
        /// <param name="comic">漫画</param>
        /// <param name="workgroup">用于当前漫画下载的工作组</param>
        public WelreZaloader(Comic comic, WorkItemsGroup workgroup)
        {
            Comic = comic;
            _workGroup = workgroup;
            SaveFolder = Comic.GetPath();
        }

        /// <summary>
        /// 设置章节
        /// </summary>
        /// <param name="episodes">章节</param>
        public void SetItems(IEnumerable<Episode> episodes)
        {
            // A null sequence keeps the current items; any other sequence, even an empty one,
            // replaces them all.
            if (episodes == null)
            {
                return;
            }
            Clear();
            foreach (var episode in episodes)
            {
                Add(new EpisodeDownloader(episode));
            }
        }

        /// <summary>
        /// 用线程方式开始下载当前漫画
        /// </summary>
        public override void DownloadStart()
        {
            WorkGroup.QueueWorkItem(() => DownloadStartThread());
        }

        void DownloadStartThread()
        {
            base.DownloadStart();
        }

        protected override void OnDownloadStart()
        {
            if (ItemCount == 0)
            {
                return;
            }

            // The loop casts each item to EpisodeDownloader, which is the type SetItems adds.
            foreach (EpisodeDownloader d in Items)
            {
                Debug.Line("Episode: {0}", d.Episode.Name);
                d.DownloadStart();
            }
        }

        protected override void OnDownloadPause()
        {
            OnDownloadStop();
        }

        protected override void OnDownloadResume()
        {
            OnDownloadStart();
        }

        protected override void OnDownloadStop()
        {
            // Stops the whole group, including work queued by child downloaders that share it.
            WorkGroup.Stop();
        }
    }
}
