/*
 * Lets Lua subscribe to the stages of SystemData's loading (start, per-step messages and finish)
 * and trigger SystemData.Init, all through a singleton Lua class.
 */
using System;
using IxbeVo.UI.Core.Bolt;
using System.Linq.Expressions;
using WelreZa.Plugin;
using WelreZa.UI.Controller;

namespace WelreZa.UI
{
    [LuaClass(CreatePolicy.Singleton)]
    sealed class LuaSystemData : LuaBaseClass<WelreZa.Lua.SystemData, LuaSystemData>
    {
        [LuaClassMethod]
        private static int StartLoading(IntPtr L)
        {
            // Non-function arguments are ignored. Each valid call adds one more handler, so
            // repeated registration repeats callbacks.
            if (!L.IsLuaFunction(2)) return 0;
            SystemData.StartLoadingEvent += L.ToAction(() =>
                {
                    L.Call(0, 0);
                });
            return 0;
        }

        [LuaClassMethod]
        private static int Loading(IntPtr L)
        {
            if (!L.IsLuaFunction(2)) return 0;
            // Each loading message is pushed as the Lua function's single argument.
            SystemData.LoadingEvent += L.ToAction((string info) =>
            {
                L.PushString(info);
                L.Call(1, 0);
            });
            return 0;
        }

        [LuaClassMethod]
        private static int FinishLoading(IntPtr L)
        {
            if (!L.IsLuaFunction(2)) return 0;
            SystemData.FinishLoadingEvent += L.ToAction(() =>
            {
                L.Call(0, 0);
            });
            return 0;
        }

        [LuaClassMethod]
        private static int Init(IntPtr L)
        {
            SystemData.Init();
            return 0;
        }
    }
}
