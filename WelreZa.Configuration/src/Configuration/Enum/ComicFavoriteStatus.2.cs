using System;

namespace WelreZa.Configuration.Enum {
    /// <summary>
    /// Normal is zero, so an unset status defaults to not favourited.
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
