using WelreZa.Configuration.Enum;
using WelreZa.Versioning;
using Newtonsoft.Json;

namespace WelreZa.Configuration.Property
{
    /// <summary>
    /// 漫画属性: saved per comic under data\config\ComicProperty\&lt;UUID&gt;.cp
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    [ClassVersion("2.0.1.0", typeof(ComicPropetyVersionConvertor))]
    public sealed class ComicProperty
    {
        [JsonProperty]
        public int ComicID { get; set; }

        [JsonProperty]
        public ComicFavoriteStatus Favorite { get; set; }

        [JsonProperty]
        public long FavoriteTime { get; set; }

        [JsonProperty]
        [PropertyVersioning]
        public ComicReadProperty ReadProperty { get; set; }

        /// <summary>
        /// Starts as the values the getters give for a comic without property.
        /// </summary>
        [JsonProperty]
        public FilteStatus FilteStatus { get; set; } = FilteStatus.All;

        [JsonProperty]
        public Order Order { get; set; } = Order.Descending;

        [JsonProperty]
        public int Score { get; set; }

        [JsonProperty]
        public bool HasVote { get; set; }

        [JsonProperty]
        [PropertyVersioning]
        public ComicOfflineData ComicOfflineData { get; set; }

        /// <summary>
        /// file to save to, set at runtime
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// unsaved changes
        /// </summary>
        public int ChangeCount { get; internal set; }
    }
}
