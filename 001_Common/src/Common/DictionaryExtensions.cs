namespace Common
{
    /// <summary>
    /// 字典取值：键不存在时返回默认值
    /// </summary>
    public static class DictionaryExtensions
    {
        /// <summary>
        /// A missing key returns defaultValue. A null dictionary throws, and so does a null key on
        /// Dictionary.
        /// </summary>
        public static TValue GetValueOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue = default)
        {
            return dictionary.TryGetValue(key, out TValue value) ? value : defaultValue;
        }
    }
}
