using System;
using System.Collections.Generic;
using System.Reflection;

namespace IxbeVo.UI.Core.Bolt
{
    public enum CreatePolicy
    {
        Singleton,
        SingleThread,
        ShareRoot,
        Prototype,
        CreateFirst
    }

    /// <summary>
    /// Every policy gives one global table: the class's methods are static.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class LuaClassAttribute : Attribute
    {
        public LuaClassAttribute(CreatePolicy policy)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class LuaClassMethodAttribute : Attribute
    {
    }

    public abstract class LuaBaseClass<TMarker, TLua>
    {
        // The functions handed to Lua stay referenced here, so the collector keeps their thunks.
        private static readonly List<XLLuaRuntime.lua_CFunction> _functions = new List<XLLuaRuntime.lua_CFunction>();

        /// <summary>
        /// Makes the global table named after TMarker, holding TLua's [LuaClassMethod] methods
        /// (static int M(IntPtr L)); scripts call Marker:M(...), so slot 1 is self.
        /// </summary>
        public static void Register()
        {
            var L = XLBolt.XLBolt.Instance().LuaState;
            XLLuaRuntime.lua_newtable(L);
            foreach (var method in typeof(TLua).GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!method.IsDefined(typeof(LuaClassMethodAttribute), false)) continue;
                var call = (Func<IntPtr, int>)Delegate.CreateDelegate(typeof(Func<IntPtr, int>), method);
                var name = typeof(TMarker).Name + ":" + method.Name;
                XLLuaRuntime.lua_CFunction function = l =>
                {
                    // An exception must not unwind through Lua's C frames.
                    try
                    {
                        return call(l);
                    }
                    catch (Exception e)
                    {
                        LuaExtension.Report(name + ": " + e);
                        return 0;
                    }
                };
                _functions.Add(function);
                XLLuaRuntime.lua_pushcclosure(L, function, 0);
                XLLuaRuntime.lua_setfield(L, -2, method.Name);
            }
            XLLuaRuntime.lua_setfield(L, XLLuaRuntime.LUA_GLOBALSINDEX, typeof(TMarker).Name);
        }
    }
}
