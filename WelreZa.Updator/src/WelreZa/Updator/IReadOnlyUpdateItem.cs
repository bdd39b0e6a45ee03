using WelreZa.Updator.New;

namespace WelreZa.Updator
{
    /// <summary>
    /// 升级项
    /// </summary>
    public interface IReadOnlyUpdateItem
    {
        /// <summary>
        /// 更新的文件信息
        /// </summary>
        UpdateItemInfo UpdateItemInfo { get;}
    }
}
