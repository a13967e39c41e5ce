/*
 * Adds a key, or overwrites its value only when Equals says the stored value differs, and returns
 * true only when the dictionary changed.
 */
using System.Collections.Generic;

namespace LanviTia.StarterSupportCommon.Helpers
{
    public static class DictionaryHelpers
    {
        public static bool AddOrUpdate<TKey, TValue>(this Dictionary<TKey, TValue> dict, TKey key, TValue value)
        {
            var dirty = false;
            if (!dict.TryGetValue(key, out var currentValue) || !Equals(value, currentValue))
            {
                dict[key] = value;
                dirty = true;
            }

            return dirty;
        }
    }
}
