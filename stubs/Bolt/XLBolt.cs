// Stand-in for the Bolt host engine (XLBolt): no renderer, no skins. Run creates the Lua state,
// lets the program register its Lua classes, runs <path>/<name>.lua in place of the skin if that
// file is there, then runs the WinForms message loop on a hidden host form.
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using IxbeVo.UI.Core.Bolt;

namespace IxbeVo.UI.Core.XLBolt
{
    public sealed class XLBolt
    {
        private static readonly XLBolt _instance = new XLBolt();

        public static XLBolt Instance()
        {
            return _instance;
        }

        /// <summary>The engine's lua_State; LuaBaseClass.Register binds the Lua classes into it.</summary>
        public IntPtr LuaState { get; private set; }

        public HostForm HostForm { get; private set; }

        public int ManagerdThreadID { get; private set; }

        /// <param name="option">engine option; the stand-in has no use for it</param>
        public void Run(string path, string name, Action register, bool option)
        {
            ManagerdThreadID = Thread.CurrentThread.ManagedThreadId;
            HostForm = new HostForm();
            var handle = HostForm.Handle;
            var L = XLLuaRuntime.luaL_newstate();
            XLLuaRuntime.luaL_openlibs(L);
            LuaState = L;
            register();
            var script = Path.Combine(path, name + ".lua");
            if (File.Exists(script) && (XLLuaRuntime.luaL_loadfile(L, script) != 0 || XLLuaRuntime.lua_pcall(L, 0, 0, 0) != 0))
            {
                Console.Error.WriteLine("Lua: " + XLLuaRuntime.lua_tostring(L, -1));
                XLLuaRuntime.lua_settop(L, 0);
            }
            Application.Run();
            HostForm.Dispose();
        }

        /// <summary>Runs the action on the engine's thread and waits for it.</summary>
        public void Invoke(Action action)
        {
            if (HostForm == null || !HostForm.IsHandleCreated || Thread.CurrentThread.ManagedThreadId == ManagerdThreadID)
            {
                action();
            }
            else
            {
                HostForm.Invoke(action);
            }
        }
    }

    /// <summary>The engine's hidden window. System-wide hotkeys are not available to the stand-in.</summary>
    public class HostForm : Form
    {
        public event Action MinimizeHotKeyDown;

        public HostForm()
        {
            ShowInTaskbar = false;
        }

        public void RegisterHotKeyWnd(IntPtr hWnd)
        {
        }

        public void SetMinimizeHotKey(string keyFlag, string keyCode)
        {
        }

        public void SetMinimizeHotKey(string keysName, int keyFlag)
        {
        }

        public void SetMinimizeHotKey(SystemHotKey.KeyFlags keyFlag, Keys key)
        {
        }
    }

    public static class SystemHotKey
    {
        public enum KeyFlags
        {
            Alt = 1,
            Control = 2,
            Shift = 4,
            Win = 8
        }

        public static readonly string[] KeyFlagOptions = Enum.GetNames(typeof(KeyFlags));
    }
}
