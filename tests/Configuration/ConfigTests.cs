using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using WelreZa.Configuration;
using WelreZa.Configuration.Enum;
using WelreZa.Configuration.Property;
using WelreZa.Core.Extension;
using WelreZa.Core.Model;
using WelreZa.UI.Controller;
using WelreZa.Versioning;
using Xunit;

namespace WelreZa.Tests.Configuration
{
    /// <summary>
    /// Config keeps its files under Application.StartupPath (here the test runner's folder); a test
    /// deletes the Config file there to start from a fresh settings file.
    /// </summary>
    [Collection("Config")]
    public class ConfigTests
    {
        static readonly string ConfigFolder = Path.Combine(Application.StartupPath, "data\\config");

        static void InitWithComicsFolder()
        {
            Config.Init();
            Config.ComicsFolder = Path.Combine(Path.GetTempPath(), "WelreZa.Tests.Comics");
        }

        /// <summary>
        /// A comic without files left from an earlier run; Config must be initialized.
        /// </summary>
        static Comic NewComic(string name)
        {
            var comic = new Comic { Name = new ComicName(name), PageUrl = new Uri("http://site.test/" + name), Site = new Site { Name = "S" } };
            File.Delete(comic.GetPropertyFileName());
            if (Directory.Exists(comic.GetPath()))
                Directory.Delete(comic.GetPath(), true);
            return comic;
        }

        /// <summary>
        /// Property files are written on the thread pool, so reading them back is retried for a while.
        /// </summary>
        static void Eventually(Func<bool> done)
        {
            for (int i = 0; i < 100 && !done(); i++)
                Thread.Sleep(50);
        }

        [Fact]
        public void InitCreatesDefaultsAndSaveConfigKeepsAChange()
        {
            string ini = Path.Combine(Application.StartupPath, "WelreZa.ini");
            File.Delete(Path.Combine(ConfigFolder, "Config"));
            File.Delete(ini);

            Config.Init();
            Assert.Equal(10, Config.RetryTimes);
            Assert.Contains("BasePath=", File.ReadAllText(ini));

            Config.RetryTimes = 4;
            Config.SaveConfig();
            Config.Init();
            Assert.Equal(4, Config.RetryTimes);
        }

        [Fact]
        public void AStepOfInitThatFailsReachesTheCaller()
        {
            string ini = Path.Combine(Application.StartupPath, "WelreZa.ini");
            File.Delete(ini);
            Directory.CreateDirectory(ini);
            try
            {
                Assert.ThrowsAny<Exception>(() => Config.Init());
            }
            finally
            {
                Directory.Delete(ini);
                Config.Init();
            }
        }

        [Fact]
        public void ComicEpisodeAndDownloadPropertiesAreSavedAndLoadedBack()
        {
            InitWithComicsFolder();
            Comic comic = NewComic("Saved");
            var episode = new Episode { Comic = comic, Name = "E1", Index = 1, PageUrl = new Uri("http://site.test/Saved/1") };
            comic.SetLocalFavorite(ComicFavoriteStatus.Favorite);
            comic.SetDownloadStatus(DownloadStatus.Stopped);
            episode.SetDownloadedImageCount(3);
            Config.SaveProperty();

            Eventually(() =>
            {
                ComicPropertyExtension.Load(key => 0, id => id == comic.UUID ? comic : null);
                return comic.GetLocalFavorite() == ComicFavoriteStatus.Favorite && comic.GetDownloadStatus() == DownloadStatus.Stopped;
            });
            Assert.Equal(ComicFavoriteStatus.Favorite, comic.GetLocalFavorite());
            Assert.Equal(DownloadStatus.Stopped, comic.GetDownloadStatus());

            // Without its file the episode would be looked up in the global properties, whose table is built only once.
            Eventually(() => File.Exists(episode.GetPropertyStoreFileName()));
            Eventually(() =>
            {
                episode.RemoveProperty();
                episode.LoadProperty();
                return episode.GetDownloadedImageCount() == 3;
            });
            Assert.Equal(3, episode.GetDownloadedImageCount());
        }

        // The quit's save, after which the process ends at once: a lone favourite stays pending until then.
        [Fact]
        public void TheQuitsSaveHasWrittenALoneFavouriteWhenItReturns()
        {
            InitWithComicsFolder();
            // No change pending, as in a new process: the earlier tests' starts (a load each) dropped pending
            // changes but left them counted, and a counted one made the favourite a second change, queued on the pool.
            SystemData.Save();
            typeof(ComicPropertyExtension).GetField("_totalChangeCount", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
            Comic comic = NewComic("Lone");
            comic.SetLocalFavorite(ComicFavoriteStatus.Favorite);
            SystemData.Save();

            comic.RemoveProperty();
            new[] { comic }.LoadProperties();
            Assert.Equal(ComicFavoriteStatus.Favorite, comic.GetLocalFavorite());
        }

        [Fact]
        public void PropertiesOfVersion2010AreConvertedOnLoad()
        {
            InitWithComicsFolder();
            Comic comic = NewComic("Old");
            // The converter drops records whose comic ID is not positive.
            for (int i = 0; comic.UUID <= 0; i++)
                comic = NewComic("Old" + i);
            var episode = new Episode { Comic = comic, Name = "E1", Index = 1, PageUrl = new Uri("http://site.test/Old/1") };
            // 2.0.1.0 kept all properties in one file, keyed by hashes, with other status numbers.
            var old = JObject.Parse("{ComicProperties: [{SiteHash: 1, ComicHash: 2, Favorite: 1, DownloadStatus: 1, IsInformed: true}]}");
            old["EpisodeProperties"] = new JArray(new JObject
            {
                { "ComicHash", comic.PageUrl.GetHashCode() }, { "EpisodeHash", episode.PageUrl.GetHashCode() }, { "DownloadStatus", 4 }
            });
            File.Delete(Path.Combine(ConfigFolder, "Config"));
            File.WriteAllBytes(Path.Combine(ConfigFolder, "Properties"), new Serializer().Encode(old, PropertiesManager.SIGN));

            InitWithComicsFolder();
            // The episodes' table of the global properties is built once a process: a test that read episodes before may have built it.
            typeof(EpisodePropertyLoader).GetField("episodePropertyJTokenDict", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            Directory.CreateDirectory(comic.GetPath());
            ComicPropertyExtension.Load(key => key.Equals(new ComicPropertyHashKey(1, 2)) ? comic.UUID : 0, id => id == comic.UUID ? comic : null);
            episode.LoadProperty();

            Assert.Equal(ComicFavoriteStatus.Favorite, comic.GetLocalFavorite());
            Assert.Equal(DownloadStatus.Downloading, comic.GetDownloadStatus());
            Assert.Equal(DownloadStatus.Done, episode.GetDownloadStatus());
            // Read again from the global properties, as each refresh of the episode list does.
            episode.LoadProperty();
            Assert.Equal(DownloadStatus.Done, episode.GetDownloadStatus());
        }
    }
}
