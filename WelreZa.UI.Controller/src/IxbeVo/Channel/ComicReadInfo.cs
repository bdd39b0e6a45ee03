/*
 * Data contracts for a comic's reading state, marked for DataContractSerializer so they can be
 * passed across a channel. A ComicReadInfo holds the comic name, the episode and image the reader
 * is at, and a list of EpisodeReadInfo entries. Each entry gives an episode's index, image count,
 * storage path and whether it is downloaded.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IxbeVo.Channel
{
  [DataContract]
  public sealed class ComicReadInfo
  {
    public ComicReadInfo()
    {
    }

    /// <summary>
    /// Stores the caller's list reference directly, so later changes to that list show through
    /// EpisodeInfos.
    /// </summary>
    public ComicReadInfo(string comicName,
      int currentEpisodeIndex, int currentImageIndex,
      List<EpisodeReadInfo> episodeInfos)
    {
      ComicName = comicName;
      CurrentEpisodeIndex = currentEpisodeIndex;
      CurrentImageIndex = currentImageIndex;
      EpisodeInfos = episodeInfos;
    }

    [DataMember]
    public string ComicName { get; set; }
    [DataMember]
    public int CurrentEpisodeIndex { get; set; }
    [DataMember]
    public int CurrentImageIndex { get; set; }
    [DataMember]
    public List<EpisodeReadInfo> EpisodeInfos { get; set; }
  }

  [DataContract]
  public sealed class EpisodeReadInfo
  {
    public EpisodeReadInfo()
    {
    }

    public EpisodeReadInfo(int index, int imageCount, string path, bool isDownloaded)
    {
      Index = index;
      ImageCount = imageCount;
      Path = path;
      IsDownloaded = isDownloaded;
    }

    [DataMember]
    public int Index { get; set; }
    [DataMember]
    public int ImageCount { get; set; }
    [DataMember]
    public string Path { get; set; }
    [DataMember]
    public bool IsDownloaded { get; set; }
  }
}
