// Small replacement of the synchronous Apache Thrift 0.9 C# runtime (the NuGet ApacheThrift is
// async-only): a server loop that runs each connection on its own thread, framed binary protocol
// (what every client in this code speaks).
using System;
using System.Threading;
using Thrift.Protocol;
using Thrift.Transport;

namespace Thrift.Server
{
    public class TThreadedServer
    {
        private readonly TProcessor _processor;
        private readonly TServerSocket _serverTransport;
        private volatile bool _stop;

        public TThreadedServer(TProcessor processor, TServerSocket serverTransport)
        {
            _processor = processor;
            _serverTransport = serverTransport;
        }

        /// <summary>
        /// Accepts connections until Stop; blocks the calling thread.
        /// </summary>
        public void Serve()
        {
            while (true)
            {
                TTransport client;
                try
                {
                    client = _serverTransport.Accept();
                }
                catch (Exception)
                {
                    if (_stop) return;
                    throw;
                }
                new Thread(() => ServeClient(client)) { IsBackground = true }.Start();
            }
        }

        public void Stop()
        {
            _stop = true;
            _serverTransport.Close();
        }

        private void ServeClient(TTransport client)
        {
            TTransport transport = new TFramedTransport(client);
            TProtocol protocol = new TBinaryProtocol(transport);
            try
            {
                while (_processor.Process(protocol, protocol))
                {
                }
            }
            catch (Exception)
            {
                // A broken or closed connection ends its own thread only.
            }
            finally
            {
                transport.Close();
            }
        }
    }
}
