/*
 * Filter values reuse DownloadStatus numbers; All is 100, outside that range.
 */
using System;

namespace WelreZa.Configuration.Enum {
    public enum FilteStatus {
        All = 100,
        NotStarted = 0,
        Starting = 1,
        Downloading = 2,
        Stopped = 4,
        Done = 7,
    }
}
