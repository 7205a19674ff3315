/*
 * Provides helpers for the crawler: filtering images by size against AppState ranges, computing
 * percentages, splitting URL lists into batches, naming output per host, reading and writing
 * appSettings, and reducing a host to its registrable domain. It also packs models into encrypted
 * form and unpacks them. The encryption helpers work in pairs, EncryptPayload with DecryptPayload
 * and CreateEnvelope with OpenEnvelope. Both pairs use BuildKey and TransformSeed, so the reading
 * side can rebuild the key from the ticks, the transformed seed and the marker field carried
 * beside the ciphertext.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tool.Models;
using DwrUtility;
using System.IO;
using System.Drawing;
using System.Configuration;
using System.Reflection;
using Newtonsoft.Json;

namespace Tool.Common
{
    internal class SiteUtils
    {
        internal static string GetWebsiteDirectory()
        {
            return AppState.BaseDirectory + "\\Website";
        }

        internal static int GetFileSizeKb(string p)
        {
            FileInfo file = new FileInfo(p);
            // The cast applies to Length before the division, and integer division truncates: 1023
            // bytes gives 0 and 2047 bytes gives 1.
            return (int)file.Length / 1024;
        }

        /// <summary>
        /// Returns false for a blank or missing path and for any exception while loading or
        /// measuring the image. A null AppState range array also ends here as false, because the
        /// overload below throws on it inside the try.
        /// </summary>
        internal static bool IsImageInRange(string p)
        {
            if (p.IsWhiteSpace() || !File.Exists(p))
            {
                return false;
            }
            try
            {
                // Read through File, which maps Windows paths under Mono; Bitmap(path) does not.
                using (Bitmap bitmap = new Bitmap(new MemoryStream(File.ReadAllBytes(p))))
                {
                    int width = bitmap.Width;
                    int height = bitmap.Height;
                    int sizeKb = GetFileSizeKb(p);
                    return IsImageInRange(AppState.WidthRange, AppState.HeightRange, AppState.SizeRangeKb, new int[] { width, height, sizeKb });
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// All bounds are inclusive, and arrays of the wrong length give false instead of throwing.
        /// Example: with w = {100, 800}, a width of 800 passes and 801 fails.
        /// </summary>
        internal static bool IsImageInRange(int[] w, int[] h, int[] s, int[] whs)
        {
            if (w.Length != 2 || h.Length != 2 || s.Length != 2 || whs.Length != 3)
            {
                return false;
            }
            if (whs[0] < w[0] || whs[0] > w[1])
            {
                return false;
            }
            if (whs[1] < h[0] || whs[1] > h[1])
            {
                return false;
            }
            if (whs[2] < s[0] || whs[2] > s[1])
            {
                return false;
            }
            return true;
        }

        internal static int GetPercent(int v, int total)
        {
            // Returning 0 when either value is zero avoids dividing by zero.
            if (v == 0 || total == 0)
            {
                return 0;
            }
            // Convert.ToInt32 on a decimal rounds half to even: 1 of 8 gives 12.5, which becomes
            // 12, while 3 of 8 gives 37.5, which becomes 38. A value above total yields more than
            // 100.
            return Convert.ToInt32((decimal)v * 100 / total);
        }

        /// <summary>
        /// Single mode returns one batch holding the caller's own list. An unrecognised type
        /// returns an empty list. Grouped mode parses every URL with Uri, so a relative or
        /// malformed URL throws.
        /// </summary>
        internal static List<UrlBatch> GetUrlBatches(List<string> urls, string batType)
        {
            List<UrlBatch> batches = new List<UrlBatch>();
            if (batType.IsEquals(BatchTypes.SingleBatch))
            {
                batches.Add(new UrlBatch()
                {
                    Urls = urls
                });
            }
            else if (batType.IsEquals(BatchTypes.GroupedBatch))
            {
                // Groups by Uri.Host in order of first appearance. Example: a.com/x, b.com/y,
                // a.com/z becomes [a.com/x, a.com/z] and [b.com/y].
                List<UrlBatch> grouped = urls.Select(p => new KeyValue()
                {
                    Key = p,
                    Value = new Uri(p).Host,
                }).ToList().GroupBy(p => p.Value, (p, q) => new { p, q }).Select(m => new UrlBatch()
                {
                    Urls = m.q.Select(g => g.Key).ToList()
                }).ToList();
                batches.AddRange(grouped);
            }
            else if (batType.IsEquals(BatchTypes.PerUrlBatch))
            {
                List<UrlBatch> perUrl = urls.Select(m => new UrlBatch()
                {
                    Urls = new List<string>() { m }
                }).ToList();
                batches.AddRange(perUrl);
            }
            return batches;
        }

        /// <summary>
        /// Pairs each URL with a name based on its host that is unique within the result. Repeated
        /// hosts get a numeric suffix: three URLs on example.com give example.com, example.com_1
        /// and example.com_2.
        /// </summary>
        internal static List<KeyValue> GetDistinctDomainNames(List<string> urls)
        {
            List<KeyValue> domains = new List<KeyValue>();
            foreach (string url in urls)
            {
                Uri uri = new Uri(url);
                string domain = uri.Host;
                int number = 0;
                while (domains.Exists(p => StringUtil.IsEqual(p.Value, domain)))
                {
                    number++;
                    domain = String.Format("{0}_{1}", uri.Host, number);
                }
                domains.Add(new KeyValue()
                {
                    Key = url,
                    Value = domain
                });
            }
            return domains;
        }

        internal static string GetConfigValue(string key)
        {
            // A missing key yields an empty string, never null.
            return ConfigurationManager.AppSettings[key] ?? "";
        }

        internal static void SetConfigValue(string key, string value)
        {
            // Removing the key before adding it turns Add into an update. The change is written to
            // the entry assembly's config file by Save.
            Configuration config = ConfigurationManager.OpenExeConfiguration(Assembly.GetEntryAssembly()?.Location);
            AppSettingsSection settings = (AppSettingsSection)config.GetSection(ConfigKeys.AppSettings);
            settings.Settings.Remove(key);
            settings.Settings.Add(key, value);
            config.Save();
        }

        /// <summary>
        /// Tries the generic top-level-domain rule first and falls back to label counting when that
        /// rule finds no match.
        /// </summary>
        internal static string GetRegistrableHost(string u)
        {
            Uri uri = new Uri(u);
            string host = uri.Host;
            string topDomainHost = GetTopDomainHost(host);
            if (!topDomainHost.IsWhiteSpace())
            {
                return topDomainHost;
            }
            return GetSimpleDomain(host);
        }

        private static string GetTopDomainHost(string h)
        {
            List<string> topDomains = new List<string>() { ".com", ".edu", ".gov", ".mil", ".net", ".org", ".aero", ".biz", ".coop", ".info", ".museum", ".name", ".pro", ".cat", ".jobs", ".mobi", ".post", ".tel", ".travel", ".xxx", ".kid", ".xyz", ".int" };
            foreach (string td in topDomains)
            {
                int index = h.LastIndexOf(td, StringComparison.OrdinalIgnoreCase);
                if (index <= -1)
                {
                    continue;
                }
                List<string> labels = h.Split('.').ToList();
                if (!labels.Skip(labels.Count - 2).Take(2).ToList().Exists(p => ("." + p).IsEquals(td)))
                {
                    continue;
                }
                // Everything before the suffix, of which only the final label is kept.
                string name = h.Substring(0, index);
                string suffix = h.Substring(index, h.Length - index);
                return name.Split('.').LastOrDefault() + suffix;
            }
            return null;
        }

        internal static string GetSimpleDomain(string u)
        {
            List<string> labels = u.Split('.').ToList();
            if (labels.Count <= 2)
            {
                return u;
            }
            if (labels.Count == 3)
            {
                if (labels[1].Length <= 3)
                {
                    return u;
                }
                return String.Join(".", labels.Skip(1).Take(2));
            }
            // For four or more labels, reversing, dropping the last item and reversing back
            // removes only the first label: a.b.c.d gives b.c.d.
            labels.Reverse();
            return String.Join(".", labels.Take(labels.Count - 1).Reverse());
        }

        protected static string EncryptPayload(PayloadModel m)
        {
            Int64 _date = DateTime.Now.Ticks;
            // Random.Next excludes its upper bound, so the seed runs from 10 to 98.
            int _n = new Random().Next(10, 99);
            string _key = BuildKey(_date, _n, m.A15);
            string _content = CryptoHelper.Encrypt(JsonConvert.SerializeObject(m), _key);
            Envelope _data = new Envelope()
            {
                A = _date,
                B = TransformSeed(_n, true),
                D = m.A15,
                C = _content,
            };
            // The order is ticks, transformed seed, ciphertext, then A15, which matches the
            // indices 0 to 3 that DecryptPayload reads.
            return String.Join(" ", _data.A.ToString(), _data.B.ToString(), _data.C, _data.D);
        }

        /// <summary>
        /// Returns null if there are fewer than four parts, a number fails to parse, decryption
        /// fails or the JSON is invalid. A15 is restored from the plain fourth part.
        /// </summary>
        protected static PayloadModel DecryptPayload(string[] args)
        {
            try
            {
                Int64 _date = Int64.Parse(args[0]);
                int _n = Int32.Parse(args[1]);
                Envelope _data = new Envelope()
                {
                    A = _date,
                    B = _n,
                    C = args[2],
                    D = args[3],
                };
                // Reversing the seed transform recovers the original seed: 42 was sent as 127, and
                // (127 - 1) / 3 gives 42.
                string _key = BuildKey(_data.A, TransformSeed(_data.B, false), _data.D);
                PayloadModel _m = JsonConvert.DeserializeObject<PayloadModel>(CryptoHelper.Decrypt(_data.C, _key));
                _m.A15 = _data.D;
                return _m;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Same scheme as EncryptPayload, but returns the Envelope itself and uses RecordModel.F as
        /// the marker field.
        /// </summary>
        protected static Envelope CreateEnvelope(RecordModel m)
        {
            Int64 _date = DateTime.Now.Ticks;
            int _n = new Random().Next(10, 99);
            string _key = BuildKey(_date, _n, m.F);
            string _content = CryptoHelper.Encrypt(JsonConvert.SerializeObject(m), _key);
            return new Envelope()
            {
                A = _date,
                B = TransformSeed(_n, true),
                D = m.F,
                C = _content,
            };
        }

        /// <summary>
        /// Rebuilds the key from the envelope's fields. A decrypt or JSON failure yields null, and
        /// F is restored from D.
        /// </summary>
        protected static RecordModel OpenEnvelope(Envelope a)
        {
            string _key = BuildKey(a.A, TransformSeed(a.B, false), a.D);
            try
            {
                RecordModel m = JsonConvert.DeserializeObject<RecordModel>(CryptoHelper.Decrypt(a.C, _key));
                m.F = a.D;
                return m;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static string BuildKey(Int64 a, int b, string c)
        {
            // The key is computed from the numbers only when c equals KeyConstants.Lu; any other
            // marker gets the fixed KeyConstants.Xu. With seeds from 10 to 98, b - 1 and b - 9 are
            // never zero. Example: a = 1000, b = 10 gives (100 + 10) % 9 + 1000 / 1 = 1002.
            if (c == KeyConstants.Lu)
            {
                return ((a / b + b) % (b - 1) + a / (b - 9)).ToString();
            }
            return KeyConstants.Xu;
        }

        /// <summary>
        /// Encoding maps a to 3a + 1 and decoding maps it back to (a - 1) / 3. For example, 10
        /// becomes 31 and then 10 again, and 98 becomes 295.
        /// </summary>
        private static int TransformSeed(int a, bool b)
        {
            if (!b)
            {
                return (a - 1) / 3;
            }
            return (a * 3) + 1;
        }
    }
}
