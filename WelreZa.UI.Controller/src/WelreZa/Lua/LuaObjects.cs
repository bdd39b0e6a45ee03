namespace WelreZa.Lua
{
    // The objects the scripts see: each names the global table of its Lua class.

    public sealed class HostApplication
    {
    }

    public sealed class SystemData
    {
    }

    public sealed class ComicView
    {
    }

    public sealed class EpisodeView
    {
    }

    public sealed class ComicGroupView
    {
    }

    public sealed class Cloud
    {
    }
}
