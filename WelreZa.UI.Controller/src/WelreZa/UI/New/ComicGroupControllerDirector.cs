namespace WelreZa.UI.New
{
    /// <summary>
    /// Builds a ComicGroupController in order: its comics, the four blocks (their groups take the
    /// first indexes), then the group table with the site groups after them.
    /// </summary>
    public sealed class ComicGroupControllerDirector
    {
        private readonly IComicGroupControllerBuilder _builder;

        public ComicGroupControllerDirector(IComicGroupControllerBuilder builder)
        {
            _builder = builder;
        }

        public void Construct()
        {
            _builder.Reset();
            _builder.BuildComics();
            _builder.BuildAllListInfo();
            _builder.BuildDownloadListInfo();
            _builder.BuildFavoriteListInfo();
            _builder.BuildReaderListInfo();
            _builder.BuildComicGroupDict();
        }
    }
}
