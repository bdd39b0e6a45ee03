/*
 * A label that shows an episode part and an image part, each a lead text followed by a value;
 * every setter rebuilds Text from all four pieces. When both values are empty the label shows only
 * a not-started placeholder. Long text also gets a tooltip on mouse move.
 */
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace WelreZa.UI.Component
{
    public sealed class InfoDownStatus : Label
    {
        private string _episodeleadText;
        private string _episodeValue;

        private string _imageleadText;
        private string _imageValue;

        private ToolTip _toolTip = new ToolTip();

        private Point _lastMousePosition;

        public string EpisodeLeadText
        {
            get
            {
                // The placeholder replaces the episode lead while neither value is set; the image
                // lead is blanked at the same time so only the placeholder shows.
                if (string.IsNullOrEmpty(EpisodeValue) && string.IsNullOrEmpty(ImageValue))
                {
                    return "未开始下载";
                }
                return _episodeleadText;
            }
            set
            {
                _episodeleadText = value;
                Bind();
            }
        }

        public string EpisodeValue
        {
            get { return _episodeValue; }
            set
            {
                // Null is stored as an empty string, so Bind and the placeholder checks treat null
                // and empty alike.
                if (string.IsNullOrEmpty(value))
                {
                    _episodeValue = "";
                }
                else
                {
                    _episodeValue = value;
                }
                Bind();
            }
        }

        public string ImageLeadText
        {
            get
            {
                if (string.IsNullOrEmpty(EpisodeValue) && string.IsNullOrEmpty(ImageValue))
                {
                    return "";
                }
                return _imageleadText;
            }
            set
            {
                _imageleadText = value;
                Bind();
            }
        }

        public string ImageValue
        {
            get { return _imageValue; }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    _imageValue = "";
                }
                else
                {
                    _imageValue = value;
                }
                Bind();
            }
        }

        /// <summary>
        /// Both values are still null here, so each setter's Bind produces just the placeholder
        /// text.
        /// </summary>
        public InfoDownStatus(string episodeLead, string imageLead)
        {
            EpisodeLeadText = episodeLead;
            ImageLeadText = imageLead;
        }

        private void Bind()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(EpisodeLeadText);
            sb.Append(EpisodeValue);
            sb.Append(ImageLeadText);
            sb.Append(ImageValue);

            Text = sb.ToString();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Short texts of 16 characters or fewer get no tooltip.
            if (Text.Length <= 16)
            {
                return;
            }
            // Skipping repeated events at the same point avoids calling SetToolTip again with the
            // same text.
            if (_lastMousePosition == e.Location)
            {
                return;
            }
            _lastMousePosition = e.Location;
            _toolTip.SetToolTip(this, Text);
        }
    }
}
