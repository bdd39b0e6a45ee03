/*
 * Comic block kinds numbered 0 to 4.
 */
using System;

namespace WelreZa.Configuration.Enum {
    public enum ComicBlockType {
        All = 0,
        Favorite = 1,
        Download = 2,
        Reader = 3,
        /// <summary>
        /// These four names alias values 0 to 3.
        /// </summary>
        AllList = All,
        FavoriteList = Favorite,
        DownloadList = Download,
        ReaderList = Reader,
        SubscribeRule = 4,
    }
}
