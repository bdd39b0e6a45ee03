/*
 * Saves the Config object to a file and loads it back through Serializer, tagging the payload with
 * the fixed signature and checking it against the current Config.Version on read.
 */
using System;
using System.IO;
using WelreZa.Versioning;

namespace WelreZa.Configuration
{
    public sealed class ConfigLoader
    {
        public const string SIGN = "cdc";

        public Serializer Serializer = new Serializer();

        public void Save(Config config, string file)
        {
            // Any failure while encoding or writing is swallowed, so a failed save gives the
            // caller no sign.
            try
            {
                var data = Encode(config); // encode data
                File.WriteAllBytes(file, data);
            }
            catch (Exception)
            {
            }
        }

        public Config Load(string file)
        {
            try
            {
                if (File.Exists(file))
                {
                    var data = File.ReadAllBytes(file); // read data
                    var config = Decode(data); // decode data
                    return config;
                }
            }
            catch (Exception)
            {
            }
            // Reached when the file is missing or when reading or decoding throws, so the caller
            // gets a default Config instead of an exception.
            return new Config();
        }

        private byte[] Encode(Config config)
        {
            return Serializer.Encode(config, SIGN);
        }

        private Config Decode(byte[] data)
        {
            return Serializer.Decode<Config>(data, SIGN, Config.Version);
        }
    }
}
