/*
 * Extension methods manage a site's comic list, creating it on the first add and treating a null
 * list as empty when counting or clearing.
 */
using System.Collections.Generic;
using WelreZa.Core.Model;

namespace WelreZa.Core.Logic
{
	public static class SiteLogic
	{
		public static Site AddComic(this Site site, Comic comic)
		{
			if (site.Comics == null)
			{
				// The new list points back to this site so ComicList.Add can stamp each comic with
				// its owner.
				site.Comics = new ComicList() { Site = site };
			}
			site.Comics.Add(comic);
			return site;
		}

		public static Site AddComics(this Site site, IEnumerable<Comic> comics)
		{
			foreach (var item in comics)
			{
				// Each comic goes through AddComic, so nulls and page-URL duplicates are dropped
				// one at a time.
				AddComic(site, item);
			}
			return site;
		}

		public static int ComicCount(this Site site)
		{
			if (site.Comics == null)
			{
				return 0;
			}
			return site.Comics.Count;
		}

		public static void ClearComic(this Site site)
		{
			if (site.Comics == null)
			{
				return;
			}
			site.Comics.Clear();
		}
	}
}
