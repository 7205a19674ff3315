/*
 * Collects the links and resource URLs of downloaded pages and of their CSS, and stores them
 * through UrlDa. GetAllLinks first picks the documents that have no D21 progress row. It then
 * parses each such HTML document still on disk through UrlResourceHelper.ForEachTask and saves the
 * lists that CopySettings.Mode selects. Each parsed page then gets a D21 row, so a later run skips
 * it. The stored links then feed a CSS pass whose new entries are inserted, and the picked
 * documents are upserted while file-type documents become D20 rows.
 */
using HtmlAgilityPack;
using DwrUtility.Lists;
using RestSharp;
using System;
using Tool.Common;
using Tool.DataAccess;
using Tool.Models;
using Tool.Parse;
using Tool.Service;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Tool.Handler
{
    class ExtractLinkHandler
    {
        /// <summary>
        /// Da is used only to read the D6 documents, and DaUrl serves every other read and write
        /// here; both are static, so all calls share them.
        /// </summary>
        static readonly PageObjectDa Da = new PageObjectDa();
        static readonly UrlDa DaUrl = new UrlDa();

        internal static void GetAllLinks(Action<ProgressMessage> report)
        {
            StringUtil.Msg(report, PathTexts.ReadingPages);
            // D21 rows mark pages already parsed, and their PageGuids are excluded below, so a
            // rerun resumes after the pages it finished.
            List<Guid> documentGuids = DaUrl.GetList<D21>().Select(p => p.PageGuid).Distinct().ToList();
            List<D6> allDocument = Da.GetList<D6>();
            // The group join keeps documents whose group is empty, that is, with no D21 row; e.g.
            // documents {P1,P2,P3} with D21 {P2} leave {P1,P3}, and with no D21 rows at all the
            // whole list is used.
            List<D6> allNotPageDocument = documentGuids.Count == 0 ? allDocument :
                (from row in allDocument
                 join id in documentGuids on row.PageGuid equals id into temp
                 where !temp.Any()
                 select row).ToList();
            // Only type-1 documents whose temp file still exists under AppState.BaseDirWithSlash
            // are parsed; the rest are skipped without error.
            List<D6> allHtmlDocument = allNotPageDocument.Where(p => p.FileCustomType == 1 && File.Exists(AppState.BaseDirWithSlash + p.TempFilePath + p.TempFileName)).ToList();
            // Passed to UrlResourceHelper.ForEachTask as its task limit.
            const int taskLimit = 200;
            #region 抓取全部的连接
            UrlResourceHelper.ForEachTask(allHtmlDocument, obj =>
            {
                PageDataModel data = PageHtmlHandler.GetPageUrl(obj);
                // Node and attribute references are cleared so the stored rows carry no
                // HtmlAgilityPack objects, and IsPreFile links are removed and never stored.
                data.Links.ForEach(item => { item.HtmlAttribute = null; item.HtmlNode = null; });
                data.Links.RemoveAll(p => p.IsPreFile);
                data.Scripts.ForEach(item => { item.HtmlAttribute = null; item.HtmlNode = null; });
                //存储数据库
                if (CopySettings.Mode == CopyMode.Second)
                {
                    // In Second mode pictures are stored on every run, links and background images
                    // only with KeepBackgroundPictures, and scripts, fonts and flashes not at all.
                    if (CopySettings.KeepBackgroundPictures)
                    {
                        DaUrl.InsertBulk(data.Links);
                        DaUrl.InsertBulk(data.BgImgs);
                    }

                    DaUrl.InsertBulk(data.Pictures);
                }
                else
                {
                    DaUrl.InsertBulk(data.Links);
                    DaUrl.InsertBulk(data.Scripts);
                    DaUrl.InsertBulk(data.BgImgs);
                    DaUrl.InsertBulk(data.Pictures);
                    DaUrl.InsertBulk(data.Fonts);
                    DaUrl.InsertBulk(data.Flashes);
                }

                // The URL lists follow the same selection as the element lists above.
                if (CopySettings.Mode == CopyMode.Second)
                {
                    if (CopySettings.KeepBackgroundPictures)
                    {
                        DaUrl.InsertBulk(data.LinkUrls);
                        DaUrl.InsertBulk(data.BgImgUrls);
                    }
                    DaUrl.InsertBulk(data.PictureUrls);
                }
                else
                {
                    DaUrl.InsertBulk(data.LinkUrls);
                    DaUrl.InsertBulk(data.ScriptUrls);
                    DaUrl.InsertBulk(data.BgImgUrls);
                    DaUrl.InsertBulk(data.PictureUrls);
                    DaUrl.InsertBulk(data.FontUrls);
                    DaUrl.InsertBulk(data.FlashUrls);
                }
                // Written after this page's inserts, so a page whose inserts throw gets no D21 row
                // and is parsed again on the next run.
                DaUrl.Upsert(new D21 { Id = obj.Id, PageGuid = obj.PageGuid });
            }, msg => { StringUtil.Msg(report, PathTexts.Pages + " " + msg); }, taskLimit);
            #endregion
            // Reloaded after the page loop so the CSS pass sees links stored by this run and by
            // earlier ones.
            List<D8> storedLinks = DaUrl.GetList<D8>();
            List<D9> storedLinkUrls = DaUrl.GetList<D9>();
            List<Guid> dbHrefGuids = storedLinks.Select(p => p.LinkGuid).ToList();
            List<Guid> dbHrefUrl = storedLinkUrls.Select(p => p.LinkUrlGuid).ToList();
            #region 抓取css链接
            PageDataModel dataCss = new PageDataModel { Links = storedLinks, LinkUrls = storedLinkUrls };
            CssDocHandler.GetCssLinkByDocument(ref dataCss,
                HttpService.GetRequestCss, report);
            // Keeps only links whose LinkGuid was not already stored; e.g. stored {A,B} and CSS
            // result {A,B,C} inserts just C, and the empty-list branch means DefaultIfEmpty never
            // adds a Guid.Empty key here.
            List<D8> cssLinks = dbHrefGuids.Count == 0
                ? dataCss.Links
                : (from l in dataCss.Links
                   join g in dbHrefGuids.DefaultIfEmpty() on l.LinkGuid equals g into temp
                   where temp.FirstOrDefault() == Guid.Empty
                   select l).ToList();
            DaUrl.InsertBulk(cssLinks);
            // Background images and fonts left in dataCss are inserted without this check.
            DaUrl.InsertBulk(dataCss.BgImgs);
            DaUrl.InsertBulk(dataCss.Fonts);
            // Same filter for link URLs, keyed on LinkUrlGuid.
            List<D9> cssHrefs = dbHrefUrl.Count == 0
                ? dataCss.LinkUrls
                : (from l in dataCss.LinkUrls
                   join g in dbHrefUrl.DefaultIfEmpty() on l.LinkUrlGuid equals g into temp
                   where temp.FirstOrDefault() == Guid.Empty
                   select l).ToList();
            DaUrl.InsertBulk(cssHrefs);
            DaUrl.InsertBulk(dataCss.BgImgUrls);
            DaUrl.InsertBulk(dataCss.FontUrls);
            #endregion

            // File documents never get a D21 row, so a run over a reused cache meets them again;
            // they replace their stored row instead of being added twice.
            DaUrl.Upserts(allNotPageDocument);

            // Grouping on ObjectUrl keeps one entry per address, so two documents with the same
            // URL give a single D20 row, each with a new FileUrlGuid; an address already stored by
            // an earlier run is not added again.
            HashSet<string> dbFileUrls = new HashSet<string>(DaUrl.GetList<D20>().Select(p => p.ObjectUrl));
            // Type 2 documents always qualify and type 3 only with KeepOtherAsFile; they come from
            // allDocument, so documents with a D21 row count too.
            List<D20> distinct = allDocument.Where(p => (p.FileCustomType == 2 ||
                (CopySettings.KeepOtherAsFile && p.FileCustomType == 3)) && !dbFileUrls.Contains(p.ObjectUrl)).ToDict(p => new { p.ObjectUrl }, p => p, true)
                .Select(m => new D20
                {
                    FileUrlGuid = Guid.NewGuid(),
                    ObjectUrl = m.Value.ObjectUrl,
                    CreateDate = DateTime.Now,
                    ContentType = m.Value.ContentType,
                    FileExtensionName = m.Value.FileExtensionName

                }).ToList();
            DaUrl.InsertBulk(distinct);
        }
    }
}
