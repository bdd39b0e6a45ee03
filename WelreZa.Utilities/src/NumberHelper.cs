namespace WelreZa.Utilities
{
    public static class NumberHelper
    {
        private static readonly System.Random _random = new System.Random();

        /// <summary>
        /// 0 &lt;= result &lt; max
        /// </summary>
        public static int Random(int max)
        {
            lock (_random) return _random.Next(max);
        }

        /// <summary>
        /// min &lt;= result &lt; max
        /// </summary>
        public static int Random(int min, int max)
        {
            lock (_random) return _random.Next(min, max);
        }
    }
}
