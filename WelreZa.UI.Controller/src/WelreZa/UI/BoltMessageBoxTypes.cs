/*
 * Defines the button and icon choices, and the delegate shapes through which the Bolt message box,
 * its animated variant and the update dialog are called.
 */
using System;
using System.Net.Sockets;
using System.Windows.Forms;
using IxbeVo.Communication;
using IxbeVo.Api.WCF;


namespace WelreZa.UI
{
    /// <summary>
    /// 对话框按钮控制
    /// </summary>
    public enum BoltMessageBoxButtons 
    {
        OK,
        OKCancel,
        AbortRetryIgnore,
        YesNoCancel,
        YesNo,
        RetryCancel
    }

    /// <summary>
    /// 对话框图标控制
    /// </summary>
    public enum BoltMessageBoxIcon
    {
        /// <summary>
        /// Aliases share values, so Error equals Stop and Exclamation equals Warning. Converting 16
        /// back to a name yields only one of them.
        /// </summary>
        None = 0,
        Error = 16,
        Stop = 16,
        Hand = 24,
        Question = 32,
        Exclamation = 48,
        Warning = 48,
        Information = 64,
        Asterisk = 64
    };

    public delegate Tuple<DialogResult, bool> ShowMessageBoxDelegate(string message, string caption, BoltMessageBoxButtons btnEnum, BoltMessageBoxIcon icoEnum, bool showCheckBox, string checkBoxText);

    public delegate Tuple<DialogResult, bool> ShowMessageBoxDelegate2(string message, string caption, BoltMessageBoxButtons btnEnum, BoltMessageBoxIcon icoEnum, bool showCheckBox, string checkBoxText, AnimationData animationData);

    public delegate DialogResult ShowUpdateDialogDelegate(string title, string updateText);
}
