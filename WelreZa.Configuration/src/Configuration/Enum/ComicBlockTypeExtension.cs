/*
 * Maps the four exact names All, Favorite, Download and Reader to ComicBlockType values through a
 * dictionary that the static constructor fills once.
 */
using System;
using System.Collections.Generic;

namespace WelreZa.Configuration.Enum
{
    public static class ComicBlockTypeExtension
    {
        private static readonly Dictionary<string, ComicBlockType> Dict;

        static ComicBlockTypeExtension()
        {
            Dict = new Dictionary<string, ComicBlockType>(4)
                {
                    { "All", ComicBlockType.All }, 
                    { "Favorite", ComicBlockType.Favorite }, 
                    { "Download", ComicBlockType.Download }, 
                    { "Reader", ComicBlockType.Reader }
                };
        }

        /// <summary>
        /// The lookup is case-sensitive, so "all" or any other unlisted key throws
        /// ArgumentException, and a null key makes ContainsKey throw before that check.
        /// </summary>
        public static ComicBlockType ToComicListRadioType(this string key)
        {
            if (Dict.ContainsKey(key))
            {
                return Dict[key];
            }

            throw new ArgumentException("试图将字符串{0}转换成ComicListRadioType失败!", key);
        }
    }
}
