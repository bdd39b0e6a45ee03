/*
 * Holds the shared main form and opens the site-selection dialog modally over the given owner,
 * passing it the main form and site list and returning the dialog result.
 */
#region

using System.Collections.Generic;
using System.Windows.Forms;
using WelreZa.Core.Model;

#endregion

namespace WelreZa.UI.Controllers
{
    public static class FormFactory
    {
        public static MainForm MainForm;


        /// <summary>
        /// 站点选择窗口
        /// </summary>
        public static DialogResult ShowSiteSelectingForm(IWin32Window owner, List<Site> sites)
        {
            var f = new SiteSelectingForm(MainForm, sites);
            return f.ShowDialog(owner);
        }
    }
}
