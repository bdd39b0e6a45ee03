using System;
using System.Collections.Generic;
using System.Linq;
using IxbeVo.Api.Thrift.Cloud;
using IxbeVo.Api.Thrift.Serivce;
using IxbeVo.Api.Thrift.SINSerivce;

namespace WelreZa.Stubs.Servers
{
    /// <summary>
    /// What the ID and SIN services handed out, shared with the cloud (comics, episodes) and the
    /// common service (names to complete, categories, URLs).
    /// </summary>
    public class Catalogue
    {
        public int LastUserId;
        public int LastEpisodeId;
        public Dictionary<int, ComicIDRequest> Comics = new Dictionary<int, ComicIDRequest>();
        public Dictionary<int, List<Episode>> Episodes = new Dictionary<int, List<Episode>>();
        public HashSet<string> Names = new HashSet<string>();

        public static int Now
        {
            get { return (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds; }
        }

        /// <summary>
        /// A comic's episode by name, added with a new ID (and now as its time) when first named.
        /// </summary>
        public Episode Episode(int comicId, string name)
        {
            List<Episode> episodes = Episodes.Get(comicId);
            Episode episode = episodes.Find(e => e.Name == name);
            if (episode == null) episodes.Add(episode = new Episode { Id = ++LastEpisodeId, Name = name, UpdateTime = Now });
            return episode;
        }
    }

    /// <summary>
    /// The ID service (user, comic and episode IDs) and the SIN service (episode IDs by name).
    /// </summary>
    public class IdServer : IDSerivce.Iface, SINService.Iface
    {
        private readonly Store<Catalogue> _store;

        public IdServer(Store<Catalogue> store)
        {
            _store = store;
        }

        public int GetUserID(UserIDRequest request)
        {
            lock (_store)
            {
                int id = ++_store.Data.LastUserId;
                _store.Save();
                return id;
            }
        }

        /// <summary>
        /// A comic's ID is the hash of its page URL, the number the program itself uses as the
        /// comic's index (Comic.UUID), so the other services are asked about the same number.
        /// </summary>
        public int GetComicID(ComicIDRequest request)
        {
            int id = new Uri(request.ComicURL).AbsoluteUri.GetHashCode() & int.MaxValue;
            lock (_store)
            {
                _store.Data.Comics[id] = request;
                _store.Data.Names.Add(request.ComicName);
                if (request.Aliases != null) _store.Data.Names.UnionWith(request.Aliases);
                _store.Save();
            }
            return id;
        }

        public int GetEpisodeID(EpisodeIDRequest request)
        {
            lock (_store)
            {
                Episode episode = _store.Data.Episode(request.ComicID, request.Name);
                episode.Index = request.Index;
                episode.PageUrl = request.EpisodeURL;
                _store.Save();
                return episode.Id;
            }
        }

        public Dictionary<int, int> FetchEpisodeIds(List<EpisodeSINKey> keys)
        {
            lock (_store)
            {
                Dictionary<int, int> ids = keys.ToDictionary(k => k.TmpId, k => _store.Data.Episode(k.ComicId, k.EpisodeName).Id);
                _store.Save();
                return ids;
            }
        }
    }
}
