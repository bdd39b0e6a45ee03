/*
 * Drives the update window from update-client results. The constructor subscribes to the view's
 * events, and the check event runs a chain on a pool thread: query update info, optionally update
 * the updater itself, then check the application. A newer application version moves the view to
 * the check-done frame, and its download event moves it on to downloading and then installing.
 * Failures set a status message and put the view into its quitting state, sometimes with a message
 * box. IUpdateView inherits several SwitchToNextFrame methods, so the code assigns _view to one
 * stage interface to choose which transition runs.
 */
using System;
using System.Windows.Forms;
using WelreZa.Updator;

namespace WelreZa.UI.Updator
{
    public class UpdatePresentation<T> where T : IUpdateFrame
    {
        /// <summary>
        /// Built once from Config.LocalInfo; the check chain fills its update info, and the
        /// download, cancel and install handlers all read its ApplicationUpdateGroup.
        /// </summary>
        private UpdateClient _client;
        private IUpdateView<T> _view;

        public UpdatePresentation(IUpdateView<T> view)
        {
            this._client = new UpdateClient(Config.LocalInfo);
            this._view = view;

            // Handlers exist only from here on, so events the view raises before the presenter is
            // constructed are not handled.
            this.BindViewEvents();
        }

        /// <summary>
        /// 绑定UI和逻辑层之间的交互事件
        /// </summary>
        private void BindViewEvents()
        {
            this._view.InitEvent += this._view_InitEvent;
            this._view.CheckUpdateEvent += this._view_CheckUpdateEvent;
            this._view.DownloadImmediatelyEvent += this._view_DownloadImmediatelyEvent;
            this._view.CancelDownloadEvent += this._view_CancelDownloadEvent;
            this._view.InstallImmediatelyEvent += this._view_InstallImmediatelyEvent;
        }
        
        #region 事件控制器
        /// <summary>
        /// 初始化检查更新界面
        /// </summary>
        /// <param name="obj"></param>
        private void _view_InitEvent(T obj)
        {
            this._view.SetTitle("WelreZa");
            this._view.SetSubTitle(string.Format("当前版本:{0}", this._client.LocalInfo.ApplicationVersion));
            this._view.SetStatusInfo("");
        }

        /// <summary>
        /// 开始网络查询是否有可用的更新
        /// </summary>
        /// <param name="obj"></param>
        private void _view_CheckUpdateEvent(T obj)
        {
            this.CheckUpdateWork();
        }

        /// <summary>
        /// 开始下载更新
        /// </summary>
        /// <param name="obj"></param>
        private void _view_DownloadImmediatelyEvent(T obj)
        {
            try
            {
                ICheckDoneFrame<T> frame = this._view;
                IDownloadingFrame<T> nextFrame = frame.SwitchToNextFrame();

                //设置进度界面信息
                nextFrame.SetTitle("开始下载新版本：" + this._client.ApplicationUpdateGroup.Version);
                nextFrame.SetSubTitle("软件使用QQ交流，群:100000001");
                this._view.SetStatusInfo("正在下载新版WelreZa.");
                Console.WriteLine("asdf");
                // Captured by both lambdas and read after DownloadItems returns, so only a failure
                // reported before that return stops the move to installing.
                bool downloadSuccess = true;
                // Queued so the handler returns at once; the surrounding try catches only
                // exceptions thrown before queuing, not ones raised inside the work item.
                System.Threading.ThreadPool.QueueUserWorkItem(delegate(object o)
                {
                    this._client.ApplicationUpdateGroup.DownloadItems(
                        (item, index, count) =>
                        {
                            this._view.SetDownloadProcessStep(
                                index, count, item.UpdateItemInfo.FileName,
                                item.UpdateItemInfo.SavePath);
                        },
                        e =>
                        {
                            Console.WriteLine("WelreZa下载失败");
                            this._view.SetStatusInfo("WelreZa下载失败");
                            MessageBox.Show("下载失败！请取消更新。");
                            downloadSuccess = false;
                        }
                        );

                    //此处如果不将UpdateFrame设置为CurrentFrame，则会导致所有ui卡住
                    if (downloadSuccess)
                    {

                        this._view.SafeUpdate(() =>
                        {
                            this._view.SetTitle("WelreZa开始安装更新");
                            this._view.SetSubTitle("软件使用QQ交流，群:100000001");
                            // Moves the downloading frame on to installing; the returned
                            // installing frame is discarded, and later text goes through _view.
                            nextFrame.SwitchToNextFrame();
                            this._view.SetStatusInfo("正在安装新版WelreZa");
                        });
                    }
                });
            }
            catch (Exception)
            {
                MessageBox.Show("下载失败!");
            }
        }

