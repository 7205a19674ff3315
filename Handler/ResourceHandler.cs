using System;
using System.Collections.Generic;
using System.Linq;
using DwrUtility;
using DwrUtility.Lists;
using Tool.Common;
using Tool.DataAccess;
using Tool.Models;
using Tool.Service;

namespace Tool.Handler
{
    /// <summary>
    /// The resource download between ExtractLinkHandler and GeneratePathNameHandler: every distinct address that the pages and
    /// sheets use goes through the downloader with its kind.
    /// </summary>
    internal class ResourceHandler
    {
        static readonly UrlDa DaUrl = new UrlDa();

        /// <summary>
        /// The kinds are started in this fixed order: scripts, pictures, background pictures,
        /// fonts, Flash objects, then files.
        /// </summary>
        internal static void Download(Action<ProgressMessage> report)
        {
            Download<D11>(DaUrl.GetList<D10>().Select(p => p.ScriptUrl), TypeEnum.Scriipt, report);
            Download<D17>(DaUrl.GetList<D16>().Select(p => p.PictureUrl), TypeEnum.Picture, report);
            Download<D13>(DaUrl.GetList<D12>().Select(p => p.BgImgUrl), TypeEnum.BgImg, report);
            Download<D19>(DaUrl.GetList<D18>().Select(p => p.FontUrl), TypeEnum.Font, report);
            Download<D15>(DaUrl.GetList<D14>().Select(p => p.FlashUrl), TypeEnum.Flash, report);
            // Files are read from the D20 rows and written back as D20 rows, so one type is both
            // the source and the target here.
            Download<D20>(DaUrl.GetList<D20>().Select(p => p.ObjectUrl), TypeEnum.File, report);
        }

        /// <summary>
        /// T needs a public parameterless constructor because every downloaded object is built with
        /// new T().
        /// </summary>
        private static void Download<T>(IEnumerable<string> urls, TypeEnum type, Action<ProgressMessage> report) where T : DbObject, new()
        {
            // Blank addresses are dropped. Addresses that differ only in case are downloaded once,
            // under the spelling met first.
            var items = urls.Where(url => !url.IsWhiteSpace()).Distinct(StringComparer.OrdinalIgnoreCase)
                .Select(url => new T { ObjectUrl = url, CreateDate = DateTime.Now }).ToList();
            var typeName = type.ToTypeName();
            // Batches hold 100 addresses, so 250 addresses give three batches and the last one
            // holds 50.
            items.ForBatch(100, (batch, start, end) =>
            {
                report.Msg($"{typeName}: {start}-{end}/{items.Count}");
                batch.ToList().ForEachTask(HttpService.GetRequest, type, report,
                    (item, saved) => report.Msg($"{item.ToStatusCodeString()}{typeName}: {item.ObjectUrl}"), type.IsContent());
            });
        }
    }
}
