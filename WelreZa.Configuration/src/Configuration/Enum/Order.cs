using System;

namespace WelreZa.Configuration.Enum {
    /// <summary>
    /// Ascending is zero, so an unset order defaults to ascending.
    /// </summary>
    public enum Order {
        /// <summary>
        /// 升序
        /// </summary>
        Ascending,
        /// <summary>
        /// 降序
        /// </summary>
        Descending
    }
}
