/*
 * A comic list that stamps its site on each added comic, skips nulls and comics whose page URL is
 * already present, and sorts by name.
 */
using System;
using System.Collections.Generic;

namespace WelreZa.Core.Model
{
	public class ComicList : List<Comic>
	{

		public Site Site { get; set; }

		public new ComicList Add(Comic item)
		{
			if (item == null) return this;
			item.Site = Site;
			// Site is assigned before this check, so a rejected duplicate is still stamped.
			if (Find(o => o.PageUrl.Equals(item.PageUrl)) != null) return this;
			base.Add(item);
			return this;
		}

		public ComicList AddRange(IEnumerable<Comic> collection)
		{
			foreach (var item in collection)
			{
				Add(item);
			}
			return this;
		}


		public new void Sort()
		{
			Sort((a, b) =>
			{
				return a.Name.CompareTo(b.Name);
			});
		}
	}
}
