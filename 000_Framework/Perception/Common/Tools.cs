using System.Runtime.Serialization;

namespace Perception.Common
{
    /// <summary>Small helpers shared by the program.</summary>
    public static class Tools
    {
        /// <summary>Reads a value from serialized data, or gives the default when the name is not there.</summary>
        public static T GetValue<T>(SerializationInfo info, string name, T defaultValue)
        {
            foreach (SerializationEntry entry in info)
            {
                if (entry.Name == name)
                    return entry.Value is T ? (T)entry.Value : defaultValue;
            }
            return defaultValue;
        }
    }
}
