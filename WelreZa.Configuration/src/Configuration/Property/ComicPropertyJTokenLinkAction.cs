/*
 * Delegate over three JToken lists passed by ref, so a handler may replace them.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace WelreZa.Configuration.Property {
    public delegate void ComicPropertyJTokenLinkAction(ref List<JToken> first, ref List<JToken> second, ref List<JToken> third);
}
