/*
 * Holds one persisted per-episode download record; only the members marked JsonProperty are
 * serialized, and the two hashes tie the record to a comic and an episode.
 */
using System;
using Newtonsoft.Json;

namespace WelreZa.UI.Property
{
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class EpisodeProperty
    {
        [JsonProperty]
        public int ComicHash { get; set; }

        [JsonProperty]
        public int EpisodeHash { get; set; }

        [JsonProperty]
        public Enum.DownloadStatus DownloadStatus { get; set; }

        [JsonProperty]
        public int DownloadedImageCount { get; set; }
    }
}
