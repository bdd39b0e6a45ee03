// Stand-in for the product's Thrift servers: one program serving, on 127.0.0.1, every service the
// code calls, each keeping what it is sent in a data folder, so it survives a restart.
// Start: mono Servers.exe [data folder, default serverdata beside the program]
// Ports: log 9091, vote 9092, update 9093 (both updator generations; the update files over HTTP
// on 9095), common 9094, ID 10000, SIN 9545, cloud 9546.
// Data folder: catalogue.json (IDs handed out, comics and episodes, names to complete),
// votes.json, cloud.json (each user's favourites, subscriptions, read histories), logs.txt and
// reports.txt (one line per log or error report), update/app/<version>/ and
// update/updator/<version>/ (the files of each version, paths inside kept), update/sites/*.cdp.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using IxbeVo.Api.Thrift.Cloud;
using IxbeVo.Api.Thrift.CommonService;
using IxbeVo.Api.Thrift.Logger;
using IxbeVo.Api.Thrift.Serivce;
using IxbeVo.Api.Thrift.SINSerivce;
using IxbeVo.Api.Thrift.Vote;
using Newtonsoft.Json;
using Thrift;
using Thrift.Protocol;
using Thrift.Server;
using Thrift.Transport;

namespace WelreZa.Stubs.Servers
{
    public class Program
    {
        public static void Main(string[] args)
        {
            string folder = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "serverdata");
            new ServerHost(folder);
            Console.WriteLine("Servers listening on 127.0.0.1, data in " + Path.GetFullPath(folder));
            Thread.Sleep(Timeout.Infinite);
        }
    }

    /// <summary>
    /// Starts every service on its port; Stop closes them all.
    /// </summary>
    public class ServerHost
    {
        public const int UpdatePort = 9093, UpdateFilesPort = 9095;
        private readonly List<Action> _stops = new List<Action>();

        /// <summary>
        /// A port already taken stops what was started and throws.
        /// </summary>
        public ServerHost(string folder)
        {
            try
            {
                Start(folder);
            }
            catch
            {
                Stop();
                throw;
            }
        }

        public void Stop()
        {
            foreach (Action stop in _stops) stop();
        }

        private void Start(string folder)
        {
            Directory.CreateDirectory(folder);
            var catalogue = new Store<Catalogue>(folder, "catalogue.json");
            var ids = new IdServer(catalogue);
            Serve(9091, new LogReceiveService.Processor(new LogServer(folder, catalogue)));
            Serve(9092, new ComicVoteService.Processor(new VoteServer(folder)));
            Serve(9094, new QXCommonService.Processor(new CommonServer(folder, catalogue)));
            Serve(10000, new IDSerivce.Processor(ids));
            Serve(9545, new SINService.Processor(ids));
            Serve(9546, new Cloud.Processor(new CloudServer(folder, catalogue)));
            string updates = Path.Combine(folder, "update");
            var update = new UpdateServer(updates, "http://127.0.0.1:" + UpdateFilesPort + "/");
            ServeBothFramings(UpdatePort, new IxbeVo.Api.Thrift.Updator.UpdateService.Processor(update), new global::UpdateService.Processor(update));
            ServeFiles(UpdateFilesPort, updates);
        }

        private void Serve(int port, TProcessor processor)
        {
            var server = new TThreadedServer(processor, new TServerSocket(port));
            new Thread(server.Serve) { IsBackground = true }.Start();
            _stops.Add(server.Stop);
        }

        /// <summary>
        /// The new updator frames its messages, the old one does not: an unframed message starts
        /// with the version byte 0x80, a frame with its length.
        /// </summary>
        private void ServeBothFramings(int port, TProcessor framed, TProcessor unframed)
        {
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            _stops.Add(listener.Stop);
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client;
                    try { client = listener.AcceptTcpClient(); }
                    catch { return; }
                    new Thread(() =>
                    {
                        try
                        {
                            var transport = new PeekedTransport(client);
                            var protocol = new TBinaryProtocol(transport.Unframed ? (TTransport)transport : new TFramedTransport(transport));
                            while ((transport.Unframed ? unframed : framed).Process(protocol, protocol)) { }
                        }
                        catch { }
                        finally { client.Close(); }
                    }) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// The updators download the files named in their answers from here. Served by callbacks:
        /// Mono's HttpListener.Close does not wake a thread waiting in GetContext.
        /// </summary>
        private void ServeFiles(int port, string folder)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            _stops.Add(listener.Close);
            string root = Path.GetFullPath(folder) + Path.DirectorySeparatorChar;
            AsyncCallback serve = null;
            serve = result =>
            {
                try
                {
                    HttpListenerContext context = listener.EndGetContext(result);
                    listener.BeginGetContext(serve, null);
                    string path = Path.GetFullPath(root + Uri.UnescapeDataString(context.Request.Url.AbsolutePath.TrimStart('/')));
                    if (path.StartsWith(root) && File.Exists(path))
                    {
                        byte[] bytes = File.ReadAllBytes(path);
                        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    }
                    else context.Response.StatusCode = 404;
                    context.Response.Close();
                }
                catch { }
            };
            listener.BeginGetContext(serve, null);
        }
    }

    /// <summary>
    /// An accepted connection whose first byte was read to tell the framing; Read gives it back first.
    /// </summary>
    internal class PeekedTransport : TTransport
    {
        private readonly TcpClient _client;
        private readonly Stream _stream;
        private int _first;
        public readonly bool Unframed;

        public PeekedTransport(TcpClient client)
        {
            _client = client;
            _stream = client.GetStream();
            _first = _stream.ReadByte();
            Unframed = _first == 0x80;
        }

        public override bool IsOpen { get { return _client.Connected; } }
        public override void Open() { }
        public override void Close() { _client.Close(); }
        public override void Write(byte[] buf, int off, int len) { _stream.Write(buf, off, len); }
        public override void Flush() { _stream.Flush(); }

        public override int Read(byte[] buf, int off, int len)
        {
            if (_first < 0) return _stream.Read(buf, off, len);
            buf[off] = (byte)_first;
            _first = -1;
            return 1;
        }
    }

    /// <summary>
    /// State of a service, kept as JSON in the data folder and written again after each change;
    /// callers lock the store while they use Data.
    /// </summary>
    public class Store<T> where T : new()
    {
        private readonly string _path;
        public readonly T Data;

        public Store(string folder, string name)
        {
            _path = Path.Combine(folder, name);
            Data = File.Exists(_path) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(_path)) : new T();
        }

        public void Save()
        {
            File.WriteAllText(_path, JsonConvert.SerializeObject(Data, Formatting.Indented));
        }
    }

    internal static class DictionaryExtension
    {
        public static TValue Get<TKey, TValue>(this Dictionary<TKey, TValue> dict, TKey key) where TValue : new()
        {
            TValue value;
            if (!dict.TryGetValue(key, out value)) dict[key] = value = new TValue();
            return value;
        }
    }
}
