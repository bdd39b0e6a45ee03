using System;
using System.Threading;
using System.Windows.Forms;
using IxbeVo.UI.Core.Bolt;
using IxbeVo.UI.Core.XLBolt;
using WelreZa.UI.Controller;

namespace WelreZa.UI.New
{
    public sealed class BoltUIEngine : IUIEngine
    {
        private readonly XLBolt _bolt;

        public BoltUIEngine()
        {
            _bolt = XLBolt.Instance();
        }

        /// <summary>
        /// Runs the view MainView of the program's folder; the engine owns the message loop until
        /// the program ends.
        /// </summary>
        public void Run()
        {
            _bolt.Run(Application.StartupPath, "MainView", Register, true);
        }

        /// <summary>
        /// Registers every [LuaClass] of this assembly under its marker type.
        /// </summary>
        public static void Register()
        {
            foreach (var type in typeof(BoltUIEngine).Assembly.GetTypes())
            {
                if (type.IsDefined(typeof(LuaClassAttribute), false))
                    type.BaseType.GetMethod("Register").Invoke(null, null);
            }
        }

        public void Invoke(Action action)
        {
            _bolt.Invoke(action);
        }

        public bool InvokeRequired
        {
            get { return Thread.CurrentThread.ManagedThreadId != _bolt.ManagerdThreadID; }
        }

        public XLBolt XLBolt
        {
            get { return _bolt; }
        }
    }
}
