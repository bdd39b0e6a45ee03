using System.Collections.Generic;
using System.Linq;
using WelreZa.Core.Algorithms;
using WelreZa.Core.Extension;

namespace WelreZa.UI.New
{
    /// <summary>
    /// Completes a typed prefix from a block's comic names (a prefix tree).
    /// </summary>
    public sealed class AutoCompletor
    {
        private TrieTree _trieTree = new TrieTree();

        public AutoCompletor Clear()
        {
            _trieTree = new TrieTree();
            return this;
        }

        public AutoCompletor Build(List<string> words)
        {
            foreach (var word in words)
            {
                _trieTree.Add(word);
            }
            return this;
        }

        /// <summary>
        /// The key itself, then up to five names that start with it.
        /// </summary>
        public List<string> AutoComplete(string key)
        {
            return _trieTree.AutoComplete(key).ToList();
        }
    }
}
