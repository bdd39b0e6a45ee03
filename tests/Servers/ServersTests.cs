using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using IxbeVo.Api.Thrift.Cloud;
using IxbeVo.Api.Thrift.Logger;
using IxbeVo.Api.Thrift.Serivce;
using IxbeVo.Cloud.Communication.Thrift;
using WelreZa.Configuration.Communication.Thrift;
using WelreZa.Configuration.ThriftWrapper;
using WelreZa.Controller.Communication.Thrift;
using WelreZa.Controller.Manager;
using WelreZa.Plugin;
using WelreZa.SSO;
using WelreZa.Stubs.Servers;
using WelreZa.Updator.New;
using Xunit;

namespace WelreZa.Tests.Servers
{
    // The program reaches the servers through ServiceHost=127.0.0.1 in the tests' App.config.
    public class ServersTests
    {
        [Fact]
        public void VoteIsKeptAndAveragedAfterRestart()
        {
            string folder = NewFolder();
            ComicVoteThriftClient vote = ThriftClientManager.ComicVoteThriftClient;
            var host = new ServerHost(folder);
            try
            {
                vote.SendComicVoteLog(new ComicVoteLog { UserID = 1, ComicID = 7, Scores = 4 });
                vote.SendComicVoteLog(new ComicVoteLog { UserID = 2, ComicID = 7, Scores = 3 });
                Until(() => vote.SynGetComicAvgScores(7) == "3.5");
                host.Stop();
                host = new ServerHost(folder);
                Assert.Equal("3.5", vote.SynGetComicAvgScores(7));
                Assert.Equal("", vote.SynGetComicAvgScores(8));
            }
            finally
            {
                host.Stop();
            }
        }

        [Fact]
        public void CloudKeepsEachUsersFavouritesAndReadHistories()
        {
            WithServers(folder =>
            {
                AccountManager.Instance.Signin("alice");
                Assert.True(Wait<bool>(done => CloudClient.Instance.SendFavoriteComicIdsWithTimestampAsync(new Dictionary<int, int> { { 7, 100 } }, done)));
                Assert.True(Wait<bool>(done => CloudClient.Instance.SendComicReadHistoryAsync(new ComicReadHistory { ComicId = 7, EpisodeName = "第2话" }, done)));
                Assert.True(Wait<bool>(done => CloudClient.Instance.SendComicReadHistoryAsync(new ComicReadHistory { ComicId = 7, EpisodeName = "第3话" }, done)));
                Assert.Equal(new[] { 7 }, CloudClient.Instance.FetchFavoriteComicIds());
                // One history per comic: the later one.
                Assert.Equal("第3话", CloudClient.Instance.FetchComicReadHistories(CloudClient.Instance.FetchComicReadHistoryIds()).Single().EpisodeName);
                AccountManager.Instance.Signin("bob");
                Assert.Empty(CloudClient.Instance.FetchFavoriteComicIds());
            });
        }

        [Fact]
        public void FavouritesWithEpisodesNewerThanTheSubscriptionAreReported()
        {
            WithServers(folder =>
            {
                AccountManager.Instance.Signin("carol");
                var ids = new IDThriftClient();
                int comic = ids.GetComicID(new ComicIDRequest { ComicName = "海贼王", ComicURL = "http://dm5.example/op/" });
                ids.GetEpisodeID(new EpisodeIDRequest { ComicID = comic, Name = "第1话", EpisodeURL = "http://dm5.example/op/1" });
                Wait<bool>(done => CloudClient.Instance.SendComicSubscriptionsAsyncWithTimestampAsync(new List<ComicSubscription> { new ComicSubscription { ComicId = comic, UpdateTime = 100 } }, done));

                Assert.Equal(100, CloudClient.Instance.FetchUpdatedComicIds(new List<int> { comic })[comic]);
                Assert.Equal("http://dm5.example/op/1", Wait<List<Episode>>(done => CloudClient.Instance.FetchEpisodesByComicIdAsync(comic, done)).Single().PageUrl);
                // Subscribing again (as FetchUpdatedEpisodesAsync does once it marked them) ends the report.
                Wait<bool>(done => CloudClient.Instance.SendComicSubscriptionsAsync(new Dictionary<int, bool> { { comic, true } }, done));
                Assert.Empty(CloudClient.Instance.FetchUpdatedComicIds(new List<int> { comic }));
            });
        }

