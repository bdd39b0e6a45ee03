// Stand-in for the Bolt host engine's Lua runtime: the Lua 5.1 C API of Debian's liblua5.1-0
// ("lua5.1", mapped to liblua5.1.so.0 under Mono by IxbeVo.UI.Core.XLBolt.dll.config).
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace IxbeVo.UI.Core.Bolt
{
    public static class XLLuaRuntime
    {
        const string Lua = "lua5.1";

        public const int LUA_REGISTRYINDEX = -10000;
        public const int LUA_GLOBALSINDEX = -10002;
        public const int LUA_TTABLE = 5;
        public const int LUA_TFUNCTION = 6;

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int lua_CFunction(IntPtr L);

        [DllImport(Lua, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr luaL_newstate();

        [DllImport(Lua, CallingConvention = CallingConvention.Cdecl)]
        public static extern void luaL_openlibs(IntPtr L);

        [DllImport(Lua, CallingConvention = CallingConvention.Cdecl)]
        public static extern int luaL_loadfile(IntPtr L, string fileName);

        [DllImport(Lua, CallingConvention = CallingConvention.Cdecl)]
        public static extern int luaL_ref(IntPtr L, int t);

        [DllImport(Lua, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lua_pcall(IntPtr L, int nargs, int nresults, int errfunc);

        [DllImport(Lua, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lua_gettop(IntPtr L);

        [DllImport(Lua, CallingConvention = CallingConvention.Cdecl)]
        public static extern void lua_settop(IntPtr L, int idx);

        [DllImport(Lua, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lua_type(IntPtr L, int idx);

        [DllImport(Lua, CallingConvention = CallingConvention.Cdecl)]
        public static extern double lua_tonumber(IntPtr L, int idx);

        [DllImport(Lua, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lua_toboolean(IntPtr L, int idx);

        [DllImport(Lua, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr lua_tolstring(IntPtr L, int idx, out UIntPtr len);

        [DllImport(Lua, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr lua_touserdata(IntPtr L, int idx);

        [DllImport(Lua, CallingConvention = CallingConvention.Cdecl)]
        public static extern UIntPtr lua_objlen(IntPtr L, int idx);

        [DllImport(Lua, CallingConvention = CallingConvention.Cdecl)]
        public static extern void lua_pushnil(IntPtr L);

        [DllImport(Lua, CallingConvention = CallingConvention.Cdecl)]
        public static extern void lua_pushnumber(IntPtr L, double n);

        [DllImport(Lua, CallingConvention = CallingConvention.Cdecl)]
        public static extern void lua_pushboolean(IntPtr L, int b);

        [DllImport(Lua, CallingConvention = CallingConvention.Cdecl)]
        public static extern void lua_pushlstring(IntPtr L, byte[] s, UIntPtr len);

        [DllImport(Lua, CallingConvention = CallingConvention.Cdecl)]
        public static extern void lua_pushlightuserdata(IntPtr L, IntPtr p);

        [DllImport(Lua, CallingConvention = CallingConvention.Cdecl)]
        public static extern void lua_pushcclosure(IntPtr L, lua_CFunction fn, int n);

        [DllImport(Lua, CallingConvention = CallingConvention.Cdecl)]
        public static extern void lua_createtable(IntPtr L, int narr, int nrec);

        [DllImport(Lua, CallingConvention = CallingConvention.Cdecl)]
        public static extern void lua_setfield(IntPtr L, int idx, string k);

        [DllImport(Lua, CallingConvention = CallingConvention.Cdecl)]
        public static extern void lua_rawset(IntPtr L, int idx);

        [DllImport(Lua, CallingConvention = CallingConvention.Cdecl)]
        public static extern void lua_rawgeti(IntPtr L, int idx, int n);

        [DllImport(Lua, CallingConvention = CallingConvention.Cdecl)]
        public static extern void lua_rawseti(IntPtr L, int idx, int n);

        // lua.h macros
        public static void lua_newtable(IntPtr L)
        {
            lua_createtable(L, 0, 0);
        }

        public static string lua_tostring(IntPtr L, int idx)
        {
            UIntPtr len;
            var s = lua_tolstring(L, idx, out len);
            if (s == IntPtr.Zero) return null;
            var bytes = new byte[(int)len];
            Marshal.Copy(s, bytes, 0, bytes.Length);
            return Encoding.UTF8.GetString(bytes);
        }
    }
}
