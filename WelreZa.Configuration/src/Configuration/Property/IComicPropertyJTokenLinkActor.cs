/*
 * Pairs a From and To Version with a delegate over three JToken lists.
 */
using Newtonsoft.Json.Linq;
using System;

namespace WelreZa.Configuration.Property {
    public interface IComicPropertyJTokenLinkActor {
        Version From { get; }
        Version To { get; }

        ComicPropertyJTokenLinkAction Action { get; }
    }
}
