/*
 * Marker that makes NewMetaData record a field's or property's versioned value.
 */
using System;

namespace WelreZa.Versioning
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true, Inherited = true)]
    public class PropertyVersioningAttribute : Attribute
    {

    }
}
