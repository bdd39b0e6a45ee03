/*
 * Checks the comic model. A site's comic list is expected to attach each added comic to that site,
 * drop a comic whose page address is already listed, and sort by name. A site holding a tagged,
 * aliased comic must come back from a JSON encode and decode with the same UUID, name, tag and
 * alias.
 */
using System;
using System.Linq;
using WelreZa.Core.Logic;
using WelreZa.Core.Model;
using WelreZa.Utilities;
using Xunit;

namespace WelreZa.Tests.Core
{
    public class ModelTests
    {
        static Comic NewComic(string name, string url)
        {
            return new Comic { PageUrl = new Uri(url) }.SetName(name);
        }

        [Fact]
        public void ComicListSetsSiteDropsDuplicatePagesAndSortsByName()
        {
            var site = new Site { Name = "s" };
            site.AddComic(NewComic("b", "http://s.example/b"))
                .AddComic(NewComic("a", "http://s.example/a"))
                .AddComic(NewComic("b again", "http://s.example/b"));

            site.Comics.Sort();

            // The third comic has the same page address as "b", so only two names are left, and
            // Sort puts them in name order.
            Assert.Equal(new[] { "a", "b" }, site.Comics.Select(c => c.Name.Name));
            Assert.All(site.Comics, c => Assert.Same(site, c.Site));
        }

        [Fact]
        public void SiteWithComicsRoundTripsThroughJson()
        {
            var site = new Site { Id = 3, Name = "s" };
            site.AddComic(NewComic("a", "http://s.example/a").AddTag("t", TagType.Theme).AddAlias("x"));

            var back = SerializeHelper.JsonEncode(site).JsonDecode<Site>();

            Comic comic = back.Comics.Single();
            Assert.Equal(site.Comics[0].UUID, comic.UUID);
            Assert.Equal("a", comic.Name.Name);
            Assert.Equal(new Tag { Name = "t", Type = TagType.Theme }, comic.Tags.Single());
            Assert.Equal("x", comic.Aliases.Single().Name);
        }
    }
}
