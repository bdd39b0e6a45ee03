// Stand-in for the comic web sites of the site plug-ins 014-019: a small HTTP proxy on 127.0.0.1.
// It answers absolute-URI proxy requests for any host from <data>/<host>/<path>: a path ending in "/"
// reads index.html, a query "?q" is looked up as "<path>_q" first; an empty file is served as a tiny
// PNG; <data>/<host>/_cookie, when present, is sent as Set-Cookie. Anything else is 404.
// A request sent straight to it (a path and a Host header) is answered the same way, so on port 80 it
// also stands in for the product's web host at ServiceHost 127.0.0.1 (<data>/127.0.0.1: the settings'
// connection test page ok.php); requests for this machine never go through a proxy.
// Start: mono SiteProxy.exe <port> [data folder, default sitedata beside the program]
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace WelreZa.Stubs.Sites
{
    public class SiteProxy
    {
        static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAAAAAA6fptVAAAACklEQVR4nGNgAAAAAgABSK+kcQAAAABJRU5ErkJggg==");
        readonly TcpListener listener;
        readonly string folder;

        public SiteProxy(int port, string folder)
        {
            this.folder = folder;
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public int Port
        {
            get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        public void Stop()
        {
            listener.Stop();
        }

        static void Main(string[] args)
        {
            var proxy = new SiteProxy(int.Parse(args[0]), args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sitedata"));
            Console.WriteLine("Sites proxy on 127.0.0.1:{0}", proxy.Port);
            Thread.Sleep(Timeout.Infinite);
        }

        void Accept()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (SocketException)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(o =>
                {
                    try
                    {
                        Serve(client);
                    }
                    catch (Exception)
                    {
                        // a client that hangs up early must not end the program
                    }
                });
            }
        }

        void Serve(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            {
                var reader = new StreamReader(stream, Encoding.ASCII);
                var target = reader.ReadLine().Split(' ')[1];
                string line, hostHeader = null;
                while (!string.IsNullOrEmpty(line = reader.ReadLine()))
                {
                    if (line.StartsWith("Host:", StringComparison.OrdinalIgnoreCase)) hostHeader = line.Substring(5).Trim();
                }
                var uri = new Uri(target.StartsWith("/") ? "http://" + hostHeader + target : target);
                var host = Path.Combine(folder, uri.Host);
                var path = host + Uri.UnescapeDataString(uri.AbsolutePath) + (uri.AbsolutePath.EndsWith("/") ? "index.html" : "");
                var file = File.Exists(path + "_" + uri.Query.TrimStart('?')) ? path + "_" + uri.Query.TrimStart('?') : path;
                var body = File.Exists(file) ? File.ReadAllBytes(file) : null;
                var head = new StringBuilder(body == null ? "HTTP/1.1 404 Not Found\r\n" : "HTTP/1.1 200 OK\r\n");
                head.Append(body != null && body.Length == 0 ? "Content-Type: image/png\r\n" : "Content-Type: text/html; charset=utf-8\r\n");
                if (File.Exists(Path.Combine(host, "_cookie")))
                {
                    head.Append("Set-Cookie: ").Append(File.ReadAllText(Path.Combine(host, "_cookie")).Trim()).Append("\r\n");
                }
                body = body != null && body.Length == 0 ? Png : body ?? new byte[0];
                // Mono's client keeps a connection to a proxy unless Proxy-Connection says close, and then
                // sends its next request on it at times before it sees this close: ReceiveFailure.
                head.Append("Content-Length: ").Append(body.Length).Append("\r\nConnection: close\r\nProxy-Connection: close\r\n\r\n");
                var bytes = Encoding.UTF8.GetBytes(head.ToString());
                stream.Write(bytes, 0, bytes.Length);
                stream.Write(body, 0, body.Length);
            }
        }
    }
}
