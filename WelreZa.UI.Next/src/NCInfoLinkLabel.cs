/*
 * A LinkLabel that shows a lead text followed by content, with only the content acting as the
 * link. A click opens Link through UriHelper.RedirectTo, and nothing happens while Link is null.
 */
using System;
using System.Windows.Forms;
using WelreZa.Utilities;

namespace WelreZa.UI.Next
{
    public sealed class NCInfoLinkLabel : LinkLabel
    {

        private string _leadText = string.Empty;
        private string _content = string.Empty;
        private Uri _link;
        public NCInfoLinkLabel(string lead_text)
        {
            BindLinkEvent();
            this.LeadText = lead_text;

        }

        private void LinkLabel_Click(object sender, EventArgs e)
        {
            if (this.Link == null)
            {
                return;
            }
            UriHelper.RedirectTo(this.Link.ToString());
        }

        private void BindLinkEvent()
        {
            this.Click += LinkLabel_Click;
        }

        /// <summary>
        /// Rebuilds the text and the link range. Example: lead "Ver " (4 characters) and content
        /// "1.2" give the text "Ver 1.2" with LinkArea(4, 3).
        /// </summary>
        public void Bind()
        {
            this.Text = this.LeadText + this.Content;
            this.LinkArea = new LinkArea(this.LeadText.Length, this.Content.Length);
        }

        public string LeadText
        {
            get { return _leadText; }
            set
            {
                _leadText = value;
                Bind();
            }
        }

        public string Content
        {
            get { return _content; }
            set
            {
                // Null or empty content is replaced by a placeholder text, so the link range is
                // never empty.
                if (string.IsNullOrEmpty(value))
                {
                    _content = "载入中...";
                }
                else
                {
                    _content = value;
                }
                Bind();
            }
        }

        public Uri Link
        {
            get { return _link; }
            // Unlike LeadText and Content, setting Link does not rebuild the text.
            set { _link = value; }
        }
    }


}
