/*
 * Adds extension checks for common DialogResult values and turns a result name into a
 * DialogResult.
 */
using System;
using System.Windows.Forms;

namespace WelreZa.UI
{
    public static class DialogResultExtension
    {
        public static bool IsOK(this DialogResult result)
        {
            return result == DialogResult.OK;
        }

        public static bool IsYes(this DialogResult result)
        {
            return result == DialogResult.Yes;
        }

        public static bool IsCancel(this DialogResult result)
        {
            return result == DialogResult.Cancel;
        }

        /// <summary>
        /// The result a script names ("OK", "Cancel", ...); any other name is None.
        /// </summary>
        public static DialogResult ToDialogResult(this string result)
        {
            DialogResult value;
            // This overload of Enum.TryParse matches names case-sensitively, so "Cancel" gives
            // Cancel but "cancel" gives None. It also accepts numeric text, so "2" gives Cancel,
            // while null gives None.
            return Enum.TryParse(result, out value) ? value : DialogResult.None;
        }
    }
}
