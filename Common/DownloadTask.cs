using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using DwrUtility.Lists;
using RestSharp;
using Tool.DataAccess;
using Tool.Models;

namespace Tool.Common
{
    /// <summary>
    /// The downloader: requests objects and keeps each body as a temp file with its D33 row.
    /// </summary>
    internal static class DownloadTask
    {
        /// <summary>
        /// Requests every item at once. A body is saved under the task's temp folder (as text when
        /// isContent, else as bytes), the item gets its temp path and name, and a D33 row is added;
        /// a failed request adds an Eum row. saved is called for each item with the outcome.
        /// </summary>
        internal static void ForEachTask<T>(this List<T> list, Func<T, IRestResponse> request, TypeEnum type,
            Action<ProgressMessage> report, Action<T, bool> saved, bool isContent) where T : IDbObject
        {
            var rows = new List<D33>();
            var errors = new List<Eum>();
            var path = $"{AppState.TempSaveDir}/{(int)type}/";
            StringUtil.CreateDirectory(AppState.BaseDirWithSlash + path);

            list.ForeachAsync(item =>
            {
                IRestResponse response = null;
                try
                {
                    response = request(item);
                }
                catch (Exception e)
                {
                    ErrorLog.Log(item.ObjectUrl, e);
                }

                if (response == null || !response.IsSuccessful || response.RawBytes == null)
                {
                    lock (errors)
                    {
                        errors.Add(new Eum { Url = item.ObjectUrl, TypeEnum = (int)type, StatusCode = item.StatusCode, CreateDate = DateTime.Now });
                    }
                    report.Msg($"{item.ToStatusCodeString()}{response?.ErrorMessage} {item.ObjectUrl}");
                    saved?.Invoke(item, false);
                    return;
                }

                var name = Guid.NewGuid().ToString("N");
                if (isContent)
                {
                    File.WriteAllText(AppState.BaseDirWithSlash + path + name, response.Content ?? "", Encoding.UTF8);
                }
                else
                {
                    File.WriteAllBytes(AppState.BaseDirWithSlash + path + name, response.RawBytes);
                }
                item.TempFilePath = path;
                item.TempFileName = name;
                lock (rows)
                {
                    rows.Add(new D33 { Url = item.ObjectUrl, TempPathName = path, TempFileName = name, TypeEnum = (int)type, CreateDate = DateTime.Now });
                }
                saved?.Invoke(item, true);
            });

            var da = new TempFileDa();
            da.InsertBulk(rows);
            da.InsertBulk(errors);
        }
    }
}
