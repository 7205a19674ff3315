using System;
using System.Collections.Generic;
using ExCSS;
using HtmlAgilityPack;
using LiteDB;

namespace Tool.Models
{
    /// <summary>
    /// Everything found in pages and sheets: Links..Flashes the references as read, Pages..FileUrls the distinct
    /// objects with their output paths.
    /// </summary>
    internal class PageDataModel
    {
        public List<D8> Links { get; set; } = new List<D8>();
        public List<D10> Scripts { get; set; } = new List<D10>();
        public List<D12> BgImgs { get; set; } = new List<D12>();
        public List<D16> Pictures { get; set; } = new List<D16>();
        public List<D18> Fonts { get; set; } = new List<D18>();
        public List<D14> Flashes { get; set; } = new List<D14>();
        public List<D6> Pages { get; set; } = new List<D6>();
        public List<D9> LinkUrls { get; set; } = new List<D9>();
        public List<D11> ScriptUrls { get; set; } = new List<D11>();
        public List<D17> PictureUrls { get; set; } = new List<D17>();
        public List<D13> BgImgUrls { get; set; } = new List<D13>();
        public List<D19> FontUrls { get; set; } = new List<D19>();
        public List<D15> FlashUrls { get; set; } = new List<D15>();
        public List<D20> FileUrls { get; set; } = new List<D20>();
    }

    /// <summary>
    /// A parsed page and the addresses its links resolve against.
    /// </summary>
    internal class PageHtmlParam
    {
        public HtmlDocument Doc { get; set; }
        public Guid Guid { get; set; }
        public string Url { get; set; }
        public Uri ResUri { get; set; }
        public Uri BaseUrl { get; set; }
    }

    /// <summary>
    /// A parsed style sheet and the address its links resolve against.
    /// </summary>
    internal class CssDocParam
    {
        public StyleSheet Doc { get; set; }
        public Guid Guid { get; set; }
        public string Url { get; set; }
        public Uri Uri { get; set; }
    }

    /// <summary>
    /// A crawled object: FileCustomType 1 an HTML page, 2 a file, 3 other content.
    /// </summary>
    internal class D6 : DbObject
    {
        public Guid PageGuid { get; set; }
        public string ResUrl { get; set; }
        public int FileCustomType { get; set; }
        public string ContentType { get; set; }
        [BsonIgnore]
        public Guid Guid => PageGuid;
    }

    internal class D7
    {
        public Guid PageHyperLinkGuid { get; set; }
        public Guid PageGuid { get; set; }
        public string PageUrl { get; set; }
        public string PageHyperLink { get; set; }
        public string PageHyperLinkToUrl { get; set; }
        public DateTime CreateDate { get; set; }
        public HtmlAttribute HtmlAttribute { get; set; }
        public bool IsReplace { get; set; }
    }

    /// <summary>
    /// A reference read from a page (or a sheet): the page it stands in and when it was read.
    /// </summary>
    internal abstract class PageReference : IDb
    {
        public int Id { get; set; }
        public Guid PageGuid { get; set; }
        public string PageUrl { get; set; }
        public DateTime CreateDate { get; set; }
    }

    /// <summary>
    /// A style sheet reference: LinkType 1 a link element, 2 a link inside a comment.
    /// </summary>
    internal class D8 : PageReference
    {
        public Guid LinkGuid { get; set; }
        public string LinkHref { get; set; }
        public string LinkUrl { get; set; }
        public HtmlAttribute HtmlAttribute { get; set; }
        public HtmlNode HtmlNode { get; set; }
        public int LinkType { get; set; }
        public bool IsPreFile { get; set; }
    }

    internal class D9 : DbObject
    {
        public Guid LinkUrlGuid { get; set; }
        [BsonIgnore]
        public Guid Guid => LinkUrlGuid;
    }

    /// <summary>
    /// A script reference: ScriptType 1 a script element, 2 a script inside a comment.
    /// </summary>
    internal class D10 : PageReference
    {
        public Guid ScriptGuid { get; set; }
        public string ScriptHref { get; set; }
        public string ScriptUrl { get; set; }
        public HtmlAttribute HtmlAttribute { get; set; }
        public HtmlNode HtmlNode { get; set; }
        public int ScriptType { get; set; }
        public bool IsReplace { get; set; }
    }

    internal class D11 : DbObject
    {
        public Guid ScriptUrlGuid { get; set; }
    }

    internal class D12 : PageReference
    {
        public Guid BgImgGuid { get; set; }
        public string BgImgHref { get; set; }
        public string BgImgUrl { get; set; }
    }

    internal class D13 : DbObject
    {
        public Guid BgImgUrlGuid { get; set; }
    }

    internal class D14 : PageReference
    {
        public Guid FlashGuid { get; set; }
        public string FlashHref { get; set; }
        public string FlashUrl { get; set; }
        public HtmlAttribute HtmlAttribute { get; set; }
    }

    internal class D15 : DbObject
    {
        public Guid FlashUrlGuid { get; set; }
    }

    internal class D16 : PageReference
    {
        public Guid PictureGuid { get; set; }
        public string PictureHref { get; set; }
        public string PictureUrl { get; set; }
        public bool IsSrcSet { get; set; }
        public HtmlAttribute HtmlAttribute { get; set; }
        public bool IsReplace { get; set; }
    }

    internal class D17 : DbObject
    {
        public Guid PictureUrlGuid { get; set; }
    }

    internal class D18 : PageReference
    {
        public Guid FontGuid { get; set; }
        public string FontHref { get; set; }
        public string FontUrl { get; set; }
    }

    internal class D19 : DbObject
    {
        public Guid FontUrlGuid { get; set; }
    }

    internal class D20 : DbObject
    {
        public Guid FileUrlGuid { get; set; }
        public string ContentType { get; set; }
    }

    /// <summary>
    /// Marks a page whose references are stored.
    /// </summary>
    internal class D21 : IDb
    {
        public int Id { get; set; }
        public Guid PageGuid { get; set; }
    }

    /// <summary>
    /// A progress message.
    /// </summary>
    internal class ProgressMessage
    {
        public string Message { get; set; }
    }

    /// <summary>
    /// The temp copy of a downloaded address; its kind is stored as an int in the field IndexNames.TypeEnumField.
    /// </summary>
    internal class D33 : IDb
    {
        public int Id { get; set; }
        public string Url { get; set; }
        public string TempPathName { get; set; }
        public string TempFileName { get; set; }
        public int TypeEnum { get; set; }
        public DateTime CreateDate { get; set; }
    }

    /// <summary>
    /// An address whose request failed.
    /// </summary>
    internal class Eum : IDb
    {
        public int Id { get; set; }
        public string Url { get; set; }
        public int TypeEnum { get; set; }
        public int StatusCode { get; set; }
        public DateTime CreateDate { get; set; }
    }

    /// <summary>
    /// The failed addresses by kind.
    /// </summary>
    internal class ErrorUrlResult
    {
        public List<Eum> Page { get; set; }
        public List<Eum> Link { get; set; }
        public List<Eum> Scriipt { get; set; }
        public List<Eum> Picture { get; set; }
        public List<Eum> BgImg { get; set; }
        public List<Eum> Font { get; set; }
        public List<Eum> Flash { get; set; }
        public List<Eum> File { get; set; }
    }

    /// <summary>
    /// A selector, the attribute that holds the address, and an optional regex that extracts it.
    /// </summary>
    internal class SelectorItem
    {
        public string Selector { get; set; }
        public string Attribute { get; set; }
        public string Regex { get; set; }
    }
}
