/*
 * Client for the ID service, built on ThriftClientBase. The base class gets the host and port from
 * Ip and Port, both read from Config, and gets each generated client from NewClient. Each lookup
 * runs one generated-client call inside a lambda that it passes to the inherited Query.
 */
using System;
using IxbeVo.Api.Thrift.Serivce;
using IDSerivce = IxbeVo.Api.Thrift.Serivce.IDSerivce;
using TProtocol = Thrift.Protocol.TProtocol;
using IxbeVo.Communication;

namespace WelreZa.Configuration.Communication.Thrift
{
    public class IDThriftClient : ThriftClientBase<IDSerivce.Client>
    {
        protected override String Ip
        {
            get{return WelreZa.Configuration.Config.IdApiHost;}
        }

        protected override int Port
        {
            get{return WelreZa.Configuration.Config.IdApiPort;}
        }

        protected override IDSerivce.Client NewClient(TProtocol p)
        {
            return new IDSerivce.Client(p);
        }

        public int GetUserID(UserIDRequest userIDRequest)
        {
            // id changes only inside the lambda, so the method returns -1 if Query returns without
            // running the call.
            int id = -1;
            this.Query(client => id = client.GetUserID(userIDRequest));
            return id;
        }

        public int GetComicID(ComicIDRequest comicIDRequest)
        {
            int id = -1;
            this.Query(client => id = client.GetComicID(comicIDRequest));
            return id;
        }

        public int GetEpisodeID(EpisodeIDRequest episodeIDRequest)
        {
            int id = -1;
            this.Query(client => id = client.GetEpisodeID(episodeIDRequest));
            return id;
        }
    }

}
