using IxbeVo.Api.WCF;
using IxbeVo.Communication;

namespace ComicReader.Core.Captor
{
    /// <summary>
    /// The reader's client of the main program's download channel.
    /// </summary>
    public class DownChannelClient : WCFClientBase<IDownChannel>
    {
        protected override string Url
        {
            get { return "net.pipe://localhost/ixbevo.channel.downloader"; }
        }
    }
}
