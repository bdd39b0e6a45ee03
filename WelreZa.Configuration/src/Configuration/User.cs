/*
 * Holds a user's identifiers for JSON persistence. It logs in by requesting the login URL
 * asynchronously and, when the reply qualifies, replacing ID with the returned text.
 */
using System;
using System.Net;
using WelreZa.Versioning;
using IxbeVo.Communication;
using Newtonsoft.Json;

namespace WelreZa.Configuration
{
    [JsonObject(MemberSerialization.OptOut)]
    [ClassVersion("2.0.1.0", typeof(UserVersionConvertor))]
    public sealed class User
    {
        [JsonProperty]
        public int UserId { get; set; }

        [JsonProperty]
        public string ID { get; set; }

        [JsonProperty]
        public string Email { get; set; }

        [JsonProperty]
        public string Nickname { get; set; }

        /// <summary>
        /// 获得用户登录的URL
        /// </summary>
        public string LoginUrl
        {
            get 
            {
              // ID is added as a query parameter only when it is non-empty; the version is always
              // sent.
              if (!string.IsNullOrEmpty(ID))
                return string.Format("http://portal.example/login.php?id={0}&v={1}", ID, Config.Version);
              else
                return string.Format("http://portal.example/login.php?v={0}", Config.Version);
            }
        }

        /// <summary>
        /// 执行用户登录
        /// </summary>
        public void Login()
        {
            // Login returns immediately, and ID changes later, inside the completion callback.
            WebClient client = new WebClient();
            client.DownloadStringAsync(new Uri(LoginUrl));
            client.DownloadStringCompleted += (sender, e) =>
            {
                if (e.Error != null) return;

                var Id = e.Result;
                // A failed request, or a reply that is not exactly 5 characters long, leaves ID
                // unchanged.
                if (Id.Length != 5) return;

                // The write to ID happens under a lock on this instance.
                lock (this)
                {
                    this.ID = Id;
                }
            };
        }

        public void Download()
        {
        }
    }
}
