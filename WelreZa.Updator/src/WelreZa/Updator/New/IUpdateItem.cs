namespace WelreZa.Updator.New
{
    /// <summary>
    /// 升级下载项
    /// </summary>
    public interface IUpdateItem
    {
        /// <summary>
        /// 升级下载项信息
        /// </summary>
        UpdateItemInfo UpdateItemInfo { get; }

        /// <summary>
        /// 下载升级
        /// </summary>
        void Download();

        /// <summary>
        /// 取消下载
        /// </summary>
        void Cancel();

        /// <summary>
        /// 安装升级
        /// </summary>
        void Install();

        /// <summary>
        /// 回滚升级项（恢复之前的备份文件）
        /// </summary>
        void Rollback();
    }
}
