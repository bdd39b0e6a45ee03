/*
 * Loads and saves the program's property files through a shared Serializer, which encodes objects
 * with a sign string and decodes them against Config.Version. A single instance holds the global
 * properties as a JToken read by LoadPropertiesJToken, which then moves the source file aside as a
 * backup. LoadProperty and LoadJToken turn every failure into null. SaveProperty writes on the
 * thread pool, except inside Save, where the comic and episode saves write synchronously on the
 * calling thread.
 */
using System;
using System.Collections.Generic;
using WelreZa.Utilities;
using WelreZa.Versioning;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using IxbeVo.IO;

namespace WelreZa.Configuration.Property
{
    public sealed class PropertiesManager
    {
        /// <summary>
        /// Sign that LoadPropertiesJToken passes to LoadJToken for the global properties file.
        /// </summary>
        public readonly static string SIGN = "cdcp";
        /// <summary>
        /// Stays null until LoadPropertiesJToken finds the file, and becomes null again if that
        /// file fails to decode.
        /// </summary>
        private JToken _globalPropertiesJToken = null;

        public JToken GlobalPropertiesJToken
        {
            get { return _globalPropertiesJToken; }
        }
        private static readonly WelreZa.Utilities.Lazy<Serializer> serializer = new WelreZa.Utilities.Lazy<Serializer>();
        public static Serializer Serializer
        {
            get { return serializer.Value; }
        }
        /// <summary>
        /// Eager static instance; the private constructor keeps it the only one.
        /// </summary>
        private static readonly PropertiesManager instance = new PropertiesManager();
        public static PropertiesManager Instance
        {
            get { return PropertiesManager.instance; }
        }

        private PropertiesManager()
        {

        }

        public Dictionary<int, WelreZaloadProperty> GetWelreZaloadProperties()
        {
            return ComicPropertyExtension.ComicsDownloadProperties;
        }

        /// <summary>
        /// Does nothing when the file is absent, leaving any earlier JToken in place; otherwise it
        /// decodes and then moves the file to the backup name, even when decoding returned null.
        /// </summary>
        public void LoadPropertiesJToken(string fileName)
        {
            if (!File.Exists(fileName))
                return;

            _globalPropertiesJToken = LoadJToken(fileName, SIGN);

            DateTime now = DateTime.Now;
            // The suffix joins year, month, day, second and millisecond without padding, and is
            // appended to Config.BackupPropertiesFileName to form the move target.
            string backupFileName = string.Format("-{0}-{1}-{2}-{3}-{4}",
                                                   now.Year, now.Month, now.Day,
                                                   now.Second, now.Millisecond);

            FileEx.TryMove(fileName, Config.BackupPropertiesFileName + backupFileName, null);
        }

        // Set while this thread runs Save: the quit's save, after which the process ends at once.
        [ThreadStatic]
        private static bool _writeAtOnce;

        /// <summary>
        /// Resetting the flag in finally keeps later SaveProperty calls on this thread asynchronous
        /// even if a save throws.
        /// </summary>
        internal void Save()
        {
            _writeAtOnce = true;
            try
            {
                ComicPropertyExtension.Save();
                EpisodePropertyExtension.Save();
            }
            finally
            {
                _writeAtOnce = false;
            }
        }

        /// <summary>
        /// Returns null for a null or empty name, an empty file, or any exception, which includes a
        /// missing file or a failed decode; the attribute is changed only after Decode returns.
        /// </summary>
        public static T LoadProperty<T>(string fileName, string sign, bool hide = true) where T : class, new()
        {
            if (string.IsNullOrEmpty(fileName))
                return null;
            try
            {
                byte[] bytes = File.ReadAllBytes(fileName);
                if (bytes.Length == 0)
                    return null;

                T instance = Serializer.Decode<T>(bytes, sign, Config.Version);
                FileEx.TrySetAttributes(fileName, hide ? FileAttributes.Hidden : FileAttributes.Normal, null);

                return instance;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static void SaveProperty<T>(T prop, string fileName, string sign, bool hide = true, Action done = null) where T : class, new()
        {
            // The save runs on the thread pool, so this method returns before anything is written,
            // except within Save, which writes before it returns.
            // Exceptions are swallowed, and done runs only if the write succeeded.
            System.Threading.WaitCallback write = (o) =>
            {
                // Locking on prop keeps two queued writes of the same object from encoding and
                // writing it at the same time.
                lock (prop)
                {
                    try
                    {
                        if (fileName == null)
                            return;
                        // The backslash makes the folder path end in a separator before the
                        // directory is created.
                        string folder = System.IO.Path.GetDirectoryName(fileName) + @"\";
                        DirectoryEx.TryCreate(folder, null);
                        byte[] bytes = Serializer.Encode(prop, sign);
                        // The hidden attribute is cleared first, because File.WriteAllBytes
                        // refuses to overwrite a hidden file on Windows.
                        FileEx.TrySetAttributes(fileName, FileAttributes.Normal, null);
                        File.WriteAllBytes(fileName, bytes);
                        if (hide)
                            FileEx.TrySetAttributes(fileName, FileAttributes.Hidden, null);
                        if (done != null)
                            done();
                    }
                    catch (Exception)
                    {
                    }
                }
            };
            if (_writeAtOnce)
                write(null);
            else
                System.Threading.ThreadPool.QueueUserWorkItem(write);
        }

        /// <summary>
        /// Unlike LoadProperty, hide matters only when false: the attribute is reset to Normal
        /// before reading, and true leaves attributes untouched. A missing or empty file, or any
        /// exception, yields null.
        /// </summary>
        public static JToken LoadJToken(string fileName, string sign, bool hide = true)
        {
            if (File.Exists(fileName))
            {
                try
                {
                    if (!hide)
                        File.SetAttributes(fileName, FileAttributes.Normal);
                    byte[] bytes = File.ReadAllBytes(fileName);
                    if (bytes.Length == 0)
                        return null;
                    return Serializer.DecodeToJToken(bytes, sign, Config.Version);
                }
                catch (Exception)
                {
                    return null;
                }
            }
            return null;
        }
    }
}
