using WelreZa.Configuration.Enum;
using WelreZa.Versioning;
using Newtonsoft.Json;

namespace WelreZa.Configuration.Property
{
    /// <summary>
    /// 章节属性: saved per episode as a .ep file
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    [ClassVersion("2.0.1.0", typeof(EpisodePropertyVersionConvertor))]
    public sealed class EpisodeProperty
    {
        [JsonProperty]
        public int ComicID { get; set; }

        [JsonProperty]
        public int EpisodeID { get; set; }

        [JsonProperty]
        public DownloadStatus DownloadStatus { get; set; }

        [JsonProperty]
        public int DownloadedImageCount { get; set; }

        [JsonProperty]
        public int TotalImageCount { get; set; }

        /// <summary>
        /// file in the episode folder, set at runtime
        /// </summary>
        public string LocalFileName { get; set; }

        /// <summary>
        /// file in the comic's backup folder, set at runtime
        /// </summary>
        public string StoreFileName { get; set; }

        /// <summary>
        /// unsaved changes
        /// </summary>
        public int ChangeCount { get; internal set; }
    }
}
