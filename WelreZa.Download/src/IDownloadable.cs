/*
 * A disposable downloader with properties, event hooks and start, pause, resume and stop controls.
 */
using System;

namespace WelreZa.Download
{
    public interface IDownloadable: IDisposable
    {
        DownloadProperties Properties { get; }
        DownloadEvents Events { get; }

        void DownloadStart();
        void DownloadPause();
        void DownloadResume();
        void DownloadStop();
    }
}
