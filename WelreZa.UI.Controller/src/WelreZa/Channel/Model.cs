/*
 * Data contracts for the channel: a site pack's name, update time, count and URL, and an
 * application version with its description. Only members marked DataMember are serialized.
 */
using System;
using System.Runtime.Serialization;

namespace WelreZa.Channel
{
    [DataContract]
    public sealed class SitePackInfo
    {
        /// <summary>
        /// DataContractSerializer doesn't run constructors when it deserializes, so received values
        /// arrive through the property setters, not through this constructor.
        /// </summary>
        public SitePackInfo(string name, string updateTime, int count, string url)
        {
            Name = name;
            UpdateTime = updateTime;
            Count = count;
            URL = url;
        }

        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string UpdateTime { get; set; }
        [DataMember]
        public int Count { get; set; }
        [DataMember]
        public string URL { get; set; }
    }

    [DataContract]
    public sealed class ApplicationUpdateInfo
    {
        [DataMember]
        public string Version { get; set; }

        [DataMember]
        public string Description { get; set; }
    }
}
