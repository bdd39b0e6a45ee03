using WelreZa.Updator;

namespace WelreZa.UI.Updator
{
    /// <summary>
    /// Set by the updator's start before the presenter is created.
    /// </summary>
    public static class Config
    {
        public static LocalInfo LocalInfo { get; set; }

        /// <summary>
        /// 1: check the updator itself first; 2 (after the gasket's restart): the application only.
        /// </summary>
        public static int UpdateStep { get; set; }
    }
}
