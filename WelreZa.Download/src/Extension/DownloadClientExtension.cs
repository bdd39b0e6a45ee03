using System;
using System.Collections.Generic;
using WelreZa.Core.Model;

namespace WelreZa.Download.Extension
{
    /// <summary>
    /// IWelreZaloadClient扩展
    /// </summary>
    public static class DownloadClientExtension
    {
        #region WelreZaoder
        #region method
        /// <summary>
        /// 查询非下载完成的漫画 下载日志
        /// </summary>
        /// <param name="client">被扩展的下载器</param>
        /// <param name="totalSpeedCallback">下载速度回调函数(总下载速度，所有章节总计)</param>
        /// <param name="comicSpeedCallback">下载速度回调函数（指定漫画的下载速度，</param>
        /// <param name="episodeSpeedCallback">漫画章节的下载速度，所有漫指定章节章节总计</param>
        public static void QueryComicSpeed(this IWelreZaloadClient client,
                Action<double> totalSpeedCallback,
                Action<Comic, double> comicSpeedCallback,
                Action<Episode, double> episodeSpeedCallback)
        {
            // Speeds are delivered through the callbacks at three levels: the overall total, each
            // comic and each episode.
            client.Monitor.QueryComicSpeed(totalSpeedCallback, comicSpeedCallback, episodeSpeedCallback);

        }

        /// <summary>
        /// 查看指定漫画 已完成的下载量日志
        /// 注意：只有指定漫画 还没下载完成，其扩展方法才有效
        /// </summary>
        /// <param name="comic">指定的漫画</param>
        /// <param name="logAction">
        /// 查看已完成的下载量日志
        /// id:漫画id
        /// name:漫画名字 
        /// Done Size :指定漫画已完成的下载量
        /// 当前卷索引：current volumn index
        /// 当前章节索引：current episode index
        /// 当前图片索引：current image index
        /// </param>
        //  return ：无
        public static void QueryComicDoneLog(this IWelreZaloadClient client, Comic comic, Action<long, long, int, int, int, int> logAction)
        {

            // The log action receives, in order, the comic id, the done size, and then four int
            // values passed through from the monitor.
            client.Monitor.QueryComicDoneLog(comic, logAction);
        }

        /// <summary>
        /// 查看指定章节 已完成的下载量日志
        /// </summary>
        /// <param name="episode">指定章节</param>
        /// <param name="logAction">
        /// 查看已完成的下载量日志
        /// 章节Id：指定章节id
        /// 所属漫画Id：漫画id
        /// Done Size:已完成的下载量
        /// current image index :当前图片所以
        /// </param>
        /// return ：无
        public static void QueryEpisodeDoneLog(this IWelreZaloadClient client, Episode episode, Action<long, long, int, int, int> logAction)
        {
            // The log action receives, in order, the episode id, the owning comic id, the done
            // size, and then two int values passed through from the monitor.
            client.Monitor.QueryEpisodeDoneLog(episode, logAction);
        }

        /// <summary>
        /// 获取当前正在下载的站点
        /// </summary>
        public static IEnumerable<string> GetDownloadingSites(this IWelreZaloadClient client)
        {
            // The result comes straight from the monitor, so whether it is a live view or a
            // snapshot depends on the monitor.
            return client.Monitor.GetDownloadingSiteNames();
        }

        /// <summary>
        /// 获取当前正在下载的漫画
        /// </summary>
        public static IEnumerable<Comic> GetDownloadingComics(this IWelreZaloadClient client)
        {
            return client.Monitor.GetDownloadingComics();
        }
        #endregion
        #endregion
    }
}
