using System.Collections.Generic;
using System.IO;

namespace WelreZa.Utilities
{
    /// <summary>
    /// Writes "key=value" lines under "[section]" headers of an INI file, keeping the other lines.
    /// </summary>
    public class INIFile
    {
        private readonly string _path;

        public INIFile(string path)
        {
            _path = path;
        }

        public INIFile WriteValue(string section, string key, string value)
        {
            List<string> lines = File.Exists(_path) ? new List<string>(File.ReadAllLines(_path)) : new List<string>();
            int i = lines.IndexOf("[" + section + "]");
            if (i < 0)
            {
                lines.Add("[" + section + "]");
                i = lines.Count - 1;
            }
            // Look for the key until the next section starts; insert it there when missing.
            for (i++; i < lines.Count && !lines[i].StartsWith("["); i++)
            {
                if (lines[i].StartsWith(key + "="))
                {
                    lines.RemoveAt(i);
                    break;
                }
            }
            lines.Insert(i, key + "=" + value);
            File.WriteAllLines(_path, lines);
            return this;
        }
    }
}
