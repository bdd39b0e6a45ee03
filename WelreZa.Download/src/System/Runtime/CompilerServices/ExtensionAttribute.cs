/*
 * Defines the attribute C# uses to mark extension methods, for frameworks lacking it.
 */
namespace System.Runtime.CompilerServices
{
    public class ExtensionAttribute : Attribute
    {
        public ExtensionAttribute()
        {
        }
    }
}
