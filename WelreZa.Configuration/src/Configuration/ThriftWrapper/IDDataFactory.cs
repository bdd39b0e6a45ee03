/*
 * Builds the Thrift request objects for the ID service: a user request, tags, and comic and
 * episode requests. Each field is set directly from a method argument, or for the user request
 * from Config.Version.
 */
using System.Collections.Generic;
using IxbeVo.Api.Thrift.Serivce;

namespace WelreZa.Configuration.ThriftWrapper
{
    public class IDDataFactory
    {
        /// <summary>
        /// The only field set is Version, as text in whatever format Config.Version.ToString
        /// produces.
        /// </summary>
        public UserIDRequest GetUserIDRequest()
        {
            return new UserIDRequest
                       {
                           Version = Config.Version.ToString()
                       };
        }

        /// <summary>
        /// Name and type are stored unchecked, so a null name reaches the Tag as null.
        /// </summary>
        public Tag GetTag(string name, TagType type)
        {
            return new Tag
                       {
                           Name = name,
                           Type = type
                       };
        }

        /// <summary>
        /// No argument is validated. Nulls for the lists, URLs or text fields go into the request
        /// unchanged.
        /// </summary>
        public ComicIDRequest GetComicIDRequest(int siteId, string comicName, List<string> aliases, string author, 
                                                string desc, string comicUrl, string coverUrl, List<Tag> tags)
        {
            return new ComicIDRequest
                       {
                           SiteID = siteId,
                           ComicName = comicName,
                           Aliases = aliases,
                           Author = author,
                           Description = desc,
                           ComicURL = comicUrl,
                           CoverURL = coverUrl,
                           Tags = tags
                       };
        }

        /// <summary>
        /// Index and isPaid are copied as given, with no range check on index.
        /// </summary>
        public EpisodeIDRequest GetEpisodeIDRequest(int comicId, string name, string episodeUrl, int index, bool isPaid)
        {
            return new EpisodeIDRequest
                       {
                           ComicID = comicId,
                           Name = name,
                           EpisodeURL = episodeUrl, 
                           Index = index,
                           IsPaid = isPaid
                       };
        }
    }
}
