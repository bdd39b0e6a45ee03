/*
 * Describes one image of an episode: its position in the list, file path, pixel size, vertical
 * offset and type, all fixed at construction.
 */
using System;
using System.IO;
using System.Drawing;
using WelreZa.Utilities;

namespace ComicReader.Core.Data
{
    public class ImageData
    {
        #region - Field -
        private readonly Size _size;
        /// <summary>
        /// Public lock object for callers that need to synchronize work on this image; the class
        /// itself never locks it.
        /// </summary>
        public readonly object ImageLoadLocker = new object();
        #endregion

        #region - Public Method -
        public ImageData(int index, string path, int top, Size size, ImageType type)
        {
            Index = index;
            Path = path;
            Top = top;
            ImageType = type;
            _size = size;
        }
        #endregion

        #region - Properties -
        public int Index { get; private set; }
        public string Path { get; private set; }
        public string Name
        {
            get
            {
                // File name without folder or extension, e.g. a path ending in 003.jpg gives 003.
                return System.IO.Path.GetFileNameWithoutExtension(Path);
            }
        }
        public int Width
        {
            get
            {
                return _size.Width;
            }
        }
        public int Height
        {
            get
            {
                return _size.Height;
            }
        }
        public int Top { get; private set; }
        public int Bottom
        {
            get
            {
                // Offset of the image's lower edge, e.g. Top 1200 and Height 800 give Bottom 2000.
                return Top + _size.Height;
            }
        }
        public ImageType ImageType { get; private set; }
        #endregion
    }
}
