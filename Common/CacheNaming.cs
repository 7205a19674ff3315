/*
 * Builds directory names for cached and saved output, and strips comment blocks from CSS text.
 * BuildDomainCacheName and GetCacheDirectory both switch on AppState.ScheduleOptions to pick a
 * prefix or naming scheme. FindFreeDirectoryName and the Ccc branch of GetCacheDirectory probe the
 * disk with a numeric suffix that rises from 1 until no directory of that name exists. The probes
 * only test existence and create nothing, so two calls made before either directory is created
 * return the same name.
 */
using DwrUtility;
using Tool.Models;
using System;
using System.IO;
using System.Text.RegularExpressions;

namespace Tool.Common
{
    /// <summary>
    /// 目录创建
    /// </summary>
    internal class CacheNaming
    {
        /// <summary>
        /// 注释块
        /// </summary>
        static readonly Regex CommentRegex = new Regex(@"/\*.*?\*/", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        /// <summary>
        /// 清除css注释块
        /// </summary>
        /// <param name="css"></param>
        /// <returns></returns>
        internal static string StripComments(string css)
        {
            // Blank input gives an empty string instead of running the regex.
            if (css.IsWhiteSpace())
            {
                return "";
            }
            return CommentRegex.Replace(css, "").Trim(new[] { ' ', '\r', '\n' });
        }

        /// <summary>
        /// 获取域名分类目录
        /// </summary>
        /// <param name="domain">域名</param>
        /// <returns></returns>
        internal static string BuildDomainCacheName(string domain)
        {
            var k = "";
            // Values not listed in the cases fall to the default WebPrefix.
            switch (AppState.ScheduleOptions)
            {
                case CacheNamingOptions.Aaa:
                    k = ConfigKeys.SitePrefix;
                    break;
                case CacheNamingOptions.Ccc:
                    k = ConfigKeys.CopyPrefix;
                    break;
                case CacheNamingOptions.Bbb:
                    k = ConfigTexts.DisplayNameText;
                    break;
                case CacheNamingOptions.Ddd:
                    k = ConfigTexts.DefaultFormatText;
                    break;
                default:
                    k = ConfigKeys.WebPrefix;
                    break;
            }
            // For prefix P and domain d the result is "P_d", with d first passed through
            // ToExcludeInvalidCharacters.
            return k + "_" + domain.ToExcludeInvalidCharacters();
        }

        /// <summary>
        /// 获取时间戳文件夹名称
        /// </summary>
        /// <param name="dir">文件夹名</param>
        /// <returns></returns>
        internal static string FindFreeDirectoryName(string dir)
        {
            // Candidates are probed under StartUrl, but only the relative "dir_N" is returned; if
            // dir_1 and dir_2 exist, "dir_3" comes back.
            var index = 1;
            var dirFile = $@"{AppState.StartUrl.TrimEndSlash()}\{dir}_{index}";
            while (Directory.Exists(dirFile))
            {
                index++;
                dirFile = $@"{AppState.StartUrl.TrimEndSlash()}\{dir}_{index}";
            }
            return $@"{dir}_{index}";
        }

        /// <summary>
        /// 获取目录名称
        /// </summary>
        /// <param name="dir">目录名称</param>
        /// <returns></returns>
        internal static string GetCacheDirectory(string dir)
        {
            // Every result is rooted under "Cache\" followed by PageIndexNames.CacheFolderPrefix,
            // except for the default case below.
            dir = @"Cache\" + PageIndexNames.CacheFolderPrefix + dir;

            string rv;
            var g = AppState.ScheduleOptions;
            // Aaa, Bbb and Ddd return the same fixed path on every call, so repeated runs share
            // one directory.
            switch (g)
            {
                case CacheNamingOptions.Aaa:
                case CacheNamingOptions.Bbb:
                case CacheNamingOptions.Ddd:
                    rv = dir;
                    break;
                case CacheNamingOptions.Ccc:
                    var index = 1;
                    // Unlike FindFreeDirectoryName, this probe is rooted at BaseDirWithSlash, and
                    // the returned name stays relative.
                    var file = $@"{AppState.BaseDirWithSlash}{dir}_{index}";
                    while (Directory.Exists(file))
                    {
                        index++;
                        file = $@"{AppState.BaseDirWithSlash}{dir}_{index}";
                    }
                    rv = $@"{dir}_{index}";
                    break;
                default:
                    // A 32-character hex GUID without hyphens, so every call gives a new name.
                    rv = Guid.NewGuid().ToString("N");
                    break;
            }
            return rv;
        }
    }
}
