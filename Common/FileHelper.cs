using System;
using System.IO;
using System.Text;
using System.Web;
using DwrUtility;

namespace Tool.Common
{
    internal class FileHelper
    {
        internal static void DeleteFile(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return;
            }
            // A missing file is skipped, and any exception from the delete is swallowed, so
            // callers get no report that a file remains.
            if (File.Exists(path))
            {
                try
                {
                    File.Delete(path);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// defaultEncoding is only a fallback, because File.ReadAllText still follows a byte order
        /// mark in the file.
        /// </summary>
        internal static string ReadAllCssSheet(string path, Encoding defaultEncoding)
        {
            return File.ReadAllText(path, defaultEncoding);
        }

        internal static string ReadAllHtmlSheet(string path, Encoding defaultEncoding)
        {
            return File.ReadAllText(path, defaultEncoding);
        }
    }
}
