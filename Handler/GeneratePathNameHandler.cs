/*
 * Assigns output folder paths and file names to downloaded URLs of each resource kind: files,
 * pages, stylesheets, scripts, pictures, background images, fonts and flash. The results are
 * written back through UrlDa. Generate picks which kinds run from CopySettings.Mode. Each per-kind
 * method loads its URL rows and hands them, with a naming delegate from GeneratePathNameCore and
 * an extension rule, to the shared GeneratePathName, then stores the result. GeneratePathName
 * links rows to cached temp files, hashes them, names them, resolves name clashes, optionally
 * merges identical content and finally appends extensions. In CopyMode.Second, GenerateImgPath
 * then replaces file, picture and background-image names with content-hash names in the root
 * folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using DwrUtility;
using DwrUtility.Lists;
using Tool.Common;
using Tool.DataAccess;
using Tool.Models;

namespace Tool.Handler
{
    /// <summary>
    /// Generate File, PicPath, FilePath and related name
    /// </summary>
    internal class GeneratePathNameHandler
    {
        /// <summary>
        /// Reads cached temp-file records; GeneratePathName uses it to find the downloaded copy of
        /// each URL of one TypeEnum.
        /// </summary>
        static readonly TempFileDa Da = new TempFileDa();
        /// <summary>
        /// Loads and stores the URL rows (D6, D9, D11, D13, D15, D17, D19, D20) that receive
        /// FilePath and FileName.
        /// </summary>
        static readonly UrlDa DaUrl = new UrlDa();

        /// <summary>
        /// generate generate path and name for 
        /// D6, D9, D11, D15, D17, D19
        /// </summary>
        internal static void Generate(Action<ProgressMessage> report)
        {
            // The per-kind lists are built once here and passed to every per-kind method that
            // runs.
            ErrorUrlResult error = GetErrorUrlResult();
            // In CopyMode.Second mode only files and pictures are handled. Background images are
            // handled too only when CopySettings.KeepBackgroundPictures is set; pages, styles, scripts, fonts and flash are
            // skipped.
            if (CopySettings.Mode == CopyMode.Second)
            {
                GenerateFilePathName(report, error);
                GeneratePicturePathName(report, error);
                if (CopySettings.KeepBackgroundPictures) // 判定背景是否单线程
                {
                    GenerateBgImgPathName(report, error);
                }
                return;
            }

            // Files run before pages because GeneratePagePathName reads the stored D20 rows and
            // copies their names onto matching pages; with pages first they would get names not
            // yet generated in this run.
            GenerateFilePathName(report, error); // 二次避免写主页
            GeneratePagePathName(report, error);
            GenerateStyleLinkPathName(report, error);
            GenerateScriptPathName(report, error);
            GeneratePicturePathName(report, error);
            GenerateBgImgPathName(report, error);
            GenerateFontPathName(report, error);
            GenerateFlashPathName(report, error);
        }

        /// <summary>
        /// Loads every Eum record once and splits it into one list per kind by comparing its
        /// integer TypeEnum field; a record matching none of the eight kinds lands in no list.
        /// </summary>
        private static ErrorUrlResult GetErrorUrlResult()
        {
            var error = new TempFileDa().GetList<Eum>();

            return new ErrorUrlResult
            {
                Page = error.Where(p => p.TypeEnum == (int)TypeEnum.Page).ToList(),
                Link = error.Where(p => p.TypeEnum == (int)TypeEnum.Link).ToList(),
                Scriipt = error.Where(p => p.TypeEnum == (int)TypeEnum.Scriipt).ToList(),
                Picture = error.Where(p => p.TypeEnum == (int)TypeEnum.Picture).ToList(),
                BgImg = error.Where(p => p.TypeEnum == (int)TypeEnum.BgImg).ToList(),
                Font = error.Where(p => p.TypeEnum == (int)TypeEnum.Font).ToList(),
                Flash = error.Where(p => p.TypeEnum == (int)TypeEnum.Flash).ToList(),
                File = error.Where(p => p.TypeEnum == (int)TypeEnum.File).ToList()
            };
        }

        internal static void GeneratePagePathName(Action<ProgressMessage> report, ErrorUrlResult error)
        {
            // Unlike stylesheets and files there is no early return, so an empty page list still
            // goes through naming and is written back.
            var urls = DaUrl.GetList<D6>();
            GeneratePathName<D6>(ref urls, GeneratePathNameCore.Page,
                TypeEnum.Page, error.Page, p => p.FileName + CopySettings.HtmlExtension, report);

            var list = DaUrl.GetList<D20>();
            // A page URL that also exists as a D20 file row takes that row's temp location,
            // FilePath and FileName, so both refer to one output file. ToList is what runs the
            // join: the selector only mutates page rows, and an unenumerated lazy join would
            // change nothing. Pages without a matching file keep the names just generated.
            urls.Join(list, p => p.ObjectUrl, p => p.ObjectUrl, (p, q) =>
            {
                p.TempFilePath = q.TempFilePath;
                p.TempFileName = q.TempFileName;
                p.FilePath = q.FilePath;
                p.FileName = q.FileName;
                return p;
            }).ToList();

            StringUtil.Msg(report, PathTexts.PagePathsDone);
            // In CopyMode.Thrid mode with CopySettings.IndexPage set, the first page in the list is
            // renamed to FilePaths.IndexFileName after all clash handling. The name is set
            // directly, without the extension step.
            if (CopySettings.Mode == CopyMode.Thrid && CopySettings.IndexPage)
            {
                var page = urls.FirstOrDefault();
                if (page != null)
                {
                    page.FileName = FilePaths.IndexFileName;
                }
            }

            // Page rows are written back with Upserts, while scripts, pictures, background images,
            // fonts and flash have their tables emptied and refilled.
            DaUrl.Upserts(urls);
        }


        internal static void GenerateStyleLinkPathName(Action<ProgressMessage> report, ErrorUrlResult error)
        {
            var urls = DaUrl.GetList<D9>();
            // With no stylesheet rows the method returns before the progress message and the
            // write.
            if (urls.Count == 0) return;

            GeneratePathName<D9>(ref urls, GeneratePathNameCore.Css,
                TypeEnum.Link, error.Link, p => p.FileName + NamingTexts.CssExtension, report);

            StringUtil.Msg(report, PathTexts.StyleSheetPathsDone);
            DaUrl.Upserts(urls);
        }

        internal static void GenerateScriptPathName(Action<ProgressMessage> report, ErrorUrlResult error)
        {
            // Script rows are rebuilt from scratch: script URLs in D10 are de-duplicated ignoring
            // case, keeping the first spelling seen, and each gets a new ScriptUrlGuid. For
            // example "a.JS" followed by "A.js" yields one D11 row with ObjectUrl "a.JS".
            var urls = DaUrl.GetList<D10>().Select(p => p.ScriptUrl).Distinct(StringComparer.OrdinalIgnoreCase)
                .Select(url => new D11
                {
                    ScriptUrlGuid = Guid.NewGuid(),
                    ObjectUrl = url,
                    CreateDate = DateTime.Now
                })
                .ToList();

            GeneratePathName<D11>(ref urls, GeneratePathNameCore.Script,
                TypeEnum.Scriipt, error.Scriipt, p => p.FileName + NamingTexts.JsExtension, report);

            StringUtil.Msg(report, PathTexts.ScriptPathsDone);
            // The old D11 contents are dropped and replaced wholesale, so names from an earlier
            // run do not survive.
            DaUrl.Trancate<D11>();
            DaUrl.InsertBulk<D11>(urls);
        }

        internal static void GeneratePicturePathName(Action<ProgressMessage> report, ErrorUrlResult error)
        {
            var urls = DaUrl.GetList<D16>().Select(p => p.PictureUrl).Distinct(StringComparer.OrdinalIgnoreCase)
                .Select(url => new D17
                {
                    PictureUrlGuid = Guid.NewGuid(),
                    ObjectUrl = url,
                    CreateDate = DateTime.Now
                })
                .ToList();

            // need Picture Name
            GeneratePathName<D17>(ref urls, GeneratePathNameCore.Picture,
                TypeEnum.Picture, error.Picture, p =>
                {
                    var ext = p.ObjectUrl.GetUrlExtension();
                    // An extension that is not a picture type is replaced by NamingTexts.PictureExtension.
                    return p.FileName + (ext.IsPicture() ? ext : NamingTexts.PictureExtension);
                }, report);

            // In Second mode GenerateImgPath overwrites the names just produced with hash-based
            // names in "/".
            if (CopySettings.Mode == CopyMode.Second)
            {
                GenerateImgPath(ref urls);
            }

            StringUtil.Msg(report, PathTexts.PicturePathsDone);
            DaUrl.Trancate<D17>();
            DaUrl.InsertBulk<D17>(urls);
        }

        internal static void GenerateBgImgPathName(Action<ProgressMessage> report, ErrorUrlResult error)
        {
            var urls = DaUrl.GetList<D12>().Select(p => p.BgImgUrl).Distinct(StringComparer.OrdinalIgnoreCase)
                .Select(url => new D13
                {
                    BgImgUrlGuid = Guid.NewGuid(),
                    ObjectUrl = url,
                    CreateDate = DateTime.Now
                })
                .ToList();

            GeneratePathName<D13>(ref urls, GeneratePathNameCore.BgImg,
                TypeEnum.BgImg, error.BgImg, p =>
                {
                    var ext = p.ObjectUrl.GetUrlExtension();
                    return p.FileName + (ext.IsPicture() ? ext : NamingTexts.PictureExtension);
                }, report);

            if (CopySettings.Mode == CopyMode.Second)
            {
                GenerateImgPath(ref urls);
            }

            StringUtil.Msg(report, PathTexts.BgImgPathsDone);
            DaUrl.Trancate<D13>();
            DaUrl.InsertBulk<D13>(urls);
        }

        internal static void GenerateFontPathName(Action<ProgressMessage> report, ErrorUrlResult error)
        {
            var urls = DaUrl.GetList<D18>().Select(p => p.FontUrl).Distinct(StringComparer.OrdinalIgnoreCase)
                .Select(url => new D19
                {
                    FontUrlGuid = Guid.NewGuid(),
                    ObjectUrl = url,
                    CreateDate = DateTime.Now
                })
                .ToList();

            GeneratePathName<D19>(ref urls, GeneratePathNameCore.Font,
                TypeEnum.Font, error.Font, p =>
                {
                    var ext = p.ObjectUrl.GetUrlExtension();
                    // When this lambda runs, GeneratePathName has just set FileName to null, so
                    // the result is only the URL extension, or an empty string when the URL has
                    // none; that value becomes FileExtensionName.
                    return ext.IsWhiteSpace() ? p.FileName ?? "" : p.FileName + ext;
                }, report);

            StringUtil.Msg(report, PathTexts.FontPathsDone);
            DaUrl.Trancate<D19>();
            DaUrl.InsertBulk<D19>(urls);
        }

        internal static void GenerateFlashPathName(Action<ProgressMessage> report, ErrorUrlResult error)
        {
            var urls = DaUrl.GetList<D14>().Select(p => p.FlashUrl).Distinct(StringComparer.OrdinalIgnoreCase)
                .Select(url => new D15
                {
                    FlashUrlGuid = Guid.NewGuid(),
                    ObjectUrl = url,
                    CreateDate = DateTime.Now
                })
                .ToList();

            GeneratePathName<D15>(ref urls, GeneratePathNameCore.Flash,
                TypeEnum.Flash, error.Flash, p =>
                {
                    var ext = p.ObjectUrl.GetUrlExtension();
                    // A flash URL without an extension gets NamingTexts.FlashExtension.
                    return ext.IsWhiteSpace() ? p.FileName + NamingTexts.FlashExtension : p.FileName + ext;
                }, report);

            StringUtil.Msg(report, PathTexts.FlashPathsDone);
            DaUrl.Trancate<D15>();
            DaUrl.InsertBulk<D15>(urls);
        }

        internal static void GenerateFilePathName(Action<ProgressMessage> report, ErrorUrlResult error)
        {
            var urls = DaUrl.GetList<D20>();
            // With no file rows the method returns early, so nothing is hashed, renamed or written
            // for files.
            if (urls.Count == 0) return;

            GeneratePathName<D20>(ref urls, GeneratePathNameCore.File,
                TypeEnum.File, error.File, p =>
                {
                    // An extension already stored on the row wins over the one parsed from the
                    // URL. Only FileName, not FileExtensionName, is cleared before this runs, so a
                    // stored extension survives re-runs; a row holding ".pdf" keeps it even if its
                    // URL ends in "/download".
                    var ext = p.FileExtensionName.IsWhiteSpace() ? p.ObjectUrl.GetUrlExtension() : p.FileExtensionName;
                    return ext.IsWhiteSpace() ? p.FileName ?? "" : p.FileName + ext;
                }, report);

            if (CopySettings.Mode == CopyMode.Second)
            {
                GenerateImgPath(ref urls);
            }

            StringUtil.Msg(report, PathTexts.FilePathsDone);
            // These stored rows are what GeneratePagePathName reads afterwards, so this write has
            // to happen before pages are named.
            DaUrl.Upserts(urls);
        }

        /// <summary>
        /// Holds one naming delegate per kind, each passing that kind's configured default name and
        /// TypeEnum to SetPathName. GeneratePathName calls them only for rows with a cached temp
        /// path and name, after Md5Value is set.
        /// </summary>
        internal class GeneratePathNameCore
        {
            internal static void Page(D6 item) // html page
            {
                item.SetPathName(CopySettings.DefaultPageName, TypeEnum.Page);
            }
            internal static void Css(D9 item)
            {
                item.SetPathName(CopySettings.DefaultStyleName, TypeEnum.Link);
            }
            internal static void Script(D11 item)
            {
                item.SetPathName(CopySettings.DefaultScriptName, TypeEnum.Scriipt);
            }
            internal static void Picture(D17 item)
            {
                item.SetPathName(CopySettings.DefaultPictureName, TypeEnum.Picture);
            }
            internal static void BgImg(D13 item)
            {
                item.SetPathName(CopySettings.DefaultBgImgName, TypeEnum.BgImg);
            }
            internal static void Font(D19 item)
            {
                item.SetPathName(CopySettings.DefaultFontName, TypeEnum.Font);
            }
            internal static void Flash(D15 item)
            {
                item.SetPathName(CopySettings.DefaultFlashName, TypeEnum.Flash);
            }
            internal static void File(D20 item)
            {
                item.SetPathName(CopySettings.DefaultFileName, TypeEnum.File);
            }
        }

        /// <summary>
        /// Moves rows into the site root under their content hash, so URLs with the same bytes get
        /// the same name. It runs after GeneratePathName, so the FileExtensionName appended there
        /// is replaced and the extension is taken from the URL again.
        /// </summary>
        static void GenerateImgPath<T>(ref List<T> items) where T : class, IDbObject
        {
            foreach (var item in items)
            {
                if (item == null) continue;

                item.FilePath = "/"; // do not need static web folder name
                var ext = item.ObjectUrl.GetUrlExtension();
                // URLs without an extension get the default image extension NamingTexts.PictureExtension.
                if (ext.IsWhiteSpace()) ext = NamingTexts.PictureExtension;  // only image
                // For example, a URL ending in logo.png gets Md5Value followed by the png
                // extension; two URLs with equal bytes and equal extensions end up on one name.
                item.FileName = item.Md5Value + ext;
            }
        }

        #region Core

        /// <summary>
        /// Shared pipeline for one kind: link rows to cached temp files, hash and name them,
        /// resolve clashes, optionally merge identical content, then append extensions. Rows are
        /// changed in place. A row that gets no temp path and name here is never passed to the
        /// naming delegate.
        /// </summary>
        static void GeneratePathName<T>(ref List<T> urls,
            Action<T> generatePathName, TypeEnum typeEnum, List<Eum> error,
            Func<T, string> setNameExt, Action<ProgressMessage> report) where T : IDbObject, new()
        {
            var typeEnumName = typeEnum.ToTypeName();

            // Only cache entries of this kind's TypeEnum are used, so a URL cached under another
            // kind is not linked here.
            var tmps = Da.GetListByTypeEnum(typeEnum);
            var total = urls.Count;
            var size = 2000;

            StringUtil.Msg(report, $"{PathTexts.Generating}{typeEnumName}{PathTexts.Paths}");

            // set FileExtensionName,TempFilePath,TempFileName from DIC to links
            urls.Join(tmps, p => p.ObjectUrl, p => p.Url,
                (p, q) =>
                {
                    // The join matches ObjectUrl to the cache's Url with default string equality,
                    // so case must match exactly. A cache entry whose file no longer exists under
                    // AppState.BaseDirWithSlash is skipped and the row keeps what it was loaded
                    // with. The ToList result is discarded; it only forces the updates. A URL
                    // matching several existing entries is updated once per entry, the last
                    // winning.
                    if (!File.Exists(AppState.BaseDirWithSlash + q.TempPathName + q.TempFileName))
                        return default(T);

                    p.TempFilePath = q.TempPathName;
                    p.TempFileName = q.TempFileName;
                    // The extension comes from setNameExt before any path or name is generated. It
                    // is kept apart from FileName so the clash checks below compare base names; it
                    // is appended only at the end. A name left by an earlier run over the same
                    // cache is cleared first, so the extension is not built on it.
                    p.FileName = null;
                    p.FileExtensionName = setNameExt(p);
                    return p;
                }).ToList();

            // set MD5
            urls.ForBatch(size, (rs, start, end) =>
            {
                StringUtil.Msg(report, $"{PathTexts.Hashing}{typeEnumName}{NamingTexts.HashedFiles}: {start}-{end}/{total}");
                foreach (var item in rs)
                {
                    // Rows lacking a temp path or name get no hash and are not passed to
                    // generatePathName in this pass.
                    if (!item.TempFilePath.IsWhiteSpace() && !item.TempFileName.IsWhiteSpace())
                    {
                        // Md5Value is set before generatePathName runs; the clash and merge steps
                        // below compare it to tell whether equally named rows are the same file.
                        item.Md5Value = (AppState.BaseDirWithSlash + item.TempFilePath + item.TempFileName).ToFileMd5();
                        generatePathName(item);
                    }
                }
            });

            StringUtil.Msg(report, $"{NamingTexts.Checking}{typeEnumName}{NamingTexts.Names}");

            // FilePath and FileName with FileExtensionName are not white space/distinct
            var errorIndex = 0;
            // Clash resolution repeats because a numbered rename such as "logo1" can collide with
            // a row already named "logo1"; each pass re-detects clashes on the updated names.
            while (true)
            {
                // Only rows with FilePath and FileName take part. ToDist gets a predicate pairing
                // rows with equal combined path and equal Md5Value; the rest are grouped by
                // lower-cased FilePath, FileName and FileExtensionName, and a group of two or more
                // is a clash. Since the extension is still apart from FileName, "report" with
                // ".pdf" and "report" with ".doc" do not clash.
                var duplicates = urls.Where(p => p.FilePath != null && p.FileName != null)
                     .ToDist((p, q) => (p.FilePath + p.FileName + p.FileExtensionName)
                         .IsEquals(q.FilePath + q.FileName + q.FileExtensionName) && p.Md5Value.IsEquals(q.Md5Value))
                    .GroupBy(p => new
                    {
                        FilePath = p.FilePath.ToLower(),
                        FileName = p.FileName.ToLower(),
                        FileExtensionName = p.FileExtensionName?.ToLower() ?? ""
                    })
                    .Select(m => new
                    {
                        m.Key.FilePath,
                        m.Key.FileName,
                        m.Key.FileExtensionName,
                        Total = m.Count()
                    }).Where(g => g.Total > 1).ToList();

                errorIndex++;
                // errorIndex is raised before the test, so at most ten renaming rounds run; the
                // eleventh check stops the loop even if clashes remain.
                if (duplicates.Count == 0 || errorIndex > 10) break;

                // Rows are matched to clash groups on lower-cased path and name only; the
                // extension is compared per group below.
                var dup = urls.Join(duplicates, p => new { FilePath = p.FilePath?.ToLower(), FileName = p.FileName?.ToLower() },
                    q => new { FilePath = q.FilePath?.ToLower(), FileName = q.FileName?.ToLower() },
                    (p, q) => p).ToList();

                var index = 0;
                foreach (var row in duplicates)
                {
                    StringUtil.Msg(report, $"{NamingTexts.Renaming}{typeEnumName}{NamingTexts.Names}: {++index}/{duplicates.Count}");

                    // Within a group the row with the lowest Depth, then the lowest ObjId, is
                    // handled first and keeps the name.
                    var orders = dup.Where(p => p.FilePath.IsEqual(row.FilePath)
                        && p.FileName.IsEqual(row.FileName) && p.FileExtensionName.IsEquals(row.FileExtensionName))
                        .OrderBy(p => p.Depth).ThenBy(p => p.ObjId).ToList();

                    var tmpName = new List<T>();
                    foreach (var item in orders)
                    {
                        if (tmpName.Count == 0)
                        {
                            tmpName.Add(item);
                            continue;
                        }

                        // A later row with the same content as a kept one is pointed at that row's
                        // path and name, so both URLs share one output file instead of being
                        // renamed.
                        var ret = tmpName.Find(p => item.Md5Value.IsEqual(p.Md5Value)); // duplicate file to 
                        if (ret != null)
                        {
                            item.FilePath = ret.FilePath;
                            item.FileName = ret.FileName;
                            continue;
                        }

                        var number = 1;
                        var fileName = item.FileName;
                        // Otherwise a counter is appended to the row's original name until no kept
                        // row in the group has it. Example: three different files named "logo":
                        // the first keeps "logo", the second becomes "logo1", the third tries
                        // "logo1", finds it taken and ends as "logo2".
                        while (tmpName.Exists(path => item.FileName.IsEqual(path.FileName)))
                        {
                            item.FileName = $"{fileName}{number}";
                            number++;

                            // After 100 attempts the name becomes the first ten hex characters of
                            // a new GUID, which ends the search unless that name is also taken.
                            if (number > 100) // avoid long time generate
                            {
                                item.FileName = Guid.NewGuid().ToString("N").Substring(0, 10);
                            }
                        }

                        // Md5Value FilePath + FileName +FileExtensionName 
                        tmpName.Add(item);
                    }
                }
            }

            // Md5Value is not white space/distinct
            if (CopySettings.WriteSameContentOnce)
            {
                // With WriteSameContentOnce, named rows are also grouped by exact Md5Value
                // regardless of name; each group of two or more is merged below so the content is
                // written once.
                var dupMd5 = urls.Where(p => p.FilePath != null && p.FileName != null && p.Md5Value != null)
                    .GroupBy(p => new
                    {
                        p.Md5Value
                    })
                    .Select(m => new { m.Key.Md5Value, Total = m.Count() }).Where(g => g.Total > 1).ToList();

                if (dupMd5.Count > 0)
                {
                    var dup = urls.Join(dupMd5, p => new { p.Md5Value },
                        q => new { q.Md5Value }, (p, q) => p).ToList();

                    var index = 0;
                    foreach (var row in dupMd5)
                    {
                        // Progress is reported for every tenth group only: index is 0, 10, 20
                        // before incrementing, so messages show 1, 11, 21 of the total.
                        if (index++ % 10 == 0)
                        {
                            StringUtil.Msg(report, $"{NamingTexts.Renaming}{typeEnumName}{NamingTexts.Names}: {index}/{dupMd5.Count}");
                        }

                        // The first row by Depth and ObjId keeps its name; every other row in the
                        // group has the same hash, so each takes that row's FilePath and FileName.
                        var orders = dup.Where(p => p.Md5Value.IsEqual(row.Md5Value)).OrderBy(p => p.Depth)
                            .ThenBy(p => p.ObjId).ToList();

                        var tmpName = new List<T>();
                        foreach (var item in orders)
                        {
                            if (tmpName.Count == 0)
                            {
                                tmpName.Add(item);
                                continue;
                            }

                            var ret = tmpName.Find(p => item.Md5Value.IsEqual(p.Md5Value)); // duplicate file to 
                            if (ret != null)
                            {
                                item.FilePath = ret.FilePath;
                                item.FileName = ret.FileName;
                                continue;
                            }

                            var number = 1;
                            var fileName = item.FileName;
                            while (tmpName.Exists(path => item.FileName.IsEqual(path.FileName)))
                            {
                                item.FileName = $"{fileName}{number}";
                                number++;
                                if (number > 100) // avoid long time generate
                                {
                                    item.FileName = Guid.NewGuid().ToString();
                                }
                            }

                            // Md5Value FilePath + FileName +FileExtensionName 
                            tmpName.Add(item);
                        }
                    }
                }
            }

            // Batches of 2000 only pace the progress messages; each row is handled the same way.
            urls.ForBatch(size, (items, start, end) =>
            {
                StringUtil.Msg(report, $"{NamingTexts.Naming}{typeEnumName}{NamingTexts.NamedFiles}: {start}-{end}/{total}");
                foreach (var item in items)
                {
                    // Rows with a blank FileName are skipped, so an unnamed row does not end up as
                    // a bare extension.
                    if (!item.FileName.IsWhiteSpace())
                    {
                        item.FileName = item.FileName + item.FileExtensionName;
                    }
                }
            });
        }

        #endregion
    }
}
