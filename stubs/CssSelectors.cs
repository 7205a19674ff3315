// Stand-in for the CSS selector extension of HtmlAgilityPack, which no registry serves:
// QuerySelector and QuerySelectorAll for the selector forms this program uses: lists split by
// commas, and compound selectors of a tag (or *), #id, .class, [attr] and [attr=value].
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace HtmlAgilityPack
{
    public static class CssSelectorExtensions
    {
        static readonly Regex Part = new Regex(@"^(?<tag>[\w\-]+|\*)?(?<rest>(?:#[\w\-]+|\.[\w\-]+|\[\s*[\w\-:]+\s*(?:=\s*(?:""[^""]*""|'[^']*'|[^\]]*))?\s*\])*)$");
        static readonly Regex Rest = new Regex(@"#(?<id>[\w\-]+)|\.(?<cls>[\w\-]+)|\[\s*(?<attr>[\w\-:]+)\s*(?:=\s*(?:""(?<val>[^""]*)""|'(?<val>[^']*)'|(?<val>[^\]]*?)))?\s*\]");

        public static HtmlNode QuerySelector(this HtmlDocument doc, string selector) => doc.DocumentNode.QuerySelectorAll(selector).FirstOrDefault();

        public static IList<HtmlNode> QuerySelectorAll(this HtmlDocument doc, string selector) => doc.DocumentNode.QuerySelectorAll(selector);

        public static HtmlNode QuerySelector(this HtmlNode node, string selector) => node.QuerySelectorAll(selector).FirstOrDefault();

        /// <summary>The descendants that match any selector of the list, in document order.</summary>
        public static IList<HtmlNode> QuerySelectorAll(this HtmlNode node, string selector)
        {
            var tests = selector.Split(',').Select(s => s.Trim()).Where(s => s.Length > 0).Select(ToTest).ToList();
            return node.Descendants().Where(n => n.NodeType == HtmlNodeType.Element && tests.Any(t => t(n))).ToList();
        }

        private static Func<HtmlNode, bool> ToTest(string selector)
        {
            var m = Part.Match(selector);
            if (!m.Success)
            {
                throw new ArgumentException("Unsupported selector: " + selector);
            }
            var tag = m.Groups["tag"].Success ? m.Groups["tag"].Value : "*";
            var tests = Rest.Matches(m.Groups["rest"].Value).Cast<Match>().Select(r =>
            {
                if (r.Groups["id"].Success)
                {
                    return (Func<HtmlNode, bool>)(n => n.Id == r.Groups["id"].Value);
                }
                if (r.Groups["cls"].Success)
                {
                    return n => n.GetAttributeValue("class", "").Split(' ').Contains(r.Groups["cls"].Value);
                }
                var attr = r.Groups["attr"].Value;
                var val = r.Groups["val"].Success ? r.Groups["val"].Value : null;
                return n => n.Attributes[attr] != null && (val == null || n.Attributes[attr].Value == val);
            }).ToList();
            return n => (tag == "*" || n.Name.Equals(tag, StringComparison.OrdinalIgnoreCase)) && tests.All(t => t(n));
        }
    }
}
