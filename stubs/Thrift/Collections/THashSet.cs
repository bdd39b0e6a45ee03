// Small replacement of the synchronous Apache Thrift 0.9 C# runtime (the NuGet ApacheThrift is
// async-only): the generated files import Thrift.Collections, which holds the set type of Thrift sets.
using System.Collections.Generic;

namespace Thrift.Collections
{
    public class THashSet<T> : HashSet<T>
    {
    }
}
