/*
 * Shows a cancel prompt through a delegate installed with SetMessageBox. MessageBoxShowChange is
 * raised with true before the prompt and false after it, so listeners can react while it is open.
 */
using System;
using System.Windows.Forms;

namespace WelreZa.UI
{
  public static class CancelMessageBox
  {
    private static Func<Tuple<DialogResult, bool>> _showMessageBox;

    public static event Action<bool> MessageBoxShowChange;

    public static void SetMessageBox(Func<Tuple<DialogResult, bool>> messageBox)
    {
      _showMessageBox = messageBox;
    }

    private static void OnMessageBoxShowChange(bool show)
    {
      if (MessageBoxShowChange != null)
      {
        MessageBoxShowChange(show);
      }
    }

    public static Tuple<DialogResult, bool>  Show()
    {
      OnMessageBoxShowChange(true);
      // With no delegate installed, it returns (No, false) without showing anything.
      var result = _showMessageBox != null ?
        _showMessageBox() :
        Tuple.Create(DialogResult.No, false);
      OnMessageBoxShowChange(false);

      return result;
    }
  }
}
