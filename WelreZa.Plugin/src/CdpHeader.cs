/*
 * Describes a package header that is serialized as JSON with only the marked properties. It is
 * filled from a site and a core version, and the encoder sets Hash afterwards.
 */
using System;
using Newtonsoft.Json;
using WelreZa.Core.Model;

namespace WelreZa.Plugin
{
    [JsonObject(MemberSerialization.OptIn)]
    public class CdpHeader
    {
        [JsonProperty]
        public string SiteName { get; set; }

        [JsonProperty]
        public DateTime UpdateTime { get; set; }

        [JsonProperty]
        public int ComicsCount { get; set; }

        [JsonProperty]
        public string CoreVersion { get; set; }

        [JsonProperty]
        public string Hash { get; set; }

        public CdpHeader() {}

        /// <summary>
        /// Copies the site's name, update time and comic count, and stores the version as text;
        /// Hash stays null until EncodeCdp computes it.
        /// </summary>
        public CdpHeader(Site site, Version version)
        {
            SiteName = site.Name;
            UpdateTime = site.UpdateTime;
            ComicsCount = site.ComicsCount;
            CoreVersion = version.ToString();
        }

        /// <summary>
        /// Gives EncodeCdp an independent copy to hand back to its caller, carrying the same field
        /// values as the header it writes.
        /// </summary>
        internal CdpHeader Clone()
        {
            return new CdpHeader
                       {
                           SiteName = SiteName,
                           UpdateTime = UpdateTime,
                           ComicsCount = ComicsCount,
                           CoreVersion = CoreVersion,
                           Hash = Hash
                       };
        }
    }
}
