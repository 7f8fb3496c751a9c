using System.Runtime.Serialization;

namespace Perception.Core.Serialization
{
    /// <summary>
    /// Reads values of serialized objects, keeping a default where a value is missing.
    /// </summary>
    public static class SerializationHelper
    {
        /// <summary>
        /// The value stored under name, or defaultValue when there is none or it is not a T.
        /// </summary>
        /// <summary>
        /// The dictionary stored under name by AddValue; empty when there is none.
        /// </summary>
        public static System.Collections.Generic.Dictionary<TKey, TValue> GetValue<TKey, TValue>(SerializationInfo info, string name)
        {
            var pairs = GetValue<System.Collections.Generic.KeyValuePair<TKey, TValue>[]>(info, name, null);
            var dictionary = new System.Collections.Generic.Dictionary<TKey, TValue>();
            if (pairs != null)
                foreach (var pair in pairs)
                    dictionary[pair.Key] = pair.Value;
            return dictionary;
        }

        /// <summary>
        /// Stores a dictionary as an array of its key/value pairs.
        /// </summary>
        public static void AddValue<TKey, TValue>(SerializationInfo info, string name, System.Collections.Generic.IDictionary<TKey, TValue> dictionary)
        {
            var pairs = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<TKey, TValue>>();
            if (dictionary != null)
                pairs.AddRange(dictionary);
            info.AddValue(name, pairs.ToArray());
        }

        public static T GetValue<T>(SerializationInfo info, string name, T defaultValue)
        {
            if (info == null)
                return defaultValue;
            foreach (SerializationEntry entry in info)
            {
                if (entry.Name == name)
                    return entry.Value is T ? (T)entry.Value : defaultValue;
            }
            return defaultValue;
        }

        /// <summary>The value stored under the name; found tells whether one of type T was stored.</summary>
        public static T TryGetValue<T>(SerializationInfo info, string name, T defaultValue, out bool found)
        {
            found = false;
            if (info == null)
                return defaultValue;
            foreach (SerializationEntry entry in info)
            {
                if (entry.Name == name && entry.Value is T)
                {
                    found = true;
                    return (T)entry.Value;
                }
            }
            return defaultValue;
        }
    }
}
