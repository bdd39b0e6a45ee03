/*
 * Runs named UI update jobs: each job has an optional background action and an optional UI action
 * that is marshalled onto the owning control's thread. Run stores the job under its name,
 * replacing any earlier job with that name, and then runs it at once. With invoke true the job
 * runs on the calling thread; with invoke false it is queued on a shared worker pool group. When
 * statistics are enabled in Config, each job is timed and its count and total, current and average
 * times are printed to the console.
 */
using WelreZa.Core.Thread;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;
using WelreZa.Utilities;
using WelreZa.Configuration;

namespace WelreZa.UI.Controllers
{
    /// <summary>
    /// 将需要异步访问的也放在所属控件的在子控件UpdateItems中
    /// </summary>
    public class UIUpdateItem
    {
        public string
            Name { get; private set; }
        public System.Windows.Forms.Control Control { get; private set; }
        public Action BackgroundWork { get; private set; }
        public Action UpdateWork { get; private set; }

        /// <summary>
        /// The path is computed from the control's current parents each time it is read.
        /// </summary>
        public string Path { get { return UIUpdator.GetUIHierarchyPath(Control); } }

        public UIUpdateItem(string name, System.Windows.Forms.Control control, Action backgroundWork, Action updateWork)
        {
            this.Name = name;
            this.Control = control;
            this.BackgroundWork = backgroundWork;
            this.UpdateWork = updateWork;
        }
    }

    public class UIUpdator
    {
        class UIUpdateItemStastic
        {
            public string Name { get; set; }
            public string Path { get; set; }
            public int UpdateCount { get; set; }
            private TimeSpan _currentExcuteTime;
            public TimeSpan CurrentExcuteTime
            {
                get { return _currentExcuteTime; }
                set
                {
                    _currentExcuteTime = value;
                    // Each assignment adds the new duration to the total, so the total grows as
                    // times are set and is never reset.
                    TotalExcuteTime += _currentExcuteTime;
                }
            }
            public TimeSpan AverageExcuteTime
            {
                // This needs UpdateCount to be at least one; for example, runs of 10 ms and 30 ms
                // give a total of 40 ms and an average of 20 ms.
                get { return new TimeSpan(TotalExcuteTime.Ticks / UpdateCount); }
            }
            public TimeSpan TotalExcuteTime { get; private set; }

            public UIUpdateItemStastic() { UpdateCount = 0; }
        }


        private static ThreadPool Instance;
        private static WorkItemsGroup workItemsGroup;

        /// <summary>
        /// Maps item names to their accumulated timing; it is locked while being updated and
        /// printed.
        /// </summary>
        private static Dictionary<string, UIUpdateItemStastic> updateItemStastics;
        /// <summary>
        /// Holds the most recently registered item for each name.
        /// </summary>
        private static Dictionary<string, UIUpdateItem> updateItems;


        static UIUpdator()
        {
            Instance = new ThreadPool(5, "UIThreadPool");
            workItemsGroup = Instance.CreateWorkItemsGroup(5, System.Threading.ThreadPriority.AboveNormal);

            updateItemStastics = new Dictionary<string, UIUpdateItemStastic>();
            updateItems = new Dictionary<string, UIUpdateItem>();

            Instance.EnableStatistic = Config.EnableStatisticThreadPool;
        }

        /// <summary>
        /// 获取指定名称的子项
        /// </summary>
        private static bool ContainsItem(string name) { return updateItems.ContainsKey(name); }

        /// <summary>
        /// 注册子项
        /// </summary>
        private static void RegisteItem(UIUpdateItem item)
        {
            // Assigning by index overwrites any item that already has the same name instead of
            // throwing.
            updateItems[item.Name] = item;
        }

        /// <summary>
        /// 取消注册
        /// </summary>
        private static void UnRegisteItem(string name)
        {
            updateItems.Remove(name);
        }

        /// <summary>
        /// 更新"UIUpdator"的名为name的子项
        /// 采用Invoke而不是BeginInvoke的原因在于有的父控件被移除后子控件已经不存在（如ChapterDetailPanel消除后PicContentPanel不存在）
        /// </summary>
        private static void UpdateItem(string name, bool invoke)
        {
            // A name that is not registered is ignored without error.
            if (!updateItems.ContainsKey(name))
            {
                return;
            }

            UIUpdateItem item = updateItems[name];
            if (invoke)
            {
                Action work = delegate()
                {
                    if (Config.EnableStatisticUIUpdator)
                    {
                        DoUpdateWork(item);
                    }
                    else
                    {
                        DoUpdateWorkWithoutStastic(item);
                    }
                };
                // This calls the delegate directly, so the work runs synchronously on the current
                // thread and only the UI part is marshalled later by DoUpdateWorkWithoutStastic.
                work.Invoke();
            }
            else
            {
                Action work = delegate()
                {
                    if (Config.EnableStatisticUIUpdator)
                    {
                        DoUpdateWork(item);
                    }
                    else
                    {
                        DoUpdateWorkWithoutStastic(item);
                    }
                };
                // Queued work runs on a pool thread, so the UI part always goes through
                // Control.Invoke when the control needs it.
                Instance.QueueWorkItem(workItemsGroup, work);
            }
        }

