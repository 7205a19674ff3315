/*
 * Turns the crawl results kept in the local store into a static copy of the site in the output
 * folder. CreateWebSite reads the stored URL records into one PageDataModel and hands each kind to
 * GenerateFiles, which drops records with no file path or name and runs a per-item action through
 * ForEachTask, reporting progress. Scripts, pictures, background images, fonts, Flash and other
 * files are copied from their downloaded temp files. Stylesheets and pages are rewritten so that
 * each reference to a stored resource becomes a path relative to the file being written. The
 * second copy mode copies only pictures, background images and files, after an image range check.
 */
using ZalmenexRestSharp.HtmlSheet;
using ExCSS;
using HtmlAgilityPack;
using Tool.Common;
using Tool.DataAccess;
using Tool.Models;
using Tool.Parse;
using static Tool.Common.UrlResourceHelper;
using static Tool.Common.StringUtil;
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using System.Data.SqlTypes;
using static Tool.Common.IndexNames;
using static Tool.Common.CopySettings;
using static Tool.Common.AppState;
using static Tool.Models.Gv;

namespace Tool.Handler
{
    /// <summary>
    /// Static entry point plus two nested rewriters: PageHandler for HTML pages and LinkHandler for
    /// stylesheets. They share the lookup lists in PageDataModel and write through
    /// CreateFileByContent.
    /// </summary>
    internal class CreateWebsiteHandler
    {
        /// <summary>
        /// 生成静态代码
        /// </summary>
        internal static void CreateWebSite(Action<ProgressMessage> report)
        {
            // In CopyMode.Second no pages, stylesheets, scripts, fonts or Flash are written. Only
            // the three binary lists loaded below are processed.
            if (Mode == CopyMode.Second)
            {
                var dataModel = new PageDataModel
                {
                    //图片
                    PictureUrls = DaUrl.GetList<D17>(),
                    //背景图片
                    BgImgUrls = DaUrl.GetList<D13>(),
                    //文件
                    FileUrls = DaUrl.GetList<D20>(),
                };

                // This gate runs only when A10 equals Ns.I. With any other A10 value the G14, G15
                // and G16 arrays are set instead, and copying goes ahead.
                if (A10 == Ns.I)
                {
                    // When A15 is set, the method returns here and nothing at all is copied in
                    // this mode.
                    if (A15)
                    {
                        return;
                    }

                    var data = A8;
                    // The records are sorted by Id converted to SqlGuid, which follows SQL
                    // Server's uniqueidentifier ordering rather than Guid.CompareTo. The element
                    // picked by index below therefore depends on that ordering.
                    var otherdata = A9.OrderBy(p => p.Id.ToSqlGuid()).ToList();
                    var firstsqlguid = data[Ns.O + Ns.E].Substring(Ns.U, Ns.I);
                    var firstOtherSqlguid = otherdata[Ns.O].Id;
                    // A substring of an entry in A8 is compared with a substring of the first
                    // sorted A9 Id. If they differ, the method returns without copying anything.
                    // Because indexing is direct, empty lists or short strings throw here instead.
                    if (firstsqlguid != firstOtherSqlguid.ToString().Substring(Ns.P, Ns.I))
                    {
                        return;
                    }
                }
                else
                {
                    // Each array is built by int.Parse over two Wa strings. A value that is not a
                    // whole number throws FormatException out of CreateWebSite before any file is
                    // copied.
                    G14 = new[] { Wa.Ql, Wa.Aw }.Select(int.Parse).ToArray();

                    G15 = new[] { Wa.Ql, Wa.Aw }.Select(int.Parse).ToArray();

                    G16 = new[] { Wa.Ql, Wa.Jc }.Select(int.Parse).ToArray();
                }

                //过滤图片文件
                if (dataModel.PictureUrls.Count > 0)
                {
                    // Only entries whose stored temp file passes the picture range check are kept,
                    // so in this branch a non-image file is never copied. A list that is already
                    // empty skips the filter.
                    dataModel.PictureUrls = dataModel.PictureUrls.Where(item => SiteUtils.IsImageInRange(AppState.BaseDirWithSlash + item.TempFilePath + item.TempFileName)).ToList();
                }

                //过滤背景图片文件
                if (dataModel.BgImgUrls.Count > 0)
                {
                    // Background images get the same range check as pictures. The full path joins
                    // the program folder, the temp path and the temp file name.
                    dataModel.BgImgUrls = dataModel.BgImgUrls.Where(item => SiteUtils.IsImageInRange(AppState.BaseDirWithSlash + item.TempFilePath + item.TempFileName)).ToList();
                }

                //过滤文件
                if (dataModel.FileUrls.Count > 0)
                {
                    dataModel.FileUrls = dataModel.FileUrls.Where(item => SiteUtils.IsImageInRange(AppState.BaseDirWithSlash + item.TempFilePath + item.TempFileName)).ToList();
                }

                // The filtered lists are copied one kind after another. Each call blocks until its
                // whole list has been handed through ForEachTask.
                Picture(dataModel, report);
                BgImg(dataModel, report);
                File(dataModel, report);
            }
            else
            {
                // The full mode loads all eight record lists once. Every handler below reads them
                // as the lookup tables for rewriting references, so the lists must be loaded
                // before any page or stylesheet is processed.
                var dataModel = new PageDataModel
                {
                    //页面
                    Pages = DaUrl.GetList<D6>(),
                    //文件夹css
                    LinkUrls = DaUrl.GetList<D9>(),
                    //js文件
                    ScriptUrls = DaUrl.GetList<D11>(),
                    //图片
                    PictureUrls = DaUrl.GetList<D17>(),
                    //背景图片
                    BgImgUrls = DaUrl.GetList<D13>(),
                    //字体
                    FontUrls = DaUrl.GetList<D19>(),
                    //FLASH
                    FlashUrls = DaUrl.GetList<D15>(),
                    //文件
                    FileUrls = DaUrl.GetList<D20>(),
                };

                // The error records are loaded once and split by type. The same object is passed
                // to both the stylesheet and page stages.
                var errors = GetErrorUrlResult();

                // Stylesheets and resource files are produced first and pages last. Each stage
                // runs to completion before the next one starts.
                Link(dataModel, report, errors);
                Script(dataModel, report);
                Picture(dataModel, report);
                BgImg(dataModel, report);
                Font(dataModel, report);
                Flash(dataModel, report);
                File(dataModel, report);
                // Only pages whose FileCustomType is 1 and that are not also listed as files are
                // written here; see Page.
                Page(dataModel, report, errors);


            }

        }

