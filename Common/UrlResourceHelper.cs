/*
 * Turns resource URLs into local directory and file names, repairs malformed URLs, detects data
 * URIs and CSS charset declarations, derives a per-machine identifier and runs batched work with
 * progress messages. GetPathNameByUrl is the central path: it calls GetPath for the directory,
 * builds a file name from the path and query, then, depending on AppState flags and the resource
 * type, may swap the directory for a fixed per-type folder. DeviceIdentifier keeps its result in
 * CachedId for the rest of the process. Several members read AppState, so their results depend on
 * that state being set first.
 */
using DwrUtility;
using DwrUtility.Lists;
using RestSharp.Extensions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Text.RegularExpressions;
using EasyEncryption;
using DeviceId;
using DeviceId.Encoders;
using DeviceId.Formatters;
using SHA = EasyEncryption.SHA;

namespace Tool.Common
{
    internal static class UrlResourceHelper
    {
        /// <summary>
        /// Matches one backslash; GetPath uses it to turn the Windows separators produced by
        /// Path.GetDirectoryName back into URL slashes.
        /// </summary>
        private static readonly Regex Reg = new Regex(@"\\");

        /// <summary>
        /// 获取url中的锚点
        /// </summary>
        /// <param name="url">url地址</param>
        /// <returns></returns>
        internal static string GetUrlFragment(string url)
        {
            if (url.IsWhiteSpace())
            {
                return "";
            }
            var indexOf = url.IndexOf("#", StringComparison.OrdinalIgnoreCase);
            // The fragment keeps its '#' and runs from the first '#' to the end, so "a/b#c#d"
            // gives "#c#d"; no '#' gives "".
            return indexOf == -1 ? "" : url.Substring(indexOf, url.Length - indexOf);
        }

        /// <summary>
        /// A blank value means nothing has been computed yet, so the getter computes again.
        /// </summary>
        private static String CachedId { get; set; }

        /// <summary>
        /// 获取设备id等，当前设备唯一
        /// </summary>
        internal static String DeviceIdentifier
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(CachedId))
                {
                    return CachedId;
                }
                // The formatter hashes the processor id and motherboard serial with SHA-256 and
                // Base64Url-encodes the hash.
                var deviceId = new DeviceIdBuilder()
                    .AddProcessorId()
                    .AddMotherboardSerialNumber()
                    .UseFormatter(new HashDeviceIdFormatter(System.Security.Cryptography.SHA256.Create, new Base64UrlByteArrayEncoder()));

                var str = deviceId.ToString();
                // The formatted id is then hashed again with MD5 before it is used.
                str = MD5.ComputeMD5Hash(str);
                if (String.IsNullOrWhiteSpace(str))
                {
                    // Used only when the MD5 step gives a blank string.
                    str = KeyParts.A5();
                }