        /// <summary>
        /// 执行实际的更新
        /// </summary>
        private static void DoUpdateWork(UIUpdateItem item)
        {
            // The timing covers both the background work and the marshalled UI work, including the
            // time spent waiting for the UI thread.
            Stopwatch watch = new Stopwatch();
            watch.Start();
            DoUpdateWorkWithoutStastic(item);
            watch.Stop();

            StatisticUpdateItem(item, watch);
        }

        private static void DoUpdateWorkWithoutStastic(UIUpdateItem item)
        {
            // The background work runs on whichever thread executes the item, before any UI
            // update.
            if (item.BackgroundWork != null)
            {
                item.BackgroundWork();
            }

            if (item.UpdateWork != null)
            {
                // A null control, or a call that is already on the control's thread, runs the UI
                // work directly.
                if (item.Control != null && item.Control.InvokeRequired)
                {
                    Action work = delegate()
                    {
                        item.UpdateWork();
                        // Pending window messages are processed right after the UI work, inside
                        // the invoked call.
                        Application.DoEvents();
                    };
                    item.Control.Invoke(work);
                }
                else
                {
                    item.UpdateWork();
                }
            }
        }

        /// <summary>
        /// 统计UIUpdateItem运行情况
        /// </summary>
        private static void StatisticUpdateItem(UIUpdateItem item, Stopwatch watch)
        {
            lock (updateItemStastics)
            {
                UIUpdateItemStastic stastics;
                // A new entry starts at a count of one with the first duration, so the average
                // printed next never divides by zero.
                if (!updateItemStastics.ContainsKey(item.Name))
                {
                    stastics = new UIUpdateItemStastic();
                    stastics.UpdateCount += 1;
                    stastics.CurrentExcuteTime = watch.Elapsed;
                    updateItemStastics.Add(item.Name, stastics);
                }
                else
                {
                    updateItemStastics[item.Name].UpdateCount += 1;
                    updateItemStastics[item.Name].CurrentExcuteTime = watch.Elapsed;
                }

                ConsoleHelper.SetColor(ConsoleColor.Cyan);
                Console.Write("\n────────────────────────\n");
                Console.Write("★UI更新点:{0} 统计信息:\n", item.Name);
                Console.Write(@"{0}", item.Path);
                Console.Write("\n────────────────────────\n");
                Console.WriteLine("①UpdateCount       :   {0}", updateItemStastics[item.Name].UpdateCount);
                Console.WriteLine("②CurrentExcuteTime :   {0}", updateItemStastics[item.Name].CurrentExcuteTime);
                Console.WriteLine("③TotalExcuteTime   :   {0}", updateItemStastics[item.Name].TotalExcuteTime);
                Console.WriteLine("④AverageExcuteTime :   {0}", updateItemStastics[item.Name].AverageExcuteTime);
                Console.Write("────────────────────────\n");
                ConsoleHelper.ResetColor();
            }
        }

        /// <summary>
        /// 在子控件的Update中执行此方法触发更新
        /// </summary>
        /// <param name="name">UpdateItem的名字</param>
        /// <param name="invoke">是子控件的DoUpdate方法内部发生异常。则将runInvoke传递false </param>
        ///同样需要使用runInvoke=false的情况还有：BaseForm.OnLoad运行UIUpdator.UpdateAll()时，某些Stub控件还没有创建句柄导致的error="Invoke或BeginInvoke无法在创建控件之前在控件上调用
        public static void Run(string name, System.Windows.Forms.Control control, Action updateWork, bool invoke = true)
        {
            // This overload has no background work and defaults to running on the calling thread.
            RegisteItem(new UIUpdateItem(name, control, null, updateWork));
            UpdateItem(name, invoke);
        }

        public static void Run(string name, System.Windows.Forms.Control control, Action backGroundWork, Action updateWork, bool invoke = false)
        {
            // This overload defaults to queueing on the pool, so the background work leaves the
            // caller's thread.
            RegisteItem(new UIUpdateItem(name, control, backGroundWork, updateWork));
            UpdateItem(name, invoke);
        }

        /// <summary>
        /// 返回"/"格式的路径
        /// </summary>
        public static string GetUIHierarchyPath(System.Windows.Forms.Control control)
        {
            if (control == null)
            {
                // A null control yields an empty string, which lets items without a control still
                // be reported.
                return "";
            }

            List<string> nameList = new List<string>();
            System.Windows.Forms.Control current = control;
            while (current != null)
            {
                nameList.Add(current.Name);
                // The walk stops at the first Form, so parents above a form are left out; without
                // a form it goes up to the top-level control.
                if (current is Form)
                {
                    break;
                }
                current = current.Parent;
            }
            nameList.Reverse();

            StringBuilder path = new StringBuilder();
            foreach (string name in nameList)
            {
                path.Append(name).Append(@"/");
            }
            // Every name is followed by "/" and the path ends with ";", for example a button "ok"
            // in panel "p" on form "f" gives "f/p/ok/;".
            path.Append(";");
            return path.ToString();
        }

        public static void QueueWorkItem(Action action)
        {
            Action work = delegate()
            {
                action();
            };
            // This overload is called without the work item group, unlike the queued path in
            // UpdateItem.
            Instance.QueueWorkItem(work);
        }
    }
}
