namespace WelreZa.UI
{
    /// <summary>
    /// 专门存放跟UI相关的委托与定义
    /// </summary>
    public class Delegates
    {
        /// <summary>
        /// Takes the index of the comic whose episode status changed.
        /// </summary>
        public delegate void EpisodesUpdateStatusChange(int comicIndex);
    }
}
