/*
 * Builds one shared library for all the tests. The static constructor fills the dm5 site with ten
 * comics, writes it as a pack into a temporary sites folder, starts SiteManager and ComicManager,
 * and keeps the loaded comics by name. Each test changes those comics directly, then Run executes
 * a Lua view that queries ComicGroupView and reports one string through Probe:Record. The test
 * compares that string with UUID lists built by Uuids. Comic state is static and carries over
 * between tests, and the Config collection keeps these tests from running in parallel with the
 * other class in it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using IxbeVo.Cloud.Communication.Thrift;
using IxbeVo.UI.Core.Bolt;
using IxbeVo.UI.Core.XLBolt;
using WelreZa.Configuration;
using WelreZa.Configuration.Enum;
using WelreZa.Configuration.Property;
using WelreZa.Core.Extension;
using WelreZa.Core.Model;
using WelreZa.Core.Thread;
using WelreZa.Plugin;
using WelreZa.SSO;
using WelreZa.Stubs.Servers;
using WelreZa.Stubs.Sites;
using WelreZa.Tests.Lua;
using WelreZa.UI.Controller;
using WelreZa.UI.Log;
using WelreZa.UI.New;
using WelreZa.Utilities;
using Xunit;

namespace WelreZa.Tests.Groups
{
    /// <summary>
    /// The library's blocks as a view script sees them through ComicGroupView, over a dm5 site pack
    /// of made-up comics (new page addresses each run, so no saved property of an earlier run applies)
    /// loaded by the program's SiteManager and ComicManager.
    /// </summary>
    [Collection("Config")]
    public class GroupTests
    {
        /// <summary>
        /// CodeBase is a URI, so LocalPath turns it into a file path before the folder name is
        /// taken.
        /// </summary>
        static readonly string Bin = Path.GetDirectoryName(new Uri(typeof(GroupTests).Assembly.CodeBase).LocalPath);
        /// <summary>
        /// The names must be distinct because ToDictionary throws on a duplicate key. 山海 and 山海经
        /// share a prefix for the search and autocomplete tests.
        /// </summary>
        static readonly string[] Names = { "山海", "山海经", "甲", "乙", "丙", "今日", "昨日", "上周", "往昔", "云藏" };
        /// <summary>
        /// These are the comic objects returned by SiteManager, which the tests change before a
        /// script reads them back.
        /// </summary>
        static readonly Dictionary<string, Comic> Comics;

        /// <summary>
        /// Lua helper placed before every script. It joins a group's comic indexes with commas, and
        /// `or {}` turns a nil result into an empty string.
        /// </summary>
        const string Ids = "local function ids(g) return table.concat(ComicGroupView:GetComicIndexs(g, false) or {}, ',') end\n";

        static GroupTests()
        {
            // The dm5 site comes from its dll, and its comic list is replaced with the made-up
            // comics before the pack is written.
            var dm5 = SiteLoader.LoadFromDll(Path.Combine(Bin, "WelreZa.Site.Dm5.dll"));
            dm5.Comics = new ComicList();
            foreach (var name in Names)
                dm5.Comics.Add(new Comic { Name = new ComicName(name), PageUrl = new Uri("http://www.dm5.com/manhua-" + Guid.NewGuid().ToString("N") + "/") });
            Config.Init();
            Config.SitesToLoad = null;
            Config.SitesFolder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "welreza-" + Guid.NewGuid().ToString("N"))).FullName;
            Config.ComicsFolder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "welreza-" + Guid.NewGuid().ToString("N"))).FullName;
            // The pack is written into the sites folder before SiteManager.Init runs. The empty
            // callbacks discard the progress messages.
            PackMaker.Write(Path.Combine(Config.SitesFolder, "dm5.cdp"), dm5, Path.Combine(Bin, "WelreZa.Site.Dm5.dll"));
            SiteManager.Instance.Init(info => { });
            ComicManager.Instance.Init(info => { });
            // SystemData.Init makes the activity logger in the program (searches are logged).
            if (SystemData.UserActivitiesLogger == null)
                typeof(SystemData).GetProperty("UserActivitiesLogger").SetValue(null, new UserActivitiesLogger(MultiThreadPool.Instance.CreateWorkItemsGroup(1)));
            // Keeps only the comics of the dm5 site, keyed by display name.
            Comics = SiteManager.Instance.GetSelectSiteComics().Where(c => c.Site.Name == dm5.Name).ToDictionary(c => c.Name.Name);
        }

        static string Uuids(params string[] names)
        {
            // Joins the UUIDs with commas in the order given, which is the same shape the Lua ids
            // helper prints. A name missing from Comics throws KeyNotFoundException.
            return string.Join(",", names.Select(n => Comics[n].UUID));
        }

        /// <summary>
        /// Runs the script as the main view (the program's Lua classes and the Probe registered) until
        /// it records its result.
        /// </summary>
        static string Run(string script)
        {
            // Each run gets a fresh folder holding only MainView.lua, which is the Ids helper
            // followed by the script.
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            File.WriteAllText(Path.Combine(folder, "MainView.lua"), Ids + script);
            // Seen is a static list shared by every run, so it is emptied before the script
            // starts.
            LuaProbe.Seen.Clear();
            // Probe:Record normally ends the interface loop. If the script never records, this
            // timer quits the loop after 30 seconds so Run returns null instead of hanging.
            using (new System.Threading.Timer(o => XLBolt.Instance().HostForm.BeginInvoke(new Action(Application.ExitThread)), null, 30000, Timeout.Infinite))
            {
                // Run blocks until the interface thread exits. The callback registers the
                // program's Lua classes and the Probe class.
                XLBolt.Instance().Run(folder, "MainView", () => { BoltUIEngine.Register(); LuaBaseClass<Probe, LuaProbe>.Register(); }, true);
            }
            // Record appends the string and then its thread id, so only the first entry is the
            // result.
            return LuaProbe.Seen.Count > 0 ? (string)LuaProbe.Seen[0] : null;
        }

        [Fact]
        public void AllComicsBlockHasTheSearchGroupThenOneGroupPerSite()
        {
            var seen = Run("local out = {}\n" +
                           "for _, g in ipairs(ComicGroupView:GetComicGroupIndexs('All')) do table.insert(out, ComicGroupView:GetComicGroupName(g) .. '=' .. ids(g)) end\n" +
                           "Probe:Record(table.concat(out, '|'))").Split('|');

            // The search group comes first and is empty before any search. The dm5 site's group,
            // 动漫屋, lists all ten comics in Names order.
            Assert.Equal("搜索结果=", seen[0]);
            Assert.Contains("动漫屋=" + Uuids(Names), seen);
        }

        [Fact]
        public void DownloadBlockSortsDownloadingFinishedAndDustbin()
        {
            // 丙 is both finished and discarded. The expected result puts it only in the dustbin,
            // so a discarded task leaves the finished group.
            Comics["甲"].SetDownloadStatus(DownloadStatus.Downloading);
            Comics["乙"].SetDownloadStatus(DownloadStatus.Done);
            Comics["丙"].SetDownloadStatus(DownloadStatus.Done);
            Comics["丙"].SetTaskStatus(TaskStatus.Discarded);

            var seen = Run("local out = {}\n" +
                           "for _, g in ipairs({ ComicGroupView:GetDownloadingGroupIndex(), ComicGroupView:GetDownloadedGroupIndex(), ComicGroupView:GetDiscardedGroupIndex() }) do\n" +
                           "  table.insert(out, ComicGroupView:GetComicGroupName(g) .. '=' .. ids(g))\n" +
                           "end\n" +
                           "Probe:Record(table.concat(out, '|'))");

            // 下载中, 已完成 and 垃圾箱 are the downloading, finished and dustbin groups.
            Assert.Equal("下载中=" + Uuids("甲") + "|已完成=" + Uuids("乙") + "|垃圾箱=" + Uuids("丙"), seen);
        }

        [Fact]
        public void FavouritesBlockListsLocalFavouritesNewestFirstWhenSignedOut()
        {
            // Signed out, only local favourites are available to list.
            AccountManager.Instance.Signout();
            Config.NeedUploadFavorite = true;
            Comics["山海"].SetLocalFavorite(true);
            // The 20 ms pause gives the two favourites different times, so newest-first puts 山海经
            // ahead of 山海.
            System.Threading.Thread.Sleep(20);
            Comics["山海经"].SetLocalFavorite(true);

            var seen = Run("Probe:Record(ids(ComicGroupView:GetFavoriteGroupIndex()))");

            Assert.Equal(Uuids("山海经", "山海"), seen);
        }

        [Fact]
        public void ReadingHistoryBlockGroupsByDayInSectionsAndFiltersCloudOnly()
        {
            AccountManager.Instance.Signout();
            // Noon on last week's Monday. 往昔 is thirty days before that, so it lands in the
            // earliest section.
            var lastWeek = DateTimeExtension.LastWeekMonday().AddHours(12);
            // The last argument is the read time in ticks. That time decides which day section the
            // comic falls in.
            Comics["今日"].SetLocalReadProperty(0, 0, "第1话", 0, DateTime.Now.Ticks);
            Comics["昨日"].SetLocalReadProperty(0, 0, "第1话", 0, DateTime.Today.AddDays(-1).AddHours(12).Ticks);
            Comics["上周"].SetLocalReadProperty(0, 0, "第1话", 0, lastWeek.Ticks);
            Comics["往昔"].SetLocalReadProperty(0, 0, "第1话", 0, lastWeek.AddDays(-30).Ticks);

            var seen = Run("ComicGroupView:SetReadFilteType('All')\n" +
                           "local groups, names = ComicGroupView:GetReaderAllGroupIndexs()\n" +
                           "local out = {}\n" +
                           "for i, g in ipairs(groups) do table.insert(out, names[i] .. '=' .. ids(g)) end\n" +
                           "ComicGroupView:SetReadFilteType('Cloud')\n" +
                           "table.insert(out, ids(ComicGroupView:GetTodayGroupIndex()))\n" +
                           "Probe:Record(table.concat(out, '|'))").Split('|');

            // Each section's list is bracketed by -1 and -2, for example "今天=-1,<uuid>,-2". 今天 and
            // 昨天 are today and yesterday.
            Assert.Equal(new[] { "今天=-1," + Uuids("今日") + ",-2", "昨天=-1," + Uuids("昨日") + ",-2" }, seen.Take(2));
            // What else the third section holds depends on the weekday, so only its opening marker
            // is checked.
            Assert.StartsWith("本周早些时候=-1", seen[2]);
            // Splitting on '=' and ',' and skipping the section name leaves the markers and UUIDs,
            // and 上周's UUID must be among them.
            Assert.Contains(Comics["上周"].UUID.ToString(), seen[3].Split('=', ',').Skip(1));
            // 更早 holds 往昔. With the Cloud filter, the today group prints only "-2", so none of the
            // local reads count.
            Assert.Equal(new[] { "更早=-1," + Uuids("往昔") + ",-2", "-2" }, seen.Skip(4));
        }

        [Fact]
        public void GroupExpandsAndCollapses()
        {
            var seen = Run("local g = ComicGroupView:GetDownloadingGroupIndex()\n" +
                           "ComicGroupView:SetComicGroupExpand(g, true)\n" +
                           "local expanded = ComicGroupView:GetComicGroupExpand(g)\n" +
                           "ComicGroupView:SetComicGroupExpand(g, false)\n" +
                           "Probe:Record(tostring(expanded) .. ',' .. tostring(ComicGroupView:GetComicGroupExpand(g)))");

            // The second value is read after collapsing, so expand and collapse must both take
            // effect at once.
            Assert.Equal("true,false", seen);
        }

        [Fact]
        public void FavouritesFetchedFromTheCloudRaiseTheBlockDataChange()
        {
            // A ServerHost on a fresh temporary folder, stopped in the finally block together with
            // the sign-out.
            var host = new ServerHost(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName);
            try
            {
                AccountManager.Instance.Signin("groups");
                var sent = new ManualResetEvent(false);
                // Sends 云藏 as a favourite with the value 100 and waits up to 10 seconds for the
                // callback, so the data is in place before the script reloads.
                CloudClient.Instance.SendFavoriteComicIdsWithTimestampAsync(new Dictionary<int, int> { { Comics["云藏"].UUID, 100 } }, ok => sent.Set());
                Assert.True(sent.WaitOne(10000));

                // The handler records only when a Favorite block change comes with a non-empty
                // favourites list. ReSetComics reloads the comics, which raises the block changes.
                var seen = Run("ComicGroupView:OnBlockDataChanged(function(block)\n" +
                               "  local favourites = ids(ComicGroupView:GetFavoriteGroupIndex())\n" +
                               "  if block:find('Favorite') and favourites ~= '' then Probe:Record(block .. '=' .. favourites) end\n" +
                               "end)\n" +
                               "ComicGroupView:ReSetComics(false, function() end)");

                // The block may be reported as Favorite or FavoriteList, and its list must be 云藏
                // alone.
                Assert.Matches("^Favorite(List)?=" + Uuids("云藏") + "$", seen);
            }
            finally
            {
                // The script's handler outlives its run (its controller stays signed up for sign-ins).
                typeof(ComicGroupController).GetField("_onBlockDataChanged", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(SystemData.ComicManager.ComicGroupController, null);
                AccountManager.Instance.Signout();
                host.Stop();
            }
        }

        [Fact]
        public void SearchFindsNamesInTheBlockAndBlankTextGivesTheWholeBlock()
        {
            // The blank search runs inside the first search's callback, so both results exist when
            // Record runs. The blank key " " returns the whole All block, which #all counts.
            var seen = Run("ComicGroupView:Search('All', '山海', function(found)\n" +
                           "  ComicGroupView:Search('All', ' ', function(all) Probe:Record(table.concat(found, ',') .. '|' .. #all) end)\n" +
                           "end)");

            // 山海 and 山海经 both contain the key. The blank search must return as many entries as all
            // comics of the selected sites.
            Assert.Equal(Uuids("山海", "山海经") + "|" + SiteManager.Instance.GetSelectSiteComics().Count(), seen);
        }

        [Fact]
        public void AutoCompleteGivesTheKeyThenFavouriteNamesStartingWithIt()
        {
            Comics["山海"].SetLocalFavorite(true);
            Comics["山海经"].SetLocalFavorite(true);

            // The key comes first, followed by the favourite names starting with it. 山 matches
            // both 山海 and 山海经.
            var seen = Run("ComicGroupView:SetCurrentBlockType('Favorite')\n" +
                           "ComicGroupView:AutoComplete('Favorite', '山', function(words) Probe:Record(table.concat(words, ',')) end)");

            Assert.Equal("山,山海,山海经", seen);
        }
    }
}
