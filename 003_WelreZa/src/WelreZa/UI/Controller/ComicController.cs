namespace WelreZa.UI.Controller
{
    /// <summary>
    /// What the views do to comics.
    /// </summary>
    public sealed class ComicController
    {
    }
}
