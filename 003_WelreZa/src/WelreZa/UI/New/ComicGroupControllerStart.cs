namespace WelreZa.UI.New
{
    /// <summary>
    /// Stands until the comic-group model is built: ComicGroupController.cs then replaces this file.
    /// No group is built yet, so no group has a name.
    /// </summary>
    public sealed class ComicGroupController
    {
        public string GetComicGroupName(int groupIndex)
        {
            return null;
        }
    }
}
