/*
 * Holds the user's persisted identity and refreshes it from the server. Login builds LoginUrl,
 * adding the current ID when there is one, and starts an asynchronous download. The completion
 * handler takes the response as the new ID only when it is exactly five characters long. Any error
 * or other response leaves the ID unchanged.
 */
using Newtonsoft.Json;
using System.Net;
using System;

namespace WelreZa.UI.Configuration
{
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class User
    {
        [JsonProperty]
        public string ID { get; set; }

        [JsonProperty]
        public string Email { get; set; }

        /// <summary>
        /// When ID is null or empty the id parameter is left out, so the server sees only the
        /// version.
        /// </summary>
        public string LoginUrl
        {
            get
            {
                if (!String.IsNullOrEmpty(ID))
                {
                    return String.Format("http://comics-site.example/login.php?id={0}&v={1}", ID, Config.Version);
                }
                return String.Format("http://comics-site.example/login.php?v={0}", Config.Version);
            }
        }

        public void Login()
        {
            var client = new WebClient();
            client.DownloadStringAsync(new Uri(LoginUrl));
            client.DownloadStringCompleted += client_DownloadStringCompleted;
        }

        public void Download()
        {

        }

        void client_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                return;
            }

            string id = e.Result;
            // A five-character reply, such as a five-digit ID, replaces ID; a reply of any other
            // length, including an empty one, is ignored.
            if (id.Length == 5)
            {
                lock (this)
                {
                    ID = id;
                }
            }
        }
    }
}
