/*
 * Tests the comic reader against a main-program end written here. The constructor builds a comics
 * folder of episodes and pages under a temporary root, then opens MainEnd on a new pipe. It points
 * HostApplication's channel at MainEnd and gives the reader a new pipe of its own. Provider
 * delegates answer read info from the folder and log what the reader sends into _sent, which
 * SentToMain polls. Read runs HostApplication with an Engine whose Run is the test body, so the
 * assertions run while the reader is up. Dispose closes the channel, releases both pipe names and
 * deletes the root.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using ComicReader.Core;
using ComicReader.Core.Captor;
using ComicReader.Core.Data;
using ComicReader.Core.Interface;
using ComicReader.Core.Property;
using ComicReader.Core.Saver;
using IxbeVo.Api.WCF;
using IxbeVo.Communication;
using WelreZa.Configuration.Property;
using Xunit;

namespace WelreZa.Tests.Reader
{
    public class ReaderTests : IDisposable
    {
        // The main program's end of the download channel, answering from the comics folder.
        class MainEnd : WCFServiceBase<IDownChannel, DownloadChannel, DownloadChannelProvider>
        {
            /// <summary>
            /// The constructor fills in this provider's delegates, and Dependency hands the same
            /// instance to the service.
            /// </summary>
            public readonly DownloadChannelProvider Provider = new DownloadChannelProvider();
            /// <summary>
            /// Each MainEnd gets a new pipe URL, so each test instance listens on its own name.
            /// </summary>
            public readonly string At = NewPipe();
            protected override string Url => At;
            protected override DownloadChannelProvider Dependency => Provider;
        }

        class MainClient : DownChannelClient
        {
            public string At;
            protected override string Url => At;
        }

        class ReaderClient : WCFClientBase<IReaderChannel>
        {
            protected override string Url => HostApplication.ReaderUrl;
        }

        // The engine runs the test while the reader serves its channel.
        class Engine : IUIEngine
        {
            public Action Body;
            public void Run() => Body();
            public void Invoke(Action action) => action();
            public bool InvokeRequired => false;
        }

        /// <summary>
        /// The root plays the comics folder. Episodes, pages and the reader's saved properties all
        /// go under it, so Dispose removes them together.
        /// </summary>
        readonly string _root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        readonly MainEnd _main = new MainEnd();
        /// <summary>
        /// Calls from the reader arrive on channel threads, so writes and copies take a lock on the
        /// list.
        /// </summary>
        readonly List<string> _sent = new List<string>();

        public ReaderTests()
        {
            // <Comics>\Name[Site]\NNN_Episode\Episode_NNN.ext, as the downloader writes them
            var e0 = Episode("Foo[Local]", "000_Ch 1");
            // Four pages of different formats and sizes, stacked in the load test with tops 0,
            // 900, 1700 and 2400.
            Page(e0, "Ch 1_000.jpg", 600, 900, ImageFormat.Jpeg);
            Page(e0, "Ch 1_001.png", 500, 800, ImageFormat.Png);
            Page(e0, "Ch 1_002.gif", 600, 700, ImageFormat.Gif);
            Page(e0, "Ch 1_003.bmp", 640, 960, ImageFormat.Bmp);
            // An episode property file beside the pages. It is not one of the images.
            File.WriteAllBytes(Path.Combine(e0, "000_Ch 1.ep"), PropertiesManager.Serializer.Encode(new EpisodeProperty(), EpisodePropertyLoader.EPISODESIGN));
            // An empty page marked as failed and a partial .cdl download. The load test expects
            // four images, so neither of them counts.
            File.Create(Path.Combine(e0, "Ch 1_004(下载失败).jpg")).Dispose();
            File.WriteAllBytes(Path.Combine(e0, "Ch 1_005.jpg.cdl"), new byte[10]);
            Page(Episode("Foo[Local]", "001_Ch 2"), "Ch 2_000.jpg", 700, 1000, ImageFormat.Jpeg);
            // An empty third episode, so Foo has episodes 0, 1 and 2 for the turning test.
            Episode("Foo[Local]", "002_Ch 3");
            Page(Episode("Bar[Local]", "000_One"), "One_000.png", 320, 480, ImageFormat.Png);
            // Comic index selects the folder: 1 is Foo and 2 is Bar.
            var comics = new[] { null, "Foo[Local]", "Bar[Local]" };
            // Episodes are the sorted subfolders, each numbered by position. Foo gives 000_Ch 1,
            // 001_Ch 2 and 002_Ch 3 as 0, 1 and 2.
            _main.Provider.FetchComicReadInfo = (c, s) => new ComicReadInfo(comics[c], 0, 0,
                Directory.GetDirectories(Path.Combine(_root, comics[c])).OrderBy(d => d).Select((d, i) => new EpisodeReadInfo(i, 1, d, true)).ToList());
            // Read positions and star counts are logged as text, for example "read 1 0 2 0", for
            // the assertions.
            _main.Provider.SendComicReadInfo = (c, s, e, i) => Sent($"read {c} {s} {e} {i}");
            _main.Provider.SendComicScoreStarCount = (c, n) => Sent($"stars {c} {n}");
            // Mono's pipe listeners take pool threads and keep them.
            ThreadPool.SetMinThreads(64, 64);
            _main.Open();
            // Waits for the pipe's socket file so the reader cannot call before MainEnd is
            // listening.
            Listening(_main.At);
            // The reader reaches the main program through HostApplication.Channel and serves its
            // own channel on ReaderUrl.
            HostApplication.Channel = new MainClient { At = _main.At };
            HostApplication.ReaderUrl = NewPipe();
            // Bookmarks and zoom for a comic are saved under the root, away from any real
            // settings.
            PropertyLoader.ComicReaderPropertyPath = Path.Combine(_root, "ComicReadProperty");
        }

        public void Dispose()
        {
            _main.Close();
            // Mono leaves its pipes' sockets behind, with accepts holding pool threads.
            Pipes.Release(new Uri(_main.At).AbsolutePath.TrimStart('/'), new Uri(HostApplication.ReaderUrl).AbsolutePath.TrimStart('/'));
            // The delete is recursive and takes every page and saved property with it.
            Directory.Delete(_root, true);
        }

        // Each test has pipes of its own: Mono serves a pipe name once in a process.
        static string NewPipe() => "net.pipe://localhost/readertest." + Guid.NewGuid().ToString("N");

        // Mono's pipe is a socket file, there once its listener runs.
        static string Socket(string url) => Path.Combine(Path.GetTempPath(), "CoreFxPipe_" + new Uri(url).AbsolutePath.TrimStart('/'));

        static void Listening(string url)
        {
            // SpinUntil stops after 10 seconds without throwing if the file never appears.
            SpinWait.SpinUntil(() => File.Exists(Socket(url)), 10000);
        }

        string Episode(string comic, string episode) => Directory.CreateDirectory(Path.Combine(_root, comic, episode)).FullName;

        static void Page(string folder, string name, int width, int height, ImageFormat format)
        {
            // A blank bitmap of the given size in the given format, so the reader reads real
            // dimensions and types.
            using (var bitmap = new Bitmap(width, height)) bitmap.Save(Path.Combine(folder, name), format);
        }

        void Sent(string call)
        {
            lock (_sent) _sent.Add(call);
        }

        // What the main program has been sent, once count calls are there.
        List<string> SentToMain(int count)
        {
            // Polls 100 times at 100 ms, about 10 seconds, until count calls are in, then returns
            // a copy taken under the lock. It may return fewer than count.
            for (var i = 0; i < 100 && _sent.Count < count; i++) Thread.Sleep(100);
            lock (_sent) return _sent.ToList();
        }

        static void Read(int comicIndex, Action body)
        {
            // The engine's Run is the body, so the body executes inside HostApplication.Run for
            // comicIndex, with the other arguments fixed at 0 and "comic".
            HostApplication.Run(new Engine { Body = body }, comicIndex, 0, "comic");
        }

        [Fact]
        public void LoadsTheEpisodePagesInOrderWithSizes()
        {
            Read(1, () =>
            {
                Assert.True(HostApplication.ComicData.Load(1, 0));
                var images = HostApplication.ComicData.Episodes.First().Images;
                Assert.Equal(new[] { "Ch 1_000 Jpeg 600x900 0", "Ch 1_001 Png 500x800 900", "Ch 1_002 Gif 600x700 1700", "Ch 1_003 Bmp 640x960 2400" },
                    images.Select(i => $"{i.Name} {i.ImageType} {i.Width}x{i.Height} {i.Top}"));
                // Tops are running sums of the heights: 0, 900, 900+800=1700 and 1700+700=2400.
                // The total is 2400+960=3360.
                Assert.Equal(3360, images.Height);
                // Image 1 of episode 0 comes back as its path, its type as an int, its width and
                // its height.
                Assert.Equal(Tuple.Create(images[1].Path, (int)ImageType.Png, 500, 800), HostApplication.ComicData.GetImagePath(0, 1));
            });
        }

        [Fact]
        public void TurnsEpisodesAndSendsTheReadPosition()
        {
            var seen = new List<int>();
            Read(1, () =>
            {
                var comic = HostApplication.ComicData;
                comic.Load(1, 0);
                // Starting at episode 0 of three: next goes to 1, next to 2, next stays at 2 as
                // the last, previous goes to 1, and Goto(0) goes to 0.
                comic.MoveNextEpisode(seen.Add);
                comic.MoveNextEpisode(seen.Add);
                comic.MoveNextEpisode(seen.Add);
                comic.MovePrivousEpisode(seen.Add);
                comic.Goto(0, seen.Add);
                Assert.Equal(new[] { 1, 2, 2, 1, 0 }, seen);
                // Sends arrive on other threads and may repeat, so duplicates are dropped and
                // order is ignored. Episodes 0, 1 and 2 of comic 1 must all have been reported.
                Assert.Equal(new[] { "read 1 0 0 0", "read 1 0 1 0", "read 1 0 2 0" }, SentToMain(4).Distinct().OrderBy(s => s));
            });
        }

        [Fact]
        public void BookmarksZoomAndScoreAreSaved()
        {
            // Both bookmarks belong to comic 7. Removing episode 1, image 0 leaves only the Ch 1
            // bookmark.
            ComicPropertyManager.AddBookmark(7, new ComicBookMarkItem { EpisodeName = "Ch 1", EpisodeIndex = 0, ImageIndex = 3, Date = "2024-01-02", Time = "10:00" });
            ComicPropertyManager.AddBookmark(7, new ComicBookMarkItem { EpisodeName = "Ch 2", EpisodeIndex = 1, ImageIndex = 0 });
            ComicPropertyManager.RemoveBookmark(7, 1, 0);
            ComicPropertyManager.SetScale(7, 2, 1.5);
            ComicReader.Core.Property.ComicProperty saved = null;
            // The saved property is reloaded every 100 ms, up to about 10 seconds, until the zoom
            // type 2 set above appears.
            for (var i = 0; i < 100 && (saved == null || saved.ZoomType != 2); i++, Thread.Sleep(100))
                saved = PropertyLoader.LoadProperty(7);
            Assert.Equal("Ch 1 0 3 2024-01-02 10:00", saved.Bookmarks.Select(b => $"{b.EpisodeName} {b.EpisodeIndex} {b.ImageIndex} {b.Date} {b.Time}").Single());
            Assert.Equal(1.5, saved.ZoomValue);
            // The score is forwarded to the main program, which logs it as "stars 1 4".
            new ComicData(1, 0, "comic").SetScoreStarCount(1, 4);
            Assert.Contains("stars 1 4", SentToMain(1));
        }

        [Fact]
        public void MainProgramResetsTheRunningReaderToAnotherComic()
        {
            var reset = new List<string>();
            Read(1, () =>
            {
                HostApplication.ComicData.Load(1, 0);
                // Reset is subscribed after the first load, so only the reset made by the main
                // program is recorded.
                HostApplication.ComicData.Reset += (c, e, i) => reset.Add($"{c} {e} {i} {HostApplication.ComicData.Name}");
                var reader = new ReaderClient();
                // The reader's own pipe must exist before the client calls it.
                Listening(HostApplication.ReaderUrl);
                var current = new int[2];
                // Switching to comic 2 must raise Reset with episode 0 and image 0 and the name
                // Bar[Local]. Afterwards comic 2 reports episode 0, and comic 1, no longer open,
                // reports -1.
                Assert.True(reader.Query(r => r.ResetComicIndex(2, 1)));
                reader.Query(r => current[0] = r.GetCurrentEpisodeIndex(2));
                reader.Query(r => current[1] = r.GetCurrentEpisodeIndex(1));
                Assert.Equal(new[] { "2 0 0 Bar[Local]" }, reset);
                Assert.Equal(new[] { 0, -1 }, current);
            });
        }

        [Fact]
        public void WrongArgumentListExitsQuietly()
        {
            // Runs the reader's assembly directly under mono with three arguments that are not a
            // valid argument list.
            var start = new ProcessStartInfo("mono", $"\"{typeof(HostApplication).Assembly.Location}\" 1 Rm9v Lw==")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            using (var reader = Process.Start(start))
            {
                // ReadToEnd returns only once the process closes its output, which must be empty,
                // followed by exit code 0.
                Assert.Equal("", reader.StandardOutput.ReadToEnd());
                Assert.True(reader.WaitForExit(10000));
                Assert.Equal(0, reader.ExitCode);
            }
        }
    }
}
