/*
 * Pulls three kinds of URL out of a parsed ExCSS stylesheet and appends records to the
 * PageDataModel lists. @import targets go to Links, url() values of style rules go to BgImgs, and
 * url() values of @font-face rules go to Fonts. Each record gets a new Guid, the sheet's Guid and
 * URL as its page, the raw href, and the href resolved against param.Uri by ToRelativeUrl. Base64
 * data URLs are dropped for images and fonts, and nothing is de-duplicated. Entries added to Links
 * feed the next crawl pass in CssDocHandler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tool.Common;
using Tool.Models;

namespace Tool.Parse
{
    internal abstract class FromCssDoc
    {
        /// <summary>从Css文档里获得字体
        /// 
        /// <para>在网页源代码内获取字体文件链接</para>
        /// </summary>
        internal static void GetFontUrl(CssDocParam param, ref PageDataModel dataModel)
        {
            var allFontUrls = new List<string>();//在css文档中所有的字体文件
            // Only @font-face rules are scanned here; url() values elsewhere are collected by
            // GetBgImgUrl.
            foreach (var fontFaceRule in param.Doc.FontFaceDirectives) {
                foreach (var item in fontFaceRule.Declarations)
                {
                    // A single-value declaration such as src: url(a.woff) arrives as one
                    // PrimitiveTerm.
                    if (item.Term is ExCSS.PrimitiveTerm primitiveTerm) {
                        if (primitiveTerm.PrimitiveType == ExCSS.UnitType.Uri) {
                            allFontUrls.Add(primitiveTerm.Value.ToString());
                        }
                    }
                    else if (item.Term is ExCSS.TermList termList)
                    {
                        // A multi-value src such as url(a.woff), url(b.ttf) arrives as a TermList;
                        // only Uri-typed primitives with a value are kept, giving two entries
                        // here.
                        allFontUrls.AddRange(termList.OfType<ExCSS.PrimitiveTerm>().Where(term => term.PrimitiveType == ExCSS.UnitType.Uri && term.Value != null).Select(term => term.Value.ToString()));
                    }
                }
            }
            // An empty result leaves Fonts untouched.
            if (allFontUrls.Count == 0) {
                return;
            }
            // Unlike images, fonts are stored whatever ToRelativeUrl returns, with no blank check.
            allFontUrls = allFontUrls.Where(p => !UrlResourceHelper.IsBase64Image(p)).ToList();
            var fontUrls = allFontUrls.Select(href => new D18 { FontGuid = Guid.NewGuid(), PageGuid = param.Guid, PageUrl = param.Url, FontHref = href, FontUrl = param.Uri.ToRelativeUrl(href), CreateDate = DateTime.Now }).ToList();
            dataModel.Fonts.AddRange(fontUrls);
        }

        /// <summary>获取背景图片的链接
        /// 
        /// <para>只获取css文档里的背景图片</para>
        /// </summary>
        internal static void GetBgImgUrl(CssDocParam param, ref PageDataModel dataModel)
        {
            // A URL used in several rules yields one record per use.
            var bgImgUrls = new List<string>();//在css文档中背景图片的链接
            // Every url() in any declaration of an ordinary style rule is collected, not only
            // background properties. A cursor or list-style image is also stored in BgImgs.
            foreach (var styleRule in param.Doc.StyleRules)
            {
                foreach (var item in styleRule.Declarations)
                {
                    // Same term handling as fonts: one PrimitiveTerm, or a TermList filtered to
                    // non-null Uri primitives.
                    if (item.Term is ExCSS.PrimitiveTerm primitiveTerm) {
                        if (primitiveTerm.PrimitiveType == ExCSS.UnitType.Uri) {
                            bgImgUrls.Add(primitiveTerm.Value.ToString());
                        }
                    }
                    else if (item.Term is ExCSS.TermList termList)
                    {
                        bgImgUrls.AddRange(termList.OfType<ExCSS.PrimitiveTerm>().Where(term => term.PrimitiveType == ExCSS.UnitType.Uri && term.Value != null).Select(term => term.Value.ToString()));
                    }
                }
            }
            // Inline data URLs are dropped because there is nothing to fetch.
            bgImgUrls = bgImgUrls.Where(p => !UrlResourceHelper.IsBase64Image(p)).ToList();
            foreach (var bgImgUrl in bgImgUrls)
            {
                var relativeUrl = param.Uri.ToRelativeUrl(bgImgUrl);
                // An href that resolves to a blank URL is skipped.
                if (!string.IsNullOrWhiteSpace(relativeUrl))
                {
                    dataModel.BgImgs.Add(new D12{ BgImgGuid = Guid.NewGuid(), PageGuid = param.Guid, PageUrl = param.Url, BgImgHref = bgImgUrl, BgImgUrl = relativeUrl, CreateDate = DateTime.Now });
                }
            }
        }

        /// <summary>
        /// 
        /// <para>读取css文档里面的链接</para>
        /// </summary>
        internal static void GetLinkUrl(CssDocParam param, ref PageDataModel dataModel)
        {

            // Keeps only true import rules that have a non-blank href; an empty Href would resolve
            // to nothing.
            ExCSS.ImportRule[] directives = (from import in param.Doc.ImportDirectives where import.RuleType == ExCSS.RuleType.Import && !string.IsNullOrWhiteSpace(import.Href) select import).ToArray();
            var linkUrls = directives.Select(import => import.Href).ToList();
            foreach (var linkUrl in linkUrls)
            {
                // Imports are resolved against the importing sheet's URL, not the page's, so
                // nested relative imports point to the correct place.
                var relativeUrl = param.Uri.ToRelativeUrl(linkUrl);
                if (!string.IsNullOrWhiteSpace(relativeUrl))
                {
                    // Adding to Links is what makes the crawl recursive. The outer loop requests this
                    // URL unless a case-insensitive match is already in LinkUrls.
                    dataModel.Links.Add(new D8 { LinkGuid = Guid.NewGuid(), PageGuid = param.Guid, PageUrl = param.Url, LinkHref = linkUrl, LinkUrl = relativeUrl, CreateDate = DateTime.Now });
                }
            }
        }

        #region 构造函数

        /// <summary>声明为“抽象类”：只做为Parse的一部分
        /// </summary>
        protected FromCssDoc()
        {
        }

        #endregion
    }
}
