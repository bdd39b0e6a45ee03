/*
 * Holds one image of an episode: its position, its image URL, a page URL and a link back to its
 * Episode.
 */
using System;

namespace WelreZa.Core.Model
{
    public class Image
    {
        public Episode Episode { get; set; }
        public int Index { get; set; }
        public Uri ImageUrl { get; set; }
        public Uri PageUrl { get; set; }
    }
}
