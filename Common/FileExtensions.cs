using System.IO;
using Tool.Common;

namespace Tool.Common
{
    /// <summary>
    /// 文件系统对象
    /// </summary>
    internal static class FileExtensions
    {
        /// <summary>
        /// 判断本地文件是否存在
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        internal static bool FileExists(this string path)
        {
            // Gives false for a null, empty or malformed path, and when the file cannot be
            // accessed.
            return File.Exists(path);
        }
    }
}