        /// <summary>
        /// One shared data-access instance, used for every record list that CreateWebSite loads.
        /// </summary>
        private static readonly UrlDa DaUrl = new UrlDa();

        /// <summary>
        /// Common driver for every output kind. The action receives one record and is responsible
        /// for writing its file; any progress text it produces goes through report.
        /// </summary>
        private static void GenerateFiles<T>(List<T> objectUrlModels, TypeEnum typeEnum, Action<T> action, Action<ProgressMessage> report) where T : IDbObject, new()
        {
            // Records with a null FilePath or FileName are dropped here. A whitespace-only
            // FileName still passes this filter, and the write helpers return early on it later.
            objectUrlModels = objectUrlModels
                .Where(obj => obj.FilePath != null && obj.FileName != null).ToList();

            // The type name is used only as a label in the progress text, for example WritingText
            // followed by the name, then ": " and the message.
            var typeName = typeEnum.ToTypeName();

            //一千
            var count = 1000;
            // The items are handed to ForEachTask together with a count of 1000. Each progress
            // message is prefixed with WritingText and the type name before it goes to the report
            // callback.
            objectUrlModels.ForEachTask(action,

                   msg => report.Msg(WritingText + typeName + @": " + msg), count);
        }

        /// <summary>
        /// 页面 01
        /// </summary>
        internal static void Page(PageDataModel dataModel, Action<ProgressMessage> report, ErrorUrlResult errors)
        {
            // Only pages with FileCustomType 1 are generated, and any page whose ObjectUrl also
            // appears in the file list FileUrls is left out. This keeps a URL that was stored as a
            // downloadable file from being written a second time as an HTML page.
            GenerateFiles(
                (from a in dataModel.Pages
                 join b in dataModel.FileUrls on a.ObjectUrl equals b.ObjectUrl into temp
                 where !temp.Any() && a.FileCustomType == 1
                 select a).ToList(),
                TypeEnum.Page, item => PageHandler.Create(dataModel, item, errors), report);
        }

        /// <summary>
        /// 文件夹Css 02
        /// </summary>
        internal static void Link(PageDataModel dataModel, Action<ProgressMessage> report, ErrorUrlResult errors)
        {
            // Stylesheets are not copied byte for byte. LinkHandler parses each one and rewrites
            // its url references before writing.
            GenerateFiles(dataModel.LinkUrls, TypeEnum.Link, item => LinkHandler.Create(dataModel, item, errors), report);
        }

        /// <summary>
        /// JS文件 03
        /// </summary>
        internal static void Script(PageDataModel dataModel, Action<ProgressMessage> report)
        {
            // Scripts are copied unchanged from their temp files. Script URLs are rewritten only
            // inside the pages that reference them.
            GenerateFiles(dataModel.ScriptUrls, TypeEnum.Scriipt, CopyFile, report);
        }

        /// <summary>
        /// 图片 04
        /// </summary>
        internal static void Picture(PageDataModel dataModel, Action<ProgressMessage> report)
        {
            // Pictures are copied unchanged. In the second copy mode the list has already been
            // filtered by the image range check.
            GenerateFiles(dataModel.PictureUrls, TypeEnum.Picture, CopyFile, report);
        }

        /// <summary>
        /// 背景图片 05
        /// </summary>
        internal static void BgImg(PageDataModel dataModel, Action<ProgressMessage> report)
        {
            // Background images are copied unchanged. Their references inside stylesheets and
            // inline CSS are rewritten by the CSS handlers.
            GenerateFiles(dataModel.BgImgUrls, TypeEnum.BgImg, CopyFile, report);
        }

        /// <summary>
        /// 字体 06
        /// </summary>
        internal static void Font(PageDataModel dataModel, Action<ProgressMessage> report)
        {
            // Font files are copied unchanged. References to them are rewritten in stylesheets and
            // in CSS embedded in pages.
            GenerateFiles(dataModel.FontUrls, TypeEnum.Font, CopyFile, report);
        }

