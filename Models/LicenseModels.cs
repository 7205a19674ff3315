using System;
using System.Collections.Generic;
using MassTransit;

namespace Tool.Models
{
    /// <summary>
    /// The one licence state: key store location (A1, A2), key values, machine id (A7), key
    /// segments (A8), key list (A9), mode (A10, activated when it equals Ns.I), time (A11),
    /// revoked (A15) and activated (A19).
    /// </summary>
    internal class Gv
    {
        internal static string A1 { get; set; }
        internal static string A2 { get; set; }
        internal static string[] ValueKeys { get; set; }
        internal static string A7 { get; set; }
        internal static string[] A8 { get; set; }
        internal static List<KeyEntry> A9 { get; set; } = new List<KeyEntry>();
        internal static int A10 { get; set; }
        internal static long A11 { get; set; }
        internal static bool A15 { get; set; }
        internal static bool A19 { get; set; }
    }

    /// <summary>
    /// A stored key: A the token, B the salt.
    /// </summary>
    internal class KeyEntry
    {
        public Guid Id { get; set; }
        public string A { get; set; }
        public string B { get; set; }
    }

    /// <summary>
    /// The machine and time a session token is checked against.
    /// </summary>
    internal class HashMarkCodeEntity
    {
        public string McId { get; set; }
        public long Ticks { get; set; }
    }

    /// <summary>
    /// A session token's payload: the machine it was issued to and when it ends (ticks). A value
    /// type, so that a token that cannot be read gives an empty payload that fails every check.
    /// </summary>
    internal struct BearerAndRefreshEntity
    {
        public string McId { get; set; }
        public long End { get; set; }
    }

    /// <summary>
    /// A licence code's payload: machine id (A1), valid from (A2) and until (A3).
    /// </summary>
    internal class LicensePayload
    {
        public string A1 { get; set; }
        public DateTime A2 { get; set; }
        public DateTime A3 { get; set; }
    }

    /// <summary>
    /// What the program knows of its registration: registered (B), machine id (C), from (G), until (H).
    /// </summary>
    internal class RegistrationModel
    {
        public bool B { get; set; }
        public string C { get; set; }
        public DateTime G { get; set; }
        public DateTime H { get; set; }
    }

    /// <summary>
    /// A stored licence code (K) and its salt (S). Ids are NewIds, which rise with the clock.
    /// </summary>
    internal class D23 : IId
    {
        public Guid Id { get; set; } = NewId.NextGuid();
        public string K { get; set; }
        public string S { get; set; }
    }

    /// <summary>
    /// A stored time, in ticks.
    /// </summary>
    internal class D24 : IId
    {
        public Guid Id { get; set; } = NewId.NextGuid();
        public long A { get; set; }
    }

    internal class Prs
    {
        public Guid Id { get; set; }
        public string S { get; set; }
    }

    internal class Ctm : IDb
    {
        public int Id { get; set; }
        public Guid Guid { get; set; }
    }

    internal class PayloadModel
    {
        public string A15 { get; set; }
    }

    internal class RecordModel
    {
        public string F { get; set; }
    }

    /// <summary>
    /// An encrypted payload: time (A), seed (B), content (C) and tag (D).
    /// </summary>
    internal class Envelope
    {
        public long A { get; set; }
        public int B { get; set; }
        public string C { get; set; }
        public string D { get; set; }
    }
}
