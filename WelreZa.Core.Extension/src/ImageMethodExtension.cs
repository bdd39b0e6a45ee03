using System;
using System.IO;
using WelreZa.Core.Model;
using WelreZa.Utilities;

namespace WelreZa.Core.Extension
{
    /// <summary>
    /// Extension of internal static functions for image.
    /// </summary>
    public static class ImageMethodExtension
    {
        /// <summary>
        /// Fill data of image.
        /// </summary>
        /// <param name="image">The image.</param>
        public static void FillData(this Image image)
        {
            // Any failure, including one from the filled check or page fetch, is wrapped in
            // LoadImageException so callers see which image failed, with the cause as the inner
            // exception.
            try
            {
                // Images already filled are skipped, so no page is fetched twice.
                if(image.IsFilled())
                    return;

                var page = image.PageUrl.GetPage(image.Episode.Comic.Site.Encoding);
                image.Episode.Comic.Site.Analyzer.FillImage(page, image);
            }
            catch(Exception e)
            {
                throw new LoadImageException(image, e);
            }
        }

        /// <summary>
        /// Create failed file.
        /// </summary>
        /// <param name="image">The image.</param>
        public static void CreateFailedFile(this Image image)
        {
            // File.Create returns an open stream; disposing it at once leaves an empty marker file
            // and releases the handle so it can be deleted later.
            using(File.Create(image.GetFailedPath()))
            {
            }
        }

        /// <summary>
        /// Remove failed file.
        /// </summary>
        /// <param name="image">The image.</param>
        public static void RemoveFailedFile(this Image image)
        {
            // Deleting only when present keeps removal a no-op for images that never failed.
            var failedpath = image.GetFailedPath();
            if(File.Exists(failedpath))
                File.Delete(failedpath);
        }
    }
}
