namespace WelreZa.Utilities
{
    public static class NetworkHelper
    {
        /// <summary>
        /// True when a network connection is up; no server is asked.
        /// </summary>
        public static bool IsAvailable
        {
            get { return DownloadHelper.IsInternetConnetionAvailable(); }
        }
    }
}
