/*
 * Supplies the attribute type that C# extension methods are marked with.
 */
using System;

namespace System.Runtime.CompilerServices
{
    public class ExtensionAttribute : System.Attribute
    {
    }
}
