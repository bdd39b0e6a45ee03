/*
 * Pairs From and To versions with an action over one JToken passed by ref.
 */
using Newtonsoft.Json.Linq;
using System;

namespace WelreZa.Configuration.Property {
    public interface IEpisodePropertyJTokenLinkActor {
        Version From { get; }
        Version To { get; }

        EpisodePropertyJTokenLinkAction Action { get; }
    }
}
