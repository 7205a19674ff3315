/*
 * On the first read, turns each number from SeedTableD().Fw() into a character by subtracting 16
 * and dividing by 6, with integer truncation. The joined string is cached for later reads.
 */
using System;
using System.Linq;
using Tool.Models;

namespace Tool.Common
{
    internal class Digest
    {
        private static string _digestText { get; set; }
        internal static string DigestText
        {
            get
            {
                if (_digestText == null)
                {
                    _digestText = String.Join("", new SeedTableD().Fw().Select(p => (char)((p - 16) / 6)).ToList());
                }
                return _digestText;
            }
        }
    }
}
