/*
 * Holds a comic's cover path, introduction, status and last episode list as JSON properties, and
 * copies them back onto a Comic: FillComic sets the introduction and status, and FillEpisodes
 * rebuilds the episode list.
 */
using System.Collections.Generic;
using System.Linq;
using WelreZa.Core.Model;
using WelreZa.Versioning;
using Newtonsoft.Json;

namespace WelreZa.Configuration.Property
{
    /// <summary>
    /// What a comic showed when last online, to fill it while offline.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    [ClassVersion("2.2.0.0", typeof(ComicOfflineDataVersionConvertor))]
    public sealed class ComicOfflineData
    {
        [JsonProperty]
        public string CoverPath { get; set; }

        [JsonProperty]
        public string Introduction { get; set; }

        [JsonProperty]
        public ComicStatus Status { get; set; }

        [JsonProperty]
        public List<LastEpisodeInfo> LastEpisodeInfos { get; set; }

        public void FillComic(Comic comic)
        {
            comic.Introduction = Introduction;
            comic.Status = Status;
        }

        public void FillEpisodes(Comic comic)
        {
            // With no saved list, the comic's own Episodes stay as they are.
            if (LastEpisodeInfos != null)
            {
                // Builds one episode per saved info, in saved order.
                comic.Episodes = LastEpisodeInfos.Select(info => info.ToEpisode(comic)).ToList();
            }
        }
    }
}
