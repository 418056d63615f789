// Stand-in for the Caliburn.Micro WPF platform part: the extension helpers its callers use.
using System.Collections.Generic;

namespace Caliburn.Micro
{
    public static class ExtensionMethods
    {
        /// <summary>The value stored under the key, or the type's default when there is none.</summary>
        public static TValue GetValueOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
        {
            TValue value;
            return dictionary.TryGetValue(key, out value) ? value : default(TValue);
        }
    }
}
