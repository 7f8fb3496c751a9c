/*
 * Process-wide cache of recently used axis limits, keyed by group, unit and the units found on the
 * plotted data. The map is loaded once through ResentAxisDocument.ReadAxisMap, and after each
 * change Register or Unregister writes it back through WriteMap. Each public method builds keys
 * from its arguments and fails when group or unit is empty, then hands the key to a raw helper for
 * the concurrent map.
 */
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;


namespace PRIROLOR.Platform.Presentation.Contour
{
    internal static class ResentAxisLimits
    {
        /// <summary>
        /// Values may be null; a null entry is a marker that RegisterRaw will not overwrite and
        /// UnregisterRaw will not remove.
        /// </summary>
        static readonly ConcurrentDictionary<string, AxisLimits> map;


        static ResentAxisLimits()
        {
            // Runs once, when the type is first used.
            map = ResentAxisDocument.ReadAxisMap();
        }
        

        public static bool Register(string group, string unit, IPlotData data, AxisLimits limits)
        {
            string k1, k2;
            if (!BuildKeys(group, unit, data, out k1, out k2))
                return false;

            // Only the first key is stored or looked up, here and in every other public method.
            return RegisterRaw(k1, limits);
        }


        public static bool Register(string group, string unit, IGraphDataCollection data, AxisLimits limits)
        {
            string k1, k2;
            if (!BuildKeys(group, unit, data, out k1, out k2))
                return false;

            return RegisterRaw(k1, limits);
        }


        public static bool Unregister(string group, string unit, IGraphDataCollection data)
        {
            string k1, k2;
            if (!BuildKeys(group, unit, data, out k1, out k2))
                return false;

            return UnregisterRaw(k1);
        }


        public static bool Unregister(string group, string unit, IPlotData data)
        {
            string k1, k2;
            if (!BuildKeys(group, unit, data, out k1, out k2))
                return false;

            return UnregisterRaw(k1);
        }


        public static bool TryGet(string group, string unit, IGraphDataCollection data, out AxisLimits limits)
        {
            limits = null;

            string k1, k2;
            if (!BuildKeys(group, unit, data, out k1, out k2))
                return false;

            return GetRaw(k1, out limits);
        }


        public static bool TryGet(string group, string unit, IPlotData data, out AxisLimits limits)
        {
            limits = null;

            string k1, k2;
            if (!BuildKeys(group, unit, data, out k1, out k2))
                return false;

            return GetRaw(k1, out limits);
        }


        public static IEnumerable<string> Keys
        {
            get
            {
                // ConcurrentDictionary.Keys returns a snapshot, so later registrations do not show
                // in it.
                return map.Keys;
            }
        }


        private static bool RegisterRaw(string key, AxisLimits limits)
        {
            // A new key gets limits, and an existing non-null entry is replaced by limits, but an
            // existing null entry stays null. The result is the stored value, so a null marker or
            // null limits gives false and nothing is written.
            var temp = map.AddOrUpdate(key, limits, (keyNotUsed, existingLimits) => (existingLimits == null) ? null : limits);
            if (temp == null)
                return false;

            // Save recently changed entry.
            ResentAxisDocument.WriteMap(map);
            return true;
        }


        private static bool UnregisterRaw(string key)
        {
            //*** Test if already marked as empty.

            AxisLimits temp;
            // An entry marked null is kept and reported as not removed.
            if (map.TryGetValue(key, out temp) && temp == null)
                return false;

            AxisLimits value;
            var result = map.TryRemove(key, out value);
            // The map is written even when the key was absent and nothing changed.
            ResentAxisDocument.WriteMap(map);
            return result;
        }


        private static bool GetRaw(string key, out AxisLimits limits)
        {
            limits = null;
            var temp = map.TryGetValue(key, out limits);

            // A null marker that is found counts as a miss.
            return temp && limits != null;
        }


        private static bool BuildKeys(string group, string unit, IGraphDataCollection data, out string key1, out string key2)
        {
            key1 = null;
            key2 = null;

            if (string.IsNullOrEmpty(group))
                    return false;

                if (string.IsNullOrEmpty(unit))
                    return false;

            // Start key:
            key1 = group + "." + unit;
            key2 = null;

            // Only the first item's axis unit extends the key: group "G", unit "dB" and a first
            // axis in "Hz" give "G.dB.Hz".
            var first = data != null ? data.FirstOrDefault() : null;
            if (first != null)
            {
                // Add unit.
                var value = first.Axis != null ? first.Axis.Unit : null;
                if (!string.IsNullOrEmpty(value))
                    key1 += "." + value;

                var next = data.SkipFirst();
                // The second key, carrying the item name, is built only for a collection with a
                // single item.
                if (!next.Any())
                {
                    if (!string.IsNullOrEmpty(first.Name))
                        key2 = key1 + "." + first.Name;
                }
            }

            // Past the checks above, key1 always holds at least group and unit, so this returns
            // true.
            return !string.IsNullOrEmpty(key1);
        }


        private static bool BuildKeys(string group, string unit, IPlotData data, out string key1, out string key2)
        {
            key1 = null;
            key2 = null;

                if (string.IsNullOrEmpty(group))
                    return false;

                if (string.IsNullOrEmpty(unit))
                    return false;

            // Start key:
            key1 = group + ".3D." + ((unit != null) ? unit : string.Empty);
            key2 = null;

            // Add horizontal.
            var value1 = data != null ? data.PropertyMap.GetValueOrNull<string>(GraphMetaDataAttribute.GraphMetaDataStringUnitHorizontal3D.ToString()) : null;
            if (!string.IsNullOrEmpty(value1))
                key1 += "." + value1;

            // Add vertical.
            var value2 = data != null ? data.PropertyMap.GetValueOrNull<string>(GraphMetaDataAttribute.GraphMetaDataStringUnitVertical3D.ToString()) : null;
            if (!string.IsNullOrEmpty(value2))
                key1 += "." + value2;

            return !string.IsNullOrEmpty(key1);
        }
    }
}
