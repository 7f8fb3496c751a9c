/*
 * Converts a string-keyed dictionary to a list of serializable key/value items and back. A null
 * input gives an empty result in either direction.
 */
using System;
using System.Collections.Generic;

namespace Perception.Serialization
{
    /// <summary>
    /// Turns a dictionary keyed by strings into a serializable list of key/value items and back.
    /// </summary>
    public static class DictionaryListConverter<T>
    {
        [Serializable]
        public class StringItemWrapper
        {
            public string Key { get; set; }

            public T Value { get; set; }
        }

        /// <summary>
        /// Items come in the dictionary's enumeration order.
        /// </summary>
        public static List<StringItemWrapper> ConvertDictionaryToList(IDictionary<string, T> dictionary)
        {
            var list = new List<StringItemWrapper>();
            if (dictionary != null)
                foreach (var pair in dictionary)
                    list.Add(new StringItemWrapper { Key = pair.Key, Value = pair.Value });
            return list;
        }

        /// <summary>
        /// Null items and items with a null key are skipped. With duplicate keys the last one wins:
        /// keys a, a with values 1, 2 give a = 2.
        /// </summary>
        public static Dictionary<string, T> ConvertListToDictionary(IEnumerable<StringItemWrapper> list)
        {
            var dictionary = new Dictionary<string, T>();
            if (list != null)
                foreach (var item in list)
                    if (item?.Key != null)
                        dictionary[item.Key] = item.Value;
            return dictionary;
        }
    }
}
