/*
 * Data contract carrying an update check result: whether a newer version exists, its version
 * string and its description.
 */
using System.Runtime.Serialization;

namespace WelreZa.Channel
{
  [DataContract]
  public sealed class UpdateInfo
  {
    [DataMember]
    public bool HasNewVersion { get; set; }
    [DataMember]
    public string Version { get; set; }
    [DataMember]
    public string Description { get; set; }
  }
}
