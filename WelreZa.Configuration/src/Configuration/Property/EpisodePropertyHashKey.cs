using System;

namespace WelreZa.Configuration.Property
{
	/// <summary>
	/// 章节属性索引键控(哈希索引)
	/// </summary>
	public struct EpisodePropertyHashKey : IEquatable<EpisodePropertyHashKey>
	{
		/// <summary>
		/// 漫画ID，此属性可读不可写
		/// </summary>
		public int ComicHash { get { return _comicHash; } }
		/// <summary>
		/// 章节ID，此属性可读不可写
		/// </summary>

		public int EpisodeHash { get { return _episodeHash; } }
		/// <summary>
		/// 漫画ID
		/// </summary>
		private readonly int _comicHash;
		/// <summary>
		/// 章节ID
		/// </summary>
		private readonly int _episodeHash;

		/// <summary>
		/// 实例化一个章节属性索引键控(哈希索引)
		/// </summary>
		/// <param name="comicHash">漫画ID</param>
		/// <param name="episodeHash">章节ID</param>
		public EpisodePropertyHashKey(int comicHash, int episodeHash)
		{
			// The fields are readonly, so a key cannot change after construction, for example
			// while it is held in a collection.
			_comicHash = comicHash;
			_episodeHash = episodeHash;
		}

		/// <summary>
		/// 比较两个EpisodePropertyHashKey对象是否相等
		/// </summary>
		/// <param name="other">另一个EpisodePropertyHashKey实例</param>
		/// <returns>如果两个实例相等则返回true,否则返回false</returns>
		public bool Equals(EpisodePropertyHashKey other)
		{
			// Both parts must match, so the order matters: key (1, 2) is not equal to key (2, 1).
			return this.ComicHash == other.ComicHash && this.EpisodeHash == other.EpisodeHash;
		}
	}
}
