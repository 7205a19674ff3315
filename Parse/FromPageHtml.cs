/*
 * Extracts resource addresses from a parsed HTML page and turns each one into an absolute URL,
 * resolved against the page's base tag or, without one, the page's own address. The addresses
 * cover hyperlinks, pictures (plain and srcset), CSS, scripts, link tags and embeds. Each entry
 * point first calls SetBaseHref and then walks the selector lists in LaunchEntityParams, reading
 * one attribute per matched node and optionally narrowing it with the selector's regex. It then
 * filters the result and appends an item to a PageDataModel or to a returned list. Scripts and
 * link tags are also searched for inside HTML comments through FromPageHtmlExt. Hyperlink
 * extraction also runs a once-per-process token check after its first selector and can stop early.
 */
using HtmlAgilityPack;
using Tool.Common;
using Tool.Models;
using RestSharp;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Contexts;
using System.Text.RegularExpressions;
using System.IO.MemoryMappedFiles;
using ExCSS;
using HyperLinkItem = Tool.Models.D7;
using LinkItem = Tool.Models.D8;
using ScriptItem = Tool.Models.D10;
using FlashItem = Tool.Models.D14;
using PictureItem = Tool.Models.D16;
using JwtDecoder = Tool.Common.TokenReader;
using JwtJsonSerializer = JWT.Serializers.JsonNetSerializer;
using JwtBase64UrlEncoder = JWT.JwtBase64UrlEncoder;

namespace Tool.Parse
{
    /// <summary>
    /// Holds only static members and is abstract, so it is never instantiated.
    /// </summary>
    internal abstract class FromPageHtml
    {
        /// <summary>
        /// Resolves a &lt;base&gt; href against the page address, so a relative base such as "../"
        /// still gives an absolute BaseUrl. Without a base tag, or with an href that gives no
        /// address, BaseUrl stays as it was, and callers fall back to ResUri through
        /// "BaseUrl ?? ResUri".
        /// </summary>
        private static void SetBaseHref(ref PageHtmlParam param)
        {
            // QuerySelector returns only the first base element, so any later base tags are
            // ignored; with none, link is null and nothing changes.
            var link = param.Doc.QuerySelector(HtmlNames.TagBase);

            // The attribute name is lowercased before comparison, so a mixed-case HREF on the base
            // tag is still found.
            var baseLink = link?.Attributes.FirstOrDefault(attr => attr.Name.ToLower() == HtmlNames.Href);

            if (baseLink != null && Uri.TryCreate(param.ResUri, baseLink.Value, out var baseUrl))
            {
                param.BaseUrl = baseUrl;
            }
        }

        /// <summary>
        /// Removes only the first base element; a document without one is left unchanged through
        /// the null-conditional call.
        /// </summary>
        internal static void RemovePageBaseTag(ref HtmlDocument doc)
        {
            var link = doc.QuerySelector(HtmlNames.TagBase);

            link?.Remove();
        }

        /// <summary>
        /// Cached result of the token check: null until the first run, then true or false for every
        /// later call. It is separate from the IsR in PageHtmlHandler.
        /// </summary>
        private static bool? IsR { get; set; }

