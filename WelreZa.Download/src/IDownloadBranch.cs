/*
 * Exposes a DownloadBranch parameterized by two downloadable types, P and S.
 */
namespace WelreZa.Download
{
    public interface IDownloadBranch<P, S> where P : IDownloadable
        where S : IDownloadable
    {
        DownloadBranch<P,S> Branch { get; }
    }
}
