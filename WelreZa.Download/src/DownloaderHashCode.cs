/*
 * Two value types hold hash codes of page URLs as parts of a composite key: one for a comic and
 * its site, one for an episode and its comic. Each type reads the URLs once in its constructor and
 * only exposes getters afterwards.
 */
using System;

using WelreZa.Core.Model;

namespace WelreZa.Download
{
    /// <summary>
    /// Defines structs to generate a composite key.
    /// </summary>
    internal struct ComicHashCode
    {
        private Int32 sitePageUrlHash;
        private Int32 comicPageUrlHash;
        public Int32 SitePageUrlHash { get { return sitePageUrlHash; } }
        public Int32 ComicPageUrlHash { get { return comicPageUrlHash; } }

        /// <summary>
        /// Needs c, c.Site and both page URLs to be non-null, since each is dereferenced here.
        /// </summary>
        public ComicHashCode(Comic c)
        {
            sitePageUrlHash = c.Site.PageUrl.GetHashCode();
            comicPageUrlHash = c.PageUrl.GetHashCode();
        }

    }
    internal struct EpisodeHashCode
    {
        private Int32 comicPageUrlHash;
        private Int32 episodePageUrlHash;
        private ComicHashCode comicHashCode;
        public Int32 ComicPageUrlHash { get { return comicPageUrlHash; } }
        public Int32 EpisodePageUrlHash { get { return episodePageUrlHash; } }
        public ComicHashCode ComicHashCode { get { return comicHashCode; } }

        public EpisodeHashCode(Episode ep)
        {
            comicPageUrlHash = ep.Comic.PageUrl.GetHashCode();
            episodePageUrlHash = ep.PageUrl.GetHashCode();
            // Built from the same ep.Comic, so ComicHashCode.ComicPageUrlHash always equals
            // ComicPageUrlHash.
            comicHashCode = new ComicHashCode(ep.Comic);
        }

    }
}
