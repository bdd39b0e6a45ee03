using System;

namespace WelreZa.UI.Enum {

    /// <summary>
    /// Download state of a comic, as returned by the download manager.
    /// </summary>
    public enum DownloadStatus {
        /// <summary>
        /// 还未开始下载
        /// </summary>
        NotStarted,
        /// <summary>
        /// 正在下载
        /// </summary>
        Downloading,
        /// <summary>
        /// 已经停止下载
        /// </summary>
        Stopped,
        /// <summary>
        /// 下载完成
        /// </summary>
        Done
    }
}
