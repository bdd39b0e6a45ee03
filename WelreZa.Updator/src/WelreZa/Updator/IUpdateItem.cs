namespace WelreZa.Updator
{
    /// <summary>
    /// 更新项
    /// </summary>
    public interface IUpdateItem : IReadOnlyUpdateItem
    {
        /// <summary>
        /// 静默下载项
        /// </summary>
        void Download();
        /// <summary>
        /// 静默取消下载
        /// </summary>
        void Cancel();
        /// <summary>
        /// 安装下载项
        /// </summary>
        void Install();
    }
}
