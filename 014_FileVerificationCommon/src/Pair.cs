namespace FileVerification.Common
{
    /// <summary>
    /// 可写的键值对（区域版本用它列出标段编号与部门的对应）
    /// </summary>
    public class Pair<TKey, TValue>
    {
        /// <summary>
        /// Unlike KeyValuePair, both members are settable. A new Pair holds the types' default
        /// values.
        /// </summary>
        public TKey Key { get; set; }
        public TValue Value { get; set; }
    }
}
