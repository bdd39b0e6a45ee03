using System;

namespace WelreZa.UI.Enum {

    /// <summary>
    /// Sort direction for lists.
    /// </summary>
    public enum Order {
        /// <summary>
        /// 升序
        /// </summary>
        Asc,
        /// <summary>
        /// 降序
        /// </summary>
        Desc
    }
}
