using System;
using System.Collections.Generic;

namespace IxbeVo.UI.Core.Bolt
{
    /// <summary>
    /// Comic (and site) indexes as the Lua views pass them: numbers, or arrays of numbers.
    /// </summary>
    public static class ComicExtension
    {
        public static int GetComicIndex(this IntPtr L, int index)
        {
            return L.GetInt32(index);
        }

        public static List<int> GetComicIndexList(this IntPtr L, int index)
        {
            return L.GetList(index, LuaExtension.GetInt32);
        }
    }
}
