using System;

namespace WelreZa.UI.Enum {

    /// <summary>
    /// Filter choices for the comic list.
    /// </summary>
    public enum ComicListRadioType {
        /// <summary>
        /// 所有
        /// </summary>
        All,
        /// <summary>
        /// 收藏
        /// </summary>
        Favorite,
        /// <summary>
        /// 正在下载
        /// </summary>
        Downloading,
    }
}