        /// <summary>
        /// 取消下载更新
        /// </summary>
        /// <param name="obj"></param>
        private void _view_CancelDownloadEvent(T obj)
        {
            //设置进度界面信息
            this._view.SetTitle("取消下载WelreZa");
            this._view.SetSubTitle("软件使用QQ交流，群:100000001");
            this._view.SetStatusInfo("正在取消下载");

            bool cancelDownloadSuccess = true;

            this._client.ApplicationUpdateGroup.CancelDownloadItems(
                (item, index, count) =>
                {
                    // Reporting count - index makes progress run backwards: with count 5 and index
                    // 1 the view shows step 4 of 5.
                    this._view.SetDownloadProcessStep(count - index, count,
                        item.UpdateItemInfo.FileName, item.UpdateItemInfo.SavePath);
                    // Pauses 10 ms for each reported item.
                    System.Threading.Thread.Sleep(10);
                },
                e =>
                {
                    cancelDownloadSuccess = false;
                    this._view.SetStatusInfo("取消下载失败");
                    Console.WriteLine("取消下载失败");
                }
            );

            // The view quits only when no failure was reported; otherwise it stays open showing
            // the failure status.
            if (cancelDownloadSuccess)
            {
                this._view.Quit();
            }
        }

        /// <summary>
        /// 开始安装更新
        /// </summary>
        /// <param name="obj"></param>
        private void _view_InstallImmediatelyEvent(T obj)
        {
            //开始安装核心的更新
            this._client.ApplicationUpdateGroup.InstallItems(
                (item, index, count) =>
                {
                    this._view.SetInstallProcessStep(index, count, item.UpdateItemInfo.FileName,
                        item.UpdateItemInfo.SavePath);
                },
                e =>
                {
                    this._view.SetStatusInfo("WelreZa安装更新失败");
                    Console.WriteLine("WelreZa安装更新失败");
                    MessageBox.Show("出现未知错误，安装失败！" + DEBUG.ReadableException(e));
                }
                );
        }
        #endregion
        
        #region 逻辑代码
        private void CheckUpdateWork()
        {
            // The whole check chain runs on a pool thread; each step starts the next through its
            // done delegate, so a step that returns early ends the chain.
            System.Threading.ThreadPool.QueueUserWorkItem(
                o =>
                {
                    this.CheckUpdateInfo(() =>
                    {
                        // With UpdateStep equal to 1 the updater is checked before the
                        // application; any other value goes straight to the application check.
                        if (Config.UpdateStep == 1)
                            this.CheckUpdatorUpdateInfo(
                                () => this.CheckApplicationUpdateInfo());
                        else
                            this.CheckApplicationUpdateInfo();
                    });

                }
                );
        }

        /// <summary>
        /// 检查远程服务器是否有更新，如果有的话开始检查更新程序本身
        /// </summary>
        private void CheckUpdateInfo(WelreZa.Updator.Action done)
        {

                // QueryUpdateInfo reports errors through its callback rather than a return value,
                // so the flag is read after the call and done runs only if no error was reported.
                bool success = true;

                try
                {
                    this._client.QueryUpdateInfo((error) =>
                    {
                        success = false;
                        this.Quit(error);
                    });

                    if (!success)
                    {
                        return;
                    }

                    // done runs inside the try, so exceptions from later steps of the chain also
                    // end in the catch below and show the connection message.
                    if(done != null) done();
                }
                catch (Exception e)
                {
                    this.Quit(DEBUG.ReadableException(e));
                    DEBUG.PrintException(e);
                    System.Windows.Forms.MessageBox.Show("无法连接远程服务器，检查失败！");
                }
        }