        /// <summary>
        /// FLASH 07
        /// </summary>
        internal static void Flash(PageDataModel dataModel, Action<ProgressMessage> report)
        {
            // Flash files are copied unchanged. Pages point to them through ReplaceFlashUrlModel.
            GenerateFiles(dataModel.FlashUrls, TypeEnum.Flash, CopyFile, report);
        }

        /// <summary>
        /// FILE 08
        /// </summary>
        internal static void File(PageDataModel dataModel, Action<ProgressMessage> report)
        {
            // Plain files are copied unchanged. Pages whose URL matches one of these records are
            // not generated as HTML.
            GenerateFiles(dataModel.FileUrls, TypeEnum.File, CopyFile, report);
        }

        //===================================================================

        /// <summary>
        /// 创建文件
        /// </summary>
        private static void CreateFileByContent<T>(T obj, string content) where T : IDbObject
        {
            // Blank or whitespace-only content is normalised, so an empty file is still created
            // rather than skipped.
            if (string.IsNullOrWhiteSpace(content))
            {
                content = @"";
            }
            // Without a file name there is no target path, so nothing is written and no error is
            // raised.
            if (string.IsNullOrWhiteSpace(obj.FileName))
            {
                return;
            }

            // FileName is appended directly to this string, so FilePath must be empty or end with
            // a separator, or the two names run together.
            var dirPath = GetSaveDirPath() + obj.FilePath;
            

            // The target folder is created before writing, because File.WriteAllText does not
            // create missing directories.
            CreateDirectory(dirPath);

            try
            {
                // The text is encoded with RequestModel.FileEncoding, the same setting whose name
                // PageHandler writes into the page's charset declaration.
                System.IO.File.WriteAllText(dirPath + obj.FileName, content, RequestModel.FileEncoding);
            }
            catch (Exception)
            {
                // After a failed write there is one retry following a 200 ms pause. If the retry
                // also fails, the exception is swallowed and the file is simply missing from the
                // output.
                Thread.Sleep(200);
                try
                {
                    System.IO.File.WriteAllText(dirPath + obj.FileName, content, RequestModel.FileEncoding);
                }
                catch (Exception)
                {
                }
            }
        }
        /// <summary>
        /// 复制文件
        /// </summary>
        private static void CopyFile<T>(T obj) where T : IDbObject
        {
            // Every exception inside this block is swallowed. A record whose copy fails leaves no
            // file and produces no progress message.
            try
            {
                // The source is the downloaded temp copy under the program folder. The destination
                // is built from the output folder plus the item's own FilePath and FileName.
                var sourcePath = AppState.BaseDirWithSlash + obj.TempFilePath + obj.TempFileName;
                // If the download never produced a temp file, the record is skipped silently.
                if (!System.IO.File.Exists(sourcePath))
                {
                    return;
                }
                // A whitespace-only FileName passes the filter in GenerateFiles but is rejected
                // here, so no file is written for it.
                if (string.IsNullOrWhiteSpace(obj.FileName))
                {
                    return;
                }

                // The destination folder mirrors the record's FilePath under the output folder and
                // is created first, because File.Copy needs it to exist.
                var destDirPath = GetSaveDirPath() + obj.FilePath;
                CreateDirectory(destDirPath);

                // The overwrite flag is true, so a file left by an earlier run at the same path is
                // replaced.
                System.IO.File.Copy(sourcePath, destDirPath + obj.FileName, true);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Builds one list per resource kind from a single read of the error records, matching each
        /// record's stored integer against the TypeEnum value.
        /// </summary>
        private static ErrorUrlResult GetErrorUrlResult()
        {
            // All Eum records are read once. The eight filters below each scan this same in-memory
            // list rather than querying again.
            var data = new TempFileDa().GetList<Eum>();

            return new ErrorUrlResult
            {
                Page = data.Where(p => p.TypeEnum == (int)TypeEnum.Page).ToList(),
                Link = data.Where(p => p.TypeEnum == (int)TypeEnum.Link).ToList(),
                Scriipt = data.Where(p => p.TypeEnum == (int)TypeEnum.Scriipt).ToList(),
                Picture = data.Where(p => p.TypeEnum == (int)TypeEnum.Picture).ToList(),
                BgImg = data.Where(p => p.TypeEnum == (int)TypeEnum.BgImg).ToList(),
                Font = data.Where(p => p.TypeEnum == (int)TypeEnum.Font).ToList(),
                Flash = data.Where(p => p.TypeEnum == (int)TypeEnum.Flash).ToList(),
                File = data.Where(p => p.TypeEnum == (int)TypeEnum.File).ToList(),
            };
        }

        /// <summary>
        /// 页面替换Url
        /// </summary>
        internal class PageHandler
        {
            /// <summary>
            /// 页面替换Url
            /// </summary>
            internal static void Create(PageDataModel dataModel, D6 obj, ErrorUrlResult errors)
            {
                // The stored HTML is read back as text before any rewriting takes place.
                var content = obj.ReadHtmlSheet();

                var encoding = content.GetEncodingByHtml();
                // When the page declares no charset, or declares one other than the output
                // encoding, the declaration is rewritten. This keeps the declared charset in line
                // with the bytes that CreateFileByContent writes.
                if (encoding == null || !IsEqual(encoding, RequestModel.FileEncodingName))
                {
                    content = content.ReplateHtmlCharsetEncoding(RequestModel.FileEncodingName);
                }

                // If the page content is blank, this stays empty and an empty file is still
                // written at the page's path.
                var newContent = string.Empty;

                if (!string.IsNullOrWhiteSpace(content))
                {
                    // All reference rewrites up to OuterHtml operate on this one parsed document,
                    // so each step sees the changes made by the steps before it.
                    var doc = content.AsHtmlDocument();

                    //Page
                    ReplacePageUrlModel(dataModel, obj, ref doc);

                    // Elements matched by PreLinkSelector whose rel attribute contains any value from
                    // LaunchEntityParams.PreLinksList are removed before the stylesheet links are
                    // rewritten. After that, only links that remain in the document get rewritten.
                    DeletePreLink(ref doc);
                    //Link
                    ReplaceLinkUrlModel(dataModel, obj, ref doc);

                    //Script
                    ReplaceScriptUrlModel(dataModel, obj, ref doc);

                    //Picture
                    ReplacePictureUrlModel(dataModel, obj, ref doc);
                    // Pictures are handled twice, first through GetPictureUrl and then through
                    // GetPictureUrlSrcset, which also covers srcset lists that hold several URLs
                    // in one attribute.
                    ReplacePictureSrcsetUrlModel(dataModel, obj, ref doc);

                    //Flash
                    ReplaceFlashUrlModel(dataModel, obj, ref doc);

                    //删除base
                    FromPageHtml.RemovePageBaseTag(ref doc);

                    // The document is serialised here. From this point the CSS references are
                    // replaced in the text, not in the DOM.
                    newContent = doc.DocumentNode.OuterHtml;

                    //文件夹Css
                    newContent = ReplaceCssDocUrlModel(dataModel, obj, doc, newContent);
                }
                // The result is written even when no reference was found, so every generated page
                // record produces a file.
                CreateFileByContent(obj, newContent);
            }
            static void DeletePreLink(ref HtmlDocument doc)
            {
                // Every matched element must carry a rel attribute. If one does not, reading Value
                // throws, and nothing in this method catches it.
                var preAllows = doc.QuerySelectorAll(PreLinkSelector);
                // The candidates are collected into a list before removal, so the selector result
                // is not being enumerated while nodes are taken out of the tree.
                var deleteDatas = preAllows.Where(p => LaunchEntityParams.PreLinksList.Exists(val => p.Attributes[HtmlNames.PreLinks].Value.IsContain(val))).ToList();
                foreach (var item in deleteDatas)
                {
                    item.Remove();
                }
            }

            /// <summary>
            /// Static and nullable: it is decided once, on the first page processed, and every
            /// later page in the same process reuses that value. Nothing in this class resets it.
            /// </summary>
            private static bool? IsR { get; set; }

            private static void ReplacePageUrlModel(PageDataModel dataModel, D6 obj, ref HtmlDocument doc)
            {
                // IsR starts as true and is set to false only in the A10 equals Ns.I branch. That
                // value later selects between DeadLink and PageTop for links to pages that were
                // not copied.
                if (!IsR.HasValue)
                {
                    IsR = true;
                    if (A10 == Ns.I)
                    {
                        if (A15)
                        {
                            IsR = false;
                        }
                        else
                        {
                            // The records are sorted by Id as SqlGuid, so the indexed elements
                            // follow SQL Server's GUID ordering.
                            var data = A9.OrderBy(p => p.Id.ToSqlGuid()).ToList();
                            // A substring of field B on one sorted record is compared with a
                            // substring of another record's Id. Any difference makes IsR false.
                            if (data[Ns.T].B.Substring(Ns.U, Ns.I) != data[Ns.O].Id.ToString().Substring(Ns.U, Ns.I))
                            {
                                IsR = false;
                            }
                        }
                    }
                }

                // The helper receives the current document together with this page's Guid, its
                // ObjectUrl and its resource URL as a Uri, and returns one model per hyperlink it
                // finds.
                var models =
                    FromPageHtml.GetHyperLinkUrl(
                        true,
                        new PageHtmlParam { Doc = doc, Guid = obj.Guid, Url = obj.ObjectUrl, ResUri = obj.ResUrl.ToUri() },
                        false,
                        false
                    );

                // Each link is handled inside its own try block. A failure on one link leaves that
                // attribute unchanged and moves on to the next.
                models.ForEach(item =>
                {
                    try
                    {
                        // With IsReplace set, only the link text inside the attribute value is
                        // swapped, and any surrounding text in the attribute is kept. Otherwise
                        // the whole attribute value is overwritten.
                        if (item.IsReplace)
                        {
                            var url = item.PageHyperLinkToUrl;

                            // The absolute URL is looked up among all page records with IsEqual.
                            // The first match decides the target file.
                            var result = dataModel.Pages.Find(p => IsEqual(p.ObjectUrl, url));

                            // A target counts as local only when both FilePath and FileName are
                            // set. A match missing either one is treated like no match.
                            if (result?.FilePath != null && result.FileName != null)
                            {
                                // GetUrlFragment takes a suffix from the original link, added after
                                // the relative path. For example, pointing from a/b.html to
                                // c/d.html gives ../c/d.html followed by that suffix.
                                var flag = GetUrlFragment(item.PageHyperLink);

                                var value = ToRelativePath(obj.FilePath + obj.FileName, result.FilePath + result.FileName) + flag;

                                // Only the original link text is replaced, so a value that holds
                                // the link inside other text, such as a script call, keeps that
                                // text around the new path.
                                item.HtmlAttribute.Value = item.HtmlAttribute.Value.Replace(item.PageHyperLink, value);
                            }
                            else
                            {
                                // For a page that was not copied, the link becomes the absolute
                                // URL, so it points back to the live site.
                                item.HtmlAttribute.Value = item.HtmlAttribute.Value.Replace(item.PageHyperLink,
                                    url);
                            }
                        }
                        else
                        {
                            var url = item.PageHyperLinkToUrl;

                            var result = dataModel.Pages.Find(p => IsEqual(p.ObjectUrl, url));

                            if (result?.FilePath != null && result.FileName != null)
                            {
                                // In this branch the suffix is taken from the attribute's current
                                // value instead of from PageHyperLink.
                                var flag = GetUrlFragment(item.HtmlAttribute.Value);

                                var value = ToRelativePath(obj.FilePath + obj.FileName, result.FilePath + result.FileName) + flag;

                                // The whole attribute is replaced by the relative path plus the
                                // suffix.
                                item.HtmlAttribute.Value = value;
                            }
                            else
                            {
                                // For a missing page, when OpenMissingPagesOnline is off, the link
                                // becomes DeadLink if IsR is true and PageTop otherwise. When it
                                // is on, the link becomes OpenOnline followed by ('absolute URL');
                                // the URL is resolved from PageHyperLink against the page's
                                // ObjectUrl. A link that cannot be parsed as a URI throws and is
                                // left unchanged.
                                item.HtmlAttribute.Value = !CopySettings.OpenMissingPagesOnline ? (IsR == true ? LinkTargets.DeadLink() : LinkTargets.PageTop()) : (LinkTargets.OpenOnline() + @"('" + new Uri(obj.ObjectUrl.ToUri(), item.PageHyperLink).ToString() + @"');");
                            }
                        }
                    }
                    catch (Exception) { }
                });


            }

            /// <summary>
            /// Finds stylesheet references in the current document and points them at the copied
            /// stylesheet files, or at the absolute URL when no copy exists.
            /// </summary>
            private static void ReplaceLinkUrlModel(PageDataModel dataModel, D6 obj, ref HtmlDocument doc)
            {
                var dataModel2 = new PageDataModel();
                // A fresh PageDataModel collects the references found, so the lookup lists in
                // dataModel are never mixed with what is parsed from this page.
                FromPageHtml.GetLinkUrl(new PageHtmlParam { Doc = doc, Guid = obj.Guid, Url = obj.ObjectUrl, ResUri = obj.ResUrl.ToUri() }, ref dataModel2);

                //html
                dataModel2.Links.Where(p => p.LinkType == 1).ToList().ForEach(item =>
                {
                    // LinkType 1 entries are references held in an attribute; each one has its
                    // whole attribute value replaced.
                    try
                    {
                        var url = item.LinkUrl;

                        var result = dataModel.LinkUrls.Find(p => IsEqual(p.ObjectUrl, url));

                        if (result?.FilePath != null && result.FileName != null)
                        {
                            item.HtmlAttribute.Value = ToRelativePath(obj.FilePath + obj.FileName, result.FilePath + result.FileName);
                        }
                        else
                        {
                            // For a stylesheet that was not copied, the attribute is set to the
                            // absolute URL.
                            item.HtmlAttribute.Value = url;
                        }
                    }
                    catch (Exception) { }
                });

                //css
                dataModel2.Links.Where(p => p.LinkType == 2).ToList().ForEach(item =>
                {
                    try
                    {
                        var url = item.LinkUrl;

                        var result = dataModel.LinkUrls.Find(p => IsEqual(p.ObjectUrl, url));

                        if (result?.FilePath != null && result.FileName != null)
                        {
                            var value = ToRelativePath(obj.FilePath + obj.FileName, result.FilePath + result.FileName);

                            // LinkType 2 entries are references inside a node's inner HTML. Only
                            // the original href text is replaced, and every occurrence of it in
                            // that node is changed.
                            item.HtmlNode.InnerHtml = item.HtmlNode.InnerHtml.Replace(item.LinkHref, value);
                        }
                        else
                        {
                            // An uncopied stylesheet has its text reference replaced by the
                            // absolute URL inside the node's inner HTML.
                            item.HtmlNode.InnerHtml = item.HtmlNode.InnerHtml.Replace(item.LinkHref, url);
                        }
                    }
                    catch (Exception) { }
                });

            }

            private static void ReplaceScriptUrlModel(PageDataModel dataModel, D6 obj, ref HtmlDocument doc)
            {
                var dataModel2 = new PageDataModel();
                // Script references are gathered into a separate model from the current document.
                // ScriptType 1 items live in attributes and ScriptType 2 items in node text.
                FromPageHtml.GetScriptUrl(new PageHtmlParam { Doc = doc, Guid = obj.Guid, Url = obj.ObjectUrl, ResUri = obj.ResUrl.ToUri() }, ref dataModel2);

                //SRC
                dataModel2.Scripts.Where(p => p.ScriptType == 1).ToList().ForEach(item =>
                {
                    try
                    {
                        // As with hyperlinks, IsReplace means that only the script href is swapped
                        // inside a longer attribute value.
                        if (item.IsReplace)
                        {
                            var url = item.ScriptUrl;

                            var result = dataModel.ScriptUrls.Find(p => IsEqual(p.ObjectUrl, url));

                            if (result != null && result.FilePath != null && result.FileName != null)
                            {
                                var value = ToRelativePath(obj.FilePath + obj.FileName, result.FilePath + result.FileName);

                                // Replaces only the original script text inside the attribute, so
                                // other text in that value is preserved.
                                item.HtmlAttribute.Value = item.HtmlAttribute.Value.Replace(item.ScriptHref, value);
                            }
                            else
                            {
                                item.HtmlAttribute.Value = item.HtmlAttribute.Value.Replace(item.ScriptHref, url);
                            }
                        }
                        else
                        {
                            var url = item.ScriptUrl;

                            var result = dataModel.ScriptUrls.Find(p => IsEqual(p.ObjectUrl, url));

                            if (result?.FilePath != null && result.FileName != null)
                            {
                                // Without IsReplace the attribute is overwritten with the relative
                                // path to the copied script.
                                item.HtmlAttribute.Value = ToRelativePath(obj.FilePath + obj.FileName, result.FilePath + result.FileName);
                            }
                            else
                            {
                                item.HtmlAttribute.Value = url;
                            }
                        }
                    }
                    catch (Exception) { }
                });

                //script
                dataModel2.Scripts.Where(p => p.ScriptType == 2).ToList().ForEach(item =>
                {
                    try
                    {
                        var url = item.ScriptUrl;

                        var result = dataModel.ScriptUrls.Find(p => IsEqual(p.ObjectUrl, url));

                        if (result != null && result.FilePath != null && result.FileName != null)
                        {
                            var value = ToRelativePath(obj.FilePath + obj.FileName, result.FilePath + result.FileName);

                            // Script references found inside a node's inner HTML are replaced as
                            // text. Every occurrence of the original href in that node changes.
                            item.HtmlNode.InnerHtml = item.HtmlNode.InnerHtml.Replace(item.ScriptHref, value);
                        }
                        else
                        {
                            item.HtmlNode.InnerHtml = item.HtmlNode.InnerHtml.Replace(item.ScriptHref, url);
                        }
                    }
                    catch (Exception) { }
                });
            }

            private static void ReplacePictureUrlModel(PageDataModel dataModel, D6 obj, ref HtmlDocument doc)
            {
                var dataModel2 = new PageDataModel();
                // Pictures found in ordinary image attributes are collected here. srcset lists are
                // handled separately by ReplacePictureSrcsetUrlModel.
                FromPageHtml.GetPictureUrl(new PageHtmlParam { Doc = doc, Guid = obj.Guid, Url = obj.ObjectUrl, ResUri = obj.ResUrl.ToUri() }, ref dataModel2);

                dataModel2.Pictures.ForEach(item =>
                {
                    try
                    {
                        // IsReplace means that the picture href sits inside a longer attribute
                        // value, so it is swapped in place. Otherwise the whole value is set.
                        if (item.IsReplace)
                        {
                            var url = item.PictureUrl;

                            var result = dataModel.PictureUrls.Find(p => IsEqual(p.ObjectUrl, url));

                            if (result?.FilePath != null && result.FileName != null)
                            {
                                var value = ToRelativePath(obj.FilePath + obj.FileName, result.FilePath + result.FileName);

                                // Other text in the attribute around the picture URL is kept. Only
                                // the original href becomes the relative path.
                                item.HtmlAttribute.Value = item.HtmlAttribute.Value.Replace(item.PictureHref, value);
                            }
                            else
                            {
                                item.HtmlAttribute.Value = item.HtmlAttribute.Value.Replace(item.PictureHref, url);
                            }
                        }
                        else
                        {
                            var url = item.PictureUrl;

                            var result = dataModel.PictureUrls.Find(p => IsEqual(p.ObjectUrl, url));

                            if (result?.FilePath != null && result.FileName != null)
                            {
                                // The whole attribute becomes the relative path to the copied
                                // picture, or the absolute URL when no local copy is recorded.
                                item.HtmlAttribute.Value = ToRelativePath(obj.FilePath + obj.FileName, result.FilePath + result.FileName);
                            }
                            else
                            {
                                item.HtmlAttribute.Value = url;
                            }
                        }
                    }
                    catch (Exception) { }
                });
            }

            private static void ReplacePictureSrcsetUrlModel(PageDataModel dataModel, D6 obj, ref HtmlDocument doc)
            {
                var dataModel2 = new PageDataModel();

                FromPageHtml.GetPictureUrlSrcset(new PageHtmlParam { Doc = doc, Guid = obj.Guid, Url = obj.ObjectUrl, ResUri = obj.ResUrl.ToUri() }, ref dataModel2);

                // Items without IsSrcSet hold a single URL per attribute, so the whole value can
                // be overwritten directly.
                dataModel2.Pictures.Where(p => !p.IsSrcSet).ToList().ForEach(item =>
                {
                    try
                    {
                        //Src

                        var url = item.PictureUrl;

                        var result = dataModel.PictureUrls.Find(p => IsEqual(p.ObjectUrl, url));

                        if (result?.FilePath != null && result.FileName != null)
                        {
                            item.HtmlAttribute.Value = ToRelativePath(obj.FilePath + obj.FileName, result.FilePath + result.FileName);
                        }
                        else
                        {
                            item.HtmlAttribute.Value = url;
                        }
                    }
                    catch (Exception) { }
                });

                // srcset items can share one attribute. For example, "a.jpg 1x, b.jpg 2x" yields
                // two items whose HtmlAttribute.Value is the same string.
                var models = dataModel2.Pictures.Where(p => p.IsSrcSet).ToList();

                // The loop runs once per distinct attribute text, so a shared srcset value is
                // rebuilt once. Assigning item by item would let the second write undo the first.
                foreach (var item in models.Select(p => p.HtmlAttribute.Value).Distinct().ToList())
                {
                    try
                    {
                        // Gathers every item whose attribute text matches this value, compared
                        // with IsEqual.
                        var temps = models.Where(p => IsEqual(p.HtmlAttribute.Value, item)).ToList();

                        // The replacements accumulate in this copy. In the example, a.jpg and then
                        // b.jpg are replaced in turn inside the same string.
                        var tt = item;

                        foreach (var temp in temps)
                        {
                            //SrcSet

                            var url = temp.PictureUrl;

                            var result = dataModel.PictureUrls.Find(p => IsEqual(p.ObjectUrl, url));

                            if (result?.FilePath != null && result.FileName != null)
                            {
                                var value = ToRelativePath(obj.FilePath + obj.FileName, result.FilePath + result.FileName);

                                // Each picture href is replaced by its relative path in the
                                // accumulated string. When no copy exists, the absolute URL is
                                // used instead.
                                tt = tt.Replace(temp.PictureHref, value);
                            }
                            else
                            {
                                tt = tt.Replace(temp.PictureHref, url);
                            }
                        }

                        // The finished string is written back to every item in the group, so all
                        // of them carry the value with every replacement applied.
                        temps.ForEach(p =>
                        {
                            p.HtmlAttribute.Value = tt;
                        });
                    }
                    catch (Exception) { }
                }
            }

            /// <summary>
            /// Finds CSS references in the page (background images, fonts, imported stylesheets) by
            /// parsing the document, but replaces them in the serialised text that is passed in and
            /// returned.
            /// </summary>
            private static string ReplaceCssDocUrlModel(PageDataModel dataModel, D6 obj, HtmlDocument doc, string content)
            {
                var dataModel2 = new PageDataModel();

                // Parsing uses the document after the DOM rewrites, while the replacements below
                // act on the string. That is why this step runs after OuterHtml.
                FromPageHtml.GetCssDocUrl(new PageHtmlParam { Doc = doc, Guid = obj.Guid, Url = obj.ObjectUrl, ResUri = obj.ResUrl.ToUri() }, ref dataModel2);

                // Each lambda reassigns the captured content variable, so every replacement builds
                // on the previous one. A failing item leaves the text as it was.
                dataModel2.BgImgs.ForEach(item =>
                {
                    try
                    {
                        var url = item.BgImgUrl;

                        var result = dataModel.BgImgUrls.Find(p => IsEqual(p.ObjectUrl, url));

                        if (result?.FilePath != null && result.FileName != null)
                        {
                            var value = ToRelativePath(obj.FilePath + obj.FileName,
                                result.FilePath + result.FileName);
                            // ReplaceLink also receives the item's PageGuid along with the old
                            // href and the new value.
                            content = content.ReplaceLink(item.BgImgHref, value, item.PageGuid);
                        }
                        else
                        {
                            content = content.ReplaceLink(item.BgImgHref, url, item.PageGuid);
                        }
                    }
                    catch (Exception) { }
                });

                dataModel2.Fonts.ForEach(item =>
                {
                    try
                    {
                        var url = item.FontUrl;

                        var result = dataModel.FontUrls.Find(p => IsEqual(p.ObjectUrl, url));

                        if (result?.FilePath != null && result.FileName != null)
                        {
                            var value = ToRelativePath(obj.FilePath + obj.FileName,
                                result.FilePath + result.FileName);
                            content = content.ReplaceLink(item.FontHref, value, item.PageGuid);
                        }
                        else
                        {
                            content = content.ReplaceLink(item.FontHref, url, item.PageGuid);
                        }
                    }
                    catch (Exception) { }
                });

                // Imported stylesheet references in page CSS are resolved against the same
                // stylesheet records that the LinkType handling in ReplaceLinkUrlModel uses.
                dataModel2.Links.ForEach(item =>
                {
                    try
                    {
                        var url = item.LinkUrl;

                        var result = dataModel.LinkUrls.Find(p => IsEqual(p.ObjectUrl, url));

                        if (result?.FilePath != null && result.FileName != null)
                        {
                            var value = ToRelativePath(obj.FilePath + obj.FileName, result.FilePath + result.FileName);

                            content = content.ReplaceLink(item.LinkHref, value, item.PageGuid);
                        }
                        else
                        {
                            content = content.ReplaceLink(item.LinkHref, url, item.PageGuid);
                        }
                    }
                    catch (Exception) { }
                });

                // The text returned here is the final page content passed to CreateFileByContent.
                return content;
            }

            private static void ReplaceFlashUrlModel(PageDataModel dataModel, D6 obj, ref HtmlDocument doc)
            {
                var dataModel2 = new PageDataModel();

                // Embedded Flash references are collected from the document. Each attribute is
                // then overwritten whole with either a relative path or the absolute URL.
                FromPageHtml.GetFlashUrl(new PageHtmlParam { Doc = doc, Guid = obj.Guid, Url = obj.ObjectUrl, ResUri = obj.ResUrl.ToUri() }, ref dataModel2);

                dataModel2.Flashes.ForEach(item =>
                {
                    try
                    {
                        var url = item.FlashUrl;

                        var result = dataModel.FlashUrls.Find(p => IsEqual(p.ObjectUrl, url));

                        if (result?.FilePath != null && result.FileName != null)
                        {
                            // The copied Flash file is referenced relative to this page's own
                            // output path.
                            item.HtmlAttribute.Value = ToRelativePath(obj.FilePath + obj.FileName, result.FilePath + result.FileName);
                        }
                        else
                        {
                            // An uncopied Flash file keeps a working reference through its
                            // absolute URL.
                            item.HtmlAttribute.Value = url;
                        }
                    }
                    catch (Exception) { }
                });
            }
        }


        /// <summary>
        /// 文件夹Css替换Url
        /// </summary>
        internal class LinkHandler
        {
            /// <summary>
            /// 文件夹Css替换Url
            /// </summary>
            internal static void Create(PageDataModel dataModel, D9 obj, ErrorUrlResult errors)
            {
                // The stylesheet is read as text, parsed to find its references, and then edited
                // as text, so the original formatting is kept everywhere except at the replaced
                // URLs.
                var content = obj.ReadStyleSheet();

                // Blank content skips parsing, and CreateFileByContent then writes an empty file
                // at the stylesheet's path.
                if (!string.IsNullOrWhiteSpace(content))
                {
                    var dto = content.AsStyleSheet();

                    var dataModel2 = new PageDataModel();

                    // The parse parameter gets the stylesheet's own ObjectUrl as its Uri, whereas
                    // pages pass their ResUrl.
                    CssDocHandler.GetCssDocUrl(new CssDocParam { Doc = dto, Guid = obj.Guid, Url = obj.ObjectUrl, Uri = obj.ObjectUrl.ToUri() }, ref dataModel2);

                    dataModel2.BgImgs.ForEach(item =>
                    {
                        try
                        {
                            var url = item.BgImgUrl;

                            var result = dataModel.BgImgUrls.Find(p => IsEqual(p.ObjectUrl, url));

                            if (result?.FilePath != null && result.FileName != null)
                            {
                                var value = ToRelativePath(obj.FilePath + obj.FileName, result.FilePath + result.FileName);
                                // Paths are computed relative to the stylesheet's own output
                                // location, not to any page that uses it.
                                content = content.ReplaceLink(item.BgImgHref, value, item.PageGuid);
                            }
                            else
                            {
                                content = content.ReplaceLink(item.BgImgHref, url, item.PageGuid);
                            }
                        }
                        catch (Exception) { }
                    });

                    dataModel2.Fonts.ForEach(item =>
                    {
                        try
                        {
                            var url = item.FontUrl;

                            var result = dataModel.FontUrls.Find(p => IsEqual(p.ObjectUrl, url));

                            if (result?.FilePath != null && result.FileName != null)
                            {
                                var value = ToRelativePath(obj.FilePath + obj.FileName, result.FilePath + result.FileName);
                                content = content.ReplaceLink(item.FontHref, value, item.PageGuid);
                            }
                            else
                            {
                                content = content.ReplaceLink(item.FontHref, url, item.PageGuid);
                            }
                        }
                        catch (Exception) { }
                    });

                    // Imported stylesheets are looked up in the same LinkUrls list, so an import
                    // of another copied stylesheet becomes a relative path between the two files.
                    dataModel2.Links.ForEach(item =>
                    {
                        try
                        {
                            var url = item.LinkUrl;

                            var result = dataModel.LinkUrls.Find(p => IsEqual(p.ObjectUrl, url));

                            if (result?.FilePath != null && result.FileName != null)
                            {
                                var value = ToRelativePath(obj.FilePath + obj.FileName, result.FilePath + result.FileName);

                                content = content.ReplaceLink(item.LinkHref, value, item.PageGuid);
                            }
                            else
                            {
                                content = content.ReplaceLink(item.LinkHref, url, item.PageGuid);
                            }
                        }
                        catch (Exception) { }
                    });
                }

                // Written even when nothing was replaced, so every stylesheet record with a file
                // name appears in the output.
                CreateFileByContent(obj, content);
            }
        }
    } 
}
