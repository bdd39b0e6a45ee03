/*
 * Tests the Lua binding. LuaProbe exposes Probe to scripts as a singleton class with three
 * methods. Run writes a script as a view, runs it on the XLBolt interface thread until Record ends
 * the loop, and returns the static Seen list. The tests check values passed both ways and a Lua
 * function kept and called later from another thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using IxbeVo.UI.Core.Bolt;
using IxbeVo.UI.Core.XLBolt;
using Xunit;

namespace WelreZa.Tests.Lua
{
    public sealed class Probe
    {
    }

    [LuaClass(CreatePolicy.Singleton)]
    sealed class LuaProbe : LuaBaseClass<Probe, LuaProbe>
    {
        /// <summary>
        /// Record adds two entries: the recorded string, then the id of the thread Record ran on.
        /// </summary>
        internal static readonly List<object> Seen = new List<object>();

        [LuaClassMethod]
        static int Echo(IntPtr L)
        {
            // With a colon call, stack slot 1 is the Probe object, so the arguments start at 2.
            // Echo(41, 'héllo', true, {1,2,3}) pushes 42, 'héllo!', false and {2,4,6}.
            L.PushInt32(L.GetInt32(2) + 1);
            L.PushString(L.GetString(3) + "!");
            L.PushBool(!L.GetBool(4));
            L.PushList(L.GetList(5, LuaExtension.GetInt32).Select(i => i * 2));
            // The return value tells Lua how many values were pushed.
            return 4;
        }

        [LuaClassMethod]
        static int Keep(IntPtr L)
        {
            // ToAction wraps the Lua function argument in a delegate that pushes its two arguments
            // and calls it. The delegate is invoked from a pool thread after Keep has returned.
            var later = L.ToAction<int, string>((n, s) =>
            {
                L.PushInt32(n);
                L.PushString(s);
                L.Call(2, 0);
            });
            ThreadPool.QueueUserWorkItem(o => later(7, "seven"));
            return 0;
        }

        [LuaClassMethod]
        static int Record(IntPtr L)
        {
            Seen.Add(L.GetString(2));
            Seen.Add(Thread.CurrentThread.ManagedThreadId);
            // Ends the interface loop, so Run returns once something has been recorded.
            XLBolt.Instance().HostForm.BeginInvoke(new Action(Application.ExitThread));
            return 0;
        }
    }

    public class LuaBindingTests
    {
        // Runs the script as the engine's view, with Probe registered; ends when Record is called.
        static List<object> Run(string script)
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "TestView.lua"), script);
            LuaProbe.Seen.Clear();
            using (new System.Threading.Timer(o => XLBolt.Instance().HostForm.BeginInvoke(new Action(Application.ExitThread)), null, 10000, Timeout.Infinite))
            {
                XLBolt.Instance().Run(folder, "TestView", () => LuaBaseClass<Probe, LuaProbe>.Register(), true);
            }
            return LuaProbe.Seen;
        }

        [Fact]
        public void ScriptCallsRegisteredMethodWithArgumentsAndResults()
        {
            var seen = Run("local n, s, b, t = Probe:Echo(41, 'héllo', true, {1, 2, 3})\n" +
                           "Probe:Record(n .. '|' .. s .. '|' .. tostring(b) .. '|' .. table.concat(t, ','))");
            Assert.Equal("42|héllo!|false|2,4,6", seen[0]);
        }

        [Fact]
        public void ActionTakenFromLuaFunctionRunsItLaterOnInterfaceThread()
        {
            var seen = Run("Probe:Keep(function(n, s) Probe:Record(s .. n) end)");
            // The thread id must be the interface thread's, so a call started on a pool thread has
            // to reach Lua on the engine's thread.
            Assert.Equal(new object[] { "seven7", XLBolt.Instance().ManagerdThreadID }, seen);
        }
    }
}
