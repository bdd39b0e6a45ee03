 /*
  * Lifecycle states of a download; DownloadLeaf sets every state except Initialization.
  */
 namespace WelreZa.Download
{
    public enum DownloadStatus
    {
        Initialization, 
        Downloading, 
        Downloaded,
        Pausing,
        Paused,
        Stopping,
        Stopped, 
        Error
    }
}
