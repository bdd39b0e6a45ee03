/*
 * A browser control that shows HTML in a fixed page template and sends clicked links to
 * UriHelper.GoTo instead of opening them in place. Setting Text either passes a full page through
 * or wraps plain content in TextFormat, then goes through Html. Html either writes into the
 * existing document and raises this class's own DocumentCompleted, or assigns DocumentText when no
 * document exists yet. Navigate fetches a page in the background with WebClient, and the
 * completion handler feeds the result back through Text.
 */
using System;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using WelreZa.Utilities;
using System.Net;

namespace WelreZa.UI.Components
{
    public sealed class WebBrowser : System.Windows.Forms.WebBrowser
    {
        /// <summary>
        /// A composite format string: the doubled braces in the style rule become single braces
        /// after string.Format, and {0} receives the body content. BackColor is read on every get,
        /// so each formatted page uses the color current at that moment.
        /// </summary>
        string TextFormat
        {
            #region

            get
            {
                return @"<html><head></head>
<body style='margin:0;padding:0;font-family:SimSun;font-size:9pt;background-color:" + ColorHelper.ToHtmlColor(BackColor) + @"'>
<style>a{{color:#00f}}</style>
{0}
</body>
</html>";
            }

            #endregion
        }

        public Uri DefaultUri { get; set; }

        public string Html
        {
            get
            {
                return DocumentText;
            }

            set
            {                
                // When no document exists yet, DocumentText creates one and loads the page
                // asynchronously, so the OpenNew and Write calls below are skipped.
                if (Document == null)
                {
                    DocumentText = value;
                    return;
                }
                Document.OpenNew(true);
                Document.Write(value);
                // Only this write path raises the event; the DocumentText branch above does not.
                if (DocumentCompleted != null)
                {
                    DocumentCompleted(Document);
                }
            }
        }

        public override string Text
        {
            get
            {
                if (Document != null)
                {
                    if(Document.Body != null)
                    {
                        return Document.Body.InnerText;
                    }
                }            

                return string.Empty;
            }

            set
            {
                // Only a value containing the exact lowercase "<html>" counts as a full page;
                // anything else, including an "<HTML>" page, is wrapped. A null value throws at
                // this Contains call.
                if(value.Contains("<html>"))
                {
                    Html = value;
                }
                else
                {
                    // For example, Text = "hi" yields the template with "hi" inside the body;
                    // braces in the value are safe because it is a format argument, not the
                    // format.
                    Html = string.Format(TextFormat, value);
                }
            }
        }

        /// <summary>
        /// Backs BackColor instead of the base control's color; TextFormat is its only reader here.
        /// </summary>
        Color _backColor = SystemColors.Control;

        public override Color BackColor
        {
            get { return _backColor; }
            set { _backColor = value; }
        }

        /// <summary>
        /// Hides the base event with one that passes just the document.
        /// </summary>
        public new event Action<HtmlDocument> DocumentCompleted;

        public WebBrowser()
        {
            Init();
        }

        /// <summary>
        /// Because Init docks the control with DockStyle.Fill, it fills the container it adds
        /// itself to.
        /// </summary>
        public WebBrowser(System.Windows.Forms.Control.ControlCollection container)
        {
            Init();
            container.Add(this);
        }

        void Init()
        {
            // Navigation is allowed so that WebBrowser_Navigating can hand links to UriHelper.GoTo
            // instead of opening them in this control.
            AllowNavigation = true;
            AllowWebBrowserDrop = false;
            Dock = DockStyle.Fill;
            IsWebBrowserContextMenuEnabled = false;
            ScriptErrorsSuppressed = false;
            ScrollBarsEnabled = false;
            WebBrowserShortcutsEnabled = false;

            Navigating += WebBrowser_Navigating;
            NewWindow += webBrowser_NewWindow;

            // Loads an empty templated page so the background color applies before any content is
            // set.
            Html = string.Format(TextFormat, "");
        }

        void Navigate(string url, Encoding encoding)
        {
            try
            {
                WebClient client = new WebClient();
                client.Encoding = encoding;
                client.DownloadStringCompleted += client_DownloadStringCompleted;
                // Returns at once; errors raised while building the request are swallowed, and the
                // result arrives in client_DownloadStringCompleted.
                client.DownloadStringAsync(new Uri(url));
            }
            catch
            {
            }
        }

        void client_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            string htmlcontent = e.Result;
            // A null or empty result leaves the current page unchanged; otherwise Text decides
            // whether to wrap it.
            if (string.IsNullOrEmpty(htmlcontent) == false)
            {
                try
                {
                    Text = htmlcontent;
                }
                catch
                {
                }
            }
        }

        void webBrowser_NewWindow(object sender, CancelEventArgs e)
        {
            // Blocks every pop-up window.
            e.Cancel = true;
        }

        void WebBrowser_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            // Only a null URL, DefaultUri or about:blank loads inside the control; with DefaultUri
            // null, the Equals test is simply false. Any other link, such as a clicked http link,
            // is cancelled here and opened through UriHelper.GoTo.
            if (e.Url == null || (e.Url != null && (e.Url.Equals(DefaultUri) || e.Url.AbsoluteUri.Equals("about:blank"))))
            {
                e.Cancel = false;
                return;
            }
            e.Cancel = true;
            UriHelper.GoTo(e.Url.ToString());
        }
    }
}
