namespace WelreZa.UI.Next
{
    /// <summary>
    /// Update state of a download entry; None (0) means no state set.
    /// </summary>
    public enum DownloadItemStatus
    {
        None = 0,
        New = 1,
        Latest = 2,
        Expired = 3,
        Updating = 4,
        Checking = 5,
        // The names the site manager gives these states: a pack not installed yet, one with an
        // update to download, one up to date that can be checked again.
        Waiting = New,
        Downloadable = Expired,
        ReadyToCheck = Latest,
    }
}
