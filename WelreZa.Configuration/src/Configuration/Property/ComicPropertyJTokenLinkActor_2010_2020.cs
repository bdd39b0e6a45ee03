using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WelreZa.Configuration.Property
{
    /// <summary>
    /// convert property at version 2.0.1.0 to 2.0.2.0
    /// </summary>
    public sealed class ComicPropertyJTokenLinkActor_2010_2020 : IComicPropertyJTokenLinkActor
    {
        /// <summary>
        /// Supplied by the caller; any result of zero or less marks the hash pair as unresolved,
        /// and that record is dropped.
        /// </summary>
        private readonly Func<ComicPropertyHashKey, int> _getComicIDByHashCode;

        /// <summary>
        /// Renumbers old download status codes to new ones, for example old 3 becomes 5; codes
        /// outside the table become 0.
        /// </summary>
        private readonly Dictionary<int, int> _downloadStatusDict;

        /// <summary>
        /// constructor
        /// </summary>
        public ComicPropertyJTokenLinkActor_2010_2020(Func<ComicPropertyHashKey, int> GetComicID)
        {
            _getComicIDByHashCode = GetComicID;
            _downloadStatusDict = new Dictionary<int, int>
                                      {
                                          {0, 0}, // None -> None
                                          {1, 2}, // Pausing -> Paused
                                          {2, 4}, // Waiting -> Waited
                                          {3, 5}, // Failing -> Failed
                                          {4, 7}, // Finished -> Finished
                                      };
        }

        #region -- IComicPropertyJTokenLinkActor Members --

        public Version From
        {
            get { return new Version("2.0.1.0"); }
        }

        public Version To
        {
            get { return new Version("2.0.2.0"); }
        }

        public ComicPropertyJTokenLinkAction Action
        {
            get { return new ComicPropertyJTokenLinkAction(LinkAction); }
        }

        private void LinkAction(ref List<JToken> first, ref List<JToken> second, ref List<JToken> third)
        {
            // cache to extract info
            var cachePropDict = new Dictionary<int, JToken>();
            var cacheDownPropDict = new Dictionary<int, JToken>();

            // red list to fill cache
            foreach (var prop in first)
            {
                // Records in first without SiteHash are not cached, so they disappear when first
                // is rebuilt.
                var siteHash = prop["SiteHash"];
                if (siteHash != null) // has hash, version 2.0.1.0
                {
                    SplitProperty(cachePropDict, cacheDownPropDict, prop, true);
                }
            }

            // blue list to fill cache
            foreach (var prop in third)
            {
                // Third is processed after first, so for the same ID its entries replace any from
                // first in both dictionaries.
                var siteHash = prop["SiteHash"];
                if (siteHash != null) // has hash, version 2.0.1.0
                {
                    SplitProperty(cachePropDict, cacheDownPropDict, prop, false);
                }
                else
                {
                    // Records that already carry ComicID are kept as download records unchanged;
                    // records with neither field are discarded.
                    var comicID = prop["ComicID"];
                    if (comicID != null) // 2.0.2.0
                    {
                        var id = comicID.Value<int>();
                        cacheDownPropDict[id] = prop; // fill down something
                    }
                }
            }

            // create new favorite list
            first = cachePropDict.Select(p => p.Value).ToList();

            // create new download list
            third = cacheDownPropDict.Select(p => p.Value).ToList();
        }

        #endregion

        #region -- Base Convert Action --

        private void SplitProperty(Dictionary<int, JToken> propDict, Dictionary<int, JToken> downloadPropDict,
                                   JToken prop, bool isFirst)
        {
            var siteHash = prop["SiteHash"];
            var comicHash = prop["ComicHash"];
            var key = new ComicPropertyHashKey(siteHash.Value<int>(), comicHash.Value<int>());
            var id = _getComicIDByHashCode(key);
            if (id > 0) // valid
            {
                // Read before the field is removed below, since the record is edited in place.
                var downloadStatus = prop["DownloadStatus"];

                // The same JObject instance is edited, so the caller's original token is changed
                // as well as stored.
                var record = prop as JObject;
                record.Remove("SiteHash");
                record.Remove("ComicHash");
                record.Remove("ComicId");
                record.Remove("DownloadStatus");
                record.Remove("IsInformed");
                record.Remove("LastDownloadEpisodeName");
                record.Remove("LastDownloadEpisodeIndex");
                record.Remove("LastDownloadTime");
                record["ComicID"] = id;
                propDict[id] = prop; // store for favorite property

                // create a download property
                var downObj = new JObject();
                downObj["ComicID"] = id;
                // Records from first get their status remapped through the table; records from
                // third keep their old status token as it is.
                if (isFirst)
                {
                    if (downloadStatus != null)
                    {
                        var sid = downloadStatus.Value<int>();
                        if (_downloadStatusDict.ContainsKey(sid))
                        {
                            downObj["DownloadStatus"] = _downloadStatusDict[sid];
                        }
                        else
                        {
                            // Example: old status 9 is not in the table and becomes 0, the same as
                            // a missing status.
                            downObj["DownloadStatus"] = 0;
                        }
                    }
                    else
                    {
                        downObj["DownloadStatus"] = 0;
                    }
                }
                else
                {
                    // 覆盖界面上添加的记录(后添加的覆盖先添加的)
                    downObj.Add("DownloadStatus", downloadStatus);
                }
                downloadPropDict[id] = downObj;
            }
        }

        #endregion
    }
}
