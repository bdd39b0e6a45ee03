/*
 * Scrapes one comic site's HTML with CSS selectors, turning listing, category, detail, chapter and
 * reader pages into Page, Comic, Episode and Image objects. Listing methods resolve each href
 * against the current page's absolute URL. They return follow-up Pages that keep the same encoding
 * and use the current URL as referer, so a caller can walk listings until the next-page method
 * returns null. Image lookup downloads a script named in the episode page and runs it in a Jint
 * engine to read the image list and a server index. It then resolves the server host through a
 * second script chosen by the page's ts cookie.
 */
using System;
using System.Collections.Generic;
using System.Text;
using WelreZa.Core.Interfaces;
using WelreZa.Core;
using HtmlAgilityPack;
using Fizzler.Systems.HtmlAgilityPack;
using WelreZa.Core.Model;
using WelreZa.Utilities;
using Jint;
using WelreZa.Core.Logic;
using System.Text.RegularExpressions;

namespace WelreZa.Site.Xxbh
{
  public class XxbhAnalyzer : IAnalyzer
  {
    #region IComicListAnalyzer 成员

    /// <summary>
    /// Returns one Page per link in div#digit_s, in document order with duplicates kept; each href
    /// is cleaned and made absolute first.
    /// </summary>
    public List<Page> GetAlphaBetPages(Page page)
    {
      var list = new List<Page>();

      var nodes = page.HtmlDocument.DocumentNode.QuerySelectorAll("div#digit_s a");
      foreach (var node in nodes)
      {
        var url = node.Attributes["href"].Value;
        url = UriHelper.Clear(url);
        url = UriHelper.Combine(page.Url.AbsoluteUri, url);

        list.Add(new Page { Encoding = page.Encoding, ReferUrl = page.Url, Url = new Uri(url) });
      }
      return list;
    }

