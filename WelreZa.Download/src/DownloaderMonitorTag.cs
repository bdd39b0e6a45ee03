/*
 * Four labels for downloader milestones: started, error, stopped, done.
 */
namespace WelreZa.Download
{
    public enum DownloaderMonitorTag
    {
        Started,
        Error,
        Stopped,
        Done
    }
}
