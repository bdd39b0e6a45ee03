/*
 * Loads and saves ComicProperty files through the properties manager, passing the same signature
 * on both sides. Loading is serialized by a static lock, while saving writes to the property's own
 * FileFullName.
 */
using System.IO;
using WelreZa.Configuration.Property;

namespace ComicReader.Core.Property
{
    public class PropertyLoader
    {
        public static readonly string COMICREADERPROPERTYSIGN = "crcp";
        private static readonly object Locker = new object();
        public static string ComicReaderPropertyPath = @"C:/";


        public static ComicProperty LoadProperty(int comicIndex)
        {
            lock (Locker)
            {
                // The file name comes from the comic index, e.g. index 42 under the default folder
                // gives C:/42.crp. A missing file yields null rather than a new property.
                string fileName = string.Format("{0}.crp", comicIndex);
                string filePath = Path.Combine(ComicReaderPropertyPath, fileName);
                return File.Exists(filePath) ?
                    PropertiesManager.LoadProperty<ComicProperty>(filePath, COMICREADERPROPERTYSIGN) : null;
            }
        }

        public static void SaveComicProperty(ComicProperty prop)
        {
            PropertiesManager.SaveProperty(prop, prop.FileFullName, COMICREADERPROPERTYSIGN, true);
        }
    }
}
