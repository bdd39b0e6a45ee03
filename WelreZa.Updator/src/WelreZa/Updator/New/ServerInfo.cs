/*
 * Resolves a host name and publishes the address and port into the shared Config, where
 * UpdateServiceWrapper reads them to reach the update server.
 */
using System.Net;

namespace WelreZa.Updator.New
{
    public sealed class ServerInfo
    {
        public string HostName { get; set; }
        public string IP { get; set; }
        public int Port { get; set; }
        public ServerInfo(string hostName, int port)
        {
            this.HostName = hostName;
            this.IP = GetIP(hostName);
            this.Port = port;

            Config.IP = IP;
            Config.Port = port;
        }
        /// <summary>
        /// Returns the first DNS address as text; if the lookup throws, the host string itself is
        /// used, and an empty address list gives null.
        /// </summary>
        private string GetIP(string host)
        {
            try
            {
                IPHostEntry entry = Dns.GetHostEntry(host);
                var list = entry.AddressList;
                if (list.Length > 0)
                {
                    return list[0].ToString();
                }
            }
            catch
            {
                return host;
            }
            return null;
        }
    }
}
