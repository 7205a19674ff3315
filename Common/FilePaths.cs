/*
 * Builds the index file path from AppState.StartUrl with its trailing slash trimmed, a backslash,
 * and ConfigKeys.IndexFileName. BaseDir is captured once, when the class is first used.
 */
namespace Tool.Common
{
    internal class FilePaths
    {
        internal static string BaseDir = StringUtil.TrimEndSlash(AppState.StartUrl);
        internal static string IndexFileName = ConfigKeys.IndexFileName;
        internal static string IndexPath
        {
            get
            {
                return BaseDir + PathParts.Backslash + IndexFileName;
            }
        }
    }
}
