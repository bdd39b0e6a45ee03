// Stands in for SafeUpdate.exe, the product's separate update program (not in the source), which
// WelreZa.exe starts through SafeUpdator as: <step> <Base64 version> <Base64 .NET version> <Base64 program path>
// (UTF-8). Step 1 asks the update service (appSettings ServiceHost "host:port", through the updator's
// client of 011) for a version newer than the given one, downloads its files and writes them with the
// service's answer to <program folder>\temp\ixbevo.update.pack; nothing when there is none. Step 2 (the
// program's next start finds the pack) puts the pack's files into the program's folder (011's install),
// deletes the pack and starts the program again.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Threading;
using WelreZa.Updator.New;

namespace WelreZa.SafeUpdate
{
    static class Program
    {
        /// <summary>
        /// The lock WelreZa.exe holds while it runs (012 Program.LockInstance).
        /// </summary>
        const string InstanceLock = "5c7b67db-ca73-4d74-9ded-66c354e2b1cf";

        static void Main(string[] args)
        {
            string program = Decode(args[3]), root = Path.GetDirectoryName(program);
            string temp = Directory.CreateDirectory(Path.Combine(root, "temp")).FullName, pack = Path.Combine(temp, "ixbevo.update.pack");
            // Sets the folders the update's file items download to and install in.
            var app = new ApplicationInfo(program, temp, root, 0, Decode(args[1]), Decode(args[2]));
            if (args[0] == "1")
                Download(app, pack);
            else
                Install(pack, program);
        }

        static void Download(ApplicationInfo app, string pack)
        {
            string[] server = ConfigurationManager.AppSettings["ServiceHost"].Split(':');
            var client = new UpdateClient(new LocalInfo(app, new UpdatorInfo(Process.GetCurrentProcess().Id, app.Version), new ServerInfo(server[0], int.Parse(server[1]))));
            if (!client.QueryApplicationUpdator(Console.WriteLine))
                return;
            var group = client.ApplicationUpdateGroup;
            bool downloaded = true;
            group.DownloadItems(null, e => { DEBUG.PrintException(e); downloaded = false; });
            if (!downloaded)
                return;
            var update = new UpdatePack { Sign = UpdatePack.PackSign, Result = group.Result, Files = new List<byte[]>() };
            foreach (var item in group.Items)
            {
                update.Files.Add(File.ReadAllBytes(item.UpdateItemInfo.SavePath));
                File.Delete(item.UpdateItemInfo.SavePath);
            }
            using (var stream = File.Create(pack))
                new BinaryFormatter().Serialize(stream, update);
        }

        static void Install(string pack, string program)
        {
            WaitForExit();
            UpdatePack update;
            using (var stream = File.OpenRead(pack))
                update = (UpdatePack)new BinaryFormatter { Binder = new UpdatePackBinder() }.Deserialize(stream);
            var group = new ApplicationUpdateGroup(update.Result, 0, program);
            var items = group.Items;
            for (int i = 0; i < items.Count; i++)
            {
                File.WriteAllBytes(items[i].UpdateItemInfo.SavePath, update.Files[i]);
                Directory.CreateDirectory(Path.GetDirectoryName(items[i].UpdateItemInfo.InstallPath));
            }
            // A failed install is rolled back; the pack goes either way, or every start would come back here.
            group.InstallItems(null, DEBUG.PrintException);
            File.Delete(pack);
            Process.Start(program);
        }

        /// <summary>
        /// The program ends right after starting step 2; a start before it has ended would find it running.
        /// </summary>
        static void WaitForExit()
        {
            using (var file = new FileStream(Path.Combine(Path.GetTempPath(), InstanceLock), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite))
            {
                for (bool free = false; !free; )
                {
                    try
                    {
                        file.Lock(0, 1);
                        file.Unlock(0, 1);
                        free = true;
                    }
                    catch (IOException)
                    {
                        Thread.Sleep(100);
                    }
                }
            }
        }

        static string Decode(string base64)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(base64));
        }

        /// <summary>
        /// Reads the pack back with only the types it is made of (as WelreZa.exe's SafeUpdator checks it).
        /// </summary>
        sealed class UpdatePackBinder : SerializationBinder
        {
            static readonly Type[] PackTypes = { typeof(UpdatePack), typeof(List<byte[]>), typeof(IxbeVo.Api.Thrift.Updator.FileUpdateResult), typeof(IxbeVo.Api.Thrift.Updator.FileUpdateResult.Isset),
                typeof(List<IxbeVo.Api.Thrift.Updator.FileUpdateResultItem>), typeof(IxbeVo.Api.Thrift.Updator.FileUpdateResultItem), typeof(IxbeVo.Api.Thrift.Updator.FileUpdateResultItem.Isset) };

            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = PackTypes.FirstOrDefault(packType => packType.FullName == typeName);
                if (type == null) throw new SerializationException(typeName);
                return type;
            }
        }
    }
}
