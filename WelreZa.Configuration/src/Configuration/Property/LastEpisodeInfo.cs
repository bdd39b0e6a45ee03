/*
 * Holds the last opened episode as JSON. Because of OptIn, only members marked JsonProperty are
 * written. ToEpisode turns the stored values back into a core Episode attached to the Comic the
 * caller supplies.
 */
using System;
using WelreZa.Versioning;
using Newtonsoft.Json;

namespace WelreZa.Configuration.Property
{
    using Core.Model;

    [ClassVersion("2.2.0.0", typeof(LastEpisodeInfoVersionConvertor))]
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class LastEpisodeInfo
    {
        [JsonProperty]
        public int CloudId { get; set; }

        [JsonProperty]
        public String Name { get; set; }

        [JsonProperty]
        public String PageUrl { get; set; }

        [JsonProperty]
        public int Index { get; set; }

        [JsonProperty]
        public EpisodeType Type { get; set; }

        [JsonProperty]
        public int TotalImageCount { get; set; }

        /// <summary>
        /// new Uri throws if PageUrl is null or is not an absolute URI. TotalImageCount is not
        /// copied into the Episode.
        /// </summary>
        public Episode ToEpisode(Comic comic)
        {
            return new Episode()
            {
                Comic = comic
                ,Index = this.Index
                ,Name = this.Name
                ,PageUrl = new Uri(this.PageUrl)
                ,Type = this.Type
                ,CloudId = this.CloudId
            };
        }

    }
}
