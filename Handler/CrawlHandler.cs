using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DwrUtility;
using Tool.Common;
using Tool.DataAccess;
using Tool.Models;
using Tool.Parse;
using Tool.Service;

namespace Tool.Handler
{
    /// <summary>
    /// The crawler: pages from the start addresses down to AppState.MaxDepth, each kept through the
    /// downloader and stored as D6.
    /// </summary>
    internal class CrawlHandler
    {
        static readonly PageObjectDa Da = new PageObjectDa();

        internal static void Crawl(List<string> startUrls, Action<ProgressMessage> report)
        {
            var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            var level = startUrls;
            var objId = 0;
            for (var depth = 0; depth <= AppState.MaxDepth && level.Count > 0; depth++)
            {
                var pages = level.Where(url => seen.Add(url) && !Da.IsExists(url))
                    .Select(url => new D6 { ObjectUrl = url, PageGuid = Guid.NewGuid(), Depth = depth, ObjId = objId++, CreateDate = DateTime.Now })
                    .ToList();
                var stored = new List<D6>();

                // Pages are kept as bytes: an HTML body read in the charset that the response
                // declares (header, else meta tag) and kept as UTF-8, any other body as it came.
                pages.ForEachTask(page =>
                {
                    var response = HttpService.GetRequest(page);
                    page.ResUrl = response.ResponseUri?.AbsoluteUri ?? page.ObjectUrl;
                    page.ContentType = response.ContentType;
                    page.FileCustomType = GetFileCustomType(response.ContentType);
                    if (page.FileCustomType == 1 && response.RawBytes != null)
                    {
                        CssDocHandler.ReadDeclaredEncoding(response, page.ObjectUrl);
                        response.RawBytes = Encoding.UTF8.GetBytes(response.Content ?? "");
                    }
                    return response;
                }, TypeEnum.Page, report, (page, saved) =>
                {
                    report.Msg($"{page.ToStatusCodeString()}{page.Depth}: {page.ObjectUrl}");
                    if (saved)
                    {
                        lock (stored)
                        {
                            stored.Add(page);
                        }
                    }
                }, false);

                Da.InsertBulk(stored);

                level = depth < AppState.MaxDepth ? stored.Where(p => p.IsHtml()).SelectMany(GetLinks).ToList() : new List<string>();
            }
        }

        /// <summary>
        /// The in-domain, not excluded, included links of a stored page.
        /// </summary>
        internal static IEnumerable<string> GetLinks(D6 page)
        {
            var param = new PageHtmlParam { Doc = page.ReadHtmlSheet().AsHtmlDocument(), Guid = page.PageGuid, Url = page.ObjectUrl, ResUri = page.ResUrl.ToUri() };
            return FromPageHtml.GetHyperLinkUrl(false, param, true, true).Select(p => p.PageHyperLinkToUrl);
        }

        /// <summary>
        /// 1 for HTML, 3 for other text (style sheets, scripts, plain text, XML, JSON), 2 for a file.
        /// </summary>
        internal static int GetFileCustomType(string contentType)
        {
            var type = (contentType ?? "").ToLowerInvariant();
            if (type.IsWhiteSpace() || type.Contains("html"))
            {
                return 1;
            }
            return type.StartsWith("text/") || type.Contains("xml") || type.Contains("json") || type.Contains("javascript") ? 3 : 2;
        }
    }
}
