/*
 * Value key naming one episode of one comic by its comic index and episode index; keys are
 * immutable, and two are equal only when both indexes match.
 */
using System;

namespace ComicReader.Core.Keys
{
    public struct EpisodeKey : IEquatable<EpisodeKey>
    {
        private readonly int _comicIndex;
        private readonly int _episodeIndex;

        public EpisodeKey(int comciIndex, int episodeIndex)
        {
            _comicIndex = comciIndex;
            _episodeIndex = episodeIndex;
        }

        public int ComicIndex
        {
            get { return _comicIndex; }
        }

        public int EpisodeIndex
        {
            get { return _episodeIndex; }
        }

        public bool Equals(EpisodeKey other)
        {
            return this.ComicIndex == other.ComicIndex &&
                this.EpisodeIndex == other.EpisodeIndex;
        }
    }
}
