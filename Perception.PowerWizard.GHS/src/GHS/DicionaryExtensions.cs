/*
 * Adds a reverse lookup to string-valued dictionaries: it scans the pairs in enumeration order and
 * returns the first key whose value equals the given string, or default(TKey) when none matches.
 */
using System.Collections.Generic;

namespace Perception.PowerWizard.GHS
{
    public static class DicionaryExtensions
    {
        public static TKey KeyByValue<TKey>(this Dictionary<TKey, string> dict, string val)
        {
            TKey key;
            key = default(TKey);

            foreach (KeyValuePair<TKey, string> pair in dict)
            {
                if (pair.Value == val)
                {
                    key = pair.Key;
                    break;
                }
            }
            return key;
        }
    }
}
