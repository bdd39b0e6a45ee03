/*
 * Marks a class with its current version and a convertor that reshapes its stored JSON between
 * versions.
 */
using System;

namespace WelreZa.Versioning
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class ClassVersionAttribute : Attribute
    {
        Version _version;
        public Version Version { get { return _version; } }
        IVersionConvertor _convertor;
        public IVersionConvertor Convertor { get { return _convertor; } }
        public ClassVersionAttribute(string version,Type type)
        {
            _version = new Version(version);
            // The cast gives null when the given type does not implement IVersionConvertor.
            _convertor = Activator.CreateInstance(type) as IVersionConvertor;
        }



    }
}
