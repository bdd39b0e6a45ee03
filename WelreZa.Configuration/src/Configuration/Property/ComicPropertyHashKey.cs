/*
 * A key made of a site hash and a comic hash; two keys are equal only when both hashes match.
 */
using System;

namespace WelreZa.Configuration.Property
{
	/// <summary>
	/// 漫画属性索引键控(哈希索引), the key of 2.0.1 properties
	/// </summary>
	public struct ComicPropertyHashKey : IEquatable<ComicPropertyHashKey>
	{
		public int SiteHash { get { return _siteHash; } }

		public int ComicHash { get { return _comicHash; } }

		private readonly int _siteHash;

		private readonly int _comicHash;

		public ComicPropertyHashKey(int siteHash, int comicHash)
		{
			_siteHash = siteHash;
			_comicHash = comicHash;
		}

		/// <summary>
		/// Compares the fields directly, so keys built from the same two ints are equal.
		/// </summary>
		public bool Equals(ComicPropertyHashKey other)
		{
			return this.SiteHash == other.SiteHash && this.ComicHash == other.ComicHash;
		}
	}
}
