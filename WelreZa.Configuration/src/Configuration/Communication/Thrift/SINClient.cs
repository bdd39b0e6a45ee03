/*
 * Singleton Thrift client that sends comic index and episode name pairs to a remote service's
 * FetchEpisodeIds call and returns the ids it answers with. Ip, Port and NewClient feed the base
 * class's connection, and both lookups run their call through Query.
 */
namespace WelreZa.Configuration.Communication.Thrift
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using IxbeVo.Api.Thrift.SINSerivce;
    using IxbeVo.Communication;

    using global::Thrift.Protocol;

    public sealed class SINClient
        : ThriftClientBase<SINService.Client>
    {
        /// <summary>
        /// The private constructor leaves this as the only instance.
        /// </summary>
        public static readonly SINClient Instance = new SINClient();

        private SINClient()
        {
        }

        protected override string Ip
        {
            // A null Config.ServiceHost falls back to the fixed host name.
            get { return Config.ServiceHost ?? "api.sinservice.example"; }
        }

        protected override int Port
        {
            get { return 9545; }
        }

        protected override SINService.Client NewClient(TProtocol p)
        {
            return new SINService.Client(p);
        }

        public Dictionary<int, int> FetchEpisodeCloudIds(Dictionary<int, Tuple<int, string>> episodeNameKeys)
        {
            // Each dictionary key is sent as TmpId, with Item1 as the comic index and Item2 as the
            // episode name.
            var keys = from p in episodeNameKeys
                       select new EpisodeSINKey()
                       {
                           TmpId = p.Key,
                           ComicId = p.Value.Item1,
                           EpisodeName = p.Value.Item2,
                       };


            // This stays empty if Query never invokes the callback.
            Dictionary<int, int> result = new Dictionary<int, int>();
            this.Query(client =>
            {
                result = client.FetchEpisodeIds(keys.ToList());
            }, null);
        
            return result;
        }


        public int FetchEpisodeCloudId(int comicIndex, string episodeName)
        {
            var keys = new List<EpisodeSINKey>()
            {
                new EpisodeSINKey()
                {
                    TmpId = 0,
                    ComicId = comicIndex,
                    EpisodeName = episodeName
                }
            };

            var result = new Dictionary<int, int>();
            this.Query(client =>
            {
                result = client.FetchEpisodeIds(keys);
            }, null);

            // The single key went out with TmpId 0, so its answer is read under 0, and a missing
            // entry returns 0.
            if(result.ContainsKey(0))
            {
                return result[0];
            }

            return 0;
        }
    }
}
