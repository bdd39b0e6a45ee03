/*
 * Exposes host-application functions to Lua scripts. Each static method receives the Lua state,
 * reads its arguments from stack position 2 onward, pushes any results and returns how many it
 * pushed. The binding methods wrap a Lua function in a .NET delegate and store it in
 * HostApplication, BoltMessageBox or CancelMessageBox, so C# code such as WelreZaloadChannel.Show
 * later calls back into the script. The z-order dump methods share the static xml field, so
 * BeginDumpZorder has to run before DumpZorder or EndDumpZorder.
 */
using System;
using WelreZa.Configuration;
using WelreZa.UI.Controller;
using IxbeVo.UI.Core.Bolt;
using WelreZa.UI.New;
using WelreZa.Utilities;
using Newtonsoft.Json.Linq;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using WelreZa.Lua;

namespace WelreZa.UI
{
    [LuaClass(CreatePolicy.Singleton)]
    sealed class LuaHostApplication : LuaBaseClass<WelreZa.Lua.HostApplication, LuaHostApplication>
    {
        /// <summary>
        /// 获取应用程序版本
        /// </summary>
        [LuaClassMethod]
        static int GetVersion(IntPtr L)
        {
            var version = string.Format("{0}.{1}.{2}", Config.Version.Major, Config.Version.Minor, Config.Version.Build);
            L.PushString(version);
            return 1;
        }

        /// <summary>
        /// 关闭主窗口
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static int CloseMainWnd(IntPtr L)
        {
            string closeQuestion = HostApplication.CloseQuestion;
            // Item1 of the returned tuple holds the button that was chosen. True is pushed only
            // after HostApplication.Quit has been called.
            DialogResult result = BoltMessageBox.Show(closeQuestion, "关闭提示", BoltMessageBoxButtons.OKCancel, BoltMessageBoxIcon.Question).Item1;
            if (result == DialogResult.OK)
            {
                HostApplication.Quit();
                L.PushBool(true);
            }
            else
            {
                L.PushBool(false);
            }

            return 1;
        }

        [LuaClassMethod]
        static int Min(IntPtr L)
        {
            HostApplication.Min();
            // Returning 0 tells Lua that nothing was pushed.
            return 0;
        }

        /// <summary>
        /// 初始化应用程序
        /// </summary>
        [LuaClassMethod]
        static int Setup(IntPtr L)
        {
            HostApplication.SafeDownloadUpdate();
            return 0;
        }

        [LuaClassMethod]
        static int Debug(IntPtr L)
        {
            return 0;
        }

        /// <summary>
        /// 显示复选框
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static int ShowCheckBox(IntPtr L)
        {
            // The message text is the first script argument, at stack position 2.
            string info = L.GetString(2);
            DialogResult result = BoltMessageBox.Show(info, "提示", BoltMessageBoxButtons.YesNo).Item1;
            L.PushBool(result == DialogResult.OK);
            return 1;
        }

        /// <summary>
        /// 绑定显示信息对话框
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static int OnShowMessageBox(IntPtr L)
        {
            BoltMessageBox.SetMessageBox(L.ToShowMessageBox());
            return 0;
        }

        /// <summary>
        /// 绑定显示信息对话框
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static int OnShowMessageBox2(IntPtr L)
        {
            BoltMessageBox.SetMessageBox2(L.ToShowMessageBox2());
            return 0;
        }

        /// <summary>
        /// 绑定显示升级信息对话框
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static int OnShowUpdateDialog(IntPtr L)
        {
            BoltMessageBox.SetUpdateDialog(L.ToShowUpdateDialog());
            return 0;
        }

        /// <summary>
        /// 绑定显示取消对话框
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static int OnShowCancelMessageBox(IntPtr L)
        {
            // The stored delegate calls the Lua function with no arguments and takes two results.
            // The first result, at -2, is a string turned into a DialogResult, and the second, at
            // -1, is the boolean returned as the tuple's second item.
            CancelMessageBox.SetMessageBox(L.ToFunc(() =>
            {
                L.Call(0, 2);
                bool delete = L.GetBool(-1);
                string result = L.GetString(-2);
                DialogResult dialogResult = result.ToDialogResult();
                return Tuple.Create(dialogResult, delete);
            }));
            return 0;
        }

