/*
 * Turns an object into gzipped UTF-8 JSON bytes and back; JsonDecode undoes JsonEncode's steps in
 * reverse.
 */
using System.Text;
using Newtonsoft.Json;

namespace WelreZa.Utilities
{
    /// <summary>
    /// JSON, UTF-8, gzip
    /// </summary>
    public static class SerializeHelper
    {
        public static byte[] JsonEncode(object obj)
        {
            return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(obj)).GZipBytes();
        }

        public static T JsonDecode<T>(this byte[] bytes)
        {
            return JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(bytes.UnGZipBytes()));
        }
    }
}
