/*
 * Asks the updater service, over a local WCF named pipe, whether a newer application version
 * exists, and reports the result or failure through the caller's callbacks.
 */
using System;
using System.Windows.Forms;
using IxbeVo.Api.WCF;
using IxbeVo.Communication;
using WelreZa.UI;

namespace WelreZa.Controller.Communication.WCF
{
    public sealed class UpdatorChannelClient : WCFClientBase<IUpdatorChannel>
    {
        protected override string Url
        {
            get {
                return "net.pipe://localhost/ixbevo.channel.updator";
            }
        }

        public void QueryAppHasNewVersionAsync(Action<ApplicationUpdateInfo> complated, Action onError)
        {
            // The success callback gets whatever CheckAppUpdate returns; on failure the user sees
            // an error box first, then onError runs.
            QueryAsync(updator => {
                complated(updator.CheckAppUpdate());
            },e => {
                BoltMessageBox.Show("检查失败！", "更新提示", BoltMessageBoxButtons.OK, BoltMessageBoxIcon.Error, false, "");
                onError();
            });
        }
    }
}
