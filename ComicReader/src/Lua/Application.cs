/*
 * Exposes host-application operations to Lua scripts as static LuaClassMethod functions on
 * LuaHostApplication; the empty Application class only serves as its type parameter. Arguments are
 * read from the Lua stack starting at index 2, and each Lua-visible function returns how many
 * values it pushed. Most work is delegated to the shared HostApplication. Hot-key setup only runs
 * when HostApplication.Engine is a BoltUIEngine, whose XLBolt host form owns the hot key.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using ComicReader.Core;
using ComicReader.UI;
using ComicReader.UI.Properties;
using IxbeVo.UI.Core.XLBolt;
using IxbeVo.UI.Core.Bolt;
using lua = IxbeVo.UI.Core.Bolt.LuaExtension;

namespace ComicReader.Lua
{
    #region class Application

    public sealed class Application
    {
    }

    #endregion class Application

    [LuaClass(CreatePolicy.SingleThread)]
    public class LuaHostApplication : LuaBaseClass<Application, LuaHostApplication>
    {
        #region Log

        [LuaClassMethod]
        static int Debug(IntPtr L)
        {
            return 0;
        }

        #endregion Log

        [LuaClassMethod]
        private static int OnLoadError(IntPtr L)
        {
            // Wraps the Lua callback as an action that calls it with no arguments and no results.
            // The load-error hook runs it through HostApplication.Invoke rather than calling it
            // directly.
            var callback = lua.ToAction(L, () => lua.Call(L, 0, 0));

            HostApplication.ComicData.OnLoadError(() => HostApplication.Invoke(callback));

            return 0;
        }

        [Conditional("DEBUG")]
        private static void Dump(IntPtr L)
        {
            var stack = lua.GetString(L, 2);
        }

        [LuaClassMethod]
        private static int Quit(IntPtr L)
        {
            HostApplication.Quit();
            return 0;
        }

        #region SystemHotKey

        [LuaClassMethod]
        private static int GetHotKeyModifyEnums(IntPtr L)
        {
            // Pushes the hot-key modifier options as a single Lua list, so the function has
            // exactly one result.
            lua.PushList(L, SystemHotKey.KeyFlagOptions);

            return 1;
        }

        [LuaClassMethod]
        private static int SetMinimizeHotKey(IntPtr L)
        {
            // When the engine is not a BoltUIEngine the call does nothing. Otherwise the key name
            // is read as a string from slot 2 and the modifier flag as an integer from slot 3.
            var engine = HostApplication.Engine as BoltUIEngine;

            if (engine != null)
            {
                var keysName = lua.GetString(L, 2);
                var keyFlag = lua.GetInt32(L, 3);

                engine.XLBolt.HostForm.SetMinimizeHotKey(keysName, keyFlag);
            }

            return 0;
        }
        #endregion SystemHotKey

        [LuaClassMethod]
        private static int LoadData(IntPtr L)
        {
            var callback = lua.ToAction(L, () => lua.Call(L, 0, 0));

            // callback goes to HostApplication.LoadData, and minimizeCallback is attached to the
            // host form's MinimizeHotKeyDown. Each call to LoadData therefore adds one more
            // minimize handler.
            var minimizeCallback = lua.ToAction(L, () => lua.Call(L, 0, 0));

            var engine = HostApplication.Engine as BoltUIEngine;

            if (engine != null)
            {
                engine.XLBolt.HostForm.MinimizeHotKeyDown += minimizeCallback;

                // The form's window handle is registered for hot-key messages first, and only then
                // is the default Alt+C minimize hot key set on it.
                engine.XLBolt.HostForm.RegisterHotKeyWnd(engine.XLBolt.HostForm.Handle);

                engine.XLBolt.HostForm.SetMinimizeHotKey(SystemHotKey.KeyFlags.Alt, Keys.C);
            }

            HostApplication.LoadData(callback);

            return 0;
        }

        [LuaClassMethod]
        private static int DockReader(IntPtr L)
        {
            var handle = lua.GetHandle(L, 2);

            HostApplication.DockReader(handle);

            return 0;
        }

        [LuaClassMethod]
        private static int GotoDownloader(IntPtr L)
        {
            HostApplication.GotoDownloader();

            return 0;
        }

        [LuaClassMethod]
        private static int GetScreenSize(IntPtr L)
        {
            // The width is pushed before the height, so Lua receives the primary screen size as
            // two results in that order.
            lua.PushInt32(L, Screen.PrimaryScreen.Bounds.Width);

            lua.PushInt32(L, Screen.PrimaryScreen.Bounds.Height);

            return 2;
        }

        [LuaClassMethod]
        private static int StretchBitmap(IntPtr L)
        {
            var bitmap = lua.GetBitmap(L, 2);
            var width = lua.GetInt32(L, 3);
            var height = lua.GetInt32(L, 4);

            var newBitmap = XLGraphics.XL_StretchBitmap(bitmap, width, height);

            lua.PushBitmap(L, newBitmap);

            // Only the stretched copy is released here, after it has been pushed. The source
            // bitmap read from slot 2 is not released by this function.
            XLGraphics.XL_ReleaseBitmap(newBitmap);

            return 1;
        }

    }
}
