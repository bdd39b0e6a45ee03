namespace WelreZa.UI.Controller
{
    /// <summary>
    /// What the views do to episodes.
    /// </summary>
    public sealed class EpisodeController
    {
    }
}
