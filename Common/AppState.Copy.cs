using System;
using System.Collections.Generic;
using Tool.Models;

namespace Tool.Common
{
    internal partial class AppState
    {
        internal static RequestOptions RequestModel { get; set; } = new RequestOptions();
        internal static List<string> Hosts { get; set; } = new List<string>();
        /// <summary>
        /// Lookups ignore case, so "Example.com" and "example.com" count as the same host.
        /// </summary>
        internal static HashSet<string> HostLookup = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        internal static string SaveDir { get; set; }
        internal static string TempSaveDir { get; set; }
        internal static ReadWriteOptions ReadWriteModel { get; set; } = new ReadWriteOptions();
    }
}
