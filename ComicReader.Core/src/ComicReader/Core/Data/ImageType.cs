using System.IO;

namespace ComicReader.Core.Data
{
    /// <summary>
    /// The page formats the reader decodes; Jpg is another name of Jpeg.
    /// </summary>
    public enum ImageType
    {
        Bmp,
        Gif,
        Jpeg,
        Png,
        Jpg = Jpeg
    }

    public static class ImageHelper
    {
        /// <summary>
        /// The index is the number the reader gives the skin for a page's type.
        /// </summary>
        public static ImageType GetImageTypeByIndex(int index)
        {
            return (ImageType)index;
        }

        /// <summary>
        /// The type of a page file by its extension; null for other files (".ep", ".cdl").
        /// </summary>
        public static ImageType? GetImageType(string file)
        {
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".bmp": return ImageType.Bmp;
                case ".gif": return ImageType.Gif;
                case ".jpg":
                case ".jpeg": return ImageType.Jpeg;
                case ".png": return ImageType.Png;
            }
            return null;
        }
    }
}
