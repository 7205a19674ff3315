/*
 * Exposes two strings built on first read from SeedTableC number arrays. Each number is shifted,
 * divided with truncation and cast to a character, and the joined result is cached under a null
 * guard.
 */
using System;
using System.Linq;
using Tool.Models;

namespace Tool.Common
{
    internal class TextLabels
    {
        private static string _headerText { get; set; }
        internal static string HeaderText
        {
            get
            {
                if (_headerText == null)
                {
                    // Offset 18, divisor 11.
                    _headerText = String.Join("", new SeedTableC().Tx().Select(p => (char)((p - 18) / 11)).ToList());
                }
                return _headerText;
            }
        }

        private static string _groupText { get; set; }
        internal static string GroupText
        {
            get
            {
                if (_groupText == null)
                {
                    // Offset 5, divisor 2.
                    _groupText = String.Join("", new SeedTableC().Ml().Select(p => (char)((p - 5) / 2)).ToList());
                }
                return _groupText;
            }
        }
    }
}
