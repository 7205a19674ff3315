/*
 * Exposes five strings that are built on first read. Each one maps the numbers from one SeedTableA
 * method to characters using its own offset and divisor, then caches the result in a private
 * static field. A SeedTableA instance is created only on a property's first read. Because the
 * guard tests for null, an empty result is also cached.
 */
using System;
using System.Linq;
using Tool.Models;

namespace Tool.Common
{
    internal class LabelStrings
    {
        private static string _firstLabel { get; set; }
        internal static string FirstLabel
        {
            get
            {
                if (_firstLabel == null)
                {
                    // Integer division truncates, so each number n becomes the character with code
                    // (n - 6) / 16, rounded toward zero.
                    _firstLabel = String.Join("", new SeedTableA().Cj().Select(p => (char)((p - 6) / 16)).ToList());
                }
                return _firstLabel;
            }
        }

        private static string _secondLabel { get; set; }
        internal static string SecondLabel
        {
            get
            {
                if (_secondLabel == null)
                {
                    // Same pattern with offset 3 and divisor 17.
                    _secondLabel = String.Join("", new SeedTableA().Gi().Select(p => (char)((p - 3) / 17)).ToList());
                }
                return _secondLabel;
            }
        }

        private static string _thirdLabel { get; set; }
        internal static string ThirdLabel
        {
            get
            {
                if (_thirdLabel == null)
                {
                    // Same pattern with offset 4 and divisor 2.
                    _thirdLabel = String.Join("", new SeedTableA().Ke().Select(p => (char)((p - 4) / 2)).ToList());
                }
                return _thirdLabel;
            }
        }

        private static string _fourthLabel { get; set; }
        internal static string FourthLabel
        {
            get
            {
                if (_fourthLabel == null)
                {
                    // Same pattern with offset 17 and divisor 3.
                    _fourthLabel = String.Join("", new SeedTableA().Ku().Select(p => (char)((p - 17) / 3)).ToList());
                }
                return _fourthLabel;
            }
        }

        private static string _fifthLabel { get; set; }
        internal static string FifthLabel
        {
            get
            {
                if (_fifthLabel == null)
                {
                    // Same pattern with offset 10 and divisor 12.
                    _fifthLabel = String.Join("", new SeedTableA().Ef().Select(p => (char)((p - 10) / 12)).ToList());
                }
                return _fifthLabel;
            }
        }
    }
}
