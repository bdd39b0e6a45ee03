using System.Text;

namespace WelreZa.Utilities
{
    /// <summary>
    /// 加密解密
    /// </summary>
    public static class CryptHelper
    {
        /// <summary>
        /// 默认加密key
        /// </summary>
        private const string DefaultKey = "YOUR_DEFAULT_KEY";

        /// <summary>
        /// 加密
        /// </summary>
        /// <param name="data">加密数据</param>
        /// <returns>结果</returns>
        public static string Encode(string data)
        {
            // An empty key is replaced with DefaultKey by genarateKey, so this uses the default
            // key.
            return Encode(data, string.Empty);
        }

        /// <summary>
        /// 加密
        /// </summary>
        /// <param name="data">加密数据</param>
        /// <param name="encoding">编码</param>
        /// <returns>结果</returns>
        public static string Encode(string data, Encoding encoding)
        {
            // The encoding overloads always use DefaultKey; only the string-key overloads accept a
            // custom key.
            return Discuz.Common.DiscuzAuthcodeEncode(data, DefaultKey, encoding);
        }

        /// <summary>
        /// 加密
        /// </summary>
        /// <param name="data">加密数据</param>
        /// <param name="key">自定义加密key</param>
        /// <returns>结果</returns>
        public static string Encode(string data, string key)
        {
            return Discuz.Common.DiscuzAuthcodeEncode(data, genarateKey(key));
        }

        /// <summary>
        /// 解密
        /// </summary>
        /// <param name="data">解密数据</param>
        /// <returns>结果</returns>
        public static string Decode(string data)
        {
            return Decode(data, string.Empty);
        }

        /// <summary>
        /// 解密
        /// </summary>
        /// <param name="data">解密数据</param>
        /// <param name="encoding">编码</param>
        /// <returns>结果</returns>
        public static string Decode(string data, Encoding encoding)
        {
            return Discuz.Common.DiscuzAuthcodeDecode(data, DefaultKey, encoding);
        }

        /// <summary>
        /// 解密
        /// </summary>
        /// <param name="data">解密数据</param>
        /// <param name="key">自定义解密key</param>
        /// <returns>结果</returns>
        public static string Decode(string data, string key)
        {
            return Discuz.Common.DiscuzAuthcodeDecode(data, genarateKey(key));
        }

        /// <summary>
        /// 生成KEY
        /// </summary>
        /// <param name="key">自定义key</param>
        /// <returns>最终可用的key</returns>
        private static string genarateKey(string key)
        {
            // Null or empty keys fall back to DefaultKey, so Encode(data, "") and Encode(data)
            // give the same key.
            if (!string.IsNullOrEmpty(key))
            {
                return key;
            }
            else
            {
                return DefaultKey;
            }
        }
    }
}
