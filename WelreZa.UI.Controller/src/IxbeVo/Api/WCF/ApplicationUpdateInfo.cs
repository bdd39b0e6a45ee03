/*
 * Data-contract record for an application update check: whether a newer version exists, its
 * version string and description. The parameterless constructor serves serializers, and the other
 * sets all three.
 */
using System;
using System.Runtime.Serialization;

namespace IxbeVo.Api.WCF
{
    [DataContract]
    public sealed class ApplicationUpdateInfo
    {

        [DataMember]
        public String Description { get; set; }

        [DataMember]
        public bool HasNewVersion { get; set; }

        [DataMember]
        public String Version { get; set; }

        public ApplicationUpdateInfo(bool hasNewVersion,string version,string description)
        {
            Version = version;
            Description = description;
            HasNewVersion = hasNewVersion;
        }

        public ApplicationUpdateInfo()
        { }
    }
}
