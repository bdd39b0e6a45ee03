/*
 * Asks the application instance listening on a local named-pipe WCF endpoint to show itself, by
 * calling Show on the channel through the base class Query helper.
 */
using IxbeVo.Api.WCF;
using IxbeVo.Communication;

namespace WelreZa.Controller.Communication.WCF
{
    public sealed class ApplicationChannelClient : WCFClientBase<IApplicationChannel>
    {
        #region FieldDefine

        /// <summary>
        /// A net.pipe address is reachable only from processes on the same machine.
        /// </summary>
        protected override string Url
        {
            get
            {
                return "net.pipe://localhost/ixbevo.channel.application";
            }
        }

        #endregion

        #region Behavior

        public void ShowExistInstanceSync()
        {
            Query( ( channel ) =>
            {
                channel.Show();
            }, null );
        }

        #endregion
    }
}
