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

        public int ComicsCount
        {
            get { return Comics == null ? 0 : Comics.Count; }
        }
    }
}