        [Fact]
        public void CommonServiceAnswersFromWhatItWasSent()
        {
            WithServers(folder =>
            {
                var tags = new List<Tag> { new Tag { Name = "热血", Type = TagType.Category }, new Tag { Name = "日本", Type = TagType.Area } };
                int comic = new IDThriftClient().GetComicID(new ComicIDRequest { ComicName = "海贼王", Aliases = new List<string> { "One Piece" }, ComicURL = "http://dm5.example/op/", Tags = tags });
                QxCommonThriftClient common = ThriftClientManager.QxCommonThriftClient;
                Assert.Equal(new[] { "One Piece" }, Wait<List<string>>(done => common.GetAutoComplete("piece", 5, done)));
                Assert.Equal("热血", common.GetCategory(comic));
                common.ReportComicError(3, comic);
                Until(() => File.Exists(Path.Combine(folder, "reports.txt")));
                Assert.Contains("user 3 comic " + comic, File.ReadAllText(Path.Combine(folder, "reports.txt")));
            });
        }

        [Fact]
        public void SearchAndBrowseLogsReachTheLogService()
        {
            WithServers(folder =>
            {
                var factory = new WelreZa.Configuration.ThriftWrapper.LogDataFactory(3, "1.0", "test");
                var logs = new LogServiceWrapper();
                logs.Search(factory.NewSearchLog("火影", 2));
                logs.Browse(factory.NewBrowseLog(7, new List<SearchResult>(), 0));
                logs.Dispose();
                string kept = File.ReadAllText(Path.Combine(folder, "logs.txt"));
                Assert.Contains("Search {", kept);
                Assert.Contains("\"SearchKey\":\"火影\"", kept);
                Assert.Contains("Browse {", kept);
                // A search that found comics is offered as a completion.
                Assert.Equal(new[] { "火影" }, Wait<List<string>>(done => ThriftClientManager.QxCommonThriftClient.GetAutoComplete("火", 5, done)));
            });
        }

        [Fact]
        public void IdsAreHandedOutAndRemembered()
        {
            WithServers(folder =>
            {
                var ids = new IDThriftClient();
                Assert.NotEqual(ids.GetUserID(new UserIDRequest()), ids.GetUserID(new UserIDRequest()));
                int comic = ids.GetComicID(new ComicIDRequest { ComicName = "x", ComicURL = "http://dm5.example/op/" });
                Assert.Equal(new WelreZa.Core.Model.Comic { PageUrl = new Uri("http://dm5.example/op/") }.UUID, comic);
                int episode = ids.GetEpisodeID(new EpisodeIDRequest { ComicID = comic, Name = "第1话" });
                var names = new Dictionary<int, Tuple<int, string>> { { 5, Tuple.Create(comic, "第1话") }, { 6, Tuple.Create(comic, "第2话") } };
                Dictionary<int, int> cloudIds = SINClient.Instance.FetchEpisodeCloudIds(names);
                Assert.Equal(episode, cloudIds[5]);
                Assert.NotEqual(episode, cloudIds[6]);
                Assert.Equal(cloudIds[6], SINClient.Instance.FetchEpisodeCloudId(comic, "第2话"));
            });
        }

