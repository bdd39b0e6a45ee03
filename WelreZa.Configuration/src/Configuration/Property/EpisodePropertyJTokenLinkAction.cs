/*
 * Delegate taking one JToken by ref, so a handler can replace it.
 */
using Newtonsoft.Json.Linq;

namespace WelreZa.Configuration.Property {
    public delegate void EpisodePropertyJTokenLinkAction(ref JToken token);
}
