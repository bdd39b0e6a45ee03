using System;
using System.ServiceModel;
using System.Threading;
using IxbeVo.Api.WCF;
using IxbeVo.Channel;
using ComicReader.Core.Captor;
using ComicReader.Core.Data;
using ComicReader.Core.Interface;

namespace ComicReader.Core
{
    /// <summary>
    /// The reader's run: the comic it shows, the engine, its channel to the main program, and the
    /// reader channel it serves while the engine runs.
    /// </summary>
    public static class HostApplication
    {
        public static DownChannelClient Channel = new DownChannelClient();

        /// <summary>
        /// The address the reader channel is served on.
        /// </summary>
        public static string ReaderUrl = "net.pipe://localhost/ixbevo.channel.reader";

        public static IUIEngine Engine { get; private set; }

        public static ComicData ComicData { get; private set; }

        public static void Run(IUIEngine engine, int comicIndex, int sectionId, string comicName)
        {
            Engine = engine;
            ComicData = new ComicData(comicIndex, sectionId, comicName);
            using (var host = new ServiceHost(typeof(ComicReaderChannel), new Uri(ReaderUrl)))
            {
                host.AddServiceEndpoint(typeof(IReaderChannel), IxbeVo.Communication.WCFBinding.Create(), "");
                host.Open();
                engine.Run();
            }
        }

        /// <summary>
        /// Queries the main program on the thread pool, one query at a time: Mono's pipes serve one
        /// connection at a time and reset the others.
        /// </summary>
        public static void Send(Action<IDownChannel> action)
        {
            ThreadPool.QueueUserWorkItem(o =>
            {
                lock (Channel)
                {
                    Channel.Query(action);
                }
            });
        }

        public static void Invoke(Action action)
        {
            Engine.Invoke(action);
        }

        /// <summary>
        /// Fetches the comic on the thread pool; the callback runs once it is there.
        /// </summary>
        public static void LoadData(Action callback)
        {
            ThreadPool.QueueUserWorkItem(o =>
            {
                if (ComicData.Load(ComicData.Index, ComicData.SectionId))
                    callback();
            });
        }

        public static void Quit()
        {
            System.Windows.Forms.Application.Exit();
        }

        public static void DockReader(IntPtr handle)
        {
            Send(c => c.DockReader(handle));
        }

        public static void GotoDownloader()
        {
            Send(c => c.Show());
        }
    }
}
