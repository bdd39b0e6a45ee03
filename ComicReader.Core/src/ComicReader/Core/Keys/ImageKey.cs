/*
 * Value key naming one image by comic, episode and image index, immutable after construction.
 */
using System;

namespace ComicReader.Core.Keys
{
    public struct ImageKey : IEquatable<ImageKey>
    {
        private readonly int _comicIndex;
        private readonly int _episodeIndex;
        private readonly int _imageIndex;

        public ImageKey(int comicIndex, int episodeIndex, int imageIndex)
            : this()
        {
            _comicIndex = comicIndex;
            _episodeIndex = episodeIndex;
            _imageIndex = imageIndex;
        }

        public int ComicIndex
        {
            get { return _comicIndex; }
        }

        public int EpisodeIndex
        {
            get { return _episodeIndex; }
        }

        public int ImageIndex
        {
            get { return _imageIndex; }
        }

        /// <summary>
        /// Builds a fresh EpisodeKey from the first two indexes, which is how the episode
        /// collection's image indexer finds the owning episode before it picks the image.
        /// </summary>
        public EpisodeKey EpisodeKey
        {
            get
            {
                return new EpisodeKey(_comicIndex, _episodeIndex);
            }
        }

        public bool Equals(ImageKey other)
        {
            // Equal only when all three indexes match.
            return _comicIndex == other._comicIndex &&
                _episodeIndex == other._episodeIndex &&
                _imageIndex == other._imageIndex;
        }
    }
}
