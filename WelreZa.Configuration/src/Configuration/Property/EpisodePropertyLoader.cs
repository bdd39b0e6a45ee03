/*
 * Loads and saves episode properties, either from a per-episode file or from the EpisodeProperties
 * array inside the global properties JToken. Global entries are indexed on the first lookup into a
 * static dictionary keyed by the hash codes of the comic and episode page URLs. A hit is
 * deep-cloned, upgraded by the version linker from Config.CreateVersion to Config.Version, and
 * then deserialized. Saving first tries to delete the local file and then writes to the store file
 * name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelreZa.Configuration.Enum;
using WelreZa.Configuration.Serialize;
using WelreZa.Core.Extension;
using WelreZa.Core.Model;
using IxbeVo.IO;
using Newtonsoft.Json.Linq;


namespace WelreZa.Configuration.Property
{
    public static class EpisodePropertyLoader
    {
        public static readonly string EpisodePropertyFileExt     = ".ep";
        public static readonly string EpisodePropertyFileFuzzyExt= "*.ep";
        public static readonly string EPISODESIGN                = "c4mep";

        /// <summary>
        /// Stays null until the first global lookup and is then filled only that once, so later
        /// changes to the global JToken do not reach this index.
        /// </summary>
        private static Dictionary<EpisodePropertyHashKey, JToken> episodePropertyJTokenDict;

        public static EpisodeProperty LoadEpisodePropertyFromFile(string fileName)
        {
            return PropertiesManager.LoadProperty<EpisodeProperty>(fileName, EPISODESIGN, true);
        }

        public static EpisodeProperty LoadEpisodePropertyFromGlobal(Episode episode)
        {
            // The key is built from string.GetHashCode of the two page URLs and must equal the
            // ComicHash and EpisodeHash values stored in the global entries for a hit.
            EpisodePropertyHashKey keyInfo = new EpisodePropertyHashKey(episode.Comic.PageUrl.GetHashCode(), episode.PageUrl.GetHashCode());
            JToken jtoken                  = GetEpisodePropertyJTokenInGP(keyInfo);

            if (jtoken != null)
            {
                // Cloning keeps the cached token intact, because the linker edits the token in
                // place and strips its hash fields.
                jtoken = jtoken.DeepClone();
                EpisodePropertyJTokenLinker episodeJTokenActor = new EpisodePropertyJTokenLinker();
                episodeJTokenActor.AddLinkActor(new EpisodePropertyJTokenActor_2010_2020()).Link(ref jtoken, Config.CreateVersion, Config.Version);

                return LoadEpisodeProperty(jtoken);
            }

            // No global entry for this hash pair gives null rather than an exception.
            return null;
        }

        public static void SaveEpisodeProperty(EpisodeProperty prop)
        {
           
            // 删除本地文件
            FileEx.TryDelete(prop.LocalFileName);

            // Writes the property, signed with EPISODESIGN, to StoreFileName, which is a different
            // path from the LocalFileName deleted above.
            PropertiesManager.SaveProperty(prop, prop.StoreFileName, EPISODESIGN, true, () =>
            {
            });
        }

        private static JToken GetEpisodePropertyJTokenInGP(EpisodePropertyHashKey hashKey)
        {
           if (episodePropertyJTokenDict == null)
           {
              episodePropertyJTokenDict = new Dictionary<EpisodePropertyHashKey, JToken>();
                foreach (var token in GetEpisodePropertyJTokenListInGp())
                {
                    var comicHashKey = token["ComicHash"];
                    var episodeHashKey = token["EpisodeHash"];
                    // Entries missing either hash are skipped, and the indexer assignment lets a
                    // later entry with the same hash pair replace an earlier one.
                    if (comicHashKey != null && episodeHashKey != null)
                    {
                        EpisodePropertyHashKey h = new EpisodePropertyHashKey(comicHashKey.Value<int>(), episodeHashKey.Value<int>());
                        episodePropertyJTokenDict[h]   = token;
                    }
                }
           }

           JToken jToken;
           episodePropertyJTokenDict.TryGetValue(hashKey,out jToken);
           return jToken;
        }

        private static EpisodeProperty LoadEpisodeProperty(JToken jtoken)
        {
            var prop                     = PropertiesManager.Serializer.DecodeFromJToken<EpisodeProperty>(jtoken);

            // An episode loaded while Starting or Downloading is set to Stopped, so a freshly
            // loaded property never reports a running download.
            if (prop.DownloadStatus.IsAny(DownloadStatus.Starting, DownloadStatus.Downloading))
            {
                prop.DownloadStatus = DownloadStatus.Stopped;
            }

            return prop;
        }

        private static IEnumerable<JToken> GetEpisodePropertyJTokenListInGp()
        {
            // Yields an empty list when the global JToken is null or empty, or when
            // EpisodeProperties is absent or has no values.
            if (PropertiesManager.Instance.GlobalPropertiesJToken != null && PropertiesManager.Instance.GlobalPropertiesJToken.HasValues)
            {
                JToken token = PropertiesManager.Instance.GlobalPropertiesJToken["EpisodeProperties"];
                if (token != null && token.HasValues)
                {
                    return token.ToList();
                }
            }

            return new List<JToken>();
        }
    }
}
