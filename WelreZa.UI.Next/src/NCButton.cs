using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace WelreZa.UI.Next
{
    /// <summary>
    /// A push button, or with LinkedLabelStyle a link text that underlines under the pointer.
    /// </summary>
    public class NCButton : ClickWidget
    {
        private string text;
        private bool linkedLabelStyle;

        public event Action Click;

        public string Text {
            get {
                return text;
            }
            set {
                // Repaints only on a real change, so setting the same text again causes no
                // Invalidate.
                if (value != text) {
                    text = value;
                    Invalidate ();
                }
            }
        }

        public bool LinkedLabelStyle {
            get {
                return linkedLabelStyle;
            }
            set {
                if (value != linkedLabelStyle) {
                    linkedLabelStyle = value;
                    Invalidate ();
                }
            }
        }

        protected override void OnClick ()
        {
            Click?.Invoke ();
        }

        protected override void OnPaint (object sender, PaintEventArgs paintEventArgs)
        {
            var g = paintEventArgs.Graphics;
            var rect = paintEventArgs.ClipRectangle;

            if (LinkedLabelStyle) {
                var color = Enable ? SystemColors.HotTrack : SystemColors.GrayText;
                // The link is underlined only while enabled and in any status other than Normal,
                // i.e. hovered or pressed.
                var style = Enable && Status != WidgetStatus.Normal ? FontStyle.Underline : FontStyle.Regular;
                // This font only changes the style of Control.Font, and it is disposed as soon as
                // the text is drawn.
                using (var font = new Font (Control.Font, style)) {
                    TextRenderer.DrawText (g, Text, font, rect, color, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                }
            } else {
                // Disabled wins over any pointer status; Active draws pressed, Hover draws hot.
                var state = !Enable ? PushButtonState.Disabled
                    : Status == WidgetStatus.Active ? PushButtonState.Pressed
                    : Status == WidgetStatus.Hover ? PushButtonState.Hot : PushButtonState.Normal;
                ButtonRenderer.DrawButton (g, rect.Clip (0, 3, 0, 3), Text, Control.Font, false, state);
            }
        }

        /// <summary>
        /// Overridden with nothing, because OnPaint already draws the disabled look of both styles
        /// (GrayText, PushButtonState.Disabled).
        /// </summary>
        protected override void OnPaintDisable (Graphics graphics, PaintEventArgs paintEventArgs)
        {
        }
    }
}
