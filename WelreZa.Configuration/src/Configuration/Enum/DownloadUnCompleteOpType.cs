/*
 * Three choices, values 0 to 2; Ask, DownloadAll and DownloadNone alias them in order.
 */
using System;

namespace WelreZa.Configuration.Enum {
    public enum DownloadUnCompleteOpType {
        Remind,
        NoRemindButDownload,
        NoRemindAndUnDownload,
        Ask = Remind,
        DownloadAll = NoRemindButDownload,
        DownloadNone = NoRemindAndUnDownload,
    }
}
