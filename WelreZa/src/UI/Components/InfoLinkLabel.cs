/*
 * A WinForms link label that shows a lead text followed by a content text. Only the content part
 * is the link. Every setter of either part calls Bind, which rebuilds Text and LinkArea. A click
 * passes Link to UriHelper.RedirectTo, or does nothing while Link is null.
 */
using System;

namespace WelreZa.UI.Components
{
    public sealed class InfoLinkLabel : System.Windows.Forms.LinkLabel
    {
        private string _leadText = string.Empty;
        private string _content = string.Empty;
        private System.Uri _link;

        public string LeadText
        {
            get { return _leadText; }
            set { _leadText = value; Bind(); }
        }
        public string Content
        {
            get { return _content; }
            set
            {
                // A null or empty value is replaced by a fixed placeholder text, so content set
                // through this setter is never empty.
                if (string.IsNullOrEmpty(value))
                    _content = "载入中...";
                else
                    _content = value;
                Bind();
            }
        }
        public System.Uri Link { get { return _link; } set { this._link = value; } }

        public InfoLinkLabel(string lead_text)
        {
            BindLinkEvent();

            // Content is still empty at this point, so this first Bind leaves a zero-length link
            // area until Content is assigned.
            this.LeadText = lead_text;
        }

        public void Bind()
        {
            this.Text = this.LeadText + this.Content;
            // Example: LeadText "By: " (4 chars) and Content "Name" give LinkArea(4, 4), so
            // exactly the content is clickable.
            this.LinkArea = new System.Windows.Forms.LinkArea(this.LeadText.Length, this.Content.Length);
        }

        private void BindLinkEvent()
        {
            this.Click += new EventHandler(LinkLabel_Click);
        }

        private void LinkLabel_Click(object sender, EventArgs e)
        {
            if (this.Link == null)
                return;
            Utilities.UriHelper.RedirectTo(this.Link.ToString());
        }
    }
}
