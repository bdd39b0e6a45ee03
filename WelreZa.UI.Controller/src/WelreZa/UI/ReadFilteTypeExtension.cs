using System;
using WelreZa.UI.New;

namespace WelreZa.UI
{
    public static class ReadFilteTypeExtension
    {
        /// <summary>
        /// "All", "Local" or "Cloud"; any other name throws.
        /// </summary>
        public static ReadFilteType ToReadFilteType(this string name)
        {
            return (ReadFilteType)Enum.Parse(typeof(ReadFilteType), name);
        }
    }
}
