/*
 * Extension methods on Episode for UI binding: download status as a string, progress as a
 * percentage and as a downloaded/total count, and an in-memory started flag kept in a static
 * dictionary keyed by episode.
 */
using WelreZa.Configuration.Enum;
using WelreZa.Configuration.Property;
using WelreZa.Core.Model;
using System;
using System.Collections.Generic;

namespace WelreZa.UI
{
  public static class EpisodeExtension
  {
    private static readonly object Locker = new object();
    private static readonly Dictionary<Episode, bool> EpisodeStartDict = new Dictionary<Episode, bool>();

    public static string GetDownloadStatusStr(this Episode episode)
    {
      return episode.GetDownloadStatus().ToString();
    }

    public static void SetDownloadStatusStr(this Episode episode, string status)
    {
      if (
        status == episode.GetDownloadStatusStr())
        return;

      episode.SetDownloadStatus(status.ToDownloadStatus(), true);
    }

    public static int GetDownloadProgress(this Episode episode)
    {
      lock (Locker)
      {
        // A zero total would make the double division yield NaN or infinity, and Convert.ToInt32
        // throws on those.
        if (episode.GetTotalImageCount() == 0)
          return 0;

        // The result is rounded, not truncated: 3 of 8 images gives 300.0 / 8 = 37.5, which
        // Convert.ToInt32 rounds to 38.
        return Convert.ToInt32((episode.GetDownloadedImageCount() * 100.0) / episode.GetTotalImageCount());
      }
    }

    public static string GetDownloadPercentage(this Episode episode)
    {
      lock (Locker)
      {
        if (episode.GetTotalImageCount() == 0)
          return "0/0";

        return string.Format("{0}/{1}", episode.GetDownloadedImageCount(), episode.GetTotalImageCount());
      }
    }

    public static bool GetIsStart(this Episode episode)
    {
      return EpisodeStartDict.ContainsKey(episode) && EpisodeStartDict[episode];
    }

    public static void SetIsStart(this Episode episode, bool value)
    {
      if (EpisodeStartDict.ContainsKey(episode))
      {
        EpisodeStartDict[episode] = value;
      }
      else if (value)
      {
        EpisodeStartDict.Add(episode, true);
      }
    }
  }
}
