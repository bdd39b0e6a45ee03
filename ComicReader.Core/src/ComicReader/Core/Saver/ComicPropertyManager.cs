/*
 * Keeps one ComicProperty per comic index in a dictionary, loading it through PropertyLoader the
 * first time it is asked for and setting its file path. Every bookmark and zoom edit goes through
 * Change. Change creates an empty property when the comic has none, applies the edit under the
 * property's own lock and then hands the property to PropertyLoader to save.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ComicReader.Core.Property;

namespace ComicReader.Core.Saver
{
    /// <summary>
    /// The reader's own property of each comic (bookmarks, zoom), kept once read and saved to
    /// its file at each change.
    /// </summary>
    public static class ComicPropertyManager
    {
        private static readonly Dictionary<int, ComicProperty> Properties = new Dictionary<int, ComicProperty>();

        /// <summary>
        /// Null while the comic has none.
        /// </summary>
        public static ComicProperty GetComicProperty(int comicIndex)
        {
            lock (Properties)
            {
                ComicProperty property;
                // Only a cache miss reaches the loader; when the loader gives null nothing is
                // cached, so each later call tries the load again and returns null.
                if (!Properties.TryGetValue(comicIndex, out property) && (property = PropertyLoader.LoadProperty(comicIndex)) != null)
                {
                    property.FileFullName = GetFileName(comicIndex);
                    Properties[comicIndex] = property;
                }
                return property;
            }
        }

        public static void AddBookmark(int comicIndex, ComicBookMarkItem item)
        {
            // The list is made on the first bookmark; nothing stops the same position being added
            // twice, and RemoveBookmark then drops every copy.
            Change(comicIndex, property => (property.Bookmarks ?? (property.Bookmarks = new List<ComicBookMarkItem>())).Add(item));
        }

        public static void RemoveBookmark(int comicIndex, int episodeIndex, int imageIndex)
        {
            Change(comicIndex, property => property.Bookmarks?.RemoveAll(b => b.EpisodeIndex == episodeIndex && b.ImageIndex == imageIndex));
        }

        public static void SetScale(int comicIndex, int type, double value)
        {
            Change(comicIndex, property =>
            {
                property.ZoomType = type;
                property.ZoomValue = value;
            });
        }

        /// <summary>
        /// The save runs later on another thread and locks the property, so the change does too.
        /// </summary>
        private static void Change(int comicIndex, Action<ComicProperty> change)
        {
            ComicProperty property;
            lock (Properties)
            {
                // GetComicProperty takes the same lock again; C# locks are reentrant on one
                // thread, so this nesting does not block.
                property = GetComicProperty(comicIndex);
                if (property == null)
                {
                    property = new ComicProperty { ComicID = comicIndex, FileFullName = GetFileName(comicIndex) };
                    Properties[comicIndex] = property;
                }
            }
            lock (property)
            {
                change(property);
            }
            // The save is called outside both locks, and also when the change altered nothing,
            // such as a RemoveBookmark with no match.
            PropertyLoader.SaveComicProperty(property);
        }

        private static string GetFileName(int comicIndex)
        {
            // Comic 42 gives the file 42.crp in the reader's property folder.
            return Path.Combine(PropertyLoader.ComicReaderPropertyPath, string.Format("{0}.crp", comicIndex));
        }
    }
}