        [Fact]
        public void NewUpdatorGetsTheNewestVersionSitePacksAndFilesFromTheFolder()
        {
            WithServers(folder =>
            {
                string app = Path.Combine(folder, "update", "app");
                Directory.CreateDirectory(Path.Combine(app, "1.5"));
                Directory.CreateDirectory(Path.Combine(app, "2.0", "sub"));
                File.WriteAllText(Path.Combine(app, "2.0", "sub", "a.dll"), "new");
                WritePack(folder, "dm5", "h2");
                WritePack(folder, "u17", "h1");
                string temp = NewFolder();
                var client = new UpdateClient(new LocalInfo(new ApplicationInfo("app.exe", temp, temp, 1, "1.0", "4.0"),
                    new UpdatorInfo(2, "1.0"), new ServerInfo("127.0.0.1", ServerHost.UpdatePort)));
                Action<string> fail = e => throw new System.Exception(e);

                Assert.True(client.QueryApplicationUpdator(fail));
                Assert.Equal("2.0", client.ApplicationUpdateGroup.NewVersion);
                IUpdateItem item = client.ApplicationUpdateGroup.Items.Single();
                Assert.Equal(Path.Combine(temp, "sub", "a.dll"), item.UpdateItemInfo.InstallPath);
                item.Download();
                Assert.Equal("new", File.ReadAllText(item.UpdateItemInfo.SavePath));
                Assert.False(client.QueryUpdatorUpdator(fail));
                var hashes = new List<IxbeVo.Api.Thrift.Updator.SiteHash> { new IxbeVo.Api.Thrift.Updator.SiteHash { Name = "dm5", LocalHash = "h1" } };
                Assert.True(client.QuerySitePackUpdate(hashes, fail));
                Assert.Equal(new[] { "dm5", "u17" }, client.SitePackUpdateGroup.Items.Select(i => i.Name).OrderBy(n => n));
                Assert.True(client.QueryNewSitePack(hashes, fail));
                Assert.Equal("u17.cdp", client.SitePackUpdateGroup.Items.Single().FileName);
            });
        }

        [Fact]
        public void OldUpdatorAsksUnframedOnTheSamePort()
        {
            WithServers(folder =>
            {
                Directory.CreateDirectory(Path.Combine(folder, "update", "app", "2.0"));
                File.WriteAllText(Path.Combine(folder, "update", "app", "2.0", "main.exe"), "x");
                WritePack(folder, "dm5", "h2");
                string temp = NewFolder();
                var client = new WelreZa.Updator.UpdateClient(new WelreZa.Updator.LocalInfo("flag", temp, temp, "app.exe", 1, 2,
                    "127.0.0.1", ServerHost.UpdatePort, "1.0", "1.0", new Dictionary<string, string> { { "dm5", "h1" } }));
                Action<string> fail = e => throw new System.Exception(e);

                client.QueryUpdateInfo(fail);
                Assert.True(client.UpdateInfo.HasNewVersionApplication);
                Assert.False(client.UpdateInfo.HasNewVersionUpdator);
                Assert.True(client.UpdateInfo.SitePackInfoDic["dm5"]);
                client.QueryApplicationUpdator(fail);
                Assert.Equal("2.0", client.ApplicationUpdateGroup.Version);
            });
        }

        [Fact]
        public void WithTheServersStoppedCallsFailAtOnce()
        {
            AccountManager.Instance.Signin("dave");
            var watch = Stopwatch.StartNew();
            Assert.Equal(-1, new IDThriftClient().GetUserID(new UserIDRequest()));
            Assert.Empty(CloudClient.Instance.FetchFavoriteComicIds());
            Assert.Equal("", ThriftClientManager.ComicVoteThriftClient.SynGetComicAvgScores(7));
            Assert.False(Wait<bool>(done => CloudClient.Instance.SendComicReadHistoryAsync(new ComicReadHistory(), done)));
            Assert.True(watch.Elapsed < TimeSpan.FromSeconds(10));
            AccountManager.Instance.Signout();
        }

        private static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        private static void WithServers(Action<string> test)
        {
            string folder = NewFolder();
            var host = new ServerHost(folder);
            try
            {
                test(folder);
            }
            finally
            {
                host.Stop();
                AccountManager.Instance.Signout();
            }
        }

        private static T Wait<T>(Action<Action<T>> call)
        {
            T result = default(T);
            var done = new ManualResetEvent(false);
            call(r => { result = r; done.Set(); });
            Assert.True(done.WaitOne(10000));
            return result;
        }

        private static void Until(Func<bool> done)
        {
            var watch = Stopwatch.StartNew();
            while (!done() && watch.ElapsedMilliseconds < 10000) Thread.Sleep(50);
        }

        private static void WritePack(string folder, string site, string hash)
        {
            string sites = Path.Combine(folder, "update", "sites");
            Directory.CreateDirectory(sites);
            byte[] header = CdpLoader.EncodeHeader(new CdpHeader { SiteName = site, Hash = hash, CoreVersion = "1.0" });
            using (var writer = new BinaryWriter(File.Create(Path.Combine(sites, site + ".cdp"))))
            {
                writer.Write(header.Length);
                writer.Write(header);
            }
        }
    }
}
