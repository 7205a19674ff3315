namespace Tool.Models
{
    // The code tables that the program's hidden texts are read from. Their codes are not part of
    // this source: every table is empty, so those texts stay unknown (empty).

    internal class TextSourceA
    {
        /// <summary>
        /// Every accessor returns this one shared array. It has no elements, so callers always get
        /// a zero-length array and never null, and no caller can change what another sees.
        /// </summary>
        static readonly int[] None = new int[0];
        internal int[] Ag() => None; internal int[] Ap() => None; internal int[] At() => None; internal int[] Bh() => None;
        internal int[] Df() => None; internal int[] Ee() => None; internal int[] Et() => None; internal int[] Fv() => None;
        internal int[] Ga() => None; internal int[] Hf() => None; internal int[] Ip() => None; internal int[] Kt() => None;
        internal int[] La() => None; internal int[] Ml() => None; internal int[] Nn() => None; internal int[] No() => None;
        internal int[] Oj() => None; internal int[] Ot() => None; internal int[] Oy() => None; internal int[] Pk() => None;
        internal int[] Ps() => None; internal int[] Sb() => None; internal int[] Ux() => None; internal int[] Vf() => None;
        internal int[] Wf() => None; internal int[] Wm() => None; internal int[] Xe() => None; internal int[] Xq() => None;
    }

    internal class TextSourceB
    {
        static readonly int[] None = new int[0];
        internal int[] Ba() => None; internal int[] Bh() => None; internal int[] Dw() => None; internal int[] En() => None;
        internal int[] Fe() => None; internal int[] Fl() => None; internal int[] Gt() => None; internal int[] Gv() => None;
        internal int[] If() => None; internal int[] Jl() => None; internal int[] Kc() => None; internal int[] Ni() => None;
        internal int[] No() => None; internal int[] Nu() => None; internal int[] On() => None; internal int[] Op() => None;
        internal int[] Qx() => None; internal int[] Sj() => None; internal int[] Up() => None; internal int[] Va() => None;
        internal int[] Wc() => None; internal int[] Yv() => None;
    }

    internal class SeedTableA
    {
        static readonly int[] None = new int[0];
        internal int[] Cj() => None; internal int[] Ef() => None; internal int[] Gi() => None; internal int[] Ke() => None;
        internal int[] Ku() => None;
    }

    internal class SeedTableB
    {
        static readonly int[] None = new int[0];
        internal int[] Fw() => None; internal int[] Jp() => None; internal int[] Ta() => None;
    }

    internal class SeedTableC
    {
        static readonly int[] None = new int[0];
        internal int[] Ml() => None; internal int[] Tx() => None;
    }

    internal class SeedTableD
    {
        /// <summary>
        /// Each call builds a new empty array, so two calls never return the same reference, unlike
        /// the shared arrays in the tables above.
        /// </summary>
        internal int[] Fw() => new int[0];
    }

    internal class CodeTableA
    {
        /// <summary>
        /// These are writable static fields. A value assigned to one of them is seen by every user
        /// of the class for the rest of the process.
        /// </summary>
        internal static int[] Dm1 = new int[0], Dm2 = new int[0], Dm3 = new int[0], Dm4 = new int[0], B1 = new int[0], B2 = new int[0];
        internal int[] Rr() => new int[0];
    }

    internal class CodeTableB
    {
        internal static int[] A1 = new int[0], A2 = new int[0];
        internal int[] Bh() => new int[0];
    }

    internal class KeySource
    {
        /// <summary>
        /// Each call allocates a fresh zero-length array, and no call returns null.
        /// </summary>
        internal static int[] Z1() => new int[0];
        internal static int[] Z2() => new int[0];
    }
}
