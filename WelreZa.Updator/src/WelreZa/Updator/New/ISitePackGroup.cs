using System;
using System.Collections.Generic;
namespace WelreZa.Updator.New
{

    /// <summary>
    /// SitePack 下载集合
    /// </summary>
    public interface ISitePackGroup
    {
        /// <summary>
        /// 下载项列表
        /// </summary>
        List<ISitePackItem> Items { get; }

        /// <summary>
        /// 下载项数量
        /// </summary>
        int Count { get; }

        /// <summary>
        /// 下载下载项
        /// </summary>
        void DownloadItems(Action<ISitePackItem, int, int> done,
            Action<Exception> error);

        /// <summary>
        /// 取消下载
        /// </summary>
        void CancelDownloadItems(Action<ISitePackItem, int, int> done,
            Action<Exception> error);

        /// <summary>
        /// 安装下载项
        /// </summary>
        void InstallItems(Action<ISitePackItem, int, int> done,
            Action<Exception> error);

        /// <summary>
        /// 取消安装下载项
        /// </summary>
        void CancelInstallItems(Action<ISitePackItem, int, int> done,
            Action<Exception> error);
    }
}
