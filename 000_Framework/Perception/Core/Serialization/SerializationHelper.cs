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
    }
}
