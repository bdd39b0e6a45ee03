using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using IxbeVo.Api.Thrift.Logger;
using IxbeVo.Api.Thrift.Vote;

namespace WelreZa.Stubs.Servers
{
    /// <summary>
    /// The vote service: each user's latest score per comic, kept in votes.json (comic, user, score).
    /// </summary>
    public class VoteServer : ComicVoteService.Iface
    {
        private readonly Store<Dictionary<int, Dictionary<int, int>>> _store;

        public VoteServer(string folder)
        {
            _store = new Store<Dictionary<int, Dictionary<int, int>>>(folder, "votes.json");
        }

        public void SendComicVoteLog(ComicVoteLog log)
        {
            lock (_store)
            {
                _store.Data.Get(log.ComicID)[log.UserID] = log.Scores;
                _store.Save();
            }
        }

        /// <summary>
        /// The average with one decimal; empty while nobody voted.
        /// </summary>
        public string GetComicAvgScores(int comicId)
        {
            Dictionary<int, int> votes;
            lock (_store)
            {
                return _store.Data.TryGetValue(comicId, out votes) ? votes.Values.Average().ToString("0.0", CultureInfo.InvariantCulture) : string.Empty;
            }
        }
    }
}
