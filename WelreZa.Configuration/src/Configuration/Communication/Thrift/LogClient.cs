using IxbeVo.Api.Thrift.Logger;
using IxbeVo.Communication;
using Thrift.Protocol;
using LogReceiveService = IxbeVo.Api.Thrift.Logger.LogReceiveService;
using TClient = IxbeVo.Api.Thrift.Logger.LogReceiveService.Client;

namespace WelreZa.Configuration.Communication.Thrift
{
    /// <summary>
    /// client for log api
    /// </summary>
    public class LogClient : ThriftClientBase<TClient>
    {
        /// <summary>
        /// Host and port come from Config, so every call goes to the endpoint configured at that
        /// moment.
        /// </summary>
        protected override string Ip
        {
            get { return Config.LogApiHost; }
        }

        protected override int Port
        {
            get { return Config.LogApiPort; }
        }

        protected override TClient NewClient(TProtocol p)
        {
            return new TClient(p);
        }

        /// <summary>
        /// upload startup log
        /// </summary>
        public void Startup(StartupLog log)
        {
            // Each upload passes null as the second argument to Query, so nothing is handed back
            // to the caller.
            Query(client => client.ReceiveStartupLog(log), null);
        }

        /// <summary>
        /// upload status log
        /// </summary>
        public void Status(StatusLog log)
        {
            Query(client => client.ReceiveStatusLog(log), null);
        }

        /// <summary>
        /// upload search log
        /// </summary>
        public void Search(SearchLog log)
        {
            Query(client => client.ReceiveSearchLog(log), null);
        }

        /// <summary>
        /// upload brwose log
        /// </summary>
        public void Browse(BrowseLog log)
        {
            Query(client => client.ReceiveBrowseLog(log), null);
        }

        /// <summary>
        /// upload collect log
        /// </summary>
        public void Collect(CollectLog log)
        {
            Query(client => client.ReceiveCollectLog(log), null);
        }

        /// <summary>
        /// upload episode download log
        /// </summary>
        public void EpisodeDown(EpisodeDownLog log)
        {
            Query(client => client.ReceiveEpisodeDownLog(log), null);
        }

        /// <summary>
        /// upload comic download log
        /// </summary>
        public void WelreZa(WelreZaLog log)
        {
            Query(client => client.ReceiveWelreZaLog(log), null);
        }

        /// <summary>
        /// upload error log
        /// </summary>
        public void Error(ErrorLog log)
        {
            Query(client => client.ReceiveErrorLog(log), null);
        }
    }
}