        /// <summary>
        /// Returns the hyperlinks from every QueryList selector, in selector order. isAllDomain
        /// false keeps only URLs passing IsDomainUrl, while useExclusion and userInclude switch on
        /// the ExclusionList and IncludeList filters. A null or empty QueryList gives an empty
        /// list.
        /// </summary>
        internal static List<HyperLinkItem> GetHyperLinkUrl(bool isAllDomain, PageHtmlParam param, bool useExclusion, bool userInclude)
        {
            SetBaseHref(ref param);

            var showLink = new List<HyperLinkItem>();

            if (LaunchEntityParams.QueryList != null && LaunchEntityParams.QueryList.Count > 0)
            {
                foreach (var item in LaunchEntityParams.QueryList)
                {
                    // The first selector's links are gathered before the check below runs, so they
                    // stay in the result even when the check fails.
                    GetHyperLinkUrlDetail(isAllDomain, param, item, ref showLink, useExclusion, userInclude);

                    // True only on the first iteration of the first call that reaches here; after
                    // that IsR is set and the block is skipped.
                    if (IsR == null)
                    {
                        IsR = true;

                        // When Gv.A10 is not KeyIndex.Alpha, no token is read and IsR stays true.
                        if (Gv.A10 == KeyIndex.Alpha)
                        {
                            // Gv.A15 being true fails the check at once, without decoding
                            // anything.
                            if (Gv.A15)
                            {
                                IsR = false;
                            }
                            else
                            {
                                // hmce carries the identifier and tick value that the decoded
                                // token is compared with.
                                var hmce = new HashMarkCodeEntity { McId = Gv.A7, Ticks = Gv.A11 };
                                var args = Gv.A8;
                                // Ordering by Id through ToSqlGuid gives a fixed sequence, so the
                                // indexes below pick the same entries on every run.
                                var list = Gv.A9.OrderBy(p => p.Id.ToSqlGuid()).ToList();

                                // The token comes from field A of one entry, and the key is an
                                // element of args followed by field B of another entry.
                                var tk = list[KeyIndex.Bravo].A;
                                var ts = args[KeyIndex.Charlie + KeyIndex.Bravo] + list[KeyIndex.Alpha].B;

                                var model = new JwtDecoder(new JwtJsonSerializer(), new JwtBase64UrlEncoder()).GetModel<BearerAndRefreshEntity>(tk, ts);

                                // Passes only when McId matches exactly and End is strictly later
                                // than Ticks; an equal End fails.
                                if (!(model.McId == hmce.McId && model.End > hmce.Ticks))
                                {
                                    IsR = false;
                                }
                            }
                        }

                        // A failure is logged once, and the loop stops before the remaining
                        // selectors are processed.
                        if (IsR == false)
                        {
                            ErrorLog.Log(CommonString.LicenseCheckFailed, null);

                            break;
                        }
                    }
                }
            }

            return showLink;
        }

        /// <summary>
        /// For each node matched by the selector, reads the attribute named by the selector,
        /// applies the optional regex, resolves the value and runs it through the restricted,
        /// domain, exclusion and include filters in that order. Every surviving value is appended
        /// to haLists.
        /// </summary>
        private static void GetHyperLinkUrlDetail(bool isAllDomain, PageHtmlParam param, SelectorItem querySelector, ref List<HyperLinkItem> haLists, bool useExclusion, bool userInclude)
        {
            var nodes = param.Doc.QuerySelectorAll(querySelector.Selector);

            foreach (var node in nodes)
            {
                var attribute = node.Attributes.FirstOrDefault(attr => attr.Name.IsEqual(querySelector.Attribute));

                if (attribute != null)
                {
                    string value = attribute.Value;
                    var isReplace = false;

                    // With a regex, the first match replaces the value and sets isReplace. With no
                    // match, the node is dropped unless the attribute is href or src, in which
                    // case the whole value is kept.
                    if (!string.IsNullOrWhiteSpace(querySelector.Regex))
                    {
                        try
                        {
                            // A pattern that does not compile throws here; the empty catch then
                            // leaves value and isReplace unchanged, so the raw attribute value is
                            // used.
                            var expression = new Regex(querySelector.Regex);
                            MatchCollection mc = expression.Matches(value);
                            if (mc.Count > 0)
                            {
                                value = mc[0].Value.Trim();
                                isReplace = true;
                            }
                            else
                            {
                                if (!attribute.Name.IsEqual(HtmlNames.Href) && !attribute.Name.IsEqual(HtmlNames.Src))
                                {
                                    continue;
                                }
                            }
                        }
                        catch (Exception)
                        {

                        }
                    }

                    // The restricted-prefix check applies only to values not produced by the
                    // regex; a regex-extracted value bypasses it.
                    if (!isReplace)
                    {
                        if (LaunchEntityParams.RestrictedList.Exists(p => value.IsStartsWith(p)))
                        {
                            continue;
                        }
                    }

                    // ToRelativeUrl resolves the value against the base; a blank result means the
                    // value gave no usable address and the node is skipped.
                    string url = (param.BaseUrl ?? param.ResUri).ToRelativeUrl(value);

                    if (string.IsNullOrWhiteSpace(url))
                    {
                        continue;
                    }

                    if (!isAllDomain)
                    {
                        if (!url.IsDomainUrl())
                        {
                            continue;
                        }
                    }

                    // The exclusion filter drops a URL containing any ExclusionList entry. An
                    // empty list keeps everything.
                    if (useExclusion)
                    {
                        if (LaunchEntityParams.ExclusionList.Count > 0)
                        {
                            if (LaunchEntityParams.ExclusionList.Exists(p => url.IsContain(p)))
                            {
                                continue;
                            }
                        }
                    }

                    // The include filter keeps a URL only if it contains at least one IncludeList
                    // entry. An empty list keeps everything.
                    if (userInclude)
                    {
                        if (LaunchEntityParams.IncludeList.Count > 0)
                        {
                            if (!LaunchEntityParams.IncludeList.Exists(p => url.IsContain(p)))
                            {
                                continue;
                            }
                        }
                    }

                    // PageHyperLink holds the attribute text or regex match, and
                    // PageHyperLinkToUrl holds the resolved address. The attribute object itself
                    // is stored in HtmlAttribute.
                    haLists.Add(new HyperLinkItem()
                    {
                        PageHyperLinkGuid = Guid.NewGuid(),
                        PageGuid = param.Guid,
                        PageUrl = param.Url,
                        PageHyperLink = value,
                        PageHyperLinkToUrl = url,
                        CreateDate = DateTime.Now,
                        HtmlAttribute = attribute,
                        IsReplace = isReplace
                    });
                }
            }
        }