    /// <summary>
    /// Only the first pager anchor whose text contains the entity-encoded label below is used; null
    /// is returned when no anchor carries it or when its link resolves back to the current URL.
    /// </summary>
    public Page GetAlphaBetNextPage(Page page)
    {
      var nodes = page.HtmlDocument.DocumentNode.QuerySelectorAll("div.pages_s > a");
      if (nodes == null)
        return null;
      foreach (var node in nodes)
      {
        if (!node.InnerText.Contains("&#x4E0B;&#x4E00;&#x9875;"))
          continue;
        var url = node.Attributes["href"].Value;
        url = UriHelper.Clear(url);
        url = UriHelper.Combine(page.Url.AbsoluteUri, url);
        var uri = new Uri(url);
        //已经到达最后一页
        if (uri.Equals(page.Url))
          return null;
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
    /// Names come from the title attribute; entries with a blank title, a page already listed (by
    /// UriHelper.EqualPages) or an already-used cleaned name are dropped, so the first occurrence
    /// wins.
    /// </summary>
    public List<Comic> GetComics(Page page)
    {
      var nodes = page.HtmlDocument.DocumentNode.QuerySelectorAll("div.ar_list_co > ul > li > span > a");
      var comics = new List<Comic>();
      foreach (var node in nodes)
      {
        var url = node.Attributes["href"].Value;
        var name = node.Attributes["title"].Value;
        if (string.IsNullOrEmpty(name.Trim()))
          continue;
        url = UriHelper.Clear(url);
        url = UriHelper.Combine(page.Url.AbsoluteUri, url);
        var uri = new Uri(url);
        if (comics.Find((o) => UriHelper.EqualPages(uri, o.PageUrl)) != null)
          continue;
        name = name.Trim();
        name = FileHelper.ClearFileName(name);
        // The name check runs after ClearFileName, so two titles that become equal once cleaned
        // collapse into one comic.
        if (comics.Find((o) => o.Name.Name.Equals(name)) != null)
          continue;
        var comic = new Comic()
        {
          PageUrl = uri
        }.SetName(name);
        comics.Add(comic);
      }
      return comics;
    }

    #endregion

    #region IComicAnalyzer 成员

    /// <summary>
    /// Each nav link except the 首页 entry becomes a Category tag mapped to its Page; Dictionary.Add
    /// throws if a new Tag key equals one already added.
    /// </summary>
    public Dictionary<Tag, Page> GetCategoryPages(Page page)
    {
      var dictionary = new Dictionary<Tag, Page>();
      var nodes = page.HtmlDocument.DocumentNode.QuerySelectorAll("div#nav a");
      foreach (var node in nodes)
      {
        var name = node.InnerText.Trim();
        if (name == "首页")
          continue;
        var url = node.Attributes["href"].Value;
        url = UriHelper.Clear(url);
        url = UriHelper.Combine(page.Url.AbsoluteUri, url);
        dictionary.Add(new Tag { Name = name, Type = TagType.Category }, new Page { Encoding = page.Encoding, ReferUrl = page.Url, Url = new Uri(url) });
      }
      return dictionary;
    }

    /// <summary>
    /// Category listings share the alphabet pager markup, so paging reuses the same next-link
    /// search.
    /// </summary>
    public Page GetCategoryNextPage(Page page)
    {
      return GetAlphaBetNextPage(page);
    }

    /// <summary>
    /// Same filtering and deduplication as GetComics, but for the dl/dd/h1 layout, taking the name
    /// from the link text instead of a title attribute.
    /// </summary>
    public List<Comic> GetComicsFromCategoryPage(Page page)
    {
      var nodes = page.HtmlDocument.DocumentNode.QuerySelectorAll("div.ar_list_co > dl > dd > h1 > a");
      var comics = new List<Comic>();
      foreach (var node in nodes)
      {
        var url = node.Attributes["href"].Value;
        var name = node.InnerText;
        if (string.IsNullOrEmpty(name.Trim()))
          continue;
        url = UriHelper.Clear(url);
        url = UriHelper.Combine(page.Url.AbsoluteUri, url);
        var uri = new Uri(url);
        if (comics.Find((o) => UriHelper.EqualPages(uri, o.PageUrl)) != null)
          continue;
        name = name.Trim();
        name = FileHelper.ClearFileName(name);
        if (comics.Find((o) => o.Name.Name.Equals(name)) != null)
          continue;
        var comic = new Comic()
        {
          PageUrl = uri
        }.SetName(name);
        comics.Add(comic);
      }
      return comics;
    }

    #endregion

    #region IEpisodeAnalyzer 成员

    /// <summary>
    /// Chapter links become episodes; the name is the title with the comic name stripped, and the
    /// index is a number parsed from the link text.
    /// </summary>
    public List<Episode> GetEpisodes(Page page, Comic comic)
    {
      var nodes = page.HtmlDocument.DocumentNode.QuerySelectorAll("ul.ar_list_col li");
      var list = new List<Episode>();
      var single = new List<Episode>();
      var special = 0;
      foreach (var node in nodes)
      {
        var n = node.QuerySelector("a");
        if (n == null)
          continue;
        var url = n.Attributes["href"].Value;
        var title = n.Attributes["title"].Value;
        url = UriHelper.Combine(page.Url.AbsoluteUri, url);
        var uri = new Uri(url);

        var name = title.Replace(comic.Name.Name, string.Empty).Trim();
        // Example: comic "Foo Bar", title "Foo 12". Replacing "Foo Bar" changes nothing, then the
        // word "Foo" is a prefix, so Replace leaves "12". Replace removes every occurrence, not
        // only the leading one.
        var skipWords = comic.Name.Name.Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
        if (skipWords != null && skipWords.Length > 0)
        {
          foreach (var word in skipWords)
          {
            if (name.StartsWith(word))
              name = name.Replace(word, string.Empty).Trim();
          }
        }
        name = FileHelper.ClearFileName(name);
        var index = StringHelper.GetNumber(n.InnerText);
        var episode = new Episode()
        {
          Comic = comic,
          Index = index,
          Name = name,
          PageUrl = uri
        };
        // A parsed number of 0 marks an extra: it becomes Single, which routes it to the separate
        // single list, and gets a provisional counter index.
        if (index == 0)
        {
          episode.Index = special;
          episode.Type = EpisodeType.Single;
          special++;
        }
        var parent = episode.Type == EpisodeType.Single ? single : list;
        // A link to a page already in the same list is skipped. A repeated name gets _1, _2, ...
        // until unique; for example, a third "Extra" tries "Extra_1", finds it taken, and becomes
        // "Extra_2".
        var exist = parent.Find((o) => UriHelper.EqualPages(episode.PageUrl, o.PageUrl));
        if (exist != null)
          continue;
        exist = parent.Find((o) => o.Name.Equals(episode.Name));
        var old = episode.Name;
        var i = 1;
        while (exist != null)
        {
          episode.Name = string.Format("{0}_{1}", old, i);
          i++;
          exist = parent.Find((o) => o.Name.Equals(episode.Name));
        }
        if (episode.Type == EpisodeType.Default)
          list.Add(episode);
        else
          single.Add(episode);
      }
      // Singles are reversed, renumbered from 0 and appended after the numbered episodes; extras
      // met as X, Y, Z end up as Z=0, Y=1, X=2.
      single.Reverse();
      special = 0;
      foreach (var item in single)
      {
        item.Index = special;
        special++;
      }
      list.AddRange(single);
      return list;
    }

    #endregion

    #region IAnalyzer 成员

    /// <summary>
    /// Each field is set only when its node is found, and the cover only when the comic has none
    /// yet.
    /// </summary>
    public Comic FillComic(Page page, Comic comic)
    {
      // Author and status are taken by position, as the second and third items of the info list.
      var node = page.HtmlDocument.DocumentNode.QuerySelector("div.ar_list_coc li:nth-child(2) a");
      if (node != null)
      { comic.Author = node.InnerText.Trim(); }
      node = page.HtmlDocument.DocumentNode.QuerySelector("div.ar_list_coc li:nth-child(3) a");
      if (node != null)
      {
        var status = node.InnerText.Trim();
        comic.Status = GetComicStatus(status);
      }
      node = page.HtmlDocument.DocumentNode.QuerySelector("i#det");
      if (node != null)
      {
        // The intro has <br> turned into line breaks and &nbsp; into spaces before trimming.
        var intro = node.InnerText.Replace("<br>", Environment.NewLine).Replace("&nbsp;", " ").Trim();
        comic.Introduction = intro;
      }

      var nodes = page.HtmlDocument.DocumentNode.QuerySelectorAll("div.ar_list > h3 > a");
      if(nodes!=null)
      {
        foreach(var n in nodes)
        {
          comic.AddTag(n.InnerText.Trim(), TagType.Category);
        }
      }

      node = page.HtmlDocument.DocumentNode.QuerySelector("div.ar_list_coc dl dt img");
      if (comic.CoverImageUrl == null && node != null)
      {
        var src = node.Attributes["src"].Value;
        // The src is resolved against the page URL, so both relative and absolute paths yield a
        // full Uri.
        comic.CoverImageUrl = new Uri(page.Url, src);
      }
      return comic;
    }

    /// <summary>
    /// Built lazily on first lookup and shared across instances; it maps the two status labels to
    /// codes that GetComicStatus turns into ComicStatus values.
    /// </summary>
    static Dictionary<string, int> ComicStatuses;

    /// <summary>
    /// Spaces are removed before lookup, and any label not in the table yields ComicStatus.Default.
    /// </summary>
    private ComicStatus GetComicStatus(string status)
    {
      status = status.Replace(" ", string.Empty);
      if (status != null)
      {
        if (ComicStatuses == null)
        {
          ComicStatuses = new Dictionary<string, int>(2)
            {
                { "已完结", 0 },
                { "连载中", 1 }
            };
        }
        int statusCode;
        if (ComicStatuses.TryGetValue(status, out statusCode))
        {
          switch (statusCode)
          {
            case 0:
              return ComicStatus.End;
            case 1:
              return ComicStatus.Going;
          }
        }
      }
      return ComicStatus.Default;
    }

    #endregion

    #region IImageAnalyzer 成员

    /// <summary>
    /// The script right after a *.min.js script tag is downloaded from its src. If it contains eval
    /// it is unpacked with JavascriptHelper.Decode. Then it is run so that the globals img_s and
    /// msg can be read back.
    /// </summary>
    public List<Image> GetImages(Page page, Episode episode)
    {
      var node = page.HtmlDocument.DocumentNode.QuerySelector("script[src$='.min.js'] + script");
      string src = node.Attributes["src"].Value;
      string source = UriHelper.GetContent(new Uri(src), page.Encoding);
      if(source.Contains("eval"))
      {
        source = JavascriptHelper.Decode(source);
      }
      var jint = new JintEngine();
      jint.Run(source);
      int serverIndex = Convert.ToInt32(jint.Run("return img_s"));
      string server = GetServer(page, serverIndex);
      Console.WriteLine("Server is: {0}", server);
      string msg =Convert.ToString( jint.Run("return msg"));
      // msg is a |-separated list of paths; each is joined to the server host and numbered from 1,
      // so "a.jpg|b.jpg" gives indexes 1 and 2.
      var imagePaths = msg.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
      var images = new List<Image>();
      int index = 0;
      foreach (string path in imagePaths)      {
        string imageUrl = UriHelper.Combine(server, path);
        Console.WriteLine(imageUrl);
        images.Add(new Image { Episode = episode, PageUrl = episode.PageUrl, ImageUrl = new Uri(imageUrl), Index = ++index });
      }
      return images;

    }

    /// <summary>
    /// Returns the image server host at serverIndex from the server table script the page selects.
    /// </summary>
    public string GetServer(Page page, int serverIndex)
    {
      // The key is "0" unless a ts cookie is present, and srv keeps this fallback script when no
      // branch in the loader script matches the key.
      var key = "0";
      var srv = "http://img_v1.dm08.com/img_v1/fdc_130611b.js";
      if (page.Cookies != null && page.Cookies["ts"] != null)
      {
        key = page.Cookies["ts"].Value.Trim();
      }
      var node = page.HtmlDocument.DocumentNode.QuerySelector("script[src*='v3_cont']");
      var src = node.Attributes["src"].Value;
      string script = UriHelper.GetContent(new Uri(src), page.Encoding);
      // Each match is one branch of the form if(tsvr==N) ... tsvrJs='url'. Group 1 (N) is compared
      // as text with the key, group 2 is the script URL, and the first equal N wins.
      Regex regex = new Regex(@"if\s*\(\s*tsvr\s*==\s*(\d+)\s*\).*\s+tsvrJs\s*=\s*'(.*?)'", RegexOptions.Compiled | RegexOptions.IgnoreCase);
      foreach (Match match in regex.Matches(script))
      {
        if (key == match.Groups[1].ToString())
        {
          srv = match.Groups[2].ToString();
          break;
        }
      }
      script = UriHelper.GetContent(new Uri( srv), page.Encoding);
      var jint = new JintEngine();
      jint.Run(script);
      // serverIndex indexes the img_svrab array defined by the loaded script.
      return Convert.ToString(jint.Run(string.Format("return img_svrab[{0}]", serverIndex)));
    }


    public void FillImage(Page page, Image image)
    {
      throw new NotImplementedException("This is Not Gonna Be Happen!");
    }

    #endregion
  }
}
