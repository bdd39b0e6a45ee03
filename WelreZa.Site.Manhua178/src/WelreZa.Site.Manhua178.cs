/*
 * Turns the site's pages, already parsed into Page.HtmlDocument, into core model objects: letter
 * index pages, the next index page, comic entries, comic details, episode lists and image URLs.
 * Each method reads the given Page with CSS selectors through Fizzler and resolves hrefs against
 * page.Url. New Page objects keep the parent's encoding and record the parent as ReferUrl.
 * GetImages is the only step that runs page script: it unpacks packed eval lines with Decode,
 * which relies on ParamSplit and base-62 keys from To62, then runs the result in Jint to read the
 * image list.
 */
using WelreZa.Core;
using WelreZa.Core.Interfaces;
using WelreZa.Core.Logic;
using WelreZa.Core.Model;
using WelreZa.Utilities;
using HtmlAgilityPack;
using Jint;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Fizzler.Systems.HtmlAgilityPack;

namespace WelreZa.Site.Manhua178
{
    public class Manhua178Analyzer : IAnalyzer
    {
        public Manhua178Analyzer()
        {
        }

        /// <summary>
        /// Returns one Page per letter link whose href starts with /tags, in first-seen order;
        /// links with empty text are skipped, and a URL already collected is added only once.
        /// </summary>
        public List<Page> GetAlphaBetPages(Page page)
        {
            List<Page> pages = new List<Page>();
            var list = page.HtmlDocument.DocumentNode.QuerySelectorAll("div.initials_style a[href^='/tags']");
            foreach (var item in list)
            {
                if (string.IsNullOrEmpty(item.InnerText)) continue;
                var url = item.Attributes["href"].Value;
                // The href goes through UriHelper.Clear and is then resolved against the current
                // page's absolute URI, so relative paths become full addresses before the Uri is
                // built.
                url = UriHelper.Clear(url);
                url = UriHelper.Combine(page.Url.AbsoluteUri, url);
                var uri = new Uri(url);
                if (pages.Find(o => o.Url.Equals(uri)) != null) continue;
                pages.Add(new Page
                {
                    Encoding = page.Encoding,
                    Url = uri,
                    ReferUrl = page.Url
                });
            }
            return pages;
        }

        /// <summary>
        /// Returns the first pager link whose trimmed text is exactly 下一页 and whose resolved URL
        /// differs from the current page. A link back to the current page is skipped, and null is
        /// returned when no link qualifies.
        /// </summary>
        public Page GetAlphaBetNextPage(Page page)
        {
            var list = page.HtmlDocument.DocumentNode.QuerySelectorAll("div.pages a");

            foreach (var item in list)
            {
                var text = item.InnerText.Trim();
                if (!text.Equals("下一页")) continue;
                var url = item.Attributes["href"].Value;
                url = UriHelper.Clear(url);
                url = UriHelper.Combine(page.Url.AbsoluteUri, url);
                var uri = new Uri(url);
                if (page.Url.Equals(uri)) continue;
                return new Page
                {
                    Encoding = page.Encoding,
                    Url = new Uri(url),
                    ReferUrl = page.Url
                };
            }
            return null;
        }

        /// <summary>
        /// Builds one Comic per ul block in the listing. An entry is dropped when its name is
        /// blank, when its URL is a prefix of an earlier comic's URL or the reverse, when its
        /// cleaned name is already taken, or when it has no author div.
        /// </summary>
        public List<Comic> GetComics(Page page)
        {
            var list = page.HtmlDocument.DocumentNode.QuerySelectorAll("div.tcaricature_new ul");
            var comics = new List<Comic>();
            foreach (var item in list)
            {
                var aNode = item.QuerySelector("li a");
                var url = aNode.Attributes["href"].Value;
                var name = aNode.InnerText;
                if (string.IsNullOrEmpty(name.Trim()))
                {
                    continue;
                }
                url = UriHelper.Clear(url);
                url = UriHelper.Combine(page.Url.AbsoluteUri, url);
                var uri = new Uri(url);
                // Prefix matching runs both ways, so /abc and /abc/1.html count as the same comic
                // whichever comes first, and only the first is kept.
                if (comics.Find(o => o.PageUrl.ToString().StartsWith(uri.ToString()) || uri.ToString().StartsWith(o.PageUrl.ToString())) != null)
                {
                    continue;
                }
                // The name is cleaned before the name check, so two titles that become equal after
                // ClearFileName count as duplicates.
                name = FileHelper.ClearFileName(name);
                if (comics.Find(o => o.Name == name) != null)
                {
                    continue;
                }
                var endNode = item.QuerySelector("div.adiv span");

                // Only a span whose text is exactly 完 marks the comic Finished; a missing span or
                // any other text gives UnFinished.
                var status = endNode != null && endNode.InnerText == ("完") ? ComicStatus.Finished : ComicStatus.UnFinished;
                var authorNode = item.QuerySelector("div.adiv2hidden");
                if (authorNode == null) continue;
                // Only the 作者: label is removed, and the rest of the div's text becomes the author
                // untrimmed.
                var author = authorNode.InnerText.Replace("作者:", string.Empty);
                Comic comic = new Comic
                {
                    PageUrl = uri,
                    Status = status,
                    Author = author,
                }.SetName(name);
                comics.Add(comic);
            }
            return comics;
        }




