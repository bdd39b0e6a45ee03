/*
 * Supplies WebClient instances whose HTTP requests carry a long timeout. The file items and site
 * pack items use them for their blocking downloads.
 */
using System;
using System.Net;

namespace WelreZa.Updator.New
{
    public static class DownloadExtension
    {
        public class TimeoutWebClient : WebClient
        {
            private int _timeout;

            public TimeoutWebClient()
            {
                // The value is in milliseconds, so 500000 is 500 seconds, and it is applied to
                // every request this client makes.
                _timeout = 500000;
            }

            protected override WebRequest GetWebRequest(Uri address)
            {
                // The cast only works for HTTP or HTTPS addresses; any other scheme gives a
                // request that is not an HttpWebRequest, and the cast throws InvalidCastException.
                HttpWebRequest request = (HttpWebRequest)base.GetWebRequest(address);
                request.Timeout = _timeout;
                return request;
            }
        }

        public static WebClient GetWebClient()
        {
            return new TimeoutWebClient();
        }
    }
}
