/*
 * Downloads one episode as a set of image downloads. DownloadStart queues the base-class start
 * onto the shared WorkGroup of Download.Task, so it runs off the caller's thread. OnDownloadStart
 * loads the episode data, adds one ImageDownloader per image and then starts each item. The pause,
 * resume and stop hooks do nothing here.
 */
using WelreZa.Core.Interfaces;
using WelreZa.UI.Extension;
using WelreZa.Core.Model;
using WelreZa.Utilities;
using System;
using System.Linq;
using WelreZa.Core.Thread;
using WelreZa.Core.Thread.Delegates;

namespace WelreZa.UI.Download
{
    public sealed class EpisodeDownloader : DownloadMultiItem
    {
        public Episode Episode { get; set; }

        /// <summary>
        /// 线程池（DownloadTask的ThreadPool）
        /// </summary>
        internal override IThreadPool ThreadPool
        {
            // Every EpisodeDownloader shares Download.Task's pool and work group rather than
            // owning its own.
            get { return UI.Download.Task.ThreadPool; }
        }

        /// <summary>
        /// 线程池组（DownloadTask的WorkGroup）
        /// </summary>
        internal override WorkItemsGroup WorkGroup
        {
            get { return UI.Download.Task.WorkGroup; }
        }

        public EpisodeDownloader(Episode episode)
        {
            this.Episode = episode;
        }

        public override void DownloadStart()
        {
            WorkGroup.QueueWorkItem(() =>
            {
                DownloadStart_Old();
            });
        }
        protected override void OnDownloadStart()
        {
            // GetData runs before Episode.Images is read in the loop below.
            Episode.GetData();
            
            Clear();
            // 添加漫画章节图片到下载列表
            foreach (var image in Episode.Images)
            {
                // Argument 1, the episode name, fills the parentheses, and argument 0, the image
                // index, ends the line.
                Debug.Line("Add Image to Episode({1}): {0}", image.Index, Episode.Name);
                this.Add(new ImageDownloader(image));
            }

            // 开始下载漫画章节的图片
            foreach (var item in this.Items)
            {
                Debug.Line("Start Download({1}) Image: {0}", item.Status, Episode.Name);
                // Starting only after every image has been added means the item list is complete
                // before any download begins.
                item.DownloadStart();
            }
        }
        protected override void OnDownloadPause()
        {
        }
        protected override void OnDownloadResume()
        {
        }
        protected override void OnDownloadStop()
        {
        }

        private void DownloadStart_Old()
        {
            // Runs the base DownloadStart. Calling this.DownloadStart here would only queue
            // another work item.
            base.DownloadStart();
        }
    }
}