                // The hash is wrapped between the values of KeyParts.A3 and KeyParts.A4, and the
                // result is cached for later reads.
                CachedId = KeyParts.A3() + str + KeyParts.A4();
                return CachedId;
            }
        }

        internal static String GetSha(String s)
        {
            return SHA.ComputeSHA256Hash(s);
        }

        /// <summary>
        ///     使用迭代器方式进行批量处理，减少进度字符串的重复拼接
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list">要处理的集合</param>
        /// <param name="action">要进行的操作</param>
        /// <param name="message">进度</param>
        /// <param name="pageSize">每次数量</param>
        internal static void ForEachTask<T>(this List<T> list, Action<T> action, Action<string> message, int pageSize)
            where T : new()
        {
            // A null or empty list returns before any message is sent, so the journal text only
            // appears when there is work.
            if (list == null || list.Count == 0)
            {
                return;
            }

            message?.Invoke(SettingTexts.JournalText);

            list.ForBatch(pageSize, (items, start, end) =>
            {
                // Batch-level progress as "start-end/total", using the bounds ForBatch passes for
                // this slice of pageSize items.
                message?.Invoke($"{(start)}-{(end)}/{list.Count}");
                // Counts items within the batch, so per-item progress is start plus the count so
                // far, over the full list size.
                var number = 0;
                items.ToList().ForeachAsync(item =>
                {
                    action?.Invoke(item);
                    message?.Invoke($"{(start + number)}/{list.Count}");
                    number++;
                });
            });
        }

        /// <summary>
        /// (重要)将url地址拆解成文件路径和文件名，用于索引绝对路径和查询
        /// </summary>
        internal static void GetPathNameByUrl(string url, out string filePath, out string fileName,
            string defaultName, Tool.Models.TypeEnum typeEnum)
        {
            // These defaults are what the caller gets when the URL cannot be parsed into a Uri.
            filePath = "/";
            fileName = "404";

            var uri = url.ToUri();
            if (uri == null)
            {
                return;
            }

            var absolutePath = uri.AbsolutePath;
            filePath = GetPath(absolutePath);
            fileName = Path.GetFileNameWithoutExtension(absolutePath);
            //如果文件名有query参数，加载进来
            var queryList = string.Join("_", uri.ToQueryList());

            // The name without extension, a "-" only when both the name and the query part are
            // non-blank, then the query items joined by "_", all URL-decoded; name "b" with items
            // q1 and q2 gives "b-q1_q2".
            fileName = HttpUtility.UrlDecode(fileName +
                                             (!fileName.IsWhiteSpace() && !queryList.IsWhiteSpace()
                                                 ? "-"
                                                 : "") + queryList);

            // Length is checked after decoding. A longer name is cut to 32 characters; defaultName
            // is not truncated.
            if (fileName.Length > 32)
            {
                fileName = fileName.Substring(0, 32);
            }
            else if (fileName.IsWhiteSpace())
            {
                fileName = defaultName;
            }
            // While paused, pages always go to the root, whatever their URL path.
            if (AppState.IsPaused && typeEnum == Models.TypeEnum.Page)
            {
                filePath = "/";
                return;
            }
            if (AppState.IsRunning)
            {
                // Each listed type is redirected to a fixed folder name from SettingTexts; Page
                // and any unlisted type keep the directory taken from the URL.
                switch (typeEnum)
                {
                    case  Models.TypeEnum.Scriipt:
                        filePath = SettingTexts.BodyText;
                        break;
                    case Models.TypeEnum.Picture:
                        filePath = SettingTexts.QueryHintText;
                        break;
                    case  Models.TypeEnum.Link:
                        filePath = SettingTexts.VolumeText;
                        break;
                    case Models.TypeEnum.Flash:
                        filePath = SettingTexts.IndexRowText;
                        break;
                    case Models.TypeEnum.Font:
                        filePath = SettingTexts.PixelText;
                        break;
                    case Models.TypeEnum.Xml:
                        filePath = SettingTexts.KeyLabelText;
                        break;
                    case Models.TypeEnum.File:
                        filePath = SettingTexts.GreetingText;
                        break;
                }
            }
        }

        internal static string GetPath(string absolutePath)
        {
            string path;
            try
            {
                // On Windows "/a/b/c.js" gives "\a\b", which becomes "/a/b/"; "/x.js" yields "\"
                // and ends up "/"; a null result, as for "/", also gives "/".
                path = Path.GetDirectoryName(absolutePath);
                if (string.IsNullOrWhiteSpace(path))
                {
                    path = "/";
                }
                else
                {
                    path = HttpUtility.UrlDecode(Reg.Replace(path, "/"));
                    if (!path.EndsWith("/"))
                    {
                        path += "/";
                    }
                }
            }
            catch (Exception)
            {
                // Any exception, such as a path rejected by Path.GetDirectoryName, also falls back
                // to the root.
                path = "/";
            }
            return path;
        }

        internal static void WriteNotFoundFile(string content, Tool.Models.TypeEnum typeEnum)
        {
            switch (typeEnum)
            {
                case Models.TypeEnum.File:
                    break;
                case Tool.Models.TypeEnum.Link:
                    break;
                case Tool.Models.TypeEnum.Font:
                    break;
                case Models.TypeEnum.Page:
                    break;
                case Tool.Models.TypeEnum.Picture:
                    break;
                case Tool.Models.TypeEnum.Scriipt:
                    break;
                case Tool.Models.TypeEnum.Flash:
                    break;
                case Tool.Models.TypeEnum.Xml:
                    break;
            }
        }

        /// <summary>
        /// Rules are tried in order and the first that applies returns true with newUrl set; if
        /// none applies, newUrl is null and the result is false.
        /// </summary>
        internal static bool RepairUrl(string url, out string newUrl)
        {
            //以www.开头的添加//
            if (url.IsStartsWith("www."))
            {
                newUrl = "//" + url;
                return true;
            }
            //以http//开头改为http://
            if (url.IsStartsWith("http//"))
            {
                var regex = new Regex(@"^http//", RegexOptions.IgnoreCase);
                newUrl = regex.Replace(url, "http://");
                return true;
            }
            //以https//开头改为https://
            if (url.IsStartsWith("https//"))
            {
                var regex = new Regex(@"^https//", RegexOptions.IgnoreCase);
                newUrl = regex.Replace(url, "https://");
                return true;
            }
            //http:开头后边不是/添加两个/
            if (url.IsStartsWith("http:"))
            {
                var regex = new Regex(@"^http:(?=[^/])", RegexOptions.IgnoreCase);
                if (regex.IsMatch(url))
                {
                    newUrl = regex.Replace(url, "http://");
                    return true;
                }
            }
            //https:开头后边不是/添加两个/
            if (url.IsStartsWith("https:"))
            {
                var regex = new Regex(@"^https:(?=[^/])", RegexOptions.IgnoreCase);
                if (regex.IsMatch(url))
                {
                    newUrl = regex.Replace(url, "https://");
                    return true;
                }
            }
            //://替换为//
            if (url.IsStartsWith("://"))
            {
                // "://x.com" becomes "//x.com".
                newUrl = "//" + url.Substring(3);
                return true;
            }
            newUrl = null;
            return false;
        }

        /// <summary>
        /// 判断是否为base64编码
        /// </summary>
        /// <param name="content">内容</param>
        /// <returns></returns>
        internal static bool IsBase64Image(string content)
        {
            // The pattern is not anchored, so any content that holds a data:image/, data:text/ or
            // font data prefix anywhere matches; the payload is not checked to be base64.
            return RegBase64.IsMatch(content);
        }

        static readonly Regex RegBase64 = new Regex(
            @"data:image/.*|data:text/.*|data:application/font.*|data:application/x-font.*", RegexOptions.IgnoreCase);

        /// <summary>
        /// 获取编码
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        internal static System.Text.Encoding GetCssEncoding(string text)
        {
            if (text.IsWhiteSpace())
            {
                return null;
            }

            // Takes the first "@charset" up to the next ';' or line break, so a declaration at the
            // very end with neither does not match.
            var value = RegexEncoding.Match(text);
            if (!value.Success)
            {
                return null;
            }

            // Only gb2312 and gbk are recognised, and gb2312 is checked first; '@charset "GBK";'
            // gives GBK, while any other charset, such as utf-8, gives null.
            if (RegexGb2312.IsMatch(value.Value))
            {
                return System.Text.Encoding.GetEncoding("gb2312");
            }

            if (RegexGbk.IsMatch(value.Value))
            {
                return System.Text.Encoding.GetEncoding("gbk");
            }

            return null;
        }

        static readonly Regex RegexEncoding = new Regex(@"@charset.*?[;\r\n]", RegexOptions.IgnoreCase);
        static readonly Regex RegexGb2312 = new Regex(@"gb2312", RegexOptions.IgnoreCase);
        static readonly Regex RegexGbk = new Regex(@"gbk", RegexOptions.IgnoreCase);

        /// <summary>
        /// 获取存放备份文件的路径
        /// </summary>
        /// <returns></returns>
        internal static string GetSaveDirPath()
        {
            // With a non-blank StartUrl the result is StartUrl without its trailing slash, then
            // '\' and SaveDir; otherwise it is SaveDir alone, or "" when SaveDir is null.
            return !String.IsNullOrWhiteSpace(AppState.StartUrl) ? $"{AppState.StartUrl.TrimEndSlash()}\\{AppState.SaveDir}" : AppState.SaveDir ?? "";
        }
    }
}