        public Page GetCategoryNextPage(Page page)
        {
            return null;
        }

        public Dictionary<Tag, Page> GetCategoryPages(Page page)
        {
            return null;
        }

        public List<Comic> GetComicsFromCategoryPage(Page page)
        {
            return null;
        }

        /// <summary>
        /// Reads every link in the online episode block and returns normal episodes in page order,
        /// followed by limited ones. An episode whose number from StringHelper.GetNumber is 0
        /// becomes Limited and gets a running index instead; if the first and third links yield 0,
        /// they get indexes 0 and 1.
        /// </summary>
        public List<Episode> GetEpisodes(Page page, Comic comic)
        {
            var list = page.HtmlDocument.DocumentNode.QuerySelectorAll("div.cartoon_online_border a");
            var episodes = new List<Episode>();
            var limitedEpisodes = new List<Episode>();
            int limitedIndex = 0;
            foreach (var item in list)
            {
                var url = item.Attributes["href"].Value;
                var episodeName = item.InnerText;

                url = UriHelper.Combine(page.Url.AbsoluteUri, url);
                Uri uri = new Uri(url);

                var name = episodeName.Trim();
                name = FileHelper.ClearFileName(name);

                var index = StringHelper.GetNumber(name);
                Episode episode = new Episode()
                {
                    Name = name,
                    Index = index,
                    PageUrl = uri,
                    Comic = comic,
                };
                if (index == 0)
                {
                    episode.Index = limitedIndex;
                    episode.Type = EpisodeType.Limited;
                    // limitedIndex advances before the duplicate checks, so a limited link that is
                    // skipped below as a duplicate still uses up an index and leaves a gap.
                    limitedIndex++;
                }
                List<Episode> addToEpisodes = episodes;
                if (episode.Type == EpisodeType.Limited)
                {
                    addToEpisodes = limitedEpisodes;
                }

                // Duplicates are checked only within the list the episode is headed for, so a
                // normal episode and a limited one may share a URL.
                var tempEpisode = addToEpisodes.Find(o => UriHelper.EqualPages(episode.PageUrl, o.PageUrl));
                if (tempEpisode != null)
                {
                    continue;
                }

                // A name clash is resolved by appending _1, _2 and so on to the original name
                // until the name is unused; with Extra and Extra_1 present, a third Extra becomes
                // Extra_2.
                tempEpisode = addToEpisodes.Find(o => o.Name.Equals(episode.Name));
                string tempName = episode.Name;
                int tempIndex = 1;
                while (tempEpisode != null)
                {
                    episode.Name = string.Format("{0}_{1}", tempName, tempIndex);
                    tempIndex++;
                    tempEpisode = addToEpisodes.Find(o => o.Name.Equals(episode.Name));
                }

                if (episode.Type == EpisodeType.Normal)
                {
                    episodes.Add(episode);
                }
                else
                {
                    limitedEpisodes.Add(episode);
                }
            }

            // Limited episodes go after all normal ones, whatever their position on the page.
            episodes.AddRange(limitedEpisodes);
            return episodes;
        }
        #region GetComicDetail
        /// <summary>
        /// Fills comic from the info table. Each row's th text is matched by substring in a fixed
        /// order, so the first matching branch wins, and rows with an empty td are skipped. After
        /// the table it builds the introduction and, only if no cover is set yet, the cover URL.
        /// </summary>
        public Comic FillComic(Page page, Comic comic)
        {
            var list = page.HtmlDocument.DocumentNode.QuerySelectorAll("div.anim-main_list table tr");
            foreach (var item in list)
            {
                // A row without either cell throws here.
                var header = item.QuerySelector("th").InnerText.Trim();
                var value = item.QuerySelector("td").InnerText.Trim();
                if (string.IsNullOrEmpty(value))
                {
                    continue;
                }

                if (header.Contains("别名") || header.Contains("原名"))
                {
                    // Aliases are split on commas with empty parts dropped, and an alias whose
                    // trimmed text equals the comic's name is not added.
                    var otherNames = value.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    if (otherNames != null && otherNames.Length > 0)
                    {
                        foreach (var alias in otherNames)
                        {
                            var trimmedAlias = alias.Trim();
                            if (comic.Name != null && comic.Name.Equals(trimmedAlias))
                            {
                                continue;
                            }
                            comic.AddAlias(alias);
                        }
                    }
                }
                else if (header.Contains("作者"))
                {
                    comic.Author = value;
                }
                else if (header.Contains("地域"))
                {
                    comic.AddTag(value, TagType.Area);
                }
                else if (header.Contains("状态"))
                {
                    comic.Status = GetComicStatus(value);
                }
                else if (header.Contains("题材"))
                {
                    // Themes and categories are split on spaces and on literal "&nbsp;" text, with
                    // empty parts removed.
                    var themes = value.Split(new string[] { " ", "&nbsp;" }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (var theme in themes)
                    {
                        comic.AddTag(theme, TagType.Theme);
                    }
                }
                else if (header.Contains("分类"))
                {
                    var categories = value.Split(new string[] { " ", "&nbsp;" }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (var category in categories)
                    {
                        comic.AddTag(category, TagType.Category);
                    }
                }
            }

            // The introduction is the div.line_height_content that directly follows
            // div.photo_part; nothing is set when it is missing or empty.
            var introductionNode = page.HtmlDocument.DocumentNode.QuerySelector("div.photo_part + div.line_height_content");
            if (introductionNode != null && introductionNode.HasChildNodes)
            {
                StringBuilder sb = new StringBuilder();
                // Text is collected until the first element other than br. Each br adds
                // Environment.NewLine, and each nonblank text is trimmed with &nbsp; turned into a
                // space. For example, children "a ", br, "b", p, "c" give a, a newline, then b,
                // and the p ends the loop.
                foreach (var item in introductionNode.ChildNodes)
                {
                    if (item.NodeType == HtmlNodeType.Element)
                    {
                        if (item.Name != "br") break;
                    }
                    if (item.Name == "br")
                    {
                        sb.Append(Environment.NewLine);
                    }
                    if (string.IsNullOrEmpty(item.InnerText.Trim())) continue;
                    sb.Append(item.InnerText.Replace("&nbsp;", " ").Trim());
                }
                comic.Introduction = sb.ToString();

            }

            var imageNode = page.HtmlDocument.DocumentNode.QuerySelector("div.anim_intro_ptext img");
            if (comic.CoverImageUrl == null && imageNode != null)
            {
                var url = imageNode.Attributes["src"].Value;
                url = UriHelper.Combine(page.Url.AbsoluteUri, url);
                comic.CoverImageUrl = new Uri(url);
            }
            return comic;
        }

        /// <summary>
        /// Spaces are removed before matching, so "连载 中" still maps to UnFinished; any text other
        /// than the two known values gives ComicStatus.None.
        /// </summary>
        private ComicStatus GetComicStatus(string status)
        {
            status = status.Replace(" ", string.Empty);
            switch (status)
            {
                case ("已完结"):
                    return ComicStatus.Finished;
                case ("连载中"):
                    return ComicStatus.UnFinished;
                default:
                    return ComicStatus.None;
            }
        }
        #endregion
        #region GetPicture
        /// <summary>
        /// Processes only the first script whose text contains "pages = " and then breaks, so later
        /// scripts are ignored; if no script matches, the list comes back empty.
        /// </summary>
        public List<Image> GetImages(Page page, Episode episode)
        {
            var list = page.HtmlDocument.DocumentNode.QuerySelectorAll("script");
            List<Image> images = new List<Image>();
            foreach (var item in list)
            {
                var script = item.InnerText;
                if (!script.Contains("pages = "))
                {
                    continue;
                }
                StringBuilder sb = new StringBuilder();
                using (StringReader sr = new StringReader(script))
                {
                    // The non-null starting value lets the loop begin. ReadLine returns null at
                    // the end, and null or empty lines are skipped without being appended.
                    string line = "start";
                    while (line != null)
                    {
                        line = sr.ReadLine();
                        if (string.IsNullOrEmpty(line)) continue;
                        // A line that starts with the packed eval call is replaced by its unpacked
                        // text, so Jint runs the plain assignments; other lines pass through
                        // unchanged.
                        if (line.Trim().StartsWith("eval(function(p,a,c,k,e,d)"))
                        {
                            line = Decode(line.Trim());
                        }
                        sb.AppendLine(line);
                    }
                }
                script = sb.ToString();

                // The rebuilt script runs once, and each later "return" snippet reads a global it
                // defined, so the script must define is_hot_comic, is_fast_comic, server_name and
                // arr_pages.
                var engine = new JintEngine();
                engine.Run(script);
                var isHotComic = Convert.ToBoolean(engine.Run("return is_hot_comic;"));
                var isFastComic = Convert.ToBoolean(engine.Run("return is_fast_comic;"));
                var useFastServer0 = Convert.ToBoolean(engine.Run("return server_name != 0;"));

                // The fast flag takes precedence over the hot flag. With the fast flag set,
                // server_name decides between the two fast hosts, and with neither flag set the
                // default prefix stays.
                string staticUrlPrefix = "http://img.dmzj.com/";
                if (isFastComic)
                {
                    if (useFastServer0)
                    {
                        staticUrlPrefix = "http://imgfast0.dmzj.com";
                    }
                    else
                    {
                        staticUrlPrefix = "http://imgfast.dmzj.com/";
                    }
                }
                else if (isHotComic)
                {
                    staticUrlPrefix = "http://hot.dmzj.com";
                }

                // Each arr_pages entry is fetched by index, and its string form is trimmed and
                // stripped of surrounding quotes. Escaped \/ is turned into /, and the result is
                // combined with the chosen host.
                var count = Convert.ToInt32(engine.Run("return arr_pages.length;"));
                for (int i = 0; i < count; i++)
                {
                    var keyIndex = string.Format("return arr_pages[{0}];", i);
                    var imageUrl = engine.Run(keyIndex).ToString();
                    imageUrl = StringHelper.TakeOffQuote(imageUrl.Trim());
                    imageUrl = imageUrl.Replace("\\/", "/");
                    var url = UriHelper.Combine(staticUrlPrefix, imageUrl);
                    var uri = new Uri(url);

                    // Index is 1-based, so an episode's first image is 1, and every image records
                    // the episode page as its PageUrl.
                    Image image = new Image()
                    {
                        Episode = episode,
                        Index = i + 1,
                        ImageUrl = uri,
                        PageUrl = page.Url
                    };
                    images.Add(image);
                }
                break;
            }
            return images;
        }
        /// <summary>
        /// Splits str at any character in arrToSplit that lies outside single or double quotes.
        /// Quotes and escapes stay in the parts, while separators are dropped. For example,
        /// splitting 'a,b',3 on commas gives 'a,b' and 3, because the inner comma is appended while
        /// singleQuoteCount is 1.
        /// </summary>
        public static string[] ParamSplit(string str, char[] arrToSplit)
        {
            List<string> ret = new List<string>();
            var list = new List<char>(arrToSplit);
            var sb = new StringBuilder();
            char[] chars = str.ToCharArray();
            // token holds the kind of quote that is innermost open, so only a matching quote
            // closes it; the other kind inside it opens a nested count.
            char token = '\0';
            int singleQuoteCount = 0;
            int doubleQuoteCount = 0;
            // A backslash sets useEscape and the next character clears it, so an escaped quote
            // never changes the counts, and two backslashes cancel each other.
            bool useEscape = false;
            foreach (var item in chars)
            {
                if (singleQuoteCount == 0 && doubleQuoteCount == 0 && list.Contains(item))
                {
                    ret.Add(sb.ToString());
                    sb = new StringBuilder();
                }
                else
                {
                    switch (item)
                    {
                        case '\\':
                            {
                                if (useEscape)
                                {
                                    useEscape = false;
                                }
                                else
                                {
                                    useEscape = true;
                                }
                            }
                            break;
                        case '\'':
                            {
                                if (useEscape)
                                {
                                    useEscape = false;
                                }
                                else if (token == '\'')
                                {
                                    singleQuoteCount--;
                                    if (doubleQuoteCount != 0)
                                    {
                                        token = '"';
                                    }
                                }
                                else
                                {
                                    singleQuoteCount++;
                                    token = '\'';
                                }
                            };
                            break;
                        case '"':
                            {
                                if (useEscape)
                                {
                                    useEscape = false;
                                }
                                else if (token == '"')
                                {
                                    doubleQuoteCount--;
                                    if (singleQuoteCount != 0)
                                    {
                                        token = '\'';
                                    }
                                }
                                else
                                {
                                    doubleQuoteCount++;
                                    token = '"';
                                }
                            };
                            break;
                        default:
                            {
                                if (useEscape)
                                {
                                    useEscape = false;
                                }
                            }
                            break;
                    }
                    // Once both counts are back to zero, token is reset, so the next quote of
                    // either kind opens a new string.
                    if (singleQuoteCount == 0 && doubleQuoteCount == 0)
                    {
                        token = '\0';
                    }
                    sb.Append(item);
                }
            }
            // The last part is added even when empty, so n separators outside quotes give n+1
            // parts; for example, a, gives a and an empty string.
            ret.Add(sb.ToString());
            return ret.ToArray();
        }

        /// <summary>
        /// Unpacks one packed eval line. The regex takes the argument list of the final call, and
        /// ParamSplit separates it: argument 0 is the quoted body, argument 2 the word count, and
        /// argument 3 the quoted, |-separated word list. Argument 1 is not read, and keys are
        /// always base 62.
        /// </summary>
        public static string Decode(string script)
        {
            var regex = new Regex("^eval\\(.*}\\((.*)\\)\\)$");
            var paramStr = regex.Match(script).Groups[1].Value;
            var paramArray = ParamSplit(paramStr, ",".ToCharArray());
            var str = paramArray[0];
            var c = Convert.ToInt32(paramArray[2]);
            var paraStr = paramArray[3];
            var d = Regex.Match(paraStr, "'(.*)'\\.split.*").Groups[1].Value.Split("|".ToCharArray());
            Dictionary<string, string> keyValue = new Dictionary<string, string>();
            // The loop visits count-1 down to 0 and maps each base-62 key to its word, or to
            // itself when the word is empty or missing. For example, count 3 with words '', x, y
            // maps 2 to y, 1 to x and 0 to 0.
            while (((c = c - 1) >= 0))
            {
                var key = To62(c);
                if (c < d.Length && !string.IsNullOrEmpty(d[c]))
                {
                    keyValue[key] = d[c];
                }
                else
                {
                    keyValue[key] = key;
                }
            }

            // Every \b\w+\b token in the body is looked up in the dictionary, so a token with no
            // key makes the indexer throw KeyNotFoundException. Afterwards the outer single quotes
            // are trimmed and \' becomes '.
            regex = new Regex("\\b\\w+\\b");
            str = regex.Replace(str, o => keyValue[o.Value]);
            str = str.Trim('\'');
            str = str.Replace("\\'", "'");

            return str;
        }
        /// <summary>
        /// Base-62 digits run 0-9, then a-z, then A-Z, so 10 is a, 36 is A and 62 is 10.
        /// </summary>
        private static string To62(int c)
        {
            string n = "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";
            return IntToStringFast(c, n.ToCharArray());
        }

        /// <summary>
        /// Fills a 32-char buffer from the end with value % base digits and copies out the used
        /// tail; 32 slots are enough for any non-negative int even in base 2. For example, 125 in
        /// base 62 gives remainder 1 and then 2, so 21. Because the do-while always runs once, 0
        /// gives the first digit.
        /// </summary>
        private static string IntToStringFast(int value, char[] baseChars)
        {
            int i = 32;
            char[] buffer = new char[i];
            int targetBase = baseChars.Length;

            do
            {
                buffer[--i] = baseChars[value % targetBase];
                value = value / targetBase;
            }
            while (value > 0);

            char[] result = new char[32 - i];
            Array.Copy(buffer, i, result, 0, 32 - i);

            return new string(result);
        }
        /// <summary>
        /// GetImages already sets each image's URL, so this only checks that ImageUrl is present
        /// and throws a plain Exception when it is not; nothing else is filled.
        /// </summary>
        public void FillImage(Page page, Image image)
        {
            if (image.ImageUrl == null)
            {
                throw new Exception("This is not gonna be happened!");
            }
        }
        #endregion
    }
}
