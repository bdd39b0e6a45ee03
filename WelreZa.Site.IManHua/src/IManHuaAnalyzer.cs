/*
 * Scrapes a comic site. Alphabet and category index pages yield comic lists, a comic page yields
 * metadata and its episode list, and an episode page yields one image URL per viewer page. HTML is
 * queried with CSS selectors through Fizzler over HtmlAgilityPack, so each Page passed in must
 * already carry its parsed HtmlDocument. The next-page methods return null when the pager has no
 * further link, which ends paging. Image URLs come from running the page's own inline script, plus
 * a downloaded server list, in a Jint engine and reading the cInfo and servs values it defines.
 */
using WelreZa.Core;
using WelreZa.Core.Interfaces;
using WelreZa.Core.Model;
using WelreZa.Utilities;
using Fizzler.Systems.HtmlAgilityPack;
using HtmlAgilityPack;
using Jint;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace WelreZa.Site.IManHua
{
    public class IManHuaAnalyzer : IAnalyzer
    {
        /// <summary>
        /// Built on the first FillComic call and shared by all instances through the static field.
        /// It maps the two status labels to codes 0 and 1, which the switch in FillComic turns into
        /// Finish and Serial.
        /// </summary>
        private static Dictionary<string, int> s_StatusMap;

        #region Alphabet

        /// <summary>
        /// Returns 26 index pages, one per letter, because the loop runs from 'A' up to but not
        /// including '[', the character after 'Z'. Each page inherits the site encoding and uses
        /// the site URL as its referrer.
        /// </summary>
        public List<Page> GetAlphaBetPages(Page sitePage)
        {
            List<Page> result = new List<Page>();
            for (char ch = 'A'; ch < '[' ; ch++)
            {
                result.Add(new Page()
                {
                    Encoding = sitePage.Encoding,
                    Url = new Uri(string.Format("http://www.imanhua.com/comic/{0}/", ch)),
                    ReferUrl = sitePage.Url
                });
            }
            return result;
        }

        public Page GetAlphaBetNextPage(Page currentPage)
        {
            // Picks the pager-footer link that directly follows a span, where that span itself
            // follows a span or a link. The first match is taken, and its href is cleared and
            // resolved against the current URL.
            HtmlNode nextPageElement = currentPage.HtmlDocument.DocumentNode.QuerySelector("div.pagerFoot > span + span + a[href], div.pagerFoot > a + span + a[href]");
            if (nextPageElement != null)
            {
                string nextPageUrl = UriHelper.Combine(currentPage.Url.AbsoluteUri, UriHelper.Clear(nextPageElement.Attributes["href"].Value));
                return new Page()
                {
                    Encoding = currentPage.Encoding,
                    Url = new Uri(nextPageUrl),
                    ReferUrl = currentPage.Url
                };
            }
            // No matching link means the last page was reached, and callers stop paging on null.
            return null;
        }

        #endregion

        #region Category

        public Dictionary<Tag, Page> GetCategoryPages(Page sitePage)
        {
            Dictionary<Tag, Page> result = new Dictionary<Tag, Page>();
            // Each navigation link's title becomes a category tag. Dictionary.Add throws if two
            // links yield keys that the Tag type treats as equal.
            var categoryElements = sitePage.HtmlDocument.DocumentNode.QuerySelectorAll("ul.navList > li > a[href][title]");
            foreach (var categoryElement in categoryElements)
            {
                Tag tag = new Tag()
                {
                    Name = categoryElement.Attributes["title"].Value,
                    Type = TagType.Category
                };
                string categoryUrl = UriHelper.Combine(sitePage.Url.AbsoluteUri, categoryElement.Attributes["href"].Value);
                Page page = new Page()
                {
                    Encoding = sitePage.Encoding,
                    Url = new Uri(categoryUrl),
                    ReferUrl = sitePage.Url
                };
                result.Add(tag, page);
            }
            return result;
        }

        public Page GetCategoryNextPage(Page currentPage)
        {
            // Uses the same pager selector as GetAlphaBetNextPage, and null marks the last
            // category page.
            var nextPageElement = currentPage.HtmlDocument.DocumentNode.QuerySelector("div.pagerFoot > span + span + a[href], div.pagerFoot > a + span + a[href]");
            if (nextPageElement != null)
            {
                string nextPageUrl = UriHelper.Combine(currentPage.Url.AbsoluteUri, UriHelper.Clear(nextPageElement.Attributes["href"].Value));
                return new Page()
                {
                    Encoding = currentPage.Encoding,
                    Url = new Uri(nextPageUrl),
                    ReferUrl = currentPage.Url
                };
            }
            return null;
        }

        public List<Comic> GetComicsFromCategoryPage(Page categoryPage)
        {
            List<Comic> result = new List<Comic>();
            var comicElements = categoryPage.HtmlDocument.DocumentNode.QuerySelectorAll("ul.bookList > li > a[href]");
            foreach (var comicElement in comicElements)
            {
                string comicName = FileHelper.ClearFileName(comicElement.InnerText.Trim());
                // Names are cleaned for file-system use. Empty names, and names equal to one
                // already listed, are skipped, so the first link with a given name wins.
                if (string.IsNullOrEmpty(comicName) || result.Find(c => c.Name.Equals(comicName)) != null)
                {
                    continue;
                }
                string comicUrl = UriHelper.Combine(categoryPage.Url.AbsoluteUri, UriHelper.Clear(comicElement.Attributes["href"].Value));
                // A URL is also skipped when it is a prefix of an already added comic URL or has
                // one as its prefix. For example, with .../comic/12/ added,
                // .../comic/12/index.html is dropped.
                if (string.IsNullOrEmpty(comicUrl) || result.Find(c => c.PageUrl.ToString().StartsWith(comicUrl) || comicUrl.StartsWith(c.PageUrl.ToString())) != null)
                {
                    continue;
                }
                result.Add(new Comic()
                {
                    PageUrl = new Uri(comicUrl),
                    Name = new ComicName(comicName)
                });
            }
            return result;
        }

        #endregion

        #region Comic lists

        public List<Comic> GetComicsFromAlphaBetPage(Page alphabetPage)
        {
            List<Comic> result = new List<Comic>();
            // Applies the same name and URL-prefix deduplication as GetComicsFromCategoryPage, but
            // takes links from the heading of each intro block.
            var comicElements = alphabetPage.HtmlDocument.DocumentNode.QuerySelectorAll("div.intro > h2 > a[href]");
            foreach (var comicElement in comicElements)
            {
                string comicName = FileHelper.ClearFileName(comicElement.InnerText.Trim());
                if (string.IsNullOrEmpty(comicName) || result.Find(c => c.Name.Equals(comicName)) != null)
                {
                    continue;
                }
                string comicUrl = UriHelper.Combine(alphabetPage.Url.AbsoluteUri, UriHelper.Clear(comicElement.Attributes["href"].Value));
                if (string.IsNullOrEmpty(comicUrl) || result.Find(c => c.PageUrl.ToString().StartsWith(comicUrl) || comicUrl.StartsWith(c.PageUrl.ToString())) != null)
                {
                    continue;
                }
                result.Add(new Comic()
                {
                    PageUrl = new Uri(comicUrl),
                    Name = new ComicName(comicName)
                });
            }
            return result;
        }

        public List<Comic> GetComics(Page listPage)
        {
            List<Comic> result = new List<Comic>();
            // Uses the same selector and deduplication as GetComicsFromAlphaBetPage.
            var comicElements = listPage.HtmlDocument.DocumentNode.QuerySelectorAll("div.intro > h2 > a[href]");
            foreach (var comicElement in comicElements)
            {
                string comicName = FileHelper.ClearFileName(comicElement.InnerText.Trim());
                if (string.IsNullOrEmpty(comicName) || result.Find(c => c.Name.Equals(comicName)) != null)
                {
                    continue;
                }
                string comicUrl = UriHelper.Combine(listPage.Url.AbsoluteUri, UriHelper.Clear(comicElement.Attributes["href"].Value));
                if (string.IsNullOrEmpty(comicUrl) || result.Find(c => c.PageUrl.ToString().StartsWith(comicUrl) || comicUrl.StartsWith(c.PageUrl.ToString())) != null)
                {
                    continue;
                }
                result.Add(new Comic()
                {
                    PageUrl = new Uri(comicUrl),
                    Name = new ComicName(comicName)
                });
            }
            return result;
        }

        #endregion

        #region IComicAnalyzer

        public Comic FillComic(Page comicPage, Comic comic)
        {
            // Author and status share one try block, so a missing attribute paragraph sets them to
            // null and Unknown. Cover and introduction are still attempted in their own blocks.
            try
            {
                string comicIntroduce = comicPage.HtmlDocument.DocumentNode.QuerySelector("p.bookAttr").InnerText;
                // Takes the text between the author label and the first following '|'.
                comic.Author = new Regex(@"(?<=作者：).*?(?=\|)").Match(comicIntroduce).Value.Trim();

                // Reads the text between the status label's '[' and the next ']'. When nothing
                // matches, Value is empty, the lookup fails and the status becomes Unknown.
                string statusStr = new Regex(@"(?<=完结状态：\[).*?(?=\])").Match(comicIntroduce).Value.Trim();
                if (statusStr != null)
                {
                    if (s_StatusMap == null)
                    {
                        s_StatusMap = new Dictionary<string, int>(2);
                        s_StatusMap.Add("已完结", 0);
                        s_StatusMap.Add("连载中", 1);
                    }
                    int statusCode;
                    if (s_StatusMap.TryGetValue(statusStr, out statusCode))
                    {
                        switch (statusCode)
                        {
                            case 0:
                                comic.Status = ComicStatus.Finish;
                                break;
                            case 1:
                                comic.Status = ComicStatus.Serial;
                                break;
                            default:
                                comic.Status = ComicStatus.Unknown;
                                break;
                        }
                    }
                    else
                    {
                        comic.Status = ComicStatus.Unknown;
                    }
                }
                else
                {
                    comic.Status = ComicStatus.Unknown;
                }
            }
            catch
            {
                comic.Author = null;
                comic.Status = ComicStatus.Unknown;
            }

            try
            {
                // The cover src is cleared and resolved against the comic page URL. A missing
                // image element throws, which leaves CoverImageUrl null.
                comic.CoverImageUrl = new Uri(
                    UriHelper.Combine(comicPage.Url.ToString(),
                    UriHelper.Clear(comicPage.HtmlDocument.DocumentNode.QuerySelector("div.bookCover > img[src]").Attributes["src"].Value)));
            }
            catch
            {
                comic.CoverImageUrl = null;
            }

            try
            {
                // The trimmed intro text is HTML-decoded before it is stored. A missing intro
                // block leaves Introduction null.
                comic.Introduction = HtmlHelper.HtmlDecode(comicPage.HtmlDocument.DocumentNode.QuerySelector("div.intro").InnerText.Trim());
            }
            catch
            {
                comic.Introduction = null;
            }

            return comic;
        }

        #endregion

        #region IEpisodeAnalyzer

        public List<Episode> GetEpisodes(Page comicPage, Comic comic)
        {
            List<Episode> orderedEpisodes = new List<Episode>();
            List<Episode> unorderedEpisodes = new List<Episode>();
            var episodeElements = comicPage.HtmlDocument.DocumentNode.QuerySelectorAll("ul#subBookList > li > a[href]");
            // Running index for episodes whose name holds no number. It increases even when that
            // episode is later skipped as a duplicate page, so extras can have gaps.
            int unorderedSuffix = 0;
            foreach (var episodeElement in episodeElements)
            {
                string episodeName = FileHelper.ClearFileName(episodeElement.InnerText.Trim());
                if (!string.IsNullOrEmpty(comic.Name))
                {
                    // Removes the comic title from the link text, then cleans the result again.
                    episodeName = FileHelper.ClearFileName(episodeName.Replace(comic.Name, string.Empty).Trim());
                }
                string episodeUrl = UriHelper.Combine(comicPage.Url.AbsoluteUri, UriHelper.Clear(episodeElement.Attributes["href"].Value));
                if (episodeUrl == null)
                {
                    continue;
                }
                Episode episode = new Episode()
                {
                    Comic = comic,
                    Index = StringHelper.GetNumber(episodeName),
                    Type = EpisodeType.Ordered,
                    Name = episodeName,
                    PageUrl = new Uri(episodeUrl)
                };
                // A GetNumber result of 0 marks an unnumbered episode. It becomes an Extra,
                // indexed 0, 1, 2 in page order, and goes to the separate list.
                if (episode.Index == 0)
                {
                    episode.Index = unorderedSuffix;
                    episode.Type = EpisodeType.Extra;
                    unorderedSuffix++;
                }
                List<Episode> list = episode.Type == EpisodeType.Ordered ? orderedEpisodes : unorderedEpisodes;
                // Duplicate pages are checked only within the same list, and a page already
                // present is dropped.
                if (list.Find(e => UriHelper.EqualPages(e.PageUrl, episode.PageUrl)) != null)
                {
                    continue;
                }
                // A repeated name gets the first free numeric suffix. For example, with 'Extra'
                // and 'Extra_1' present, the next 'Extra' becomes 'Extra_2'.
                if (list.Find(e => e.Name.Equals(episode.Name)) != null)
                {
                    int suffix = 1;
                    while (list.Find(e => e.Name.Equals(string.Format("{0}_{1}", episode.Name, suffix))) != null)
                    {
                        suffix++;
                    }
                    episode.Name = string.Format("{0}_{1}", episode.Name, suffix);
                }
                list.Add(episode);
            }
            // Numbered episodes come first in page order, followed by all extras.
            orderedEpisodes.AddRange(unorderedEpisodes);
            return orderedEpisodes;
        }

        #endregion

        #region IImageAnalyzer

        public List<Image> GetImages(Page episodePage, Episode episode)
        {
            List<Image> result = new List<Image>();
            string episodePageUrl = episodePage.Url.ToString();
            // The page count is read from the pager's parent text as the digits after '/' and
            // before ')', so '(3/24)' gives 24. Convert.ToInt32 throws if no digits match.
            string pagerText = episodePage.HtmlDocument.DocumentNode.QuerySelector("span#page").ParentNode.InnerText;
            int picCount = Convert.ToInt32(new Regex(@"(?<=\/)\d*?(?=\))").Match(pagerText).Value);
            JintEngine engine = new JintEngine();
            // The environment script must run first, because it defines cInfo and servs, which
            // every later Run call reads.
            engine.Run(GetImageEnvironmentScript(episodePage));
            // The imgHost cookie selects which servs entry serves images. Without the cookie,
            // entry 0 is used.
            int imgHostIndex = episodePage.Cookies == null || episodePage.Cookies["imgHost"] == null ? 0 : Convert.ToInt32(episodePage.Cookies["imgHost"].Value);
            // Jint returns JavaScript numbers as double, hence the cast to double before the cast
            // to int.
            int imageCount = (int)(double)engine.Run("return cInfo.files.length");
            int cid = (int)(double)engine.Run("return cInfo.cid");
            int bid = (int)(double)engine.Run("return cInfo.bid");
            string host = (string)engine.Run(string.Format("return servs[{0}].host", imgHostIndex));
            // Comics with cid at or below 7910 get no folder. Higher ids use
            // /Files/Images/{bid}/{cid}/, so bid 5 and cid 9000 give /Files/Images/5/9000/.
            string folder = cid <= 7910 ? string.Empty : string.Format(@"/Files/Images/{0}/{1}/", bid, cid);

            for (int picIndex = 1; picIndex <= picCount; picIndex++)
            {
                // Clamps the one-based page number into 1..imageCount and makes it zero-based.
                // With 20 files, page 24 reuses index 19.
                int imageIndex = Math.Min(Math.Max(1, picIndex), imageCount) - 1;
                // The file name is URI-encoded inside the script engine before it is joined into
                // the image URL.
                string imageName = (string)engine.Run(string.Format("return encodeURI(cInfo.files[{0}])", imageIndex));
                // Each image page URL is the episode URL with ?p=n appended, which FillImage later
                // parses back.
                result.Add(new Image()
                {
                    Episode = episode,
                    Index = picIndex,
                    PageUrl = new Uri(string.Format("{0}?p={1}", episodePageUrl, picIndex)),
                    ImageUrl = new Uri(string.Format("http://{0}{1}{2}", host, folder, imageName))
                });
            }
            return result;
        }

        public void FillImage(Page imagePage, Image image)
        {
            // Rebuilds the same script environment for one viewer page and recomputes that page's
            // image URL with the rules used in GetImages.
            JintEngine engine = new JintEngine();
            engine.Run(GetImageEnvironmentScript(imagePage));
            int imgHostIndex = imagePage.Cookies == null || imagePage.Cookies["imgHost"] == null ? 0 : Convert.ToInt32(imagePage.Cookies["imgHost"].Value);
            int index = imagePage.Url.ToString().IndexOf("?p=");
            // Parses everything after '?p=' as the page number, so ...?p=5 gives 5. Without that
            // query, page 1 is assumed.
            int picIndex = index == -1 ? 1 : Convert.ToInt32(imagePage.Url.ToString().Substring(index + 3));
            int imageCount = (int)(double)engine.Run("return cInfo.files.length");
            int cid = (int)(double)engine.Run("return cInfo.cid");
            int bid = (int)(double)engine.Run("return cInfo.bid");
            string host = (string)engine.Run(string.Format("return servs[{0}].host", imgHostIndex));
            string folder = cid <= 7910 ? string.Empty : string.Format(@"/Files/Images/{0}/{1}/", bid, cid);
            int imageIndex = Math.Min(Math.Max(1, picIndex), imageCount) - 1;
            string imageName = (string)engine.Run(string.Format("return encodeURI(cInfo.files[{0}])", imageIndex));

            image.ImageUrl = new Uri(string.Format("http://{0}{1}{2}", host, folder, imageName));
        }

        private string GetImageEnvironmentScript(Page imagePage)
        {
            StringBuilder script = new StringBuilder();
            // Uses the first script placed directly after a link element in head, which the
            // callers rely on to define cInfo.
            string scriptText = imagePage.HtmlDocument.DocumentNode.QuerySelector("head > link + script").InnerText;
            int split = scriptText.IndexOf("eval");
            if (split != -1)
            {
                // Code before the first 'eval' is kept as is, and the rest is passed through
                // JavascriptHelper.Decode, so the engine runs the decoded form.
                script.Append(scriptText.Substring(0, split)).Append(JavascriptHelper.Decode(scriptText.Substring(split)));
            }
            else
            {
                script.Append(scriptText);
            }
            // The server list comes from an external script whose src contains 'configs'. It is
            // fetched over the network on every call with a new WebClient.
            string env_url = UriHelper.Combine(imagePage.Url.ToString(), imagePage.HtmlDocument.DocumentNode.QuerySelector("head script[src*='configs']").Attributes["src"].Value);
            string env_script;
            using (WebClient client = new WebClient())
            {
                env_script = client.DownloadString(env_url);
            }
            // Keeps only the 'var servs = [...];' statement, matching up to the first ']' followed
            // by ';', so nothing else from that script is run.
            string env = new Regex(@"var\s*servs\s*=\s*\[[\s\S]*?\]\s*?;", RegexOptions.Multiline).Match(env_script).Value;
            // The statement is appended after a line break so that both scripts run as one
            // program.
            return script.Append("\r\n").Append(env).ToString();
        }

        #endregion
    }
}
