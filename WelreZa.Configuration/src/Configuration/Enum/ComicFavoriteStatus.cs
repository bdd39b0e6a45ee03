namespace WelreZa.Configuration.Enum
{
    /// <summary>
    /// favorite status
    /// </summary>
    public enum ComicFavoriteStatus
    {
        Normal, // not a favorite
        Favorite, // is a favorite

        // other parts' names for the same values
        No = Normal,
        Yes = Favorite, Favorited = Favorite,
    }

    /// <summary>
    /// extensions for string to comic favorite status
    /// </summary>
    public static class ComicFavoriteStatusExtension
    {
        private static readonly System.Collections.Generic.Dictionary<string, ComicFavoriteStatus> Dict;

        static ComicFavoriteStatusExtension()
        {
            Dict = new System.Collections.Generic.Dictionary<string, ComicFavoriteStatus>(2)
                       {
                           {"Normal", ComicFavoriteStatus.Normal},
                           {"Favorite", ComicFavoriteStatus.Favorite}
                       };
        }

        /// <summary>
        /// convert string to comic favorite status
        /// </summary>
        public static ComicFavoriteStatus ToComicFavoriteStatus(this string key)
        {
            // The match is exact and case sensitive, so "favorite" fails; null throws
            // ArgumentNullException.
            if (Dict.ContainsKey(key))
            {
                return Dict[key];
            }
            // The key goes into the parameter name argument, not into the {0} placeholder of the
            // message.
            throw new System.ArgumentException("试图将字符串{0}转换成ComicFavoriteStatus失败!", key);
        }
    }
}
