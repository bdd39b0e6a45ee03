using System.Collections.Generic;
using WelreZa.Core.Model;
using WelreZa.Download;

namespace WelreZa.UI.Controller
{
    /// <summary>
    /// 下载目标类型
    /// </summary>
    public enum DownloaderEventType
    {
        /// <summary>
        /// 开始
        /// </summary>
        BeforeStart,
        /// <summary>
        /// 进度
        /// </summary>
        ProgressChange,

        /// <summary>
        /// 结束前
        /// </summary>
        BeforeDone,
        /// <summary>
        /// 结束
        /// </summary>
        Done,
        /// <summary>
        /// 错误
        /// </summary>
        Error,
        /// <summary>
        /// 停止
        /// </summary>
        Stop
    }

    /// <summary>
    /// 下载下载对象的好朋友
    /// </summary>
    public interface IWelreZaloadMonitorFriend
    {
        /// <summary>
        /// 接收下载目标
        /// </summary>
        /// <param name="getter"></param>
        void AcceptGetter(WelreZaloadMoitorGetter getter);
    }


    /// <summary>
    /// 下载下载对象的访问者
    /// </summary>
    public interface IWelreZaloadVisitor : IWelreZaloadMonitorFriend
    {
        /// <summary>
        /// 接收下载客户端
        /// </summary>
        /// <param name="client"></param>
        void AcceptDownloadClient(IWelreZaloadClient client);

        /// <summary>
        /// 访问下载器
        /// </summary>
        void VisitWelreZaloader(WelreZaloader downloader, DownloaderEventType type);

        /// <summary>
        /// 访问分集
        /// </summary>
        void VisitEpisodeDownloader(EpisodeDownloader downloader, DownloaderEventType type);

        /// <summary>
        /// 访问图片
        /// </summary>
        void VisitImageDownloader(ImageDownloader downloader, DownloaderEventType type);

        /// <summary>
        /// 访问网络禁用
        /// </summary>
        /// <param name="comic"></param>
        void VisitNetworkDisabled(IEnumerable<Comic> comic);
    }
}
