/*
 * Wraps a Lua function behind typed message-box and update-dialog delegates, and pushes comic
 * status lists into Lua as nested tables. Each wrapper pushes its arguments in a fixed order,
 * calls with one result and maps the returned string to a DialogResult; enums travel as their
 * names, not their numbers.
 */
using System;
using System.Collections.Generic;
using System.Text;
using IxbeVo.UI.Core.Bolt;
using WelreZa.Core.Extension;
using IxbeVo.UI.Core;
using System.Windows.Forms;

namespace WelreZa.UI
{
    public static class LuaDSLExtension
    {
        public static ShowMessageBoxDelegate ToShowMessageBox(this IntPtr L)
        {
            return L.ToFunc<string, string, BoltMessageBoxButtons, BoltMessageBoxIcon, bool, string, Tuple<DialogResult, bool>>(
                (string message, string caption, BoltMessageBoxButtons buttonEnum, BoltMessageBoxIcon icoEnum, bool showCheckBox, string checkBoxText) =>
                {
                    L.PushString(message);
                    L.PushString(caption);
                    L.PushString(buttonEnum.ToString());
                    L.PushString(icoEnum.ToString());
                    L.PushBool(showCheckBox);
                    L.PushString(checkBoxText);
                    // The 6 must equal the number of values pushed above, so adding a parameter
                    // means changing this count too.
                    L.Call(6, 1);
                    // The single result at the stack top (-1) is read as a string/bool pair; the
                    // string is turned into a DialogResult and the bool is returned unchanged.
                    Tuple<string, bool> values = L.GetTuple(-1, LuaExtension.GetString, LuaExtension.GetBool);
                    var dialogResult = values.Item1.ToDialogResult();
                    return Tuple.Create(dialogResult, values.Item2);
                }).ConvertTo<ShowMessageBoxDelegate>();
        }

        public static ShowMessageBoxDelegate2 ToShowMessageBox2(this IntPtr L)
        {
            return L.ToFunc<string, string, BoltMessageBoxButtons, BoltMessageBoxIcon, bool, string, AnimationData, Tuple<DialogResult, bool>>(
                (string message, string caption, BoltMessageBoxButtons buttonEnum, BoltMessageBoxIcon icoEnum, bool showCheckBox, string checkBoxText, AnimationData animationData) =>
                {
                    L.PushString(message);
                    L.PushString(caption);
                    L.PushString(buttonEnum.ToString());
                    L.PushString(icoEnum.ToString());
                    L.PushBool(showCheckBox);
                    L.PushString(checkBoxText);
                    // AnimationData is split into its total time and its format, which makes eight
                    // arguments, hence Call(8, 1).
                    L.PushInt32(animationData.TotalTime);
                    L.PushString(animationData.Format);
                    L.Call(8, 1);
                    Tuple<string, bool> values = L.GetTuple(-1, LuaExtension.GetString, LuaExtension.GetBool);
                    var dialogResult = values.Item1.ToDialogResult();
                    return Tuple.Create(dialogResult, values.Item2);
                }).ConvertTo<ShowMessageBoxDelegate2>();
        }

        public static ShowUpdateDialogDelegate ToShowUpdateDialog(this IntPtr L)
        {
            return L.ToFunc<string, string, DialogResult>(
                (string title, string updateText) =>
                {
                    L.PushString(title);
                    L.PushString(updateText);
                    // Two arguments and one result: the returned string alone becomes the
                    // DialogResult.
                    L.Call(2, 1);
                    return L.GetString(-1).ToDialogResult();
                }).ConvertTo<ShowUpdateDialogDelegate>();
        }

        /// <summary>
        /// Leaves one new table on the stack: a 1-based array where each entry is {UUID, download
        /// status name, task status name}; an empty list yields an empty table.
        /// </summary>
        public static void PushComicInfoList(this IntPtr L, List<ComicBehaviorStatus> comicInfos)
        {
            XLLuaRuntime.lua_newtable(L);
            int index = 1;
            foreach (var info in comicInfos)
            {
                XLLuaRuntime.lua_newtable(L);
                L.PushInt32(info.UUID);
                // lua_rawseti pops the top value into the table at -2, so the fields land in the
                // inner table at slots 1, 2 and 3.
                XLLuaRuntime.lua_rawseti(L, -2, 1);
                L.PushString(info.DownloadStatus.ToString());
                XLLuaRuntime.lua_rawseti(L, -2, 2);
                L.PushString(info.TaskStatus.ToString());
                XLLuaRuntime.lua_rawseti(L, -2, 3);
                // The inner table is now on top and the outer table at -2, so this pops the inner
                // one into the outer array; the second comic lands at index 2.
                XLLuaRuntime.lua_rawseti(L, -2, index);
                index++;
            }
        }
    }
}
