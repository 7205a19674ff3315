using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using JWT;
using JWT.Algorithms;
using MassTransit;
using MassTransit.NewIdProviders;
using RestSharp;
using Tool.Common;
using Tool.DataAccess;
using Tool.Handler;
using Tool.Models;
using Tool.Parse;
using Xunit;

namespace Tool.Tests
{
    public class LicenseTests
    {
        [Fact]
        public void AbsentOrForgedCodeLeavesTheProgramUnregistered()
        {
            var absent = LicenseState.GetRegModel(null);
            // This code names this device, with times a day either side of now, and must still not
            // register the program.
            var forged = LicenseState.GetRegModel(new JwtEncoder(new HMACSHA256Algorithm(), new JWT.Serializers.JsonNetSerializer(), new JwtBase64UrlEncoder())
                .Encode(new LicensePayload { A1 = UrlResourceHelper.DeviceIdentifier, A2 = DateTime.Now.AddDays(-1), A3 = DateTime.Now.AddDays(1) }, ""));

            Assert.False(absent.B);
            Assert.False(forged.B);
            Assert.Equal(UrlResourceHelper.DeviceIdentifier, forged.C);
        }

        /// <summary>
        /// Clears the checks that the parsers cache for the process.
        /// </summary>
        private static void ResetChecks()
        {
            foreach (var type in new[] { typeof(FromPageHtml), typeof(PageHtmlHandler), typeof(CssDocHandler), typeof(CreateWebsiteHandler.PageHandler) })
            {
                // IsR is a private static property, so it is reached by reflection; null lets each
                // parser check again on its next call.
                type.GetProperty("IsR", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            }
        }

        [Fact]
        public void ForgedSessionStopsTheCrawlSteps()
        {
            SiteCopyTests.NewTask("http://site.test/");
            // The session is set for this device with made-up keys, and the crawl steps must treat
            // it as forged.
            Gv.A7 = UrlResourceHelper.DeviceIdentifier;
            Gv.A10 = Ns.I;
            Gv.A8 = Enumerable.Range(0, 6).Select(i => "segment" + i).ToArray();
            Gv.A9 = Enumerable.Range(0, 5).Select(i => new KeyEntry { Id = Guid.NewGuid(), A = "e30.e30.sig", B = "salt" + i }).ToList();
            // Cleared after the session is set, so no result cached by an earlier test hides it.
            ResetChecks();
            try
            {
                var page = ParseTests.SavePage("http://site.test/", @"<a href=""one.html"">1</a><area href=""two.html""><a href=""gone.html"">3</a>
<div style=""background:url(bg.png)""></div>");
                var param = new PageHtmlParam { Doc = page.ReadHtmlSheet().AsHtmlDocument(), ResUri = new Uri(page.ObjectUrl) };
                // Links of the first selector are kept, the other selectors are skipped.
                Assert.Equal(new[] { "http://site.test/one.html", "http://site.test/gone.html" }, FromPageHtml.GetHyperLinkUrl(false, param, true, true).Select(p => p.PageHyperLinkToUrl));
                // Inline styles are not read.
                Assert.Empty(PageHtmlHandler.GetPageUrl(page).BgImgs);

                // The first sheet is read, its import is not followed.
                var data = new PageDataModel { Links = new List<D8> { new D8 { LinkUrl = "http://site.test/a.css" } } };
                CssDocHandler.Next = true;
                CssDocHandler.GetCssLinkByDocument(ref data, m => new RestResponse { Content = "@import 'b.css';", StatusCode = System.Net.HttpStatusCode.OK, ResponseStatus = ResponseStatus.Completed, RawBytes = new byte[1] }, null);
                // Only a.css is fetched, though its import still adds a second entry to Links.
                Assert.Equal(new[] { "http://site.test/a.css" }, data.LinkUrls.Select(p => p.ObjectUrl));
                Assert.Equal(2, data.Links.Count);

                // A page that was not copied is linked to the top of the page.
                AppState.StartUrl = TestSite.OutputRoot();
                AppState.SaveDir = "out";
                page.FilePath = "/";
                page.FileName = "index.html";
                // Off, so a page that was not copied is not opened online but linked as the
                // existing comment says.
                CopySettings.OpenMissingPagesOnline = false;
                // FilePath and FileName put the page at the root of SaveDir under StartUrl, where
                // index.html is read back below.
                CreateWebsiteHandler.PageHandler.Create(new PageDataModel(), page, null);
                Assert.Contains(@"href=""#""", File.ReadAllText(UrlResourceHelper.GetSaveDirPath() + "/index.html"));
            }
            finally
            {
                // These are static, so each is put back and the checks cleared again, even when an
                // assert fails, or later tests would inherit them.
                CopySettings.OpenMissingPagesOnline = true;
                Gv.A10 = 0;
                Gv.A8 = null;
                Gv.A9 = new List<KeyEntry>();
                ResetChecks();
            }
        }

        private class FutureTicks : ITickProvider
        {
            /// <summary>
            /// A day ahead, so ids made with it sort after any id made now.
            /// </summary>
            public long Ticks => DateTime.UtcNow.AddDays(1).Ticks;
        }

        [Fact]
        public void KeyStoreRefusesASaveWhenTheClockWentBack()
        {
            // Deleted before and after, so rows from earlier runs or from this test never reach
            // the asserts.
            File.Delete(AppState.BaseDirWithSlash + IndexNames.KeyDbFile);
            try
            {
                Assert.True(new KaMiDa().AddKaMi("first", "salt"));
                // Rows from here on look as if the clock ran a day fast when they were written.
                NewId.SetGenerator(new NewIdGenerator(new FutureTicks(), new BestPossibleWorkerIdProvider(), null, 0));
                Assert.True(new KaMiDa().AddKaMi("written tomorrow", "salt"));
                NewId.SetGenerator(new NewIdGenerator(new DateTimeTickProvider(), new BestPossibleWorkerIdProvider(), null, 0));

                // Back on the real clock the new id sorts before the stored one. The save is
                // refused, and the row written tomorrow stays current.
                Assert.False(new KaMiDa().AddKaMi("today", "salt"));
                Assert.Equal("written tomorrow", new KaMiDa().GetKaMi().K);
            }
            finally
            {
                NewId.SetGenerator(new NewIdGenerator(new DateTimeTickProvider(), new BestPossibleWorkerIdProvider(), null, 0));
                File.Delete(AppState.BaseDirWithSlash + IndexNames.KeyDbFile);
            }
        }

        [Fact]
        public void UrlEncodersRefuseInputWithoutTheirMarker()
        {
            var bytes = new byte[] { 1, 2, 3, 250 };
            var plain = new JwtBase64UrlEncoder().Encode(bytes);
            var encoders = new IBase64UrlEncoder[] { new SuffixEncoder(), new ParameterSuffixEncoder('#'), new ContainsMarkerEncoder(), new PrefixEncoder(),
                new WrapEncoder(), new AltSuffixEncoder(), new SecondSuffixEncoder(), new AltPrefixEncoder(), new AltWrapEncoder(), new ThirdSuffixEncoder() };
            foreach (var encoder in encoders)
            {
                // Each encoder must give back its own input and give null, never bytes, for plain
                // base64url that lacks its marker.
                Assert.Equal(bytes, encoder.Decode(encoder.Encode(bytes)));
                Assert.Null(encoder.Decode(plain));
            }
            // A wrapping encoder wants both of its markers.
            Assert.Null(new AltWrapEncoder().Decode(KeyMarkers.G4()[1] + plain));
        }
    }
}
