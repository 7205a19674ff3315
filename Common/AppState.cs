/*
 * Holds the tool's process-wide settings and run state as static members: URL, host, proxy and
 * keyword lists, four queue-item lists, run flags, filter ranges and request options. Other code
 * assigns and reads these values, and nothing here loads or checks them, so every list and array
 * property stays null until something sets it. The key parts, delimiters and client token are
 * computed properties that call another source on every read instead of storing a value. The two
 * base-directory strings are built once, when the class is first used, from the application
 * domain's base directory.
 */
using System;
using System.Collections.Generic;
using HtmlAgilityPack;
using Tool.Models;
using System.Security.Cryptography;

namespace Tool.Common
{
    internal partial class AppState
    {
        /// <summary>
        /// Guid
        /// </summary>
        internal static Guid SessionGuid { get; set; }

        /// <summary>
        /// Defaults to zero until assigned, like every int property here that has no initializer.
        /// </summary>
        internal static int RetryCount { get; set; }

        internal static List<string> ExcludedHosts { get; set; }

        internal static bool IsActivated { get; set; }

        internal static List<string> UrlList { get; set; }

        internal static List<string> HostList { get; set; }

        /// <summary>
        /// 当前线程数
        /// </summary>
        internal static int ThreadCount { get; set; }

        internal static List<string> ProxyList { get; set; }

        internal static string UserName { get; set; }

        internal static string Password { get; set; }

        /// <summary>
        /// The pending, completed, failed and queued lists are independent, and nothing in this
        /// class moves items between them.
        /// </summary>
        internal static List<QueueItem> PendingItems { get; set; }
        internal static List<QueueItem> CompletedItems { get; set; }
        internal static List<QueueItem> FailedItems { get; set; }

        internal static List<QueueItem> QueuedItems { get; set; }
        internal static List<string> Keywords { get; set; }
        internal static string OutputFolder { get; set; }
        internal static string LogFilePath { get; set; }
        internal static string TemplateName { get; set; }

        internal static bool IsRunning { get; set; }

        internal static bool IsPaused { get; set; }

        internal static bool IsDebug { get; set; }

        internal static string StartUrl { get; set; }

        /// <summary>
        /// The initializer only restates the default value of a bool.
        /// </summary>
        internal static bool IsInitialized { get; set; } = false;

        /// <summary>
        /// 当前运行目录
        /// </summary>
        internal static string BaseDirWithSlash = StringUtil.TrimEndSlash(AppDomain.CurrentDomain.BaseDirectory) + "/";

        /// <summary>
        /// The same trimmed base directory as BaseDirWithSlash, but without the added forward
        /// slash. SiteUtils.GetWebsiteDirectory appends a backslash segment to it.
        /// </summary>
        internal static string BaseDirectory = StringUtil.TrimEndSlash(AppDomain.CurrentDomain.BaseDirectory);

        /// <summary>
        /// Each KeyPart property calls DeviceKeySource.A5() again on every read and takes one
        /// index, 0 through 7. If A5 returns fewer than eight elements, the higher parts throw
        /// IndexOutOfRangeException.
        /// </summary>
        internal static string KeyPart1
        {
            get
            {
                return DeviceKeySource.A5()[0];
            }
        }

        internal static string KeyPart2
        {
            get
            {
                return DeviceKeySource.A5()[1];
            }
        }

        internal static string KeyPart3
        {
            get
            {
                return DeviceKeySource.A5()[2];
            }
        }

        internal static string KeyPart4
        {
            get
            {
                return DeviceKeySource.A5()[3];
            }
        }

        internal static string KeyPart5
        {
            get
            {
                return DeviceKeySource.A5()[4];
            }
        }
        internal static string KeyPart6
        {
            get
            {
                return DeviceKeySource.A5()[5];
            }
        }
        internal static string KeyPart7
        {
            get
            {
                return DeviceKeySource.A5()[6];
            }
        }
        internal static string KeyPart8
        {
            get
            {
                return DeviceKeySource.A5()[7];
            }
        }

        internal static List<string> Tags { get; set; }

        /// <summary>
        /// Calls DelimiterSource on every read. Callers that split many strings can keep the
        /// returned array instead of reading the property repeatedly.
        /// </summary>
        internal static char[] ListDelimiters
        {
            get
            {
                return DelimiterSource.ListItems();
            }
        }

        internal static char[] LineDelimiters
        {
            get
            {
                return DelimiterSource.Lines();
            }
        }

        internal static int MaxDepth
        {
            get;
            set;
        }

        internal static List<string> BlockedWords
        {
            get;
            set;
        }

        internal static List<string> AllowedWords
        {
            get;
            set;
        }

        internal static List<int> StatusCodes
        {
            get;
            set;
        }
        internal static List<string> UserAgents
        {
            get;
            set;
        }

        internal static bool UseProxy
        {
            get;
            set;
        }
        internal static CacheNamingOptions ScheduleOptions
        {
            get;
            set;
        }
        internal static int Timeout
        {
            get;
            set;
        }
        internal static bool AutoSave
        {
            get;
            set;
        }
        internal static int DelayMs
        {
            get;
            set;
        }
        internal static bool KeepCookies
        {
            get;
            set;
        }
        /// <summary>
        /// 长度
        /// </summary>
        internal static int[] WidthRange
        {
            // Read as a two-element inclusive [min, max] pair for pixel width.
            // SiteUtils.IsImageInRange rejects any other length, and a null value makes the image
            // check return false.
            get;
            set;
        }
        /// <summary>
        /// 高度
        /// </summary>
        internal static int[] HeightRange
        {
            // Also an inclusive [min, max] pair, compared against the bitmap's pixel height.
            get;
            set;
        }
        /// <summary>
        /// 大小[k]
        /// </summary>
        internal static int[] SizeRangeKb
        {
            // An inclusive [min, max] pair in whole kilobytes as computed by
            // SiteUtils.GetFileSizeKb, which truncates, so a 1500-byte file counts as 1.
            get;
            set;
        }
        internal static bool ShowPreview
        {
            get;
            set;
        }

        internal static string ClientToken
        {
            // Falls back to an empty string when DeviceKeySource.A3() returns null, so callers
            // never receive null.
            get
            {
                return DeviceKeySource.A3() ?? "";
            }
        }


    }
}
