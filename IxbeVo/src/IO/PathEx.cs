/*
 * Joins path segments by passing them unchanged to System.IO.Path.Combine.
 */
namespace IxbeVo.IO
{
    public static class PathEx
    {
        public static string Combine(params string[] paths)
        {
            return System.IO.Path.Combine(paths);
        }
    }
}
