using System;
using System.Text;

namespace WelreZa.Updator.New
{
    public static class StringExtension
    {
        public static string ToBase64(this StringBuilder builder)
        {
            byte[] bytes = Encoding.Default.GetBytes(builder.ToString());
            return Convert.ToBase64String(bytes);
        }
    }
}
