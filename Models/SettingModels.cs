using System.Collections.Generic;
using System.Text;

namespace Tool.Models
{
    /// <summary>
    /// How requests are made and in which encoding pages are written.
    /// </summary>
    internal class RequestOptions
    {
        public string UserAgent { get; set; } = "Mozilla/5.0 (compatible; Tool)";
        public int Timeout { get; set; } = 30000;
        public string FileEncodingName { get; set; } = "utf-8";
        /// <summary>
        /// The name is resolved again on every read, so a changed FileEncodingName takes effect at
        /// once. An unknown name makes Encoding.GetEncoding throw ArgumentException here.
        /// </summary>
        public Encoding FileEncoding => Encoding.GetEncoding(FileEncodingName);
    }

    internal class ReadWriteOptions
    {
    }

    internal class QueueItem
    {
    }

    internal class KeyValue
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }

    /// <summary>
    /// The start addresses copied together.
    /// </summary>
    internal class UrlBatch
    {
        public List<string> Urls { get; set; }
    }

    /// <summary>
    /// The selectors that find references in a page, and the filters applied to them.
    /// </summary>
    internal class LaunchEntityParams
    {
        /// <summary>
        /// All of these lists are static and settable. Every parse in the process shares them, so
        /// editing or replacing one affects every later run.
        /// </summary>
        internal static List<SelectorItem> QueryList { get; set; } = new List<SelectorItem>
        {
            new SelectorItem { Selector = "a", Attribute = "href" },
            new SelectorItem { Selector = "area", Attribute = "href" },
            new SelectorItem { Selector = "frame", Attribute = "src" },
            new SelectorItem { Selector = "iframe", Attribute = "src" }
        };
        internal static List<SelectorItem> ScriptList { get; set; } = new List<SelectorItem>
        {
            new SelectorItem { Selector = "script", Attribute = "src" }
        };
        internal static List<SelectorItem> PictureList { get; set; } = new List<SelectorItem>
        {
            new SelectorItem { Selector = "img", Attribute = "src" },
            new SelectorItem { Selector = "input[type=image]", Attribute = "src" }
        };
        /// <summary>
        /// A srcset value lists several addresses, each followed by a width or density descriptor,
        /// so it cannot be used whole as a single address.
        /// </summary>
        internal static List<SelectorItem> PictureSrcSetList { get; set; } = new List<SelectorItem>
        {
            new SelectorItem { Selector = "img", Attribute = "srcset" },
            new SelectorItem { Selector = "source", Attribute = "srcset" }
        };
        internal static List<string> RestrictedList { get; set; } = new List<string> { "#", "javascript:", "mailto:", "tel:", "data:" };
        /// <summary>
        /// Starts empty. It is filled only if code sets it.
        /// </summary>
        internal static List<string> PictureRestrictedList { get; set; } = new List<string>();
        internal static List<string> ExclusionList { get; set; } = new List<string>();
        internal static List<string> IncludeList { get; set; } = new List<string>();
        /// <summary>
        /// These are HTML rel values for resource hints, such as dns-prefetch and preload.
        /// </summary>
        internal static List<string> PreLinksList { get; set; } = new List<string> { "dns-prefetch", "preconnect", "prefetch", "preload" };
    }
}
