// Replacement for Fizzler (CSS selectors over HtmlAgilityPack), which NuGet here does not serve.
// Only the selectors the site plug-ins use: type, *, #id, .class, [attr], [attr^= *= $= 'v'],
// :first-child, :last-child, :nth-child(n); combinators ' ', '>', '+'; groups ','.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using HtmlAgilityPack;

namespace Fizzler.Systems.HtmlAgilityPack
{
    public static class HtmlNodeSelection
    {
        static readonly Regex Part = new Regex(@"^([\w-]+|\*)|#([\w-]+)|\.([\w-]+)|\[([\w-]+)(?:([\^*$]?)='?([^'\]]*)'?)?\]|:(first-child|last-child|nth-child\((\d+)\))");

        public static HtmlNode QuerySelector(this HtmlNode node, string selector)
        {
            return node.QuerySelectorAll(selector).FirstOrDefault();
        }

        /// <summary>Elements below node, in document order, that match any group of the selector.</summary>
        public static IEnumerable<HtmlNode> QuerySelectorAll(this HtmlNode node, string selector)
        {
            var groups = selector.Split(',').Select(Parse).ToList();
            return node.Descendants().Where(n => n.NodeType == HtmlNodeType.Element && groups.Any(g => Match(n, g, g.Count - 1, node))).ToList();
        }

        // Each step: the combinator that links it to the step on its left, and its test.
        static List<KeyValuePair<char, Func<HtmlNode, bool>>> Parse(string group)
        {
            var steps = new List<KeyValuePair<char, Func<HtmlNode, bool>>>();
            char combinator = ' ';
            foreach (Match token in Regex.Matches(group.Trim(), @"[>+]|[^\s>+]+"))
            {
                if (token.Value == ">" || token.Value == "+")
                {
                    combinator = token.Value[0];
                    continue;
                }
                // A token part the pattern does not recognise adds no test, so that step accepts
                // any element. Fizzler instead rejects a selector it cannot parse with an
                // exception.
                var tests = Part.Matches(token.Value).Cast<Match>().Select(Test).ToList();
                steps.Add(new KeyValuePair<char, Func<HtmlNode, bool>>(combinator, n => tests.All(t => t(n))));
                combinator = ' ';
            }
            return steps;
        }

        static Func<HtmlNode, bool> Test(Match m)
        {
            var g = m.Groups;
            if (g[1].Success)
                return n => g[1].Value == "*" || string.Equals(n.Name, g[1].Value, StringComparison.OrdinalIgnoreCase);
            if (g[2].Success)
                return n => n.GetAttributeValue("id", null) == g[2].Value;
            if (g[3].Success)
                return n => n.GetAttributeValue("class", "").Split(' ', '\t', '\r', '\n').Contains(g[3].Value);
            if (g[4].Success)
                return n =>
                {
                    string v = n.GetAttributeValue(g[4].Value, null), s = g[6].Value;
                    if (v == null || !g[5].Success)
                        return v != null;
                    switch (g[5].Value)
                    {
                        case "^": return v.StartsWith(s);
                        case "*": return v.Contains(s);
                        case "$": return v.EndsWith(s);
                        default: return v == s;
                    }
                };
            if (g[7].Value == "first-child")
                return n => Sibling(n, -1) == null;
            if (g[7].Value == "last-child")
                return n => Sibling(n, 1) == null;
            int index = int.Parse(g[8].Value);
            return n => n.ParentNode.ChildNodes.Where(c => c.NodeType == HtmlNodeType.Element).ToList().IndexOf(n) + 1 == index;
        }

        static HtmlNode Sibling(HtmlNode n, int direction)
        {
            do
            {
                n = direction < 0 ? n.PreviousSibling : n.NextSibling;
            }
            while (n != null && n.NodeType != HtmlNodeType.Element);
            return n;
        }

        // Matches right to left; ancestors and siblings must lie below scope.
        static bool Match(HtmlNode n, List<KeyValuePair<char, Func<HtmlNode, bool>>> steps, int i, HtmlNode scope)
        {
            if (n == null || n == scope || !steps[i].Value(n))
                return false;
            if (i == 0)
                return true;
            switch (steps[i].Key)
            {
                case '>':
                    return Match(n.ParentNode, steps, i - 1, scope);
                case '+':
                    return Match(Sibling(n, -1), steps, i - 1, scope);
                default:
                    for (var p = n.ParentNode; p != null && p != scope; p = p.ParentNode)
                        if (Match(p, steps, i - 1, scope))
                            return true;
                    return false;
            }
        }
    }
}
