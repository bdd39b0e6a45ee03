/*
 * Parses the site's HTML pages with CSS selectors to walk comic lists, read a comic's details and
 * chapters, and find each page image. The inputs and outputs chain: GetAlphaBetPages gives start
 * pages, GetAlphaBetNextPage follows paging until it returns null, and GetComics lists comics on
 * each page. FillComic and GetEpisodes read a comic's page, GetImages a chapter page, and
 * FillImage an image page. No fields are kept, so calls share no state. Relative links are
 * resolved against the page's own address, and repeats are dropped by page address and by name.
 */
using WelreZa.Core.Interfaces;
using WelreZa.Core.Logic;
using WelreZa.Core.Model;
using WelreZa.Utilities;
using HtmlAgilityPack;
using Jint;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Fizzler.Systems.HtmlAgilityPack;

namespace WelreZa.Site.U17
{
    public class U17Analyzer : IAnalyzer
    {
        #region IComicListAnalyzer implements

        /// <summary>
        /// Ignores the given page's content and returns two fixed list start addresses, each
        /// carrying the given page's encoding and its address as referrer.
        /// </summary>
        public List<Core.Page> GetAlphaBetPages(Core.Page page)
        {
            var list = new List<WelreZa.Core.Page>();
            list.Add(new WelreZa.Core.Page()
            {
                Encoding = page.Encoding,
                Url = new Uri("http://www.u17.com/comic_list/le!_th99_gr99_ca99_ss99_ob0_m0_p1.html"),
                ReferUrl = page.Url,
            });
            list.Add(new WelreZa.Core.Page()
            {
                Encoding = page.Encoding,
                Url = new Uri("http://www.u17.com/comic_list/th99_gr99_ca99_ss1_ob0_ac0_as0_wm0_p1.html"),
                ReferUrl = page.Url,
            });

            return list;
        }

        public Core.Page GetAlphaBetNextPage(Core.Page page)
        {
            // The next link inside div.pagelist drives paging; without it there are no more list
            // pages and null ends the walk.
            var nextNode = page.HtmlDocument.DocumentNode.QuerySelector("div.pagelist > a.next");
            if (nextNode == null)
            {
                return null;
            }
            // The href is cleaned by UriHelper.Clear and resolved against the current page
            // address, so relative links work.
            var location = nextNode.Attributes["href"].Value;
            location = UriHelper.Clear(location);
            location = UriHelper.Combine(page.Url.AbsoluteUri, location);
            var locationUri = new Uri(location);
            // A next link that resolves back to the current page also returns null, which keeps
            // the caller from looping on one page.
            if (locationUri.Equals(page.Url))
            {
                return null;
            }
            return new WelreZa.Core.Page()
            {
                Encoding = page.Encoding,
                Url = new Uri(location),
                ReferUrl = page.Url,
            };
        }

        public List<Comic> GetComics(Core.Page page)
        {
            // Each a.u inside a comic entry's info block is one comic link, and its text is the
            // title.
            var comicNodes = page.HtmlDocument.DocumentNode.QuerySelectorAll("div.comiclist div.info a.u");
            var comicList = new List<Comic>();
            foreach (var comicNode in comicNodes)
            {
                var comicLocation = comicNode.Attributes["href"].Value;
                var comicName = comicNode.InnerText;
                // Links with blank text are skipped before any address work.
                if (string.IsNullOrEmpty(comicName.Trim()))
                {
                    continue;
                }
                comicLocation = UriHelper.Clear(comicLocation);
                comicLocation = UriHelper.Combine(page.Url.AbsoluteUri, comicLocation);
                var comicUri = new Uri(comicLocation);
                // The first link to a page wins; later links that UriHelper.EqualPages judges to
                // be the same page are dropped.
                if (comicList.Find(o => UriHelper.EqualPages(comicUri, o.PageUrl)) != null)
                {
                    continue;
                }

                var name = comicName.Trim();
                // The duplicate check below compares the title after FileHelper.ClearFileName, so
                // two titles that clean to the same text count as one and only the first is kept.
                name = FileHelper.ClearFileName(name);
                if (comicList.Find(o => o.Name.Name.Equals(name)) != null)
                {
                    continue;
                }
                var comic = new Comic()
                {
                    PageUrl = comicUri
                };
                comic.SetName(name);
                comicList.Add(comic);
            }
            return comicList;
        }

        #endregion

        public Core.Page GetCategoryNextPage(Core.Page page)
        {
            return null;
        }

        public System.Collections.Generic.Dictionary<Core.Model.Tag, Core.Page> GetCategoryPages(Core.Page page)
        {
            return null;
        }

        #region IComicAnalyzer implements
        public List<Comic> GetComicsFromCategoryPage(Core.Page page)
        {
            return null;
        }

        #endregion

        
        #region IEpisodeAnalyzer implements

