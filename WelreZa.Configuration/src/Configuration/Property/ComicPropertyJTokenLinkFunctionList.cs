using System.Collections.Generic;
using WelreZa.Versioning;
using Newtonsoft.Json.Linq;

namespace WelreZa.Configuration.Property
{
    /// <summary>
    /// method for convert property json token at different version
    /// </summary>
    public delegate void ComicPropertyJTokenLinkAction(
        ref List<JToken> first, ref List<JToken> second, ref List<JToken> third);

    /// <summary>
    /// method list for convert property json token at different version
    /// </summary>
    public sealed class ComicPropertyJTokenLinkFunctionList : Versionable<ComicPropertyJTokenLinkAction>
    {
    }
}
