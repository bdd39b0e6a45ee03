/*
 * Moves values between .NET and a Lua stack for the Lua-bound methods. Push methods put .NET
 * values on the stack, turning collections into tables through PushValue and PushArray. Get
 * methods read slots back, first fixing relative indexes with Absolute so their own pushes do not
 * shift them. The Call region turns the Lua function on top of the stack into .NET delegates:
 * TakeFunction stores it in the registry, and each later call pushes it again through XLBolt's
 * Invoke and restores the stack height. Lua errors go to standard error through Report and are not
 * thrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

namespace IxbeVo.UI.Core.Bolt
{
    /// <summary>
    /// The calls on a lua_State. In a [LuaClassMethod] the arguments start at slot 2 (slot 1 is self)
    /// and the method returns how many values it pushed.
    /// </summary>
    public static class LuaExtension
    {
        internal static void Report(string message)
        {
            Console.Error.WriteLine("Lua: " + message);
        }

        #region Push

        public static void PushInt32(this IntPtr L, int value)
        {
            XLLuaRuntime.lua_pushnumber(L, value);
        }

        public static void PushDouble(this IntPtr L, double value)
        {
            XLLuaRuntime.lua_pushnumber(L, value);
        }

        public static void PushBool(this IntPtr L, bool value)
        {
            XLLuaRuntime.lua_pushboolean(L, value ? 1 : 0);
        }

        public static void PushString(this IntPtr L, string value)
        {
            // The string goes out as UTF-8 bytes with an explicit length, so a NUL character
            // inside it does not cut it short; null is pushed as an empty string, while
            // PushStringOrNull pushes nil.
            var bytes = Encoding.UTF8.GetBytes(value ?? "");
            XLLuaRuntime.lua_pushlstring(L, bytes, (UIntPtr)bytes.Length);
        }

        public static void PushStringOrNull(this IntPtr L, string value)
        {
            if (value == null) L.PushNull();
            else L.PushString(value);
        }

        public static void PushNull(this IntPtr L, int count = 1)
        {
            // Pushes count nils, none for zero or a negative count; Call uses it to fill the
            // result slots after an error.
            for (var i = 0; i < count; i++)
            {
                XLLuaRuntime.lua_pushnil(L);
            }
        }

        public static void PushHandle(this IntPtr L, IntPtr handle)
        {
            XLLuaRuntime.lua_pushlightuserdata(L, handle);
        }

        /// <summary>Lua keeps its own reference to the bitmap; the caller may release its one.</summary>
        public static void PushBitmap(this IntPtr L, IntPtr bitmap)
        {
            XLGraphics.XL_AddRefBitmap(bitmap);
            L.PushHandle(bitmap);
        }

        /// <summary>A 1-based array; null gives an empty one.</summary>
        public static void PushList<T>(this IntPtr L, IEnumerable<T> list)
        {
            // A null list becomes an empty table here, whereas PushListOrNull passes null on and
            // pushes nil.
            L.PushValue(list ?? Enumerable.Empty<T>());
        }

        public static void PushListOrNull<T>(this IntPtr L, IEnumerable<T> list)
        {
            L.PushValue(list);
        }

        public static void PushDictionary<TKey, TValue>(this IntPtr L, IDictionary<TKey, TValue> table)
        {
            L.PushValue(table);
        }

        // Numbers, strings, booleans, handles, enums by name; dictionaries as tables, tuples and
        // lists as 1-based arrays; null as nil.
        private static void PushValue(this IntPtr L, object value)
        {
            // The order of the tests matters: a string is also IEnumerable and IConvertible, and a
            // bool or an enum is IConvertible too, so each is tested before the general cases. An
            // enum value Monday is pushed as the string "Monday", true as a Lua boolean and the
            // int 7 as the number 7.
            if (value == null) L.PushNull();
            else if (value is string) L.PushString((string)value);
            else if (value is bool) L.PushBool((bool)value);
            else if (value is IntPtr) L.PushHandle((IntPtr)value);
            else if (value is Enum) L.PushString(value.ToString());
            else if (value is IConvertible) L.PushDouble(Convert.ToDouble(value));
            else if (value is IDictionary)
            {
                // Keys go through PushValue as well, so an int key becomes a numeric table key and
                // an enum key becomes its name.
                XLLuaRuntime.lua_newtable(L);
                foreach (DictionaryEntry entry in (IDictionary)value)
                {
                    L.PushValue(entry.Key);
                    L.PushValue(entry.Value);
                    // The table sits under the key and value, at -3; lua_rawset pops both and
                    // leaves the table on top.
                    XLLuaRuntime.lua_rawset(L, -3);
                }
            }
            else if (value is ITuple) L.PushArray(Enumerable.Range(0, ((ITuple)value).Length).Select(i => ((ITuple)value)[i]));
            else if (value is IEnumerable) L.PushArray((IEnumerable)value);
            else L.PushString(value.ToString());
        }

        private static void PushArray(this IntPtr L, IEnumerable items)
        {
            XLLuaRuntime.lua_newtable(L);
            // ++n gives 1-based keys: items 7 and 9 land in t[1] and t[2]. lua_rawseti pops each
            // value and leaves the table on top for the next one, and nested collections recurse
            // through PushValue.
            var n = 0;
            foreach (var item in items)
            {
                L.PushValue(item);
                XLLuaRuntime.lua_rawseti(L, -2, ++n);
            }
        }

        #endregion Push

        #region Get

        public static int GetInt32(this IntPtr L, int index)
        {
            // The cast drops the fraction toward zero, so 2.9 gives 2 and -2.9 gives -2; a slot
            // that is no number and no numeric string reads as 0.
            return (int)XLLuaRuntime.lua_tonumber(L, index);
        }

        public static double GetDouble(this IntPtr L, int index)
        {
            return XLLuaRuntime.lua_tonumber(L, index);
        }

        public static bool GetBool(this IntPtr L, int index)
        {
            // Only nil and false read as false; the number 0 and an empty string read as true.
            return XLLuaRuntime.lua_toboolean(L, index) != 0;
        }

        public static string GetString(this IntPtr L, int index)
        {
            return XLLuaRuntime.lua_tostring(L, index);
        }

        public static IntPtr GetHandle(this IntPtr L, int index)
        {
            return XLLuaRuntime.lua_touserdata(L, index);
        }

        public static IntPtr GetBitmap(this IntPtr L, int index)
        {
            // The pointer is returned as it is, and no reference is added, unlike PushBitmap.
            return L.GetHandle(index);
        }

        public static bool IsLuaFunction(this IntPtr L, int index)
        {
            return XLLuaRuntime.lua_type(L, index) == XLLuaRuntime.LUA_TFUNCTION;
        }

        /// <summary>The items 1..n of the array at the index (empty if it is no table).</summary>
        public static List<T> GetList<T>(this IntPtr L, int index, Func<IntPtr, int, T> get)
        {
            var list = new List<T>();
            // The index is made absolute first because the pushes in the loop would shift a
            // negative one: with the table at -1, the first pushed item would itself become -1.
            index = L.Absolute(index);
            if (XLLuaRuntime.lua_type(L, index) != XLLuaRuntime.LUA_TTABLE) return list;
            var count = (int)XLLuaRuntime.lua_objlen(L, index);
            for (var i = 1; i <= count; i++)
            {
                XLLuaRuntime.lua_rawgeti(L, index, i);
                list.Add(get(L, -1));
                // Popping the item puts the stack back at the same height after each turn.
                XLLuaRuntime.lua_settop(L, -2);
            }
            return list;
        }

        /// <summary>Items 1 and 2 of the array at the index (defaults if it is no table).</summary>
        public static Tuple<T1, T2> GetTuple<T1, T2>(this IntPtr L, int index, Func<IntPtr, int, T1> get1, Func<IntPtr, int, T2> get2)
        {
            index = L.Absolute(index);
            if (XLLuaRuntime.lua_type(L, index) != XLLuaRuntime.LUA_TTABLE) return Tuple.Create(default(T1), default(T2));
            XLLuaRuntime.lua_rawgeti(L, index, 1);
            XLLuaRuntime.lua_rawgeti(L, index, 2);
            // After both pushes item 1 is at -2 and item 2 at -1; the settop with -3 then pops the
            // pair.
            var tuple = Tuple.Create(get1(L, -2), get2(L, -1));
            XLLuaRuntime.lua_settop(L, -3);
            return tuple;
        }

        private static int Absolute(this IntPtr L, int index)
        {
            // Negative indexes above LUA_REGISTRYINDEX count from the top: with 5 slots used, -1
            // gives 5 + (-1) + 1 = 5. Positive indexes and pseudo-indexes at or below
            // LUA_REGISTRYINDEX are returned unchanged.
            return index < 0 && index > XLLuaRuntime.LUA_REGISTRYINDEX ? XLLuaRuntime.lua_gettop(L) + index + 1 : index;
        }

        #endregion Get

        #region Call

        /// <summary>
        /// Calls the function below the nargs arguments (lua_pcall). An error is reported and
        /// leaves nresults nils.
        /// </summary>
        public static void Call(this IntPtr L, int nargs, int nresults)
        {
            // lua_pcall pops the function and its nargs arguments; on success it leaves nresults
            // values, on failure a single error message.
            if (XLLuaRuntime.lua_pcall(L, nargs, nresults, 0) != 0)
            {
                Report(L.GetString(-1));
                XLLuaRuntime.lua_settop(L, -2);
                // With the message popped, nresults nils are pushed in place of the results, so
                // with nresults 2 the caller still finds two slots to read.
                L.PushNull(nresults);
            }
        }

        // Takes the function on top of the stack (luaL_ref). The returned runner later pushes it on
        // the engine's thread, runs the body (which pushes the arguments and calls L.Call) and
        // leaves the stack as it found it.
        private static Action<Action> TakeFunction(this IntPtr L)
        {
            // luaL_ref pops the function and stores it in the registry, so the Lua function must
            // be on top of the stack when ToAction or ToFunc is called.
            var reference = XLLuaRuntime.luaL_ref(L, XLLuaRuntime.LUA_REGISTRYINDEX);
            return body => XLBolt.XLBolt.Instance().Invoke(() =>
            {
                var top = XLLuaRuntime.lua_gettop(L);
                // The function is pushed back from the registry before the body pushes its
                // arguments, so the body's L.Call finds it below them.
                XLLuaRuntime.lua_rawgeti(L, XLLuaRuntime.LUA_REGISTRYINDEX, reference);
                try
                {
                    body();
                }
                finally
                {
                    // Restoring the height taken before the push drops the function, its results
                    // and any leftovers, even when the body throws.
                    XLLuaRuntime.lua_settop(L, top);
                }
            });
        }

        public static Action ToAction(this IntPtr L, Action body)
        {
            var run = L.TakeFunction();
            // Each call of the returned delegate pushes the same stored function again, so it can
            // be called many times.
            return () => run(body);
        }

        public static Action<T> ToAction<T>(this IntPtr L, Action<T> body)
        {
            var run = L.TakeFunction();
            return a => run(() => body(a));
        }

        public static Action<T1, T2> ToAction<T1, T2>(this IntPtr L, Action<T1, T2> body)
        {
            var run = L.TakeFunction();
            return (a, b) => run(() => body(a, b));
        }

        public static Action<T1, T2, T3> ToAction<T1, T2, T3>(this IntPtr L, Action<T1, T2, T3> body)
        {
            var run = L.TakeFunction();
            return (a, b, c) => run(() => body(a, b, c));
        }

        public static Action<T1, T2, T3, T4> ToAction<T1, T2, T3, T4>(this IntPtr L, Action<T1, T2, T3, T4> body)
        {
            var run = L.TakeFunction();
            return (a, b, c, d) => run(() => body(a, b, c, d));
        }

        public static Action<T1, T2, T3, T4, T5> ToAction<T1, T2, T3, T4, T5>(this IntPtr L, Action<T1, T2, T3, T4, T5> body)
        {
            var run = L.TakeFunction();
            return (a, b, c, d, e) => run(() => body(a, b, c, d, e));
        }

        public static Func<TResult> ToFunc<TResult>(this IntPtr L, Func<TResult> body)
        {
            var run = L.TakeFunction();
            return () =>
            {
                var result = default(TResult);
                // result is read as soon as run returns: it holds what the body gave only if the
                // Lua work has run by then, and default(TResult) otherwise.
                run(() => result = body());
                return result;
            };
        }

        public static Func<T, TResult> ToFunc<T, TResult>(this IntPtr L, Func<T, TResult> body)
        {
            var run = L.TakeFunction();
            return a =>
            {
                var result = default(TResult);
                run(() => result = body(a));
                return result;
            };
        }

        public static Func<T1, T2, TResult> ToFunc<T1, T2, TResult>(this IntPtr L, Func<T1, T2, TResult> body)
        {
            var run = L.TakeFunction();
            return (a, b) =>
            {
                var result = default(TResult);
                run(() => result = body(a, b));
                return result;
            };
        }

        public static Func<T1, T2, T3, T4, T5, T6, TResult> ToFunc<T1, T2, T3, T4, T5, T6, TResult>(this IntPtr L, Func<T1, T2, T3, T4, T5, T6, TResult> body)
        {
            var run = L.TakeFunction();
            return (a, b, c, d, e, f) =>
            {
                var result = default(TResult);
                run(() => result = body(a, b, c, d, e, f));
                return result;
            };
        }

        public static Func<T1, T2, T3, T4, T5, T6, T7, TResult> ToFunc<T1, T2, T3, T4, T5, T6, T7, TResult>(this IntPtr L, Func<T1, T2, T3, T4, T5, T6, T7, TResult> body)
        {
            var run = L.TakeFunction();
            return (a, b, c, d, e, f, g) =>
            {
                var result = default(TResult);
                run(() => result = body(a, b, c, d, e, f, g));
                return result;
            };
        }

        #endregion Call
    }
}