        /// <summary>
        /// 检查并开始更新更新程序本身
        /// </summary>
        private void CheckUpdatorUpdateInfo(WelreZa.Updator.Action done)
        {
            this._view.SetStatusInfo("正在检查Updator是否有更新...");

            // Without a newer updater nothing is downloaded, and done still runs below.
            if (this._client.UpdateInfo.HasNewVersionUpdator)
            {
                bool success = true;

                this._client.QueryUpdatorUpdator((error) =>
                {
                    success = false;
                    this.Quit(error);
                });

                if (success)
                {
                    bool downloadSuccess = true;

                    this._view.SetStatusInfo("正在下载Updator...");
                    Console.WriteLine("U-2");
                    // Progress is ignored here; only the failure callback matters, through the
                    // flag.
                    this._client.UpdatorUpdateGroup.DownloadItems(
                        (item, index, count) =>
                        {
                        },
                        e =>
                        {
                            downloadSuccess = false;
                        }
                    );
                    if (downloadSuccess)
                    {
                        this._view.SetStatusInfo("正在更新Updator");

                        // Passes no progress or error callbacks, so this install reports nothing
                        // back to the view.
                        this._client.UpdatorUpdateGroup.InstallItems(null, null);
                    }
                    else
                    {
                        this._view.SafeUpdate(() =>
                            {
                                this._view.SetStatusInfo("下载Updator失败!");
                                this._view.SetQuiting();
                            }
                        );
                    }
                }
            }

            // Runs whatever happened above, including after Quit from a failed query or a failed
            // updater download, so the application check still follows.
            if(done != null)
                done();
        }

        /// <summary>
        /// 检查并开始更新程序
        /// </summary>
        private void CheckApplicationUpdateInfo()
        {
            this._view.SetStatusInfo("正在检查WelreZa是否有更新");

            if (_client.UpdateInfo.HasNewVersionApplication)
            {
                this._view.SetStatusInfo("发现新版本WelreZa.");

                bool success = true;

                this._client.QueryApplicationUpdator((error) =>
                {
                    success = false;
                    this.Quit(error);
                });

                // Quit has already set the failure status, so the frame stays on checking.
                if (!success) return; //如果获取更新信息失败，则退出

                ICheckingFrame<T> frame = this._view;

                this._view.SafeUpdate(() =>
                {
                    // Switching inside SafeUpdate, like the other view changes made from the pool
                    // thread.
                    ICheckDoneFrame<T> doneFrame = frame.SwitchToNextFrame();

                    doneFrame.SetTitle("可更新版本：" + this._client.ApplicationUpdateGroup.Version);
                    doneFrame.SetSubTitle("当前版本:" + this._client.LocalInfo.ApplicationVersion);
                    doneFrame.SetDescription(this._client.ApplicationUpdateGroup.Description);
                });

                // Skips the no-update branch below once the view has moved to the check-done
                // frame.
                return;
            }

            this._view.SafeUpdate(() =>
            {
                this._view.SetStatusInfo("没有发现可用的更新。");
                this._view.SetQuiting();
            });
        }

        /// <summary>
        /// 遇到无法继续的错误，进入退出程序
        /// </summary>
        /// <param name="message"></param>
        private void Quit(string message)
        {
            // Called from error callbacks and the catch block on whatever thread they run on;
            // unlike the no-update path, it does not go through SafeUpdate.
            this._view.SetStatusInfo("检查更新失败!");
            this._view.SetQuiting();
            Console.WriteLine(message);
        }

        /// <summary>
        /// 检查更新组是否需要更新
        /// </summary>
        /// <param name="updator"></param>
        /// <param name="checker"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        private bool IsNeedUpdate<T>(T updator, WelreZa.Updator.Func<T, bool> checker)
            where T : IUpdateGroup
        {
            // A forced group needs updating without consulting checker; for any other group,
            // checker's answer is returned as is.
            bool needUpdate = false;

            if (updator.IsForce())
            {
                needUpdate = true;
            }
            else
            {
                needUpdate = checker(updator);
            }

            return needUpdate;
        }
        #endregion

    }
}
