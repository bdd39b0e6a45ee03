/*
 * Maps the exact strings "Ascending" and "Descending" to the Order enum through a case-sensitive
 * dictionary lookup.
 */
namespace WelreZa.Configuration.Enum
{
    /// <summary>
    /// order type
    /// </summary>
    public enum Order
    {
        Ascending,
        Descending
    }

    /// <summary>
    /// extensions for string to order
    /// </summary>
    public static class OrderExtension
    {
        /// <summary>
        /// Built once in the static constructor and only read afterwards.
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<string, Order> Dict;

        static OrderExtension()
        {
            Dict = new System.Collections.Generic.Dictionary<string, Order>(2)
                       {
                           {"Ascending", Order.Ascending},
                           {"Descending", Order.Descending}
                       };
        }

        /// <summary>
        /// convert string to order type
        /// </summary>
        public static Order ToOrder(this string key)
        {
            // Any other key, such as "ascending" or "Desc", throws ArgumentException; a null key
            // makes ContainsKey throw before that.
            if (Dict.ContainsKey(key))
            {
                return Dict[key];
            }
            throw new System.ArgumentException("试图将字符串{0}转换成ComicListRadioType失败!", key);
        }
    }
}
