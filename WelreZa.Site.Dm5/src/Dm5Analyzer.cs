/*
 * Parses one comic site's HTML into the core model. A listing page yields index pages, a next-page
 * link and Comic entries. A comic page fills in the name, aliases, status, author, tags,
 * introduction and cover. An episode list yields ordered Episodes, and an episode page yields one
 * Image per reader page. FillImage then finds each image's file address by running the page's key
 * script and the server's packed reply in Jint, which needs Decode, ParamSplit and To36. The class
 * has no fields, so calls share nothing and can come in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Fizzler.Systems.HtmlAgilityPack;
using HtmlAgilityPack;
using UriHelper = WelreZa.Utilities.UriHelper;
using FileHelper = WelreZa.Utilities.FileHelper;
using StringHelper = WelreZa.Utilities.StringHelper;
using WelreZa.Core.Interfaces;
using WelreZa.Core.Model;
using WelreZa.Core;
using WelreZa.Core.Logic;
using System.Text.RegularExpressions;
using System.Net;
using Jint;
using WelreZa.Utilities;
namespace WelreZa.Site.Dm5
{
	public class Dm5Analyzer : IAnalyzer, IComicListAnalyzer, IComicAnalyzer, IEpisodeAnalyzer, IImageAnalyzer
	{
		#region IComicListAnalyzer 成员

		/// <summary>
		/// Keeps one Page per non-empty link under div#clist, made absolute and deduplicated by Url
		/// equality; each new page inherits the listing page's encoding and uses it as referrer.
		/// </summary>
		public List<Page> GetAlphaBetPages(Page page)
		{
			List<Page> list = new List<Page>();
			var nodes = page.HtmlDocument.DocumentNode.QuerySelectorAll("div#clist a");
			foreach (var node in nodes)
			{
				if (string.IsNullOrEmpty(node.InnerText))
				{
					continue;
				}

				//页面链接
				string href = node.Attributes["href"].Value;
				href = UriHelper.Clear(href);
				href = UriHelper.Combine(page.Url.AbsoluteUri, href);
				Uri uri = new Uri(href);

				//屏蔽重复的页面
				if (list.Find(o => o.Url.Equals(uri)) != null)
				{
					continue;
				}
				list.Add(new Page()
				{
					Encoding = page.Encoding,
					Url = uri,
					ReferUrl = page.Url,
				});
			}
			return list;
		}

		/// <summary>
		/// Returns the first pager link whose trimmed text is the next-page label and which does
		/// not point back at the current page; null marks the last listing page.
		/// </summary>
		public Page GetAlphaBetNextPage(Page page)
		{
			var nodes = page.HtmlDocument.DocumentNode.QuerySelectorAll("div#search_fy a");
			foreach (var node in nodes)
			{
				if (!node.InnerText.Trim().Equals("下一页"))
				{
					continue;
				}

				//页面链接
				string href = node.Attributes["href"].Value;
				href = UriHelper.Clear(href);
				href = UriHelper.Combine(page.Url.AbsoluteUri, href);
				Uri uri = new Uri(href);
				if (UriHelper.EqualPages(page.Url, uri))
				{
					//指向当前页面，跳过
					continue;
				}

				return new Page()
				{
					Encoding = page.Encoding,
					Url = uri,
					ReferUrl = page.Url,
				};
			}
			return null;
		}

		/// <summary>
		/// Comic links are anchors in div.innr3 whose href starts with /manhua; anchors with blank
		/// text are skipped.
		/// </summary>
		public List<Comic> GetComics(Page page)
		{
			var nodes = page.HtmlDocument.DocumentNode.QuerySelectorAll(
				"div.innr3 a[href^='/manhua']");//根据页面性质选取html区
			List<Comic> list = new List<Comic>();
			foreach (var node in nodes)
			{
				string href = node.Attributes["href"].Value;//页面链接
				string name = node.InnerText; //名称

				if (string.IsNullOrEmpty(name.Trim()))
				{
					continue;
				}

				//相对路径变表对路径
				href = UriHelper.Clear(href);
				href = UriHelper.Combine(page.Url.AbsoluteUri, href);
				Uri uri = new Uri(href);

				//屏蔽重复的漫画
				if (list.Find(o => (o.PageUrl.ToString().StartsWith(uri.ToString())
								   || uri.ToString().StartsWith(o.PageUrl.ToString())
								   )) != null)
				{
					continue;
				}

				//文件名不可包含的字符处理
				name = name.Trim();
				name = FileHelper.ClearFileName(name);

				//生成漫画
				Comic comic = new Comic()
				{
					PageUrl = uri,
				};
				comic.SetName(name);
				list.Add(comic);
			}
			return list;
		}
		#endregion

		#region IComicListAnalyzer 成员

		/// <summary>
		/// Category browsing yields nothing here: these members return null rather than an empty
		/// collection.
		/// </summary>
		public Page GetCategoryNextPage(Page page)
		{
			return null;
		}
		#endregion

		#region IComicListAnalyzer 成员

		public Dictionary<Tag, Page> GetCategoryPages(Page page)
		{
			return null;
		}

		public List<Comic> GetComicsFromCategoryPage(Page page)
		{
			return null;
		}
		#endregion

		#region IEpisodeAnalyzer 成员

		/// <summary>
		/// Anchors without a title or with a javascript href are ignored. Titles carrying a number
		/// keep it as Index, in page order; the rest are NoOrder, kept in a separate list,
		/// renumbered and appended after the numbered ones.
		/// </summary>
		public List<Episode> GetEpisodes(Page page, Comic comic)
		{
			var nodes = page.HtmlDocument.DocumentNode.QuerySelectorAll("ul.nr6 li a");//根据页面性质选取html区
			List<Episode> episodes = new List<Episode>();
			List<Episode> reverseEpisodes = new List<Episode>();
			int index = 0;//章节的编号，预处理章节命名的时候使用（没有数字的章节标记为“单话”）
			foreach (var node in nodes)
			{
				string href = node.Attributes["href"].Value;//页面链接
				if (href.Contains("javascript"))
				{
					continue;
				}
				if (!node.Attributes.Contains("title"))
				{
					continue;
				}
				string name = node.Attributes["title"].Value; //名称

				//相对路径变表对路径
				href = UriHelper.Combine(page.Url.AbsoluteUri, href);
				Uri uri = new Uri(href);

				//文件名不可包含的字符处理
				name = name.Trim();
				if (comic.Name != null)
				{
					// Strips the comic's own name from the title, so "Foo 12" under comic "Foo"
					// becomes "12" before the number is read.
					name = name.Replace((string)comic.Name, "").Trim();
				}
				name = FileHelper.ClearFileName(name);

				int num = StringHelper.GetNumber(name);
				Episode episode = new Episode()
				{
					Comic = comic,
					PageUrl = uri,
					Name = name,
					Index = num,
				};

				// A parsed number of 0 is treated as "no number" and the episode goes to the
				// unordered group; the Index given here is only provisional.
				if (num == 0)
				{
					episode.Index = index;
					episode.Type = EpisodeType.NoOrder;
					index++;
				}

				// Duplicate URLs and duplicate names are checked only within the episode's own
				// group, not across both.
				List<Episode> list = episodes;
				if (episode.Type == EpisodeType.NoOrder)
				{
					list = reverseEpisodes;
				}

				//屏蔽相同的url
				if (list.Find(o => UriHelper.EqualPages(episode.PageUrl, o.PageUrl)) != null)
				{
					continue;
				}

				//相同的章节名加后缀
				var omissionEpisode = list.Find(o => o.Name.Equals(episode.Name));
				string episodeName = episode.Name;
				for (int n = 1; omissionEpisode != null; n++)
				{
					episode.Name = string.Format("{0}_{1}", episodeName, n);
					omissionEpisode = list.Find(o => o.Name.Equals(episode.Name));
				}

				if (episode.Type == EpisodeType.Order)
				{
					episodes.Add(episode);
				}
				else
				{
					reverseEpisodes.Add(episode);
				}
			}
			// Unordered episodes are flipped from page order and then numbered 0..n-1, so page
			// order A, B, C ends up as C=0, B=1, A=2.
			reverseEpisodes.Reverse();
			//整理没有顺序的章节的数序
			index = 0;
			foreach (var episode in reverseEpisodes)
			{
				episode.Index = index;
				index++;
			}
			episodes.AddRange(reverseEpisodes);
			return episodes;
		}
		#endregion

		#region IComicAnalyzer 成员

		/// <summary>
		/// Each section is optional: when its node is missing, the matching fields keep whatever
		/// the comic already had.
		/// </summary>
		public Comic FillComic(Page page, Comic comic)
		{
			//取得页面全名信息
			var node = page.HtmlDocument.DocumentNode.QuerySelector(
				"div.madi52 > .inbt > h1");
			if (node != null)
			{
				comic.Name = new ComicName(node.InnerText.Trim());
			}

			node = page.HtmlDocument.DocumentNode.QuerySelector(
				"div.madi52 > .inbt > h3");
			if (node != null && node.ChildNodes != null && node.ChildNodes.Count > 0)
			{
				string aliasstring = node.InnerText.Trim();
				// Neighbouring tokens that contain any Latin letter, digit or listed punctuation
				// are joined into one alias; each other token is an alias of its own. "A B 中文 C"
				// gives "A B", "中文", "C".
				string[] aliasArray = aliasstring.Split(" ".ToCharArray());

				StringBuilder sb = new StringBuilder();
				bool wordMode = false;
				Regex englishRegex = new Regex(@"[a-zA-Z0-9\|`~!@#\$%\^&\*\(\)-=_+\{\}\[\]\\:"";'<>\?,\./]+");
				foreach (var alias in aliasArray)
				{
					if (englishRegex.IsMatch(alias))
					{
						if (!wordMode && sb.Length > 0)
						{
							comic.AddAlias(sb.ToString().Trim());
							sb = new StringBuilder();
						}
						wordMode = true;
						sb.Append(alias);
						sb.Append(" ");
						continue;
					}
					else
					{
						if (wordMode && sb.Length > 0)
						{
							comic.AddAlias(sb.ToString().Trim());
							sb = new StringBuilder();
						}
						wordMode = false;
						comic.AddAlias(alias.Trim());
						continue;
					}
				}
				if (wordMode && sb.Length > 0)
				{
					comic.AddAlias(sb.ToString().Trim());
				}
			}

			//取得状态信息
			node = page.HtmlDocument.DocumentNode.QuerySelector("div.innr92");
			if (node != null)
			{
				string desc = node.InnerText;
				// Each field label becomes a '|' separator, so descs[1] is the status, [2] the
				// author, [3] the type tags and [4] the area tags; text before the first label is
				// ignored. The block needs at least the status, author, type and area labels, or
				// indexing descs throws.
				desc = desc.Replace("\t", "").Replace("漫画状态：", "|")
					.Replace("漫画作者：", "|").Replace("漫画类型：", "|").Replace("漫画地区：", "|").Replace("讨论专区：", "|")
					.Replace("漫画人气：", "|").Replace("最新章节：", "|");
				string[] descs = desc.Split(new string[] { "|" }, StringSplitOptions.None);
				comic.Status = GetComicStatus(descs[1].Trim());
				comic.Author = descs[2].Trim();

				{
					string[] tags = descs[3].Trim().Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
					if (tags != null && tags.Length > 0)
					{
						foreach (var tag in tags)
						{
							comic.AddTag(tag, TagType.Tag);
						}
					}
				}
				{
					string[] tags = descs[4].Trim().Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
					if (tags != null && tags.Length > 0)
					{
						foreach (var tag in tags)
						{
							comic.AddTag(tag, TagType.Area);
						}
					}
				}
			}

			//取得简介信息
			node = page.HtmlDocument.DocumentNode.QuerySelector("div.mhjj");
			if (node != null)
			{
				// InnerText keeps the entity text, so &nbsp; and literal <br> are replaced by
				// hand. The expand and collapse toggles are removed too.
				string introduction = node.InnerText
					.Replace("<br>", Environment.NewLine)
					.Replace("&nbsp;", " ")
					.Replace("[+展开]", "").Replace("[-折叠]", "").Trim();
				if (comic.Name != null)
				{
					introduction = introduction.Replace(comic.Name.Name + "漫画简介", "");
				}
				comic.Introduction = introduction;
			}

			//取得封面图片地址
			node = page.HtmlDocument.DocumentNode.QuerySelector("div.innr91 img");
			// An existing cover URL is kept. A relative src is resolved against the page address.
			if (comic.CoverImageUrl == null && node != null)
			{
				string imageSrc = node.Attributes["src"].Value;
				comic.CoverImageUrl = new Uri(page.Url, imageSrc);
			}
			return comic;
		}

		/// <summary>
		/// Spaces are removed before matching, and any unrecognised text maps to None.
		/// </summary>
		private ComicStatus GetComicStatus(string status)
		{
			status = status.Replace(" ", "");
			switch (status)
			{
				case "已完结":
					return ComicStatus.End;
				case "连载中":
					return ComicStatus.Runing;
				default:
					return ComicStatus.None;
			}
		}

		#endregion

		#region IImageAnalyzer 成员

		/// <summary>
		/// Uses only the first script that mentions the image count. Page 1 keeps the episode URL,
		/// and page k becomes "/&lt;path&gt;-p&lt;k&gt;", e.g. "/m123/" with a count of 3 gives
		/// "/m123/", "/m123-p2", "/m123-p3". With no matching script the list is empty.
		/// </summary>
		public List<Image> GetImages(Page page, Episode episode)
		{
			var nodes = page.HtmlDocument.DocumentNode.QuerySelectorAll("script");//根据页面性质选取html区
			List<Image> images = new List<Image>();
			foreach (var node in nodes)
			{
				string script = node.InnerText;
				if (!script.Contains("DM5_IMAGE_COUNT"))
				{
					continue;
				}

				int start;
				int length;

				// 8 and 16 are the lengths of the searched prefixes, so each value starts right
				// after '=' and runs to the next ';'.
				start = script.IndexOf("DM5_CID=") + 8;
				length = script.IndexOf(';', start) - start;
				string cid = script.Substring(start, length).Trim();

				start = script.IndexOf("DM5_IMAGE_COUNT=") + 16;
				length = script.IndexOf(';', start) - start;
				string countValue = script.Substring(start, length).Trim();

				// Throws when the count text is not an integer.
				int imageCount = int.Parse(countValue);
				for (int i = 0; i < imageCount; i++)
				{
					string path = page.Url.AbsolutePath;
					if (i != 0)
					{
						//url path部分处理
						path = path.Trim().Trim("/".ToCharArray());
						path = string.Format("/{0}-p{1}", path, i + 1);
					}

					string href = UriHelper.Combine(page.Url.AbsoluteUri, path);
					Uri uri = new Uri(href);

					Image image = new Image()
					{
						Episode = episode,
						Index = i + 1,
						PageUrl = uri,
					};
					images.Add(image);
				}
				break;
			}

			return images;
		}

		/// <summary>
		/// Asks the server endpoint for one image, passing the chapter id, image.Index as the page
		/// and a key, with XMLHttpRequest headers and the page as Referer. The reply is unpacked by
		/// Decode and run in Jint, and d[0] becomes the image address.
		/// </summary>
		public void FillImage(Page page, Image image)
		{
			string requestUrl = UriHelper.Combine(page.Url.AbsoluteUri, "chapterimagefun.ashx");

			// The chapter id is the path after the last "/m", cut at the last '-'. "/m123-p3/"
			// trims to "123-p3", and length = 3 keeps "123". For "/m123/" there is no '-', so
			// length is negative and "123" is kept whole.
			int start = page.Url.AbsolutePath.LastIndexOf("/m") + 2;
			var cid = page.Url.AbsolutePath.Substring(start).Trim(new char[] { '/' });
			var length = page.Url.AbsolutePath.LastIndexOf('-') - start;
			if (length > 0)
			{
				cid = cid.Substring(0, length);
			}

			// The hidden input's value is the key unless the script after it computes a new one.
			string key = page.HtmlDocument.DocumentNode.QuerySelector("#dm5_key").Attributes["value"].Value;
			int language = 1;
			string ms = StringHelper.ToJavaScriptMilliseconds(DateTime.Now);

			string script = page.HtmlDocument.DocumentNode.QuerySelector("#dm5_key + script").InnerText.Trim();
			var keyEngine = new JintEngine();
			if (script.Contains("dm5_key"))
			{
				// Group 1 takes the statements before the $(...).val(...) call and group 2 the
				// expression passed to val. Jint runs the statements and returns that expression,
				// which is URL-escaped for the query string.
				script = JavascriptHelper.Decode(script);
				Match m = Regex.Match(script, @"(.*;)\$\(.*\).val\((.*)\).*");
				script = m.Groups[1].Value;
				var codeExec = m.Groups[2].Value;

				key = keyEngine.Run(script + ";return " + codeExec).ToString();
				key = Uri.EscapeDataString(key);
			}


			string requestPath = "cid={0}&page={1}&language={2}&key={3}";
			string requestParams = string.Format(requestPath, cid, image.Index, language, key);


			WebClient webClient = new WebClient();
			webClient.Headers["User-Agent"] = "Mozilla/5.0 (Windows; U; Windows NT 6.1; zh-CN; rv:1.9.2.16) Gecko/20110319 Firefox/3.6.16";
			webClient.Headers["X-Requested-With"] = "XMLHttpRequest";
			webClient.Headers["Referer"] = page.Url.AbsoluteUri;
			webClient.Headers["Accept-Charset"] = "ISO-8859-1,utf-8;q=0.7,*;q=0.7";

			requestUrl = string.Format("{0}?{1}", requestUrl, requestParams);
			byte[] byteData = webClient.DownloadData(requestUrl);
			string data = System.Text.Encoding.UTF8.GetString(byteData);
			data = Decode(data);

			var replyEngine = new JintEngine();
			// Both Runs share one engine, so the d defined by the decoded reply is still in scope
			// for "return d[0]".
			replyEngine.Run(data);
			string fullImageUrl = replyEngine.Run("return d[0]").ToString();
			image.ImageUrl = new Uri(fullImageUrl);
		}

		/// <summary>
		/// Expects the whole reply to be eval(function...{...}(args)). Of the quote-aware split
		/// arguments, args[0] is the quoted payload, args[2] the word count and args[3] a
		/// '...'.split expression holding the word list. Each word token in the payload is replaced
		/// by the list entry whose index spelled in base 36 equals the token, or by itself when
		/// that entry is empty. So "a" becomes entry 10, and a token with no key throws
		/// KeyNotFoundException.
		/// </summary>
		private string Decode(string script)
		{
			Regex r = new Regex(@"^eval\(.*}\((.*)\)\)$");
			string argumentList = r.Match(script).Groups[1].Value;
			string[] args = ParamSplit(argumentList, ",".ToCharArray());

			string payload = args[0];
			int wordCount = Convert.ToInt32(args[2]);
			string wordListScript = args[3];

			string[] matchList = Regex.Match(wordListScript, @"'(.*)'\.split.*").Groups[1].Value.Split("|".ToCharArray());

			Dictionary<string, string> valueDic = new Dictionary<string, string>();
			// The counter is decremented before the test, so keys cover wordCount-1 down to 0.
			for (; (wordCount = wordCount - 1) >= 0; )
			{
				string to36 = To36(wordCount);
				if (wordCount < matchList.Length && !string.IsNullOrEmpty(matchList[wordCount]))
				{
					valueDic[to36] = matchList[wordCount];
				}
				else
				{
					valueDic[to36] = to36;
				}
			}

			r = new Regex(@"\b\w+\b");
			payload = r.Replace(payload, m => valueDic[m.Value]);

			// Removes the quotes that wrapped args[0] and restores the escaped quotes inside it.
			payload = payload.Trim(new char[] { '\'' });
			payload = payload.Replace(@"\'", "'");
			return payload;
		}

		/// <summary>
		/// Spells a count in lowercase base 36: 35 gives "z" and 36 gives "10".
		/// </summary>
		private string To36(int c)
		{
			string chars = "0123456789abcdefghijklmnopqrstuvwxyz";
			return IntToStringFast(c, chars.ToCharArray());
		}

		/// <summary>
		/// Writes digits from the end of the buffer, least significant first; value must be
		/// non-negative. The do-while makes 0 give "0", and 71 in base 36 gives 'z', then '1', so
		/// "1z".
		/// </summary>
		string IntToStringFast(int value, char[] baseChars)
		{
			// 32 is the worst cast buffer size for base 2 and int.MaxValue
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
		/// Splits at separator characters only while no quote is open; separators are dropped and
		/// quote characters stay in the pieces. A quote equal to currentQuote closes it, and any
		/// other quote opens a new level. "'a,b',3" gives "'a,b'" and "3"; the last piece is always
		/// added, so empty input yields one empty string.
		/// </summary>
		private string[] ParamSplit(string str, params char[] arrToSplit)
		{
			List<string> result = new List<string>();
			List<char> list = new List<char>(arrToSplit);
			StringBuilder temp = new StringBuilder();
			char[] chars = str.ToCharArray();
			char currentQuote = '\0';

			int singleQuoteDepth = 0;
			int doubleQuoteDepth = 0;

			foreach (var item in chars)
			{
				if (singleQuoteDepth == 0 && doubleQuoteDepth == 0 && list.Contains(item))
				{
					result.Add(temp.ToString());
					temp = new StringBuilder();
				}
				else
				{
					//确定结尾字符
					switch (item)
					{
						case '"':
							if (currentQuote == '"')
							{
								doubleQuoteDepth--;
								if (singleQuoteDepth > 0)
								{
									currentQuote = '\'';
								}
							}
							else
							{
								doubleQuoteDepth++;
								currentQuote = '"';
							}
							break;
						case '\'':
							if (currentQuote == '\'')
							{
								singleQuoteDepth--;
								if (doubleQuoteDepth > 0)
								{
									currentQuote = '"';
								}
							}
							else
							{
								singleQuoteDepth++;
								currentQuote = '\'';
							}
							break;
					}

					if (singleQuoteDepth == 0 && doubleQuoteDepth == 0)
					{
						currentQuote = '\0';
					}
					temp.Append(item);
				}
			}
			result.Add(temp.ToString());
			return result.ToArray();
		}

		#endregion
	}
}
