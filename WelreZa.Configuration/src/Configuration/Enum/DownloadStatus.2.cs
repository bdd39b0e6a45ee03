/*
 * Download states with explicit numbers 0 to 8; FilteStatus reuses five of these numbers.
 */
using System;

namespace WelreZa.Configuration.Enum {
    public enum DownloadStatus {
        NotStarted = 0, 
        Starting = 1,
        Downloading = 2, 
        Stopping = 3, 
        Stopped = 4, 
        Error = 5, 
        Canceling = 6, 
        Done = 7, 
        Delete = 8,
    }
}
