/*
 * Sets the process-wide default proxy used by WebRequest and WebClient to none, the system proxy,
 * or a given host and port. It also starts an asynchronous download from the configured test
 * address so that the caller can check whether the chosen proxy works.
 */
using System;

namespace WelreZa.UI.Configuration
{
    using System;
    using System.Windows.Forms;
    using System.Net;
    using WelreZa.Configuration;

    public static class NetworkConfig
    {
        public static void SetProxyToNull()
        {
            // With no default proxy, later requests that fall back on the default connect
            // directly.
            WebRequest.DefaultWebProxy = null;
        }

        public static void SetProxyAsSystemProxy()
        {
            WebRequest.DefaultWebProxy = WebRequest.GetSystemWebProxy();
        }

        public static void SetProxy(string url, string port, string username, string password)
        {
            Uri uri = null;
            try
            {
                uri = new Uri(string.Format("http://{0}:{1}", url, port));
            }
            catch
            {
                // Any parse failure is replaced by a plain Exception carrying a user-facing
                // message, so the original error details are dropped.
                throw new Exception("服务器地址或端口有误！");
            }
            WebProxy proxy = new WebProxy(uri);
            // Credentials are attached when either the user name or the password is non-empty, so
            // a user name without a password still sets them.
            if (!string.IsNullOrEmpty(username) || !string.IsNullOrEmpty(password))
            {
                proxy.Credentials = new NetworkCredential(username, password);
            }

            WebRequest.DefaultWebProxy = proxy;
        }

        public static void TestConnection(DownloadStringCompletedEventHandler client_DownloadStringCompleted)
        {
            WebClient client = new WebClient();
            Uri uri = new Uri(Config.TestConnectionUrl);
            client.DownloadStringAsync(uri);
            client.DownloadStringCompleted += client_DownloadStringCompleted;
        }
    }
}
