/*
 * Exposes three strings built on first read from SeedTableB number arrays. Each number is shifted
 * down by an offset, divided with truncation, and cast to a character. The joined string is
 * cached, and the null guard keeps each from being rebuilt.
 */
using System;
using System.Linq;
using Tool.Models;

namespace Tool.Common
{
    internal class PartStrings
    {
        private static string _partOne { get; set; }
        internal static string PartOne
        {
            get
            {
                if (_partOne == null)
                {
                    // A divisor of 1 means each number is only shifted down by 12.
                    _partOne = String.Join("", new SeedTableB().Jp().Select(p => (char)((p - 12) / 1)).ToList());
                }
                return _partOne;
            }
        }

        private static string _partTwo { get; set; }
        internal static string PartTwo
        {
            get
            {
                if (_partTwo == null)
                {
                    // Uses offset 16 and divisor 15.
                    _partTwo = String.Join("", new SeedTableB().Fw().Select(p => (char)((p - 16) / 15)).ToList());
                }
                return _partTwo;
            }
        }

        private static string _partThree { get; set; }
        internal static string PartThree
        {
            get
            {
                if (_partThree == null)
                {
                    // Uses offset 20 and divisor 19.
                    _partThree = String.Join("", new SeedTableB().Ta().Select(p => (char)((p - 20) / 19)).ToList());
                }
                return _partThree;
            }
        }
    }
}
