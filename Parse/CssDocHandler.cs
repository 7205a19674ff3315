/*
 * Crawls the stylesheets reachable from a page, filling the shared PageDataModel. Each pass takes
 * the sheet links in Links whose URL is not yet in LinkUrls and records them there. It then
 * fetches them in batches of 100, re-decodes them and strips comments, and hands each parsed sheet
 * to FromCssDoc, which appends imports, url() images and font URLs. GetCssLinkByDocument repeats
 * passes until one finds no new sheet and sets the static Next to false. After the first pass it
 * computes the cached IsR flag once; a false flag logs Sg.Id and ends the crawl.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalmenexRestSharp;
using ZalmenexRestSharp.HtmlSheet;
using DwrUtility;
using DwrUtility.Lists;
using RestSharp;
using Tool.Common;
using Tool.Models;
using Ckx = Tool.Models.HashMarkCodeEntity;
using Kls = Tool.Models.KeyEntry;
using Rif = Tool.Models.BearerAndRefreshEntity;
using Dej = Tool.Common.TokenReader;
using Uk = JWT.Serializers.JsonNetSerializer;
using B2 = Tool.Common.ParameterSuffixEncoder;

namespace Tool.Parse
{
    /// <summary>抓取Css文件
    /// 
    /// <para>抓取网页的css文件</para>
    /// 
    /// <para>抓取网页的css文件内的链接，并请求链接地址的文件</para>
    /// </summary>
    internal abstract class CssDocHandler
    {
        #region 属性

        /// <summary>开关是否继续抓取
        /// <para>是否继续抓取依据是否发现新的元素被添加到css文件，</para>
        /// <para>当所有的css文件没有新元素被添加后结束循环</para>
        /// </summary>
        internal static bool Next { get; set; } = true;

        #endregion

        #region 方法

        #region 内部方法

        /// <summary>
        /// Null means not yet computed; because it is static, the first computed value is reused by
        /// every later pass and call.
        /// </summary>
        private static bool? IsR { get; set; }
        /// <summary>访问css文件：
        /// <para>1：请求网页的css文件</para>
        /// <para>2：读取网页的css文件里的linkUrl链接</para>
        /// <para>3：请求css文件里的linkUrl链接</para>
        /// <para>4：重复第二步直到“网页css文件链接的链接的所有借口”不在“网页css文件的请求地址的集合”里</para>
        /// </summary>
        internal static void GetCssLinkByDocument(ref PageDataModel dataModel, Func<IDbObject, IRestResponse> getRequest, Action<ProgressMessage> report)
        {
            // Both exits are checked after the pass, so at least one pass always runs; nothing in
            // this file sets Next back to true, so a later call with Next still false runs a
            // single pass.
            while (true)
            {
                //抓取css文档的链接
                GetCssDocUrls(ref dataModel, getRequest, report);
                #region IsR
                if (!IsR.HasValue)
                {
                    IsR = true;
                    // When Gv.A10 differs from Ns.I, IsR stays true and no token is read.
                    if (Gv.A10 == Ns.I)
                    {
                        // Gv.A15 being true sets the flag to false without decoding anything.
                        if (Gv.A15)
                        {
                            IsR = false;
                        }
                        else
                        {
                            // These two values are what the decoded token must match: the device
                            // identifier and the tick count from Gv.A11.
                            Ckx ckx = new Ckx { McId = UrlResourceHelper.DeviceIdentifier, Ticks = Gv.A11 };
                            string[] keys = Gv.A8;
                            // Sorting by Id through ToSqlGuid makes the Ns.E and Ns.U index picks
                            // independent of the order of Gv.A9.
                            List<Kls> services = Gv.A9.OrderBy(p => p.Id.ToSqlGuid()).ToList();
                            string serviceToken = services[Ns.E].A;
                            string key = keys[Ns.Q] + services[Ns.U].B;
                            // Dej decodes serviceToken with the combined key, using a B2 built
                            // from one character of the MD5 of the device id.
                            Rif access = new Dej(new Uk(), new B2(CryptoHelper.Md5Encrypt(ckx.McId)[Ns.W + Ns.T])).GetModel<Rif>(serviceToken, key);

                            // The flag stays true only when the token's McId equals the device id
                            // and End is strictly later than Ticks; an equal End sets it to false.
                            if (!(access.McId == ckx.McId && access.End > ckx.Ticks))
                            {
                                IsR = false;
                            }
                        }
                    }
                }
                if (!IsR.Value)
                {
                    // Returns without touching Next, so the crawl stops after the pass already
                    // done.
                    ErrorLog.Log(Sg.Id);
                    return;
                }
                #endregion

                if (!Next)
                {
                    break;
                }

            }
        }

        /// <summary>抓取css文档的链接
        /// 
        /// <para>读取网页内的Css地址</para>
        /// </summary>
        private static void GetCssDocUrls(ref PageDataModel dataModel, Func<IDbObject, IRestResponse> getRequest, Action<ProgressMessage> report)
        {
            // A ref parameter cannot be captured by a lambda, so the filter uses this copy; the
            // same reason applies to dm below.
            PageDataModel data = dataModel;
            // A sheet counts as new when no URL already in LinkUrls matches its LinkUrl, compared
            // case-insensitively.
            List<D8> documentLink = dataModel.Links.Where(p => !data.LinkUrls.Exists(g => string.Equals(p.LinkUrl, g.ObjectUrl, StringComparison.OrdinalIgnoreCase))).ToList();//所有新的元素

            // No unseen sheets are left, so Next is cleared and the outer loop stops after this
            // pass.
            if (documentLink.Count == 0)
            {
                Next = false;
                report.Msg(StyleSheetTexts.Done);
                return;
            }
            // Links differing only in letter case collapse into one D9, and each gets a new Guid
            // that FromCssDoc later stores as the PageGuid of what it finds.
            List<D9> linkUrls = documentLink.Select(p => p.LinkUrl).Distinct(StringComparer.OrdinalIgnoreCase).Select(g => new D9 { LinkUrlGuid = Guid.NewGuid(), ObjectUrl = g, CreateDate = DateTime.Now }).ToList();

            // URLs are recorded before they are requested, so the next pass skips them even if
            // their request fails.
            dataModel.LinkUrls.AddRange(linkUrls);

            //从linkUrls中根据文档的编码获取样式模型
            TypeEnum type = TypeEnum.Link;
            bool isContent = type.IsContent();
            int batchCount = 100;
            linkUrls.ForBatch(batchCount, (items, start, end) =>
            {
                List<D9> modelItem = items.ToList();
                // The counter starts at the batch start offset and is incremented by both the
                // request callback and the save callback.
                int number = start;
                modelItem.ForEachTask(item =>
                {
                    IRestResponse response = getRequest(item);
                    report.Msg($"{StyleSheetTexts.StyleSheet}{item.ToStatusCodeString()}{number}/{linkUrls.Count}：{item.ObjectUrl.ToPathQuery()}");

                    #region 编码
                    // Re-decoding must come before stripping because it reads RawBytes and
                    // overwrites Content; RawBytes is then rebuilt as UTF-8 so the stored bytes
                    // match the cleaned text.
                    if (!response.Content.IsWhiteSpace() || response.GetFileType() == FileTypeEnum.Font)
                    {
                        ReadDeclaredEncoding(response, item.ObjectUrl);
                        response.Content = CacheNaming.StripComments(response.Content);
                        response.RawBytes = System.Text.Encoding.UTF8.GetBytes(response.Content);
                    } 
                    #endregion
                    number++;
                    return response;
                }, type, report, (model, isParse) =>
                {
                    report.Msg($"{StyleSheetTexts.Saved}{number}/{linkUrls.Count}：{model.ObjectUrl.ToPathQuery()}");
                    number++;
                }, isContent);
            });

            PageDataModel dm = dataModel;
            //依次读取Css文档地址的Css内容
            linkUrls.ForEachTask(linkUrl =>
            {
                // Sheets that read back blank are not parsed.
                string text = linkUrl.ReadStyleSheet();
                if (!string.IsNullOrWhiteSpace(text))
                {
                    // The sheet's own absolute Uri is the base FromCssDoc resolves relative hrefs
                    // against; the Uri constructor throws for a relative string.
                    GetCssDocUrl(new CssDocParam { Doc = text.AsStyleSheet(), Guid = linkUrl.LinkUrlGuid, Url = linkUrl.ObjectUrl, Uri = new Uri(linkUrl.ObjectUrl) }, ref dm);
                }
            }, msg => report.Msg(StyleSheetTexts.Reading + msg), batchCount);
        }

        /// <summary>抓取css文件的源代码的链接
        /// 
        /// <para>从css文档中获取Css相关的链接</para>
        /// </summary>
        /// <param name="param">分析Css地址的参数</param>
        /// <param name="dataModel">数据模型</param>
        internal static void GetCssDocUrl(CssDocParam param, ref PageDataModel dataModel)
        {
            // Imports are added to Links, which the next pass of the outer loop scans for unseen
            // sheets.
            FromCssDoc.GetLinkUrl(param, ref dataModel);
            FromCssDoc.GetBgImgUrl(param, ref dataModel);
            FromCssDoc.GetFontUrl(param, ref dataModel);
        }

        #endregion

        #endregion

        #region 构造函数

        /// <summary>声明为“抽象类”：只做为Parse的一部分
        /// </summary>
        protected CssDocHandler()
        {
        }

        #endregion

        #region 属性
        /// <summary>
        /// Only compared against the declared charset; a UTF-8 declaration needs no second
        /// decoding.
        /// </summary>
        private static readonly string EncodingUtf8 = "utf-8";
        #endregion

        /// <summary>
        /// Reads the raw bytes again in the charset that the response declares (header, else
        /// @charset or meta tag).
        /// </summary>
        internal static void ReadDeclaredEncoding(IRestResponse response, string url)
        {
            HtmlSheetEncodingModel responseModel = response.GetResponseEncoding();
            // A blank charset or utf-8 leaves Content exactly as the client decoded it.
            if (!string.IsNullOrWhiteSpace(responseModel.ByteEncoding) && !responseModel.ByteEncoding.IsEqual(EncodingUtf8))
            {
                try
                {
                    // GetEncoding throws for an unknown charset name; the error is logged with the
                    // URL and Content keeps its earlier text.
                    response.Content = System.Text.Encoding.GetEncoding(responseModel.ByteEncoding).GetString(response.RawBytes);
                }
                catch (Exception e)
                {
                    ErrorLog.Log(url, e);
                }
            }
        }
    }
}
