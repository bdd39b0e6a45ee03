/*
 * Bit flags that can be combined, so Name | Alias gives 0x11.
 */
using System;

namespace WelreZa.Core.Algorithms
{
    [Flags]
    public enum LeafType
    {
        None=0,
        Name=1,
        Alias = 0x10
    }
}
