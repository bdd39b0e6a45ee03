/*
 * Turns plugin assemblies into Site objects, either from plain dll files or from the dll inside a
 * ".cdp" package, and attaches comic lists to a site. Every load ends in Load, which loads the
 * assembly from bytes, finds "<namespace>.SiteCreator" and lets it create the site. Comic lists
 * are JSON Site objects; their comics are moved onto the target site and pointed back at it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using WelreZa.Core.Interfaces;
using WelreZa.Core.Log;
using WelreZa.Core.Model;
using WelreZa.Utilities;

namespace WelreZa.Plugin
{
    public static class SiteLoader
    {
        /// <summary>
        /// Returns null when the folder is missing; files that fail to load are skipped, so the
        /// list may be empty.
        /// </summary>
        public static List<Site> LoadDllsFolder(string path)
        {
            if (!Directory.Exists(path)) return null;
            var files = Directory.GetFiles(path, "*.dll"); //获取dll文件列表
            var sites = new List<Site>();
            foreach (var file in files)
            {
                var site = LoadFromDll(file);
                if (site != null) sites.Add(site);
            }
            return sites;
        }

        public static List<Site> LoadCdpFolder(string path)
        {
            if (!Directory.Exists(path)) return null;
            var files = Directory.GetFiles(path, "*.cdp"); //获取cdp文件列表
            var sites = new List<Site>();
            foreach (var file in files)
            {
                var site = LoadFromCdp(file);
                if (site != null) sites.Add(site);
            }
            return sites;
        }

        public static Site LoadFromDll(string path)
        {
            var nameSpace = Path.GetFileNameWithoutExtension(path); //文件名即是命名空间
            var bytes = File.ReadAllBytes(path);
            return Load(nameSpace, bytes);
        }

        /// <summary>
        /// decoding and loading from the ".cdp" file
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static Site LoadFromCdp(string path)
        {
            // A header mismatch gives null, but decoding exceptions are not caught here and reach
            // the caller.
            var bytes = File.ReadAllBytes(path);
            var cdp = CdpLoader.DecodeCdp(bytes);
            if (cdp == null) return null;
            return Load(cdp.Namespace, cdp.DllBuffer);
        }

        /// <summary>
        /// Failures in either step are logged and give null. The type needs a public parameterless
        /// constructor and must implement ISiteCreator, or the cast throws and is logged. The type
        /// is found only by the file or entry name, so a dll named differently from its namespace
        /// yields null.
        /// </summary>
        public static Site Load(string nameSpace, byte[] bytes)
        {
            Type type = null;
            try
            {
                Assembly assembly = null;
                assembly = Assembly.Load(bytes); //加载dll
                if (assembly != null)
                    type = assembly.GetType(nameSpace + ".SiteCreator"); //获取命名空间下的"SiteCreator"
            }
            catch (Exception e)
            {
                Logger.LogException("SiteLoader.Load.1 异常:", e);
            }
            if (type == null) return null;
            try
            {
                var creater = (ISiteCreator) Activator.CreateInstance(type);
                if (creater != null)
                {
                    return creater.Create();
                }
            }
            catch (Exception e)
            {
                Logger.LogException("SiteLoader.Load.2 异常:", e);
            }

            return null;
        }

        /// <summary>
        /// The bytes are read as a whole Site and only its Comics are kept; when nothing decodes,
        /// the site comes back unchanged.
        /// </summary>
        public static Site LoadComicList(Site site, byte[] bytes)
        {
            var comics = SerializeHelper.JsonDecode<Site>(bytes);
            if (comics == null || comics.Comics == null) return site;
            site.Comics = comics.Comics;
            foreach (var comic in site.Comics)
                comic.Site = site; //依赖注入，为漫画设置所属站点
            return site;
        }

        /// <summary>
        /// Uses the package's ".clst" buffer; a header mismatch returns null, while an empty list
        /// returns the site unchanged.
        /// </summary>
        public static Site LoadComicList(Site site, string path)
        {
            var bytes = File.ReadAllBytes(path);
            var cdp = CdpLoader.DecodeCdp(bytes);
            if (cdp == null) return null;
            var comics = SerializeHelper.JsonDecode<Site>(cdp.ClstBuffer);
            if (comics == null || comics.Comics == null) return site;
            site.Comics = comics.Comics;
            foreach (var comic in site.Comics)
                comic.Site = site; //依赖注入，为漫画设置所属站点
            return site;
        }
    }
}
