/*
 * Exposes host-application operations to Lua as methods of a singleton LuaHostApplication bound to
 * the Application marker class. Each method receives the Lua state, reads any callback argument,
 * and returns how many values it pushed back to Lua. Some methods call into HostApplication
 * directly. Most wrap a Lua function as a .NET delegate and store it in a HostApplication slot, an
 * event or a message-box setter, so later UI actions call back into Lua through the same state.
 */
using System;
using IxbeVo.UI.Core.Bolt;
using WelreZa.Configuration;
using WelreZa.UI;

namespace WelreZa.Lua
{
    /// <summary>
    /// An empty marker type that LuaBaseClass pairs with LuaHostApplication; it carries no state.
    /// </summary>
    public sealed class Application
    {
    }

    [LuaClass(CreatePolicy.Singleton)]
    sealed class LuaHostApplication : LuaBaseClass<Application, LuaHostApplication>
    {
        [LuaClassMethod]
        private static int GetVersion(IntPtr L)
        {
            string ver = String.Format("{0}.{1}.{2}", Config.Version.Major, Config.Version.Minor, Config.Version.Build);
            L.PushString(ver);
            // One result, the version string, is left for Lua.
            return 1;
        }

        [LuaClassMethod]
        private static int CloseMainWnd(IntPtr L)
        {
            L.PushBool(UI.HostApplication.CheckCloseMainWnd());
            return 1;
        }

        [LuaClassMethod]
        private static int Min(IntPtr L)
        {
            UI.HostApplication.Min();
            return 0;
        }

        [LuaClassMethod]
        private static int Setup(IntPtr L)
        {
            UI.HostApplication.SafeDownloadUpdate();
            return 0;
        }

        [LuaClassMethod]
        private static int QueueWorkItem(IntPtr L)
        {
            var action = L.ToAction(() =>
                {
                    L.Call(0, 0);
                });
            // The Lua function is not called here. The pool thread only hands it to
            // HostApplication.Invoke, so Lua runs through the host's invoke path rather than on
            // the pool thread.
            System.Threading.ThreadPool.QueueUserWorkItem(o =>
                {
                    UI.HostApplication.Invoke(() => action());
                });
            return 0;
        }

        [LuaClassMethod]
        private static int ToggleMainWndVisible(IntPtr L)
        {
            // The callback must sit at stack index 2; anything else returns without touching the
            // current handler.
            if (!L.IsLuaFunction(2)) return 0;
            // Assignment replaces any earlier handler, so only the latest Lua function stays
            // bound.
            UI.HostApplication.ToggleMainWndVisible = L.ToAction(() =>
            {
                L.Call(0, 0);
            });
            return 0;

        }

        [LuaClassMethod]
        private static int ShowMainWnd(IntPtr L)
        {
            if (!L.IsLuaFunction(2)) return 0;
            UI.HostApplication.ShowMainWnd = L.ToAction(() =>
            {
                L.Call(0, 0);
            });
            return 0;
        }


        [LuaClassMethod]
        private static int HideMainWnd(IntPtr L)
        {
            if (!L.IsLuaFunction(2)) return 0;
            UI.HostApplication.HideMainWnd = L.ToAction(() =>
            {
                L.Call(0, 0);
            });
            return 0;
        }

        [LuaClassMethod]
        private static int ShowSetting(IntPtr L)
        {
            if (!L.IsLuaFunction(2)) return 0;
            UI.HostApplication.ShowSetting = L.ToAction(() =>
            {
                L.Call(0, 0);
            });
            return 0;
        }


        [LuaClassMethod]
        private static int InitHotKey(IntPtr L) 
        {
            // Unlike the setters, no IsLuaFunction check guards this conversion.
            var action = L.ToAction(() =>
            {
                L.Call(0, 0);
            });
            var boltEngine = UI.HostApplication.Engine as WelreZa.UI.New.BoltUIEngine;
            // With any other engine type nothing is registered and the hot key stays unset.
            if (boltEngine != null)
            {
                // The handler is attached before the window is registered and the key is set from
                // Config, so it is in place before a keypress can arrive.
                boltEngine.XLBolt.HostForm.MinimizeHotKeyDown += action;

                boltEngine.XLBolt.HostForm.RegisterHotKeyWnd(boltEngine.XLBolt.HostForm.Handle);

                boltEngine.XLBolt.HostForm.SetMinimizeHotKey(Config.MinimizeHotKeyFlag, Config.MinimizeHotKeyCode);

            }

            return 0;
        
        }


        [LuaClassMethod]
        private static int BeginAsyncTask(IntPtr L)
        {
            if (!L.IsLuaFunction(2)) return 0;
            // += adds a handler on each call, so registering the same function twice makes it run
            // twice per event.
            UI.HostApplication.BeginAsyncTaskEvent += L.ToAction(() =>
            {
                L.Call(0, 0);
            });
            return 0;

        }

        [LuaClassMethod]
        private static int EndAsyncTask(IntPtr L)
        {
            if (!L.IsLuaFunction(2)) return 0;
            UI.HostApplication.EndAsyncTaskEvent += L.ToAction(() =>
            {
                L.Call(0, 0);
            });
            return 0;

        }

        [LuaClassMethod]
        private static int OnShowMessageBox(IntPtr L)
        {
            var onShowMessageBox = L.ToShowMessageBox();
            BoltMessageBox.SetMessageBox(onShowMessageBox);
            return 0;
        }
        [LuaClassMethod]
        private static int OnShowMessageBox2(IntPtr L)
        {
            var onShowMessageBox = L.ToShowMessageBox2();
            BoltMessageBox.SetMessageBox2(onShowMessageBox);
            return 0;
        }

        [LuaClassMethod]
        private static int OnShowGetValidComicsFolderDialog(IntPtr L)
        {
            // Pushes the default folder, calls with one argument and one result, and reads the
            // returned string from the top of the stack.
            var func = L.ToFunc<string, string>((defaultFolder) =>
                {
                    L.PushString(defaultFolder);
                    L.Call(1, 1);
                    return L.GetString(-1);
                });

            GetValidComicsFolderDialog.OnShow(func);
            return 0;
        }

        [LuaClassMethod]
        private static int OnShowUpdateDialog(IntPtr L)
        {
            var showUpdateDialog = L.ToShowUpdateDialog();
            BoltMessageBox.SetUpdateDialog(showUpdateDialog);
            return 0;
        }

        [LuaClassMethod]
        private static int OnShowTip(IntPtr L)
        {
            var showTip = L.ToAction<string>((info) =>
                {
                    L.PushString(info);
                    L.Call(1, 0);
                });
            BoltMessageBox.SetTipbar(showTip);
            return 0;
        }


        [LuaClassMethod]
        private static int OnSetReader(IntPtr L)
        {
            // The reader handle is passed to Lua as the single argument.
            var onSetReader = L.ToAction<IntPtr>((reader) =>
                {
                    L.PushHandle(reader);
                    L.Call(1, 0);
                });
            UI.HostApplication.OnSetReader = onSetReader;
            return 0;
        }
    }
}
