namespace Tool.Common
{
    internal class BatchTypes
    {
        internal static string SingleBatch = ConfigKeys.Eh;
        internal static string GroupedBatch = ConfigKeys.Hs;
        internal static string PerUrlBatch = ConfigKeys.Cu;
    }
}
