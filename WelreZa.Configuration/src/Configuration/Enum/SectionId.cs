/*
 * Maps the section names "Local" and "Cloud" to the fixed ids -1 and -2. Any other name, including
 * null, throws an ArgumentException.
 */
using System;

namespace WelreZa.Configuration.Enum
{
	public static class SectionId
	{
		/// <summary>
		/// 漫画详细本地ID
		/// </summary>
		public static int Local { get { return -1; }}

		/// <summary>
		///  漫画详细云端ID
		/// </summary>
		public static int Cloud { get { return -2; } }

		public static int FromName(string sectionName)
		{
			switch (sectionName)
			{
				case "Local":
					return Local;
				case "Cloud":
					return Cloud;
				// Matching is exact and case-sensitive, so "local" also throws.
				default:
					throw new ArgumentException("UnKnown Section Name!");
			}
		}
	}
}
