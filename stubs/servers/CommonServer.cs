using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IxbeVo.Api.Thrift.CommonService;
using IxbeVo.Api.Thrift.Serivce;

namespace WelreZa.Stubs.Servers
{
    /// <summary>
    /// The common service: completes from the names the program sent (comic names and aliases,
    /// searches that found comics), answers category and URL of the comics it was told about,
    /// keeps error reports in reports.txt.
    /// </summary>
    public class CommonServer : QXCommonService.Iface
    {
        private readonly Store<Catalogue> _store;
        private readonly string _reports;

        public CommonServer(string folder, Store<Catalogue> store)
        {
            _store = store;
            _reports = Path.Combine(folder, "reports.txt");
        }

        public List<string> GetAutoComplete(string keyword, int count)
        {
            lock (_store)
            {
                return _store.Data.Names.Where(n => n.IndexOf(keyword, StringComparison.OrdinalIgnoreCase) >= 0)
                    .OrderBy(n => n.IndexOf(keyword, StringComparison.OrdinalIgnoreCase)).ThenBy(n => n).Take(count).ToList();
            }
        }

        public string GetCategory(int comicId)
        {
            ComicIDRequest comic = Comic(comicId);
            return comic == null || comic.Tags == null ? string.Empty
                : string.Join(" ", comic.Tags.Where(t => t.Type == TagType.Category).Select(t => t.Name));
        }

        public bool Ping()
        {
            return true;
        }

        public string GetUrlByComicId(int comicId)
        {
            ComicIDRequest comic = Comic(comicId);
            return comic == null ? string.Empty : comic.ComicURL;
        }

        public bool ReportComicError(int userId, int comicId)
        {
            lock (this) File.AppendAllText(_reports, DateTime.Now.ToString("s") + " user " + userId + " comic " + comicId + Environment.NewLine);
            return true;
        }

        private ComicIDRequest Comic(int comicId)
        {
            ComicIDRequest comic;
            lock (_store) _store.Data.Comics.TryGetValue(comicId, out comic);
            return comic;
        }
    }
}
