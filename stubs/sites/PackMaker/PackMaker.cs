// Stand-in for the product's own list crawler and pack maker (not in the source): for each site
// plug-in of a folder it reads the site's comic list through the plug-in's own IComicListAnalyzer
// (the alphabet pages and their next pages, then the category pages and theirs), reaching the made-up
// sites through the sites proxy as the program does through its proxy setting, and writes
// <site>.cdp: CdpLoader's header, signed as CdpLoader.EncodeCdp signs it, and CdpLoader's body over
// a 7z of the plug-in and its comic list (<site>.clst).
// Start: mono PackMaker.exe <sites proxy port> <plug-ins folder (WelreZa.Site.*.dll)> <packs folder>
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using HtmlAgilityPack;
using WelreZa.Core;
using WelreZa.Core.Model;
using WelreZa.Plugin;
using WelreZa.Utilities;

namespace WelreZa.Stubs.Sites
{
    public static class PackMaker
    {
        const string Prefix = "WelreZa.Site.";

        static void Main(string[] args)
        {
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", int.Parse(args[0]));
            Make(args[1], args[2]);
        }

        /// <summary>
        /// Makes the pack of each plug-in of the folder into the packs folder, named after the
        /// plug-in (WelreZa.Site.Dm5.dll gives dm5.cdp).
        /// </summary>
        public static void Make(string plugins, string packs)
        {
            Directory.CreateDirectory(packs);
            foreach (var dll in Directory.GetFiles(plugins, Prefix + "*.dll"))
            {
                var site = SiteLoader.LoadFromDll(dll);
                site.Comics = new ComicList();
                site.Comics.AddRange(Crawl(site));
                site.UpdateTime = DateTime.Now;
                var name = Path.GetFileNameWithoutExtension(dll).Substring(Prefix.Length).ToLower();
                Write(Path.Combine(packs, name + ".cdp"), site, dll);
                Console.WriteLine("{0}.cdp: {1}, {2} comics", name, site.Name, site.ComicsCount);
            }
        }

        /// <summary>
        /// The comics of the site's alphabet and category pages, each once.
        /// </summary>
        static List<Comic> Crawl(Site site)
        {
            var analyzer = site.Analyzer;
            var home = Get(new Page { Url = site.PageUrl, Encoding = site.Encoding });
            var comics = new List<Comic>();
            foreach (var letter in analyzer.GetAlphaBetPages(home) ?? new List<Page>())
                for (var page = Get(letter); page != null; page = Get(analyzer.GetAlphaBetNextPage(page)))
                    Add(comics, analyzer.GetComics(page));
            foreach (var category in analyzer.GetCategoryPages(home) ?? new Dictionary<Tag, Page>())
                for (var page = Get(category.Value); page != null; page = Get(analyzer.GetCategoryNextPage(page)))
                    Add(comics, analyzer.GetComicsFromCategoryPage(page));
            return comics;
        }

        static void Add(List<Comic> comics, List<Comic> found)
        {
            foreach (var comic in found ?? new List<Comic>())
                if (!comics.Any(o => o.PageUrl == comic.PageUrl)) comics.Add(comic);
        }

        /// <summary>
        /// The page, downloaded; a page the made-up site does not have lists nothing.
        /// </summary>
        static Page Get(Page page)
        {
            if (page == null) return null;
            try
            {
                page.DownloadString();
            }
            catch (WebException e) when (e.Response is HttpWebResponse && ((HttpWebResponse)e.Response).StatusCode == HttpStatusCode.NotFound)
            {
                page.HtmlDocument = new HtmlDocument();
            }
            return page;
        }

        /// <summary>
        /// Writes the pack of the site with its comics and its plug-in.
        /// </summary>
        public static void Write(string path, Site site, string dll)
        {
            var body = CdpLoader.EncodeBodyFromSevenZipBytes(SevenZip(new Dictionary<string, byte[]> {
                { Path.GetFileName(dll), File.ReadAllBytes(dll) },
                { Path.GetFileNameWithoutExtension(path) + ".clst", SerializeHelper.JsonEncode(site) } }));
            var head = new CdpHeader(site, LocalConfig.CoreVersion);
            head.Hash = Discuz.Common.MD5(site.Name + site.ComicsCount + AssemblyName.GetAssemblyName(dll).Version + head.CoreVersion + body.Length);
            var bytes = CdpLoader.EncodeHeader(head);
            using (var writer = new BinaryWriter(File.Create(path)))
            {
                writer.Write(bytes.Length);
                writer.Write(bytes);
                writer.Write(body);
            }
        }

        /// <summary>
        /// A 7z archive of the files, stored uncompressed ("Copy" coder): the served 7z writer needs
        /// the native Windows 7-Zip library.
        /// </summary>
        static byte[] SevenZip(Dictionary<string, byte[]> files)
        {
            var data = files.Values.SelectMany(o => o).ToArray();
            var names = new byte[] { 0 }.Concat(files.Keys.SelectMany(o => Encoding.Unicode.GetBytes(o + "\0"))).ToArray();
            var header = new MemoryStream();
            Action<ulong> number = v =>
            {
                int n = 0;
                while (n < 8 && v >= 1UL << (7 * (n + 1))) n++;
                header.WriteByte((byte)(((0xFF00 >> n) & 0xFF) | (n < 8 ? (int)(v >> (8 * n)) : 0)));
                for (int i = 0; i < n; i++) header.WriteByte((byte)(v >> (8 * i)));
            };
            Action<byte[]> bytes = b => header.Write(b, 0, b.Length);
            bytes(new byte[] { 1, 4, 6, 0, 1, 9 });
            number((ulong)data.Length);
            bytes(new byte[] { 0, 7, 0xB, 1, 0, 1, 1, 0, 0xC });
            number((ulong)data.Length);
            bytes(new byte[] { 0, 8, 0xD });
            number((ulong)files.Count);
            header.WriteByte(9);
            foreach (var file in files.Values.Take(files.Count - 1)) number((ulong)file.Length);
            bytes(new byte[] { 0, 0, 5 });
            number((ulong)files.Count);
            header.WriteByte(0x11);
            number((ulong)names.Length);
            bytes(names);
            bytes(new byte[] { 0, 0 });
            var head = header.ToArray();
            var start = BitConverter.GetBytes((ulong)data.Length).Concat(BitConverter.GetBytes((ulong)head.Length)).Concat(BitConverter.GetBytes(Crc(head))).ToArray();
            return new byte[] { (byte)'7', (byte)'z', 0xBC, 0xAF, 0x27, 0x1C, 0, 4 }.Concat(BitConverter.GetBytes(Crc(start))).Concat(start).Concat(data).Concat(head).ToArray();
        }

        static uint Crc(byte[] bytes)
        {
            uint c = 0xFFFFFFFF;
            foreach (var b in bytes)
            {
                c ^= b;
                for (int k = 0; k < 8; k++) c = (c >> 1) ^ (0xEDB88320 & (uint)-(int)(c & 1));
            }
            return ~c;
        }
    }
}
