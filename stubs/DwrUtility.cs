// Stand-in for the DwrUtility helper library (also known under the name ZalmenexUtility), which no
// registry serves: only the general string and list helpers that this program calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace DwrUtility
{
    public static class StringExtensions
    {
        public static bool IsWhiteSpace(this string text)
        {
            return string.IsNullOrWhiteSpace(text);
        }

        /// <summary>Equal ignoring case; two nulls are equal.</summary>
        public static bool IsEquals(this string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The extension of an address's path, lower-case with its dot, or "".</summary>
        public static string GetUrlExtension(this string url)
        {
            if (string.IsNullOrWhiteSpace(url))
            {
                return "";
            }
            var path = Uri.TryCreate(url, UriKind.Absolute, out var uri) ? uri.AbsolutePath : url.Split('?', '#')[0];
            return Path.GetExtension(path).ToLowerInvariant();
        }

        public static bool IsPicture(this string extension)
        {
            return new[] { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".webp", ".svg", ".ico" }.Contains((extension ?? "").ToLowerInvariant());
        }

        /// <summary>The MD5 of a file's bytes as lower-case hex, or null when it cannot be read.</summary>
        public static string ToFileMd5(this string path)
        {
            try
            {
                using (var md5 = MD5.Create())
                using (var stream = File.OpenRead(path))
                {
                    return string.Concat(md5.ComputeHash(stream).Select(b => b.ToString("x2")));
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>Replaces the characters a file or folder name cannot hold with "_".</summary>
        public static string ToExcludeInvalidCharacters(this string name)
        {
            var invalid = Path.GetInvalidFileNameChars().Concat(new[] { ':', '*', '?', '"', '<', '>', '|', '\\', '/' }).ToArray();
            return new string((name ?? "").Select(c => invalid.Contains(c) ? '_' : c).ToArray());
        }

        /// <summary>The query's parts ("name=value"), in order.</summary>
        public static List<string> ToQueryList(this Uri uri)
        {
            return uri.Query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        /// <summary>The path and query of an address, for messages.</summary>
        public static string ToPathQuery(this string url)
        {
            return Uri.TryCreate(url, UriKind.Absolute, out var uri) ? uri.PathAndQuery : url;
        }
    }
}

namespace DwrUtility.Lists
{
    public static class ListExtensions
    {
        /// <summary>Calls action for each run of size items with the run's start and end index.</summary>
        public static void ForBatch<T>(this List<T> list, int size, Action<IEnumerable<T>, int, int> action)
        {
            for (var start = 0; start < list.Count; start += size)
            {
                var end = Math.Min(start + size, list.Count);
                action(list.GetRange(start, end - start), start, end);
            }
        }

        /// <summary>Runs action for all items at once and returns when every call is done.</summary>
        public static void ForeachAsync<T>(this List<T> list, Action<T> action)
        {
            Task.WaitAll(list.Select(item => Task.Run(() => action(item))).ToArray());
        }

        /// <summary>A dictionary by key; with skipRepeated a repeated key keeps its first value.</summary>
        public static Dictionary<TKey, TValue> ToDict<T, TKey, TValue>(this IEnumerable<T> items, Func<T, TKey> key, Func<T, TValue> value, bool skipRepeated)
        {
            var dict = new Dictionary<TKey, TValue>();
            foreach (var item in items)
            {
                var k = key(item);
                if (skipRepeated && dict.ContainsKey(k))
                {
                    continue;
                }
                dict.Add(k, value(item));
            }
            return dict;
        }

        /// <summary>The items without those that equal an earlier one by the given test.</summary>
        public static List<T> ToDist<T>(this IEnumerable<T> items, Func<T, T, bool> equal)
        {
            var list = new List<T>();
            foreach (var item in items)
            {
                if (!list.Exists(p => equal(p, item)))
                {
                    list.Add(item);
                }
            }
            return list;
        }
    }
}
