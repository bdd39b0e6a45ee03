/*
 * Declares IUIEngine, a UI engine that runs and marshals work through Invoke when InvokeRequired
 * is set. It also declares IManager, which is initialised with a progress-message callback.
 */
using System;
using System.Windows.Forms;
using WelreZa.Download;
using WelreZa.UI;
using WelreZa.UI.Controller;
using IxbeVo.UI.Core.XLBolt;
using IxbeVo.UI.Core.Bolt;
using IxbeVo.Api.WCF;
using WelreZa.Configuration;
using WelreZa.Core.Model;
using WelreZa.Controller.Communication.WCF;
using System.ServiceModel;
using IxbeVo.Communication;

namespace WelreZa.UI.Controller
{
    public interface IUIEngine
    {
        void Run();
        void Invoke(Action action);
        bool InvokeRequired { get; }
    }
}
namespace WelreZa.UI.New.Controller.Interface
{
    interface IManager
    {
        /// <summary>
        /// Progress is reported as text messages through the callback.
        /// </summary>
        void Init(Action<String> progress);
    }
}
