using System;
using System.Collections.Generic;
namespace WelreZa.Updator.New
{
    /// <summary>
    /// 升级集合接口
    /// </summary>
    public interface IUpdateGroup
    {
        /// <summary>
        /// 是否有新版本
        /// </summary>
        bool HasNewVersion { get; }

        /// <summary>
        /// 是否强制升级
        /// </summary>
        bool IsForce { get; }

        /// <summary>
        /// 最新版本
        /// </summary>
        string NewVersion { get; }

        /// <summary>
        /// 最新版本的描述
        /// </summary>
        string Description { get; }

        /// <summary>
        /// 升级下载项数量
        /// </summary>
        int Count { get; }

        /// <summary>
        /// 升级下载项列表
        /// </summary>
        List<IUpdateItem> Items { get; }

        /// <summary>
        /// 下载升级
        /// </summary>
        void DownloadItems(Action<IUpdateItem, int, int> done,
            Action<Exception> error);

        /// <summary>
        /// 取消下载
        /// </summary>
        void CancelDownloadItems(Action<IUpdateItem, int, int> done,
            Action<Exception> error);

        /// <summary>
        /// 安装升级
        /// </summary>
        void InstallItems(Action<IUpdateItem, int, int> done,
            Action<Exception> error);

        /// <summary>
        /// 取消安装升级
        /// </summary>
        void CancelInstallItems(Action<IUpdateItem, int, int> done,
            Action<Exception> error);
    }
}
