// Stand-in for the ZalmenexRestSharp helpers, which no registry serves: the file type and declared
// encoding of a RestSharp response, and reading and rewriting the charset of an HTML page.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using RestSharp;

namespace ZalmenexRestSharp
{
    public enum FileTypeEnum
    {
        Other,
        Font
    }

    public static class RestResponseExtensions
    {
        static readonly string[] FontExtensions = { ".woff", ".woff2", ".ttf", ".otf", ".eot" };

        /// <summary>The kind of file a response holds, by its content type or its address.</summary>
        public static FileTypeEnum GetFileType(this IRestResponse response)
        {
            var type = response.ContentType ?? "";
            var path = response.ResponseUri?.AbsolutePath ?? "";
            return type.IndexOf("font", StringComparison.OrdinalIgnoreCase) >= 0 || FontExtensions.Contains(Path.GetExtension(path).ToLowerInvariant())
                ? FileTypeEnum.Font : FileTypeEnum.Other;
        }
    }
}

namespace ZalmenexRestSharp.HtmlSheet
{
    public class HtmlSheetEncodingModel
    {
        /// <summary>The charset the response declares, or null.</summary>
        public string ByteEncoding { get; set; }
    }

    public static class HtmlSheetExtensions
    {
        static readonly Regex HeaderCharset = new Regex(@"charset\s*=\s*[""']?([\w\-]+)", RegexOptions.IgnoreCase);
        static readonly Regex CssCharset = new Regex(@"^\s*@charset\s+[""']([\w\-]+)[""']", RegexOptions.IgnoreCase);
        static readonly Regex MetaCharset = new Regex(@"<meta\b[^>]*?charset\s*=\s*[""']?([\w\-]+)[^>]*>", RegexOptions.IgnoreCase);
        static readonly Regex HeadTag = new Regex(@"<head\b[^>]*>", RegexOptions.IgnoreCase);

        /// <summary>The charset of the Content-Type header, else of the body's @charset or meta tag.</summary>
        public static HtmlSheetEncodingModel GetResponseEncoding(this IRestResponse response)
        {
            var header = HeaderCharset.Match(response.ContentType ?? "");
            if (header.Success)
            {
                return new HtmlSheetEncodingModel { ByteEncoding = header.Groups[1].Value };
            }
            var content = response.Content ?? "";
            var css = CssCharset.Match(content);
            return new HtmlSheetEncodingModel { ByteEncoding = css.Success ? css.Groups[1].Value : content.GetEncodingByHtml() };
        }

        /// <summary>The charset an HTML page declares in a meta tag, or null.</summary>
        public static string GetEncodingByHtml(this string html)
        {
            var match = MetaCharset.Match(html ?? "");
            return match.Success ? match.Groups[1].Value : null;
        }

        /// <summary>Makes the page declare the given charset: in its meta tag, or in a new one at the top of head.</summary>
        public static string ReplateHtmlCharsetEncoding(this string html, string encodingName)
        {
            if (string.IsNullOrEmpty(html))
            {
                return html;
            }
            var meta = MetaCharset.Match(html);
            if (meta.Success)
            {
                var group = meta.Groups[1];
                return html.Substring(0, group.Index) + encodingName + html.Substring(group.Index + group.Length);
            }
            var tag = "<meta charset=\"" + encodingName + "\">";
            var head = HeadTag.Match(html);
            return head.Success ? html.Insert(head.Index + head.Length, tag) : tag + html;
        }
    }
}
