/*
 * Encrypts and decrypts strings in the Discuz authcode layout: a 4-character salt, then Base64 of
 * a 10-digit expiry, a 16-character check and the text. Decode returns an empty string for
 * anything it cannot read, check, or that has expired.
 */
using System;
using System.Text;

namespace Discuz
{
    /// <summary>
    /// Discuz authcode: RC4 keyed from MD5 of the key and a 4-char salt, MD5 check, Base64 without '='.
    /// </summary>
    public static class Common
    {
        public static string MD5(string str)
        {
            return MD5(str, Encoding.UTF8);
        }

        static string MD5(string str, Encoding encoding)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(encoding.GetBytes(str))).Replace("-", "").ToLower();
        }

        public static string DiscuzAuthcodeEncode(string source, string key)
        {
            return DiscuzAuthcodeEncode(source, key, Encoding.UTF8);
        }

        public static string DiscuzAuthcodeEncode(string source, string key, Encoding encoding)
        {
            string keyb = MD5(MD5(key).Substring(16, 16));
            // The salt: the last 4 of the 32 hex characters of a fresh GUID's MD5, so each
            // encoding differs.
            string keyc = MD5(Guid.NewGuid().ToString()).Substring(28);
            // Ten zeros mean no expiry; the check is the first 16 hex characters of MD5(text +
            // keyb).
            byte[] data = encoding.GetBytes("0000000000" + MD5(source + keyb, encoding).Substring(0, 16) + source);
            return keyc + Convert.ToBase64String(RC4(data, CryptKey(key, keyc))).Replace("=", "");
        }

        public static string DiscuzAuthcodeDecode(string source, string key)
        {
            return DiscuzAuthcodeDecode(source, key, Encoding.UTF8);
        }

        public static string DiscuzAuthcodeDecode(string source, string key, Encoding encoding)
        {
            if (source == null || source.Length < 4) return string.Empty;
            string keyb = MD5(MD5(key).Substring(16, 16));
            string body = source.Substring(4);
            // Restores the stripped '=': a 10-character body gets (4 - 2) % 4 = 2, a 12-character
            // one none.
            body = body.PadRight(body.Length + (4 - body.Length % 4) % 4, '=');
            byte[] data;
            try { data = RC4(Convert.FromBase64String(body), CryptKey(key, source.Substring(0, 4))); }
            catch (FormatException) { return string.Empty; }
            // Fewer than the 10 + 16 header bytes cannot hold a check.
            if (data.Length < 26) return string.Empty;
            long expiry;
            long.TryParse(Encoding.ASCII.GetString(data, 0, 10), out expiry);
            string result = encoding.GetString(data, 26, data.Length - 26);
            // Expiry is in Unix seconds; 0 never expires.
            bool alive = expiry == 0 || expiry > (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
            return alive && Encoding.ASCII.GetString(data, 10, 16) == MD5(result + keyb, encoding).Substring(0, 16) ? result : string.Empty;
        }

        static string CryptKey(string key, string keyc)
        {
            key = MD5(key);
            string keya = MD5(key.Substring(0, 16));
            // 64 hex characters, mixed with the salt so one key gives a different stream for each
            // salt.
            return keya + MD5(keya + keyc);
        }

        static byte[] RC4(byte[] data, string cryptKey)
        {
            byte[] box = new byte[256];
            for (int i = 0; i < 256; i++) box[i] = (byte)i;
            for (int i = 0, j = 0; i < 256; i++)
            {
                // Key scheduling uses each key character's code, cycling over the key.
                j = (j + box[i] + cryptKey[i % cryptKey.Length]) % 256;
                byte tmp = box[i]; box[i] = box[j]; box[j] = tmp;
            }
            byte[] result = new byte[data.Length];
            for (int i = 0, a = 0, j = 0; i < data.Length; i++)
            {
                a = (a + 1) % 256;
                j = (j + box[a]) % 256;
                byte tmp = box[a]; box[a] = box[j]; box[j] = tmp;
                // XOR with the keystream, so the same call both encrypts and decrypts.
                result[i] = (byte)(data[i] ^ box[(box[a] + box[j]) % 256]);
            }
            return result;
        }
    }
}
