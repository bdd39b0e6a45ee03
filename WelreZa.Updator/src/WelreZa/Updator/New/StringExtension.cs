/*
 * Base64-encodes a StringBuilder's text using Encoding.Default, so the bytes depend on the
 * platform's default encoding.
 */
using System;
using System.Text;

namespace WelreZa.Updator.New
{
    public static class StringExtension
    {
        public static string ToBase64(this StringBuilder builder)
        {
            return Convert.ToBase64String(Encoding.Default.GetBytes(builder.ToString()));
        }
    }
}
