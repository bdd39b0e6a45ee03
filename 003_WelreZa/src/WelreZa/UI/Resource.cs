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
    }
}
