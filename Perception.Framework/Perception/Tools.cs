using System;
using System.Globalization;
using System.Resources;
using System.Runtime.Serialization;

namespace Perception
{
    /// <summary>Helpers for serialization and resources.</summary>
    public static class Tools
    {
        /// <summary>The value stored under the name, or the default when the name is missing or of another type.</summary>
        public static T GetValue<T>(SerializationInfo info, string name, T defaultValue)
        {
            foreach (SerializationEntry entry in info)
            {
                if (entry.Name != name)
                    continue;
                if (entry.Value is T)
                    return (T)entry.Value;
                try
                {
                    return (T)info.GetValue(name, typeof(T));
                }
                catch (InvalidCastException)
                {
                    return defaultValue;
                }
            }
            return defaultValue;
        }

        /// <summary>The resource string in the invariant culture (for logs).</summary>
        public static string GetInvariantResourceString(ResourceManager resourceManager, string name)
        {
            return resourceManager.GetString(name, CultureInfo.InvariantCulture) ?? name;
        }

        /// <summary>The value stored under the name; found tells whether one of type T was stored.</summary>
        public static T TryGetValue<T>(SerializationInfo info, string name, T defaultValue, out bool found)
        {
            return Core.Serialization.SerializationHelper.TryGetValue(info, name, defaultValue, out found);
        }
    }

}
