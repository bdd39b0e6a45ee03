/*
 * Drives the program's service jobs from Lua view scripts run through ComicsTests.Run, and
 * compares the strings it returns with what the scripts pass to note. Most tests run inside Serve,
 * which saves a seeded Catalogue into this test's own temporary folder, starts a ServerHost on
 * that folder and stops it after the test, even when an assert throws. Effects the servers write
 * later, the report and log files, are polled by Until for up to ten seconds before they are
 * checked. Dispose signs out after every test. One test runs with no ServerHost at all and checks
 * how each job fails.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using IxbeVo.Api.Thrift.Serivce;
using WelreZa.Configuration.Communication.Thrift;
using WelreZa.Core.Extension;
using WelreZa.Core.Thread;
using WelreZa.SSO;
using WelreZa.Stubs.Servers;
using WelreZa.Tests.Comics;
using WelreZa.UI.Controller;
using WelreZa.UI.Log;
using Xunit;

namespace WelreZa.Tests.Servers
{
    /// <summary>
    /// The program's jobs with the services, as a view script does them through ComicView, ComicGroupView
    /// and Cloud on the comics tests' "山海" (each test on an empty comics folder), against the servers of
    /// stubs/servers on the test's data folder, reached through ServiceHost=127.0.0.1 in the tests' App.config.
    /// </summary>
    [Collection("Config")]
    public class ServersTests : IDisposable
    {
        /// <summary>
        /// Index of 山海 in the comics tests' list; used with GetComicByIndex and, as text, in the
        /// expected notes, reports and logs.
        /// </summary>
        static readonly int SH = ComicsTests.ShanHai;
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own fresh folder and
        /// never sees another test's catalogue, reports or logs.
        /// </summary>
        readonly string folder = NewFolder();

        // Asks the average again until the vote is in.
        const string Average = "local function average(f) ComicView:GetComicAvgScores(SH, function(i, s) if s == '' then Later:Call(function() average(f) end) else f(s) end end) end\n";

        public ServersTests()
        {
            // The instance is thrown away; the constructor is called only for the state it sets
            // up.
            new ComicsTests();
        }

        // Signed out as the view does it: the cloud's favourites are no longer shown.
        public void Dispose()
        {
            AccountManager.Instance.Signout();
            SystemData.ComicManager.ComicGroupController.ClearCloudFavoriteComicsAsync();
        }

        [Fact]
        public void RatingIsSentAndItsAverageReadBackAlsoAfterARestart()
        {
            // Score 4 is set locally and sent as a vote. The average is then polled until the
            // server has one, so the notes are the local score "4" and the server's average "4.0".
            Serve(c => { }, () => Assert.Equal(new[] { "4", "4.0" }, ComicsTests.Run(Average + "ComicView:SetScore(SH, 4); ComicView:SendComicVoteLog(SH, 4)\n" +
                "average(function(s) note(ComicView:GetScore(SH)); note(s); finish() end)")));
            // A second ServerHost on the same folder still answers "4.0", so the vote was kept in
            // the data folder and not only in the first server's memory.
            Serve(c => { }, () => Assert.Equal(new[] { "4.0" }, ComicsTests.Run(Average + "average(function(s) note(s); finish() end)")));
        }

        [Fact]
        public void SignedInFavouriteAndReadingComeBackOnAnEmptyDataFolderAndNewEpisodesAreReported()
        {
            // The cloud knows an episode of 山海 newer than any favourite.
            Serve(c => c.Episode(SH, "第3话").UpdateTime = int.MaxValue, () =>
            {
                // Marking 山海 as a local favourite before signing in makes
                // IsNeedUploadFavoriteComic answer true in the first script.
                SiteManager.Instance.GetComicByIndex(SH).SetLocalFavorite(true);
                AccountManager.Instance.Signin("erin");
                // The upload's callback notes ok and then reads 山海 at episode index 1, page 1. The
                // read-property change this causes finishes the script, so the reading is done
                // before the reset below.
                var first = ComicsTests.Run("note(Cloud:IsNeedUploadFavoriteComic())\n" +
                                            "ComicView:OnComicReadPropertyChange(on(finish))\n" +
                                            "Cloud:UploadFavoriteComics(function(ok) note(ok); Later:Read(SH, 1, 1) end)");
                // Starting over with a new ComicsTests leaves the comics empty again, so the
                // favourite and the reading can come back only from the cloud after the second
                // sign-in.
                new ComicsTests();
                AccountManager.Instance.Signin("erin");
                // wait keeps refilling the cloud read histories until both the favourite and the
                // cloud read property are present. The update listener finishes the script only
                // after FetchUpdatedFavoriteComics has run.
                var second = ComicsTests.Run("Cloud:OnFavoriteComicHasUpdate(on(function(list) note(table.concat(list, ',')); note(ComicView:HasNewEpisode(SH)); finish() end))\n" +
                                             "wait(function() Cloud:ReFillCloudReadHistories(); return ComicView:GetComicFavorite(SH) and ComicView:GetCloudReadProperty(SH) end, function()\n" +
                                             "  local name, image = ComicView:GetCloudReadProperty(SH)\n" +
                                             "  note(name .. ' ' .. image); note(ComicView:IsCloudNewer(SH)); Cloud:FetchUpdatedFavoriteComics(on(note))\n" +
                                             "end)");

                Assert.Equal(new[] { "true", "true" }, first);
                // Index 1 was read at page 1, which comes back as "第2话 1". Next come IsCloudNewer
                // and FetchUpdatedFavoriteComics' answer, then the update event's list with only
                // 山海 in it and HasNewEpisode. 第3话's update time of int.MaxValue makes it newer
                // than the favourite.
                Assert.Equal(new[] { "第2话 1", "true", "true", SH.ToString(), "true" }, second);
            });
        }

        [Fact]
        public void SuggestionsComeFromTheCommonServiceAndABrokenComicIsReported()
        {
            // Only 山海 contains 山, so 海贼王 is left out of the completions.
            Serve(c => c.Names.UnionWith(new[] { "山海", "海贼王" }), () =>
            {
                Assert.Equal(new[] { "山海" }, ComicsTests.Run("ComicView:ReportError(SH)\n" +
                    "ComicGroupView:AutoComplete('All', '山', function(words) note(table.concat(words, ',')); finish() end)"));
                string reports = Path.Combine(folder, "reports.txt");
                // The report reaches the file after the script has finished, so the file is polled
                // before it is read.
                Until(() => File.Exists(reports));
                Assert.Contains(" comic " + SH, File.ReadAllText(reports));
            });
        }

        [Fact]
        public void SearchAndBrowseLogsReachTheLogService()
        {
            Serve(c => { }, () =>
            {
                // Made as SystemData.Init makes it: the user's number is fetched then.
                typeof(SystemData).GetProperty("UserActivitiesLogger").SetValue(null, new UserActivitiesLogger(MultiThreadPool.Instance.CreateWorkItemsGroup(1)));
                // The search notes nothing. Filling its first result raises the filled listener,
                // which logs the browse and finishes the script.
                ComicsTests.Run("ComicView:OnAfterComicFilledListener(on(function(i) ComicView:LogBrowse(i); finish() end))\n" +
                                "ComicGroupView:Search('All', '山海', function(found) ComicView:FillComicData(found[1]) end)");
                string logs = Path.Combine(folder, "logs.txt");
                // The search is logged before the browse, so once "Browse" is in the file both
                // lines can be matched.
                Until(() => File.Exists(logs) && File.ReadAllText(logs).Contains("Browse"));
                Assert.Matches("Search .*\"SearchKey\":\"山海\",\"ResultCount\":1", File.ReadAllText(logs));
                // The browse entry carries the search keys that led to it, here the 山海 search.
                Assert.Matches("Browse .*\"ComicID\":" + SH + ",\"SearchKeys\":\\[\\{.*\"SearchKey\":\"山海\"", File.ReadAllText(logs));
            });
        }

        [Fact]
        public void WithTheServersStoppedEachJobFailsAsTheCodeHandlesIt()
        {
            // No Serve here, so no ServerHost is started for any of these calls.
            SiteManager.Instance.GetComicByIndex(SH).SetLocalFavorite(true);
            AccountManager.Instance.Signin("dave");
            var watch = Stopwatch.StartNew();
            // got counts its answers and finishes at four. It is handed five callbacks because the
            // updates check never answers (see the comment below).
            var seen = ComicsTests.Run("local n = 0\n" +
                "local function got(k) return function(v) note(k .. ' ' .. tostring(v)); n = n + 1; if n == 4 then finish() end end end\n" +
                "ComicView:SetComicFavorite(SH, true); ComicView:SendComicVoteLog(SH, 5); ComicView:ReportError(SH); Cloud:ReFillCloudReadHistories()\n" +
                "Cloud:FetchUpdatedFavoriteComics(got('updates'))\n" +
                "ComicView:GetComicAvgScores(SH, function(i, s) got('average')(s) end)\n" +
                "ComicGroupView:AutoComplete('All', '山', function(words) got('words')(#words) end)\n" +
                "ComicGroupView:Search('All', '山海', function(found) got('found')(#found) end)\n" +
                "Cloud:UploadFavoriteComics(function(ok)\n" +
                "  note(ComicView:GetCloudReadProperty(SH)); note(Cloud:IsNeedUploadFavoriteComic()); got('uploaded')(ok)\n" +
                "end)");

            // Every failure has to come back within ten seconds rather than waiting on a server
            // that is not there.
            Assert.True(watch.Elapsed < TimeSpan.FromSeconds(10));
            // Nothing averaged, completed or read in the cloud, the check of the favourite for updates never answers,
            // the favourite stays to upload.
            Assert.Equal(new[] { "average ", "found 1", "nil", "true", "uploaded false", "words 0" }, seen.OrderBy(s => s, StringComparer.Ordinal));
        }

        [Fact]
        public void IdsAreHandedOutAndRemembered()
        {
            Serve(c => { }, () =>
            {
                var ids = new IDThriftClient();
                // Two requests for a user id must get different ids.
                Assert.NotEqual(ids.GetUserID(new UserIDRequest()), ids.GetUserID(new UserIDRequest()));
                int comic = ids.GetComicID(new ComicIDRequest { ComicName = "x", ComicURL = "http://dm5.example/op/" });
                // The comic id the server hands out equals the UUID that the program's Comic model
                // computes for the same page URL.
                Assert.Equal(new WelreZa.Core.Model.Comic { PageUrl = new Uri("http://dm5.example/op/") }.UUID, comic);
                int episode = ids.GetEpisodeID(new EpisodeIDRequest { ComicID = comic, Name = "第1话" });
                var names = new Dictionary<int, Tuple<int, string>> { { 5, Tuple.Create(comic, "第1话") }, { 6, Tuple.Create(comic, "第2话") } };
                // Keys 5 and 6 are the caller's own; the result maps each of them to a cloud
                // episode id.
                Dictionary<int, int> cloudIds = SINClient.Instance.FetchEpisodeCloudIds(names);
                // 第1话 already has an id from GetEpisodeID, so key 5 gets that id back and key 6
                // gets a new one.
                Assert.Equal(episode, cloudIds[5]);
                Assert.NotEqual(episode, cloudIds[6]);
                // Asking again for 第2话 alone returns the id already handed out, so ids are
                // remembered rather than reissued.
                Assert.Equal(cloudIds[6], SINClient.Instance.FetchEpisodeCloudId(comic, "第2话"));
            });
        }

        private static string NewFolder()
        {
            // The "N" format writes the Guid as 32 hex digits, which gives a unique name with no
            // dashes.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        // Starts the servers on the test's data folder (its catalogue seeded first), runs the test, stops them.
        private void Serve(Action<Catalogue> seed, Action test)
        {
            var catalogue = new Store<Catalogue>(folder, "catalogue.json");
            seed(catalogue.Data);
            // The seeded catalogue is saved before ServerHost is built, so the servers start from
            // it.
            catalogue.Save();
            var host = new ServerHost(folder);
            try
            {
                test();
            }
            finally
            {
                host.Stop();
            }
        }

        private static void Until(Func<bool> done)
        {
            // Checks every 50 ms and gives up quietly after 10 s; the assert that follows then
            // reports the failure.
            var watch = Stopwatch.StartNew();
            while (!done() && watch.ElapsedMilliseconds < 10000) System.Threading.Thread.Sleep(50);
        }
    }
}
