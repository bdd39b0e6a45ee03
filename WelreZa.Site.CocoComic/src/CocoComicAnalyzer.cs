/*
 * Turns a comic site's HTML into the core model. A fixed sitemap page leads to category links.
 * Category pages list comics and are followed through a "next" link until it points back at the
 * current page. Comic pages give metadata and an episode list. Episode pages embed a script whose
 * image list is evaluated with Jint and joined to a server base read from another downloaded
 * script. Each method reads only the Page it is given and returns new Pages with the same encoding
 * and the current URL as referrer, so the caller drives the crawl order.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;

using WelreZa.Core;
using WelreZa.Core.Logic;
using WelreZa.Core.Model;
using WelreZa.Core.Interfaces;
using WelreZa.Utilities;

using HtmlAgilityPack;

using Fizzler.Systems.HtmlAgilityPack;

namespace WelreZa.Site.CocoComic
{
    public class CocoComicAnalyzer :IAnalyzer
    {
        #region IComicListAnalyzer 成员

        /// <summary>
        /// Ignores the given page's content and always returns one hard-coded sitemap page, so the
        /// alphabet listing is a single page.
        /// </summary>
        public List<Page> GetAlphaBetPages(Page page)
        {
            List<Page> pages = new List<Page>();
            pages.Add(new Page
            {
                Url = new Uri("http://www.cococomic.com/sitemap/"),
                Encoding = page.Encoding,
                ReferUrl = page.Url
            });

            return pages;
        }

        public Page GetAlphaBetNextPage(Page page)
        {
            // Null tells the caller there are no further alphabet pages.
            return null;
        }

        public Dictionary<Tag, Page> GetCategoryPages(Page page)
        {
            Dictionary<Tag, Page> pages = new Dictionary<Tag, Page>();
            // Each link in the guide list becomes a tag. Dictionary.Add throws if two tags compare
            // equal, rather than overwriting the first.
            var nodes = page.HtmlDocument.DocumentNode.QuerySelectorAll("ul.guide3 a");

            foreach (var node in nodes)
            {
                Tag tag = new Tag { Name = node.InnerText.Trim(), Type = TagType.Tag };
                // The href is resolved against the current page, so relative links work; every
                // matched anchor must carry an href.
                var url = UriHelper.Combine(page.Url.AbsoluteUri, node.Attributes["href"].Value);
                Page wp = new Page { Url = new Uri(url), Encoding = page.Encoding, ReferUrl = page.Url };
                pages.Add(tag, wp);
            }
            return pages;
        }

        public Page GetCategoryNextPage(Page page)
        {
            // The "next" link is found only by position: the fifth anchor inside the second div of
            // the right-hand pane.
            var node = page.HtmlDocument.DocumentNode.QuerySelector("div.c_right_main div:nth-child(2) a:nth-child(5)");

            if (node == null)
            {
                return null;
            }
            var url = node.Attributes["href"].Value;
            url = UriHelper.Clear(url);
            url = UriHelper.Combine(page.Url.AbsoluteUri, url);
            Uri nextUri = new Uri(url);

            // When the next link resolves to the current page, paging stops here instead of
            // looping forever on the final page.
            if (UriHelper.EqualPages(page.Url, nextUri))
            {
                return null;
            }

            return new Page { Encoding = page.Encoding, Url = nextUri, ReferUrl = page.Url };
        }

        public List<Comic> GetComicsFromCategoryPage(Page page)
        {
            // The comic name comes from each anchor's title attribute, not its visible text.
            var nodes = page.HtmlDocument.DocumentNode.QuerySelectorAll("ul#summary h3 a");

            List<Comic> comics = new List<Comic>();

            foreach (var node in nodes)
            {
                var url = node.Attributes["href"].Value;
                string title = node.Attributes["title"].Value.Trim();

                if (string.IsNullOrEmpty(title))
                {
                    continue;
                }

                url = UriHelper.Clear(url);
                url = UriHelper.Combine(page.Url.AbsoluteUri, url);
                Uri curi = new Uri(url);

                if (comics.Find(o => o.PageUrl.ToString().StartsWith(curi.ToString()) || curi.ToString().StartsWith(o.PageUrl.ToString())) != null)
                {
                    continue;
                }

                string name = title.Trim();
                name = FileHelper.ClearFileName(name);

                // A second check on the cleaned name means no two comics in one list share a file
                // name.
                if (comics.Find(o => o.Name.Equals(name)) != null)
                {
                    continue;
                }

                Comic comic = new Comic { PageUrl = curi };
                comic.SetName(name);
                comics.Add(comic);
            }

            return comics;
        }

        #endregion

        #region IComicAnalyzer 成员

        public List<Comic> GetComics(Page page)
        {
            // Same filtering pipeline as the category listing, but the name is taken from the link
            // text of direct anchor children.
            var nodes = page.HtmlDocument.DocumentNode.QuerySelectorAll("div.allb > a");

            List<Comic> comics = new List<Comic>();

            foreach (var node in nodes)
            {
                var url = node.Attributes["href"].Value;
                string title = node.InnerText;

                if (string.IsNullOrEmpty(title.Trim()))
                {
                    continue;
                }

                url = UriHelper.Clear(url);
                url = UriHelper.Combine(page.Url.AbsoluteUri, url);
                Uri curi = new Uri(url);

                if (comics.Find(o => o.PageUrl.ToString().StartsWith(curi.ToString()) || curi.ToString().StartsWith(o.PageUrl.ToString())) != null)
                {
                    continue;
                }

                string name = title.Trim();
                name = FileHelper.ClearFileName(name);

                if (comics.Find(o => o.Name.Equals(name)) != null)
                {
                    continue;
                }

                Comic comic = new Comic { PageUrl = curi };
                comic.SetName(name);
                comics.Add(comic);
            }

            return comics;
        }

        #endregion

        #region IEpisodeAnalyzer 成员

        public List<Episode> GetEpisodes(Page page, Comic comic)
        {
            var nodes = page.HtmlDocument.DocumentNode.QuerySelectorAll("div.c_right_comic ul li a:first-child");

            List<Episode> episodes = new List<Episode>();
            List<Episode> specialEpisodes = new List<Episode>();
            int specialIndex = 0;

            foreach (var node in nodes)
            {
                var url = node.Attributes["href"].Value;
                var eName = node.InnerText;

                // Script pseudo-links carry no episode URL and are skipped.
                if (url.StartsWith("javascript:"))
                {
                    continue;
                }

                url = UriHelper.Combine(page.Url.AbsoluteUri, url);
                var curi = new Uri(url);

                string name = eName.Trim();

                if (comic.Name != null)
                {
                    // The comic's name is removed case-insensitively by lowercasing both sides.
                    // The remaining episode name therefore stays lowercased.
                    name = name.ToLower().Replace(comic.Name.Name.ToLower(),string.Empty);
                }

                // If the link text was only the comic name, the original text is used so the
                // episode keeps a name.
                if (string.IsNullOrEmpty(name))
                {
                    name = eName.Trim();
                }

                name = FileHelper.ClearFileName(name);
                name = ClearParenthesesOnName(name);

                int index = StringHelper.GetNumber(name);

                Episode episode = new Episode
                {
                    Name = name,
                    Index = index,
                    PageUrl = curi,
                    Comic = comic
                };

                // A number of 0 marks the episode as special. It gets a provisional running index,
                // which is incremented even if the episode is later dropped as a duplicate.
                if (index == 0)
                {
                    episode.Index = specialIndex;
                    episode.Type = EpisodeType.Special;
                    specialIndex++;
                }

                List<Episode> aEpisodes = episodes;
                if (episode.Type == EpisodeType.Special)
                {
                    aEpisodes = specialEpisodes;
                }
                
                // An episode whose page matches one already in the same group is dropped.
                Episode fe = aEpisodes.Find(o => UriHelper.EqualPages(episode.PageUrl, o.PageUrl));
                if (fe != null)
                {
                    continue;
                }

                fe = aEpisodes.Find(o => o.Name.Equals(episode.Name));

                var cname = episode.Name;
                int i = 1;
                // Name collisions get suffixes built from the unsuffixed name, e.g. "extra",
                // "extra_1", "extra_2", never "extra_1_2".
                while (fe != null)
                {
                    episode.Name = string.Format("{0}_{1}", cname, i);
                    i++;
                    fe = aEpisodes.Find(o => o.Name.Equals(episode.Name));
                }

                if (episode.Type == EpisodeType.Normal)
                {
                    episodes.Add(episode);
                }
                else
                {
                    specialEpisodes.Add(episode);
                }
            }

            // Specials are reversed and renumbered from 0. This closes gaps left by skipped
            // duplicates and makes their indices run opposite to page order. They are then
            // appended after the normal episodes.
            specialEpisodes.Reverse();

            specialIndex = 0;
            foreach (var ep in specialEpisodes)
            {
                ep.Index = specialIndex;
                specialIndex++;
            }

            episodes.AddRange(specialEpisodes);
            return episodes;
        }

        /// <summary>
        /// Only names starting with an ASCII or full-width opening bracket are changed. The first
        /// two bracket characters are dropped and everything after the second is copied as is. For
        /// example, "(上)第1话(完)" becomes "上第1话(完)".
        /// </summary>
        private string ClearParenthesesOnName(string name)
        {
            if(!name.StartsWith("(") && !name.StartsWith("（"))
            {
                return name;
            }

            StringBuilder builder = new StringBuilder();
            int state = 0;
            foreach (var c in name)
            {
                if (state == 2)
                {
                    builder.Append(c);
                    continue;
                }

                if (c.Equals('(') || c.Equals('（') || c.Equals(')') || c.Equals('）'))
                {
                    state++;
                    continue;
                }

                builder.Append(c);
            }

            return builder.ToString();
        }

        public Comic FillComic(Page page, Comic comic)
        {
            // The author, status and comment elements are all dereferenced directly, so each must
            // exist on the page. Only the cover image is optional.
            var node = page.HtmlDocument.DocumentNode.QuerySelector("div#info_1 p a");
            comic.Author = node.InnerText.Trim();

            node = page.HtmlDocument.DocumentNode.QuerySelector("div.c_right_title font:last-child");
            comic.Status = GetComicStatus(node.InnerText.Trim());

            node = page.HtmlDocument.DocumentNode.QuerySelector("div#Comment");
            // The intro is stripped of the comic name followed by "漫画，" (or of "漫画，" alone when
            // there is no name) and of the site's editor credit.
            string name = comic.Name == null ? "漫画，" : comic.Name.Name + "漫画，";
            comic.Introduction = node.InnerText.Replace(name, string.Empty).Replace("编辑:可可动漫",string.Empty).Trim();

            node = page.HtmlDocument.DocumentNode.QuerySelector("div.c_right_img img");
            // An existing cover URL is never overwritten. A relative src is resolved against the
            // page URL.
            if (comic.CoverImageUrl == null && node != null)
            {
                var imgurl = node.Attributes["src"].Value;
                if (!string.IsNullOrEmpty(imgurl))
                {
                    comic.CoverImageUrl = new Uri(page.Url, imgurl);
                }
            }

            return comic;
        }

        ComicStatus GetComicStatus(string status)
        {
            // Spaces are removed first, so spaced variants of the two status words still match.
            // Any other text maps to Unknown.
            status = status.Replace(" ", string.Empty);
            switch (status)
            { 
                case "完结":
                    return ComicStatus.Completed;
                case "连载":
                    return ComicStatus.Ongoing;
                default:
                    return ComicStatus.Unknown;
            }
        }
        #endregion

        #region IImageAnalyzer 成员

        public List<Image> GetImages(Page page, Episode episode)
        {
            var nodes = page.HtmlDocument.DocumentNode.QuerySelectorAll("script");

            List<Image> images = new List<Image>();

            foreach (var node in nodes)
            {
                var es = node.InnerText;

                if (!es.Contains("PicListUrl"))
                {
                    continue;
                }

                // Each matching script runs in a fresh engine, and PicListUrl is then read back as
                // a string.
                Jint.JintEngine engine = new Jint.JintEngine();
                engine.Run(es);

                string urlString = (string)engine.Run("return PicListUrl");

                // A list without "|" separators is treated as encoded and decoded with the default
                // key.
                if(!urlString.Contains("|"))
                { 
                    urlString = Unsuan(urlString,string.Empty);
                }
                

                // This downloads the server script again for every matching script. Because of the
                // break below, that happens once per call.
                string server = GetServer(page);

                var urls = urlString.Split("|".ToCharArray());

                for (int i = 0; i < urls.Length; i++)
                {
                    var aUrl = urls[i].Trim();
                    // Leading slashes are trimmed so the path is appended to the server base
                    // instead of replacing its path.
                    aUrl = aUrl.TakeOffQuote().TrimStart(new char[]{'/'});
                    var surl = UriHelper.Combine(server,aUrl);
                    var imageUri = new Uri(surl);
                    
                    Image image = new Image
                    {
                        Episode = episode,
                        Index = i + 1,
                        ImageUrl = imageUri,
                        PageUrl = page.Url
                    };

                    images.Add(image);
                }
                // Only the first script containing PicListUrl is used. With none, the result is an
                // empty list.
                break;
            }

            return images;
        }

        private string GetServer(Page page)
        {
            // The first script with a src attribute is fetched synchronously; it must exist and be
            // reachable.
            var node = page.HtmlDocument.DocumentNode.QuerySelector("script[src]");
            string url = UriHelper.Combine(page.Url.AbsoluteUri,UriHelper.Clear(node.Attributes["src"].Value));
            string js = string.Empty;

            using (WebClient wc = new WebClient())
            {
                js = wc.DownloadString(url);
            }

            using (System.IO.StringReader sr = new System.IO.StringReader(js))
            {
                StringBuilder sb = new StringBuilder();
                bool inServerList = false;
                string line = string.Empty;

                while (true)
                {
                    line = sr.ReadLine();

                    if (line == null)
                    {
                        break;
                    }
                    
                    // Collects the first contiguous block of lines mentioning ServerList and stops
                    // at the first line after it that does not.
                    if (line.Contains("ServerList"))
                    {
                        sb.AppendLine(line);
                        inServerList = true;
                    }
                    else if (inServerList)
                    {
                        break;
                    }
                }          

                string serverListScript = sb.ToString();

                int serverNumber = 0;
                //find server
                var queryParts = page.Url.Query.TrimStart(new char[] { '?' }).Split(new char[] { '&' });
                foreach(var part in queryParts)
                {
                    if(part.Contains("s="))
                    {
                        // The s query value is 1-based, so ?s=3 selects ServerList[2]. Without it,
                        // index 0 is used.
                        serverNumber = Convert.ToInt32(part.Replace("s=", string.Empty).Trim()) - 1;
                        break;
                    }
                }

                Jint.JintEngine engine = new Jint.JintEngine();
                engine.Run(serverListScript);
                return (string)engine.Run(string.Format("return ServerList[{0}]", serverNumber));
            }
        }

        private string Unsuan(string s, string a)
        {
            // An empty or null key falls back to the built-in alphabet.
            if (string.IsNullOrEmpty(a))
            {
                a = "zsanuxoewrk";
            }

            // Every key character except the last is replaced by its position as a digit string.
            // The last character is left as the separator.
            for (int i = 0; i != a.Length-1; i++)
            {
                s = s.Replace(a.Substring(i, 1), i.ToString());
            }

            StringBuilder builder = new StringBuilder();
            string[] ss = s.Split(a[a.Length - 1]);
            foreach (var n in ss)
            {
                // Each separated piece is parsed as a UInt16 and turned back into one UTF-16
                // character with that code unit.
                builder.Append(Encoding.Unicode.GetString(BitConverter.GetBytes(Convert.ToUInt16(n))));
            }

            return builder.ToString();
        }

        public void FillImage(Page page, Image image)
        {
            // GetImages already sets ImageUrl on every image, so no further page fetch is needed
            // here.
            if (image.ImageUrl == null)
            {
                throw new NotImplementedException("This shouldn't happen!");
            }
        }

        #endregion
    }
}
