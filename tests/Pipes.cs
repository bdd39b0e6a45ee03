using System.Collections;
using System.IO;
using System.IO.Pipes;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;

namespace WelreZa.Tests
{
    /// <summary>
    /// Under Mono a closed pipe host leaves accepts waiting on its listening socket (a next one is armed when the
    /// last ends), which the name's next host in this process shares, so its calls may reach the dead host. Closes
    /// those sockets of the names, over two seconds, so the next host listens on a socket of its own.
    /// </summary>
    static class Pipes
    {
        public static void Release(params string[] names)
        {
            var shared = typeof(NamedPipeServerStream).GetNestedType("SharedServer", BindingFlags.NonPublic);
            if (shared == null) return;
            var servers = (IDictionary)shared.GetField("s_servers", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            var socket = shared.GetProperty("ListeningSocket", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            for (var i = 0; i < 10; i++, Thread.Sleep(200))
            {
                lock (servers)
                {
                    foreach (var name in names)
                    {
                        var path = Path.Combine(Path.GetTempPath(), "CoreFxPipe_" + name);
                        if (!servers.Contains(path)) continue;
                        ((Socket)socket.GetValue(servers[path])).Dispose();
                        servers.Remove(path);
                        File.Delete(path);
                    }
                }
            }
        }
    }
}
