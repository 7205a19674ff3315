using System.Collections.Generic;
using System.IO;
using System.Linq;
using Tool.Common;
using Tool.Start;
using Xunit;

namespace Tool.Tests
{
    public class BatchTests
    {
        [Fact]
        public void SeveralSitesInOneRunAreCopiedIntoTheirOwnFolders()
        {
            using (var first = new TestSite().Add("/", "text/html", "<html><body>First</body></html>"))
            using (var second = new TestSite().Add("/", "text/html", "<html><body>Second</body></html>"))
            {
                // The second address is typed without its colon, so it gets a folder only if the
                // program mends it; the run returns one folder per address, in the order given.
                var folders = TestSite.Run("--OutputFolder=" + TestSite.OutputRoot(), "--BatchType=url", first.Url, second.Url.Replace("http://", "http//"));

                Assert.Equal(2, folders.Distinct().Count());
                Assert.Contains("First", File.ReadAllText(Path.Combine(folders[0], "index.html")));
                Assert.Contains("Second", File.ReadAllText(Path.Combine(folders[1], "index.html")));
            }
        }

        [Fact]
        public void TypedAddressesAreMendedOrSkipped()
        {
            // A bare host gets http, and a scheme that lost its colon or slashes is restored; any
            // other scheme, or text that is no address, gives null.
            Assert.Equal("http://www.x.test/", Program.RepairUrl("www.x.test"));
            Assert.Equal("http://x.test/a", Program.RepairUrl("http//x.test/a"));
            Assert.Equal("https://x.test/", Program.RepairUrl("https//x.test"));
            Assert.Equal("http://x.test/", Program.RepairUrl("http:x.test"));
            Assert.Null(Program.RepairUrl("ftp://x.test/"));
            Assert.Null(Program.RepairUrl("not an address"));
        }

        [Fact]
        public void BatchKindsGroupTheAddresses()
        {
            var urls = new List<string> { "http://a.test/1", "http://b.test/", "http://a.test/2" };

            // The three addresses span two hosts. Grouping puts a.test first with both of its
            // addresses, and per-URL gives each address its own batch.
            Assert.Equal(new[] { 3 }, SiteUtils.GetUrlBatches(urls, BatchTypes.SingleBatch).Select(b => b.Urls.Count));
            Assert.Equal(new[] { 2, 1 }, SiteUtils.GetUrlBatches(urls, BatchTypes.GroupedBatch).Select(b => b.Urls.Count));
            Assert.Equal(new[] { 1, 1, 1 }, SiteUtils.GetUrlBatches(urls, BatchTypes.PerUrlBatch).Select(b => b.Urls.Count));
        }

        [Fact]
        public void FoldersAreNumberedAndNeverReused()
        {
            // Every address gets a name, even one on a host already named. Repeats take _1, _2 in
            // order of appearance, and a port does not make a new name.
            var names = SiteUtils.GetDistinctDomainNames(new List<string> { "http://a.test/", "http://a.test/x", "http://b.test/", "http://a.test:81/" });
            Assert.Equal(new[] { "a.test", "a.test_1", "b.test", "a.test_2" }, names.Select(p => p.Value));

            AppState.StartUrl = TestSite.OutputRoot();
            // With site_1 on disk the free name is site_2, so a folder is never written into
            // twice.
            Directory.CreateDirectory(Path.Combine(AppState.StartUrl, "site_1"));
            Assert.Equal("site_2", CacheNaming.FindFreeDirectoryName("site"));
        }
    }
}
