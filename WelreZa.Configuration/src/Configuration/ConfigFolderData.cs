/*
 * Holds five strings for a config folder, config file, property file, comic property folder and
 * reader folder. The setters are private, so the constructor is the only place they are set.
 */
namespace WelreZa.Configuration
{
    public sealed class ConfigFolderData
    {
        public string ConfigFolder { get; private set; }

        public string ConfigFile { get; private set; }

        public string PropertyFile { get; private set; }

        public string ComicPropertyFolder { get; private set; }

        public string ReaderFolder { get; private set; }

        /// <summary>
        /// Arguments are stored as given, with no null, empty or existence checks.
        /// </summary>
        public ConfigFolderData(string configFolder, string configFile, string propertyFile, string comicPropertyFolder,
                                string readerFolder)
        {
            ConfigFolder = configFolder;
            ConfigFile = configFile;
            PropertyFile = propertyFile;
            ComicPropertyFolder = comicPropertyFolder;
            ReaderFolder = readerFolder;
        }
    }
}