        /// <summary>
        /// Runs each PictureList selector in turn, appending to dataModel.Pictures; a null or empty
        /// list adds nothing.
        /// </summary>
        internal static void GetPictureUrl(PageHtmlParam param, ref PageDataModel dataModel)
        {
            SetBaseHref(ref param);

            if (LaunchEntityParams.PictureList != null && LaunchEntityParams.PictureList.Count > 0)
            {
                foreach (var item in LaunchEntityParams.PictureList)
                {
                    GetPictureUrlDetail(param, item, ref dataModel);
                }
            }
        }

        /// <summary>
        /// Mirrors the hyperlink detail method, with its own filters: inline base64 images and URLs
        /// containing a PictureRestrictedList entry are skipped.
        /// </summary>
        private static void GetPictureUrlDetail(PageHtmlParam param, SelectorItem querySelector, ref PageDataModel dataModel)
        {
            var nodes = param.Doc.QuerySelectorAll(querySelector.Selector);

            foreach (var node in nodes)
            {
                var attribute = node.Attributes.FirstOrDefault(attr => attr.Name.IsEqual(querySelector.Attribute));

                if (attribute != null)
                {
                    string value = attribute.Value;
                    var isReplace = false;

                    // Same regex rule as for hyperlinks, except that only a src attribute keeps
                    // its whole value when nothing matches.
                    if (!string.IsNullOrWhiteSpace(querySelector.Regex))
                    {
                        try
                        {
                            var expression = new Regex(querySelector.Regex);
                            MatchCollection mc = expression.Matches(value);
                            if (mc.Count > 0)
                            {
                                value = mc[0].Value.Trim();
                                isReplace = true;
                            }
                            else
                            {
                                if (!attribute.Name.IsEqual(HtmlNames.Src))
                                {
                                    continue;
                                }
                            }
                        }
                        catch (Exception)
                        {

                        }
                    }

                    // Values that IsBase64Image reports as inline base64 images carry their data
                    // in the attribute rather than an address, so they are skipped.
                    if (UrlResourceHelper.IsBase64Image(value))
                    {
                        continue;
                    }

                    string url = (param.BaseUrl ?? param.ResUri).ToRelativeUrl(value);

                    if (string.IsNullOrWhiteSpace(url))
                    {
                        continue;
                    }

                    // Any resolved URL containing a PictureRestrictedList entry is dropped; an
                    // empty list drops nothing.
                    if (LaunchEntityParams.PictureRestrictedList.Count > 0)
                    {
                        if (LaunchEntityParams.PictureRestrictedList.Exists(p => url.IsContain(p)))
                        {
                            continue;
                        }
                    }

                    // IsSrcSet false marks a picture taken from a single-address attribute.
                    dataModel.Pictures.Add(new PictureItem()
                    {
                        PictureGuid = Guid.NewGuid(),
                        PageGuid = param.Guid,
                        PageUrl = param.Url,
                        PictureHref = value,
                        PictureUrl = url,
                        CreateDate = DateTime.Now,
                        IsSrcSet = false,
                        HtmlAttribute = attribute,
                        IsReplace = isReplace
                    });
                }
            }
        }

