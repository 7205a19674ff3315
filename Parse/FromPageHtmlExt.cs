/*
 * Finds HTML comment nodes in a document and pulls script src and link href values out of comment
 * text. GetComments walks the node tree depth-first to collect comments. GetCommentScriptSrc and
 * GetCommentLinkHref run a precompiled pattern over a comment's inner HTML, parse each match with
 * HtmlNode.CreateNode and read one attribute from it.
 */
using HtmlAgilityPack;
using Tool.Common;
using Tool.Models;
using RestSharp;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Tool.Parse
{
    internal class FromPageHtmlExt
    {
        /// <summary>
        /// Compiled once per process. IgnoreCase lets tag case vary, and Singleline lets "." cross
        /// line breaks, so tags spanning several lines still match.
        /// </summary>
        private static readonly Regex RegexScript = new Regex(HtmlNames.ScriptInfoPattern, RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex RegexLink = new Regex(HtmlNames.LinkInfoPattern, RegexOptions.IgnoreCase | RegexOptions.Singleline);
        
        internal static List<HtmlNode> GetComments(HtmlDocument doc)
        {
            var comments = new List<HtmlNode>();

            GetChildComments(doc.DocumentNode, ref comments);

            return comments;
        }

        /// <summary>
        /// Pre-order recursion, so comments come out in document order; nesting depth is bounded
        /// only by the call stack.
        /// </summary>
        private static void GetChildComments(HtmlNode node, ref List<HtmlNode> comments)
        {
            if (node.NodeType == HtmlNodeType.Comment)
            {
                comments.Add(node);
            }

            foreach (var item in node.ChildNodes)
            {
                GetChildComments(item, ref comments);
            }
        }

        /// <summary>
        /// Each match is parsed as a fragment. Matches without an exactly named src attribute are
        /// skipped, and a parse failure is swallowed so the remaining matches are still read.
        /// </summary>
        internal static List<string> GetCommentScriptSrc(string text)
        {
            var hrefLists = new List<string>();

            MatchCollection mc = RegexScript.Matches(text);

            foreach (Match result in mc)
            {
                string valueAll = result.Value;

                try
                {
                    HtmlNode html = HtmlNode.CreateNode(valueAll);

                    var urlAttr = html.Attributes.FirstOrDefault(attr => attr.Name == HtmlNames.Src);

                    if (urlAttr == null)
                    {
                        continue;
                    }

                    hrefLists.Add(urlAttr.Value);
                }
                catch (Exception)
                {

                }
            }

            return hrefLists;
        }

        /// <summary>
        /// Same as the script variant, using the link pattern and reading href.
        /// </summary>
        internal static List<string> GetCommentLinkHref(string text)
        {
            var hrefLists = new List<string>();

            MatchCollection mc = RegexLink.Matches(text);

            foreach (Match result in mc)
            {
                string valueAll = result.Value;

                try
                {
                    HtmlNode html = HtmlNode.CreateNode(valueAll);

                    var urlAttr = html.Attributes.FirstOrDefault(attr => attr.Name == HtmlNames.Href);

                    if (urlAttr == null)
                    {
                        continue;
                    }

                    hrefLists.Add(urlAttr.Value);
                }
                catch (Exception)
                {

                }
            }

            return hrefLists;
        }
    }
}
