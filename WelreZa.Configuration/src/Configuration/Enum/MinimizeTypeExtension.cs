/*
 * Maps the three names Taskbar, Systemtray and Prompt to MinimizeType values through a dictionary
 * built once per process.
 */
using System;
using System.Collections.Generic;


namespace WelreZa.Configuration.Enum
{
    public static class MinimizeTypeExtension
    {
        private static readonly Dictionary<string, MinimizeType> Dict;

        static MinimizeTypeExtension()
        {
            Dict = new Dictionary<string, MinimizeType>(3)
                {
                    { "Taskbar", MinimizeType.Taskbar },
                    { "Systemtray", MinimizeType.Systemtray },
                    { "Prompt", MinimizeType.Prompt }
                };
        }

        public static MinimizeType ToMinimizeType(this string key)
        {
            if (Dict.ContainsKey(key))
            {
                return Dict[key];
            }

            // Unlike the other string converters, an unknown key falls back to Systemtray instead
            // of throwing, though a null key still throws from ContainsKey.
            return MinimizeType.Systemtray;
        }
    }
}
