/*
 * Builds the Thrift request and tag objects that the ID service calls take, copying each argument
 * straight into the matching property of a new object. No validation or defaulting happens here,
 * so null lists or strings pass through unchanged. Only the user ID request reads shared state,
 * the static configuration version.
 */
using System.Collections.Generic;
using IxbeVo.Api.Thrift.Serivce;

namespace WelreZa.Configuration.Communication.Thrift
{
    /// <summary>
    /// make id request
    /// </summary>
    public class IDDataFactory
    {
        /// <summary>
        /// make user id request
        /// </summary>
        public UserIDRequest GetUserIDRequest()
        {
            // The version is sent as a string, so the server sees whatever
            // Config.Version.ToString() produces rather than a structured version.
            return new UserIDRequest
                       {
                           Version = Config.Version.ToString(),
                       };
        }

        /// <summary>
        /// make tag
        /// </summary>
        public Tag GetTag(string name, TagType type)
        {
            return new Tag
                       {
                           Name = name,
                           Type = type,
                       };
        }

        /// <summary>
        /// make comic id request
        /// </summary>
        public ComicIDRequest GetComicIDRequest(int siteId, string comicName, List<string> aliases, string author,
                                                string desc, string comicUrl, string coverUrl, List<Tag> tags)
        {
            // The aliases and tags lists are assigned by reference, so later changes the caller
            // makes to them also show up in the request.
            return new ComicIDRequest
                       {
                           SiteID = siteId,
                           ComicName = comicName,
                           Aliases = aliases,
                           Author = author,
                           Description = desc,
                           ComicURL = comicUrl,
                           CoverURL = coverUrl,
                           Tags = tags,
                       };
        }

        /// <summary>
        /// make episode id request
        /// </summary>
        public EpisodeIDRequest GetEpisodeIDRequest(int comicId, string name, string episodeUrl, int index, bool isPaid)
        {
            // Index and IsPaid are passed through as given; nothing checks that the index is
            // non-negative.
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
