using System;

namespace WelreZa.UI.Next
{
    /// <summary>
    /// A click toggles the mark. Like a check box, any change of Cheked, by click or by code,
    /// raises CheckStatusChanged.
    /// </summary>
    public abstract class CheckWidget : ClickWidget
    {
        private bool cheked;

        public event Action<bool> CheckStatusChanged;

        public bool Cheked {
            get {
                return cheked;
            }
            set {
                if (value != cheked) {
                    cheked = value;
                    CheckStatusChanged?.Invoke (value);
                    Invalidate ();
                }
            }
        }

        protected override void OnClick ()
        {
            Cheked = !Cheked;
        }
    }
}
