/*
 * Contract for turning a JSON object stored under one version into another version's shape.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Linq;

namespace WelreZa.Versioning
{
    public delegate JObject ConvertAction(JObject o);
    public interface IVersionConvertor
    {
        JObject Convert(JObject obj, Version from, Version to);
    }
}
