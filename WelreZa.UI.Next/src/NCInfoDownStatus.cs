/*
 * A panel that shows two stacked lines of download status, each made of a lead text followed by a
 * value. Every property setter stores its value and then calls Bind, which rebuilds both label
 * texts, the combined tooltip text and the length of the longer line. Until either value is
 * non-empty, the episode line shows a fixed placeholder and the image line is blank. Resizing
 * splits the height evenly between the two labels. Moving the mouse over the panel shows the full
 * text as a tooltip once a line is longer than 16 characters.
 */
namespace WelreZa.UI.Next {
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    public sealed class NCInfoDownStatus : Panel {
        private Point _lastMousePosition;
        private string _episodeleadText;
        private string _episodeValue;
        private string _imageleadText;
        private string _imageValue;
        private Label _episodeLabel;
        private Label _imageLabel;
        /// <summary>
        /// Length of the longer label line, set by Bind and compared with 16 in OnMouseMove.
        /// </summary>
        private int textLength;

        public string EpisodeLeadText {
            get {
                // With both values empty, a fixed placeholder replaces the stored lead, so the
                // stored lead only appears once some value has been set.
                if (string.IsNullOrEmpty(EpisodeValue) &&
                    string.IsNullOrEmpty(ImageValue)) {
                    return "未开始下载";
                }

                return _episodeleadText;
            }
            set {
                _episodeleadText = value;
                Bind();
            }
        }

        public string EpisodeValue {
            get {
                return _episodeValue;
            }
            set {
                // Null and empty are both stored as an empty string, so after the first set the
                // getter never returns null.
                if (string.IsNullOrEmpty(value)) {
                    _episodeValue = "";
                } else {
                    _episodeValue = value;
                }

                Bind();
            }
        }

        public string ImageLeadText {
            get {
                if (string.IsNullOrEmpty(EpisodeValue) &&
                    string.IsNullOrEmpty(ImageValue)) {
                    return "";
                }

                return _imageleadText;
            }
            set {
                _imageleadText = value;
                Bind();
            }
        }

        public string ImageValue {
            get {
                return _imageValue;
            }
            set {
                if (string.IsNullOrEmpty(value)) {
                    _imageValue = "";
                } else {
                    _imageValue = value;
                }

                Bind();
            }
        }
        ToolTip _toolTip = new ToolTip();
        /// <summary>
        /// Both lines joined by a newline; Bind rebuilds it and OnMouseMove uses it as the tooltip.
        /// </summary>
        string text = "";
        public NCInfoDownStatus() {
            _imageLabel = new Label() { Dock = DockStyle.Top };
            _episodeLabel = new Label() { Dock = DockStyle.Top };

            // Top-docked controls are laid out starting from the last one added, so the episode
            // label sits above the image label.
            Controls.Add(_imageLabel);
            Controls.Add(_episodeLabel);
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
        }

        /// <summary>
        /// Chaining to the parameterless constructor creates the labels first; the setters below
        /// call Bind, which reads both labels.
        /// </summary>
        public NCInfoDownStatus(string episodeLead, string imageLead)
            : this() {
            EpisodeLeadText = episodeLead;
            ImageLeadText = imageLead;
        }

        private void Bind() {
            _episodeLabel.Text = EpisodeLeadText + EpisodeValue;
            _imageLabel.Text = ImageLeadText + ImageValue;
            text = _episodeLabel.Text + Environment.NewLine + _imageLabel.Text;
            textLength = Math.Max(_episodeLabel.Text.Length, _imageLabel.Text.Length);
        }

        protected override void OnSizeChanged(EventArgs e) {
            base.OnSizeChanged(e);
            // Guards against a size change that arrives before the constructor has created the
            // labels.
            if (_episodeLabel != null && _imageLabel != null) {
                // Integer division, so a height of 41 gives each label 20 pixels.
                _episodeLabel.Size = new Size(_episodeLabel.Width, Height / 2);
                _imageLabel.Size = new Size(_imageLabel.Width, Height / 2);
            }
        }
        protected override void OnMouseMove(MouseEventArgs e) {
            base.OnMouseMove(e);
            // For example, lines of 10 and 17 characters give textLength 17 and continue; if both
            // are 16 or shorter, no tooltip is set.
            if (textLength <= 16)
                return;
            // A repeated position would reset the tooltip, so it is skipped.
            if (_lastMousePosition == e.Location) {

                return;

            }
            _lastMousePosition = e.Location;
            _toolTip.SetToolTip(this, text);
        }
        string TruncateTitle(string title)
        {
            // 截断结果
            string result = "";
            // 添加后缀
            string tail = "...";
            // 测量对象
            Graphics g = CreateGraphics();
            // 测量
            float originalWidth;
            float tailWidth;
            originalWidth = g.MeasureString(title, Font).Width;
            // 免测量
            if (originalWidth < Width)
            {
                return title;
            }
            // 测量截断
            tailWidth = g.MeasureString(tail, Font).Width;
            float resultWidth = Width - tailWidth;
            if (originalWidth >= Width)
            {
                // 逐个测量并添加
                for (int si = 0; si < title.Length; si++)
                {
                    result += title[si];
                    if (g.MeasureString(result, Font).Width >= resultWidth)
                    {
                        break;
                    }
                }
            }
            // 回收并返回
            g.Dispose();
            return result + tail;
        }
    }
}
