/*
 * Models a comic scraped from a site. With opt-in serialization, only members marked JsonProperty
 * reach JSON, so Site, IsOffline and the computed UUID are left out.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace WelreZa.Core.Model
{
    [JsonObject(MemberSerialization.OptIn)]
    public class Comic
    {
        /// <summary>
        /// 漫画索引, 根据Url计算出来的 (string hash, kept non-negative: ids <= 0 count as invalid; Mono's Uri.GetHashCode spans only a few thousand values)
        /// </summary>
        public int UUID
        {
            // Masking with int.MaxValue clears the sign bit. Example: a hash of -5 becomes
            // 2147483643. A comic with no PageUrl yields 0.
            get { return PageUrl == null ? 0 : PageUrl.AbsoluteUri.GetHashCode() & int.MaxValue; }
        }

        [JsonProperty]
        public ComicName Name { get; set; }
        [JsonProperty]
        public Uri PageUrl { get; set; }
        /// <summary>
        /// Not serialized, so a comic loaded from JSON has a null Site until one is assigned.
        /// </summary>
        public Site Site { get; set; }
        [JsonProperty]
        public List<Episode> Episodes { get; set; }
        [JsonProperty]
        public Uri CoverImageUrl { get; set; }
        [JsonProperty]
        public ComicStatus Status { get; set; }
        [JsonProperty]
        public string Introduction { get; set; }
        [JsonProperty]
        public string Author { get; set; }
        [JsonProperty]
        public Tags Tags { get; set; }
        [JsonProperty]
        public Aliases Aliases { get; set; }
        public bool IsOffline { get; set; }
    }
}
