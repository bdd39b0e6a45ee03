using System;
using System.Collections.Generic;
using System.Linq;
using WelreZa.Configuration.Enum;
using WelreZa.Core.Model;

namespace WelreZa.Configuration.Property
{
    /// <summary>
    /// A comic's favourite and download status, as 012's windows choose comics by them.
    /// </summary>
    public sealed class ComicStatusProperty
    {
        public ComicFavoriteStatus Favorite { get; set; }
        public DownloadStatus DownloadStatus { get; set; }
    }

    /// <summary>
    /// The comic properties 012's WinForms windows use, under their names: the favourite is the local
    /// one, the download status the download property's. The last downloaded episode and time, which
    /// the saved properties no longer hold (ComicPropertyJTokenLinkActor_2010_2020 drops them), are kept
    /// for the session; before any, the time is that of the last change of the download status.
    /// </summary>
    public static class ComicPropertyFormExtension
    {
        private static readonly Dictionary<int, LastEpisodeInfo> LastDownloadEpisodes = new Dictionary<int, LastEpisodeInfo>();
        private static readonly Dictionary<int, DateTime> LastDownloadTimes = new Dictionary<int, DateTime>();

        /// <summary>
        /// The comics whose status matches; null for no comics.
        /// </summary>
        public static IEnumerable<Comic> FindComicWithProperty(this IEnumerable<Comic> comics, Func<ComicStatusProperty, bool> match)
        {
            return comics == null ? null : comics.Where(o => match(new ComicStatusProperty { Favorite = o.GetLocalFavorite(), DownloadStatus = o.GetDownloadStatus() }));
        }

        public static int GetLastDownloadEpisodeIndex(this Comic comic)
        {
            lock (LastDownloadEpisodes) return LastDownloadEpisode(comic).Index;
        }

        public static void SetLastDownloadEpisodeIndex(this Comic comic, int index)
        {
            lock (LastDownloadEpisodes) LastDownloadEpisode(comic).Index = index;
        }

        public static void SetLastDownloadEpisodeName(this Comic comic, string name)
        {
            lock (LastDownloadEpisodes) LastDownloadEpisode(comic).Name = name;
        }

        public static DateTime GetLastDownloadTime(this Comic comic)
        {
            DateTime time;
            lock (LastDownloadEpisodes)
                return LastDownloadTimes.TryGetValue(comic.UUID, out time) ? time : new DateTime(comic.GetLatestChangeTime());
        }

        public static void SetLastDownloadTime(this Comic comic, DateTime time)
        {
            lock (LastDownloadEpisodes) LastDownloadTimes[comic.UUID] = time;
        }

        private static LastEpisodeInfo LastDownloadEpisode(Comic comic)
        {
            LastEpisodeInfo info;
            if (!LastDownloadEpisodes.TryGetValue(comic.UUID, out info))
                LastDownloadEpisodes[comic.UUID] = info = new LastEpisodeInfo();
            return info;
        }
    }
}
