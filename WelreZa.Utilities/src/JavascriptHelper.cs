using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace WelreZa.Utilities
{
    /// <summary>
    /// 解包 eval(function(p,a,c,k,e,d){...}('代码',进制,个数,'词1|词2'.split('|'),0,{})) 形式的脚本
    /// </summary>
    public static class JavascriptHelper
    {
        private const string Digits = "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";

        /// <summary>
        /// Each word of the code whose value in the given base (up to 62) indexes a non-empty word
        /// of the list is replaced by that word; other words stay as they are.
        /// </summary>
        public static string Decode(string script)
        {
            var m = Regex.Match(script, @"}\s*\(\s*'((?:\\.|[^'\\])*)'\s*,\s*(\d+)\s*,\s*(\d+)\s*,\s*'((?:\\.|[^'\\])*)'\.split\(\s*'\|'\s*\)", RegexOptions.Singleline);
            var code = m.Groups[1].Value;
            var radix = int.Parse(m.Groups[2].Value);
            var count = int.Parse(m.Groups[3].Value);
            var words = m.Groups[4].Value.Split('|');
            var dict = new Dictionary<string, string>();
            for (var c = 0; c < count; c++)
            {
                var key = string.Empty;
                for (var v = c; key.Length == 0 || v > 0; v /= radix)
                {
                    key = Digits[v % radix] + key;
                }
                dict[key] = c < words.Length && words[c].Length > 0 ? words[c] : key;
            }
            code = Regex.Replace(code, @"\b\w+\b", w => dict.ContainsKey(w.Value) ? dict[w.Value] : w.Value);
            return code.Replace("\\'", "'");
        }
    }
}
