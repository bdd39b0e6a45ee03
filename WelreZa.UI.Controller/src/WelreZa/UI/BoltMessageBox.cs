/*
 * Sends message boxes, an update dialog and tip text to display callbacks that the host registers
 * through the Set methods. Until a callback is set, each call returns DialogResult.None, or for
 * the tip does nothing. Show and Show2 raise MessageBoxShowChange with true before their callback
 * and with false after it returns, so listeners can track when a box is open. The shorter Show
 * overloads fill in defaults and all reach the six-argument Show.
 */
using System;
using System.Windows.Forms;
using WelreZa.UI.New.Controller.Interface;

namespace WelreZa.UI
{
    public static class BoltMessageBox
    {
        /// <summary>
        /// Receives tip text from ShowTip and stays null until SetTipbar is called.
        /// </summary>
        private static Action<string> _tipbar;
        private static ShowMessageBoxDelegate _showMessageBox;
        private static ShowMessageBoxDelegate2 _showMessageBox2;
        private static ShowUpdateDialogDelegate _showUpdateDialog;

        /// <summary>
        /// Raised with true just before a Show or Show2 callback runs and with false once it
        /// returns.
        /// </summary>
        public static event Action<bool> MessageBoxShowChange;

        public static void SetMessageBox(ShowMessageBoxDelegate messageBox)
        {
            _showMessageBox = messageBox;
        }

        public static void SetMessageBox2(ShowMessageBoxDelegate2 messageBox)
        {
            _showMessageBox2 = messageBox;
        }

        public static void SetUpdateDialog(ShowUpdateDialogDelegate messageBox)
        {
            _showUpdateDialog = messageBox;
        }

        private static void OnMessageBoxShowChange(bool show)
        {
            // With no subscribers the event field is null, so it is checked before it is invoked.
            if (MessageBoxShowChange != null)
            {
                MessageBoxShowChange(show);
            }
        }

        public static DialogResult ShowUpdateBox(string title, string updateInfo)
        {
            // With no update dialog registered this returns None, which means neither OK nor Yes
            // to the IsOK and IsYes checks.
            return _showUpdateDialog != null ? _showUpdateDialog(title, updateInfo) : DialogResult.None;
        }

        public static Tuple<DialogResult, bool> Show(
            string msg,
            string caption,
            BoltMessageBoxButtons btnEnum,
            BoltMessageBoxIcon icoEnum,
            bool showCheckBox,
            string checkBoxText = "")
        {
            OnMessageBoxShowChange(true);
            // With no callback the pair is (None, false): no button chosen and the check box
            // reported as unchecked.
            var result = _showMessageBox != null
                ? _showMessageBox(msg, caption, btnEnum, icoEnum, showCheckBox, checkBoxText)
                : Tuple.Create(DialogResult.None, false);
            OnMessageBoxShowChange(false);
            return result;
        }

        public static Tuple<DialogResult, bool> Show(
            string msg,
            string caption,
            BoltMessageBoxButtons btnEnum,
            BoltMessageBoxIcon icoEnum)
        {
            // Defaults to no check box and empty check box text.
            return Show(msg, caption, btnEnum, icoEnum, false, "");
        }

        public static Tuple<DialogResult, bool> Show(
            string msg,
            string caption,
            BoltMessageBoxButtons btnEnum)
        {
            // Defaults to no icon as well.
            return Show(msg, caption, btnEnum, BoltMessageBoxIcon.None, false, "");
        }

        public static Tuple<DialogResult, bool> Show(string msg, string caption)
        {
            // Defaults to a single OK button.
            return Show(msg, caption, BoltMessageBoxButtons.OK, BoltMessageBoxIcon.None, false, "");
        }

        public static Tuple<DialogResult, bool> Show(string msg)
        {
            // Uses an empty caption.
            return Show(msg, "", BoltMessageBoxButtons.OK, BoltMessageBoxIcon.None, false, "");
        }

        /// <summary>
        /// Works like the six-argument Show but passes AnimationData to the second registered
        /// callback, which is set through SetMessageBox2.
        /// </summary>
        public static Tuple<DialogResult, bool> Show2(string msg, string caption, BoltMessageBoxButtons btnEnum, BoltMessageBoxIcon icoEnum, bool showCheckBox, string checkBoxText, AnimationData data)
        {
            OnMessageBoxShowChange(true);
            var result = _showMessageBox2 != null
                ? _showMessageBox2(msg, caption, btnEnum, icoEnum, showCheckBox, checkBoxText, data)
                : Tuple.Create(DialogResult.None, false);
            OnMessageBoxShowChange(false);
            return result;
        }

        public static void ShowTip(string info)
        {
            if (null != _tipbar)
            {
                _tipbar.UICall(info);
            }
        }

        public static void SetTipbar(Action<string> callback)
        {
            _tipbar = callback;
        }

    }
}
