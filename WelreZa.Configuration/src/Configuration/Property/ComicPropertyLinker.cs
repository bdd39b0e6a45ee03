using System.Collections.Generic;
using WelreZa.Versioning;

namespace WelreZa.Configuration.Property
{
    /// <summary>
    /// method list for convert properties at different version
    /// </summary>
    public sealed class ComicPropertyLinkFunctionList : Versionable<ComicPropertyLinkAction>
    {
    }

    /// <summary>
    /// convert loaded properties at different version
    /// </summary>
    public sealed class ComicPropertyLinker
    {
        private readonly ComicPropertyLinkFunctionList _linkList = new ComicPropertyLinkFunctionList();

        public ComicPropertyLinker AddLinkActor(IComicPropertyLinkActor linkActor)
        {
            _linkList.Add(linkActor.From, linkActor.To, linkActor.Action);
            return this;
        }

        /// <summary>
        /// Runs the actions registered between the two versions in order; each may replace the dictionaries.
        /// </summary>
        public void Link(ref Dictionary<int, ComicProperty> properties, ref Dictionary<int, WelreZaloadProperty> downloadProperties,
                         System.Version from, System.Version to)
        {
            foreach (var action in _linkList.GetList(from, to))
            {
                action(ref properties, ref downloadProperties);
            }
        }
    }
}
