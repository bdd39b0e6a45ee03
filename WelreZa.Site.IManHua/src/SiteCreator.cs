/*
 * Builds the site descriptor that registers IManHuaAnalyzer under id 13, with the site's root URL,
 * the platform default encoding and a required core version of 2.1.0.0.
 */
using WelreZa.Core.Interfaces;
using WelreZa.Core.Model;
using System;
using System.Text;

namespace WelreZa.Site.IManHua
{
    public class SiteCreator : ISiteCreator
    {
        public WelreZa.Core.Model.Site Create()
        {
            WelreZa.Core.Model.Site result = new WelreZa.Core.Model.Site();

            result.Id = 13;
            result.Name = "爱漫画";
            result.Encoding = Encoding.Default;
            result.PageUrl = new Uri("http://www.imanhua.com/");
            result.Analyzer = new IManHuaAnalyzer();
            result.RequiredCoreVersion = new Version("2.1.0.0");

            return result;
        }
    }
}
