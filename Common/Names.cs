using System.Collections.Generic;
using Tool.Models;

namespace Tool.Common
{
    /// <summary>
    /// Run settings: output kind, options and the default names of each kind of object.
    /// </summary>
    internal static class CopySettings
    {
        /// <summary>What the run copies.</summary>
        internal static CopyMode Mode { get; set; } = CopyMode.All;
        /// <summary>Picture mode keeps background pictures too.</summary>
        internal static bool KeepBackgroundPictures { get; set; }
        /// <summary>The first page is written under the index page name.</summary>
        internal static bool IndexPage { get; set; }
        /// <summary>Content that is neither HTML nor a file is kept as a file too.</summary>
        internal static bool KeepOtherAsFile { get; set; }
        /// <summary>Objects with the same content are written once.</summary>
        internal static bool WriteSameContentOnce { get; set; } = true;
        /// <summary>A link to a page that was not copied opens the page online.</summary>
        internal static bool OpenMissingPagesOnline { get; set; } = true;
        internal static int[] G14 { get => AppState.WidthRange; set => AppState.WidthRange = value; }
        internal static int[] G15 { get => AppState.HeightRange; set => AppState.HeightRange = value; }
        internal static int[] G16 { get => AppState.SizeRangeKb; set => AppState.SizeRangeKb = value; }
        internal const string HtmlExtension = ".html";
        internal const string DefaultPageName = "index";
        internal const string DefaultScriptName = "script";
        internal const string DefaultStyleName = "style";
        internal const string DefaultPictureName = "picture";
        internal const string DefaultBgImgName = "bgimg";
        internal const string DefaultFontName = "font";
        internal const string DefaultFlashName = "flash";
        internal const string DefaultFileName = "file";
    }

    /// <summary>
    /// Field and file names of the index databases, and the pre-link selector.
    /// </summary>
    internal static class IndexNames
    {
        internal const string TypeEnumField = "TypeEnum";
        internal const string ObjectUrlField = "ObjectUrl";
        internal const string UrlDbFile = "Du.db";
        internal const string KeyDbFile = "Ka.db";
        internal const string StDbFile = "/St.db";
        internal static string PreLinkSelector => "link[" + HtmlNames.PreLinks + "]";
        internal const string WritingText = "Writing ";
    }

    internal static class TempIndexNames
    {
        internal const string DbFile = "/Dm.db";
    }

    internal static class PageIndexNames
    {
        internal const string DbFile = "/Dt.db";
        internal const string CacheFolderPrefix = "tmp_";
    }

    /// <summary>
    /// Extensions and progress texts of the naming step.
    /// </summary>
    internal static class NamingTexts
    {
        internal const string CssExtension = ".css";
        internal const string JsExtension = ".js";
        internal const string PictureExtension = ".jpg";
        internal const string FlashExtension = ".swf";
        internal const string HashedFiles = " files";
        internal const string Checking = "Checking ";
        internal const string Names = " names";
        internal const string Renaming = "Renaming ";
        internal const string Naming = "Naming ";
        internal const string NamedFiles = " files";
    }

    internal static class PathTexts
    {
        internal const string ReadingPages = "Reading pages";
        internal const string Pages = "Pages";
        internal const string Hashing = "Hashing ";
        internal const string Generating = "Generating ";
        internal const string Paths = " paths";
        internal const string PagePathsDone = "Page paths done";
        internal const string StyleSheetPathsDone = "Style sheet paths done";
        internal const string ScriptPathsDone = "Script paths done";
        internal const string PicturePathsDone = "Picture paths done";
        internal const string BgImgPathsDone = "Background picture paths done";
        internal const string FontPathsDone = "Font paths done";
        internal const string FlashPathsDone = "Flash paths done";
        internal const string FilePathsDone = "File paths done";
    }

    internal static class StyleSheetTexts
    {
        internal const string Done = "Style sheets done";
        internal const string StyleSheet = "Style sheet ";
        internal const string Saved = "Saved style sheet ";
        internal const string Reading = "Reading style sheets ";
    }