        public List<Episode> GetEpisodes(Core.Page page, Comic comic)
        {
            // Each li in the chapter list is one chapter; items without a link are skipped. The
            // href is resolved against the page address and the title attribute gives the name.
            var episodeNodes = page.HtmlDocument.DocumentNode.QuerySelectorAll("div#chapterlist li");
            var episodeList = new List<Episode>();
            int previousIndex = 0;
            int sameIndexCount = 0;
            foreach (var episodeNode in episodeNodes)
            {
                var aNode = episodeNode.QuerySelector("a");
                if (aNode == null)
                {
                    continue;
                }
                var location = aNode.Attributes["href"].Value;
                var name = aNode.Attributes["title"].Value;

                location = UriHelper.Combine(page.Url.AbsoluteUri, location);
                var locationUri = new Uri(location);

                // A space followed by a YYYY-MM-DD date is cut from the title to form the name.
                // When present, its eight digits times 100 become the base index, leaving the last
                // two digits for chapters on the same day; otherwise the number in the link text
                // is the base index.
                var dateReg = new Regex(@"\s\d{4}-\d{2}-\d{2}");
                var newName = dateReg.Replace(name, string.Empty);
                var dateMat = dateReg.Match(name);
                int index = 0;
                if (dateMat.Success)
                {
                    var dateString = dateMat.Value.Replace("-", string.Empty).Trim();
                    index = Convert.ToInt32(dateString) * 100;
                }
                else
                {
                    index = StringHelper.GetNumber(aNode.InnerText);
                    sameIndexCount = 0;
                }
                // Consecutive chapters with the same base index are told apart by sameIndexCount;
                // past 99 on one day the index would run into the next day's range.
                if (previousIndex == index)
                {
                    ++sameIndexCount;
                }
                else
                {
                    sameIndexCount = 0;
                }
                // previousIndex holds the base index, not the adjusted one. Three chapters dated
                // the same day with base B end as B, B+1 and B+2. Undated chapters reset the
                // counter first, so two in a row numbered 5 end as 5 and 6.
                previousIndex = index;

                var episode = new Episode()
                {
                    Comic = comic,
                    Index = index + sameIndexCount,
                    Name = newName,
                    PageUrl = locationUri
                };
                // A chapter whose page matches one already kept is dropped, after the index
                // counter has already been advanced for it.
                var preEpisode = episodeList.Find(o => UriHelper.EqualPages(episode.PageUrl, o.PageUrl));
                if (preEpisode != null)
                {
                    continue;
                }
                // A repeated name gets a suffix: a second 'Ch' becomes 'Ch_1' and a third 'Ch_2',
                // counting up until the name is free.
                preEpisode = episodeList.Find(o => o.Name.Equals(episode.Name));
                var preName = episode.Name;
                int preCount = 1;
                while (preEpisode != null)
                {
                    episode.Name = string.Format("{0}_{1}", preName, preCount);
                    ++preCount;
                    preEpisode = episodeList.Find(o => o.Name.Equals(episode.Name));
                }

                episodeList.Add(episode);
            }
            return episodeList;
        }

        #endregion

        public Comic FillComic(Core.Page page, Comic comic)
        {
            // Each field is read only when its node exists, so a page lacking a part leaves that
            // property as it was. The author span has its label prefix removed.
            var authorNode = page.HtmlDocument.DocumentNode.QuerySelector("div#workinfo h1 span");
            if (authorNode != null)
            {
                comic.Author = authorNode.InnerText.Replace("作者：", string.Empty);
            }
            // Spans at child positions 1, 2 and 3 of div.comic p.top hold, in order, the Sex tags,
            // the Class tags and the status text.
            var statusNode = page.HtmlDocument.DocumentNode.QuerySelector("div.comic p.top span:nth-child(3)");
            if (statusNode != null)
            {
                var statusString = statusNode.InnerText;
                comic.Status = GetComicStatus(statusString);
            }


            var introNode = page.HtmlDocument.DocumentNode.QuerySelector("div.intro a.forg");
            if (introNode != null)
            {
                // The blurb in the value attribute holds literal "<br>" and "&nbsp;" text, turned
                // here into line breaks and spaces.
                var introduction = introNode.Attributes["value"].Value.Replace("<br>", Environment.NewLine).Replace("&nbsp;", " ");
                comic.Introduction = introduction;
            }
            else
            {
                // Used when there is no a.forg. Only the direct text children of div.intro count,
                // each trimmed and joined with no separator, so text inside child elements is left
                // out.
                var intro = new StringBuilder();
                introNode = page.HtmlDocument.DocumentNode.QuerySelector("div.intro");
                if (introNode != null && introNode.ChildNodes != null && introNode.ChildNodes.Count > 0)
                {
                    foreach (var subNode in introNode.ChildNodes)
                    {
                        if (subNode.NodeType == HtmlNodeType.Text)
                        {
                            var subText = subNode.InnerText.Trim();
                            if (string.IsNullOrEmpty(subText))
                            {
                                continue;
                            }
                            intro.Append(subText);
                        }
                    }
                    comic.Introduction = intro.ToString();
                }
            }

            var sexNode = page.HtmlDocument.DocumentNode.QuerySelector("div.comic p.top span:nth-child(1)");
            if (sexNode != null)
            {
                var category = sexNode.InnerText;
                // Entries are separated by "&nbsp;" or "/" as raw text; empty pieces are dropped.
                var tags = category.Split(new string[] { "&nbsp;", "/" }, StringSplitOptions.RemoveEmptyEntries);
                if (tags != null)
                {
                    foreach (var t in tags)
                    {
                        comic.AddTag(t, TagType.Sex);
                    }
                }
            }

            // This second span feeds Class tags, and the first span of div.detail p.top below
            // feeds Label tags; both are split the same way as the Sex tags.
            var clsNode = page.HtmlDocument.DocumentNode.QuerySelector("div.comic p.top span:nth-child(2)");
            if (clsNode != null)
            {
                var clsText = clsNode.InnerText;
                var cls = clsText.Split(new string[] { "&nbsp;", "/" }, StringSplitOptions.RemoveEmptyEntries);
                if (cls != null)
                {
                    foreach (var tc in cls)
                    {
                        comic.AddTag(tc, TagType.Class);
                    }
                }
            }

            var tagNode = page.HtmlDocument.DocumentNode.QuerySelector("div.detail p.top span:nth-child(1)");
            if (tagNode != null)
            {
                var tagArrayText = tagNode.InnerText;
                var tagArray = tagArrayText.Split(new string[] { "&nbsp;", "/" }, StringSplitOptions.RemoveEmptyEntries);
                if (tagArray != null)
                {
                    foreach (var tg in tagArray)
                    {
                        comic.AddTag(tg, TagType.Label);
                    }
                }
            }


            var coverNode = page.HtmlDocument.DocumentNode.QuerySelector("div.cover a:last-child img");
            // A cover already set is kept; a relative src is resolved against the page address.
            if (comic.CoverImageUrl == null && coverNode != null)
            {
                var src = coverNode.Attributes["src"].Value;
                comic.CoverImageUrl = new Uri(page.Url, src);
            }

            return comic;
        }

