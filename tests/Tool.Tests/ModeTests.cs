using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Tool.Common;
using Xunit;

namespace Tool.Tests
{
    public class ModeTests
    {
        private static string Md5(byte[] bytes) => string.Concat(MD5.Create().ComputeHash(bytes).Select(b => b.ToString("x2")));

        [Fact]
        public void PictureModeKeepsPicturesInRangeNamedByContent()
        {
            var small = TestSite.Png(10, 10, Color.Red);
            var wide = TestSite.Png(1100, 2, Color.Blue);
            var linked = TestSite.Png(5, 5, Color.Green);
            using (var site = new TestSite()
                .Add("/", "text/html", @"<html><body><img src=""small.png""><img src=""wide.png""><a href=""linked.png"">file</a><a href=""page.html"">p</a></body></html>")
                .Add("/page.html", "text/html", @"<html><body><img src=""small.png""></body></html>")
                .Add("/small.png", "image/png", small).Add("/wide.png", "image/png", wide).Add("/linked.png", "image/png", linked))
            {
                // Second mode writes only pictures: pages are crawled for them but not saved, and
                // a picture reached through a link counts too.
                var folder = TestSite.Run("--OutputFolder=" + TestSite.OutputRoot(), "--Mode=Second", site.Url).Single();

                var files = Directory.GetFiles(folder, "*", SearchOption.AllDirectories).Select(Path.GetFileName).OrderBy(p => p);
                // wide.png falls outside the range by its size. small.png, found on two pages, is
                // written once under the MD5 of its bytes.
                Assert.Equal(new[] { Md5(small) + ".png", Md5(linked) + ".png" }.OrderBy(p => p), files);
            }
        }

        [Fact]
        public void IndexPageModeWritesTheFirstPageAsIndex()
        {
            using (var site = new TestSite()
                .Add("/start.html", "text/html", @"<html><body>Start <a href=""sub/other.html"">o</a></body></html>")
                .Add("/sub/other.html", "text/html", @"<html><body><a href=""../start.html"">back</a></body></html>"))
            {
                // The crawl starts at start.html. With IndexPage it is written as index.html, and
                // links back to it follow the new name.
                var folder = TestSite.Run("--OutputFolder=" + TestSite.OutputRoot(), "--Mode=Thrid", "--IndexPage=true", site.Url + "start.html").Single();

                Assert.Contains("Start", File.ReadAllText(Path.Combine(folder, "index.html")));
                Assert.False(File.Exists(Path.Combine(folder, "start.html")));
                Assert.Contains(@"href=""../index.html""", File.ReadAllText(Path.Combine(folder, "sub/other.html")));
            }
        }

        [Fact]
        public void PictureRangesIncludeTheirBounds()
        {
            int[] w = { 10, 20 }, h = { 5, 8 }, s = { 0, 3 };
            // Each range is a low and a high bound, and both bounds count as inside; the picture
            // gives width, height and size in that order.
            Assert.True(SiteUtils.IsImageInRange(w, h, s, new[] { 10, 8, 3 }));
            Assert.True(SiteUtils.IsImageInRange(w, h, s, new[] { 20, 5, 0 }));
            Assert.False(SiteUtils.IsImageInRange(w, h, s, new[] { 21, 5, 0 }));
            Assert.False(SiteUtils.IsImageInRange(w, h, s, new[] { 10, 4, 0 }));
            Assert.False(SiteUtils.IsImageInRange(w, h, s, new[] { 10, 5, 4 }));
            // A size range with only one bound takes no picture, not even one of size 0.
            Assert.False(SiteUtils.IsImageInRange(w, h, new[] { 0 }, new[] { 10, 5, 0 }));

            var text = Path.GetTempFileName();
            AppState.WidthRange = AppState.HeightRange = AppState.SizeRangeKb = new[] { 0, 100 };
            // The temp file is empty and no image, so it is out of range even with wide bounds.
            Assert.False(SiteUtils.IsImageInRange(text));
            File.WriteAllBytes(text, TestSite.Png(100, 100, Color.Red));
            Assert.True(SiteUtils.IsImageInRange(text));
        }
    }
}