        [LuaClassMethod]
        static int GoTo(IntPtr L)
        {
            return 0;
        }

        /// <summary>
        /// 绑定开始异步过程
        /// </summary>
        /// <returns></returns>
        [LuaClassMethod]
        static int BeginAsyncTask(IntPtr L)
        {
            // A non-function argument is ignored without error. Handlers are added with +=, so
            // binding twice makes the Lua function run twice for each event.
            if (!L.IsLuaFunction(2))
                return 0;
            HostApplication.BeginAsyncTaskEvent += L.ToAction(() => L.Call(0, 0));

            return 0;
        }

        /// <summary>
        /// 绑定结束异步过程
        /// </summary>
        [LuaClassMethod]
        static int EndAsyncTask(IntPtr L)
        {
            if (!L.IsLuaFunction(2))
                return 0;
            HostApplication.EndAsyncTaskEvent += L.ToAction(() => L.Call(0, 0));

            return 0;
        }

        /// <summary>
        /// 创建线程放到线程池
        /// </summary>
        [LuaClassMethod]
        static int QueueWorkItem(IntPtr L)
        {
            var function = L.ToAction(() => L.Call(0, 0));
            // The pool thread doesn't call the Lua function itself; it only hands the wrapped call
            // to HostApplication.Invoke.
            ThreadPool.QueueUserWorkItem(o => HostApplication.Invoke(function));

            return 0;
        }

        /// <summary>
        /// 获取当前屏幕大小
        /// </summary>
        [LuaClassMethod]
        static int GetScreenSize(IntPtr L)
        {
            // WorkingArea leaves out taskbars and docked bars. Width is pushed before height, and
            // both are returned as two values.
            L.PushInt32(Screen.PrimaryScreen.WorkingArea.Width);
            L.PushInt32(Screen.PrimaryScreen.WorkingArea.Height);
            return 2;
        }

        /// <summary>
        /// 绑定 切换 主窗口显示与隐藏
        /// </summary>
        [LuaClassMethod]
        static int ToggleMainWndVisible(IntPtr L)
        {
            if (!L.IsLuaFunction(2))
                return 0;

            // Assignment replaces any earlier binding, unlike BeginAsyncTask and EndAsyncTask,
            // which add more handlers.
            HostApplication.ToggleMainWndVisible = L.ToAction(() => L.Call(0, 0));
            return 0;
        }

        /// <summary>
        /// 绑定 切换 主窗口显示
        /// </summary>
        [LuaClassMethod]
        static int ShowMainWnd(IntPtr L)
        {
            if (!L.IsLuaFunction(2))
                return 0;
            HostApplication.ShowMainWnd = L.ToAction(() => L.Call(0, 0));

            return 0;
        }

        /// <summary>
        /// 绑定 切换 主窗口隐藏
        /// </summary>
        [LuaClassMethod]
        static int HideMainWnd(IntPtr L)
        {
            if (!L.IsLuaFunction(2))
                return 0;
            HostApplication.HideMainWnd = L.ToAction(() => L.Call(0, 0));

            return 0;
        }

        /// <summary>
        /// 绑定 切换 显示配置
        /// </summary>
        [LuaClassMethod]
        static int ShowSetting(IntPtr L)
        {
            if (!L.IsLuaFunction(2))
                return 0;
            HostApplication.ShowSetting = L.ToAction(() => L.Call(0, 0));

            return 0;
        }

        /// <summary>
        /// 绑定 初始化快捷键
        /// </summary>
        [LuaClassMethod]
        static int InitHotKey(IntPtr L)
        {
            Action function = L.ToAction(() => L.Call(0, 0));

            // The hotkey is set up only for a BoltUIEngine. With any other engine the Lua function
            // is wrapped but never attached.
            if (HostApplication.Engine is BoltUIEngine)
            {
                var engine = (HostApplication.Engine as BoltUIEngine);

                // The handler is subscribed first, then the host form's handle is registered, and
                // only then is the key combination from Config applied.
                engine.XLBolt.HostForm.MinimizeHotKeyDown += function;
                engine.XLBolt.HostForm.RegisterHotKeyWnd(engine.XLBolt.HostForm.Handle);
                engine.XLBolt.HostForm.SetMinimizeHotKey(Config.MinimizeHotKeyFlag, Config.MinimizeHotKeyCode);
            }

            return 0;
        }