        #region IImageAnalyzer implements
        private ComicStatus GetComicStatus(string status)
        {
            // Spaces are removed before matching, so padded status text still maps. Only the
            // completed and serializing labels are recognized; anything else yields Unknown.
            status = status.Replace(" ", string.Empty);
            switch (status)
            {
                case "已完结":
                    return ComicStatus.Completed;
                case "连载中":
                    return ComicStatus.Serializing;
                default:
                    break;
            }
            return ComicStatus.Unknown;
        }

        private bool CheckPayment(Core.Page page, WelreZa.Core.Model.Episode episode)
        {
            var titleNode = page.HtmlDocument.DocumentNode.QuerySelector("title");
            if (titleNode != null)
            {
                episode.IsPaid = titleNode.InnerText.Contains("VIP章节购买");
            }
            return episode.IsPaid;
        }
        public List<WelreZa.Core.Model.Image> GetImages(Core.Page page, Core.Model.Episode episode)
        {
            // Each link in #selectpage1 is one page of the chapter, and its text supplies the page
            // number through StringHelper.GetNumber.
            var imageNodes = page.HtmlDocument.DocumentNode.QuerySelectorAll("#selectpage1 a");

            var imageList = new List<WelreZa.Core.Model.Image>();
            foreach (var imageNode in imageNodes)
            {
                var location = imageNode.Attributes["href"].Value;
                var indexStr = imageNode.InnerText;
                // The href is taken as an absolute address with no base, so a relative href makes
                // the Uri constructor throw UriFormatException.
                var imageUri = new Uri(location);

                // Repeats are dropped by exact Uri equality, keeping the first link.
                if (imageList.Find(o => o.PageUrl.Equals(imageUri)) != null)
                {
                    continue;
                }

                var index = StringHelper.GetNumber(indexStr);

                var image = new Core.Model.Image()
                {
                    Episode = episode,
                    Index = index,
                    PageUrl = imageUri
                };
                imageList.Add(image);
            }
            return imageList;
        }
        public void FillImage(Core.Page page, WelreZa.Core.Model.Image image)
        {
            // A fresh engine is made on each call and loads the functions from Resources before
            // base64_decode can be called. If the script node is missing, the image is left
            // unchanged.
            var js = new JintEngine();
            js.Run(Resources.U17_BASE64);


            var imageNode = page.HtmlDocument.DocumentNode.QuerySelector("div.comic_read_img script");

            if (imageNode != null)
            {
                // The greedy group takes everything from eee(' up to the last ') in the script
                // text, which is the encoded argument.
                var reg = new Regex(@"eee\(\'(.*)\'\)");
                var liCode = reg.Match(imageNode.InnerText).Groups[1].Value;

                // The text is turned into bytes with the system default code page and read back as
                // UTF-8 before it goes to the script.
                liCode = Encoding.UTF8.GetString(Encoding.Default.GetBytes(liCode));

                js.SetParameter("liCode", liCode);
                // The decoded string is an HTML fragment. CreateNode parses it, and its src
                // attribute, resolved against the page address, becomes the image address.
                var decode = js.Run("return base64_decode(liCode)");

                var imgNode = HtmlNode.CreateNode(decode.ToString());
                var src = imgNode.Attributes["src"].Value;
                src = UriHelper.Combine(page.Url.AbsoluteUri, src);

                image.ImageUrl = new Uri(src);
            }

        }
        #endregion
    }
}
