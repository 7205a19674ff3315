/*
 * All() fills Models.Gv.A1 and A2 by turning each number from KeySource.Z1 and Z2 into a character
 * with a fixed subtract-then-divide step. GenerateKey stores the given array as Gv.ValueKeys
 * unchanged.
 */
using System;
using System.Linq;

namespace Tool.Common
{
    internal class KeySetup
    {
        /// <summary>
        /// The two steps write separate fields, so their order does not matter.
        /// </summary>
        internal static void All()
        {
            GenerateKp();
            GenerateKt();
        }

        private static void GenerateKp()
        {
            Models.Gv.A1 = String.Join("", Models.KeySource.Z1().Select(p => (char)((p - 3) / 7)).ToList());
        }

        private static void GenerateKt()
        {
            Models.Gv.A2 = String.Join("", Models.KeySource.Z2().Select(p => (char)((p - 7) / 9)).ToList());
        }

        internal static void GenerateKey(string[] kw)
        {
            Models.Gv.ValueKeys = kw;
        }
    }
}
