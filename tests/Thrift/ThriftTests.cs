/*
 * Checks Thrift in two steps over loopback sockets. First, one ComicReadHistory struct is written
 * on the test thread and read back on a second thread, through framed binary transport. Second, a
 * full Cloud call goes from a ThriftClientBase subclass to a TThreadedServer, whose processor
 * calls a RealProxy stub that plays the Cloud service.
 */
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading;
using IxbeVo.Api.Thrift.Cloud;
using IxbeVo.Communication;
using Thrift.Protocol;
using Thrift.Server;
using Thrift.Transport;
using Xunit;

namespace WelreZa.Tests.Thrift
{
    public class ThriftTests
    {
        [Fact]
        public void StructWrittenOverLoopbackSocketReadsBackEqual()
        {
            // The field values cover a negative id, 1 << 20 (1048576) and a name with non-ASCII
            // characters.
            var sent = new ComicReadHistory { Id = 7, ComicId = -3, EpisodeId = 1 << 20, EpisodeIndex = 2, EpisodeName = "第12话 Ä", CurrPage = 15, UpdateTime = 1400000000 };
            // Port 0 lets the system pick a free port; the client reads it back through
            // server.Port.
            var server = new TServerSocket(0);
            ComicReadHistory received = null;
            // Accept blocks until the client connects, so reading has to happen on its own thread
            // while this thread writes.
            var reader = new Thread(() =>
            {
                var transport = new TFramedTransport(server.Accept());
                received = new ComicReadHistory();
                received.Read(new TBinaryProtocol(transport));
                transport.Close();
            });
            reader.Start();

            var client = new TFramedTransport.Factory().GetTransport(new TSocket("127.0.0.1", server.Port));
            client.Open();
            sent.Write(new TBinaryProtocol(client));
            // The framed transport sends nothing until Flush, which writes the whole frame at
            // once.
            client.Flush();
            // Waits at most five seconds, so a read that never finishes fails the test instead of
            // hanging it.
            Assert.True(reader.Join(5000));
            client.Close();
            server.Close();

            // Compared through ToString, which lists every field of both structs.
            Assert.Equal(sent.ToString(), received.ToString());
        }

        [Fact]
        public void CloudCallRoundTripsThroughClientAndProcessor()
        {
            var serverSocket = new TServerSocket(0);
            var server = new TThreadedServer(new Cloud.Processor((Cloud.Iface)new CloudStub().GetTransparentProxy()), serverSocket);
            // A background thread, so the serving loop cannot keep the test process alive.
            new Thread(server.Serve) { IsBackground = true }.Start();

            Dictionary<int, List<ComicReadHistory>> reply = null;
            new LoopbackCloudClient(serverSocket.Port).Query(c => reply = c.FetchComicReadHistories(new Identifier { UserId = 5 }, new List<int> { 10, 11 }));
            server.Stop();

            // The stub always answers under key 1.
            Assert.Equal(new[] { 1 }, reply.Keys);
            // User 5 asked for ids 10 and 11, so the names come back as "5:10" and "5:11", in the
            // order they were asked.
            Assert.Equal(new[] { "5:10", "5:11" }, reply[1].ConvertAll(h => h.EpisodeName));
        }

        /// <summary>
        /// Points ThriftClientBase at the loopback server by overriding its address, port and
        /// client factory.
        /// </summary>
        private class LoopbackCloudClient : ThriftClientBase<Cloud.Client>
        {
            private readonly int _port;
            public LoopbackCloudClient(int port) { _port = port; }
            protected override string Ip { get { return "127.0.0.1"; } }
            protected override int Port { get { return _port; } }
            protected override Cloud.Client NewClient(TProtocol p) { return new Cloud.Client(p); }
        }

        /// <summary>
        /// Cloud.Iface answering FetchComicReadHistories with one history per id, named user:id.
        /// </summary>
        private class CloudStub : RealProxy
        {
            public CloudStub() : base(typeof(Cloud.Iface)) { }

            /// <summary>
            /// Every call is answered as FetchComicReadHistories: argument 0 is read as the
            /// Identifier and argument 1 as the list of ids.
            /// </summary>
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                var auth = (Identifier)call.Args[0];
                var histories = ((List<int>)call.Args[1]).ConvertAll(id => new ComicReadHistory { Id = id, EpisodeName = auth.UserId + ":" + id });
                var result = new Dictionary<int, List<ComicReadHistory>> { { 1, histories } };
                // The return value is the dictionary; there are no out arguments.
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
