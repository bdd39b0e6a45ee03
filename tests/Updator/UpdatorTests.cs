using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Thrift.Server;
using Thrift.Transport;
using WelreZa.Updator.New;
using Xunit;

namespace WelreZa.Tests.Updator
{
    using IxbeVo.Api.Thrift.Updator;

    public class UpdatorTests
    {
        class UpdateServer : UpdateService.Iface
        {
            public string Asked;

            public FileUpdateResult IsUpdatorLatest(string version)
            {
                return new FileUpdateResult { HasNewVersion = false };
            }

            public FileUpdateResult IsMainLatest(string version, string dotNetVersion)
            {
                Asked = version + " " + dotNetVersion;
                var item = new FileUpdateResultItem { FileName = "a.dll", SavePath = "", Url = "http://127.0.0.1/a.dll" };
                return new FileUpdateResult { HasNewVersion = true, Version = "2.0", Items = new List<FileUpdateResultItem> { item } };
            }

            public List<SitePackInfoResult> GetSitePackUpdateInfos(List<SiteHash> sitePackHashes, string version, string dotNETVersion)
            {
                return sitePackHashes.ConvertAll(h => new SitePackInfoResult { Name = h.Name, FileName = h.Name + ".cdp" });
            }

            public List<SitePackInfoResult> GetNewSitePackInfos(List<SiteHash> sitePackHashes, string version, string dotNETVersion)
            {
                return new List<SitePackInfoResult>();
            }
        }

        [Fact]
        public void UpdateClientAsksTheUpdateServer()
        {
            var iface = new UpdateServer();
            var socket = new TServerSocket(0);
            var server = new TThreadedServer(new UpdateService.Processor(iface), socket);
            new Thread(server.Serve) { IsBackground = true }.Start();
            try
            {
                string temp = Path.GetTempPath();
                var client = new UpdateClient(new LocalInfo(new ApplicationInfo("app.exe", temp, temp, 1, "1.0", "4.0"),
                    new UpdatorInfo(2, "1.0"), new ServerInfo("127.0.0.1", socket.Port)));
                Action<string> fail = e => throw new Exception(e);

                Assert.True(client.QueryApplicationUpdator(fail));
                Assert.Equal("1.0 4.0", iface.Asked);
                Assert.Equal("2.0", client.ApplicationUpdateGroup.NewVersion);
                Assert.Equal("a.dll", client.ApplicationUpdateGroup.Items[0].UpdateItemInfo.FileName);
                Assert.False(client.QueryUpdatorUpdator(fail));
                Assert.True(client.QuerySitePackUpdate(new List<SiteHash> { new SiteHash { Name = "dm5", LocalHash = "h" } }, fail));
                Assert.Equal("dm5.cdp", client.SitePackUpdateGroup.Items[0].FileName);
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void GasketSwapsTheFilesItIsGiven()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string save = Path.Combine(dir, "a.new"), install = Path.Combine(dir, "a.dll");
            File.WriteAllText(save, "new");
            File.WriteAllText(install, "old");
            var updator = Process.Start("sleep", "60");
            string arg = string.Join("|", "app.exe", "1", updator.Id, "privatia.welreza", "sleep", save, install);

            var gasket = Process.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UpdatorGasket.exe"),
                Convert.ToBase64String(Encoding.Default.GetBytes(arg)));

            Assert.True(gasket.WaitForExit(60000));
            Assert.True(updator.HasExited);
            Assert.Equal("new", File.ReadAllText(install));
            Assert.False(File.Exists(save));
            Directory.Delete(dir, true);
        }
    }
}
