/*
 * Holds two lists of comic and episode properties for JSON serialization; only members marked
 * JsonProperty are written, because the class opts in to serialization.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

using WelreZa.Versioning;

namespace WelreZa.Configuration.Property
{
    [ClassVersion("2.0.1.0", typeof(PropertiesVersionConvertor))]
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class Properties
    {
        private List<ComicProperty> _comicProperties;

        [JsonProperty]
        public List<ComicProperty> ComicProperties
        {
            get { return _comicProperties; }
            set
            {
                // Stores the caller's own list instance rather than a copy, then trims its spare
                // capacity; null is stored as is, without trimming.
                _comicProperties = value;
                if (_comicProperties != null)
                {
                    _comicProperties.TrimExcess();
                }
            }
        }

        private List<EpisodeProperty> _episodeProperties;

        [JsonProperty]
        public List<EpisodeProperty> EpisodeProperties
        {
            get { return _episodeProperties; }
            set
            {
                // Same rule as the comic list: the assigned list is kept and trimmed, and null is
                // kept without trimming.
                _episodeProperties = value;
                if (_episodeProperties != null)
                {
                    _episodeProperties.TrimExcess();
                }
            }
        }

        /// <summary>
        /// Both lists start empty, so a new instance returns no null list until one is assigned.
        /// </summary>
        public Properties()
        {
            this.ComicProperties = new List<ComicProperty>();
            this.EpisodeProperties = new List<EpisodeProperty>();
        }
    }
}
