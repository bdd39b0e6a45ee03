using System;
using System.Collections.Generic;
using System.Linq;
using IxbeVo.Api.Thrift.Cloud;

namespace WelreZa.Stubs.Servers
{
    /// <summary>
    /// What the cloud keeps for one user: favourites (comic id, time), subscriptions by comic id,
    /// comic and episode read histories by history id.
    /// </summary>
    public class CloudUser
    {
        public Dictionary<int, int> Favorites = new Dictionary<int, int>();
        public Dictionary<int, ComicSubscription> Subscriptions = new Dictionary<int, ComicSubscription>();
        public Dictionary<int, ComicReadHistory> ComicHistories = new Dictionary<int, ComicReadHistory>();
        public Dictionary<int, EpisodeReadHistory> EpisodeHistories = new Dictionary<int, EpisodeReadHistory>();
    }

    public class CloudState
    {
        public int LastId;
        public Dictionary<int, CloudUser> Users = new Dictionary<int, CloudUser>();
    }

    /// <summary>
    /// The cloud service, kept in cloud.json; comics and episodes come from the catalogue of the ID
    /// service. Every answer is keyed by the status 1 (successful): any identifier is accepted.
    /// </summary>
    public class CloudServer : Cloud.Iface
    {
        private const int Successful = 1;
        private readonly Store<CloudState> _store;
        private readonly Store<Catalogue> _catalogue;

        public CloudServer(string folder, Store<Catalogue> catalogue)
        {
            _store = new Store<CloudState>(folder, "cloud.json");
            _catalogue = catalogue;
        }

        public Dictionary<int, List<ComicStatistics>> FetchComicStatistics(Identifier auth, List<int> ids)
        {
            return Read(auth, (u, c) => ids.ConvertAll(id => new ComicStatistics { ComicId = id, FavoriteCount = _store.Data.Users.Values.Count(o => o.Favorites.ContainsKey(id)) }));
        }

        public Dictionary<int, List<Comic>> FetchComics(Identifier auth, List<int> ids)
        {
            return Read(auth, (u, c) => ids.Where(c.Comics.ContainsKey).Select(id => new Comic { Id = id, Name = c.Comics[id].ComicName, CoverImageUrl = c.Comics[id].CoverURL }).ToList());
        }

        public Dictionary<int, List<Episode>> FetchEpisodesByComicId(Identifier auth, int comicId)
        {
            return Read(auth, (u, c) => c.Episodes.Get(comicId).ToList());
        }

        public Dictionary<int, Dictionary<int, Episode>> FetchEpisodesByIds(Identifier auth, List<int> episodeIds)
        {
            return Read(auth, (u, c) => c.Episodes.Values.SelectMany(e => e).Where(e => episodeIds.Contains(e.Id)).ToDictionary(e => e.Id));
        }

        /// <summary>
        /// The catalogue knows no pages.
        /// </summary>
        public Dictionary<int, List<Image>> FetchImages(Identifier auth, int episodeId)
        {
            return Read(auth, (u, c) => new List<Image>());
        }

        public Dictionary<int, Dictionary<int, int>> FetchEpisodesCounts(Identifier auth, List<int> comicIds)
        {
            return Read(auth, (u, c) => comicIds.Distinct().ToDictionary(id => id, id => c.Episodes.Get(id).Count));
        }

        public Dictionary<int, List<int>> FetchFavoriteComicIds(Identifier auth)
        {
            return Read(auth, (u, c) => u.Favorites.Keys.ToList());
        }

        public Dictionary<int, bool> SendFavoriteComicIds(Identifier auth, Dictionary<int, bool> idFavorites)
        {
            return Write(auth, u =>
            {
                foreach (var pair in idFavorites)
                {
                    if (pair.Value) u.Favorites[pair.Key] = Catalogue.Now;
                    else u.Favorites.Remove(pair.Key);
                }
            });
        }

        public Dictionary<int, bool> SendFavoritecomicIdsWithTimestamp(Identifier auth, Dictionary<int, int> idFavorites)
        {
            return Write(auth, u =>
            {
                foreach (var pair in idFavorites) u.Favorites[pair.Key] = pair.Value;
            });
        }

        /// <summary>
        /// The comics with episodes newer than the user's subscription (or favourite) time, which
        /// is the value: episodes after it are the new ones.
        /// </summary>
        public Dictionary<int, Dictionary<int, int>> FetchUpdatedComicIdsWithTimestamp(Identifier auth, List<int> comicIds)
        {
            return Read(auth, (u, c) => comicIds.Distinct().Where(id => c.Episodes.Get(id).Any(e => e.UpdateTime > Since(u, id))).ToDictionary(id => id, id => Since(u, id)));
        }

