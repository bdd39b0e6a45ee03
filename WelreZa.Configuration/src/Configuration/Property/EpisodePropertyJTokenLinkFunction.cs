/*
 * Gathers link actions, each registered with a From and To version, in a Versionable list. Link
 * then invokes every action that GetList returns for a version pair on one JToken passed by ref.
 * AddLinkActor returns the linker, so calls can be chained, and actors must be added before Link
 * runs.
 */
using System;
using System.Linq;
using WelreZa.Versioning;
using Newtonsoft.Json.Linq;


namespace WelreZa.Configuration.Property
{
    /*
     * 此类用来连接不同类的某些属性
     *  
     */

    public sealed class EpisodePropertyJTokenLinkFunctionList: Versionable<EpisodePropertyJTokenLinkAction>
    {
        public EpisodePropertyJTokenLinkFunctionList()
        {
        }
    }

    public sealed class EpisodePropertyJTokenLinker
    {
        private readonly EpisodePropertyJTokenLinkFunctionList _linkList;
        public EpisodePropertyJTokenLinker()
        {
            _linkList = new EpisodePropertyJTokenLinkFunctionList();
        }

        public EpisodePropertyJTokenLinker AddLinkActor(IEpisodePropertyJTokenLinkActor linkActor)
        {
            // Only the actor's From, To and Action are stored, not the actor object itself.
            _linkList.Add(linkActor.From, linkActor.To, linkActor.Action);
            return this;
        }

        public void Link(ref JToken jtoken, Version from, Version to)
        {
            // The token is passed by ref, so if an action replaces it, the next action gets the
            // new token.
            foreach (var linkAction in _linkList.GetList(from, to))
                linkAction.Invoke(ref jtoken);
        }
    }
}
