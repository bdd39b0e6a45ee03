using System.Collections.Generic;
using Newtonsoft.Json.Linq;


namespace WelreZa.Configuration.Property
{
    public sealed class EpisodePropertyJTokenActor_2010_2020 :  IEpisodePropertyJTokenLinkActor
    {
        /// <summary>
        /// 下载状态转换字典
        /// </summary>
        private static Dictionary<int, int> downloadStatusDict;

        /// <summary>
        /// 下载状态转换字典
        /// </summary>
        private Dictionary<int, int> DownloadStatusDict
        {
            // Built lazily and shared by all instances; it maps old status codes to new ones, for
            // example old 1 becomes 2, old 3 becomes 5 and old 4 becomes 7.
            get { return downloadStatusDict ?? (downloadStatusDict = new Dictionary<int, int>(5) {{0, 0},{1, 2},{2, 4},{3, 5},{4, 7}}); }
        }

        public System.Version From
        {
            get { return new System.Version("2" + ".0.1.0"); }
        }

        public System.Version To
        {
            get { return new System.Version("2" + ".0.2.0"); }
        }

        public EpisodePropertyJTokenLinkAction Action
        {
            get { return new EpisodePropertyJTokenLinkAction(LinkAction); }
        }

        private void LinkAction(ref JToken jToken)
        {
            JObject jObj           = jToken as JObject;
            JToken downloadStatus = jToken["DownloadStatus"];

            if (jObj != null)
            {
                // The loader has already used ComicHash and EpisodeHash for its lookup, and it
                // passes a deep clone here, so the cached global entry keeps these fields.
                jObj.Remove("ComicHash");
                jObj.Remove("EpisodeHash");
                jObj.Remove("EpisodeId");

                int value = downloadStatus.Value<int>();

                // Codes outside the table, such as 9, reset to 0, which the table also keeps as 0.
                if (DownloadStatusDict.ContainsKey(value))
                {
                    jObj["DownloadStatus"] = DownloadStatusDict[value];
                }
                else
                {
                   jObj["DownloadStatus"] = 0;
                }
            }
        }

        private void RemoveJToken(JToken token)
        {
            if (token != null)
            {
               token.Remove();
            }


        }
    }
}
