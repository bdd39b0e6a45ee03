using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using ComicReader.Core.Keys;

namespace ComicReader.Core.Data
{
    /// <summary>
    /// One episode of the comic. Its pages are read from its folder when first asked for, and
    /// again after Clear.
    /// </summary>
    public class EpisodeData
    {
        private readonly string _path;
        private ImageDataCollection _images;

        public EpisodeData(EpisodeKey key, int imageCount, string path, bool isDownloaded)
        {
            Key = key;
            _path = path;
            IsDownloaded = isDownloaded;
        }

        public EpisodeKey Key { get; private set; }

        public bool IsDownloaded { get; set; }

        public bool IsDownloading { get; set; }

        /// <summary>
        /// The folder name without its number, e.g. "007_Ch 1" gives "Ch 1".
        /// </summary>
        public string Name
        {
            get
            {
                var folder = Path.GetFileName(_path);
                return folder.Substring(folder.IndexOf('_') + 1);
            }
        }

        /// <summary>
        /// Downloaded, with pages on disk to show.
        /// </summary>
        public bool IsPrepared
        {
            get { return IsDownloaded && Images.Count > 0; }
        }

        public ImageDataCollection Images
        {
            get
            {
                lock (this)
                {
                    return _images ?? (_images = new ImageDataCollection(_path));
                }
            }
        }

        public int ImageMinWidth
        {
            get { return Images.Select(i => i.Width).DefaultIfEmpty().Min(); }
        }

        public int ImageMinHeight
        {
            get { return Images.Select(i => i.Height).DefaultIfEmpty().Min(); }
        }

        /// <summary>
        /// The narrowest page's width over the widest one's: 1 when the pages are alike.
        /// </summary>
        public double Scale
        {
            get { return Images.Count == 0 ? 1 : (double)ImageMinWidth / Images.Max(i => i.Width); }
        }

        public void Clear()
        {
            lock (this)
            {
                _images = null;
            }
        }
    }

    /// <summary>
    /// The page files of an episode folder in name order, laid one under another; Height is the
    /// strip's.
    /// </summary>
    public class ImageDataCollection : List<ImageData>
    {
        public ImageDataCollection(string path)
        {
            if (!Directory.Exists(path))
                return;
            foreach (var file in Directory.GetFiles(path).OrderBy(f => f, StringComparer.Ordinal))
            {
                var type = ImageHelper.GetImageType(file);
                if (type == null)
                    continue;
                try
                {
                    using (var image = Image.FromFile(file))
                    {
                        Add(new ImageData(Count, file, Height, image.Size, type.Value));
                    }
                }
                catch (Exception)
                {
                    // an empty failure marker of the downloader: no page
                }
            }
        }

        public int Height
        {
            get { return Count == 0 ? 0 : this[Count - 1].Bottom; }
        }
    }
}
