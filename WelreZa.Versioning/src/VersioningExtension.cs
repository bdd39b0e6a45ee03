/*
 * Runs a callback on a property's typed value only when the property is present with content, so
 * null, {} and [] are skipped; it returns the object for chaining.
 */
using System;
using Newtonsoft.Json.Linq;

namespace WelreZa.Versioning
{
    public static class VersioningExtension
    {
        public static JObject Apply<T>(this JObject o, string name, Action<T> query)
        {
            if (o[name] != null && (o[name].HasValues || (o[name] is JValue && o[name].Type != JTokenType.Null)))
            {
                T value = o.Value<T>(name);
                query(value);
            }
            return o;
        }
    }
}
