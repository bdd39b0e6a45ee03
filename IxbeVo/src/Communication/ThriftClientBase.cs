using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Thrift.Protocol;
using Thrift.Transport;

namespace IxbeVo.Communication
{
    /// <summary>
    /// Base of the Thrift clients. Each query opens a framed binary connection to Ip:Port, runs the
    /// action on a new client and closes the connection; queries of one instance run one at a time.
    /// I/O and socket failures are retried on a new connection; what still fails goes to error.
    /// </summary>
    public abstract class ThriftClientBase<TClient>
    {
        protected abstract string Ip { get; }
        protected abstract int Port { get; }
        protected abstract TClient NewClient(TProtocol p);

        /// <summary>
        /// Retries after the first failed attempt, so at most 4 attempts in all.
        /// </summary>
        protected int _retryTimes = 3;
        private readonly object _lock = new object();

        public void Query(Action<TClient> action, Action<Exception> error = null)
        {
            if (action == null) return;

            lock (_lock)
            {
                for (int attempt = 0; ; attempt++)
                {
                    TTransport transport = new TFramedTransport.Factory().GetTransport(new TSocket(Ip, Port));
                    try
                    {
                        transport.Open();
                        action(NewClient(new TBinaryProtocol(transport)));
                        return;
                    }
                    catch (Exception e)
                    {
                        if ((e is IOException || e is SocketException) && attempt < _retryTimes) continue;
                        if (error != null) error(e);
                        return;
                    }
                    finally
                    {
                        transport.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Runs Query on the thread pool.
        /// </summary>
        public void QueryAsync(Action<TClient> action, Action<Exception> error = null)
        {
            ThreadPool.QueueUserWorkItem(o => Query(action, error));
        }
    }
}
