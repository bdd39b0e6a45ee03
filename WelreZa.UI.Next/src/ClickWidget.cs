namespace WelreZa.UI.Next
{
    /// <summary>
    /// A widget that follows the pointer routed to it by its row: hover, press, and a click when the
    /// press is released inside it.
    /// </summary>
    public abstract class ClickWidget : CanvasWidget
    {
        private WidgetStatus status = WidgetStatus.Normal;

        public WidgetStatus Status {
            get {
                return status;
            }
            private set {
                if (value != status) {
                    status = value;
                    Invalidate ();
                }
            }
        }

        protected abstract void OnClick ();

        public void MouseDown (object sender, ItemMouseEventArgs e)
        {
            if (Visable && Enable && Envolop.Contains (e.Location)) {
                Status = WidgetStatus.Active;
            }
        }

        public void MouseMove (object sender, ItemMouseEventArgs e)
        {
            // A pressed widget stays pressed until the button is released.
            if (Status != WidgetStatus.Active) {
                Status = Visable && Enable && Envolop.Contains (e.Location) ? WidgetStatus.Hover : WidgetStatus.Normal;
            }
        }

        public void MouseUp (object sender, ItemMouseEventArgs e)
        {
            bool click = Status == WidgetStatus.Active && Envolop.Contains (e.Location);
            Status = click ? WidgetStatus.Hover : WidgetStatus.Normal;
            if (click && Enable) {
                OnClick ();
            }
        }

        public void MouseLeave (object sender, ItemMouseLeaveEventArgs e)
        {
            Status = WidgetStatus.Normal;
        }
    }
}
