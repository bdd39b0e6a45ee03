/*
 * A tag has value equality on name and type, so it can serve as a dictionary key. Tags and Aliases
 * are named list types for a comic's tags and alternative names.
 */
using System.Collections.Generic;

namespace WelreZa.Core.Model
{
    public class Tag
    {
        public string Name { get; set; }
        public TagType Type { get; set; }

        public override bool Equals(object obj)
        {
            Tag tag = obj as Tag;
            return tag != null && tag.Name == Name && tag.Type == Type;
        }

        public override int GetHashCode()
        {
            // Equal tags always hash alike because both parts come from the compared fields; a
            // null name counts as 0.
            return (Name == null ? 0 : Name.GetHashCode()) ^ (int)Type;
        }
    }

    public class Tags : List<Tag>
    {
    }

    public class Aliases : List<ComicName>
    {
    }
}
