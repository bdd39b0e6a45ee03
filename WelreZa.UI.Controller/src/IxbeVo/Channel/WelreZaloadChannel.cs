/*
 * Implements the IWelreZaChannel contract that the comic reader calls into. Most calls look up a
 * comic or episode by index and hand the work to the comic and episode controllers, the site
 * manager or HostApplication. The class keeps no state of its own: both controller properties read
 * through SystemData.ComicManager on every access. FetchComicReadInfo is the only call that
 * blocks, holding the caller's thread until the comic's data has been filled.
 */
using WelreZa.Configuration.Enum;
using WelreZa.Configuration.Property;
using WelreZa.Core.Extension;
using WelreZa.Core.Kernel;
using WelreZa.Core.Thread;
using WelreZa.UI;
using WelreZa.UI.Controller;
using WelreZa.UI.Kernel;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Windows.Forms;

namespace IxbeVo.Channel
{
    public sealed class WelreZaloadChannel : IWelreZaChannel
    {
        private ComicController ComicController
        {
            get { return SystemData.ComicManager.ComicController; }
        }

        private EpisodeController EpisodeController
        {
            get { return SystemData.ComicManager.EpisodeController; }
        }

        /// <summary>
        /// 获取漫画阅读信息
        /// </summary>
        public ComicReadInfo FetchComicReadInfo(int comicIndex)
        {
            var comic = SiteManager.Instance.GetComicByIndex(comicIndex);
            // An index the site manager can't resolve yields null rather than an empty
            // ComicReadInfo, so callers must check for it.
            if (comic == null)
                return null;

            // The read position is taken before FillData runs, and its episode and image IDs
            // become CurrentEpisodeIndex and CurrentImageIndex.
            ComicReadProperty readProperty = comic.GetReadProperty();
            var waitor = new AutoResetEvent(false);
            // The first callback always returns false, and the other two both set the event, so
            // whichever of them runs releases the waiting thread.
            comic.FillData(c => false, 
                c => waitor.Set(),
                c => waitor.Set());
            // WaitOne has no timeout, so the method returns only after one of those callbacks has
            // signalled; the episodes read next are those present after the fill.
            waitor.WaitOne();

            // Each episode becomes an EpisodeReadInfo whose last flag is true only for
            // DownloadStatus.Completed, so HalfCompleted or Download count as false.
            var readInfo = new ComicReadInfo
                               {
                                   ComicName = comic.Name,
                                   CurrentEpisodeIndex = readProperty.EpisodeID,
                                   CurrentImageIndex = readProperty.ImageID,
                                   EpisodeInfos = comic.Episodes.Select(e => new EpisodeReadInfo(e.GetIndexInComic(),
                                                                                                 e.GetTotalImageCount(),
                                                                                                 e.GetPath(),
                                                                                                 e.GetDownloadStatus() ==
                                                                                                 DownloadStatus.Completed)
                                       ).ToList()
                               };
            return readInfo;
        }

        /// <summary>
        /// 通知阅读器启动完毕
        /// </summary>
        public void NotifyComicReaderStarted()
        {

        }

        /// <summary>
        /// 下载章节
        /// </summary>
        public void DownloadEpisode(int comicIndex, int episodeIndex)
        {
            var episode = EpisodeController.GetEpisode(comicIndex, episodeIndex);
            var status = episode.GetDownloadStatus();
            // A download is requested only when the status is none of Completed, HalfCompleted or
            // Download, so calling this for a finished or running episode changes nothing.
            if (status.IsNot(DownloadStatus.Completed, DownloadStatus.HalfCompleted, DownloadStatus.Download))
            {
                EpisodeController.DownloadEpisode(comicIndex, episodeIndex);
            }
        }

        /// <summary>
        /// 发送阅读信息
        /// </summary>
        public void SendComicReadInfo(int comicIndex, int episodeIndex, int imageIndex)
        {
            SystemData.ComicManager.ComicController.SetComicReadProperty(comicIndex, episodeIndex, imageIndex, false);
        }

        /// <summary>
        /// 获取漫画评分
        /// </summary>
        public string GetComicScore(int comicIndex)
        {
            return SystemData.ComicManager.ComicController.SynGetComicScore(comicIndex);
        }

        /// <summary>
        /// 获取漫画评分星数
        /// </summary>
        public int GetComicScoreStarCount(int comicIndex)
        {
            // Unlike GetComicScore, which passes the index straight to the comic controller, an
            // unknown index here gives 0 stars.
            var comic = SystemData.SiteManager.GetComicByIndex(comicIndex);
            if (comic == null)
                return 0;

            return comic.GetScore();
        }

        public void SendComicScoreStarCount(int comicIndex, int count)
        {
            ComicManager.Instance.ComicController.OnComicReaderScoreChange(comicIndex, count);
        }

        /// <summary>
        /// 吸附阅读器
        /// </summary>
        public void DockReader(System.IntPtr reader)
        {
            HostApplication.DockReader(reader);
        }

        /// <summary>
        /// 显示主界面
        /// </summary>
        public void Show()
        {
            // The ShowMainWnd delegate that LuaHostApplication.ShowMainWnd binds to a Lua function
            // is run through HostApplication.Invoke, the same route QueueWorkItem uses for
            // pool-thread work.
            HostApplication.Invoke(() =>
            {
                HostApplication.ShowMainWnd();
            });
        }
    }
}
