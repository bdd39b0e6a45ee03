/*
 * Records the type and version of each versioned class in an object graph, with the same record
 * for its marked members, so that stored JSON can later be brought up to date. When encoding,
 * NewMetaData walks a live object by reflection, and only Type, Version, Fields and Properties are
 * serialized. After deserialization, Init must run to restore the convertors. Convert then applies
 * the top-level convertor and recurses into each recorded member whose JSON value is an object,
 * converting it from its own stored version to its class's current one.
 */
using WelreZa.Utilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace WelreZa.Versioning
{
    [JsonObject(MemberSerialization.OptIn)]
    public class MetaData
    {
        [JsonProperty()]
        public Type Type { get; set; }
        [JsonProperty()]
        public Version Version { get; set; }
        [JsonProperty()]
        public Dictionary<string, MetaData> Fields { get; set; }
        [JsonProperty()]
        public Dictionary<string, MetaData> Properties { get; set; }

        /// <summary>
        /// Not serialized; it is set by NewMetaData or restored by Init, and when it is null,
        /// Convert leaves the token untouched.
        /// </summary>
        public IVersionConvertor Convertor { get; set; }
        public object Object { get; set; }
        private MetaData() { }

        /// <summary>
        /// Rebuilds the non-serialized state for this node and every child: a fresh instance of the
        /// type, which needs a parameterless constructor, and the convertor held on its attribute.
        /// A node whose type has no ClassVersionAttribute keeps a null convertor.
        /// </summary>
        public void Init()
        {
            
            ClassVersionAttribute attr = Type.GetAttribute<ClassVersionAttribute>();
            if (attr != null)
            {
                Object = Activator.CreateInstance(Type);
                Convertor = attr.Convertor;
            }
            if (Fields != null && Fields.Count>0)
            {
                foreach (var meta in Fields)
                {
                    meta.Value.Init();
                }
            }
            if (Properties != null && Properties.Count>0)
            {
                foreach (var meta in Properties)
                {
                    meta.Value.Init();
                }
            }
        }
        /// <summary>
        /// When a convertor is set, the token must be a JObject, because it is cast directly. The
        /// object's own convertor runs first, so child values are looked up by member name in the
        /// already converted shape. A child is replaced only when its value there is a JSON object.
        /// </summary>
        public JToken Convert(JToken token, Version from, Version to)
        {
            if (Convertor == null) return token;
            {

                JObject obj = (JObject)token;
                obj = Convertor.Convert(obj, from, to);
                if (Fields != null && Fields.Count > 0)
                {
                    foreach (var meta in Fields)
                    {
                        JToken value = obj.GetValue(meta.Key);
                        if (value != null && value.Type == JTokenType.Object)
                        {
                            value = meta.Value.ConvertNested(value);
                            obj[meta.Key] = value;
                        }
                    }
                }
                if (Properties != null && Properties.Count > 0)
                {
                    foreach (var meta in Properties)
                    {
                        JToken value = obj.GetValue(meta.Key);
                        if (value != null && value.Type == JTokenType.Object)
                        {
                            value = meta.Value.ConvertNested(value);
                            obj[meta.Key] = value;
                        }
                    }
                }
                return obj;
            }
        }

        /// <summary>
        /// Converts a member from the version recorded when it was stored to the version its class
        /// declares now; a member whose class no longer has the attribute is returned as is.
        /// </summary>
        private JToken ConvertNested(JToken token)
        {
            ClassVersionAttribute attr = Type.GetAttribute<ClassVersionAttribute>();
            if (attr == null) return token;
            return Convert(token, Version, attr.Version);
        }

        /// <summary>
        /// Returns null for a null object. For a type without ClassVersionAttribute, the node holds
        /// only Type and Object, with a null Version and no children, so Convert leaves its JSON
        /// unchanged.
        /// </summary>
        static public MetaData NewMetaData(object obj)
        {
            MetaData meta;

            if (obj == null) return null;
            meta = new MetaData();
            meta.Object = obj;
            meta.Type = obj.GetType();
            ClassVersionAttribute attr = meta.Type.GetAttribute<ClassVersionAttribute>();
            if (attr == null) return meta;
            meta.Version = attr.Version;
            meta.Convertor = attr.Convertor;
            meta.Fields = GetFields(obj);
            meta.Properties = GetProperties(obj);
            return meta;
        }

        /// <summary>
        /// Collects public instance fields marked with PropertyVersioningAttribute whose current
        /// value is not null, keyed by field name, and recurses through NewMetaData.
        /// </summary>
        static Dictionary<string, MetaData> GetFields(object obj)
        {
            Dictionary<string, MetaData> result = new Dictionary<string, MetaData>();
            foreach (FieldInfo info in obj.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                PropertyVersioningAttribute pa = info.GetAttribute<PropertyVersioningAttribute>();
                if (pa == null) continue;
                object o = info.GetValue(obj);
                MetaData meta = NewMetaData(o);
                if (meta == null) continue;
                result.Add(info.Name, meta);
            }
            return result;
        }


        /// <summary>
        /// Works like GetFields for public instance properties; it skips those without a public
        /// getter and invokes the getter to read the value.
        /// </summary>
        static Dictionary<string, MetaData> GetProperties(object obj)
        {
            Dictionary<string, MetaData> result = new Dictionary<string, MetaData>();
            foreach (PropertyInfo info in obj.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                PropertyVersioningAttribute pa = info.GetAttribute<PropertyVersioningAttribute>();
                if (pa == null) continue;
                MethodInfo getMethoedInfo = info.GetGetMethod();
                if (getMethoedInfo == null) continue;
                object o = getMethoedInfo.Invoke(obj, null);
                MetaData meta = NewMetaData(o);
                if (meta == null) continue;
                result.Add(info.Name, meta);
            }
            return result;
        }
    }
}
