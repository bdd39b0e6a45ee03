/*
 * Thrift wrapper for the ID service. Host and port come from Config, NewClient wraps the given
 * protocol in the generated client, and each Get…ID call goes through the base class's
 * ThreadSafeProcess.
 */
using IxbeVo.Api.Thrift.Serivce;
using Thrift.Protocol;

namespace WelreZa.Configuration.ThriftWrapper
{
    public class IDServiceWrapper: ServiceWrapperBase<IDSerivce.Client>
    {
        protected override string Ip
        {
            get { return Config.IdApiHost; }
        }

        protected override int Port
        {
            get { return Config.IdApiPort; }
        }

        protected override IDSerivce.Client NewClient(TProtocol p)
        {
            return new IDSerivce.Client(p);
        }

        public int GetUserID(UserIDRequest userIDRequest)
        {
            // The id stays -1 unless the lambda runs and assigns the service reply. It is read
            // only after ThreadSafeProcess returns.
            var id = -1;
            ThreadSafeProcess(c => id = c.GetUserID(userIDRequest));
            return id;
        }

        public int GetComicID(ComicIDRequest comicIDRequest)
        {
            var id = -1;
            // Same pattern as GetUserID: -1 unless the call assigns a reply.
            ThreadSafeProcess(c => id = c.GetComicID(comicIDRequest));
            return id;
        }

        public int GetEpisodeID(EpisodeIDRequest episodeIDRequest)
        {
            var id = -1;
            // Same pattern as GetUserID: -1 unless the call assigns a reply.
            ThreadSafeProcess(c => id = c.GetEpisodeID(episodeIDRequest));
            return id;
        }
    }
}
