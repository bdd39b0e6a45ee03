/*
 * Serializable episode state; EnumMember exposes Start, Clear and Done to data contracts.
 */
using System.Runtime.Serialization;

namespace IxbeVo.Api.WCF
{
    [DataContract]
    public enum EpisodeStatus
    {
        [EnumMember]
        Start = 0,
        [EnumMember]
        Clear = 1,
        [EnumMember]
        Done = 2
    }
}
