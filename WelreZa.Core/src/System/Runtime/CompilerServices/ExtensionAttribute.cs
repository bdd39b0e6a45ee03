/*
 * Supplies the attribute that extension-method syntax, as used by GetPage, needs.
 */
using System;
namespace System.Runtime.CompilerServices {
    public class ExtensionAttribute : Attribute {}
}
