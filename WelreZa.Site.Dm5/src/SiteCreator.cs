/*
 * Builds the Site record that binds the home URL, UTF-8 page encoding, required core version and a
 * new Dm5Analyzer for parsing pages.
 */
using System;
using System.Text;
using WelreZa.Core.Interfaces;
using WelreZa.Core.Model;

namespace WelreZa.Site.Dm5
{
    public class SiteCreator : ISiteCreator
    {
        public WelreZa.Core.Model.Site Create()
        {
            return new WelreZa.Core.Model.Site()
            {
                Id = 1,
                Name = "动漫屋",
                Encoding = Encoding.UTF8,
                PageUrl = new Uri("http://www.dm5.com/"),
                Analyzer = new Dm5Analyzer(),
                RequiredCoreVersion = new Version("2.1.0.0"),
            };
        }
    }
}
