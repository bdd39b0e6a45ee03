/*
 * Registry of steps keyed first by source version and then by target version, from which GetList
 * derives an upgrade chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WelreZa.Versioning
{
    public class Versionable<T>
    {
        protected Dictionary<Version, Dictionary<Version,T>> _list = new Dictionary<Version, Dictionary<Version,T>>();

        public Versionable<T> Add(string from, string to,T action)
        {
            return Add(new Version(from), new Version(to), action);
        }

        /// <summary>
        /// Registering the same from and to again replaces the earlier step; returning this lets
        /// calls be chained.
        /// </summary>
        public Versionable<T> Add(Version from, Version to, T action)
        {
            if (!_list.ContainsKey(from)) _list[from] = new Dictionary<Version, T>();
            if (_list[from].ContainsKey(to))
            {
                _list[from][to] = action;
            }
            else
            {
                _list[from].Add(to, action);
            }
            return this;
        }

        /// <summary>
        /// Evaluated lazily: from the current version, it takes the highest registered target above
        /// it, yields that step and moves there, stopping at to or when the current version has no
        /// entry. Example: with steps 1.0→1.1, 1.0→2.0 and 2.0→3.0, from 1.0 and to 3.0 yields
        /// 1.0→2.0 and then 2.0→3.0.
        /// </summary>
        public IEnumerable<T> GetList(Version from, Version to)
        {
            Dictionary<Version, T> funcs = null;
            Version nVersion = from;
            while (nVersion != null && nVersion != to)
            {
                if (!_list.ContainsKey(from)) yield break;
                funcs = _list[from];
                foreach (var item in funcs)
                {
                    if (item.Key > nVersion) nVersion = item.Key;
                }
                from = nVersion;
                yield return funcs[nVersion];
            }
        }
    }
}
