namespace WelreZa.Download
{
    /// <summary>
    /// Marks the lifecycle points a downloader monitor reports; pauses are not among them.
    /// </summary>
    internal enum DownloaderMonitorTag
    {
        Started,
        Error,
        Stopped,
        Done
    }
}
