/*
 * Names the three batching modes that SiteUtils.GetUrlBatches accepts, taking each value from
 * ConfigKeys.
 */
namespace Tool.Common
{
    internal class BatchTypes
    {
        internal static string SingleBatch = ConfigKeys.SingleBatchType;
        internal static string GroupedBatch = ConfigKeys.HostBatchType;
        internal static string PerUrlBatch = ConfigKeys.UrlBatchType;
    }
}
