using System;

namespace WelreZa.UI.Enum {

    /// <summary>
    /// Whether a comic is marked as a favourite.
    /// </summary>
    public enum ComicFavoriteStatus {
        /// <summary>
        /// 正常
        /// </summary>
        Normal,
        /// <summary>
        /// 收藏
        /// </summary>
        Favorite
    }
}
