/*
 * Pairs a comic title with its pinyin. Ordering, equality with a string and conversion to string
 * all use Name only.
 */
using System;
using WelreZa.Utilities;

namespace WelreZa.Core.Model
{
    public class ComicName : IComparable<ComicName>
    {
        public ComicName()
        {
        }

        public ComicName(string name)
        {
            Name = name;
            // Pinyin is computed once, here; setting Name later does not update it.
            Pinyin = ChineseCharHelper.GetPinyin(name);
        }

        public string Name { get; set; }
        public string Pinyin { get; set; }

        public int CompareTo(ComicName other)
        {
            // Ordinal comparison; a null name, or a null other, sorts before any non-null name.
            return string.CompareOrdinal(Name, other == null ? null : other.Name);
        }

        public bool Equals(string name)
        {
            // An overload, not an override of Equals(object), so collections still compare
            // ComicName instances by reference.
            return Name == name;
        }

        public override string ToString()
        {
            return Name;
        }

        public static implicit operator string(ComicName name)
        {
            return name == null ? null : name.Name;
        }
    }
}
