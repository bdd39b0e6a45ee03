namespace ComicReader.Core.Enum
{
    /// <summary>
    /// How a comic's pages are turned; saved in its reader property, no value is named yet.
    /// </summary>
    public enum PagingPattern
    {
    }
}
