using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace WelreZa.UI.Next
{
    /// <summary>
    /// Canvas widget.
    /// </summary>
    public abstract class CanvasWidget
    {
        /// <summary>
        /// The visiable.
        /// </summary>
        private bool visiable = true;
        
        /// <summary>
        /// The enable.
        /// </summary>
        private bool enable = true;

        /// <summary>
        /// The envolop.
        /// </summary>
        private Rectangle envolop;

        /// <summary>
        /// The control.
        /// </summary>
        private Control control;

        /// <summary>
        /// The name.
        /// </summary>
        private string name;

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name {
            get {
                return name;
            }
            set {
                name = value;
            }
        }
        

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="WelreZa.UI.Next.CanvasWidget"/> is visiable.
        /// </summary>
        /// <value><c>true</c> if visiable; otherwise, <c>false</c>.</value>
        public bool Visable {
            get {
                return visiable;
            }
            set {
                if (value != visiable) {
                    visiable = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="WelreZa.UI.Next.CanvasWidget"/> is enable.
        /// </summary>
        /// <value><c>true</c> if enable; otherwise, <c>false</c>.</value>
        public bool Enable {
            get {
                return enable;
            }
            set {
                if (value != enable) {
                    enable = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the envolop.
        /// </summary>
        /// <value>The envolop.</value>
        public Rectangle Envolop {
            get {
                return envolop;
            }
            set {
                // Unlike the flags, moving the area does not invalidate either the old or the new
                // rectangle.
                envolop = value;
            }
        }

        /// <summary>
        /// Gets or sets the control.
        /// </summary>
        /// <value>The control.</value>
        public Control Control {
            get {
                return control;
            }
            set {
                // Attaching a control does not trigger a repaint.
                if (value != control) {
                    control = value;
                }
            }
        }

        /// <summary>
        /// Invalidate this instance.
        /// </summary>
        public void Invalidate ()
        {
            // Repaints only when a host control is attached and the area is non-empty, so state
            // changed before either is set is not redrawn until the control next paints.
            if (control != null && !envolop.IsEmpty) {
                control.Invalidate (envolop);
            }
        }

        /// <summary>
        /// Draws the widget.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Paint event arguments.</param>
        public void DrawWidget (object sender, PaintEventArgs e)
        {
            // A hidden widget draws nothing, not even the disabled pass.
            if (!Visable) {
                return;
            }

            // The arguments are rebuilt with Envolop as the clip rectangle, so subclasses lay out
            // against the widget's own area rather than the control's dirty region.
            OnPaint (sender, new PaintEventArgs (e.Graphics, Envolop));
            if (!Enable) {
                // The disabled pass runs after the normal paint, so whatever it draws lands on top
                // of the content.
                OnPaintDisable (e.Graphics, new PaintEventArgs (e.Graphics, Envolop));
            }
        }

        /// <summary>
        /// Raises the paint event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="paintEventArgs">Paint event arguments.</param>
        protected abstract void OnPaint(object sender,PaintEventArgs paintEventArgs);

        /// <summary>
        /// Raises the paint disable event.
        /// </summary>
        /// <param name="graphics">Graphics.</param>
        /// <param name="paintEventArgs">Paint event arguments.</param>
        protected abstract void OnPaintDisable(Graphics graphics, PaintEventArgs paintEventArgs);
    }


    /// <summary>
    /// NClabel.
    /// </summary>
    public class NCLabel : CanvasWidget
    {
        private string text;
        private Color foreColor;

        public event Action<string> TextChanged;

        public string Text {
            get {
                return text;
            }
            set {
                if (value != text) {
                    text = value;
                    // Handlers run before the repaint request and only when the text actually
                    // differs.
                    TextChanged?.Invoke(text);
                    Invalidate ();
                }
            }
        }

        public Color ForeColor {
            get{ 
                return foreColor;
            }
            set {
                if (value != foreColor) {
                    foreColor = value;
                    Invalidate ();
                }
            }
        }


        /// <summary>
        /// Ons the paint.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="paintEventArgs">Paint event arguments.</param>
        protected override void OnPaint (object sender, PaintEventArgs paintEventArgs)
        {
            var g = paintEventArgs.Graphics;
            var envelop = paintEventArgs.ClipRectangle.Clip (5, 5, 5, 5);

            g.SmoothingMode = SmoothingMode.HighQuality;
            g.InterpolationMode = InterpolationMode.Bicubic;
            
            var foreColor = ForeColor;

            // The brush is disposed after every paint.
            using (var brush = foreColor.ToBrush ()) {
                // Needs Control set at paint time, since its Font is used for measuring and
                // drawing.
                var textSize = g.MeasureString (Text, Control.Font);
                // Centres within the clipped area; e.g. width 100 and text width 40 give x = X +
                // 30. Text wider than the area gives a negative offset and overflows both sides.
                var x = envelop.X + (envelop.Width - textSize.Width) / 2;
                var y = envelop.Y + (envelop.Height - textSize.Height)/ 2;
                
                
                g.DrawString (Text, Control.Font, brush, x, y);
            }

        }

        /// <summary>
        /// Raises the paint disable event.
        /// </summary>
        /// <param name="graphics">Graphics.</param>
        /// <param name="paintEventArgs">Paint event arguments.</param>
        protected override void OnPaintDisable (Graphics graphics, PaintEventArgs paintEventArgs)
        {
        }
    }
}
