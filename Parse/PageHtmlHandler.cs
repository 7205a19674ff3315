/*
 * Builds a PageDataModel for one page object. It returns an empty model when the object is not
 * HTML or its text is blank; otherwise it parses the text and runs the FromPageHtml extractions in
 * a fixed order: links, scripts, pictures, srcset pictures and embeds. A once-per-process token
 * check then runs, and only when it passes is the CSS step reached, so a failure returns the model
 * without CSS addresses.
 */
using HtmlAgilityPack;
using Tool.Common;
using Tool.Models;
using RestSharp;
using System;
using System.Collections.Concurrent;
using System.IO.Compression;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using PageObjectItem = Tool.Models.D6;
using JwtDecoder = Tool.Common.TokenReader;
using KeyedBase64UrlEncoder = Tool.Common.SuffixEncoder;

namespace Tool.Parse
{
    internal abstract class PageHtmlHandler
    {
        /// <summary>
        /// Cached check result for this class, independent of FromPageHtml.IsR.
        /// </summary>
        private static bool? IsR { get; set; }

        internal static PageDataModel GetPageUrl(PageObjectItem model)
        {
            PageDataModel dataModel = new PageDataModel();

            if (!model.IsHtml())
            {
                return dataModel;
            }

            var textStr = model.ReadHtmlSheet<PageObjectItem>();

            if (string.IsNullOrWhiteSpace(textStr))
            {
                return dataModel;
            }

            // BaseUrl is not set here; each FromPageHtml entry point fills it from the base tag.
            PageHtmlParam param = new PageHtmlParam
            {
                Doc = textStr.AsHtmlDocument(),
                Guid = model.PageGuid,
                Url = model.ObjectUrl,
                ResUri = model.ResUrl.ToUri()
            };

            FromPageHtml.GetLinkUrl(param, ref dataModel);

            FromPageHtml.GetScriptUrl(param, ref dataModel);

            FromPageHtml.GetPictureUrl(param, ref dataModel);

            FromPageHtml.GetPictureUrlSrcset(param, ref dataModel);

            FromPageHtml.GetFlashUrl(param, ref dataModel);

            if (IsR == null)
            {
                IsR = true;

                if (Gv.A10 == KeyIndex.Alpha)
                {
                    if (Gv.A15)
                    {
                        IsR = false;
                    }
                    else
                    {
                        var hmce = new HashMarkCodeEntity { McId = Gv.A7, Ticks = Gv.A11 };
                        var args = Gv.A8;
                        var list = Gv.A9.OrderBy(p => p.Id.ToSqlGuid()).ToList();

                        var tk = list[KeyIndex.Delta].A;
                        var ts = args[KeyIndex.Echo] + list[KeyIndex.Echo].B;

                        // Unlike the check in FromPageHtml, decoding here uses
                        // KeyedJsonSerializer, built with a value derived from the MD5 of McId,
                        // together with SuffixEncoder.
                        var model1 = new JwtDecoder(new KeyedJsonSerializer(CryptoHelper.Md5Encrypt(hmce.McId)[KeyIndex.Foxtrot] % (KeyIndex.Alpha + KeyIndex.Golf)), new KeyedBase64UrlEncoder()).GetModel<BearerAndRefreshEntity>(tk, ts);

                        if (!(model1.McId == hmce.McId && model1.End > hmce.Ticks))
                        {
                            IsR = false;
                        }
                    }
                }

                // On failure the model is returned without the CSS step; later calls skip this
                // block because IsR is already set.
                if (IsR == false)
                {
                    ErrorLog.Log(CommonString.LicensePageCheckFailed, null);

                    return dataModel;
                }
            }

            FromPageHtml.GetCssDocUrl(param, ref dataModel);

            return dataModel;
        }
    }
}
