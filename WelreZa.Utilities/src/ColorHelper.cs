/*
 * Converts between System.Drawing.Color and HTML-style strings. ToHtmlColor writes #rrggbb, and
 * ToColor accepts known color names or 3- or 6-digit hex, falling back to Color.FromName.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Text.RegularExpressions;
namespace WelreZa.Utilities
{
    /// <summary>
    /// 颜色帮助类
    /// </summary>
    public static class ColorHelper
    {
        /// <summary>
        /// 转化为html颜色
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        public static string ToHtmlColor(Color color)
        {
            //一定要转化为小写
            string r = Convert.ToString(color.R, 16).PadLeft(2, '0');
            string g = Convert.ToString(color.G, 16).PadLeft(2, '0');
            string b = Convert.ToString(color.B, 16).PadLeft(2, '0');
            // Alpha is not written, so a translucent color read back through ToColor comes out
            // opaque.
            return string.Format("#{0}{1}{2}", r, g, b);
        }

        /// <summary>
        /// 转化为Color
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        public static Color ToColor(string color)
        {
            int red;
            int green;
            int blue = 0;

            char[] chars;
            //去掉#号
            string colorStr = color.TrimStart(new char[] { '#' });
            // The name check uses the untrimmed string, so "red" returns here while "#red" falls
            // through to hex parsing.
            Color namedColor = Color.FromName(color);
            if (namedColor.IsKnownColor)
            {
                return namedColor;
            }
            //去掉g-z,G-Z
            colorStr = Regex.Replace(colorStr.ToLower(), @"[g-zG-Z]", "");
            // After stripping, only the length picks the format: "#12z345" becomes "12345" and
            // goes to the default case. Characters outside 0-9 and a-f that survive the regex make
            // Convert.ToInt32 throw.
            switch (colorStr.Length)
            {
                case 3:
                    chars = colorStr.ToCharArray();
                    // The short form doubles each digit: "#f0a" gives ff, 00, aa, which is 255, 0,
                    // 170.
                    red = Convert.ToInt32(string.Concat(chars[0].ToString(), chars[0].ToString()), 16);
                    green = Convert.ToInt32(string.Concat(chars[1].ToString(), chars[1].ToString()), 16);
                    blue = Convert.ToInt32(string.Concat(chars[2].ToString(), chars[2].ToString()), 16);
                    return Color.FromArgb(red, green, blue);
                case 6:
                    chars = colorStr.ToCharArray();
                    red = Convert.ToInt32(string.Concat(chars[0].ToString(), chars[1].ToString()), 16);
                    green = Convert.ToInt32(string.Concat(chars[2].ToString(), chars[3].ToString()), 16);
                    blue = Convert.ToInt32(string.Concat(chars[4].ToString(), chars[5].ToString()), 16);
                    return Color.FromArgb(red, green, blue);
                default:
                    // Color.FromName on an unknown name returns a color whose ARGB values are all
                    // zero.
                    return Color.FromName(color);
            }
        }
    }
}
