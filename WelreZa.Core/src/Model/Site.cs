using System;
using System.Text;
using Newtonsoft.Json;
using WelreZa.Core.Interfaces;

namespace WelreZa.Core.Model
{
    [JsonObject(MemberSerialization.OptIn)]
    public class Site
    {
        [JsonProperty]
        public int Id { get; set; }
        [JsonProperty]
        public string Name { get; set; }
        public Encoding Encoding { get; set; }
        [JsonProperty]
        public Uri PageUrl { get; set; }
        public IAnalyzer Analyzer { get; set; }
        public Version RequiredCoreVersion { get; set; }
        [JsonProperty]
        public ComicList Comics { get; set; }
        [JsonProperty]
        public DateTime UpdateTime { get; set; }

        /// <summary>
        /// The indexes of the site's comics, kept for its group in the all-comics block; dropped
        /// when the comics are reset.
        /// </summary>
        public int[] ComicGroups { get; set; }

        public int ComicsCount
        {
            get { return Comics == null ? 0 : Comics.Count; }
        }
    }
}
