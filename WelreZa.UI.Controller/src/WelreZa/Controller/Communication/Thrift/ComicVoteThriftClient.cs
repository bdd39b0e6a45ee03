using System;
using IxbeVo.Api.Thrift.Logger;
using IxbeVo.Api.Thrift.Vote;
using IxbeVo.Communication;
using WelreZa.Configuration;
using Thrift.Protocol;

namespace WelreZa.Controller.Communication.Thrift
{
    /// <summary>
    /// Client of the rating service at the configured host and port. Failures are dropped: a vote
    /// may be lost, and a score that could not be read is an empty string.
    /// </summary>
    public class ComicVoteThriftClient : ThriftClientBase<ComicVoteService.Client>
    {
        protected override string Ip
        {
            get { return Config.VoteApiHost; }
        }

        protected override int Port
        {
            get { return Config.VoteApiPort; }
        }

        protected override ComicVoteService.Client NewClient(TProtocol p)
        {
            return new ComicVoteService.Client(p);
        }

        public void SendComicVoteLog(ComicVoteLog log)
        {
            QueryAsync(client => client.SendComicVoteLog(log));
        }

        /// <summary>
        /// done runs on a pool thread with the comic id and its score, even after a failure.
        /// </summary>
        public void GetComicAvgScores(int comicId, Action<int, string> done)
        {
            System.Threading.ThreadPool.QueueUserWorkItem(o =>
            {
                string avgScores = SynGetComicAvgScores(comicId);
                if (done != null)
                {
                    done(comicId, avgScores);
                }
            });
        }

        public string SynGetComicAvgScores(int comicId)
        {
            string avgScores = string.Empty;
            Query(client => avgScores = client.GetComicAvgScores(comicId));
            return avgScores;
        }
    }
}
