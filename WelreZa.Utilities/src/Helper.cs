/*
 * Helpers for paths and image extensions, a hand-written decoder for a fixed set of named HTML
 * entities, and lookups of a member's first custom attribute by reflection.
 */
using System;
using System.Linq;
using System.Reflection;

namespace WelreZa.Utilities {
    public static class PathHelper {
        public static string StartPath () {
            // CodeBase is a file URI; LocalPath turns it into a file system path to the entry
            // executable, and GetDirectoryName then drops the file name.
            string path = System.IO.Path.Combine (new Uri (Assembly.GetEntryAssembly ().CodeBase).LocalPath);
            return System.IO.Path.GetDirectoryName (path);
        }

        public static bool IsImagePath (string path) {
            string[] validExtension = { ".jpg", ".jpeg", ".jpe", ".gif", ".bmp", ".png", ".raw", ".tif", ".tiff" };
            // The extension includes the dot and is lowercased before comparing, so "photo.PNG"
            // matches ".png"; the type pattern makes a null extension return false.
            if (System.IO.Path.GetExtension (path) is string ext && validExtension.Any (item => item.Equals (ext.ToLower ()))) {
                return true;
            }
            return false;
        }

    }

    #region html

    public class HtmlHelper {
        public static string HtmlDecode (string encodedString) {
            var sb = new System.Text.StringBuilder ();
            // Five NUL characters pad the array so the lookahead up to charArray[i + 5] stays in
            // bounds when '&' is near the end; the loop runs over the original length, so the
            // padding is never output.
            char[] charArray = (encodedString + "\0\0\0\0\0").ToCharArray ();
            for (int i = 0; i < encodedString.Length; i++) {
                // Matching is case-sensitive and only the listed named entities are recognised;
                // numeric references such as "&#39;" take the final branch.
                if (charArray[i] == '&') {
                    if (charArray[i + 1] == 'a' && charArray[i + 2] == 'm' && charArray[i + 3] == 'p' && charArray[i + 4] == ';') {
                        sb.Append ('&');
                        // i is moved to the ';' and the loop's i++ steps past it; e.g. "&amp;x" at
                        // i = 0 sets i to 4, and the next character read is 'x'.
                        i += 4;
                    } else if (charArray[i + 1] == 'l' && charArray[i + 2] == 't' && charArray[i + 3] == ';') {
                        sb.Append ('<');
                        i += 3;
                    } else if (charArray[i + 1] == 'g' && charArray[i + 2] == 't' && charArray[i + 3] == ';') {
                        sb.Append ('>');
                        i += 3;
                    } else if (charArray[i + 1] == 'q' && charArray[i + 2] == 'u' && charArray[i + 3] == 'o' && charArray[i + 4] == 't' && charArray[i + 5] == ';') {
                        sb.Append ('"');
                        i += 5;
                    } else if (charArray[i + 1] == 'a' && charArray[i + 2] == 'p' && charArray[i + 3] == 'o' && charArray[i + 4] == 's' && charArray[i + 5] == ';') {
                        sb.Append ('\'');
                        i += 5;
                    } else if (charArray[i + 1] == 'n' && charArray[i + 2] == 'b' && charArray[i + 3] == 's' && charArray[i + 4] == 'p' && charArray[i + 5] == ';') {
                        // "&nbsp;" becomes an ordinary space character.
                        sb.Append (' ');
                        i += 5;
                    } else if (charArray[i + 1] == 'c' && charArray[i + 2] == 'o' && charArray[i + 3] == 'p' && charArray[i + 4] == 'y' && charArray[i + 5] == ';') {
                        sb.Append ('©');
                        i += 5;
                    } else if (charArray[i + 1] == 'r' && charArray[i + 2] == 'e' && charArray[i + 3] == 'g' && charArray[i + 4] == ';') {
                        sb.Append ('®');
                        i += 4;
                    } else {
                        // Only the '&' is emitted here; the characters after it are copied one by
                        // one, so "&foo;" comes out unchanged.
                        sb.Append ('&');
                    }
                } else {
                    sb.Append (charArray[i]);
                }

            }
            return sb.ToString ();
        }
    }
    #endregion html

    #region Reflect
    public static class ReflectHelper {
        /// <summary>
        /// Returns the first matching attribute declared directly on the type (inherit is false),
        /// or null when there is none; attributes derived from T also match. The field and property
        /// overloads work the same way.
        /// </summary>
        public static T GetAttribute<T> (this Type type) where T : Attribute {
            foreach (var item in type.GetCustomAttributes (typeof (T), false)) {
                return item as T;
            }
            return null;
        }

        public static T GetAttribute<T> (this FieldInfo info) where T : Attribute {
            foreach (var item in info.GetCustomAttributes (typeof (T), false)) {
                return item as T;
            }
            return null;
        }

        public static T GetAttribute<T> (this PropertyInfo info) where T : Attribute {
            foreach (var item in info.GetCustomAttributes (typeof (T), false)) {
                return item as T;
            }
            return null;
        }
    }

    #endregion
}
