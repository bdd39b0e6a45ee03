/*
 * Holds one episode's data. With opt-in serialization, only the five [JsonProperty] members go to
 * JSON, so Comic, Images and CloudId are left out. Reads and writes of CloudId go through a
 * private lock, while the other properties take none.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
namespace WelreZa.Core.Model
{
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class Episode
    {
        private List<Image> _images;
        public Comic Comic { get; set; }
        public List<Image> Images
        {
            get
            {
                return _images;
            }
            set
            {
                // The setter trims the caller's own list in place, so later additions to it may
                // reallocate. A null value is stored without trimming.
                _images = value;
                if (_images != null)
                    _images.TrimExcess();
            }
        }

        [JsonProperty]
        public Uri PageUrl { get; set; }

        [JsonProperty]
        public string Name { get; set; }
        [JsonProperty]
        public int Index { get; set; }
        [JsonProperty]
        public EpisodeType Type { get; set; }
        [JsonProperty]
        public bool IsPaid { get; set; }

        private readonly object _locker = new object();
        private int cloudId;
        public int CloudId
        {
            get
            {
                int r;
                lock (_locker)
                {
                    r = cloudId;
                }
                return r;
            }
            set
            {
                lock (_locker)
                {
                    cloudId = value;
                }
            }
        }
    }
}
