/*
 * StartupInfo keeps startup values in static fields, with ComicIndex starting at -1. BoltUIEngine
 * implements IUIEngine on top of the XLBolt singleton. Run starts Bolt from the application's
 * startup directory with "ReaderView" and registers the four Lua classes inside its setup
 * callback. Invoke hands actions to Bolt.
 */
using System;
using System.Threading;
using WelreZa.Utilities;
using ComicReader.Core;
using ComicReader.Core.Data;
using ComicReader.Core.Interface;
using ComicReader.Core.Keys;
using ComicReader.Lua;
using ComicReader.UI.Properties;
using IxbeVo.UI.Core.XLBolt;
using IxbeVo.UI.Core.Bolt;
using System.Windows.Forms;

namespace ComicReader.UI
{
    public static class StartupInfo
    {
        public static string ComicName;
        public static int ComicIndex = -1;
        public static int SectionId;
        public static string ConfigPath;
    }

    class BoltUIEngine : IUIEngine
    {
        private readonly XLBolt _bolt;
        public BoltUIEngine()
        {
            _bolt = XLBolt.Instance();
        }

        public void Run()
        {
            var assemblyPath = System.Windows.Forms.Application.StartupPath;

            _bolt.Run(assemblyPath, "ReaderView", () =>
                {
                    // These registrations run inside the setup callback passed to Run, and none of
                    // them is made before Bolt starts.
                    LuaBaseClass<Lua.Application, LuaHostApplication>.Register();
                    LuaBaseClass<ComicDataProvider, LuaComicDataProvider>.Register();
                    LuaBaseClass<EpisodeDataProvider, LuaEpisodeDataProvider>.Register();
                    LuaBaseClass<ComicPropertyDataProvider, LuaComicPropertyDataProvider>.Register();
                }, true);
        }

        public void Invoke(System.Action action)
        {
            _bolt.Invoke(action);
        }

        public bool InvokeRequired
        {
            get
            {
                // The current thread needs marshalling whenever its managed thread ID differs from
                // the one Bolt reports.
                return Thread.CurrentThread.ManagedThreadId != _bolt.ManagerdThreadID;
            }
        }

        public XLBolt XLBolt
        {
            get { return _bolt; }
        }
    }
}
