using System;
using WelreZa.Core.Model;
using HtmlAgilityPack;

namespace WelreZa.Core.Logic
{
	/// <summary>
	/// Fluent extension helpers for Comic; each returns the same instance so calls can be chained.
	/// </summary>
	public static class ComicLogic
	{
		/// <summary>
		/// 添加标签
		/// </summary>
		/// <returns>Comic对象</returns>
		/// <param name="comic">Comic对象.</param>
		/// <param name="tag">标签名字.</param>
		/// <param name="type">标签类型.</param>
		public static Comic AddTag(this Comic comic, string tag, TagType type)
		{
			// Tags is created lazily, so a Comic built without tags can still take one here.
			if (comic.Tags == null)
			{
				comic.Tags = new Tags();
			}
			// No duplicate check: adding the same name and type twice stores two entries.
			comic.Tags.Add(new Tag() { Name = tag, Type = type });
			return comic;
		}
		/// <summary>
		/// 添加漫画的别名
		/// </summary>
		/// <returns>Comic本身</returns>
		/// <param name="comic">Comic.</param>
		/// <param name="alias">Alias.</param>
		public static Comic AddAlias(this Comic comic, string alias)
		{

			if (comic.Aliases == null)
			{
				comic.Aliases = new Aliases();
			}
			// Pinyin is computed once when the alias is added and is not refreshed if the name
			// changes later.
			var pinyin = Utilities.ChineseCharHelper.GetPinyin(alias);
			var comicName = new ComicName() { Name = alias, Pinyin = pinyin };
			comic.Aliases.Add(comicName);
			return comic;
		}
		/// <summary>
		/// 设置漫画的名字
		/// </summary>
		/// <returns>Comic. 返回Comic对象</returns>
		/// <param name="comic">Comic对象.</param>
		/// <param name="name">名字.</param>
		public static Comic SetName(this Comic comic, string name)
		{
			// Replaces the whole ComicName, so the old name and pinyin are discarded together.
			var pinyin = Utilities.ChineseCharHelper.GetPinyin(name);
			comic.Name = new ComicName() { Name = name, Pinyin = pinyin };
			return comic;
		}

	}
}
