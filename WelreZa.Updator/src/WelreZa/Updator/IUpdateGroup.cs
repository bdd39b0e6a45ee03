using System;

namespace WelreZa.Updator
{
    /// <summary>
    /// 升级组
    /// </summary>
    public interface IUpdateGroup
    {
        /// <summary>
        /// 是否强制的
        /// </summary>
        Boolean IsForce();
        /// <summary>
        /// 升级描述
        /// </summary>
        String Description { get; }
        /// <summary>
        /// 升级项个数
        /// </summary>
        Int32 Count { get; }
        /// <summary>
        /// 下载升级项
        /// </summary>
        /// <param name="done">静默下载每完成一项的回调函数</param>
        /// <param name="error">错误回调函数</param>
        void DownloadItems(Action<IReadOnlyUpdateItem, Int32, Int32> done, Action<Exception> error);
        /// <summary>
        /// 取消下载
        /// </summary>
        void CancelDownloadItems(Action<IReadOnlyUpdateItem, Int32, Int32> done, Action<Exception> error);
        /// <summary>
        /// 安装所下载的所有项
        /// </summary>
        /// <param name="done">每成功安装一条后的回调函数</param>
        /// <param name="error">错误后的回调函数</param>
        void InstallItems(Action<IReadOnlyUpdateItem, Int32, Int32> done, Action<Exception> error);
        /// <summary>
        /// 取消安装
        /// </summary>
        void CancelInstallItems(Action<IReadOnlyUpdateItem, Int32, Int32> done, Action<Exception> error);
    }
}
