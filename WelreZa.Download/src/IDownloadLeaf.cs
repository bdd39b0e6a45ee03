/*
 * Exposes the DownloadLeaf that keeps a T downloader's properties in step with its events.
 */
namespace WelreZa.Download
{
    public interface IDownloadLeaf<T>  where T : IDownloadable
    {
        DownloadLeaf<T> DownloadLeaf { get; }
    }
}
