/*
 * Encodes an object into a binary record and decodes it back, upgrading old data to the current
 * version. The record is an optional sign string written by BinaryWriter, followed by two blocks
 * of an Int32 length plus gzipped UTF-8 JSON: first the MetaData tree built from the object, then
 * the object itself. Decoding compares the leading string with the expected sign. On a match, the
 * metadata is read, and when its version differs from the current one, the object JSON passes
 * through MetaData.Convert before being bound to T. Otherwise, the bytes are handed to a direct
 * JSON decode.
 */
using WelreZa.Utilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace WelreZa.Versioning
{
    public class Serializer : Configuration.Serialize.ICSerializeDecode
    {
        /// <summary>
        /// Writes the sign first so that Decode can tell records carrying metadata apart from other
        /// data.
        /// </summary>
        public byte[] Encode(object obj, string sign)
        {
            using (MemoryStream ms = new MemoryStream())
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                bw.Write(sign);
                MetaData metaData = MetaData.NewMetaData(obj);
                string json = JsonEncode(metaData);
                WriteGzipedString(bw, json);
                json = JsonEncode(obj);
                WriteGzipedString(bw, json);
                return ms.ToArray();
            }
        }
        /// <summary>
        /// Uses the same layout but without the sign string.
        /// </summary>
        public byte[] Encode(object obj)
        {
            using (MemoryStream ms = new MemoryStream())
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                MetaData metaData = MetaData.NewMetaData(obj);
                string json = JsonEncode(metaData);
                WriteGzipedString(bw, json);
                json = JsonEncode(obj);
                WriteGzipedString(bw, json);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// The length prefix lets ReadGzipedString take exactly one block and leave the reader at
        /// the start of the next one.
        /// </summary>
        void WriteGzipedString(BinaryWriter bw, string str)
        {
            byte[] metaBytes = Encoding.UTF8.GetBytes(str);
            byte[] metaGz = metaBytes.GZipBytes();
            bw.Write(metaGz.Length);
            bw.Write(metaGz);
        }
        string ReadGzipedString(BinaryReader br)
        {
            int length = br.ReadInt32();
            byte[] gz = br.ReadBytes(length);
            byte[] raw = gz.UnGZipBytes();
            return Encoding.UTF8.GetString(raw);
        }

        public T Decode<T>(byte[] data, string sign, Version currentVersion)
            where T : class, new()
        {
            using (MemoryStream ms = new MemoryStream(data))
            using (BinaryReader br = new BinaryReader(ms))
            {
                // Reads the length-prefixed string written by BinaryWriter.Write(string); any
                // mismatch sends the whole buffer to the direct decoder.
                string storedSign = br.ReadString();
                if (storedSign == sign)
                {
                    return DecodeWithMeta<T>(data, currentVersion);
                }
                else
                {
                    return DecodeDirect<T>(data);
                }
            }


        }
        /// <summary>
        /// Converts at the JToken level, then turns the result back into text and binds it to T
        /// with the shared settings.
        /// </summary>
        T DecodeWithMeta<T>(byte[] data, Version currentVersion)
            where T : class, new()
        {
            JToken json = DecodeWithMetaToJToken(data, currentVersion);
            return JsonDecode<T>(json.ToString());

        }
        /// <summary>
        /// Reads the buffer from the start again and skips the sign. Example: a record whose
        /// metadata carries version 1.0, decoded with currentVersion 2.0, goes through Init and
        /// then Convert from 1.0 to 2.0. If the top-level class has no ClassVersionAttribute, its
        /// stored Version is null and never equals currentVersion, but Init finds no convertor, so
        /// Convert returns the token unchanged.
        /// </summary>
        JToken DecodeWithMetaToJToken(byte[] data,Version currentVersion)
        {
            using (MemoryStream ms = new MemoryStream(data))
            using (BinaryReader br = new BinaryReader(ms))
            {
                br.ReadString();
                string meatJson = ReadGzipedString(br);
                MetaData meta = JsonDecode<MetaData>(meatJson);
                meatJson = ReadGzipedString(br);
                if (meta.Version == currentVersion)
                {
                    return JsonConvert.DeserializeObject(meatJson) as JToken;
                }
                // A parse result that is not a JToken makes the cast give null, and null is
                // returned.
                JToken json = JsonConvert.DeserializeObject(meatJson) as JToken;
                if (json == null) return null;
                meta.Init();
                return meta.Convert(json, meta.Version, currentVersion);
            }
        }

        T DecodeDirect<T>(byte[] data)
            where T : class, new()
        {
            return data.JsonDecode<T>();
        }


        string JsonEncode(object obj)
        {
            return JsonConvert.SerializeObject(obj, Formatting.None, GetJsonSettings());
        }

        T JsonDecode<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, GetJsonSettings());
        }


        /// <summary>
        /// Null members are omitted when encoding and ignored when decoding; with
        /// CheckAdditionalContent false, text after the JSON value raises no error.
        /// </summary>
        JsonSerializerSettings GetJsonSettings()
        {
            JsonSerializerSettings jsonSettings = new JsonSerializerSettings();
            jsonSettings.NullValueHandling = NullValueHandling.Ignore;
            jsonSettings.CheckAdditionalContent = false;
            return jsonSettings;
        }

        public T DecodeFromJToken<T>(JToken jtoken){
            return JsonDecode<T>(jtoken.ToString());
        }

        /// <summary>
        /// Branches the same way as Decode but returns the JToken. For a non-matching sign, the
        /// whole buffer is un-gzipped and parsed as a single JSON document rather than handed to
        /// the direct decoder.
        /// </summary>
        public JToken DecodeToJToken(byte[] data, string sign, Version currentVersion)
        {
            using (MemoryStream ms = new MemoryStream(data))
            using (BinaryReader br = new BinaryReader(ms))
            {
                string storedSign = br.ReadString();
                if (storedSign == sign)
                {
                    return DecodeWithMetaToJToken(data, currentVersion);
                }else{
                    byte[] raw = data.UnGZipBytes();
                    return JToken.Parse(Encoding.UTF8.GetString(raw));
                }
            }
        }

    }
}
