/*
 * Integer size multipliers, delegate calls that tolerate a null delegate and report whether
 * anything ran, and a With helper that hands a value to an action.
 */
using System;

namespace WelreZa.Utilities {
    public static class UnitExtension {
        /// <summary>
        /// Example: 4.K() is 4096; 4.M() is 4,194,304. In an unchecked context a product past
        /// int.MaxValue wraps, e.g. 2048.M().
        /// </summary>
        public static int K (this int value) {
            return value * 1024;
        }

        public static int M (this int value) {
            return value * 1024 * 1024;
        }
    }

    public static class ActionExtension {
        /// <summary>
        /// Returns true only when the action is non-null and has been invoked; exceptions thrown by
        /// the action propagate to the caller.
        /// </summary>
        public static bool Call (this Action action) {
            if (action != null) {
                action?.Invoke ();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same contract as the parameterless overload, with the arguments passed through
        /// unchanged; the overloads up to six parameters repeat it.
        /// </summary>
        public static bool Call<T> (this Action<T> action, T v) {
            if (action != null) {
                action?.Invoke (v);
                return true;
            }
            return false;
        }

        public static bool Call<T1, T2> (this Action<T1, T2> action, T1 v1, T2 v2) {
            if (action != null) {
                action?.Invoke (v1, v2);
                return true;
            }
            return false;
        }

        public static bool Call<T1, T2, T3> (this Action<T1, T2, T3> action, T1 v1, T2 v2, T3 v3) {
            if (action != null) {
                action?.Invoke (v1, v2, v3);
                return true;
            }
            return false;
        }

        public static bool Call<T1, T2, T3, T4> (this Action<T1, T2, T3, T4> action, T1 v1, T2 v2, T3 v3, T4 v4) {
            if (action != null) {
                action?.Invoke (v1, v2, v3, v4);
                return true;
            }
            return false;
        }

        public static bool Call<T1, T2, T3, T4, T5> (this Action<T1, T2, T3, T4, T5> action, T1 v1, T2 v2, T3 v3, T4 v4, T5 v5) {
            if (action != null) {
                action?.Invoke (v1, v2, v3, v4, v5);
                return true;
            }
            return false;
        }

        public static bool Call<T1, T2, T3, T4, T5, T6> (this Action<T1, T2, T3, T4, T5, T6> action, T1 v1, T2 v2, T3 v3, T4 v4, T5 v5, T6 v6) {
            if (action != null) {
                action?.Invoke (v1, v2, v3, v4, v5, v6);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 模仿js的with
        /// </summary>
        public static void With<T> (this T obj, Action<T> act) {
            // act is invoked directly, so a null act throws; obj may be null and is passed on as
            // is.
            act (obj);
        }
    }
}
