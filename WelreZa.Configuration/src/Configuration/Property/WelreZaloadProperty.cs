using System.Collections.Generic;
using WelreZa.Configuration.Enum;
using WelreZa.Versioning;
using Newtonsoft.Json;

namespace WelreZa.Configuration.Property
{
    /// <summary>
    /// download property for comic
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    [ClassVersion("2.0.1.0", typeof (WelreZaloadPropertyVersionConvertor))]
    public sealed class WelreZaloadProperty
    {
        /// <summary>
        /// comic ID
        /// </summary>
        [JsonProperty]
        public int ComicID { get; set; }

        /// <summary>
        /// finished episodes count
        /// </summary>
        [JsonProperty]
        public int FinishedEpisodeCount { get; set; }

        /// <summary>
        /// total episodes count
        /// </summary>
        [JsonProperty]
        public int TotalEpisodeCount { get; set; }

        /// <summary>
        /// download status
        /// </summary>
        [JsonProperty]
        public DownloadStatus DownloadStatus { get; set; }

        /// <summary>
        /// download task status
        /// </summary>
        [JsonProperty]
        public TaskStatus TaskStatus { get; set; }

        /// <summary>
        /// task status change unix timestamp
        /// </summary>
        [JsonProperty]
        public long TaskStatusChangeTime { get; set; }

        /// <summary>
        /// latest change unix timestamp
        /// </summary>
        [JsonProperty]
        public long LatestChangeTime { get; set; }

        /// <summary>
        /// episode indexs need download this session
        /// </summary>
        [JsonProperty]
        public List<int> SessionEpisodeIndexs { get; set; }

        /// <summary>
        /// download percent this session
        /// </summary>
        [JsonProperty]
        public double SessionDownloadPercent { get; set; }

        /// <summary>
        /// mark if refreshed status this session
        /// </summary>
        [JsonProperty]
        public bool SessionStatusRefreshed { get; set; }

        /// <summary>
        /// change stamp for icomparable
        /// </summary>
        public int ChangeCount { get; internal set; }

        /// <summary>
        /// suspend delete folder when task not started, used in add task
        /// </summary>
        public bool SuspendDeleteFolderWhenNotStarted { get; set; }

        /// <summary>
        /// suspend task status change, used in add task
        /// </summary>
        public bool SuspendTaskStatusChange { get; set; }

        /// <summary>
        /// file name hash code
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// mark if status refreshed
        /// </summary>
        public bool StatusRefreshed { get; set; }
    }
}
