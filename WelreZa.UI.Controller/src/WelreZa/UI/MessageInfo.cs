/*
 * Bundles the arguments of a message box into one object, whose Show and Show2 pass those values
 * on to BoltMessageBox.
 */
using System;
using System.Windows.Forms;

namespace WelreZa.UI
{
    /// <summary>
    /// Carries Format and TotalTime to the Show2 callback.
    /// </summary>
    public struct AnimationData
    {
        public string Format { get; set; }
        public int TotalTime { get; set; }
    }

    public sealed class MessageInfo
    {
        public string Message { get; set; }
        public string Caption { get; set; }
        public BoltMessageBoxButtons Button { get; set; }
        public BoltMessageBoxIcon ICO { get; set; }
        public bool ShowCheckBox { get; set; }
        public string CheckBoxText { get; set; }

        /// <summary>
        /// If this is never set, it holds the default struct, with a null Format and a TotalTime of
        /// 0.
        /// </summary>
        public AnimationData AnimationInfo { get; set; }

        /// <summary>
        /// Does not use AnimationInfo, since only Show2 passes it on.
        /// </summary>
        public Tuple<DialogResult, bool> Show()
        {
            return BoltMessageBox.Show(Message, Caption, Button, ICO, ShowCheckBox, CheckBoxText);
        }

        public Tuple<DialogResult, bool> Show2()
        {
            return BoltMessageBox.Show2(Message, Caption, Button, ICO, ShowCheckBox, CheckBoxText, AnimationInfo);
        }
    }
}
