/*
 * Builds an autocomplete list from a trie: the typed key always comes first, followed by what
 * FindPrefix returns for that key with a limit of 5, if it returns anything.
 */
using System.Collections.Generic;
using WelreZa.Core.Algorithms;

namespace WelreZa.Core.Extension
{
    public static class AlgorithmExtension
    {
        public static string[] AutoComplete(this TrieTree autoCompleteTrieTree, string key)
        {
            List<string> result;
            result = new List<string>{ key };

            var queryResult = autoCompleteTrieTree.FindPrefix(key, 5);
            if (queryResult == null) return result.ToArray();

            result.AddRange(queryResult);
            return result.ToArray();
        }
    }
}
