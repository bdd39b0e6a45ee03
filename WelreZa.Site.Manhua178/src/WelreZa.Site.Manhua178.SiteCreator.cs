/*
 * Builds the Site record for this source on each call: fixed id 5, a display name, UTF-8 page
 * encoding, the home page URI, a new Manhua178Analyzer to parse its pages, and required core
 * version 2.1.0.0.
 */
using System;
using System.Text;
using WelreZa.Core.Model;
using WelreZa.Core.Interfaces;

namespace WelreZa.Site.Manhua178
{
    public class SiteCreator : ISiteCreator
    {
        public SiteCreator()
        {
        }
        public WelreZa.Core.Model.Site Create()
        {
            return new WelreZa.Core.Model.Site
            {
                Id = 5,
                Name = "动漫之家",
                Encoding = Encoding.UTF8,
                PageUrl = new Uri("http://www.dmzj.com/"),
                Analyzer = new Manhua178Analyzer(),
                RequiredCoreVersion = new Version("2.1.0.0"),
            };
        }
    }
}
