/*
 * Holds the single Properties instance used by the comic property extensions and reads or writes
 * it as JSON through SerializeHelper. After Load, Properties is non-null: a missing file or a null
 * decode result leaves or creates an instance with empty lists.
 */
using WelreZa.Utilities;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;

namespace WelreZa.UI.Property
{
    public static class PropertiesManager
    {
        public static Properties Properties;

        /// <summary>
        /// 读取
        /// </summary>
        public static void Load(string path)
        {
            // When the file is missing, an instance from an earlier Load is kept rather than
            // replaced.
            if (File.Exists(path))
                Properties = SerializeHelper.JsonDecode<Properties>(path);
            if (Properties == null)
                Properties = new Properties();
        }

        /// <summary>
        /// 保存
        /// </summary>
        public static void Save(string path)
        {
            SerializeHelper.JsonEncode(path, Properties);
        }
    }

    /// <summary>
    /// Opt-in serialization: only members marked JsonProperty, the two lists, are written and read.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class Properties
    {
        /// <summary>
        /// 漫画属性
        /// </summary>
        [JsonProperty]
        public List<ComicProperty> ComicProperties;

        /// <summary>
        /// 章节属性
        /// </summary>
        [JsonProperty]
        public List<EpisodeProperty> EpisodeProperties;

        public Properties()
        {
            // Both lists start empty, so a fresh instance can be used without loading a file.
            this.ComicProperties = new List<ComicProperty>();
            this.EpisodeProperties = new List<EpisodeProperty>();
        }
    }
}
