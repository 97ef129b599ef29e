// Stand-in for the QuickEngine extension library (QuickEngine.Extensions): the dictionary helper the game uses.
using System.Collections.Generic;

namespace QuickEngine.Extensions
{
    public static class DictionaryExtensions
    {
        public static bool TryAddKey<K, V>(this Dictionary<K, V> dictionary, K key, V value)
        {
            return dictionary.TryAdd(key, value);
        }
    }
}
