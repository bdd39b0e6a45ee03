/*
 * Holds an episode's log ID and its total image count.
 */
namespace WelreZa.Configuration.Property
{
    public sealed class EpisodeImmediateProperty
    {
        public int LogID { get; set; }
        public int TotalImageCount { get; set; }
    }
}
