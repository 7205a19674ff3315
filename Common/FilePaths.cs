namespace Tool.Common
{
    internal class FilePaths
    {
        internal static string BaseDir = Obe.Tes(AppState.StartUrl);
        internal static string IndexFileName = ConfigKeys.So;
        internal static string IndexPath
        {
            get
            {
                return BaseDir + PathParts.Dr + IndexFileName;
            }
        }
    }
}
