using System;
using System.IO;

namespace IxbeVo.IO
{
    /// <summary>
    /// File operations that answer false instead of throwing.
    /// </summary>
    public static class FileEx
    {
        /// <summary>
        /// True when dest is missing or older than source.
        /// </summary>
        public static bool IsNew(string source, string dest)
        {
            return !File.Exists(dest) || File.GetLastWriteTimeUtc(source) > File.GetLastWriteTimeUtc(dest);
        }

        /// <summary>
        /// Copies only when condition is null or holds for (source, dest).
        /// </summary>
        public static bool TryCopy(string source, string dest, bool overwrite, Func<string, string, bool> condition)
        {
            try
            {
                if (condition != null && !condition(source, dest))
                    return false;
                File.Copy(source, dest, overwrite);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Moves only when condition is null or holds for (source, dest); an existing dest is replaced.
        /// </summary>
        public static bool TryMove(string source, string dest, Func<string, string, bool> condition)
        {
            try
            {
                if (condition != null && !condition(source, dest))
                    return false;
                if (File.Exists(dest))
                    File.Delete(dest);
                File.Move(source, dest);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool TrySetAttributes(string path, FileAttributes attributes, Action<Exception> onError)
        {
            try
            {
                File.SetAttributes(path, attributes);
                return true;
            }
            catch (Exception e)
            {
                if (onError != null)
                    onError(e);
                return false;
            }
        }

        public static bool TryDelete(string path)
        {
            try
            {
                File.Delete(path);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
