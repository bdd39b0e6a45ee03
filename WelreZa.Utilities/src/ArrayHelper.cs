/*
 * Linear array search that calls Equals on each element and returns true at the first match.
 */
namespace WelreZa.Utilities
{
    public class ArrayHelper
    {
        public static bool Contains<T>(T[] arr, T key)
        {
            foreach (var item in arr)
            {
                if (item.Equals(key))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
