/*
 * Collects version upgrade actions and runs the ones between two versions over the three token
 * lists in sequence.
 */
using System.Collections.Generic;
using WelreZa.Versioning;
using Newtonsoft.Json.Linq;

namespace WelreZa.Configuration.Property
{
    /// <summary>
    /// convert property at different version
    /// </summary>
    public sealed class ComicPropertyJTokenLinker
    {
        // function list
        private readonly ComicPropertyJTokenLinkFunctionList _linkList;

        /// <summary>
        /// constructor
        /// </summary>
        public ComicPropertyJTokenLinker()
        {
            _linkList = new ComicPropertyJTokenLinkFunctionList();
        }

        /// <summary>
        /// add link actor
        /// </summary>
        public ComicPropertyJTokenLinker AddLinkActor(IComicPropertyJTokenLinkActor linkActor)
        {
            // Each actor is registered under its From and To versions; returning this lets
            // registrations be chained.
            _linkList.Add(linkActor.From, linkActor.To, linkActor.Action);
            return this;
        }

        /// <summary>
        /// convert property
        /// </summary>
        public void Link(ref List<JToken> first, ref List<JToken> second, ref List<JToken> third, System.Version from,
                         System.Version to)
        {
            var actorList = _linkList.GetList(@from, to);
            foreach (var action in actorList)
            {
                // The lists are passed by ref, so an action that replaces a list hands its new
                // list to the next action and finally back to the caller.
                action(ref first, ref second, ref third);
            }
        }
    }
}
