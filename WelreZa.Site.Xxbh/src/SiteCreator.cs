/*
 * Builds the fixed Site record for this site, with id 7, UTF-8 encoding, start page URL and
 * required core version, and an XxbhAnalyzer to parse its pages.
 */
using WelreZa.Core.Interfaces;
using System;
using System.Text;

namespace WelreZa.Site.Xxbh
{
  public class SiteCreator : ISiteCreator
  {
    #region ISiteCreator 成员

    public Core.Model.Site Create()
    {
      return new Core.Model.Site()
      {
        Id = 7,
        Name = "新新漫画",
        Encoding = Encoding.UTF8,
        PageUrl = new Uri("http://comic.xxbh.net/"),
        Analyzer = new XxbhAnalyzer(),
        RequiredCoreVersion = new Version("2.1.0.0")
      };
    }
    #endregion
  }
}
