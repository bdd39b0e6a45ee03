/*
 * Builds a prefix tree in which each node maps the next character to a child node and holds the
 * word that was added ending at that node. Add walks down from the root and creates missing
 * children. FindPrefix walks the key, then gathers words depth-first: a node's own word comes
 * before its children's, the children go in ascending character order, and gathering stops at max.
 */
using System.Collections.Generic;

namespace WelreZa.Core.Algorithms
{
    /// <summary>
    /// 前缀树, 用于自动补全
    /// </summary>
    public class TrieTree
    {
        private readonly SortedDictionary<char, TrieTree> _children = new SortedDictionary<char, TrieTree>();
        private string _word;

        public void Add(string word)
        {
            var node = this;
            foreach (var c in word)
            {
                TrieTree child;
                if (!node._children.TryGetValue(c, out child))
                    node._children[c] = child = new TrieTree();
                node = child;
            }
            node._word = word;
        }

        /// <summary>
        /// Up to max added words that start with key, in character order; null when none does.
        /// </summary>
        public List<string> FindPrefix(string key, int max)
        {
            var node = this;
            foreach (var c in key)
            {
                // If the path breaks, null is returned. Every node was made by Add on the way to
                // some word, so a node that is reached always has a word below it. An empty list
                // therefore comes back only when max is 0 or less. Example: after adding "ab",
                // "abc" and "ad", FindPrefix("a", 2) gives ["ab", "abc"].
                if (!node._children.TryGetValue(c, out node)) return null;
            }
            var result = new List<string>();
            node.Collect(result, max);
            return result;
        }

        private void Collect(List<string> result, int max)
        {
            if (_word != null && result.Count < max) result.Add(_word);
            foreach (var child in _children.Values)
            {
                // Checked before each child, so the walk stops as soon as max words are gathered.
                if (result.Count >= max) return;
                child.Collect(result, max);
            }
        }
    }
}