        /// <summary>
        /// 注册对话框提示
        /// </summary>
        [LuaClassMethod]
        static int OnShowTip(IntPtr L)
        {
            // Each tip string is pushed as the single argument to the bound Lua function.
            Action<string> action =
                L.ToAction<string>(info =>
                {
                    L.PushString(info);
                    L.Call(1, 0);
                });
            BoltMessageBox.SetTipbar(action);
            return 0;
        }

        [LuaClassMethod]
        static int OnSetReader(IntPtr L)
        {
            var action =
                L.ToAction<IntPtr>(reader =>
                {
                    // The reader's window handle is pushed as the only argument.
                    L.PushHandle(reader);
                    L.Call(1, 0);
                });
            HostApplication.OnSetReader = action;
            return 0;
        }

        /// <summary>
        /// The root element of the current z-order dump. It is null until BeginDumpZorder runs, and
        /// each call to BeginDumpZorder starts a new tree.
        /// </summary>
        static XElement xml;

        /// <summary>
        /// 开始输出zOrder
        /// </summary>
        [LuaClassMethod]
        static int BeginDumpZorder(IntPtr L)
        {
            xml = new XElement("welreza.zorder");

            return 0;
        }

        [LuaClassMethod]
        static int EndDumpZorder(IntPtr L)
        {
            // Names are shortened before the tree is written to the fixed path on drive C.
            FixedName(xml);
            xml.Save(@"c:\welreza.zorder.xml");
            return 0;
        }

        /// <summary>
        /// Cuts an element's name at its first hyphen, so "button-ok" becomes "button". Child
        /// elements are visited only when the parent's own name was shortened.
        /// </summary>
        static void FixedName(XElement element)
        {
            var name = element.Name.ToString();
            var index = name.IndexOf("-", StringComparison.Ordinal);
            if (index != -1)
            {
                element.Name = name.Remove(index);
                foreach (var child in element.Elements())
                {
                    FixedName(child);
                }
            }
        }

        /// <summary>
        /// 输出zOrder值
        /// </summary>
        [LuaClassMethod]
        static int DumpZorder(IntPtr L)
        {
            var objclass = L.GetString(2);
            var objname = L.GetString(3);
            var zorder = L.GetString(4);
            // Every space is removed after trimming, so " Layout Obj " becomes "LayoutObj", which
            // is then used as an element name.
            objclass = objclass.Trim().Replace(" ", "");

            // Descendants searches the whole tree, and the first match is reused, so objects of
            // the same class collect under one element.
            var objClassXml = xml.Descendants(objclass);

            XElement objxml;
            if (objClassXml.IsNullOrEmpty())
            {
                objxml = new XElement(objclass);
                xml.Add(objxml);
            }
            else
            {
                objxml = objClassXml.First();
            }
            Console.WriteLine(objname);
            // Each object becomes a child element named after it, with its z-order string kept as
            // the "zorder" attribute.
            objxml.Add(new XElement(objname, new XAttribute("zorder", zorder)));

            return 0;
        }

        [LuaClassMethod]
        static int DirectoryCanCreate(IntPtr L)
        {
            var path = L.GetString(2);
            // Pushes the boolean that DirectoryEx.TryCreateFile returns for the path given as the
            // first script argument.
            L.PushBool(IxbeVo.IO.DirectoryEx.TryCreateFile(path, null));
            return 1;
        }

        static int dumpCount;
        [LuaClassMethod]
        static int Dump(IntPtr L)
        {
            var table = L.GetString(2);
            // The counter makes the names mtable0.txt, mtable1.txt and so on. It is static, so
            // numbering starts again at 0 each time the process starts.
            string path = @"c:\mtable" + dumpCount + ".txt";
            // The counter moves on even when the file already exists and nothing is written, so an
            // existing file is never overwritten.
            dumpCount++;
            if (!File.Exists(path))
            {
                File.WriteAllText(path, table);
            }

            return 0;
        }
    }
}
