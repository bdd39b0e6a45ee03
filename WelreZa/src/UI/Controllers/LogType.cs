namespace WelreZa.UI.Controllers {
    /// <summary>
    /// Kinds of log entry.
    /// </summary>
    public enum LogType {
        /// <summary>
        /// 收藏
        /// </summary>
        Favourite,
        /// <summary>
        /// 通知
        /// </summary>
        Inform
    }
}
