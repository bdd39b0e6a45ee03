namespace WelreZa.UI
{
    /// <summary>
    /// The program's strings (its .resx is not shipped).
    /// </summary>
    public static class Resource
    {
        /// <summary>
        /// Where this build was published: the origin of the activity logs.
        /// </summary>
        public const string PublishedSite = "official";

        /// <summary>
        /// The site manager window's banner (012); the image is not shipped: a blank one stands in.
        /// </summary>
        public static readonly System.Drawing.Bitmap banner = new System.Drawing.Bitmap(1, 1);
    }
}
