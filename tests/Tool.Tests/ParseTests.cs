using System;
using System.IO;
using System.Linq;
using Tool.Common;
using Tool.Models;
using Tool.Parse;
using Xunit;

namespace Tool.Tests
{
    public class ParseTests
    {
        /// <summary>
        /// Saves a page as the crawler keeps it: a temp file under the program's folder.
        /// </summary>
        internal static D6 SavePage(string url, string html)
        {
            // The path is relative to the program's folder and ends in a slash, as the crawler
            // keeps it.
            var path = "test-pages/";
            Directory.CreateDirectory(AppState.BaseDirWithSlash + path);
            var name = Guid.NewGuid().ToString("N");
            File.WriteAllText(AppState.BaseDirWithSlash + path + name, html);
            return new D6 { ObjectUrl = url, ResUrl = url, PageGuid = Guid.NewGuid(), FileCustomType = 1, TempFilePath = path, TempFileName = name };
        }

        [Fact]
        public void GetPageUrlResolvesEveryReferenceAgainstTheBase()
        {
            // The base href makes every reference resolve under /b/, not /a/. A link and a script
            // inside comments must still be found.
            var page = SavePage("http://site.test/a/page.html", @"<html><head><base href=""/b/"">
<link rel=""stylesheet"" href=""s.css""><!-- <link rel=""stylesheet"" href=""old.css""> -->
<script src=""app.js""></script><!-- <script src=""old.js""></script> -->
<style>.h{background:url(head.png)} @font-face{font-family:F;src:url(f.woff)}</style></head>
<body><img src=""p.png"" srcset=""p1.png 1x, p2.png 2x""><embed src=""m.swf"">
<div style=""background:url('bg.png')"">x</div></body></html>");

            var data = PageHtmlHandler.GetPageUrl(page);

            Assert.Equal(new[] { "http://site.test/b/s.css", "http://site.test/b/old.css" }, data.Links.Select(p => p.LinkUrl));
            // Types follow the order found: 1 for the live sheet, 2 for the one inside a comment.
            Assert.Equal(new[] { 1, 2 }, data.Links.Select(p => p.LinkType));
            Assert.Equal(new[] { "http://site.test/b/app.js", "http://site.test/b/old.js" }, data.Scripts.Select(p => p.ScriptUrl));
            // Each srcset candidate follows the src.
            Assert.Equal(new[] { "http://site.test/b/p.png", "http://site.test/b/p1.png", "http://site.test/b/p2.png" }, data.Pictures.Select(p => p.PictureUrl));
            Assert.Equal("http://site.test/b/m.swf", data.Flashes.Single().FlashUrl);
            // Sorted, so the order between the inline style and the style block is not checked.
            Assert.Equal(new[] { "http://site.test/b/bg.png", "http://site.test/b/head.png" }, data.BgImgs.Select(p => p.BgImgUrl).OrderBy(p => p));
            Assert.Equal("http://site.test/b/f.woff", data.Fonts.Single().FontUrl);
        }
    }
}
