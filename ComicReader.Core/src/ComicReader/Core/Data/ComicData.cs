using System;
using IxbeVo.Api.WCF;
using ComicReader.Core.Keys;

namespace ComicReader.Core.Data
{
    /// <summary>
    /// The comic the reader shows: its episodes as the main program gives them, and the read
    /// position, which goes back to the main program whenever it moves.
    /// </summary>
    public class ComicData
    {
        private Action _loadError;

        public ComicData(int index, int sectionId, string name)
        {
            Index = index;
            SectionId = sectionId;
            Name = name;
            Episodes = new EpisodeDataCollection(index, new EpisodeReadInfo[0]);
        }

        public int Index { get; private set; }

        public int SectionId { get; private set; }

        public string Name { get; private set; }

        public EpisodeDataCollection Episodes { get; private set; }

        public int CurrentEpisodeIndex { get; private set; }

        public int CurrentImageIndex { get; private set; }

        public event Action<int, int, string, int> EpisodeDataRefresh;

        public event Action<int, int> ImageDataRefresh;

        public event Action<int, int, int> Reset;

        public void OnLoadError(Action callback)
        {
            _loadError += callback;
        }

        /// <summary>
        /// Fetches the comic from the main program; when it gives none, the load-error callbacks
        /// run and false is returned.
        /// </summary>
        public bool Load(int comicIndex, int sectionId)
        {
            ComicReadInfo info = null;
            lock (HostApplication.Channel)
            {
                HostApplication.Channel.Query(c => info = c.FetchComicReadInfo(comicIndex, sectionId));
            }
            if (info == null)
            {
                _loadError?.Invoke();
                return false;
            }
            Index = comicIndex;
            SectionId = sectionId;
            Name = info.ComicName;
            Episodes = new EpisodeDataCollection(comicIndex, info.EpisodeInfos);
            CurrentEpisodeIndex = info.CurrentEpisodeIndex;
            CurrentImageIndex = info.CurrentImageIndex;
            return true;
        }

        /// <summary>
        /// Shows another comic, as the main program asks when the reader already runs.
        /// </summary>
        public void ResetComic(int comicIndex, int sectionId)
        {
            if (Load(comicIndex, sectionId))
                Reset?.Invoke(Index, CurrentEpisodeIndex, CurrentImageIndex);
        }

        public void GetAverageScore(int comicIndex, Action<string> callback)
        {
            HostApplication.Send(c => callback(c.GetComicScore(comicIndex)));
        }

        public void GetScoreStarCount(int comicIndex, Action<int> callback)
        {
            HostApplication.Send(c => callback(c.GetComicScoreStarCount(comicIndex)));
        }

        public void SetScoreStarCount(int comicIndex, int count)
        {
            HostApplication.Send(c => c.SendComicScoreStarCount(comicIndex, count));
        }

        public void MoveNextEpisode(Action<int> callback)
        {
            Goto(CurrentEpisodeIndex + 1, callback);
        }

        public void MovePrivousEpisode(Action<int> callback)
        {
            Goto(CurrentEpisodeIndex - 1, callback);
        }

        /// <summary>
        /// Goes to the episode's first page; past either end it stays. The callback gets the
        /// episode it is on.
        /// </summary>
        public void Goto(int index, Action<int> callback)
        {
            if (index >= 0 && index < Episodes.Count)
                ResetCurrentEpisode(index, 0);
            callback(CurrentEpisodeIndex);
        }

        public void DownloadNextEpisode()
        {
            DownloadEpisode(CurrentEpisodeIndex + 1);
        }

        public void DownloadPrivousEpisode()
        {
            DownloadEpisode(CurrentEpisodeIndex - 1);
        }

        private void DownloadEpisode(int episodeIndex)
        {
            var comicIndex = Index;
            if (episodeIndex >= 0 && episodeIndex < Episodes.Count)
                HostApplication.Send(c => c.DownloadEpisode(comicIndex, episodeIndex));
        }

        /// <summary>
        /// The read position, also sent to the main program for its reading history.
        /// </summary>
        public void ResetCurrentEpisode(int episodeIndex, int imageIndex)
        {
            var comicIndex = Index;
            var sectionId = SectionId;
            CurrentEpisodeIndex = episodeIndex;
            CurrentImageIndex = imageIndex;
            HostApplication.Send(c => c.SendComicReadInfo(comicIndex, sectionId, episodeIndex, imageIndex));
        }

        /// <summary>
        /// The page's path, type index, width and height; null when there is no such page.
        /// </summary>
        public Tuple<string, int, int, int> GetImagePath(int episodeIndex, int imageIndex)
        {
            var episode = Episodes[new EpisodeKey(Index, episodeIndex)];
            if (episode == null || imageIndex < 0 || imageIndex >= episode.Images.Count)
                return null;
            var image = episode.Images[imageIndex];
            return Tuple.Create(image.Path, (int)image.ImageType, image.Width, image.Height);
        }

        /// <summary>
        /// The main program downloads (Start), deleted (Clear) or finished (Done) an episode: its
        /// pages are read again.
        /// </summary>
        public void RefreshEpisode(EpisodeDownloadInfo info)
        {
            var episode = Episodes[new EpisodeKey(info.ComicIndex, info.EpisodeIndex)];
            if (episode == null)
                return;
            episode.IsDownloaded = info.Downloaded;
            episode.IsDownloading = info.Status == EpisodeStatus.Start;
            episode.Clear();
            EpisodeDataRefresh?.Invoke(info.ComicIndex, info.EpisodeIndex, episode.Name, (int)info.Status);
        }

        public void RefreshImage(int comicIndex, int episodeIndex, int imageIndex)
        {
            var episode = Episodes[new EpisodeKey(comicIndex, episodeIndex)];
            if (episode == null)
                return;
            episode.Clear();
            ImageDataRefresh?.Invoke(episodeIndex, imageIndex);
        }
    }
}
