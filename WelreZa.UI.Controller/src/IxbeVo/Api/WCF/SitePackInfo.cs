/*
 * Data-contract record describing a site pack by name, update time, item count and URL. The
 * four-argument constructor takes name first but count third, so keep the argument order straight
 * when calling it.
 */
using System;
using System.Runtime.Serialization;

namespace IxbeVo.Api.WCF
{
    [DataContract]
    public sealed class SitePackInfo
    {
        [DataMember]
        public int Count { get; set; }

        [DataMember]
        public String Name { get; set; }

        [DataMember]
        public String UpdateTime { get; set; }

        [DataMember]
        public String URL { get; set; }

        public SitePackInfo(string name, string updateTime,int count,string url)
        {
            Name = name;
            UpdateTime = updateTime;
            Count = count;
            URL = url;
        }

        public SitePackInfo()
        { }
    }
}
