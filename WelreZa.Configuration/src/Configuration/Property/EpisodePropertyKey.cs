using System;

namespace WelreZa.Configuration.Property
{
	/// <summary>
	/// 章节属性索引键控(队列索引)
	/// </summary>
	public struct EpisodePropertyKey : IEquatable<EpisodePropertyKey>
	{
		/// <summary>
		/// 漫画ID，此属性可读不可写
		/// </summary>
		public int ComicID { get { return _comicID; } }
		/// <summary>
		/// 章节ID，此属性可读不可写
		/// </summary>

		public int EpisodeID { get { return _episodeID; } }
		/// <summary>
		/// 漫画ID
		/// </summary>
		private readonly int _comicID;
		/// <summary>
		/// 章节ID
		/// </summary>
		private readonly int _episodeID;

		/// <summary>
		/// 实例化一个章节属性索引键控(队列索引)
		/// </summary>
		/// <param name="comicID">漫画ID</param>
		/// <param name="episodeID">章节ID</param>
		public EpisodePropertyKey(int comicID, int episodeID)
		{
			// The fields are readonly, so a key cannot change after construction, for example
			// while it is held in a collection.
			_comicID = comicID;
			_episodeID = episodeID;
		}

		/// <summary>
		/// 比较两个EpisodePropertyKey对象是否相等
		/// </summary>
		/// <param name="other">另一个EpisodePropertyKey实例</param>
		/// <returns>如果两个实例相等则返回true,否则返回false</returns>
		public bool Equals(EpisodePropertyKey other)
		{
			// Both parts must match, so the order matters: key (1, 2) is not equal to key (2, 1).
			return this.ComicID == other.ComicID && this.EpisodeID == other.EpisodeID;
		}
	}
}
