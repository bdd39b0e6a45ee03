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
    }
}
