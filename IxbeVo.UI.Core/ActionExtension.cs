/*
 * Each overload wraps the delegate and its arguments in a parameterless lambda and passes it to
 * XLBolt.Instance().Invoke; a null delegate never reaches XLBolt.
 */
using System;
using IxbeVo.UI.Core.XLBolt;

namespace WelreZa.UI
{
    /// <summary>
    /// Runs a callback on the interface thread (the engine's Invoke); a null callback is skipped.
    /// </summary>
    public static class ActionExtension
    {
        public static void UICall(this Action action)
        {
            if (action != null) XLBolt.Instance().Invoke(action);
        }

        public static void UICall<T>(this Action<T> action, T v)
        {
            // The callback gets the values given to UICall; reassigning the caller's variables
            // afterwards does not change what it receives.
            if (action != null) XLBolt.Instance().Invoke(() => action(v));
        }

        public static void UICall<T1, T2>(this Action<T1, T2> action, T1 v1, T2 v2)
        {
            if (action != null) XLBolt.Instance().Invoke(() => action(v1, v2));
        }

        public static void UICall<T1, T2, T3>(this Action<T1, T2, T3> action, T1 v1, T2 v2, T3 v3)
        {
            if (action != null) XLBolt.Instance().Invoke(() => action(v1, v2, v3));
        }

        public static void UICall<T1, T2, T3, T4>(this Action<T1, T2, T3, T4> action, T1 v1, T2 v2, T3 v3, T4 v4)
        {
            if (action != null) XLBolt.Instance().Invoke(() => action(v1, v2, v3, v4));
        }
    }
}