        /// <summary>
        /// Subscribing marks the comic's episodes as seen now.
        /// </summary>
        public Dictionary<int, bool> SendSubscriptionComicIds(Identifier auth, Dictionary<int, bool> idSubscriptions)
        {
            return Write(auth, u =>
            {
                foreach (var pair in idSubscriptions)
                {
                    if (!pair.Value) u.Subscriptions.Remove(pair.Key);
                    else lock (_catalogue) Subscribe(auth, u, new ComicSubscription { ComicId = pair.Key, EpisodeCount = _catalogue.Data.Episodes.Get(pair.Key).Count, UpdateTime = Catalogue.Now });
                }
            });
        }

        public Dictionary<int, bool> SendComicSubscriptionsWithTimestamp(Identifier auth, List<ComicSubscription> comicSubscriptions)
        {
            return Write(auth, u => comicSubscriptions.ForEach(s => Subscribe(auth, u, s)));
        }

        public Dictionary<int, List<int>> FetchComicReadHistoryIds(Identifier auth)
        {
            return Read(auth, (u, c) => u.ComicHistories.Keys.ToList());
        }

        public Dictionary<int, List<ComicReadHistory>> FetchComicReadHistories(Identifier auth, List<int> historyIds)
        {
            return Read(auth, (u, c) => historyIds.Where(u.ComicHistories.ContainsKey).Select(id => u.ComicHistories[id]).ToList());
        }

        public Dictionary<int, bool> RemoveComicReadHistories(Identifier auth, List<int> historyIds)
        {
            return Write(auth, u => historyIds.ForEach(id => u.ComicHistories.Remove(id)));
        }

        /// <summary>
        /// One history per comic: a comic's later history takes the id of its earlier one.
        /// </summary>
        public Dictionary<int, bool> SendComicReadHistories(Identifier auth, List<ComicReadHistory> comicReadHistories)
        {
            return Write(auth, u => comicReadHistories.ForEach(h => u.ComicHistories[h.Id = IdOf(u.ComicHistories, o => o.ComicId == h.ComicId)] = h));
        }

        public Dictionary<int, List<int>> FetchEpisodeReadHistoryIds(Identifier auth, int comicId)
        {
            return Read(auth, (u, c) => u.EpisodeHistories.Values.Where(h => h.ComicId == comicId).Select(h => h.Id).ToList());
        }

        public Dictionary<int, List<EpisodeReadHistory>> FetchEpisodeReadHistories(Identifier auth, List<int> historyIds)
        {
            return Read(auth, (u, c) => historyIds.Where(u.EpisodeHistories.ContainsKey).Select(id => u.EpisodeHistories[id]).ToList());
        }

        public Dictionary<int, bool> RemoveEpisodeReadHistories(Identifier auth, List<int> historyIds)
        {
            return Write(auth, u => historyIds.ForEach(id => u.EpisodeHistories.Remove(id)));
        }

        public Dictionary<int, bool> SendEpisodeReadHistories(Identifier auth, List<EpisodeReadHistory> episodeReadHistories)
        {
            return Write(auth, u => episodeReadHistories.ForEach(h => u.EpisodeHistories[h.Id = IdOf(u.EpisodeHistories, o => o.ComicId == h.ComicId && o.EpisodeId == h.EpisodeId)] = h));
        }

        private Dictionary<int, T> Read<T>(Identifier auth, Func<CloudUser, Catalogue, T> read)
        {
            lock (_store)
            {
                lock (_catalogue) return new Dictionary<int, T> { { Successful, read(_store.Data.Users.Get(auth.UserId), _catalogue.Data) } };
            }
        }

        private Dictionary<int, bool> Write(Identifier auth, Action<CloudUser> write)
        {
            lock (_store)
            {
                write(_store.Data.Users.Get(auth.UserId));
                _store.Save();
            }
            return new Dictionary<int, bool> { { Successful, true } };
        }

        private void Subscribe(Identifier auth, CloudUser user, ComicSubscription subscription)
        {
            ComicSubscription kept;
            subscription.Id = user.Subscriptions.TryGetValue(subscription.ComicId, out kept) ? kept.Id : ++_store.Data.LastId;
            subscription.UserId = auth.UserId;
            user.Subscriptions[subscription.ComicId] = subscription;
        }

        private int IdOf<T>(Dictionary<int, T> kept, Func<T, bool> same)
        {
            foreach (var pair in kept)
            {
                if (same(pair.Value)) return pair.Key;
            }
            return ++_store.Data.LastId;
        }

        private static int Since(CloudUser user, int comicId)
        {
            ComicSubscription subscription;
            int favorite;
            return user.Subscriptions.TryGetValue(comicId, out subscription) ? subscription.UpdateTime : user.Favorites.TryGetValue(comicId, out favorite) ? favorite : 0;
        }
    }
}
