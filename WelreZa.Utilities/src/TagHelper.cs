/*
 * Pulls tags, attribute values and inner text out of HTML strings using regular expressions rather
 * than a parser. The shorter overloads default to case-insensitive matching and, for GetTagList,
 * to paired tags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
namespace WelreZa.Utilities
{
    public static class TagHelper
    {
        /// <summary>
        /// 根据标签名得到标签列表
        /// </summary>
        /// <param name="pageString">页面字符串</param>
        /// <param name="tagName">标签名称</param>
        /// <returns>标签列表</returns>
        public static List<string> GetTagList(string pageString, string tagName)
        {
            return GetTagList(pageString, tagName, HtmlTagType.Double, RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// 根据标签名得到标签列表
        /// </summary>
        /// <param name="pageString">页面字符串</param>
        /// <param name="tagName">标签名称</param>
        /// <param name="type">标签类型</param>
        /// <returns>标签列表</returns>
        public static List<string> GetTagList(string pageString, string tagName, HtmlTagType type)
        {
            return GetTagList(pageString, tagName, type, RegexOptions.IgnoreCase);
        }

        public static List<string> GetTagList(string pageString, string tagName, HtmlTagType type, RegexOptions options)
        {
            List<string> list = new List<string>();

            string regStr = string.Empty;
            if (type == HtmlTagType.Single)
            {
                // The lazy .*? stops at the first '>', so the tag ends there whether or not it has
                // a '/'. tagName is inserted as regex text, so "a" also matches "<abbr".
                regStr = string.Format("<{0}.*?/?>", tagName);
            }
            else
            {
                // Without RegexOptions.Singleline, '.' does not match newlines, so elements that
                // span lines are not found. With nested tags of the same name, a match ends at the
                // first closing tag.
                regStr = string.Format("<{0}.*?>.*?</{0}>", tagName);
            }

            Regex reg = new Regex(regStr, options);

            MatchCollection matches = reg.Matches(pageString);

            foreach (var m in matches)
            {
                list.Add(m.ToString());
            }
            return list;
        }

        public static string GetAttribute(string tagString, string attrName)
        {
            return GetAttribute(tagString, attrName, RegexOptions.IgnoreCase);
        }

        public static string GetAttribute(string tagString, string attrName, RegexOptions options)
        {
            // The value is either an unquoted run or a whole quoted string, and no spaces are
            // allowed around '='.
            string regStr = string.Format("{0}=([^'\"\\s>]+|'[^']*'|\"[^\"]*\")", attrName);

            Regex reg = new Regex(regStr, options);

            string ret = reg.Match(tagString).ToString();
            // Replacing the matched text with group 1 leaves only the value, so href='x.htm' gives
            // 'x.htm' with its quotes, which then goes to TakeOffQuote. When nothing matches, the
            // result is an empty string.
            ret = reg.Replace(ret, "$1");
            ret = StringHelper.TakeOffQuote(ret);
            return ret;
        }
        public static string GetText(string tagString)
        {
            return GetText(tagString, RegexOptions.IgnoreCase);
        }
        
        public static string GetText(string tagString, RegexOptions options)
        {
            // Finds the first text run that is directly followed by a closing tag:
            // "<p><b>hi</b></p>" gives "hi", because the empty text before "<b" is not followed by
            // "</".
            string regStr = ">([^<]*?)</";
            Regex reg = new Regex(regStr, options);
            string ret = reg.Match(tagString).ToString();
            ret = reg.Replace(ret, "$1");
            ret = StringHelper.TakeOffQuote(ret);
            return ret;
        }
    }
}