    /// <summary>
    /// The free mode's picture ranges (width and height in pixels, size in KB).
    /// </summary>
    internal static class Wa
    {
        internal const string Ql = "0", Aw = "1024", Jc = "300";
    }

    internal static class Sg
    {
        internal const string Id = "Licence check failed: style sheets are not followed";
    }

    internal static class CommonString
    {
        internal const string LicenseCheckFailed = "Licence check failed: links are not followed";
        internal const string LicensePageCheckFailed = "Licence check failed: page styles are not read";
    }

    /// <summary>
    /// Link targets for a page that was not copied: opened online, a dead link, or (licence
    /// check failed) the top of the page.
    /// </summary>
    internal static class LinkTargets
    {
        internal static string OpenOnline() => "javascript:window.open";
        internal static string DeadLink() => "javascript:;";
        internal static string PageTop() => "#";
    }

    internal static class ConfigKeys
    {
        internal const string SingleBatchType = "single";
        internal const string HostBatchType = "host";
        internal const string UrlBatchType = "url";
        internal const string IndexFileName = "index.html";
        internal const string SitePrefix = "site";
        internal const string CopyPrefix = "copy";
        internal const string WebPrefix = "web";
        internal const string AppSettings = "appSettings";
        internal const string HtmlContentType = "text/html";
        internal const string CssContentType = "text/css";
    }

    internal static class PathParts
    {
        internal const string Backslash = "\\";
    }

    /// <summary>
    /// Tag and attribute names, and the patterns of tags written inside comments.
    /// </summary>
    internal static class HtmlNames
    {
        internal const string TagBase = "base", TagLink = "link", TagEmbed = "embed";
        internal const string Href = "href", Src = "src", Style = "style", Body = "body", PreLinks = "rel";
        internal const string ScriptInfoPattern = @"<script[^>]*>", LinkInfoPattern = @"<link[^>]*>";
    }

    /// <summary>
    /// Positions in the key segments and key list. I is also the activated mode.
    /// </summary>
    internal static class Ns
    {
        internal const int E = 0, I = 4, O = 1, P = 0, Q = 2, R = 3, T = 2, U = 1, W = 5;
    }

    internal static class KeyIndex
    {
        internal const int Alpha = Ns.I, Bravo = 1, Charlie = 2, Delta = 3, Echo = 0, Foxtrot = 7, Golf = 3;
    }

    /// <summary>
    /// The prefix and suffix of the machine id, and the id used when none can be made.
    /// </summary>
    internal static class KeyParts
    {
        internal static string A3() => "";
        internal static string A4() => "";
        internal static string A5() => "00000000000000000000000000000000";
    }

    /// <summary>
    /// The marker characters of the URL encoders.
    /// </summary>
    internal static class KeyMarkers
    {
        internal static string G1() => "~!";
        internal static string G2() => "*";
        internal static string G3() => "()";
        internal static string G4() => "[]";
        internal static string G5() => "{}";
    }

    internal static class KeyConstants
    {
        internal const string Lu = "A";
        internal const string Xu = "Envelope";
    }

    /// <summary>
    /// The machine id in eight parts, and the client token (none: there is no sign-in service).
    /// </summary>
    internal static class DeviceKeySource
    {
        internal static string[] A5()
        {
            var id = UrlResourceHelper.DeviceIdentifier.PadRight(32, '0');
            var parts = new string[8];
            for (int i = 0; i < 8; i++)
            {
                parts[i] = id.Substring(i * 4, 4);
            }
            return parts;
        }

        internal static string A3() => null;
    }

    /// <summary>
    /// Delimiters of list settings: between items, and between lines.
    /// </summary>
    internal static class DelimiterSource
    {
        internal static char[] ListItems() => new[] { ',', ';' };
        internal static char[] Lines() => new[] { '\r', '\n' };
    }
}