        /// <summary>
        /// Runs each PictureSrcSetList selector, adding one picture per srcset candidate.
        /// </summary>
        internal static void GetPictureUrlSrcset(PageHtmlParam param, ref PageDataModel dataModel)
        {
            SetBaseHref(ref param);

            if (LaunchEntityParams.PictureSrcSetList != null && LaunchEntityParams.PictureSrcSetList.Count > 0)
            {
                foreach (var item in LaunchEntityParams.PictureSrcSetList)
                {
                    GetPictureUrlDetailSrcset(param, item, ref dataModel);
                }
            }
        }

        /// <summary>
        /// Splits the attribute on commas into candidates, then each candidate on spaces, keeping
        /// only the first token as the address. For example, "a.jpg 1x, b.jpg 2x" yields "a.jpg"
        /// and "b.jpg", and the descriptors are ignored. No regex is applied here.
        /// </summary>
        private static void GetPictureUrlDetailSrcset(PageHtmlParam param, SelectorItem querySelector, ref PageDataModel dataModel)
        {
            var nodes = param.Doc.QuerySelectorAll(querySelector.Selector);

            foreach (var node in nodes)
            {
                var attribute = node.Attributes.FirstOrDefault(attr => attr.Name.IsEqual(querySelector.Attribute));

                if (attribute != null)
                {
                    List<string> valueLists = attribute.Value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();

                    if (valueLists.Count > 0)
                    {
                        foreach (var result in valueLists)
                        {
                            List<string> urlLists = result.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).ToList();

                            if (urlLists.Count > 0)
                            {
                                var urlSrc = urlLists[0];

                                // RemoveEmptyEntries already drops empty pieces, so this guards
                                // only against a whitespace-only first token.
                                if (string.IsNullOrWhiteSpace(urlSrc))
                                {
                                    continue;
                                }

                                string url = (param.BaseUrl ?? param.ResUri).ToRelativeUrl(urlSrc);

                                if (string.IsNullOrWhiteSpace(url))
                                {
                                    continue;
                                }

                                // The same PictureRestrictedList filter is applied to each srcset
                                // candidate separately.
                                if (LaunchEntityParams.PictureRestrictedList.Count > 0)
                                {
                                    if (LaunchEntityParams.PictureRestrictedList.Exists(p => url.IsContain(p)))
                                    {
                                        continue;
                                    }
                                }

                                // Each candidate becomes its own item, and all candidates from one
                                // attribute share the same HtmlAttribute; IsReplace is left at its
                                // default.
                                dataModel.Pictures.Add(new PictureItem()
                                {
                                    PictureGuid = Guid.NewGuid(),
                                    PageGuid = param.Guid,
                                    PageUrl = param.Url,
                                    PictureHref = urlSrc,
                                    PictureUrl = url,
                                    CreateDate = DateTime.Now,
                                    IsSrcSet = true,
                                    HtmlAttribute = attribute,
                                });
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Gathers the text of every style element plus every style attribute value, builds a
        /// single stylesheet from them and passes it to CssDocHandler with the resolved base. URL
        /// extraction from the CSS happens there.
        /// </summary>
        internal static void GetCssDocUrl(PageHtmlParam param, ref PageDataModel dataModel)
        {
            SetBaseHref(ref param);

            // HtmlNames.Style is used here as an element selector and below, in brackets, as an
            // attribute selector.
            List<string> textLists = param.Doc.QuerySelectorAll(HtmlNames.Style).Select(p => p.InnerText).ToList();

            // One entry per element carrying the style attribute. The attribute name is compared
            // exactly, and a missing match gives null in the list.
            List<string> values1 = param.Doc.QuerySelectorAll("[" + HtmlNames.Style + "]").Select(p => p.Attributes.FirstOrDefault(g => g.Name == HtmlNames.Style)?.Value).ToList();

            // Inline declarations are joined with ";" and wrapped in a single rule whose selector
            // is "." followed by HtmlNames.Body, so the CSS parser accepts them as declarations. For
            // example, style="color:red" and style="background:url(x.png)" become one rule
            // containing "color:red;background:url(x.png)".
            var values2 = "." + HtmlNames.Body + "{" + string.Join(";", values1) + "}}";

            List<string> results = new List<string>();

            results.AddRange(textLists);

            results.Add(values2);

            // Style element texts and the wrapped inline rule are joined with ";" and parsed
            // together by AsStyleSheet.
            var doc = string.Join(";", results).AsStyleSheet();

            CssDocHandler.GetCssDocUrl(new CssDocParam()
            {
                Doc = doc,
                Guid = param.Guid,
                Url = param.Url,
                Uri = param.BaseUrl ?? param.ResUri,
            }, ref dataModel);
        }

        /// <summary>
        /// Collects script addresses from the ScriptList selectors first, and then from script tags
        /// found inside HTML comments.
        /// </summary>
        internal static void GetScriptUrl(PageHtmlParam param, ref PageDataModel dataModel)
        {
            SetBaseHref(ref param);

            if (LaunchEntityParams.ScriptList != null && LaunchEntityParams.ScriptList.Count > 0)
            {
                foreach (var item in LaunchEntityParams.ScriptList)
                {
                    GetScriptUrlDetail(param, item, ref dataModel);
                }
            }

            // Script tags written inside comments are collected too, as ScriptType 2.
            GetCommentScriptUrlDetail(param, dataModel);
        }

        /// <summary>
        /// Same flow as the other detail methods, with no filters after resolution. With a regex
        /// that finds no match, only a src attribute keeps its whole value.
        /// </summary>
        private static void GetScriptUrlDetail(PageHtmlParam param, SelectorItem querySelector, ref PageDataModel dataModel)
        {
            var nodes = param.Doc.QuerySelectorAll(querySelector.Selector);

            foreach (var node in nodes)
            {
                var attribute = node.Attributes.FirstOrDefault(attr => attr.Name.IsEqual(querySelector.Attribute));

                if (attribute != null)
                {
                    string value = attribute.Value;
                    var isReplace = false;

                    if (!string.IsNullOrWhiteSpace(querySelector.Regex))
                    {
                        try
                        {
                            var expression = new Regex(querySelector.Regex);
                            MatchCollection mc = expression.Matches(value);
                            if (mc.Count > 0)
                            {
                                value = mc[0].Value.Trim();
                                isReplace = true;
                            }
                            else
                            {
                                if (!attribute.Name.IsEqual(HtmlNames.Src))
                                {
                                    continue;
                                }
                            }
                        }
                        catch (Exception)
                        {

                        }
                    }

                    string url = (param.BaseUrl ?? param.ResUri).ToRelativeUrl(value);

                    if (string.IsNullOrWhiteSpace(url))
                    {
                        continue;
                    }

                    // ScriptType 1 marks a script read from an element attribute.
                    dataModel.Scripts.Add(new ScriptItem()
                    {
                        ScriptGuid = Guid.NewGuid(),
                        PageGuid = param.Guid,
                        PageUrl = param.Url,
                        ScriptHref = value,
                        ScriptUrl = url,
                        CreateDate = DateTime.Now,
                        HtmlAttribute = attribute,
                        ScriptType = 1,
                        IsReplace = isReplace
                    });
                }
            }
        }

        /// <summary>
        /// Searches the inner HTML of every comment for script tags. The comment node is stored as
        /// HtmlNode because there is no live attribute to keep.
        /// </summary>
        private static void GetCommentScriptUrlDetail(PageHtmlParam param, PageDataModel dataModel)
        {
            var comments = FromPageHtmlExt.GetComments(param.Doc);

            foreach (var comment in comments)
            {
                var hrefLists = FromPageHtmlExt.GetCommentScriptSrc(comment.InnerHtml);

                foreach (var value in hrefLists)
                {
                    string url = (param.BaseUrl ?? param.ResUri).ToRelativeUrl(value);

                    if (string.IsNullOrWhiteSpace(url))
                    {
                        continue;
                    }

                    dataModel.Scripts.Add(new ScriptItem()
                    {
                        ScriptGuid = Guid.NewGuid(),
                        PageGuid = param.Guid,
                        PageUrl = param.Url,
                        ScriptHref = value,
                        ScriptUrl = url,
                        CreateDate = DateTime.Now,
                        HtmlNode = comment,
                        ScriptType = 2
                    });
                }
            }
        }

        /// <summary>
        /// Reads href from every link element, matching the attribute name exactly, then adds links
        /// found inside comments.
        /// </summary>
        internal static void GetLinkUrl(PageHtmlParam param, ref PageDataModel dataModel)
        {
            SetBaseHref(ref param);

            var nodes = param.Doc.QuerySelectorAll(HtmlNames.TagLink);

            foreach (var node in nodes)
            {
                var attribute = node.Attributes.FirstOrDefault(attr => attr.Name == HtmlNames.Href);

                if (attribute != null)
                {
                    var isPreFile = false;
                    // isPreFile becomes true when the PreLinks attribute contains any PreLinksList
                    // entry. For example, a value containing an entry "preload" would match that
                    // entry.
                    var expLinks = node.Attributes.FirstOrDefault(attr => attr.Name == HtmlNames.PreLinks);
                    if (expLinks != null)
                    {
                        if (LaunchEntityParams.PreLinksList.Exists(p => expLinks.Value.IsContain(p)))
                        {
                            isPreFile = true;
                        }
                    }

                    string value = attribute.Value;
                    string url = (param.BaseUrl ?? param.ResUri).ToRelativeUrl(value);

                    if (string.IsNullOrWhiteSpace(url))
                    {
                        continue;
                    }

                    // LinkType 1 marks a link read from an element attribute.
                    dataModel.Links.Add(new LinkItem()
                    {
                        LinkGuid = Guid.NewGuid(),
                        PageGuid = param.Guid,
                        PageUrl = param.Url,
                        LinkHref = value,
                        LinkUrl = url,
                        CreateDate = DateTime.Now,
                        HtmlAttribute = attribute,
                        LinkType = 1,
                        IsPreFile = isPreFile
                    });
                }
            }

            // Links written inside comments are added afterwards, as LinkType 2.
            GetCommentLinkUrl(param, dataModel);
        }

        /// <summary>
        /// Comment-derived links keep the comment node in HtmlNode instead of an attribute.
        /// </summary>
        private static void GetCommentLinkUrl(PageHtmlParam param, PageDataModel dataModel)
        {
            var comments = FromPageHtmlExt.GetComments(param.Doc);

            foreach (var comment in comments)
            {
                var hrefLists = FromPageHtmlExt.GetCommentLinkHref(comment.InnerHtml);

                foreach (var value in hrefLists)
                {
                    string url = (param.BaseUrl ?? param.ResUri).ToRelativeUrl(value);

                    if (string.IsNullOrWhiteSpace(url))
                    {
                        continue;
                    }

                    dataModel.Links.Add(new LinkItem()
                    {
                        LinkGuid = Guid.NewGuid(),
                        PageGuid = param.Guid,
                        PageUrl = param.Url,
                        LinkHref = value,
                        LinkUrl = url,
                        CreateDate = DateTime.Now,
                        HtmlNode = comment,
                        LinkType = 2
                    });
                }
            }
        }

        /// <summary>
        /// Uses the fixed embed selector and the src attribute; no selector list, regex or filter
        /// is involved.
        /// </summary>
        internal static void GetFlashUrl(PageHtmlParam param, ref PageDataModel dataModel)
        {
            SetBaseHref(ref param);

            var m = param.Doc.QuerySelectorAll(HtmlNames.TagEmbed);

            foreach (var node in m)
            {
                var attribute = node.Attributes.FirstOrDefault(attr => attr.Name == HtmlNames.Src);

                if (attribute != null)
                {
                    string value = attribute.Value;
                    string url = (param.BaseUrl ?? param.ResUri).ToRelativeUrl(value);

                    if (string.IsNullOrWhiteSpace(url))
                    {
                        continue;
                    }

                    dataModel.Flashes.Add(new FlashItem()
                    {
                        FlashGuid = Guid.NewGuid(),
                        PageGuid = param.Guid,
                        PageUrl = param.Url,
                        FlashHref = value,
                        FlashUrl = url,
                        CreateDate = DateTime.Now,
                        HtmlAttribute = attribute,
                    });
                }
            }
        }
    }
}
