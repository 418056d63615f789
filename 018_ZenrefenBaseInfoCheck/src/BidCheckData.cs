/*
 * One record per pending send, stored in check.db; a non-empty url routes it through
 * RetryHttpPostTorreTec.
 */
namespace Zenrefen.BaseInfoCheck
{
    public class BidCheckData
    {
        public string Id { get; set; }

        public string systemType { get; set; }

        public string data { get; set; }

        public int retryCount { get; set; }

        /// <summary>
        /// 数据网关url
        /// </summary>
        public string url { get; set; }
    }
}
