/*
 * Downloads one image into its episode's folder as a work item on the parent's work group.
 * DownloadStart queues the base class start, and OnDownloadStart holds the transfer: it skips
 * finished or already saved images, marks images without a URL as failed, downloads to a temporary
 * path and moves the file into place. Failures are retried by calling OnDownloadStart again, up to
 * Config.RetryTimes, and ReTryTimes carries that count between calls. Pause, resume and stop do
 * nothing at this level.
 */
using System.IO;
using WelreZa.Core.Model;
using WelreZa.Core.Thread;
using WelreZa.Core.Interfaces;
using WelreZa.Utilities;
using WelreZa.UI.Configuration;
using WelreZa.UI.Extension;

namespace WelreZa.UI.Download
{
    /// <summary>
    /// 图像下载器
    /// </summary>
    public sealed class ImageDownloader : DownloadItem
    {
        #region

        /// <summary>
        /// Counts retries so far; set to zero only by ResetRetry, and a successful download does
        /// not reset it.
        /// </summary>
        int ReTryTimes { get; set; }

        #endregion

        /// <summary>
        /// 图像的信息
        /// </summary>
        public Image Image { get; set; }

        /// <summary>
        /// ThreadPool and WorkGroup both come from Parent, so Parent must be set before starting.
        /// </summary>
        internal override IThreadPool ThreadPool
        {
            get
            {
                return Parent.ThreadPool;
            }
        }

        internal override WorkItemsGroup WorkGroup
        {
            get
            {
                return Parent.WorkGroup;
            }
        }

        /// <summary>
        /// 图像下载器
        /// </summary>
        /// <param name="image"></param>
        public ImageDownloader(Image image)
        {
            Image = image;
            ResetRetry();
        }

        /// <summary>
        /// 设置一下重试次数到0。
        /// 重试将通过自动调用其他方法重试的情况下有用。
        /// </summary>
        public void ResetRetry()
        {
            ReTryTimes = 0;
        }

        /// <summary>
        /// 查看是否下载完全。
        /// </summary>
        /// <returns></returns>
        protected bool IsDone()
        {
            // Episode.GetPath creates the episode folder if it is missing. The image counts as
            // done when a file containing its name exists, none of those ends in .cdl, and no
            // failure marker file exists.
            string epname = Image.Episode.GetPath();
            string fn = Image.GetFileName();
            string ffn = Image.GetFailedFileName();

            if (Directory.GetFiles(epname, "*" + fn + "*").Length > 0
                && (Directory.GetFiles(epname, "*" + fn + "*.cdl").Length==0)
                && Directory.GetFiles(epname, "*" + ffn + "*").Length == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 用线程方式开始下载
        /// </summary>
        public override void DownloadStart()
        {            
            // Returns at once; the actual work runs later on the group's thread.
            WorkGroup.QueueWorkItem(() => DownloadStartThread());
        }

        void DownloadStartThread()
        {
            base.DownloadStart();
        }

        protected override void OnDownloadStart()
        {
            // 原来遇到一个问题，有些图片暂时无法用工具读取，
            // 经检查当前已经完成的图片，发现已经下载完毕。
            // 加上这代码暂时解决
            if (IsDone())
            {
                Debug.Line("{0} already Done!", Image.GetFileName());
                return;
            }

            // 先检查一下有没有Image的资料
            Image.GetData();

            Debug.Line("{1:D03} Downloading Image: {0}", Image.GetFileName(), WorkGroup.Concurrency);

            // With no URL the image is marked failed and the method returns without throwing.
            if (Image.ImageUrl == null)
            {
                Image.CreateFailedFile();
                return;
            }

            //文件路径
            string tempFileName = Image.GetTempPath();

            string fileName = Image.GetPath();

            if (File.Exists(fileName) == true)
            {
                //已经有文件了.
                return;
            }

            try
            {
                // The per-thread speed limit is passed unless ConnectionSpeedLimitNotCheck is set.
                if (Config.ConnectionSpeedLimitNotCheck == false)
                {
                    DownloadHelper.Download(Image.ImageUrl, tempFileName,
                        Image.PageUrl, Config.ThreadConnectionSpeedLimit);
                }
                else
                {
                    DownloadHelper.Download(Image.ImageUrl, tempFileName,
                       Image.PageUrl);
                }
                // The final file appears only after a whole download, so a partial file stays
                // under the temporary name.
                File.Move(tempFileName, fileName);
                // Clears the marker left by an earlier failed attempt.
                Image.RemoveFailedFile();
            }
            catch
            {
                // With RetryTimes = 3, failures at counts 0, 1 and 2 each raise the count and run
                // the whole method again, including IsDone and GetData. The fourth failure, at
                // count 3, deletes the temporary file, marks the image failed and rethrows. That
                // rethrow leaves each enclosing catch block, so it is not retried again.
                if (ReTryTimes >= Config.RetryTimes)
                {
                    // 如果文件已经存在，删除之。
                    File.Delete(tempFileName);
                    Image.CreateFailedFile();
                    throw;
                }
                else
                {
                    ReTryTimes += 1;
                    OnDownloadStart();
                }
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
    }
}
