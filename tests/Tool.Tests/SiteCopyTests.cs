using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using DwrUtility.Lists;
using Tool.Common;
using Tool.DataAccess;
using Tool.Handler;
using Tool.Models;
using Tool.Parse;
using Xunit;

namespace Tool.Tests
{
    public class SiteCopyTests
    {
        internal static TestSite Site()
        {
            // This one site holds every kind of resource. A base tag points up a level, a link
            // carries a fragment and another goes to an outside host. There is also a sheet that
            // imports another, a font and a PDF.
            return new TestSite()
                .Add("/", "text/html; charset=utf-8", @"<html><head><title>Home</title>
<link rel=""stylesheet"" href=""css/site.css""><script src=""js/app.js""></script></head>
<body><img src=""img/a.png"" srcset=""img/a.png 1x, img/b.png 2x"">
<a href=""sub/page.html#top"">Sub</a> <a href=""files/doc.pdf"">Doc</a> <a href=""http://example.invalid/out.html"">Out</a></body></html>")
                .Add("/sub/page.html", "text/html", @"<html><head><base href=""../""><link rel=""stylesheet"" href=""css/site.css""></head>
<body><a id=""top"" href=""./"">Home</a><img src=""img/a.png""><a href=""sub/deep.html"">Deep</a></body></html>")
                .Add("/sub/deep.html", "text/html", "<html><body>Deep</body></html>")
                .Add("/css/site.css", "text/css", "@import url(\"more.css\");\nbody{background:url(../img/bg.png)}\n@font-face{font-family:F;src:url(\"../fonts/f.woff2\") format(\"woff2\")}")
                .Add("/css/more.css", "text/css", ".x{background-image:url('../img/more.png')}")
                .Add("/js/app.js", "application/javascript", "var a = 1;")
                .Add("/img/a.png", "image/png", TestSite.Png(4, 4, Color.Red))
                .Add("/img/b.png", "image/png", TestSite.Png(8, 8, Color.Red))
                .Add("/img/bg.png", "image/png", TestSite.Png(2, 2, Color.Blue))
                .Add("/img/more.png", "image/png", TestSite.Png(3, 3, Color.Green))
                .Add("/fonts/f.woff2", "font/woff2", "wOF2")
                .Add("/files/doc.pdf", "application/pdf", "%PDF-1.4");
        }

        [Fact]
        public void StartCopiesASiteWithRelativeLinks()
        {
            using (var site = Site())
            {
                var folder = TestSite.Run("--OutputFolder=" + TestSite.OutputRoot(), site.Url).Single();

                // Twelve files: every resource of Site, including the imported sheet and b.png,
                // which is reached only through srcset.
                foreach (var file in new[] { "index.html", "sub/page.html", "sub/deep.html", "css/site.css", "css/more.css", "js/app.js", "img/a.png", "img/b.png", "img/bg.png", "img/more.png", "fonts/f.woff2", "files/doc.pdf" })
                {
                    Assert.True(File.Exists(Path.Combine(folder, file)), file);
                }
                var index = File.ReadAllText(Path.Combine(folder, "index.html"));
                Assert.Contains(@"href=""css/site.css""", index);
                Assert.Contains(@"src=""js/app.js""", index);
                Assert.Contains(@"srcset=""img/a.png 1x, img/b.png 2x""", index);
                Assert.Contains(@"href=""sub/page.html#top""", index);
                Assert.Contains(@"href=""files/doc.pdf""", index);
                // The outside page was not copied, so its absolute address stays as it was.
                Assert.Contains("http://example.invalid/out.html", index);
                var page = File.ReadAllText(Path.Combine(folder, "sub/page.html"));
                // The base tag is dropped because the links are rewritten relative to the page's
                // own folder; kept, it would send them up a level again.
                Assert.DoesNotContain("<base", page);
                Assert.Contains(@"href=""../css/site.css""", page);
                // ./ under base ../ is the site root, written as index.html.
                Assert.Contains(@"href=""../index.html""", page);
                Assert.Contains(@"href=""deep.html""", page);
                var css = File.ReadAllText(Path.Combine(folder, "css/site.css"));
                Assert.Contains("url(../img/bg.png)", css);
                Assert.Contains("url(\"../fonts/f.woff2\")", css);
            }
        }

        [Fact]
        public void ASecondCopyThroughAReusedCacheWritesTheSameFiles()
        {
            using (var site = Site())
            {
                AppState.ScheduleOptions = CacheNamingOptions.Aaa;
                // The cache is cleared first, so the first run fills it and the second reads from
                // it.
                var cache = AppState.BaseDirWithSlash + CacheNaming.GetCacheDirectory("127.0.0.1");
                if (Directory.Exists(cache))
                {
                    Directory.Delete(cache, true);
                }
                var root = TestSite.OutputRoot();
                // Both runs go into the same root; each must get its own folder yet the same
                // files.
                var folders = new[] { 1, 2 }.Select(_ => TestSite.Run("--OutputFolder=" + root, "--ScheduleOptions=Aaa", site.Url).Single()).ToList();

                Func<string, IEnumerable<string>> files = folder => Directory.GetFiles(folder, "*", SearchOption.AllDirectories).Select(f => f.Substring(folder.Length)).OrderBy(f => f);
                Assert.Equal(12, files(folders[0]).Count());
                Assert.Equal(files(folders[0]), files(folders[1]));
                // Only one D20 row remains after both runs, so the second run added none.
                Assert.Single(new UrlDa().GetList<D20>());
            }
        }

        [Fact]
        public void PagesAreReadInTheCharsetTheirMarkupDeclares()
        {
            // Content-Type gives no charset for either page, so only the markup says how to read
            // the bytes: an http-equiv tag here, a meta charset below.
            var latin = @"<html><head><meta http-equiv=""Content-Type"" content=""text/html; charset=iso-8859-1""></head><body>Café crème <a href=""gbk.html"">GBK</a></body></html>";
            var gbk = @"<html><head><meta charset=""gbk""></head><body>中文网页</body></html>";
            using (var site = new TestSite()
                .Add("/", "text/html", Encoding.GetEncoding("iso-8859-1").GetBytes(latin))
                .Add("/gbk.html", "text/html", Encoding.GetEncoding("gbk").GetBytes(gbk)))
            {
                var folder = TestSite.Run("--OutputFolder=" + TestSite.OutputRoot(), site.Url).Single();

                var index = File.ReadAllText(Path.Combine(folder, "index.html"), Encoding.UTF8);
                Assert.Contains("Café crème", index);
                // Pages are saved as UTF-8, and the declaration is rewritten to match in whichever
                // form the page used.
                Assert.Contains("charset=utf-8", index);
                var page = File.ReadAllText(Path.Combine(folder, "gbk.html"), Encoding.UTF8);
                Assert.Contains("中文网页", page);
                Assert.Contains(@"charset=""utf-8""", page);
            }
        }

        /// <summary>
        /// Points the program's temp index at a new folder for the given hosts.
        /// </summary>
        internal static void NewTask(params string[] urls)
        {
            // A new folder per call, so rows written by earlier tests are never read back.
            AppState.TempSaveDir = "test-cache/" + Guid.NewGuid().ToString("N");
            AppState.HostLookup.Clear();
            // Only these hosts count as the site's own; links to other hosts are left out unless
            // all links are asked for.
            AppState.HostLookup.UnionWith(urls.Select(u => new Uri(u).Authority));
            Directory.CreateDirectory(AppState.BaseDirWithSlash + AppState.TempSaveDir);
        }

        [Fact]
        public void CrawlStopsAtTheDepthLimit()
        {
            using (var site = Site())
            {
                NewTask(site.Url);
                // Depth 1 takes the start page and what it links to. The fragment drops from
                // sub/page.html#top, and sub/deep.html, two steps away, is not reached.
                AppState.MaxDepth = 1;
                CrawlHandler.Crawl(new List<string> { site.Url }, null);

                var urls = new PageObjectDa().GetList<D6>().Select(p => p.ObjectUrl.Substring(site.Url.Length)).OrderBy(p => p);
                Assert.Equal(new[] { "", "files/doc.pdf", "sub/page.html" }, urls);
                // The PDF is kept with type 2, not as a page.
                Assert.Equal(2, new PageObjectDa().GetList<D6>().Single(p => p.ObjectUrl.EndsWith(".pdf")).FileCustomType);
            }
        }

        [Fact]
        public void HyperLinksAreFilteredByDomainExclusionAndInclusion()
        {
            NewTask("http://site.test/");
            var page = ParseTests.SavePage("http://site.test/", @"<a href=""a/one.html"">1</a><a href=""b/two.html"">2</a>
<a href=""mailto:x@site.test"">m</a><a href=""http://other.test/three.html"">3</a>");
            Func<bool, List<string>> links = all => FromPageHtml.GetHyperLinkUrl(all, new PageHtmlParam { Doc = page.ReadHtmlSheet().AsHtmlDocument(), ResUri = new Uri(page.ObjectUrl) }, true, true)
                .Select(p => p.PageHyperLinkToUrl).ToList();
            try
            {
                // The mailto link and the link to another host are dropped here. With all asked
                // for, three of the four links remain.
                Assert.Equal(new[] { "http://site.test/a/one.html", "http://site.test/b/two.html" }, links(false));
                Assert.Equal(3, links(true).Count);
                // An exclusion entry removes the links that match it, and an include entry then
                // keeps only the links that match it.
                LaunchEntityParams.ExclusionList = new List<string> { "/a/" };
                Assert.Equal(new[] { "http://site.test/b/two.html" }, links(false));
                LaunchEntityParams.ExclusionList = new List<string>();
                LaunchEntityParams.IncludeList = new List<string> { "one" };
                Assert.Equal(new[] { "http://site.test/a/one.html" }, links(false));
            }
            finally
            {
                // Both lists are static, so they are emptied again even when an assert fails.
                LaunchEntityParams.ExclusionList = new List<string>();
                LaunchEntityParams.IncludeList = new List<string>();
            }
        }

        [Fact]
        public void RowsStoredFromManyTasksAtOnceAreAllKept()
        {
            var mapper = LiteDB.BsonMapper.Global;
            try
            {
                for (var round = 0; round < 10; round++)
                {
                    // As on a new start, the rows' type is first met by tasks that run at once.
                    LiteDB.BsonMapper.Global = new LiteDB.BsonMapper();
                    NewTask("http://h.test/");
                    var urls = Enumerable.Range(0, 20).Select(i => $"http://h.test/{i}/").ToList();

                    // Twenty tasks of fifty rows each run at once. All 1000 rows must be kept with
                    // distinct ids, even when several threads first meet the row type together.
                    urls.ForeachAsync(url => new UrlDa().InsertBulk(Enumerable.Range(0, 50).Select(j => new D11 { ObjectUrl = url + j }).ToList()));

                    var rows = new UrlDa().GetList<D11>();
                    Assert.Equal(1000, rows.Select(p => p.ObjectUrl).Distinct().Count());
                    Assert.Equal(1000, rows.Select(p => p.Id).Distinct().Count());
                }
            }
            finally
            {
                // Put back, because the global mapper serves every later test.
                LiteDB.BsonMapper.Global = mapper;
            }
        }

        [Fact]
        public void ScriptNamesClashByContentAndSameContentIsWrittenOnce()
        {
            NewTask("http://h.test/");
            // Names are cut to 32 characters, so the first two clash.
            var name32 = "http://h.test/" + new string('x', 32);
            // copy.js has the same content as the first script and must end up with the same file
            // name.
            var scripts = new Dictionary<string, string> { { name32 + "1.js", "a" }, { name32 + "2.js", "b" }, { "http://h.test/copy.js", "a" } };
            var path = AppState.TempSaveDir + "/3/";
            Directory.CreateDirectory(AppState.BaseDirWithSlash + path);
            foreach (var s in scripts)
            {
                var name = Guid.NewGuid().ToString("N");
                File.WriteAllText(AppState.BaseDirWithSlash + path + name, s.Value);
                new UrlDa().InsertBulk(new List<D10> { new D10 { ScriptUrl = s.Key } });
                // Each script is stored as the crawler leaves it: a row for its address and a row
                // for the temp file that holds its content.
                new TempFileDa().InsertBulk(new List<D33> { new D33 { Url = s.Key, TempPathName = path, TempFileName = name, TypeEnum = (int)TypeEnum.Scriipt } });
            }

            GeneratePathNameHandler.GenerateScriptPathName(null, new ErrorUrlResult { Scriipt = new List<Eum>() });

            // The first script takes the plain cut name. The second has the same cut name but
            // other content, so it gets 1, and copy.js reuses the first name.
            var names = new UrlDa().GetList<D11>().ToDictionary(p => p.ObjectUrl, p => p.FilePath + p.FileName);
            Assert.Equal("/" + new string('x', 32) + ".js", names[name32 + "1.js"]);
            Assert.Equal("/" + new string('x', 32) + "1.js", names[name32 + "2.js"]);
            Assert.Equal("/" + new string('x', 32) + ".js", names["http://h.test/copy.js"]);
        }
    }
}
