using System.Runtime.Serialization;

namespace Perception.Core.Serialization
{
    /// <summary>
    /// Reads values of serialized objects with a default for missing ones.
    /// </summary>
    public static class SerializationInfoExtensions
    {
        public static T GetValue<T>(this SerializationInfo info, string name, T defaultValue)
        {
            return SerializationHelper.GetValue(info, name, defaultValue);
        }

        /// <summary>The value stored under the name; found tells whether one of type T was stored.</summary>
        public static T TryGetValue<T>(this SerializationInfo info, string name, T defaultValue, out bool found)
        {
            return SerializationHelper.TryGetValue(info, name, defaultValue, out found);
        }
    }
}
