/*
 * Builds this source's site description: a fixed id and display name, UTF-8 page encoding, the
 * home address, a new U17Analyzer for its pages, and a required core version.
 */
using WelreZa.Core.Interfaces;
using System;
using System.Text;

namespace WelreZa.Site.U17
{
    public class SiteCreator:ISiteCreator
    {
        public SiteCreator()
        {
        }
        public WelreZa.Core.Model.Site Create()
        {
            return new Core.Model.Site()
            {
                Id = 2,
                Name = "有妖气",
                Encoding = Encoding.UTF8,
                PageUrl = new Uri("http://www.u17.com/"),
                Analyzer = new U17Analyzer(),
                RequiredCoreVersion = new Version(2, 1, 0, 0)
            };
        }
    }
}
