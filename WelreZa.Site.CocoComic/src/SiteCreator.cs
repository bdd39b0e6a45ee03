/*
 * Creates the site descriptor that pairs the home URL, the system default encoding and the
 * required core version with a new CocoComicAnalyzer that does all parsing.
 */
using System;
using WelreZa.Core.Interfaces;
using WelreZa.Core.Model;

namespace WelreZa.Site.CocoComic
{
    public class SiteCreator : ISiteCreator
    {
        #region ISiteCreator 成员

        public Core.Model.Site Create()
        {
            return new Core.Model.Site
            {   Id = 6,
                Name = "可可漫画",
                Encoding = System.Text.Encoding.Default,
                PageUrl = new Uri("http://www.cococomic.com/"),
                Analyzer = new CocoComicAnalyzer(),
                RequiredCoreVersion = new Version("2.1.0.0") 
            };
        }

        #endregion
    }
}
