using WelreZa.Lua;

namespace WelreZa.UI.New
{
    /// <summary>
    /// 漫画分组构造器
    /// </summary>
    public interface IComicGroupControllerBuilder : IComicGroupControllerFriendly
    {
        /// <summary>
        /// 重置
        /// </summary>
        void Reset();

        /// <summary>
        /// 创建全部列表数据
        /// </summary>
        void BuildAllListInfo();
        /// <summary>
        /// 创建下载列表数据
        /// </summary>
        void BuildDownloadListInfo();
        /// <summary>
        /// 创建收藏列表数据
        /// </summary>
        void BuildFavoriteListInfo();
        /// <summary>
        /// 创建阅读列表数据
        /// </summary>
        void BuildReaderListInfo();

        /// <summary>
        /// 创建漫画组数据
        /// </summary>
        void BuildComicGroupDict();

        /// <summary>
        /// 创建漫画
        /// </summary>
        void BuildComics();
    }

    /// <summary>
    /// 阅读分类
    /// </summary>
    public enum ReadFilteType
    {
        /// <summary>
        /// Numeric values are fixed and may be stored or passed to the script; keep them when
        /// adding members.
        /// </summary>
        All = 0,
        Local = 1,
        Cloud = 2
    }
    /// <summary>
    /// 漫画控制器访问者的好朋友
    /// </summary>
    public interface IComicGroupControllerFriendly
    {
        /// <summary>
        /// Lets a visitor reach the controller's internals, which is why it is a separate interface
        /// from the builder steps.
        /// </summary>
        void AccessVisitor(ComicGroupControllerVisitor visitor);
    }
}
