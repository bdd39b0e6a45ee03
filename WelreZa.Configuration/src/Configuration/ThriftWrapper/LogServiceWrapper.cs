/*
 * Sends each kind of log record to the logging service over Thrift, using the host and port read
 * from Config. Each public method wraps one client call in ThreadSafeProcess from the base class.
 * That serializes sends under its lock, reconnects and retries on socket or I/O failures, and
 * swallows any other failure without telling the caller.
 */
using IxbeVo.Api.Thrift.Logger;
using Thrift.Protocol;

namespace WelreZa.Configuration.ThriftWrapper
{
    public class LogServiceWrapper : ServiceWrapperBase<IxbeVo.Api.Thrift.Logger.LogReceiveService.Client>
    {
        protected override string Ip
        {
            get { return Config.LogApiHost; }
        }

        protected override int Port
        {
            get { return Config.LogApiPort; }
        }

        /// <summary>
        /// The base class calls this each time it builds a transport, once at construction and
        /// again before every retry, so each reconnect gets a new client.
        /// </summary>
        protected override LogReceiveService.Client NewClient(TProtocol p)
        {
            return new LogReceiveService.Client(p);
        }

        public void Startup(StartupLog log)
        {
            ThreadSafeProcess(client => client.ReceiveStartupLog(log));
        }

        public void Status(StatusLog log)
        {
            ThreadSafeProcess(client => client.ReceiveStatusLog(log));
        }

        public void Search(SearchLog log)
        {
            ThreadSafeProcess(client => client.ReceiveSearchLog(log));
        }

        public void Browse(BrowseLog log)
        {
            ThreadSafeProcess(client => client.ReceiveBrowseLog(log));
        }

        public void Collect(CollectLog log)
        {
            ThreadSafeProcess(client => client.ReceiveCollectLog(log));
        }

        public void EpisodeDown(EpisodeDownLog log)
        {
            ThreadSafeProcess(client => client.ReceiveEpisodeDownLog(log));
        }

        public void WelreZa(WelreZaLog log)
        {
            ThreadSafeProcess(client => client.ReceiveWelreZaLog(log));
        }

        public void Error(ErrorLog log)
        {
            ThreadSafeProcess(client => client.ReceiveErrorLog(log));
        }
    }
}
